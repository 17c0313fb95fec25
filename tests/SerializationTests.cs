using Xunit;

namespace Weldelia.Tests;

/// <summary>
/// The vendor serialization parameters, begun behind their check (checkOutputProperty, which needs a
/// licence): the factory's getReceiver with the parameters set, as the step after the check; and the
/// HTML output method through the start.
/// </summary>
public class SerializationTests
{
	/// <summary>
	/// Vendor property names are written as "{namespace}local", so this prefix is the braced
	/// namespace and the local name follows it directly.
	/// </summary>
	private const string Vendor = "{" + net.sf.saxon.lib.NamespaceConstant.SAXON + "}";

	// Sends the document through the receiver the layer's factory builds for the properties, and
	// gives back the bytes written.
	private static byte[] Serialize(string xml, params string[] properties)
	{
		var config = new com.weldelia.config.ProfessionalConfiguration();
		var props = new java.util.Properties();
		// Arguments come as name/value pairs. An odd count throws IndexOutOfRangeException on the
		// last name.
		for (int i = 0; i < properties.Length; i += 2)
		{
			props.setProperty(properties[i], properties[i + 1]);
		}
		var bytes = new MemoryStream();
		var result = new javax.xml.transform.stream.StreamResult(java.io.OutputStream.wrap(bytes));
		var receiver = config.getSerializerFactory().getReceiver(result, new net.sf.saxon.serialize.SerializationProperties(props), config.makePipelineConfiguration());
		net.sf.saxon.@event.Sender.send(new javax.xml.transform.stream.StreamSource(new java.io.StringReader(xml)), receiver, null);
		return bytes.ToArray();
	}

	[Fact]
	public void VendorParametersShapeTheOutput()
	{
		byte[] output = Serialize("<doc><head a='1'/><p long-name='aaaaaaaaaaaaaaaa' other='bbbbbbbbbbbbbbbb' third='cccc'>caf\u00e9 \u20ac</p><p/></doc>",
			"indent", "yes", "encoding", "iso-8859-1", Vendor + "indent-spaces", "2", Vendor + "line-length", "40",
			Vendor + "double-space", "p", Vendor + "character-representation", "decimal");
		// The text is read as Latin-1 to match the requested encoding. The é is in that set and
		// stays literal, while the € (U+20AC, 8364) is not and becomes a decimal reference. With
		// line-length 40 the attributes of the first p wrap, aligned under the first one.
		// double-space p puts a blank line before each p.
		Assert.Equal("<?xml version=\"1.0\" encoding=\"iso-8859-1\"?><doc>\n  <head a=\"1\"/>\n\n"
			+ "  <p long-name=\"aaaaaaaaaaaaaaaa\"\n     other=\"bbbbbbbbbbbbbbbb\"\n     third=\"cccc\">caf\u00e9 &#8364;</p>\n\n  <p/>\n</doc>",
			System.Text.Encoding.Latin1.GetString(output));
	}

	// A stylesheet of the HTML output method, with the xsl:output attributes given (version 2.0, so that
	// System.Xml.Xsl, in forwards-compatible mode, lets include-content-type through).
	private static string HtmlStylesheet(string output)
	{
		string xsl = Run.Temp("page.xsl");
		File.WriteAllText(xsl, "<xsl:stylesheet version='2.0' xmlns:xsl='http://www.w3.org/1999/XSL/Transform'><xsl:output method='html' " + output + "/>"
			+ "<xsl:template match='/books'><html><head><title>Books</title></head><body><xsl:value-of select='book/title'/></body></html></xsl:template></xsl:stylesheet>");
		return xsl;
	}

	[Fact]
	public void HtmlOutputPutsTheContentTypeFirstInHead()
	{
		var (code, output, _) = Run.Start("com.weldelia.Transform", "-s:books.xml", "-xsl:" + HtmlStylesheet("indent='no' encoding='iso-8859-1'"));
		Assert.Equal(0, code);
		// The meta element comes before title as the first child of head, and its charset is taken
		// from the encoding attribute.
		Assert.Equal("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=iso-8859-1\"><title>Books</title></head><body>Alpha</body></html>", output.Trim());

		(code, output, _) = Run.Start("com.weldelia.Transform", "-s:books.xml", "-xsl:" + HtmlStylesheet("indent='no' include-content-type='no'"));
		Assert.Equal(0, code);
		Assert.Equal("<html><head><title>Books</title></head><body>Alpha</body></html>", output.Trim());
	}

