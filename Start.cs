// The program's start: runs the static main(string[]) of the class named by the first argument,
// as the Java platform's launcher does, e.g. `weldelia com.weldelia.Transform -s:in.xml -xsl:style.xsl`.
using System;
using System.Reflection;

public static class Start
{
	public static int Main(string[] args)
	{
		if (args.Length == 0)
		{
			Console.Error.WriteLine("Usage: weldelia <class> [arguments]");
			return 2;
		}
		Type type = typeof(Start).Assembly.GetType(args[0]);
		MethodInfo main = type?.GetMethod("main", BindingFlags.Public | BindingFlags.Static, null, new[] { typeof(string[]) }, null);
		if (main == null)
		{
			Console.Error.WriteLine("Error: no main(string[]) in class " + args[0]);
			return 2;
		}
		try
		{
			main.Invoke(null, new object[] { args[1..] });
		}
		catch (TargetInvocationException e)
		{
			Console.Error.WriteLine("Error: " + e.InnerException.Message);
			return 2;
		}
		return 0;
	}
}
