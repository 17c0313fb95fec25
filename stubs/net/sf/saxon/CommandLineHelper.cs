// Part of the stand-in for the base engine's command-line classes: what Transform and Query share.
namespace net.sf.saxon
{
	internal static class CommandLineHelper
	{
		internal static void quit(string message, int code)
		{
			java.lang.System.err.println(message);
			java.lang.System.exit(code);
		}

		internal static void requireFile(string what, string name)
		{
			if (name == null)
			{
				quit(what + " file not specified", 2);
			}
			else if (!System.IO.File.Exists(name))
			{
				quit(what + " file " + name + " does not exist", 2);
			}
		}

		/// <summary>Creates the configuration as the engine does, and shows its licence message.</summary>
		internal static Configuration makeConfiguration()
		{
			Configuration config = Configuration.newConfiguration();
			config.displayLicenseMessage();
			return config;
		}

		internal static System.IO.Stream openOutput(string output)
		{
			return output == null ? System.Console.OpenStandardOutput() : System.IO.File.Create(output);
		}

		internal static string oneLine(System.Exception e)
		{
			return e.Message.Replace('\n', ' ').Replace("\r", "");
		}
	}
}