	[Fact]
	public void AttributeOrderPutsANameListedAfterTheStarLast()
	{
		// The star stands for every attribute not named, so b, listed after it, goes last even
		// though it was written first.
		byte[] output = Serialize("<e b='1' a='2'/>", "omit-xml-declaration", "yes", Vendor + "attribute-order", "* b");
		Assert.Equal("<e a=\"2\" b=\"1\"/>", System.Text.Encoding.UTF8.GetString(output));
	}

	[Fact]
	public void XmlToJsonWritesAStringGivenInPiecesAsOneString()
	{
		var json = new com.weldelia.serialize.JSONReceiver(new com.weldelia.config.ProfessionalConfiguration().makePipelineConfiguration());
		// The receiver reads the XSLT json namespace, so element names outside it would not be the
		// JSON vocabulary.
		net.sf.saxon.om.NodeName Name(string local) => new net.sf.saxon.om.FingerprintedQName("", "http://www.w3.org/2013/XSL/json", local);
		json.open();
		json.startElement(Name("array"), null, null, 0);
		json.startElement(Name("string"), null, null, 0);
		// The string arrives in two chunks and must come out as one JSON string, with the quote
		// escaped as \".
		json.characters(java.lang.CharSequence.Cast("a\""), null, 0);
		json.characters(java.lang.CharSequence.Cast("b"), null, 0);
		json.endElement();
		// An element with no character events yields the empty string "".
		json.startElement(Name("string"), null, null, 0);
		json.endElement();
		json.endElement();
		Assert.Equal("[\"a\\\"b\",\"\"]", json.getJsonString());
	}

	[Fact]
	public void AWrappedMapOpensTheContentOfEachElement()
	{
		var config = new com.weldelia.config.ProfessionalConfiguration();
		var builder = new net.sf.saxon.tree.linked.LinkedTreeBuilder(config.makePipelineConfiguration());
		var wrapper = new com.weldelia.serialize.SequenceWrapperPE(builder);
		builder.open();
		// The document is started before the wrapper opens and ended after the append, so the
		// wrapper's elements land under one document node.
		builder.startDocument(0);
		wrapper.open();
		wrapper.append(net.sf.saxon.ma.map.HashTrieMap.singleton(new net.sf.saxon.value.StringValue("k"), new net.sf.saxon.value.StringValue("v")), null, 0);
		builder.endDocument();
		var names = new List<string>();
		var elements = ((net.sf.saxon.om.NodeInfo)builder.getCurrentRoot()).iterateAxis(net.sf.saxon.om.AxisInfo.DESCENDANT, net.sf.saxon.pattern.NodeKindTest.ELEMENT);
		for (var e = (net.sf.saxon.om.NodeInfo)elements.next(); e != null; e = (net.sf.saxon.om.NodeInfo)elements.next())
		{
			names.Add(e.getLocalPart());
		}
		// The descendant axis gives document order, so the map wraps its entry and the key
		// precedes the value.
		Assert.Equal(new[] { "map", "map-entry", "map-key", "map-value" }, names);
	}

	[Fact]
	public void XQueryOutputKeepsATrailingBraceAndAnUnclosedQuote()
	{
		var config = new com.weldelia.config.ProfessionalConfiguration();
		var emitter = new com.weldelia.serialize.XQueryEmitter();
		var text = new java.io.StringWriter();
		var props = new java.util.Properties();
		props.setProperty("omit-xml-declaration", "yes");
		emitter.setPipelineConfiguration(config.makePipelineConfiguration());
		emitter.setStreamResult(new javax.xml.transform.stream.StreamResult(text));
		emitter.setOutputProperties(props);
		emitter.startElement(new net.sf.saxon.om.FingerprintedQName("", "", "e"), null, null, 0);
		// The first chunk ends on a brace and the second opens a quote it never closes. The
		// expected text shows both written as given.
		emitter.characters(java.lang.CharSequence.Cast("a{"), null, 0);
		emitter.characters(java.lang.CharSequence.Cast("{'b"), null, 0);
		emitter.endElement();
		emitter.close();
		Assert.Equal("<e>a{{'b</e>", text.toString());
	}
}
