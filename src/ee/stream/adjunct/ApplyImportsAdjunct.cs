/*
 * Decides whether an apply-imports expression can be streamed and, for streaming, builds a watch
 * that runs it. Streamability is judged by the general rules over an operand list that puts an
 * extra context-item operand first, followed by the expression's own operands. The watch maker
 * creates an ApplyImportsAction bound to the current mode and the watch manager, fired through the
 * anchor pattern.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.ee.stream;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using com.weldelia.ee.trans;
using java.io;
using java.lang;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.accum;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;


namespace com.weldelia.ee.stream.adjunct
{
	public class ApplyImportsAdjunct : StreamingAdjunct
	{
		internal class ApplyImportsWatchMaker : java.lang.Object, WatchMaker
		{
			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal ApplyImportsAdjunct adjunct;

			[LineNumberTable(44)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal ApplyImportsWatchMaker(ApplyImportsAdjunct adjunct)
			{
				this.adjunct = adjunct;
			}

			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			[LineNumberTable(new byte[] { 159, 189, 103, 120, 103, 103 })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual Trigger makeWatch(WatchManager watchManager, Feed @out, XPathContext context)
			{
				// The mode comes from the context at the moment the watch is made, not when the
				// adjunct is built.
				Component.M mode = context.getCurrentMode();
				com.weldelia.ee.stream.watch.ApplyImportsAction action = new com.weldelia.ee.stream.watch.ApplyImportsAction(this.adjunct.getExpression(), @out, context);
				action.setMode(mode);
				action.setWatchManager(watchManager);
				// The trigger uses the shared anchor pattern instead of a pattern derived from the
				// expression.
				return new Trigger(AnchorPattern.getInstance(), action, context);
			}
		}

		[LineNumberTable(27)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ApplyImportsAdjunct()
		{
		}

		[Signature("(Lcom/weldelia/ee/trans/ContextItemStaticInfoEE;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/ee/stream/PostureAndSweep;")]
		[LineNumberTable(new byte[] { 159, 174, 104, 102, 108, 123, 127, 9, 127, 6, 104, 98 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, java.util.List reasons)
		{
			// The initial capacity of 10 only sizes the list; it grows as operands are added.
			java.util.ArrayList operandList = new java.util.ArrayList(10);
			ContextItemExpression contextItem = new ContextItemExpression();
			ExpressionTool.copyLocationInfo(this.getExpression(), contextItem);
			// The context item is typed as any node with Posture.STRIDING, and the operand role uses
			// OperandUsage.ABSORPTION.
			contextItem.setStaticInfo(new ContextItemStaticInfoEE(AnyNodeTest.getInstance(), false, Posture.STRIDING));
			// This synthetic operand stands for the context item and is listed ahead of the real
			// operands; with two real operands, the list holds three.
			operandList.add(new Operand(this.getExpression(), contextItem, new OperandRole(0, OperandUsage.ABSORPTION, SequenceType.SINGLE_NODE)));
			java.util.Iterator iterator = this.getExpression().operands().iterator();
			while (iterator.hasNext())
			{
				Operand operand = (Operand)iterator.next();
				operandList.add(operand);
			}
			return Streamability.generalStreamabilityRules(this.getExpression(), operandList, contextInfo, reasons);
		}

		[LineNumberTable(44)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override WatchMaker getWatchMaker(bool forGrouping)
		{
			// A watch maker is returned every time, with no streamability condition checked here.
			return new ApplyImportsAdjunct.ApplyImportsWatchMaker(this);
		}
	}
}
