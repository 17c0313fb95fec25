/*
 * Streams an iterate instruction on top of the for-each action: open evaluates the initial
 * parameter settings before building the body context, and after each item or element end the
 * nearest major context is checked for a pending break. A break marks the action broken and
 * terminates the stream through the terminator saved in open, after which later events are
 * ignored. close evaluates the on-completion expression only when no break occurred, then clears
 * the flag.
 */
using com.weldelia.ee.stream.adjunct;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.@event;
using net.sf.saxon.type;
using net.sf.saxon.trans;
using net.sf.saxon.trans.rules;
using com.weldelia.xslt3.instruct;
using net.sf.saxon.expr.sort;
using net.sf.saxon.value;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.expr.accum;
using net.sf.saxon.tree.iter;
using net.sf.saxon.trace;
using net.sf.saxon.s9api;
using net.sf.saxon.lib;
using net.sf.saxon.regex;
using com.weldelia.ee.stream.watch;
using java.lang;
using net.sf.saxon.functions;
using java.util.concurrent;
namespace com.weldelia.ee.stream.watch
{
	
	
	public class IterateAction : ForEachAction
	{
		/// <summary>
		/// Once set, events are ignored and the on-completion expression is skipped.
		/// </summary>
		internal bool broken;
		
		internal Terminator terminator;
		
		public IterateAction(WatchManager watchManager, Expression expression, Feed result, XPathContext context):base(watchManager, expression, result, context)
		{
			this.broken = false;
		}
		
		/// <summary>
		/// Walks up the caller chain to the first major context and treats tail-call info that is a
		/// BreakInstr as a request to stop.
		/// </summary>
		private void  checkForBreakInstruction()
		{
			XPathContext context = this.getContext();
			while (!(context is XPathContextMajor))
			{
				context = context.getCaller();
			}
			XPathContextMajor majorContext = (XPathContextMajor) context;
			TailCallLoop.TailCallInfo tc = majorContext.getTailCallInfo();
			if (tc != null && tc is BreakInstr)
			{
				this.broken = true;
				this.terminator.terminate();
			}
		}
		
		public override void  open(Terminator terminator)
		{
			base.open(terminator);
			this.terminator = terminator;
			XPathContext context = this.getContext();
			((IterateInstr) this.getExpression()).getInitiallyExp().process(context);
			this.makeBodyContext();
		}
		
		public override net.sf.saxon.@event.Receiver startSelectedParentNode(FleetingParentNode node, Location locationId)
		{
			return this.broken?null:base.startSelectedParentNode(node, locationId);
		}
		
		public override void  processItem(Item it)
		{
			if (this.broken)
				return ;
			base.processItem(it);
			// Checked after the base call because any break comes from evaluating the body for
			// this item.
			this.checkForBreakInstruction();
		}
		
		public override void  endSelectedParentNode(Location locationId)
		{
			if (this.broken)
				return ;
			base.endSelectedParentNode(locationId);
			this.checkForBreakInstruction();
		}
		
		public override void  close()
		{
			if (!this.broken)
			{
				Expression onCompletion = ((IterateInstr) this.getExpression()).getOnCompletion();
				SequenceIterator onCompletionIterator = onCompletion.iterate(this.getContext());
				ItemFeed.processItems(onCompletionIterator, this.getResult());
			}
			// Cleared so a later open does not start out broken.
			this.broken = false;
			base.close();
		}

        
	}
}
