/*
 * Streams a call that drops one item from a sequence. For argument 0, getFeedMaker returns the
 * adjunct itself, so those items pass through a RemoveFilter. Every other argument gets the
 * default feed maker. makeFilter evaluates the call's second argument once per filter to get the
 * position to drop.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.ee.stream;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.trans;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.value;


namespace com.weldelia.ee.stream.adjunct
{
	[Implements(new string[]{"com.weldelia.ee.stream.feed.FeedMaker"})]
	public class RemoveStreamer : FilteringAdjunct, FeedMaker
	{
		[LineNumberTable(16)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RemoveStreamer()
		{
		}

		[LineNumberTable(new byte[] {159, 162, 108, 115})]
		[Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FilteringFeed.Filter makeFilter(XPathContext context, Feed @out)
		{
			SystemFunctionCall systemFunctionCall = (SystemFunctionCall) this.getExpression();
			// The second argument is evaluated in the current context and cast to IntegerValue.
			IntegerValue integerValue = (IntegerValue) systemFunctionCall.getArg(1).evaluateItem(context);
			// The long is cast to int unchecked, so a value outside the int range keeps only its
			// low 32 bits.
			return new RemoveFilter((int) integerValue.longValue());
		}

		[LineNumberTable(26)]
		[Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FeedMaker getFeedMaker(int arg)
		{
			return arg switch
			{
				0 => this, 
				_ => this.getDefaultFeedMaker(arg)
			};
		}

		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		internal class RemoveFilter : FilteringFeed.Filter
		{
			private int removeIndex;
			[LineNumberTable(new byte[] {159, 175, 104, 103})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public RemoveFilter(int removeIndex)
			{
				this.removeIndex = removeIndex;
			}

			/// <summary>
			/// Only the item whose position equals removeIndex gets 0. Example: with removeIndex 2,
			/// positions 1, 2 and 3 give 1, 0 and 1.
			/// </summary>
			public virtual int matches(Item item, int position) => (position != removeIndex) ? 1 : 0;
		}
	}
}
