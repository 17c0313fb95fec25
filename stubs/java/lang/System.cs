// Stand-in for the Java class library's java.lang.System: standard streams, properties and exit,
// forwarded to .NET.
namespace java.lang
{
	public static class System
	{
		public static readonly java.io.PrintStream @out = new java.io.PrintStream(global::System.Console.Out);

		public static readonly java.io.PrintStream err = new java.io.PrintStream(global::System.Console.Error);

		public static void exit(int status)
		{
			@out.flush();
			err.flush();
			global::System.Environment.Exit(status);
		}

		public static string getProperty(string key)
		{
			switch (key)
			{
				case "user.dir":
					return global::System.IO.Directory.GetCurrentDirectory();
				case "line.separator":
					return global::System.Environment.NewLine;
				case "file.separator":
					return global::System.IO.Path.DirectorySeparatorChar.ToString();
				default:
					return global::System.Environment.GetEnvironmentVariable(key);
			}
		}
	}
}
