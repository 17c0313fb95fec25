/*
 * Parses an XML string argument into a tree with the controller's builder and returns the root
 * node, using the static base URI as the system ID. Whitespace stripping and type-annotation
 * stripping follow the stylesheet package when there is one. Subclasses can swap the XML reader
 * through the setXMLReader hook, which runs after the default options are set.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using java.io;
using javax.xml.transform;
using javax.xml.transform.sax;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.@event;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.style;
using net.sf.saxon.trans;
using net.sf.saxon.tree.tiny;
using net.sf.saxon.value;
using org.xml.sax;

namespace com.weldelia.functions.extfn
{
	[SourceFile("Parse.java")]
	public class Parse : SystemFunction
	{
		[LineNumberTable(new byte[]
		{
			4, 103, 103, 110, 108, 104, 109, 105, 109, 104, 
			105, 151, 100, 103, 109, 105, 115, 110, 177, 140, 
			114, 105, 127, 6, 127, 3, 105, 103
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			Controller controller = context.getController();
			Configuration configuration = controller.getConfiguration();
			AtomicValue atomicValue = (AtomicValue)(object)arguments[0].head();
			StringReader @is = new StringReader(atomicValue.getStringValue());
			InputSource source = new InputSource(@is);
			// The base URI is set on both the InputSource and the SAXSource, so either one can
			// supply the system ID.
			source.setSystemId(getStaticBaseUriString());
			SAXSource sAXSource = new SAXSource(source);
			((Source)sAXSource).setSystemId(getStaticBaseUriString());
			Builder builder = controller.makeBuilder();
			if (builder is TinyBuilder)
			{
				((TinyBuilder)(object)builder).setStatistics(configuration.getTreeStatistics().SOURCE_DOCUMENT_STATISTICS);
			}
			object receiver = builder;
			ParseOptions options = new ParseOptions();
			PackageData packageData = getRetainedStaticContext().getPackageData();
			if (packageData is StylesheetPackage)
			{
				options.setSpaceStrippingRule(((StylesheetPackage)(object)packageData).getSpaceStrippingRule());
				if (((StylesheetPackage)(object)packageData).isStripsTypeAnnotations())
				{
					// The stripper wraps the builder, so parse events pass through it before the
					// builder sees them.
					receiver = configuration.getAnnotationStripper((Builder)receiver);
				}
			}
			else
			{
				options.setSpaceStrippingRule(IgnorableSpaceStrippingRule.getInstance());
			}
			options.setErrorListener(context.getConfiguration().getErrorListener());
			// Called after the stripping rule is chosen, so an override can replace that rule.
			setXMLReader(configuration, options);
			((Receiver)receiver).setPipelineConfiguration(builder.getPipelineConfiguration());
			Sender.send(sAXSource, (Receiver)receiver, options);
			NodeInfo currentRoot = builder.getCurrentRoot();
			// The root is read before reset, so clearing the builder does not lose the result.
			builder.reset();
			return currentRoot;
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		protected internal virtual void setXMLReader(Configuration config, ParseOptions source)
		{
		}

		[LineNumberTable(32)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Parse()
		{
		}
	}
}
