/*
 * Configures an XML indenter from serialization properties. The constructor sets the defaults:
 * three spaces per level, an 80-column line length and no double-spaced elements.
 * setOutputProperties then overrides these from Saxon extension properties. The three overridden
 * query methods expose the resulting values to the base indenter.
 */
using net.sf.saxon.om;
using net.sf.saxon.serialize;
using net.sf.saxon.trans;
using net.sf.saxon.value;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.serialize
{
	public class XMLIndenterPE : XMLIndenter
	{
		[LineNumberTable(new byte[]
		{
			159, 165, 233, 59, 103, 104, 199
		})]
		public XMLIndenterPE(XMLEmitter next) : base(next)
		{
			this.indentSpaces = 3;
			this.lineLength = 80;
			this.doubleSpacedElements = null;
		}

        [LineNumberTable(new byte[]
		{
			159, 175, 103, 108, 99, 169, 191, 13,
			2, 97, 199, 108, 131, 191, 13, 2,
			97, 200, 108, 99, 108, 108, 104, 104,
			115, 162
		})]
		public override void setOutputProperties(java.util.Properties props)
		{
			base.setOutputProperties(props);
			// An absent or non-numeric indent-spaces resets the value to 3, even if an earlier
			// call set another value. Surrounding whitespace is trimmed before parsing, so " 4 "
			// gives 4.
			string text = props.getProperty("{http://saxon.sf.net/}indent-spaces");
		    if (text == null)
		    {
		        this.indentSpaces = 3;
		    }
		    else
		    {
		        try
		        {
		            this.indentSpaces = java.lang.Integer.parseInt(net.sf.saxon.value.Whitespace.trim(java.lang.CharSequence.Cast(text)));
		        }
		        catch (java.lang.NumberFormatException)
		        {
		            this.indentSpaces = 3;
		        }
		    }

		    text = props.getProperty("{http://saxon.sf.net/}line-length");
		    // Unlike indent-spaces, an absent line-length leaves the current value untouched. Only
		    // a non-numeric value falls back to 80.
		    if (text != null)
		    {
		        try
		        {
		            this.lineLength = java.lang.Integer.parseInt(net.sf.saxon.value.Whitespace.trim(java.lang.CharSequence.Cast(text)));
		        }
		        catch (java.lang.NumberFormatException)
		        {
		            this.lineLength = 80;
		        }
		    }

		    // When double-space is absent, any existing set is kept rather than cleared.
		    text = props.getProperty("{http://saxon.sf.net/}double-space");
		    if (text != null)
		    {
		        doubleSpacedElements = new java.util.HashSet(8);
		        // Names are split on runs of spaces, tabs or line breaks. Each token is read as a
		        // Clark name such as {uri}local, and duplicates collapse in the set.
		        java.util.StringTokenizer tokenizer = new java.util.StringTokenizer(text, " \t\r\n");
		        while (true)
		        {
		            if (!tokenizer.hasMoreTokens())
		            {
		                return;
		            }
		            string token = tokenizer.nextToken();
		            doubleSpacedElements.add(net.sf.saxon.om.FingerprintedQName.fromClarkName(token));
		        }
		    }
		}

		[LineNumberTable(68)]
		protected internal override bool isDoubleSpaced(NodeName name)
		{
			java.util.Set set = doubleSpacedElements;
			// A null set, meaning no double-space property has been given, marks no element as
			// double-spaced.
			return set != null && set.contains(name);
		}

		protected internal override int getIndentation()
		{
			return indentSpaces;
		}

		protected internal override int getLineLength()
		{
			return lineLength;
		}

		private int indentSpaces;

		private int lineLength;

		[Signature("Ljava/util/Set<Lnet/sf/saxon/om/NodeName;>;")]
		private java.util.Set doubleSpacedElements;
	}
}
