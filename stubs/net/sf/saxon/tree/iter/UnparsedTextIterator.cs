// Stand-in for the base engine's UnparsedTextIterator: the members that the files call or override.
namespace net.sf.saxon.tree.iter
{
	public class UnparsedTextIterator : java.lang.Object
	{
		public UnparsedTextIterator()
		{
		}

		public UnparsedTextIterator(global::java.net.URI uRI0, net.sf.saxon.expr.XPathContext xPathContext1, string arg2, net.sf.saxon.functions.UnparsedText unparsedTextLines3)
		{
		}
	}
}
