using Xunit;

namespace Weldelia.Tests;

public class StartTests
{
	[Fact]
	public void TransformRunsTheStylesheet()
	{
		var (code, output, _) = Run.Start("com.weldelia.Transform", "-s:books.xml", "-xsl:titles.xsl");
		Assert.Equal(0, code);
		Assert.Contains("<titles count=\"2\">", output);
		Assert.Contains("<title>Beta</title>", output);
	}

	[Fact]
	public void TransformShowsTheLicenceMessageThenItsResult()
	{
		var (code, output, error) = Run.Start("com.weldelia.Transform", "-s:books.xml", "-xsl:titles.xsl");
		Assert.Equal(0, code);
		Assert.Equal("No license file found - running with licensable features disabled", error.Trim());
		Assert.Contains("<title>Alpha</title>", output);
	}

	[Fact]
	public void QueryPrintsItsResult()
	{
		var (code, output, _) = Run.Start("com.weldelia.Query", "-s:books.xml", "-q:prices.xq");
		Assert.Equal(0, code);
		Assert.Equal("Alpha=25 Beta=16", output.Trim());
	}

	[Fact]
	public void MissingSourceIsOneLineOfErrorAndAFailure()
	{
		var (code, output, error) = Run.Start("com.weldelia.Transform", "-s:missing.xml", "-xsl:titles.xsl");
		Assert.NotEqual(0, code);
		Assert.Equal("", output);
		Assert.Equal("Source file missing.xml does not exist", error.Trim());
	}
}
