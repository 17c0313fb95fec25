/*
 * Packs an XSLT stylesheet and every stylesheet it reaches through xsl:include or xsl:import into
 * one zip file, each as a numbered .pxsl entry written by PTreeWriter with the shared mangler.
 * archive works through the files breadth-first: uriMap gives each resolved URI its number, and
 * queue holds URIs not yet written. While a file is parsed, the nested ImportIncludeFilter
 * rewrites each include or import href to the target's entry name. Targets not seen before are
 * added to both uriMap and queue, so the loop picks them up on later passes.
 */
namespace com.weldelia.ptree {
public class StylesheetPackager : java.lang.Object {
/// <summary>
/// Maps each resolved URI to its entry number. Entries are only ever added, so the map's size is
/// always the next free number.
/// </summary>
private java.util.HashMap uriMap;
private java.util.Queue queue;
private com.weldelia.config.ProfessionalConfiguration config;
private TextMangler mangler;
private static net.sf.saxon.om.FingerprintedQName XSL_INCLUDE;
private static net.sf.saxon.om.FingerprintedQName XSL_IMPORT;
private static net.sf.saxon.om.NoNamespaceName HREF;

public StylesheetPackager() {
this.uriMap = new java.util.HashMap();
this.queue = new java.util.LinkedList();
this.mangler = new com.weldelia.ptree.TextObfuscator(92);
}

static StylesheetPackager() {
XSL_INCLUDE = new net.sf.saxon.om.FingerprintedQName("xsl", "http://www.w3.org/1999/XSL/Transform", "include", 163);
XSL_IMPORT = new net.sf.saxon.om.FingerprintedQName("xsl", "http://www.w3.org/1999/XSL/Transform", "import", 157);
HREF = new net.sf.saxon.om.NoNamespaceName("href");
}


public virtual void archive(string inputfile, string outputfile)
{
java.util.zip.ZipOutputStream  outstream;
java.net.URI  uri;
int  index;
java.io.DataOutputStream  os;
java.net.URI  currentURI;
net.sf.saxon.lib.ParseOptions  options;
com.weldelia.ptree.ImportIncludeFilterFactory  filter;
net.sf.saxon.om.DocumentInfo  doc;
net.sf.saxon.tree.tiny.TinyTree  tree;
com.weldelia.ptree.PTreeWriter  writer;
try {
// Set before any parse because ImportIncludeFilter reads this configuration's name pool.
this.config = new com.weldelia.config.ProfessionalConfiguration();
outstream = new java.util.zip.ZipOutputStream(new java.io.FileOutputStream(outputfile));
uri = new java.io.File(inputfile).toURI();
// The input is always entry 0. Every queued URI is put in uriMap first, so the lookup below finds
// a number.
this.uriMap.put(uri, java.lang.Integer.valueOf(0));
this.queue.add(uri);
while (!this.queue.isEmpty()) {
uri = (java.net.URI) this.queue.remove();
index = ((java.lang.Integer) this.uriMap.get(uri)).intValue();
// The entry name matches what the filter wrote into the referring file; for example, the third
// stylesheet found becomes 2.pxsl.
outstream.putNextEntry(new java.util.zip.ZipEntry(new java.lang.StringBuilder().append(index).append(".pxsl").toString()));
os = new java.io.DataOutputStream(outstream);
currentURI = uri;
options = new net.sf.saxon.lib.ParseOptions(this.config.getParseOptions());
// Built per file with that file's URI, so relative hrefs resolve against the stylesheet containing
// them; parsing can grow queue during this pass.
filter = new com.weldelia.ptree.ImportIncludeFilterFactory(this, currentURI);
options.addFilter(filter);
doc = this.config.buildDocument(new javax.xml.transform.stream.StreamSource(uri.toString()), options);
tree = ((net.sf.saxon.tree.tiny.TinyDocumentImpl) doc).getTree();
writer = new com.weldelia.ptree.PTreeWriter(this.config);
writer.setPTreeVersion(0);
writer.setTextMangler(this.mangler);
writer.writeTree(tree, os);
os.flush();
outstream.closeEntry();
}
outstream.close();
} catch (java.io.IOException e) {
throw new net.sf.saxon.trans.XPathException(e);
}
}

/// <summary>
/// Takes the input stylesheet path, then the output zip path; errors are printed, not rethrown.
/// </summary>
public static void main(string[] args)
{
com.weldelia.ptree.StylesheetPackager  packager;
try {
packager = new com.weldelia.ptree.StylesheetPackager();
packager.archive(args[0], args[1]);
} catch (net.sf.saxon.trans.XPathException e) {
e.printStackTrace();
}
}

[IKVM.Attributes.InnerClassAttribute((string) null, IKVM.Attributes.Modifiers.Public)]
[IKVM.Attributes.SourceFileAttribute("StylesheetPackager.java")]
public class ImportIncludeFilter : net.sf.saxon.@event.ProxyReceiver{
private net.sf.saxon.om.NodeName currentElement;
private int hrefAttribute;
private java.net.URI baseURI;
internal StylesheetPackager packager;

public ImportIncludeFilter(StylesheetPackager sp, net.sf.saxon.@event.Receiver next, java.net.URI baseURI) : base(next) {
this.packager = sp;
this.baseURI = baseURI;
this.hrefAttribute = sp.config.getNamePool().allocate("", "", "href");
}
/// <summary>
/// For example, with base file:/s/main.xsl, href lib/a.xsl resolves to file:/s/lib/a.xsl. If that
/// URI already has a number, say 1, it returns 1.pxsl; otherwise it takes the next number and is
/// queued. Repeated or cyclic references thus share one entry written once.
/// </summary>
private string convertFileName(string file)
{
java.net.URI  uri;
java.lang.Integer  index;
int  nextIndex;
uri = this.baseURI.resolve(file);
index = (java.lang.Integer) this.packager.uriMap.get(uri);
if (index != null) {
return new java.lang.StringBuilder().append(index.intValue()).append(".pxsl").toString();
} else {
nextIndex = this.packager.uriMap.size();
this.packager.uriMap.put(uri, java.lang.Integer.valueOf(nextIndex));
this.packager.queue.add(uri);
return new java.lang.StringBuilder().append(nextIndex).append(".pxsl").toString();
}
}

public override void startElement(net.sf.saxon.om.NodeName elemName, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location locationId, int properties)
{
base.startElement(elemName, typeCode, locationId, properties);
// Kept so the attribute events that follow can tell whether they belong to an include or import
// element.
this.currentElement = elemName;
}


public override void attribute(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SimpleType typeCode, java.lang.CharSequence value, net.sf.saxon.expr.parser.Location locationId, int properties)
{
// Only href on include or import is rewritten; other attributes pass through unchanged.
if ((this.currentElement.Equals((object)com.weldelia.ptree.StylesheetPackager.XSL_INCLUDE) || this.currentElement.Equals((object)com.weldelia.ptree.StylesheetPackager.XSL_IMPORT)) &&
 nameCode.Equals((object)com.weldelia.ptree.StylesheetPackager.HREF)) {
string newname = this.convertFileName(value.toString());
base.attribute(nameCode, typeCode, java.lang.CharSequence.Cast(newname), locationId, properties);
} else {
base.attribute(nameCode, typeCode, value, locationId, properties);
}
}
}
}
}
