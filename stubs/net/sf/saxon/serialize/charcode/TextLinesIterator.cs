// Stand-in for the base engine's TextLinesIterator: the members that the files call or override.
namespace net.sf.saxon.serialize.charcode
{
	public class TextLinesIterator : java.lang.Object
	{
		public global::java.util.function.IntPredicate checker;

		public global::java.io.LineNumberReader reader;

		public object uri;

		public virtual net.sf.saxon.value.StringValue next()
		{
			throw new net.sf.saxon.trans.XPathException("TextLinesIterator.next is not available in the engine stand-in");
		}
	}
}
