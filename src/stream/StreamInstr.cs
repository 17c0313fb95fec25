/*
 * Implements a streaming instruction that reads a document through a doc() call built from an href
 * expression and runs a body against it as events arrive. During optimization, the body is
 * optimized in streaming mode and then inverted into an action. At run time, a watch manager and a
 * for-each watch on the document node carry that action, and the document is pushed through a
 * start-tag buffer into the manager. The action exists only after optimize has run:
 * processLeavingTail fails without it, and explain relies on it.
 */
using System;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;

using java = global::java;

namespace com.weldelia.stream
{
	[Serializable]
	public class StreamInstr : Instruction
	{
		private net.sf.saxon.functions.Doc documentExp;

		private Expression body;

		/// <summary>
		/// Null until optimize runs; execution checks it.
		/// </summary>
		private Inversion action;
		

		[IKVM.Attributes.LineNumberTable(new byte[] {
        159, 179, 104, 127, 0, 103})]
		public StreamInstr(Expression hrefExp, Expression body)
		{
			// The href is the single argument of the doc call, which copy reads back as argument
			// 0.
			this.documentExp = (net.sf.saxon.functions.Doc)global::net.sf.saxon.functions.SystemFunctionCall.makeSystemFunction("doc", new Expression[] {hrefExp});
			this.body = body;
		}

		
		
		[IKVM.Attributes.LineNumberTable(new byte[] {
        4, 119, 114})]
		[IKVM.Attributes.Throws(new string[] {
        "net.sf.saxon.trans.XPathException"})]
		public override net.sf.saxon.expr.Expression simplify(net.sf.saxon.expr.parser.ExpressionVisitor visitor)
		{
			this.documentExp = (net.sf.saxon.functions.Doc)visitor.simplify(this.documentExp);
			this.body = visitor.simplify(this.body);
			return this;
		}

        [IKVM.Attributes.LineNumberTable(new byte[] {
        15, 140, 120, 179})]
        [IKVM.Attributes.Throws(new string[] {
        "net.sf.saxon.trans.XPathException"})]
        public override net.sf.saxon.expr.Expression typeCheck(net.sf.saxon.expr.parser.ExpressionVisitor visitor, net.sf.saxon.expr.parser.ExpressionVisitor.ContextItemType contextItemType)
        {
            // The body is checked with a document node as its context item, because the streamed
            // document is its focus at run time; the href keeps the caller's context type.
            net.sf.saxon.expr.parser.ExpressionVisitor.ContextItemType newType = new net.sf.saxon.expr.parser.ExpressionVisitor.ContextItemType(net.sf.saxon.pattern.NodeKindTest.DOCUMENT, false);
            this.documentExp = (net.sf.saxon.functions.Doc)visitor.typeCheck(this.documentExp, contextItemType);
            this.body = visitor.typeCheck(this.body, newType);
            return this;
        }

        [IKVM.Attributes.LineNumberTable(new byte[] {
        43, 140, 120, 103, 103, 115, 103, 119, 103})]
        [IKVM.Attributes.Throws(new string[] {
        "net.sf.saxon.trans.XPathException"})]
        public override net.sf.saxon.expr.Expression optimize(net.sf.saxon.expr.parser.ExpressionVisitor visitor, net.sf.saxon.expr.parser.ExpressionVisitor.ContextItemType contextItemType)
        {
            net.sf.saxon.expr.parser.ExpressionVisitor.ContextItemType newType = new net.sf.saxon.expr.parser.ExpressionVisitor.ContextItemType(net.sf.saxon.pattern.NodeKindTest.DOCUMENT, false);
            this.documentExp = (net.sf.saxon.functions.Doc)visitor.optimize(this.documentExp, contextItemType);
            // The streaming flag is set only while the body is optimized, and the old value is put
            // back afterwards, so later expressions are not optimized for streaming.
            bool oldStreaming = visitor.isOptimizeForStreaming();
            visitor.setOptimizeForStreaming(true);
            this.body = visitor.optimize(this.body, newType);
            net.sf.saxon.Configuration config = visitor.getConfiguration();
            // The inversion is built from the already optimized body, so it reflects the streaming
            // rewrites.
            this.action = new ExpressionInverter(config).invertExpression(this.body);
            visitor.setOptimizeForStreaming(oldStreaming);
            return this;
        }

		[IKVM.Attributes.LineNumberTable(
        new byte[] {
        127, 140, 106, 120, 213, 144})]
		[IKVM.Attributes.Throws(new string[] {
        "net.sf.saxon.trans.XPathException"})]
		protected internal override void promoteInst(net.sf.saxon.expr.parser.PromotionOffer offer)
		{
			// Action 15 is accepted and does nothing, action 12 is pushed into both children, and
			// any other action throws.
			if (offer.action == 15)
			{
			}
			else if (offer.action == 12)
			{
				this.documentExp = (net.sf.saxon.functions.Doc)doPromotion(this.documentExp, offer);
                this.body = doPromotion(this.body, offer);
			}
			else
			{
				String msg = "Not implemented";
				throw new java.lang.UnsupportedOperationException(msg);
			}
		}

		
		
		[IKVM.Attributes.LineNumberTable(112)]
		public override java.util.Iterator iterateSubExpressions()
		{
			return new net.sf.saxon.expr.PairIterator(this.documentExp, this.body);
		}

