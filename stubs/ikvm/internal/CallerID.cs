// Stand-in for the runtime helper ikvm.internal.CallerID: names the class that makes a call.
namespace ikvm.@internal
{
	public abstract class CallerID
	{
		protected CallerID()
		{
		}

		public virtual global::java.lang.Class getCallerClass()
		{
			global::System.Type t = GetType().DeclaringType;
			return t == null ? null : global::java.lang.Class.of(t);
		}

		public static CallerID create(global::System.RuntimeTypeHandle handle)
		{
			return new Of(global::System.Type.GetTypeFromHandle(handle));
		}

		private sealed class Of : CallerID
		{
			private readonly global::System.Type type;

			internal Of(global::System.Type type)
			{
				this.type = type;
			}

			public override global::java.lang.Class getCallerClass()
			{
				return global::java.lang.Class.of(type);
			}
		}
	}
}
