/*
 * Converts an XML node to JSON by running one of two XSLT stylesheets, one for basic output and
 * one for indented output, starting at the named template xml-to-json in the JSON namespace. The
 * stylesheets are located through StandardEntityResolver by way of the nested URI resolver.
 * evaluateItem reads the options map. The "indent" entry chooses the stylesheet, "indent-spaces"
 * and the names in paramNames become stylesheet parameters, and the function returns the root node
 * of the transform result. Each instance compiles a stylesheet the first time it needs it and
 * keeps the compiled transformer in a field, so later calls on the same instance reuse and
 * reconfigure that transformer.
 */
using com.weldelia.functions.map;
using ikvm.@internal;
using ikvm.runtime;
using java.io;
using java.lang;
using java.net;
using java.util;
using org.xml.sax;

using javax.xml.transform;
using javax.xml.transform.sax;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.s9api;
using net.sf.saxon.value;
using IKVM.Attributes;
using System;
using System.Runtime.CompilerServices;
namespace com.weldelia.functions.json
{
	[Implements(new String[] {
		"net.sf.saxon.expr.Callable"})]
	public class XMLToJsonTransform : net.sf.saxon.functions.SystemFunctionCall, net.sf.saxon.expr.Callable
	{
		// Resolves stylesheet hrefs through StandardEntityResolver instead of reading them
		// directly. It is used both for the main stylesheet and, once installed on the compiler,
		// for any further URIs the compiler resolves.
		[InnerClass(null, 0)]
		[SourceFile("XMLToJsonTransform.java")]
		[Implements(new String[] { "javax.xml.transform.URIResolver" })]
		[Modifiers(Modifiers.Synchronized)]
		internal sealed class EntityURIResolver : java.lang.Object, javax.xml.transform.URIResolver
		{
			[LineNumberTable((ushort)75)]
			internal EntityURIResolver(XMLToJsonTransform xMLToJsonTransform)
			{
				this.owner = xMLToJsonTransform;
			}

			[LineNumberTable(new byte[] { 27, 130, 109, byte.MaxValue, 6, 69, 226, 60, 97, 108, 98, 141 })]
			[Throws(new string[] { "javax.xml.transform.TransformerException" })]
			public Source resolve(string href, string @base)
			{
				InputSource result;
				try
				{
					// The href is passed as the system id with no public id. The returned
					// InputSource then has its system id set to that href, so the compiled source
					// carries it as its identifier.
					InputSource inputSource = StandardEntityResolver.getInstance().resolveEntity(null, href);
					inputSource.setSystemId(href);
					result = inputSource;
				}
				catch (SAXException ex)
				{
					// SAX and IO failures are both wrapped in a TransformerException.
					// makeTransform catches that exception and reports it as an XPathException.
					throw new TransformerException(ex);
				}
				catch (IOException ex)
				{
					throw new TransformerException(ex);
				}
				return new SAXSource(result);
			}

			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal XMLToJsonTransform owner;
		} 

		// The two stylesheet names are hrefs for the entity resolver. JSON_NS qualifies both the
		// initial template name and every stylesheet parameter.
		public const string STYLESHEET_BASIC_URI = "xml-to-json.xsl";

		public const string STYLESHEET_INDENT_URI = "xml-to-json-indent.xsl";

		public const string JSON_NS = "http://www.w3.org/2013/XSL/json";

		public const string XML_TO_JSON = "xml-to-json";

		public static void ddz()
		{
		}

		[LineNumberTable(new byte[] { 15, 104, 103 })]
		[Throws(new String[] {"net.sf.saxon.trans.XPathException"})]
		private void error(String msg, String errorCode)
		{
			net.sf.saxon.trans.XPathException ex = new net.sf.saxon.trans.XPathException(msg, errorCode);
			ex.setLocator((javax.xml.transform.SourceLocator)this);
			throw ex;
		}

		// Returns the default when the key is absent. Any atomic value is turned into its string
		// form, so an xs:integer 2 becomes "2". A map or other non-atomic value raises XTDE3260.
		[LineNumberTable(new byte[] {
			160, 114, 119, 104, 99, 99, 104, 142, 127, 16})]
		[Throws(new String[] {"net.sf.saxon.trans.XPathException"})]
		private string getOption(MapItem options, string key, net.sf.saxon.expr.XPathContext context, string @default)
		{
			object text;
			text = key;
			java.lang.CharSequence charSequence;
			charSequence.__n419d09ce27d40ccf8a2fb2a7 = text;

			net.sf.saxon.value.StringValue stringValue = new net.sf.saxon.value.StringValue(charSequence);
			net.sf.saxon.om.Sequence sequence = options.@get(stringValue);
			string result;
			if (sequence == null)
			{
				result = @default;
			}
			else if (sequence is net.sf.saxon.value.AtomicValue)
			{
				result = ((net.sf.saxon.value.AtomicValue)sequence).getStringValue();
			}
			else
			{
				// error always throws, so the assignment after it is never reached.
				error(new StringBuilder().append("Value of option '").append(key).append("' is not xs:string").toString(), "XTDE3260");
				result = @default;
			}
			return result;
		}

