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
