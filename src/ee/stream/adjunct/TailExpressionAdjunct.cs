/*
 * Streams a tail expression as a filter: makeFilter reads the start position from the expression
 * and builds a TailFilter, whose matches returns 1 to keep an item and 0 to drop it.
 */
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using com.weldelia.ee.stream.feed;
using net.sf.saxon.ma;
using IKVM.Attributes;
using System.Runtime.CompilerServices;



namespace com.weldelia.ee.stream.adjunct
{
	public class TailExpressionAdjunct : FilteringAdjunct
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(9)]
		public TailExpressionAdjunct()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 159, 162, 113 })]
		public override FilteringFeed.Filter makeFilter(XPathContext context, Feed @out)
		{
			int start = ((TailExpression)getExpression()).getStart();
			return new TailFilter(start);
		}

		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Synthetic)]
		private static int isAtOrAfterStart(int start, Item item, int pos)
		{
			// For example, with start 3 an item at position 2 gives 0, and one at position 3 or
			// later gives 1; the item itself is not inspected.
			return (pos < start) ? 0 : 1;
		}

		private sealed class TailFilter : FilteringFeed.Filter
		{
			private readonly int start;

			internal TailFilter(int start)
			{
				this.start = start;
			}

			public int matches(Item item, int pos)
			{
				return isAtOrAfterStart(start, item, pos);
			}
		}
	}
}
