/*
 * Compiles a test of the focus position into a boolean on the operand stack. The code reads the
 * dynamic context's at-last state instead of computing position() and last().
 */
using System.Runtime.CompilerServices;


namespace com.weldelia.ee.bytecode{using com.weldelia.ee.bytecode.util;using net.sf.saxon.@event;using net.sf.saxon.expr;using net.sf.saxon.expr.instruct;using net.sf.saxon.expr.parser;using net.sf.saxon.expr.sort;using net.sf.saxon.functions;using net.sf.saxon.lib;using net.sf.saxon.om;using net.sf.saxon.pattern;using net.sf.saxon.pull;using net.sf.saxon.query;using net.sf.saxon.regex;using net.sf.saxon.style;using net.sf.saxon.tree.iter;using net.sf.saxon.tree.tiny;using net.sf.saxon.type;using net.sf.saxon.value;using net.sf.saxon.z;using System;using System.Collections.Generic;




using IKVM.Attributes;
using ikvm.@internal;
using ikvm.runtime;
using net.sf.saxon;
using Class = java.lang.Class;

	// If condition is true, then tests whether position()=last(); else tests whether position()<last()
	public class IsLastExpressionCompiler : ToBooleanCompiler
	{
		/// <exception cref="CannotCompileException"></exception>
		[LineNumberTable(new byte[] { 159, 159, 103, 102, 118, 109, 136 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToBoolean(CompilerService compiler, Expression expression)
		{
			Generator currentGenerator = compiler.getCurrentGenerator();
			compiler.generateGetContext();
			// isAtLast leaves a boolean. When the expression's condition is false the emitted not
			// inverts it, so the stack then holds true exactly when the context is not at the last
			// item.
			currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "isAtLast", new Class[0]);
			if (!((IsLastExpression) expression).getCondition())
			{
				currentGenerator.not();
			}
		}

		[LineNumberTable(13)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IsLastExpressionCompiler()
		{
		}
	}
}
