/*
 * Fans one watch out to many accumulator watches: its selection matches any node, and each start,
 * item and end event is passed on to every AccumulatorWatch among the map's values. One node
 * stack, pushed on element start and popped after the end has been forwarded, is shared with all
 * of them in open, so they all see the same chain of open elements.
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
using java.util;
namespace com.weldelia.ee.stream.watch
{
	
	
	public class MultiAccumulatorWatch:PatternWatch
	{
		/// <summary>
		/// Shared with every accumulator watch; its top is the innermost element whose events are
		/// being forwarded.
		/// </summary>
		private Stack nodeStack = new Stack();
		
		/// <summary>
		/// Only the values are used, and each must be an AccumulatorWatch or the casts fail.
		/// </summary>
		private Map accumulatorMap;
		
		public MultiAccumulatorWatch(Map accumulatorMap)
		{
			this.accumulatorMap = accumulatorMap;
            setSelection(new NodeTestPattern(AnyNodeTest.getInstance()));
		}
		
		virtual public Map getAccumulatorMap()
		{
			return accumulatorMap;
		}
		
		public override void  open(Terminator terminator)
		{
            for (Iterator i = accumulatorMap.values().iterator(); i.hasNext(); )
            {
                AccumulatorWatch w = (AccumulatorWatch) i.next();
                w.open(terminator);
                w.setNodeStack(nodeStack);
            }
		}
		
		virtual public void  setWatchManager(WatchManager watchManager)
		{
		}
		
		public override net.sf.saxon.@event.Receiver startSelectedParentNode(FleetingParentNode node, Location locationId)
		{
			// Pushed before forwarding so the accumulators see the new element on the stack during
			// its start.
			nodeStack.push(node);
            for (Iterator i = accumulatorMap.values().iterator(); i.hasNext(); )
            {
                AccumulatorWatch value = (AccumulatorWatch) i.next();
                value.startSelectedParentNode(node, locationId);
            }
		    return null;
		}
		
		public override void  processItem(Item item)
		{
			FleetingNode node = (FleetingNode) item;
			// Attributes are not passed to the accumulators.
			if (node.getNodeKind() == net.sf.saxon.type.Type.ATTRIBUTE)
				return ;
            for (Iterator i = accumulatorMap.values().iterator(); i.hasNext(); )
            {
                AccumulatorWatch value = (AccumulatorWatch) i.next();
                value.processItem(node);
            }
		}
		
		public override void  endSelectedParentNode(Location locationId)
		{
            for (Iterator i = accumulatorMap.values().iterator(); i.hasNext(); )
            {
                AccumulatorWatch value = (AccumulatorWatch) i.next();
                value.endSelectedParentNode(locationId);
            }
			// Popped only after every accumulator has handled the end.
			nodeStack.pop();
		}
		
		public override void  close()
		{
		}
	}
}
