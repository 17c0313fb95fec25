using System.Reflection;
using Xunit;

namespace Weldelia.Tests;

/// <summary>
/// One test a job besides Transform and Query. No licence is present, so several jobs stop at the
/// licence check: that refusal is what they do here.
/// </summary>
public class JobTests
{
	[Fact]
	public void VerifierRefusesAMadeUpLicenceFile()
	{
		string licence = Run.Temp("made-up.lic");
		File.WriteAllText(licence, "# made up\nLicensee=Nobody\nSerial=1\nExpiration=never\nIssued=2020-01-01\n"
			+ "Signature=302C02140102030405060708090A0B0C0D0E0F101112131402140102030405060708090A0B0C0D0E0F1011121314\n");
		var (code, output, error) = Run.Start("com.weldelia.config.Verifier", licence);
		Assert.Equal(2, code);
		Assert.Equal("", output);
		Assert.Equal("Error: Invalid license file found", error.Trim());
	}

	[Fact]
	public void StatsTransformRequiresALicence()
	{
		var (code, output, error) = Run.Start("com.weldelia.StatsTransform", "-xsl:titles.xsl");
		Assert.Equal(2, code);
		Assert.Equal("", output);
		Assert.StartsWith("StatsTransform requires a licenced ", error.Trim());
		Assert.DoesNotContain("\n", error.Trim());
	}

	[Fact]
	public void PTreeWriterRefusesWithoutALicence()
	{
		var (code, output, error) = Run.Start("com.weldelia.ptree.PTreeWriter", "-strip", "books.xml", Run.Temp("books.ptree"));
		Assert.Equal(2, code);
		Assert.Equal("", output);
		Assert.StartsWith("Error: License file ", error.Trim());
		Assert.Contains(" not found. Tried in ", error);
	}

