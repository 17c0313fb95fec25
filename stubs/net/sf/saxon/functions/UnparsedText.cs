// Stand-in for the base engine's UnparsedText: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class UnparsedText : java.lang.Object
	{
		public UnparsedText()
		{
		}

		public UnparsedText(global::System.Runtime.Serialization.SerializationInfo serializationInfo0, global::System.Runtime.Serialization.StreamingContext streamingContext1)
		{
		}

		public static void __clinit()
		{
		}

		/// <summary>
		/// Throws in this stub; in Saxon this call reads the resource as text.
		/// </summary>
		public virtual net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			throw new net.sf.saxon.trans.XPathException("UnparsedText.call is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Item evaluateItem(net.sf.saxon.expr.XPathContext context)
		{
			throw new net.sf.saxon.trans.XPathException("UnparsedText.evaluateItem is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.SequenceIterator iterate(net.sf.saxon.expr.XPathContext context)
		{
			throw new net.sf.saxon.trans.XPathException("UnparsedText.iterate is not available in the engine stand-in");
		}

		public virtual global::java.lang.CharSequence readFile(string href, string baseURI, string encoding, net.sf.saxon.expr.XPathContext context)
		{
			throw new net.sf.saxon.trans.XPathException("UnparsedText.readFile is not available in the engine stand-in");
		}
	}
}
