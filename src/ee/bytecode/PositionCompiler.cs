/*
 * Generates bytecode for the XPath position() call. The context position is left on the operand
 * stack as a primitive int, or as a long when the caller asks for one. When an item is wanted, the
 * inherited int-to-item path is reused. If the function cannot rule out an absent focus, a
 * run-time null check on the context item comes first and raises XPDY0002.
 */
using System;
using compiler = com.weldelia.ee.bytecode.util.CompilerService;
using exp = net.sf.saxon.expr;
using FocusIterator = net.sf.saxon.om.FocusIterator;
using StringValue = net.sf.saxon.value.StringValue;
using jlClass = java.lang.Class;
using jlClassNotFoundException = java.lang.ClassNotFoundException;
using jlException = java.lang.Exception;

namespace com.weldelia.ee.bytecode
{
	public class PositionCompiler : com.weldelia.ee.bytecode.ToItemCompiler
	{
		public PositionCompiler() : 
				base()
		{
		}

		public override void compileToPrimitive(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression, java.lang.Class requiredClass, com.weldelia.ee.bytecode.util.OnEmpty onEmpty)
		{
			com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			global::com.weldelia.ee.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			bytecode.ExpressionCompiler.visitAnnotation(compiler, "PositionCompiler-Int");
			bytecode.ExpressionCompiler.visitLineNumber(compiler, gen, expression);
			net.sf.saxon.expr.SystemFunctionCall sfc = (net.sf.saxon.expr.SystemFunctionCall) expression;
			net.sf.saxon.functions.PositionAndLast.Position fn = (net.sf.saxon.functions.PositionAndLast.Position) sfc.getTargetFunction();
			// This check is emitted only when the context might be undefined; otherwise the code
			// reads the position straight from the current iterator.
			if (fn.isContextPossiblyUndefined())
			{
				compiler.generateGetContext();
				gen.invokeInstanceMethod(typeof(net.sf.saxon.expr.XPathContext), "getContextItem", new jlClass[0]);
				global::com.weldelia.ee.bytecode.util.LabelInfo cont = methodInfo.newLabel("lab");
				// A non-null context item jumps over the error call to cont; a null one falls
				// through into the XPDY0002 error.
				gen.ifNonNull(cont.label());
				compiler.generateDynamicError("Context position is absent", "XPDY0002", expression.getLocation(), false);
				methodInfo.placeLabel(cont);
			}
			compiler.generateGetContext();
			gen.invokeInstanceMethod(typeof(net.sf.saxon.expr.XPathContext), "getCurrentIterator", new jlClass[0]);
			// position() on the focus iterator returns an int, which is the value left on the
			// stack.
			gen.invokeInstanceMethod(typeof(FocusIterator), "position", new jlClass[0]);
			// The value on the stack is an int, so it must be widened when a long is required; for
			// any other required class it stays an int.
			if (requiredClass == java.lang.Long.TYPE)
			{
				gen.cast(org.objectweb.asm.Type.INT_TYPE, org.objectweb.asm.Type.LONG_TYPE);
			}
		}

		public override void compileToItem(global::com.weldelia.ee.bytecode.util.CompilerService compiler, global::net.sf.saxon.expr.Expression expression)
		{
			// Builds the item from the int result through the inherited helper.
			compileItemFromInt(compiler, expression);
		}
	}
}
