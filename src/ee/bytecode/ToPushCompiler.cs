/*
 * Derives iterator and item evaluation from push evaluation. A SequenceOutputter is allocated from
 * the dynamic context and host language and installed as the current receiver. The expression is
 * compiled in push mode into it, and its results are then read back before the outputter is reset.
 * compileToIterator returns the result of iterate(), and compileToItem returns the result of
 * popLastItem(). Each pushNewReceiverInfo call is matched by popReceiverInfo, so the push code
 * sees the new outputter and code emitted afterwards sees the outer receiver again.
 */
using net.sf.saxon.trans;
using net.sf.saxon.expr;
using net.sf.saxon.@event;
using net.sf.saxon.om;
using com.weldelia.ee.bytecode.util;

namespace com.weldelia.ee.bytecode
{
	/// <summary>
	/// An ToPushCompiler converts an expression, if possible, to an evaluation using push style
	/// </summary>

	public class ToPushCompiler : ToIteratorCompiler
	{
        /// <exception cref="CannotCompileException"></exception>
        public override void compileToIterator(CompilerService compiler, Expression expression)
        {
            Generator ga = compiler.getCurrentGenerator();
            compiler.generateGetContext();
            ga.push(compiler.getHostLanguage());
            ga.invokeStaticMethod(
                ikvm.@internal.ClassLiteral<SequenceOutputter>.Value, "allocateSequenceOutputter",
                new java.lang.Class[] { ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, java.lang.Integer.TYPE }
            );
            // From here on, generateGetReceiver loads this outputter. That is why the receiver
            // loaded after compileToPush can be cast to SequenceOutputter.
            compiler.pushNewReceiverInfo(ga);
            compileToPush(compiler, expression);
            compiler.generateGetReceiver();
            ga.checkClass(ikvm.@internal.ClassLiteral<SequenceOutputter>.Value);
            // The outputter is duplicated so that one copy yields the results and the other is
            // swapped to the top and reset. This leaves only the iterator on the stack, and the
            // results are read before the reset.
            ga.dup();                         // duplicate the output receiver object
            ga.invokeInstanceMethod(
                ikvm.@internal.ClassLiteral<SequenceOutputter>.Value, "iterate", new java.lang.Class[] { }
            );
            ga.swap();
            ga.invokeInstanceMethod(
                ikvm.@internal.ClassLiteral<SequenceOutputter>.Value, "reset", new java.lang.Class[] { }
            );
            // This restores the outer receiver for code emitted after this expression.
            compiler.popReceiverInfo();
        }
        public override void compileToItem(CompilerService compiler, Expression expression)
        {
            Generator ga = compiler.getCurrentGenerator();
            compiler.generateGetContext();
            ga.push(compiler.getHostLanguage());
            ga.invokeStaticMethod(
                ikvm.@internal.ClassLiteral<SequenceOutputter>.Value, "allocateSequenceOutputter",
                new java.lang.Class[] { ikvm.@internal.ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, java.lang.Integer.TYPE }
            );
            compiler.pushNewReceiverInfo(ga);
            compileToPush(compiler, expression);
            compiler.generateGetReceiver();
            ga.checkClass(ikvm.@internal.ClassLiteral<SequenceOutputter>.Value);
            // popLastItem returns a single item. If the expression pushed several items, only the
            // last one is used as the result.
            ga.dup();
            ga.invokeInstanceMethod(
                ikvm.@internal.ClassLiteral<SequenceOutputter>.Value, "popLastItem", new java.lang.Class[] { }
            );
            ga.swap();
            ga.invokeInstanceMethod(
                ikvm.@internal.ClassLiteral<SequenceOutputter>.Value, "reset", new java.lang.Class[] { }
            );
            compiler.popReceiverInfo();
        }
    }
}
