// Stand-in for the base engine's AnyURIValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class AnyURIValue : java.lang.Object, net.sf.saxon.om.Sequence
	{
		public AnyURIValue()
		{
		}

		public AnyURIValue(global::java.lang.CharSequence charSequence0)
		{
			this.value = charSequence0 == null ? "" : charSequence0.ToString();
		}

		private string value = "";

		public virtual string getStringValue()
		{
			return value;
		}

		public override bool equals(object obj)
		{
			return obj is AnyURIValue && ((AnyURIValue)obj).value == value;
		}

		public override int hashCode()
		{
			return value.GetHashCode();
		}

		public override string toString()
		{
			return value;
		}

		public static string decode(string arg0)
		{
			throw new net.sf.saxon.trans.XPathException("AnyURIValue.decode is not available in the engine stand-in");
		}

		public static bool isValidURI(global::java.lang.CharSequence charSequence0)
		{
			throw new net.sf.saxon.trans.XPathException("AnyURIValue.isValidURI is not available in the engine stand-in");
		}

		public virtual int getLength()
		{
			// Throws here, as do head and iterate; Saxon's atomic values have length 1 and iterate
			// as one item.
			throw new net.sf.saxon.trans.XPathException("AnyURIValue.getLength is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Item head()
		{
			throw new net.sf.saxon.trans.XPathException("AnyURIValue.head is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.SequenceIterator iterate()
		{
			throw new net.sf.saxon.trans.XPathException("AnyURIValue.iterate is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.GroundedValue materialize()
		{
			throw new net.sf.saxon.trans.XPathException("AnyURIValue.materialize is not available in the engine stand-in");
		}
	}
}
