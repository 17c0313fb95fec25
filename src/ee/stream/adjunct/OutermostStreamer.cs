/*
 * Keeps only the outermost nodes of a stream. computeStreamability takes the base result and, when
 * its posture is crawling, swaps it for striding while keeping the base sweep. makeFilter gives
 * the filtering feed a new OutermostFilter. That filter remembers the last node it accepted and
 * rejects each later node that, by the Saxon Navigator check, has that node as ancestor-or-self.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.ee.stream;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.trans;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.value;


namespace com.weldelia.ee.stream.adjunct
{
	[Implements(new string[]{"com.weldelia.ee.stream.feed.FeedMaker"})]
	public class OutermostStreamer : FilteringAdjunct, FeedMaker
	{
		[LineNumberTable(21)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public OutermostStreamer()
		{
		}

		[Signature("(Lcom/weldelia/ee/trans/ContextItemStaticInfoEE;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/PostureAndSweep;")]
		[LineNumberTable(new byte[] {159, 176, 105, 109, 152})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, java.util.List reasons)
		{
			PostureAndSweep postureAndSweep = base.computeStreamability(contextInfo, reasons);
			// The outermost of crawling nodes are striding, with the base sweep kept.
			if (Posture.CRAWLING.Equals(postureAndSweep.getPosture()))
			{
				PostureAndSweep.invalidArg();
				return new PostureAndSweep(Posture.STRIDING, postureAndSweep.getSweep());
			}
			return postureAndSweep;
		}

		[LineNumberTable(44)]
		[Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FilteringFeed.Filter makeFilter(XPathContext context, Feed @out) => new OutermostFilter();

		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		internal class OutermostFilter : FilteringFeed.Filter
		{
			/// <summary>
			/// Last node accepted. It stays null until the first item arrives, so the first item
			/// always matches.
			/// </summary>
			private NodeInfo previous;
			[LineNumberTable(new byte[] {6, 8, 167})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public OutermostFilter()
			{
				previous = null;
			}

			[LineNumberTable(new byte[] {10, 116, 103, 108, 130})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual int matches(Item item, int position)
			{
				// Returning 1 keeps the item and 0 drops it. Example: with input A, then a child
				// of A, then C, A is kept, the child is dropped because A is its ancestor, and C
				// is kept and becomes the new remembered node.
				if (previous == null || !Navigator.isAncestorOrSelf(previous, (NodeInfo) item))
				{
					previous = (NodeInfo) item;
					return 1;
				}
				return 0;
			}
		}
	}
}
