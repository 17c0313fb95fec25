/*
 * Compiles expressions by handing them to the interpreter at run-time. Each method stores the
 * expression tree as a static of the generated class, pushes the dynamic context and calls one of
 * the expression's own evaluation methods. The three methods differ only in which method is
 * called, matching the item, iterator and push modes of compilation.
 */
using System;
using System.Runtime.CompilerServices;


namespace com.weldelia.ee.bytecode{using com.weldelia.ee.bytecode.util;using net.sf.saxon.@event;using net.sf.saxon.expr;using net.sf.saxon.expr.instruct;using net.sf.saxon.expr.parser;using net.sf.saxon.expr.sort;using net.sf.saxon.functions;using net.sf.saxon.lib;using net.sf.saxon.om;using net.sf.saxon.pattern;using net.sf.saxon.pull;using net.sf.saxon.query;using net.sf.saxon.regex;using net.sf.saxon.style;using net.sf.saxon.tree.iter;using net.sf.saxon.tree.tiny;using net.sf.saxon.type;using net.sf.saxon.value;using net.sf.saxon.z;using System;using System.Collections.Generic;using IKVM.Attributes;using ikvm.@internal;using ikvm.runtime;using net.sf.saxon;using org.objectweb.asm;using org.objectweb.asm.commons;using Type = net.sf.saxon.type.Type;using Class = java.lang.Class;

// An interpreted expression is one that is not compiled
	// but interpreted at run-time
	public class InterpretedExpressionCompiler : ToIteratorCompiler
	{
		/// <exception cref="CannotCompileException"></exception>
		[LineNumberTable(new byte[] { 159, 167, 103, 102, 127, 6 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			// allocateStatic leaves the stored expression on the stack as the receiver, and the
			// context pushed next becomes the argument. The result of evaluateItem then sits on
			// the stack as the compiled item.
			ExpressionCompiler.allocateStatic(compiler, expression);
			compiler.generateGetContext();
			compiler.getCurrentGenerator().invokeInstanceMethod(ClassLiteral<Expression>.Value, "evaluateItem", new Class[]
			{
				ClassLiteral<XPathContext>.Value
			});
		}

		/// <exception cref="CannotCompileException"></exception>
		[LineNumberTable(new byte[] { 159, 182, 103, 102, 127, 6 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToIterator(CompilerService compiler, Expression expression)
		{
			ExpressionCompiler.allocateStatic(compiler, expression);
			compiler.generateGetContext();
			// iterate is called on the same receiver-and-context pair, and the SequenceIterator it
			// returns is left on the stack for the caller to consume.
			compiler.getCurrentGenerator().invokeInstanceMethod(ClassLiteral<Expression>.Value, "iterate", new Class[]
			{
				ClassLiteral<XPathContext>.Value
			});
		}

		/// <exception cref="CannotCompileException"></exception>
		[LineNumberTable(new byte[] { 5, 103, 102, 127, 6 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToPush(CompilerService compiler, Expression expression)
		{
			ExpressionCompiler.allocateStatic(compiler, expression);
			compiler.generateGetContext();
			// In push mode the same pair is used with process, so the expression delivers its own
			// output through the context it is given.
			compiler.getCurrentGenerator().invokeInstanceMethod(ClassLiteral<Expression>.Value, "process", new Class[]
			{
				ClassLiteral<XPathContext>.Value
			});
		}

		[LineNumberTable(12)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public InterpretedExpressionCompiler()
		{
		}
	}
}
