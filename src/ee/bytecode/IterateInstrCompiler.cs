/*
 * Emits bytecode for an xsl:iterate instruction in push mode. The generated code wraps the
 * compiled select sequence in a FocusTrackingIterator and opens a new context whose current
 * iterator is that wrapper. It then runs the initially part and loops: fetch the next item, run
 * the action, jump back, until the iterator is exhausted and the on-completion part runs.
 * Loop-start and break labels sit on per-method stacks while the body compiles, so nested code can
 * jump to them. The stacks and locals are released afterwards.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using com.weldelia.ee.bytecode.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using org.objectweb.asm.commons;
using org.objectweb.asm;
using java.lang;


namespace com.weldelia.ee.bytecode {
	public class IterateInstrCompiler : ToPushCompiler {

 		/// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException"></exception>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToPush(CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
    			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			net.sf.saxon.expr.instruct.IterateInstr iterateExpr = (net.sf.saxon.expr.instruct.IterateInstr) expression;
			ExpressionCompiler.visitAnnotation(compiler, "IterateInstrCompiler-Push");
			ExpressionCompiler.visitLineNumber(compiler, generator, iterateExpr);



			//iterator is [0] the current iterator
			int iterVar = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.om.FocusIterator>.Value);
			// The constructor argument must sit above the new, duplicated reference, so the select
			// iterator is compiled between dup and invokeConstructor.
			generator.newInstance(typeof(net.sf.saxon.om.FocusTrackingIterator));
			generator.dup();
			compiler.compileToIterator(iterateExpr.getSelectExpression());
			generator.invokeConstructor(typeof(net.sf.saxon.om.FocusTrackingIterator), new Class[]{ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value});
			generator.storeLocal(iterVar);


			//get context and create the new context
			//context is [0]
			compiler.generateGetContext();
			// The new context is saved in a local because the iterator and template-rule setters
			// below each consume a reference to it as receiver.
			generator.invokeInstanceMethod(typeof(net.sf.saxon.expr.XPathContext), "newContext", new Class[]
			{
			});


			//context is [1]
			int newContextVar = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value);
			generator.storeLocal(newContextVar);

			generator.loadLocal(newContextVar);
			//context is [0], this is in the context of the new context
			generator.loadLocal(iterVar);
			generator.invokeInstanceMethod(typeof(net.sf.saxon.expr.XPathContext), "setCurrentIterator", new Class[]
			{
				typeof(net.sf.saxon.om.FocusIterator)
			});
			//I don't believe its possible for setCurrentTemplateRule to be non-null
			generator.loadLocal(newContextVar);
			//context is [0]
			generator.pushNull();
			generator.invokeInstanceMethod(typeof(net.sf.saxon.expr.XPathContextMajor), "setCurrentTemplateRule", new Class[]
			{
				typeof(net.sf.saxon.trans.rules.Rule)
			});
			// This is compiled before pushContextVariableInfo, so it is generated with the context
			// info that was current outside the loop.
			compiler.compileToPush(iterateExpr.getInitiallyExp());

			methodInfo.pushContextVariableInfo(newContextVar, false);
			LabelInfo loopStart= methodInfo.placeNewLabel("iterLoop");
			methodInfo.getXslIterateLoopLabelStack().push(loopStart);
			LabelInfo exitLabel = methodInfo.newLabel("iterBreak");
			methodInfo.getXslIterateBreakLabelStack().push(exitLabel);

			//where we check for iteration being done
			generator.loadLocal(iterVar);
			// The item returned by next is used only for the null test; the action reads the focus
			// through the tracking iterator installed in the new context.
			generator.invokeInstanceMethod(typeof(net.sf.saxon.om.SequenceIterator), "next", new Class[]
			{
			});
			LabelInfo onComplete = methodInfo.newLabel("onCompletion");
			generator.ifNull(onComplete.label());

			compiler.compileToPush(iterateExpr.getActionExpression());
			// Each action run returns to the null check at the loop-start label, the same label
			// that is on the loop stack for nested code.
			generator.goTo(loopStart);
			methodInfo.placeLabel(onComplete);
			compiler.compileToPush(iterateExpr.getOnCompletion());
			LabelInfo iterateEnd = methodInfo.newLabel("iterateEnd");
			generator.goTo(iterateEnd);

			// This is reached only by a jump to the break label from code compiled inside the
			// action; the completion path jumps over it, so close is emitted only on this path.
			methodInfo.placeLabel(exitLabel);
			generator.loadLocal(iterVar);
			generator.invokeInstanceMethod(typeof(net.sf.saxon.om.SequenceIterator), "close", new Class[]
			{
			});
			methodInfo.placeLabel(iterateEnd);

			// The pops mirror the pushes above, so an enclosing iterate sees its own context info
			// and labels again.
			methodInfo.popContextVariableInfo();
			methodInfo.getXslIterateLoopLabelStack().pop();
			methodInfo.getXslIterateBreakLabelStack().pop();

			methodInfo.releaseLocal(newContextVar);
			methodInfo.releaseLocal(iterVar);
		}
	}
}
