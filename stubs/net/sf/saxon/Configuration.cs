// Stand-in for the base engine's Configuration. newConfiguration creates the class named
// com.weldelia.config.EnterpriseConfiguration where the build holds it, as the engine looks it up
// by name, else this plain configuration, which has no licence to report.
namespace net.sf.saxon
{
	public class Configuration : java.lang.Object
	{
		public static Configuration newConfiguration()
		{
			global::System.Type type = typeof(Configuration).Assembly.GetType("com.weldelia.config.EnterpriseConfiguration");
			if (type == null)
			{
				return new Configuration();
			}
			try
			{
				return (Configuration)global::System.Activator.CreateInstance(type);
			}
			catch (global::System.Reflection.TargetInvocationException e)
			{
				global::System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		public virtual void displayLicenseMessage()
		{
		}

		public virtual java.io.PrintStream getStandardErrorOutput()
		{
			return java.lang.System.err;
		}
	}
}
