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
		// The licence message goes to stderr, so stdout carries only the result.
		Assert.Equal("No license file found - running with licensable features disabled", error.Trim());
		Assert.Contains("<title>Alpha</title>", output);
	}

	// The namespace of the vendor's serialization parameters, as the layer's serializer names it.
	private const string Vendor = net.sf.saxon.lib.NamespaceConstant.SAXON;

	// A stylesheet with indent="yes" and the vendor serialization parameter given on its xsl:output.
	private static string Stylesheet(string vendorParameter)
	{
		string xsl = Run.Temp("vendor.xsl");
		// exclude-result-prefixes keeps the v namespace declaration off the list element.
		File.WriteAllText(xsl, "<xsl:stylesheet version='1.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform' xmlns:v='" + Vendor + "' exclude-result-prefixes='v'>"
			+ "<xsl:output indent='yes' omit-xml-declaration='yes' v:" + vendorParameter + "/><xsl:template match='/books'><list>"
			+ "<xsl:for-each select='book'><book title='{title}' price='{@price}'><name><xsl:value-of select='title'/></name></book></xsl:for-each>"
			+ "</list></xsl:template></xsl:stylesheet>");
		return xsl;
	}

	[Fact]
	public void TransformIndentsAndOrdersAttributesThroughTheLayersSerializer()
	{
		var (code, output, _) = Run.Start("com.weldelia.Transform", "-s:books.xml", "-xsl:" + Stylesheet("attribute-order='price'"));
		Assert.Equal(0, code);
		// attribute-order puts price before title, although title is written first.
		Assert.Equal("<list>\n   <book price=\"12.50\" title=\"Alpha\">\n      <name>Alpha</name>\n   </book>\n"
			+ "   <book price=\"8.00\" title=\"Beta\">\n      <name>Beta</name>\n   </book>\n</list>", output.Trim());
	}

	[Fact]
	public void TransformRefusesALicensedSerializationParameterWithoutALicence()
	{
		var (code, output, error) = Run.Start("com.weldelia.Transform", "-s:books.xml", "-xsl:" + Stylesheet("indent-spaces='5'"));
		Assert.Equal(2, code);
		Assert.Equal("", output);
		string[] lines = error.Trim().Split('\n');
		// Only the second of the two stderr lines is checked. It names the refused parameter in
		// "{namespace}local" form.
		Assert.Equal(2, lines.Length);
		Assert.StartsWith("Transformation failed: License file ", lines[1]);
		Assert.EndsWith(". A license is needed to use custom serialization {" + Vendor + "}indent-spaces", lines[1]);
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
		// Only a nonzero code is required here, not a particular value.
		Assert.NotEqual(0, code);
		Assert.Equal("", output);
		Assert.Equal("Source file missing.xml does not exist", error.Trim());
	}
}
