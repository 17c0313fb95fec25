using System.Diagnostics;

namespace Weldelia.Tests;

/// <summary>Runs the program's start, as a user does, and keeps what it printed.</summary>
public static class Run
{
	public static readonly string Examples = Path.Combine(FindRoot(), "examples");

	public static (int Code, string Out, string Err) Start(params string[] args)
	{
		ProcessStartInfo info = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
		{
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			WorkingDirectory = Examples,
		};
		info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "weldelia.dll"));
		foreach (string arg in args)
		{
			info.ArgumentList.Add(arg);
		}
		using Process process = Process.Start(info);
		Task<string> err = process.StandardError.ReadToEndAsync();
		string output = process.StandardOutput.ReadToEnd();
		process.WaitForExit();
		return (process.ExitCode, output, err.Result);
	}

	/// <summary>A path named name in a new empty folder, for a test's own files.</summary>
	public static string Temp(string name)
	{
		return Path.Combine(Directory.CreateTempSubdirectory("weldelia-tests").FullName, name);
	}

	private static string FindRoot()
	{
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Weldelia.csproj")))
		{
			dir = Path.GetDirectoryName(dir);
		}
		return dir;
	}
}
