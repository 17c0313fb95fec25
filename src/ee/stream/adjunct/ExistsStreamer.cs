/*
 * Computes whether a streamed sequence has any items, writing exactly one boolean to the result
 * feed. The first item emits TRUE, closes the result and asks the terminator to stop the stream.
 * close emits FALSE only if no item arrived. open resets the found flag, so each opening starts
 * with no result written.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using java.lang;
using System.Runtime.CompilerServices;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using net.sf.saxon.expr;
using net.sf.saxon.@event;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;
namespace com.weldelia.ee.stream.adjunct
{
	[Implements(new string[] { "com.weldelia.ee.stream.feed.FeedMaker" })]
	public class ExistsStreamer : InspectionAdjunct, com.weldelia.ee.stream.feed.FeedMaker
	{
		[LineNumberTable(20), MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			return new _ItemFeed_dw(this, getExpression(), @out, context);
		}

		[LineNumberTable(17), MethodImpl(MethodImplOptions.NoInlining)]
		public ExistsStreamer()
		{
		}

		[SpecialName, MethodImpl(MethodImplOptions.NoInlining)]
		public static void __clinit()
		{
		}

		[HideFromJava]
		static ExistsStreamer()
		{
			InspectionAdjunct.__clinit();
		}

		[SpecialName, EnclosingMethod(null, "makeItemFeed", "(Lcom.weldelia.ee.stream.watch.WatchManager;Lcom.weldelia.ee.stream.feed.Feed;Lnet.sf.saxon.expr.XPathContext;)Lcom.weldelia.ee.stream.feed.Feed;")]
		internal class _ItemFeed_dw : ItemFeed
		{
			/// <summary>
			/// Records that TRUE has already been written; it blocks a second result and stops
			/// close from writing FALSE.
			/// </summary>
			internal bool found;

			[Modifiers(Modifiers.Synthetic | Modifiers.Final)]
			internal ExistsStreamer _outerThis;

			[LineNumberTable(new byte[]
			{
				159, 167, 103, 103
			}), MethodImpl(MethodImplOptions.NoInlining)]
			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			public override void open(Terminator terminator)
			{
				base.open(terminator);
				// The flag is reset after the base open, so a reused feed starts a new evaluation.
				found = false;
			}

			[Signature("(Lnet/sf/saxon/om/Item<*>;)V"), LineNumberTable(new byte[]
			{
				159, 173, 104, 112, 107, 103,
				141
			}), MethodImpl(MethodImplOptions.NoInlining)]
			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			public override void processItem(Item item)
			{
				if (!found)
				{
					getResult().processItem(BooleanValue.TRUE);
					// The result is closed as soon as TRUE is written, because the later close
					// adds nothing once found is set.
					getResult().close();
					found = true;
					// Later items cannot change the answer, so the stream is asked to stop here.
					getTerminator().terminate();
				}
			}

			[LineNumberTable(new byte[]
			{
				159, 183, 104, 112, 141
			}), MethodImpl(MethodImplOptions.NoInlining)]
			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			public override void close()
			{
				if (!found)
				{
					// For empty input, processItem is never called, so found stays false and FALSE
					// is written, then the result is closed.
					getResult().processItem(BooleanValue.FALSE);
					getResult().close();
				}
			}

            [LineNumberTable(20), MethodImpl(MethodImplOptions.NoInlining)]
			internal _ItemFeed_dw(ExistsStreamer _outerThis, Expression expression, Feed @out, XPathContext context) : base(expression, @out, context)
			{
				this._outerThis = _outerThis;
			}
		}
	}
}
