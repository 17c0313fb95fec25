// Stand-in for the Java class library's java.lang.System: standard streams, properties and exit,
// forwarded to .NET.
namespace java.lang
{
	// Not a static class, so that it can be named as a class literal (System.class).
	public sealed class System
	{
		private System()
		{
		}

		public static readonly java.io.PrintStream @out = new java.io.PrintStream(global::System.Console.Out);

		public static readonly java.io.InputStream @in = java.io.InputStream.wrap(global::System.Console.OpenStandardInput());

		public static readonly java.io.PrintStream err = new java.io.PrintStream(global::System.Console.Error);

		public static void exit(int status)
		{
			@out.flush();
			err.flush();
			global::System.Environment.Exit(status);
		}

		private static readonly global::System.Diagnostics.Stopwatch clock = global::System.Diagnostics.Stopwatch.StartNew();

		private static readonly java.util.Properties properties = new java.util.Properties();

		public static long nanoTime()
		{
			return (long)(clock.ElapsedTicks * (1000000000.0 / global::System.Diagnostics.Stopwatch.Frequency));
		}

		public static long currentTimeMillis()
		{
			return global::System.DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		}

		public static void arraycopy(object src, int srcPos, object dest, int destPos, int length)
		{
			if (src == null || dest == null)
			{
				throw new NullPointerException();
			}
			global::System.Array s = (global::System.Array)src;
			global::System.Array d = (global::System.Array)dest;
			if (srcPos < 0 || destPos < 0 || length < 0 || srcPos + length > s.Length || destPos + length > d.Length)
			{
				throw new ArrayIndexOutOfBoundsException("arraycopy: last source index " + (srcPos + length) + " out of bounds for length " + s.Length);
			}
			global::System.Array.Copy(s, srcPos, d, destPos, length);
		}

		public static int identityHashCode(object obj)
		{
			return obj == null ? 0 : global::System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
		}

		public static string getenv(string name)
		{
			return global::System.Environment.GetEnvironmentVariable(name);
		}

		public static string lineSeparator()
		{
			return global::System.Environment.NewLine;
		}

		// The properties set by setProperty; getProperty also answers the standard ones.
		public static java.util.Properties getProperties()
		{
			return properties;
		}

		public static string setProperty(string key, string value)
		{
			return (string)properties.setProperty(key, value);
		}

		public static string getProperty(string key, string defaultValue)
		{
			return getProperty(key) ?? defaultValue;
		}

		public static string getProperty(string key)
		{
			// setProperty cannot change these five keys here, as it can in Java.
			switch (key)
			{
				case "user.dir":
					return global::System.IO.Directory.GetCurrentDirectory();
				case "line.separator":
					return global::System.Environment.NewLine;
				case "file.separator":
					return global::System.IO.Path.DirectorySeparatorChar.ToString();
				case "user.home":
					return global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.UserProfile);
				case "java.io.tmpdir":
					return global::System.IO.Path.GetTempPath();
				default:
					// Unlike Java, an unset key falls back to the environment variable of that
					// name.
					return properties.getProperty(key) ?? global::System.Environment.GetEnvironmentVariable(key);
			}
		}
	}
}
