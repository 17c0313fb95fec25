// Stand-in for the runtime helper ikvm.internal.ClassLiteral: the java.lang.Class of a .NET type.
namespace ikvm.@internal
{
	public static class ClassLiteral<T>
	{
		public static global::java.lang.Class Value
		{
			get { return global::java.lang.Class.of(typeof(T)); }
		}
	}
}
