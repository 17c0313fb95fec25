// Stand-in for the Java class library's java.lang.reflect.AccessibleObject: .NET reflection reaches
// non-public members anyway, so the flag is only kept.
namespace java.lang.reflect
{
	public class AccessibleObject : Object
	{
		private bool accessible;

		public virtual void setAccessible(bool flag)
		{
			accessible = flag;
		}

		public virtual bool isAccessible()
		{
			return accessible;
		}
	}
}