		[LineNumberTable(44)]
		static XMLToJsonTransform()
		{
			net.sf.saxon.functions.SystemFunctionCall.enc();
			// These are the nine option keys that evaluateItem passes through. Each key that is
			// present becomes a string parameter with the same local name in JSON_NS.
			paramNames = new string[]{
				"key-delimiter",
				"string-delimiter",
				"start-array",
				"end-array",
				"start-map",
				"end-map",
				"key-value-separator",
				"array-separator",
				"map-separator"};
		}

		// The resolver is installed on the compiler before compiling, so other URIs the compiler
		// resolves go through it too. The initial template is fixed at {JSON_NS}xml-to-json.
		// Compile or load failures and resolution failures are both reported with code Error1234
		// through error, which throws.
		[LineNumberTable(new byte[] {
			51, 103, 103, 116, 117, 127, 6, 98, 223, 28,
			226, 61, 98, 127, 28, 135})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		private XsltTransformer makeTransform(XsltCompiler comp, string href)
		{
			XsltTransformer result;
			try
			{
				XMLToJsonTransform.EntityURIResolver entityURIResolver = new XMLToJsonTransform.EntityURIResolver(this);
				comp.setURIResolver(entityURIResolver);
				XsltTransformer xsltTransformer = comp.compile(entityURIResolver.resolve(href, null)).load();
				xsltTransformer.setInitialTemplate(new QName(JSON_NS, XML_TO_JSON));
				result = xsltTransformer;
			}
			catch (SaxonApiException ex)
			{
				error(new StringBuilder().append("cannot compile/load ").append(href).append(":").append(ex.getMessage()).toString(), "Error1234");
				result = null;
			}
			catch (TransformerException ex)
			{
				error(new StringBuilder().append("cannot find/transform ").append(href).append(":").append(ex.getMessage()).toString(), "Error1234");
				ex.printStackTrace();
				result = null;
			}
			return result;
		}

		// Both cache fields start null, so the first call that needs a given stylesheet compiles
		// it.
		[LineNumberTable(new byte[] { 159, 177, 232, 80, 103, 231, 87 })]
		public XMLToJsonTransform()
		{
			this.transform_basic = null;
			this.transform_indent = null;
		}

		[LineNumberTable(117)]
		[Throws(new String[] {"net.sf.saxon.trans.XPathException"})]
		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			object text = "a string";
			java.lang.CharSequence charSequence;
			charSequence.__n419d09ce27d40ccf8a2fb2a7 = text;

			return new net.sf.saxon.value.StringValue(charSequence);
		}

