// Stand-in for the Java class library's java.lang.invoke.MethodHandle, which some of these files import
// without naming; calls go to the wrapped .NET delegate.
namespace java.lang.invoke
{
	public abstract class MethodHandle : Object
	{
		public abstract object invokeWithArguments(params object[] args);
	}
}