	/// <summary>The PTree writer as its constructor leaves it past the licence check.</summary>
	private static com.weldelia.ptree.PTreeWriter WriterBehindTheCheck(com.weldelia.config.ProfessionalConfiguration config)
	{
		var writer = (com.weldelia.ptree.PTreeWriter)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(com.weldelia.ptree.PTreeWriter));
		void Set(string field, object value) => typeof(com.weldelia.ptree.PTreeWriter).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(writer, value);
		Set("version", 1);
		Set("config", config);
		Set("names", new java.util.ArrayList(500));
		var nameCodeMap = new net.sf.saxon.z.IntToIntHashMap(500);
		nameCodeMap.setDefaultValue(-1);
		Set("nameCodeMap", nameCodeMap);
		return writer;
	}

	[Fact]
	public void PTreeWriterWritesATreeThatTheReaderWritesBackAsTheSameXml()
	{
		const string Xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><p:doc xmlns:p=\"urn:p\" xmlns=\"urn:d\" id=\"7\" p:lang=\"en\">"
			+ "<!--a note--><para>one <p:em>two</p:em> three</para><?step go?></p:doc>";
		string source = Run.Temp("doc.xml");
		File.WriteAllText(source, Xml);
		string tree = Run.Temp("doc.ptree");

		// the steps of PTreeWriter.main after the constructor's check
		var document = (net.sf.saxon.om.TreeInfo)typeof(com.weldelia.ptree.PTreeWriter).GetMethod("build", BindingFlags.Static | BindingFlags.NonPublic)
			.Invoke(null, new object[] { new java.io.File(source), false });
		var data = new java.io.DataOutputStream(new java.io.FileOutputStream(new java.io.File(tree)));
		var writer = WriterBehindTheCheck((com.weldelia.config.ProfessionalConfiguration)document.getConfiguration());
		writer.setPTreeVersion(1);
		writer.writeTree((net.sf.saxon.tree.tiny.TinyTree)document, data);
		data.close();

		string xml = Run.Temp("doc.out.xml");
		var (code, _, error) = Run.Start("com.weldelia.ptree.PTreeReader", tree, xml);
		Assert.Equal("", error);
		Assert.Equal(0, code);
		Assert.Equal(Xml, File.ReadAllText(xml));
	}

	[Fact]
	public void StylesheetPackagerParsesTheStylesheetThenRefusesWithoutALicence()
	{
		var (code, output, error) = Run.Start("com.weldelia.ptree.StylesheetPackager", "titles.xsl", Run.Temp("titles.zip"));
		Assert.Equal(2, code);
		Assert.Equal("", output);
		Assert.StartsWith("Error: License file ", error.Trim());
	}

	/// <summary>A packaged module's elements: each one's name, then its href, else its name attribute.</summary>
	private static string[] Entry(javax.xml.transform.Source entry)
	{
		var elements = new List<string>();
		var stylesheet = ((net.sf.saxon.om.TreeInfo)entry).getRootNode().iterateAxis(net.sf.saxon.om.AxisInfo.CHILD, net.sf.saxon.pattern.NodeKindTest.ELEMENT).next();
		var children = stylesheet.iterateAxis(net.sf.saxon.om.AxisInfo.CHILD, net.sf.saxon.pattern.NodeKindTest.ELEMENT);
		for (var child = children.next(); child != null; child = children.next())
		{
			elements.Add(child.getLocalPart() + " " + (child.getAttributeValue("", "href") ?? child.getAttributeValue("", "name")));
		}
		return elements.ToArray();
	}

	[Fact]
	public void StylesheetPackagerPacksEachModuleOnceWithHrefsNamingTheEntries()
	{
		const string Stylesheet = "<xsl:stylesheet xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\" version=\"2.0\">";
		string main = Run.Temp("main.xsl");
		string dir = Path.GetDirectoryName(main);
		File.WriteAllText(main, Stylesheet + "<xsl:import href=\"lib/a.xsl\"/><xsl:include href=\"b.xsl\"/><xsl:variable name=\"main\"/></xsl:stylesheet>");
		Directory.CreateDirectory(Path.Combine(dir, "lib"));
		File.WriteAllText(Path.Combine(dir, "lib", "a.xsl"), Stylesheet + "<xsl:include href=\"../b.xsl\"/><xsl:variable name=\"a\"/></xsl:stylesheet>");
		File.WriteAllText(Path.Combine(dir, "b.xsl"), Stylesheet + "<xsl:variable name=\"b\"/></xsl:stylesheet>");
		string zip = Path.Combine(dir, "main.zip");

		// the steps of StylesheetPackager.archive, with each PTree writer made past its constructor's check
		var packager = new com.weldelia.ptree.StylesheetPackager();
		object Field(string name) => typeof(com.weldelia.ptree.StylesheetPackager).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(packager);
		var config = new com.weldelia.config.ProfessionalConfiguration();
		typeof(com.weldelia.ptree.StylesheetPackager).GetField("config", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(packager, config);
		var uriMap = (java.util.HashMap)Field("uriMap");
		var queue = (java.util.Queue)Field("queue");
		var outstream = new java.util.zip.ZipOutputStream(new java.io.FileOutputStream(zip));
		java.net.URI uri = new java.io.File(main).toURI();
		uriMap.put(uri, java.lang.Integer.valueOf(0));
		queue.add(uri);
		while (!queue.isEmpty())
		{
			uri = (java.net.URI)queue.remove();
			int index = ((java.lang.Integer)uriMap.get(uri)).intValue();
			outstream.putNextEntry(new java.util.zip.ZipEntry(index + ".pxsl"));
			var os = new java.io.DataOutputStream(outstream);
			var options = new net.sf.saxon.lib.ParseOptions(config.getParseOptions());
			options.addFilter(new com.weldelia.ptree.ImportIncludeFilterFactory(packager, uri));
			var doc = config.buildDocument(new javax.xml.transform.stream.StreamSource(uri.toString()), options);
			var writer = WriterBehindTheCheck(config);
			writer.setPTreeVersion(0);
			writer.setTextMangler((com.weldelia.ptree.TextMangler)Field("mangler"));
			writer.writeTree(((net.sf.saxon.tree.tiny.TinyDocumentImpl)doc).getTree(), os);
			os.flush();
			outstream.closeEntry();
		}
		outstream.close();

		using (var archive = System.IO.Compression.ZipFile.OpenRead(zip))
		{
			Assert.Equal(new[] { "0.pxsl", "1.pxsl", "2.pxsl" }, archive.Entries.Select(e => e.FullName));
		}
		var resolver = new com.weldelia.ptree.PackageURIResolver();
		resolver.setConfiguration(config);
		Assert.Equal(new[] { "import 1.pxsl", "include 2.pxsl", "variable main" }, Entry(resolver.resolve(zip, null)));
		Assert.Equal(new[] { "variable b" }, Entry(resolver.resolve("2.pxsl", null)));
		Assert.Equal(new[] { "include 2.pxsl", "variable a" }, Entry(resolver.resolve("1.pxsl", null)));
	}

	// A tree written by hand in the layout PTreeWriter writes: magic, version 1, a spare int, then
	// 5 nodes, 1 attribute, 0 namespaces, 8 characters; the names a, x, b (prefix 0, URI 0) and empty
	// prefix and URI tables; then the nodes: document; element a (depth 1) with x="1"; element b
	// (depth 2) holding text "hi"; text "tail" (depth 2); comment "c" at depth 1, which closes a.
	private const string Tree = "BEE9AC1D00000001000000000000000500000001000000000000000800000003"
		+ "0000000000016100000000000178000000000001620000000000000000"
		+ "0941200000010801000131510002000268690300047461696C8801000163";

	[Fact]
	public void PTreeReaderWritesTheTreeAsXml()
	{
		string tree = Run.Temp("hand.ptree");
		File.WriteAllBytes(tree, Convert.FromHexString(Tree));
		string xml = Run.Temp("hand.xml");
		var (code, _, error) = Run.Start("com.weldelia.ptree.PTreeReader", tree, xml);
		Assert.Equal("", error);
		Assert.Equal(0, code);
		Assert.EndsWith("<a x=\"1\"><b>hi</b>tail</a><!--c-->", File.ReadAllText(xml).Trim());
	}

	[Fact]
	public void PTreeReaderRefusesWhatIsNotATreeOfItsVersion()
	{
		var (code, _, error) = Run.Start("com.weldelia.ptree.PTreeReader", "books.xml", Run.Temp("books.out.xml"));
		Assert.Equal(2, code);
		Assert.StartsWith("Error: Input file is not a ", error.Trim());

		string tree = Run.Temp("v7.ptree");
		File.WriteAllBytes(tree, Convert.FromHexString("BEE9AC1D00000007"));
		(code, _, error) = Run.Start("com.weldelia.ptree.PTreeReader", tree, Run.Temp("v7.xml"));
		Assert.Equal(2, code);
		Assert.Equal("Error: Input PTree is an unsupported version (7)", error.Trim());
	}

	[Fact]
	public void TreeJobsGiveTheirFormatLineWhenArgumentsAreMissing()
	{
		var (code, _, error) = Run.Start("com.weldelia.ptree.PTreeWriter", "books.xml");
		Assert.Equal(2, code);
		Assert.StartsWith("Format: ", error.Trim());
		Assert.EndsWith(" [-strip] source.xml out.tree", error.Trim());

		(code, _, error) = Run.Start("com.weldelia.ptree.PTreeReader");
		Assert.Equal(2, code);
		Assert.EndsWith(" [-t] source.ptree out.xml", error.Trim());
	}
}
