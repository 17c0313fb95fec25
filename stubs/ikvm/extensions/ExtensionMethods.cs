// Stand-in for the IKVM runtime's ikvm.extensions.ExtensionMethods: Java members called on .NET
// objects as extension methods; it holds those that the files call.
namespace ikvm.extensions
{
	public static class ExtensionMethods
	{
		public static void printStackTrace(this global::System.Exception e)
		{
			global::java.lang.Throwable.instancehelper_printStackTrace(e);
		}

		public static string getMessage(this global::System.Exception e)
		{
			return global::java.lang.Throwable.instancehelper_getMessage(e);
		}

		public static global::System.Exception getCause(this global::System.Exception e)
		{
			return global::java.lang.Throwable.instancehelper_getCause(e);
		}
	}
}
