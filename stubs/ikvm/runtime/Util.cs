// Stand-in for the runtime helper ikvm.runtime.Util: the Java class of an object or .NET type, and
// the mapping of .NET exceptions to Java ones.
namespace ikvm.runtime
{
	public static class Util
	{
		public static global::java.lang.Class getClassFromObject(object obj)
		{
			return global::java.lang.Class.of(obj.GetType());
		}

		public static global::java.lang.Class getClassFromTypeHandle(global::System.RuntimeTypeHandle handle)
		{
			return global::java.lang.Class.of(global::System.Type.GetTypeFromHandle(handle));
		}

		public static global::java.lang.Class getFriendlyClassFromType(global::System.Type type)
		{
			return global::java.lang.Class.of(type);
		}

		public static global::System.Exception mapException(global::System.Exception e)
		{
			return global::IKVM.Runtime.ByteCodeHelper.MapException<global::System.Exception>(e, global::IKVM.Runtime.ByteCodeHelper.MapFlags.None);
		}
	}
}
