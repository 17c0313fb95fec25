// Stand-in for the Java class library's java.lang.ThreadLocal, over .NET's ThreadLocal.
namespace java.lang
{
	public class ThreadLocal : Object
	{
		private readonly global::System.Threading.ThreadLocal<object> local;

		public ThreadLocal()
		{
			local = new global::System.Threading.ThreadLocal<object>(() => initialValue());
		}

		protected internal virtual object initialValue()
		{
			return null;
		}

		public virtual object get()
		{
			return local.Value;
		}

		public virtual void set(object value)
		{
			local.Value = value;
		}

		public virtual void remove()
		{
			// Java calls initialValue at the next get instead.
			local.Value = initialValue();
		}
	}
}
