/*
 * Compiles last() to the int from XPathContext.getLast(), widening it to long when a long is
 * required; item results are delegated to compileItemFromInt.
 */
using System;
using IKVM.Runtime;
using ikvm.@internal;
using java.lang;
using Class=java.lang.Class;
using com.weldelia.bytecode.util;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using org.objectweb.asm;

namespace com.weldelia.bytecode {
    public class LastCompiler : ToItemCompiler
	{
		public LastCompiler() {
		}

		public override void compileToPrimitive(CompilerService compiler, net.sf.saxon.expr.Expression expression, Class requiredClass, OnEmpty onEmpty)
		{
			var code = compiler.getCurrentGenerator();
			var env = compiler.getCurrentMethod();
			visitLineNumber(compiler, code, expression);
			ExpressionCompiler.visitAnnotation(compiler, "Last");
			// The null check on the context item is emitted only when the context may be absent; a
			// null item throws a prebuilt XPDY0002 XPathException embedded as a static.
			if (((Last) expression).isContextPossiblyUndefined())
			{
				compiler.generateGetContext();
				code.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getContextItem", new Class[]{});
				LabelInfo lab = env.newLabel("lab");
				code.ifNonNull(lab.label());
				net.sf.saxon.trans.XPathException e = new net.sf.saxon.trans.XPathException("The context for last() is absent", "XPDY0002");
				e.setIsTypeError(false);
				e.setLocator(expression);
				ExpressionCompiler.allocateStatic(compiler, e);
				code.throwException();
				env.placeLabel(lab);
			}
			compiler.generateGetContext();
			code.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getLast", new Class[]{});
			// For any other required class, the int from getLast() is left on the stack unchanged.
			if(Equals(requiredClass, Long.TYPE)) {
				code.cast(org.objectweb.asm.Type.INT_TYPE, org.objectweb.asm.Type.LONG_TYPE);
			}
		}

		public override void compileToItem(CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			compileItemFromInt(compiler, expression);
		}
	}

}
