/*
 * Turns a stream of integer codepoints into one string. makeItemFeed wraps the downstream feed in
 * a collecting feed. That feed checks each incoming integer against the configuration's
 * valid-character checker and appends it to a growing buffer. On close, unless a failure was
 * recorded, the buffered text goes to the result feed as a single string value and the base feed
 * is closed.
 */
using System.Runtime.CompilerServices;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using IKVM.Attributes;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.util;
using net.sf.saxon.value;

namespace com.weldelia.ee.stream.adjunct
{
	[Implements(new string[]{"com.weldelia.ee.stream.feed.FeedMaker"})]
	public class CodepointsToStringStreamer : StreamingAdjunct, FeedMaker
	{
		public CodepointsToStringStreamer()
		{
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			return new CodepointCollectingFeed(this, getExpression(), @out, context);
		}

		[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
		internal class CodepointCollectingFeed : ItemFeed
		{
			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal CodepointsToStringStreamer outer;
			internal FastStringBuffer buffer;
			internal java.util.function.IntPredicate checker;

			[LineNumberTable(new byte[]{159, 162, 115, 109})]
			internal CodepointCollectingFeed(CodepointsToStringStreamer streamer, Expression expression, Feed result, XPathContext context) : base(expression, result, context)
			{
				outer = streamer;
				this.buffer = new FastStringBuffer(64);
				this.checker = outer.getConfiguration().getValidCharacterChecker();
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
			public override void processItem(Item item)
			{
				// Once a dynamic error has been recorded, any later items are ignored, so nothing
				// more is appended after the first bad codepoint.
				if (hasFailed())
				{
					return;
				}
				long codepoint = ((IntegerValue)item).longValue();
				// Range checks run before the int cast because a value such as 2^32+65 would wrap
				// to 65 and then pass the character test; any failing value raises FOCH0001 and
				// nothing is appended for it.
				if (codepoint < 0L || codepoint > 2147483647L || !checker.test((int)codepoint))
				{
					dynamicError(new XPathException("Invalid XML character [x " + java.lang.Integer.toHexString((int)codepoint) + ']', "FOCH0001"));
					return;
				}
				buffer.appendWideChar((int)((IntegerValue)item).longValue());
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
			public override void close()
			{
				if (!hasFailed())
				{
					Feed result = getResult();
					java.lang.CharSequence text = java.lang.CharSequence.Cast(buffer.toString());
					result.processItem(new StringValue(text));
					base.close();
				}
				// The buffer is emptied on both paths, so no text from this sequence is left in it
				// after close.
				buffer.setLength(0);
			}
		}
	}
}
