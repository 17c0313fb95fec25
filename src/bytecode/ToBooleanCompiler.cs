/*
 * Base for compilers of boolean-valued expressions. Subclasses supply compileToBoolean, which
 * leaves a primitive boolean on the stack, and the item, iterator and push forms are each built on
 * top of it.
 */
namespace com.weldelia.bytecode
{
	using CompilerService = com.weldelia.bytecode.util.CompilerService;
	using Generator = com.weldelia.bytecode.util.Generator;
	using Expression = net.sf.saxon.expr.Expression;
	using SequenceReceiver = net.sf.saxon.@event.SequenceReceiver;
	using Item = net.sf.saxon.om.Item;
	using BooleanValue = net.sf.saxon.value.BooleanValue;
	using SingletonIterator = net.sf.saxon.tree.iter.SingletonIterator;
	using Class = java.lang.Class;
	using ikvm.@internal;
	using IKVM.Attributes;
	using System;
	using System.Runtime.CompilerServices;

	public abstract class ToBooleanCompiler : ExpressionCompiler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "com.weldelia.bytecode.util.CannotCompileException" })]
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			// The primitive boolean is converted into a BooleanValue item through
			// BooleanValue.get.
			compileToBoolean(compiler, expression);
			Generator code = compiler.getCurrentGenerator();
			code.invokeStaticMethod(ClassLiteral<BooleanValue>.Value, "get", new Class[] { java.lang.Boolean.TYPE });
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ToBooleanCompiler() : base()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "com.weldelia.bytecode.util.CannotCompileException" })]
		public override void compileToIterator(CompilerService compiler, Expression expression)
		{
			// Wraps that single item in a one-item iterator; for example, true becomes an iterator
			// yielding one BooleanValue.
			compileToItem(compiler, expression);
			Generator code = compiler.getCurrentGenerator();
			code.invokeStaticMethod(ClassLiteral<SingletonIterator>.Value, "makeIterator", new Class[] { ClassLiteral<Item>.Value });
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "com.weldelia.bytecode.util.CannotCompileException" })]
		public override void compileToPush(CompilerService compiler, Expression expression)
		{
			Generator code = compiler.getCurrentGenerator();
			// The receiver is pushed before the item so that it sits beneath the item as the
			// target of append. Reversing these two steps would leave the operands in the wrong
			// order for the call.
			compiler.generateGetReceiver();
			compileToItem(compiler, expression);
			code.invokeInstanceMethod(ClassLiteral<SequenceReceiver>.Value, "append", new Class[] { ClassLiteral<Item>.Value });
		}
	}
}
