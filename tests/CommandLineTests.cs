using Xunit;

namespace Weldelia.Tests;

/// <summary>The start's and the command line's paths that every job rests on.</summary>
public class CommandLineTests
{
	private const string LicenceMessage = "No license file found - running with licensable features disabled";

	[Fact]
	public void StartNeedsAClassWithAMain()
	{
		var (code, output, error) = Run.Start();
		Assert.Equal(2, code);
		Assert.Equal("", output);
		Assert.StartsWith("Usage: ", error.Trim());

		(code, output, error) = Run.Start("com.weldelia.NoSuchJob", "-s:books.xml");
		Assert.Equal(2, code);
		Assert.Equal("", output);
		Assert.Equal("Error: no main(string[]) in class com.weldelia.NoSuchJob", error.Trim());
	}

	[Fact]
	public void BadOptionStylesheetOrQueryIsOneLineOfErrorAndExitCode2()
	{
		var (code, output, error) = Run.Start("com.weldelia.Transform", "-s:books.xml", "-xsl:titles.xsl", "-zz:1");
		Assert.Equal(2, code);
		Assert.Equal("", output);
		Assert.StartsWith("Unknown option -zz", error.Trim());
		Assert.DoesNotContain("\n", error.Trim());

		string xsl = Run.Temp("bad.xsl");
		File.WriteAllText(xsl, "<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">"
			+ "<xsl:template match=\"/\"><xsl:value-of select=\"count((\"/></xsl:template></xsl:stylesheet>");
		(code, output, error) = Run.Start("com.weldelia.Transform", "-s:books.xml", "-xsl:" + xsl);
		Assert.Equal(2, code);
		Assert.Equal("", output);
		Assert.Equal(new[] { LicenceMessage }, error.Trim().Split('\n')[..^1]);
		Assert.StartsWith("Failed to compile stylesheet: ", error.Trim().Split('\n')[^1]);

		(code, output, error) = Run.Start("com.weldelia.Query", "-s:books.xml", "-qs:for $b in //book retur $b");
		Assert.Equal(2, code);
		Assert.Equal("", output);
		Assert.Equal(new[] { LicenceMessage }, error.Trim().Split('\n')[..^1]);
		Assert.StartsWith("Query failed: ", error.Trim().Split('\n')[^1]);
	}

	[Fact]
	public void TransformWritesTheOutputFileNamedByO()
	{
		string output = Run.Temp("titles.xml");
		var (code, printed, _) = Run.Start("com.weldelia.Transform", "-s:books.xml", "-xsl:titles.xsl", "-o:" + output);
		Assert.Equal(0, code);
		Assert.Equal("", printed);
		Assert.Contains("<title>Alpha</title>", File.ReadAllText(output));
	}

	[Fact]
	public void QueryRunsTheQueryTextGivenByQs()
	{
		var (code, output, _) = Run.Start("com.weldelia.Query", "-s:books.xml", "-qs:count(//book)");
		Assert.Equal(0, code);
		Assert.Equal("2", output.Trim());
	}
}
