/*
 * Collects each appended item, in arrival order, into a list for a with-param value. The list
 * starts with room for four items and grows as more arrive.
 */
using System.Runtime.CompilerServices;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using java.lang;
using java.util;

namespace com.weldelia.stream.feed
{
	public class WithParamFeed : ItemFeed
	{
		private List inputValue;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public WithParamFeed(Expression expr, Feed result, Stack contextStack)
			: base(expr, result, contextStack)
		{
			inputValue = new ArrayList(4);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void append(Item item)
		{
			inputValue.add((object)item);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void close()
		{
			string text = "with-param streaming is broken";
			throw new UnsupportedOperationException(text);
		}
	}
}
