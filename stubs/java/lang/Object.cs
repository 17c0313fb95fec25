// Stand-in for the Java class library's java.lang.Object: the root of the decompiled classes. Its
// equals, hashCode and toString are virtual, and .NET's Equals, GetHashCode and ToString route to
// them, so .NET collections and string concatenation follow the Java members.
namespace java.lang
{
	public class Object
	{
		public virtual bool equals(object obj)
		{
			return ReferenceEquals(this, obj);
		}

		public virtual int hashCode()
		{
			return global::System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		}

		public virtual string toString()
		{
			return getClass().getName() + "@" + hashCode().ToString("x");
		}

		public Class getClass()
		{
			return Class.of(GetType());
		}

		protected internal virtual object clone()
		{
			return MemberwiseClone();
		}

		public sealed override bool Equals(object obj)
		{
			return equals(obj);
		}

		public sealed override int GetHashCode()
		{
			return hashCode();
		}

		public sealed override string ToString()
		{
			return toString();
		}

		public static Class instancehelper_getClass(object obj)
		{
			return Class.of(obj.GetType());
		}

		public static bool instancehelper_equals(object obj, object other)
		{
			return obj.Equals(other);
		}

		public static int instancehelper_hashCode(object obj)
		{
			return obj.GetHashCode();
		}

		public static void instancehelper_notify(object obj)
		{
			global::System.Threading.Monitor.Pulse(obj);
		}

		public static void instancehelper_notifyAll(object obj)
		{
			global::System.Threading.Monitor.PulseAll(obj);
		}

		public static void instancehelper_wait(object obj)
		{
			global::System.Threading.Monitor.Wait(obj);
		}

		public static void instancehelper_wait(object obj, long timeout)
		{
			global::System.Threading.Monitor.Wait(obj, timeout == 0 ? global::System.Threading.Timeout.Infinite : (int)global::System.Math.Min(timeout, int.MaxValue));
		}

		public static object instancehelper_clone(object obj)
		{
			return obj is global::System.Array a ? a.Clone() : ((Object)obj).clone();
		}

		public static string instancehelper_toString(object obj)
		{
			return obj.ToString();
		}
	}
}
