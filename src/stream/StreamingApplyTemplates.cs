/*
 * Runs an apply-templates instruction over a document delivered as a stream of events rather than
 * as a built tree. The constructor copies the select expression, mode, location, container and
 * parameters from an existing instruction. apply builds a watch manager over a Sink and registers
 * one ApplyTemplatesWatch that selects nodes with the pattern. It then pushes the document or
 * documents from a Doc or DocumentFn expression through a start-tag buffer into the manager.
 * Matched templates write to the caller's receiver, which the watch captures.
 */
using System;
using IKVM.Attributes;
using java.util;
using com.weldelia.bytecode;
using com.weldelia.stream.watch;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.pattern;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using System.Runtime.Serialization;



namespace com.weldelia.stream
{
	[Serializable]
	public class StreamingApplyTemplates : ApplyTemplates
	{
		[LineNumberTable(new byte[] {
			159, 179, 104, 103, 103, 121, 108, 108, 114
		}), Throws("net.sf.saxon.trans.XPathException")]
		public StreamingApplyTemplates(ApplyTemplates apply, Expression documentExp, Pattern selectPattern)
		{
			this.documentExp = documentExp;
			this.selectPattern = selectPattern;
			this.init(apply.getSelectExpression(), apply.usesCurrentMode(), false, apply.getMode());
			this.setLocationId(apply.getLocationId());
			this.setContainer(apply.getContainer());
			this.setActualParameters(apply.getActualParams(), apply.getTunnelParams());
		}

		[LineNumberTable(new byte[] { 159, 190, 106, 147, 109, 109 }), Throws("net.sf.saxon.trans.XPathException")]
		protected internal override void promoteInst(PromotionOffer offer)
		{
			// The select expression is promoted for every action except code 15, while both
			// parameter lists are promoted in every case.
			if (offer.action != 15)
			{
				this.select = this.doPromotion(this.select, offer);
			}
			WithParam.promoteParams(this, this.actualParams, offer);
			WithParam.promoteParams(this, this.tunnelParams, offer);
		}
		[LineNumberTable(new byte[]
		{
			6, 103, 108, 140, 108, 135, 103, 135, 104,
			103, 105, 108, 109, 104, 109, 109, 109, 104, 
			104, 109, 135, 109, 148, 146
		}), Throws("net.sf.saxon.trans.XPathException")]
		protected internal override TailCall apply(XPathContext context, bool returnTailCall)
		{
			// A new major context carries this instruction's mode, so rules chosen during the
			// stream see it as the current mode.
			net.sf.saxon.expr.XPathContextMajor xpathContextMajor = context.newContext();
			xpathContextMajor.setCurrentMode(this.mode);
			net.sf.saxon.@event.PipelineConfiguration pipe = context.getController().makePipelineConfiguration();
			WatchManager wm = new WatchManager(new net.sf.saxon.@event.Sink(pipe));
			wm.setXPathContext(context);
			net.sf.saxon.@event.StartTagBuffer out_StartTagBuffer = new net.sf.saxon.@event.StartTagBuffer(wm);
			wm.setStartTagBuffer(out_StartTagBuffer);
			net.sf.saxon.@event.SequenceReceiver receiver = context.getReceiver();
			// The watch gets a context stack seeded with the new context and the caller's
			// receiver, which is captured before any event is sent.
			Stack stack = new Stack();
			stack.push(xpathContextMajor);
			ApplyTemplatesWatch watch = new ApplyTemplatesWatch(this, receiver, stack);
			watch.setMode(this.mode);
            watch.setWatchManager(wm);
            watch.setSelection(this.selectPattern);
            watch.computeActualParams(this.actualParams);
            watch.computeTunnelParams(this.tunnelParams);
			watch.setPipelineConfiguration(pipe);
			wm.addWatch(watch);
			// Selection is anchored at the manager's document node, so the pattern is matched from
			// the root of the streamed document.
			watch.setAnchorNode(wm.getDocumentNode());
			out_StartTagBuffer.setUnderlyingReceiver(wm);
			// documentExp must be a Doc or a DocumentFn; any other expression makes the cast in
			// the else branch fail.
			if (this.documentExp is Doc)
			{
				((Doc)this.documentExp).sendDocument(context, out_StartTagBuffer);
			}
			else
			{
				((DocumentFn)this.documentExp).sendDocuments(context, out_StartTagBuffer);
			}
			// All output is produced during the streaming pass, so no tail call is left to run.
			return null;
		}

		[LineNumberTable(95)]
		public override ExpressionCompiler getExpressionCompiler()
		{
			// This instruction always runs through the interpreter rather than generated code.
			return new InterpretedExpressionCompiler();
		}
		[LineNumberTable(new byte[] { 49, 112 })]
		protected internal override void explainStreaming(ExpressionPresenter @out)
		{
			@out.emitAttribute("streaming", "true");
		}
		[HideFromJava]
		static StreamingApplyTemplates()
		{
			ApplyTemplates.adf();
		}

		[HideFromJava]
		protected StreamingApplyTemplates(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		/// <summary>
		/// The expression whose document is streamed, and the pattern that chooses nodes in place
		/// of evaluating the select expression.
		/// </summary>
		private Expression documentExp;
		private Pattern selectPattern;
	
	}
}
