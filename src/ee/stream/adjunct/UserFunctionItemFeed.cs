/*
 * Passes each item or streamed parent node it receives to a user function as the first argument,
 * then forwards the function's results to the target feed. Each call gets a fresh clean context
 * built from the caller's context, with the component set as current. The args array is kept
 * across calls: slot 0 is replaced on each call and the other arguments stay as they were given.
 */
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
namespace com.weldelia.ee.stream.adjunct
{
	internal sealed class UserFunctionItemFeed : ItemFeed
	{
		private readonly FilterFunctionCallAdjunct adjunct;
		private readonly Sequence[] args;
		private readonly XPathContext callerContext;
		private readonly Component component;
		private readonly Feed target;
		private readonly UserFunction userFunction;

		internal UserFunctionItemFeed(FilterFunctionCallAdjunct adjunct, Feed result, XPathContext context, Sequence[] args, XPathContext callerContext, Component component, Feed target, UserFunction userFunction) : base(result, context)
		{
			this.adjunct = adjunct;
			this.args = args;
			this.callerContext = callerContext;
			this.component = component;
			this.target = target;
			this.userFunction = userFunction;
		}

		public override Receiver startSelectedParentNode(FleetingParentNode node, Location locationId)
		{
			this.args[0] = node;
			XPathContextMajor newContext = this.callerContext.newCleanContext();
			newContext.setCurrentComponent(this.component);
			// The function is taken from the component's actor here, whereas processItem uses the
			// userFunction field.
			Sequence sequence = ((UserFunction)this.component.getActor()).call(newContext, this.args);
			SequenceIterator iterator = sequence.iterate();
			Item item;
			while ((item = iterator.next()) != null)
			{
				// Result nodes stay nodes, so the target is started on them rather than given them
				// as plain items.
				if (item is FleetingParentNode)
				{
					this.target.startSelectedParentNode((FleetingParentNode)item, locationId);
				}
				else
				{
					this.target.processItem(item);
				}
			}
			// The null return means no receiver is handed back for the node's content.
			return null;
		}

		public override void processItem(Item item)
		{
			this.args[0] = item;
			XPathContextMajor newContext = this.callerContext.newCleanContext();
			newContext.setCurrentComponent(this.component);
			Sequence sequence = this.userFunction.call(newContext, this.args);
			// The results are given to the target through the shared helper instead of the
			// per-item loop used for nodes.
			ItemFeed.processItems(sequence.iterate(), this.target);
		}
	}
}