		[IKVM.Attributes.LineNumberTable(
        new byte[] {160, 88, 104, 145, 103, 103, 140, 108,
        135, 103, 135, 104, 103, 137, 112, 109, 104, 113, 104, 104, 109, 135, 141})]
		[IKVM.Attributes.Throws(new string[] {
        "net.sf.saxon.trans.XPathException"})]
		public override net.sf.saxon.expr.instruct.TailCall processLeavingTail(net.sf.saxon.expr.XPathContext context)
		{
			// A null action means optimize never ran, so there is nothing to stream.
			if (this.action == null)
			{
				String msg = "Cannot execute xsl:stream when optimization has been disabled";
				throw new net.sf.saxon.trans.XPathException(msg, (javax.xml.transform.SourceLocator)this);
			}
			// The new context has no current template rule while the streamed body runs; it is the
			// only entry on the stack the for-each watch receives.
			net.sf.saxon.expr.XPathContextMajor c2 = context.newContext();
			c2.setCurrentTemplateRule(null);
		    net.sf.saxon.@event.PipelineConfiguration pipe = context.getController().makePipelineConfiguration();
			// The manager's own receiver is a Sink, so results reach the caller only through the
			// for-each watch, which writes to the caller's receiver.
			com.weldelia.stream.watch.WatchManager watchMan = new com.weldelia.stream.watch.WatchManager(new net.sf.saxon.@event.Sink(pipe));
			watchMan.setXPathContext(context);
			net.sf.saxon.@event.StartTagBuffer startTagBuffer = new net.sf.saxon.@event.StartTagBuffer(watchMan);
			watchMan.setStartTagBuffer(startTagBuffer);
			net.sf.saxon.@event.SequenceReceiver sout = context.getReceiver();
            java.util.Stack cs = new java.util.Stack();
            cs.push(c2);
			// The watch selects the document node and uses the inverted action as its body,
			// anchored at the manager's document node.
			com.weldelia.stream.watch.ForEachWatch fe = new com.weldelia.stream.watch.ForEachWatch(new net.sf.saxon.expr.ContextItemExpression(), sout, cs);
			fe.setBody(this.action);
			fe.setWatchManager(watchMan);
			fe.setSelection(new net.sf.saxon.pattern.ItemTypePattern((net.sf.saxon.type.ItemType)net.sf.saxon.pattern.NodeKindTest.DOCUMENT));
			fe.setPipelineConfiguration(pipe);
			watchMan.addWatch(fe);
			fe.setAnchorNode(watchMan.getDocumentNode());
			startTagBuffer.setUnderlyingReceiver(watchMan);
			// Sending the document is what drives the whole pipeline: events flow through the
			// start-tag buffer into the watch manager. Null is returned because there is no tail
			// call left.
			this.documentExp.sendDocument(context, startTagBuffer);
			return null;
		}

		
		[IKVM.Attributes.LineNumberTable(
        new byte[] {73, 111, 111}
        )]
		public override java.util.Iterator iterateSubExpressionInfo()
		{
			// Describes the href first and the body second, the same order as
			// iterateSubExpressions.
			net.sf.saxon.expr.SubExpressionInfo info1 = new net.sf.saxon.expr.SubExpressionInfo(this.documentExp, true, false, 1);
			net.sf.saxon.expr.SubExpressionInfo info2 = new net.sf.saxon.expr.SubExpressionInfo(this.body, false, false, 2);
			return new net.sf.saxon.expr.PairIterator(info1, info2);
		}

		[IKVM.Attributes.LineNumberTable(
        new byte[] {90, 98, 110, 113})]
		public override int computeDependencies()
		{
			int d = 0;
			d |= this.documentExp.getDependencies();
			// -31 is the complement of 30, so bits of value 2, 4, 8 and 16 are cleared from the
			// body's dependencies. For example, a body value of 31 contributes 1. The href's
			// dependencies pass through whole.
			d |= (this.body.getDependencies() & -31);
			return d;
		}

		
		[IKVM.Attributes.LineNumberTable(
        new byte[] {105, 108, 107, 108, 102, 107,
        108, 102, 108, 103})]
		public override void explain(net.sf.saxon.trace.ExpressionPresenter @out)
		{
			@out.startElement("stream");
			@out.startSubsidiaryElement("href");
			this.documentExp.explain(@out);
			@out.endSubsidiaryElement();
			@out.startSubsidiaryElement("body");
			this.body.explain(@out);
			@out.endSubsidiaryElement();
			// This uses the action, so it needs optimize to have run first.
			this.action.explain(@out);
			@out.endElement();
		}

		
		
		[IKVM.Attributes.LineNumberTable(173)]
		public override net.sf.saxon.expr.Expression copy()
		{
			// The copy is rebuilt from the href and the body only, so it has no action until it is
			// optimized itself.
			return new StreamInstr(this.documentExp.getArguments()[0], this.body);
		}

		[IKVM.Attributes.LineNumberTable(240)]
		public override com.weldelia.bytecode.ExpressionCompiler getExpressionCompiler()
		{
			// Always gives the interpreted compiler for this instruction.
			return (com.weldelia.bytecode.ExpressionCompiler)new com.weldelia.bytecode.InterpretedExpressionCompiler();
		}

		[global::IKVM.Attributes.HideFromJava]
		protected StreamInstr(global::System.Runtime.Serialization.SerializationInfo p0, global::System.Runtime.Serialization.StreamingContext p1) : base(p0, p1)
		{
		}
	}
}
