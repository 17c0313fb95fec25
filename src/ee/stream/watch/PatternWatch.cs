/*
 * Base for watches that match with a pattern: a node matches when the selection matches it beneath
 * the anchor parent node, and the watch covers a kind of node when the pattern's type overlaps it.
 * open, processItem and close do nothing here, so subclasses override whichever events they
 * handle.
 */
using com.weldelia.ee.stream;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.@event;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using com.weldelia.ee.stream.watch;
using net.sf.saxon.expr.sort;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.expr.accum;
using com.weldelia.ee.stream.om;
namespace com.weldelia.ee.stream.watch
{
	public abstract class PatternWatch:AbstractWatch
	{
		/// <summary>
		/// Must be set before matching, since matchesNode and matchesNodesOfKind use it.
		/// </summary>
		private Pattern selection;
		
		/// <summary>
		/// Null until setAnchorNode is called, and passed as the anchor in matchesNode.
		/// </summary>
		private FleetingParentNode anchor;
		
		virtual public Pattern getSelection()
		{
			return selection;
		}
		
		public sealed override FleetingParentNode getAnchorNode()
		{
			return anchor;
		}
		
        public PatternWatch()
		{
		}

        public override bool matchesNode(FleetingNode node, net.sf.saxon.expr.XPathContext context) 
		{
			return getSelection().matchesBeneathAnchor(node, getAnchorNode(), context);
		}
		
		public override bool matchesNodesOfKind(UType kind)
		{
			return getSelection().getUType().overlaps(kind);
		}
		
		virtual public void  setSelection(Pattern selection)
		{
			this.selection = selection;
		}
		
		public override void  setAnchorNode(FleetingParentNode anchor)
		{
			this.anchor = anchor;
		}
		
		public override void  open(Terminator terminator)
		{
		}
		
		public override void  processItem(Item item)
		{
		}
		
		public override void  close()
		{
		}
	}
}