		[LineNumberTable(new byte[] {
		97, 118, 143, 105, 150, 135, 127, 26, 159, 2,
		127, 26, 159, 0, 103, 124, 127, 13, 100, 236,
		61, 235, 72, 100, 104, 146, 138, 104, 146, 136,
		131, 114, 103, 105, 134, 191, 6, 30, 97, 191,
		30, 127, 6, 159, 9, 187, 2, 98, 159, 7 })]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override net.sf.saxon.om.Item evaluateItem(net.sf.saxon.expr.XPathContext context)
		{
			// The configuration's processor is cast to the s9api Processor. A new compiler is
			// created on every call, but it is used only when the chosen transformer has not yet
			// been cached.
			XsltCompiler xsltCompiler = ((Processor)context.getConfiguration().getProcessor()).newXsltCompiler();
			net.sf.saxon.om.Item item = argument[0].evaluateItem(context);
			MapItem options;
			if (getNumberOfArguments() == 2)
			{
				options = (MapItem)argument[1].evaluateItem(context);
			}
			else
			{
				options = new HashTrieMap(context);
			}
			object text = "indent";
			java.lang.CharSequence charSequence;
			charSequence.__n419d09ce27d40ccf8a2fb2a7 = text;
			AtomicValue atomicValue = new net.sf.saxon.value.StringValue(charSequence);
			net.sf.saxon.om.Sequence sequence = options.@get(atomicValue);
			bool indent;
			if (sequence == null || !(sequence is net.sf.saxon.value.BooleanValue) || !((net.sf.saxon.value.BooleanValue)sequence).getBooleanValue())
			{
				indent = false;
			}
			else
			{
				indent = true;
			}
			text = "indent-spaces";
			charSequence.__n419d09ce27d40ccf8a2fb2a7 = text;

			atomicValue = new net.sf.saxon.value.StringValue(charSequence);
			sequence = options.@get(atomicValue);
			long indentSpaces;
			// Only an xs:integer held as an Int64Value is accepted. Any other value gives -1,
			// which means no parameter is set. For example, 4 becomes the parameter value 4, while
			// "4" as a string is ignored.
			if (sequence == null || !(sequence is net.sf.saxon.value.Int64Value))
			{
				indentSpaces = -1L;
			}
			else
			{
				indentSpaces = ((net.sf.saxon.value.Int64Value)sequence).longValue();
			}
			// Only options that are present go into this map, because getOption is called with a
			// null default and null results are skipped.
			java.util.HashMap hashMap = new java.util.HashMap();
			string[] array = XMLToJsonTransform.paramNames;
			for (int i = 0; i < array.Length; i++)
			{
				string name = array[i];
				string option = this.getOption(options, name, context, (string)null);
				if (option != null)
				{
					hashMap.put(name, option);
				}
			}
			XsltTransformer xsltTransformer;
			// Each compiled transformer is cached in a field the first time it is needed. Later
			// calls on this instance reuse it, and its parameters are cleared before each run.
			if (indent)
			{
				if (this.transform_indent == null)
				{
					this.transform_indent = this.makeTransform(xsltCompiler, STYLESHEET_INDENT_URI);
				}
				xsltTransformer = this.transform_indent;
			}
			else
			{
				if (this.transform_basic == null)
				{
					this.transform_basic = this.makeTransform(xsltCompiler, STYLESHEET_BASIC_URI);
				}
				xsltTransformer = this.transform_basic;
			}
			XdmDestination xdmDestination = null;
			try
			{
				// The item is cast to a node and becomes the initial context node. A fresh
				// XdmDestination is created for every run, so each call returns its own result
				// tree.
				xsltTransformer.setInitialContextNode(new XdmNode((net.sf.saxon.om.NodeInfo)item));
				xdmDestination = new XdmDestination();
				xsltTransformer.setDestination(xdmDestination);
				// Clearing the parameters first stops an option given in an earlier call on the
				// cached transformer from still applying when the current call leaves it out. The
				// check below also skips negative indent-spaces values.
				xsltTransformer.clearParameters();
				if (indentSpaces >= 0)
				{
					try
					{
						xsltTransformer.setParameter(new QName(JSON_NS, "indent-spaces"), new XdmAtomicValue(indentSpaces));
					}
					catch (NumberFormatException)
					{
						this.error(new StringBuilder().append("Indent-spaces - nNumber format error:").append(indentSpaces).toString(), "XTDE3260");
					}
				}
				Iterator iterator = hashMap.keySet().iterator();
				while (iterator.hasNext())
				{
					string key = (string)iterator.next();
					xsltTransformer.setParameter(new QName(JSON_NS, key), new XdmAtomicValue((string)hashMap.get(key)));
				}
				xsltTransformer.transform();
			}
			catch (SaxonApiException ex)
			{
				// error throws, so the return below runs only after the transform has completed.
				this.error(new StringBuilder().append("cannot run :").append(ex).toString(), "error1234");
			}
			// The result is the underlying NodeInfo of the document node produced by the
			// transform.
			return xdmDestination.getXdmNode().getUnderlyingNode();
		}

		// Returning this stops the function from being evaluated at compile time, even when its
		// arguments are constant.
		public override net.sf.saxon.expr.Expression preEvaluate(net.sf.saxon.expr.parser.ExpressionVisitor visitor)
		{
			return this;
		}

		[LineNumberTable(new byte[] {
			159, 79, 99, 119, 105, 100, 130, 105, 143, 127,
			16 })]
		[Throws(new String[] { "net.sf.saxon.trans.XPathException" })]
		private bool getOption(MapItem options, string key, net.sf.saxon.expr.XPathContext context, bool @default)
		{
			int @default2 = @default ? 1 : 0;
			object text;
			text = key;
			java.lang.CharSequence charSequence;
			charSequence.__n419d09ce27d40ccf8a2fb2a7 = text;

			net.sf.saxon.value.StringValue stringValue = new net.sf.saxon.value.StringValue(charSequence);
			net.sf.saxon.om.Sequence sequence = options.@get(stringValue);
			bool result;
			if (sequence == null)
			{
				result = (@default2 != 0);
			}
			else if (sequence is BooleanValue)
			{
				result = ((BooleanValue)sequence).getBooleanValue();
			}
			else
			{
				error(new StringBuilder().append("Value of option '").append(key).append("' is not xs:boolean").toString(), "XTDE3260");
				result = (@default2 != 0);
			}
			return result;
		}

		// These fields hold one cached transformer per stylesheet. They are shared by every call
		// on this instance and reconfigured at the start of each run.
		public XsltTransformer transform_basic;

		public XsltTransformer transform_indent;

		public static string[] paramNames;

		private const string ERR_OPTIONS = "XTDE3260";

	}
}
