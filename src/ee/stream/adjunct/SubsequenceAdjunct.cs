/*
 * Filtering adjunct for a subsequence call. It evaluates the start argument, and the length
 * argument when the function has three arguments, once per filter, then turns them into a window
 * of positions. getFeedMaker routes argument 0 through this adjunct. makeFilter builds a
 * SubsequenceFilter whose matches method sorts each position into before, inside or after that
 * window.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.ee.stream.feed;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.ee.stream.adjunct
{
	[Implements(new string[]
	{
		"com.weldelia.ee.stream.feed.FeedMaker"
	})]
	public class SubsequenceAdjunct : FilteringAdjunct, FeedMaker
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(18)]
		public SubsequenceAdjunct()
		{
		}

		[ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(48)]
		public override FeedMaker getFeedMaker(int arg)
		{
			FeedMaker result;
			// Only argument 0 uses this adjunct's filter; every other argument gets the base
			// class's default feed maker.
			result = ((arg != 0) ? base.getDefaultFeedMaker(arg) : this);
			return result;
		}

		[ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			3,
			108,
			140,
			115,
			110,
			105,
			116,
			112,
			104,
			98,
			167
		})]
		public override FilteringFeed.Filter makeFilter(XPathContext context, Feed @out)
		{
			SystemFunctionCall systemFunctionCall = (SystemFunctionCall)this.getExpression();
			SystemFunction subsequence = (SystemFunction)systemFunctionCall.getTargetFunction();
			NumericValue numericValue = (NumericValue)systemFunctionCall.getArg(1).evaluateItem(context);
			// The start value is rounded with scale 0 and then narrowed to int; for example 2.4
			// gives 2.
			int num = (int)numericValue.round(0).longValue();
			if (((SystemFunction)subsequence).getArity() == 3)
			{
				NumericValue numericValue2 = (NumericValue)systemFunctionCall.getArg(2).evaluateItem(context);
				int num2 = (int)numericValue2.round(0).longValue();
				// The last position is start + length - 1; for example start 3 and length 2 keep
				// positions 3 and 4.
				return new SubsequenceFilter(num, num + num2 - 1);
			}
			// Two-argument form: the window has no upper end below int.MaxValue.
			return new SubsequenceFilter(num, int.MaxValue);
		}

		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		[ImplementsAttribute(new string[]
		{
			"com.weldelia.ee.stream.feed.FilteringFeed$Filter"
		})]
		[SourceFile("SubsequenceAdjunct.java")]
		[Modifiers(Modifiers.Super)]
		internal sealed class SubsequenceFilter : FilteringFeed.Filter
		{
			private int first;

			private int last;

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				25,
				104,
				103,
				103
			})]
			public SubsequenceFilter(int first, int last)
			{
				this.first = first;
				this.last = last;
			}

			[ThrowsAttribute(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			public int matches(Item item, int position)
			{
				// Returns 0 before the window, 1 inside it and 2 past it. With first 3 and last 4,
				// position 2 gives 0, position 4 gives 1 and position 5 gives 2.
				if (position < this.first)
				{
					return 0;
				}
				if (position <= this.last)
				{
					return 1;
				}
				return 2;
			}
		}
	}
}
