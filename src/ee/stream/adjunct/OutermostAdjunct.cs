/*
 * Streams fn:outermost as a filter that keeps a node unless an earlier kept node is its ancestor
 * or itself.
 */
using System;
using com.weldelia.ee.stream.feed;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.tree.util;
using java.util;

namespace com.weldelia.ee.stream.adjunct
{
	public class OutermostAdjunct : FilteringAdjunct, FeedMaker
	{
			
		public OutermostAdjunct() : base()
		{
		}
		
		public override  PostureAndSweep computeStreamability(bool allowExtensions, ContextItemStaticInfo contextInfo, List reasons)
		{
			PostureAndSweep pp = base.computeStreamability(allowExtensions, contextInfo, reasons);
			// Outermost nodes cannot contain one another, so a crawling input is reported as
			// striding with the same sweep.
			if (pp.getPosture() != Posture.CRAWLING)
			{
				return pp;
			}
			return new PostureAndSweep(Posture.STRIDING, pp.getSweep());
		}
		
		public override  FilteringFeed.Filter makeFilter(net.sf.saxon.expr.XPathContext context, Feed @out)
		{
			return new OutermostFilter();
		}
		
		internal sealed class OutermostFilter : java.lang.Object, FilteringFeed.Filter
		{
			/// <summary>
			/// Last node kept; only kept nodes update it.
			/// </summary>
			private NodeInfo previous;
			
			//
			// Construct a filter that retains only the outermost nodes
			//
			public OutermostFilter()
			{
				previous = null;
			}
			
			public  int matches(Item item, int posn)
			{
				// Example: nodes a, a/b, c in order keep a, drop a/b because a is its ancestor,
				// then keep c.
				if (previous != null && Navigator.isAncestorOrSelf(previous, (NodeInfo) item))
				{
					return 0;
				}
				previous = (NodeInfo) item;
				return 1;
			}
		}
	}
}
