/*
 * Parses an HTML string by plugging the TagSoup parser into the parse that Parse performs.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using org.xml.sax;

namespace com.weldelia.functions.extfn
{
	[SourceFile("ParseHtml.java")]
	public class ParseHtml : Parse
	{
		[LineNumberTable(new byte[]
		{
			159, 167, 109, 104, 144, 108, 103, 103, 109
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		protected internal override void setXMLReader(Configuration config, ParseOptions options)
		{
			// The parser class is loaded by name through the configuration; anything that is not
			// an XMLReader is rejected with an XPathException.
			object instance = config.getInstance("org.ccil.cowan.tagsoup.Parser", null);
			if (!(instance is XMLReader))
			{
				throw new XPathException("Loaded org.ccil.cowan.tagsoup.Parser, but it is not an XMLReader");
			}
			options.setXMLReader((XMLReader)instance);
			options.setDTDValidationMode(4);
			options.setSchemaValidationMode(4);
			// Replaces the rule Parse chose earlier, so whitespace is stripped from no element.
			options.setSpaceStrippingRule(NoElementsSpaceStrippingRule.getInstance());
		}

		[LineNumberTable(14)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ParseHtml()
		{
		}
	}
}
