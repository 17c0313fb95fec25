/*
 * Applies template rules to the nodes of a document while that document is being streamed, rather
 * than by evaluating the select expression over a built tree. It takes the select expression,
 * mode, location, container and parameters from an existing ApplyTemplates. At run time it sets up
 * a watch manager whose trigger matches selectPattern and applies templates in the mode, writing
 * to the current receiver. It then pushes the document from documentExp through a start-tag buffer
 * into that watch manager.
 */
using System.Runtime.CompilerServices;
using com.weldelia.ee.bytecode;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trace;
using net.sf.saxon.trans;


namespace com.weldelia.ee.stream
{
	[SourceFile("StreamingApplyTemplates.java")]
	public class StreamingApplyTemplates : ApplyTemplates
	{
		[LineNumberTable(new byte[]
		{
			159, 178, 104, 103, 103, 121, 108, 108, 116
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StreamingApplyTemplates(ApplyTemplates apply, Expression documentExp, Pattern selectPattern)
		{
			this.documentExp = documentExp;
			this.selectPattern = selectPattern;
			// The select expression, current-mode flag and mode come from the original
			// instruction, and the third argument is fixed at false.
			this.init(apply.getSelectExpression(), apply.usesCurrentMode(), false, apply.getMode());
			this.setLocationId(apply.getLocationId());
			this.setContainer(apply.getContainer());
			this.setActualParameters(apply.getActualParams(), apply.getTunnelParams());
		}

		[LineNumberTable(new byte[]
		{
			159, 189, 106, 147, 109, 111
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override void promoteInst(PromotionOffer offer)
		{
			// The select expression is left unpromoted when the offer's action code is 14, while
			// both parameter lists are always promoted.
			if (offer.action != 14)
			{
				this.select = this.doPromotion(this.select, offer);
			}
			WithParam.promoteParams(this, this.actualParams, offer);
			WithParam.promoteParams(this, this.tunnelParams, offer);
		}

		[LineNumberTable(new byte[]
		{
			6, 103, 108, 140, 103, 135, 103, 135, 136, 117, 
			109, 104, 109, 141, 111, 109, 104, 136, 135, 109, 
			148, 146
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override TailCall apply(XPathContext context, bool returnTailCall)
		{
			// The new major context carries the mode for the templates that the action invokes,
			// leaving the caller's context unchanged.
			XPathContextMajor xpathContextMajor = context.newContext();
			xpathContextMajor.setCurrentMode(this.mode);
			PipelineConfiguration pipelineConfiguration = context.getController().makePipelineConfiguration();
			WatchManager watchManager = new WatchManager(pipelineConfiguration);
			watchManager.setXPathContext(context);
			StartTagBuffer startTagBuffer = new StartTagBuffer(watchManager);
			watchManager.setStartTagBuffer(startTagBuffer);
			SequenceReceiver receiver = context.getReceiver();
			// Template results reach the caller's receiver through a DecomposingFeed.
			ApplyTemplatesAction action = new ApplyTemplatesAction(this, new DecomposingFeed(receiver), xpathContextMajor);
			action.setMode(this.mode.getDeclaringComponent());
			action.setWatchManager(watchManager);
			action.computeActualParams(this.actualParams);
			action.computeTunnelParams(this.tunnelParams);
			// The trigger fires on nodes matching selectPattern, is anchored at the watch
			// manager's document node, and works with the caller's context.
			Trigger trigger = new Trigger(this.selectPattern, action, context);
			trigger.setAnchorNode(watchManager.getDocumentNode());
			trigger.setPipelineConfiguration(pipelineConfiguration);
			watchManager.addWatch(trigger, true);
			// Events flow from the document source into the start-tag buffer and then to the watch
			// manager, and this link is made before any document is sent.
			startTagBuffer.setUnderlyingReceiver(watchManager);
			// documentExp must be a Doc or a DocumentFn, and any other expression type makes the
			// cast throw.
			if (this.documentExp is Doc)
			{
				((Doc)this.documentExp).sendDocument(context, startTagBuffer);
			}
			else
			{
				((DocumentFn)this.documentExp).sendDocuments(context, startTagBuffer);
			}
			// All output was written during streaming, so no tail call is left to run.
			return null;
		}

		[LineNumberTable(new byte[]
		{
			51, 114
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override void explainStreaming(ExpressionPresenter @out)
		{
			// Marks the instruction as streamed in explain output.
			@out.emitAttribute("streaming", "true");
		}

		[LineNumberTable(97)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override ExpressionCompiler getExpressionCompiler()
		{
			// This instruction is always handled by the interpreted expression compiler.
			return new InterpretedExpressionCompiler();
		}

		private Expression documentExp;

		private Pattern selectPattern;
	}
}
