/*
 * Generates bytecode for a cast of an atomic value to a union type, in two forms: one leaves a
 * single item on the stack, the other an iterator. Both compile the source to an item, check it as
 * an AtomicValue and handle a possibly empty source before casting. They then push target type,
 * namespace resolver and conversion rules as statics and call the static cast method, which
 * returns an atomic sequence. The item form takes its head; the iterator form iterates it. An
 * allowed empty input ends as a null item in the first form and as an empty iterator in the
 * second.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using ikvm.@internal;

using com.weldelia.ee.bytecode.util;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.lib;
using net.sf.saxon.tree.iter;
using java.lang;

namespace com.weldelia.ee.bytecode
{
	public class CastToUnionCompiler : ToIteratorCompiler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(18)]
		public CastToUnionCompiler()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159,
			174,
			103,
			108,
			103,
			103,
			107,
			141,
			103,
			139,
			112,
			109,
			102,
			141,
			104,
			138,
			102,
			119,
			136,
			168,
			108,
			108,
			113,
			159,
			23,
			106
		})]
		[Throws(new string[]
		{
			"com.weldelia.ee.bytecode.util.CannotCompileException"
		})]
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			CastToUnion cast = (CastToUnion)expression;
			Expression source = ((CastToUnion)expression).getBaseExpression();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			Generator generator = compiler.getCurrentGenerator();
			ExpressionCompiler.visitAnnotation(compiler, "CastToUnion-Item");
			LabelInfo end = methodInfo.newLabel("end-CastUnion");
			compiler.compileToItem(source);
			// A JVM class check lets a null reference through, so the null test can safely follow
			// it.
			generator.checkClass(ClassLiteral<AtomicValue>.Value);
			if (Cardinality.allowsZero(source.getCardinality()))
			{
				LabelInfo notNull = methodInfo.newLabel("NotNull-CastUnion");
				// The copy is consumed by ifNonNull. When empty input is allowed, the remaining
				// null is not popped: it jumps to end and stands as the item result for the empty
				// sequence.
				generator.dup();
				generator.ifNonNull(notNull.label());
				if (cast.isAllowEmpty())
				{
					generator.goTo(end);
				}
				else
				{
					generator.pop();
					compiler.generateDynamicError("Cast does not allow an empty sequence", "XPTY0004", cast.getLocation(), false);
					generator.goTo(end);
				}
				methodInfo.placeLabel(notNull);
			}
			ExpressionCompiler.allocateStatic(compiler, cast.getTargetType());
			ExpressionCompiler.allocateStatic(compiler, cast.getNamespaceResolver());
			ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration().getConversionRules());
			generator.invokeStaticMethod(ClassLiteral<CastToUnion>.Value, "cast", new Class[]
			{
				ClassLiteral<AtomicValue>.Value,
				ClassLiteral<UnionType>.Value,
				ClassLiteral<NamespaceResolver>.Value,
				ClassLiteral<ConversionRules>.Value
			});
			// head reduces the cast result to a single item, the value the item form must leave.
			generator.invokeInstanceMethod(ClassLiteral<AtomicSequence>.Value, "head", new Class[0]);
			methodInfo.placeLabel(end);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			17,
			103,
			108,
			103,
			103,
			139,
			141,
			103,
			107,
			112,
			109,
			102,
			109,
			102,
			104,
			118,
			138,
			119,
			136,
			168,
			108,
			108,
			113,
			159,
			23,
			118,
			106
		})]
		[Throws(new string[]
		{
			"com.weldelia.ee.bytecode.util.CannotCompileException"
		})]
		public override void compileToIterator(CompilerService compiler, Expression expression)
		{
			CastToUnion cast = (CastToUnion)expression;
			Expression source = ((CastToUnion)expression).getBaseExpression();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			Generator generator = compiler.getCurrentGenerator();
			ExpressionCompiler.visitAnnotation(compiler, "CastToUnion-Iterator");
			LabelInfo end = methodInfo.newLabel("end-CastUnion");
			compiler.compileToItem(source);
			generator.checkClass(ClassLiteral<AtomicValue>.Value);
			if (Cardinality.allowsZero(source.getCardinality()))
			{
				LabelInfo notNull = methodInfo.newLabel("NotNull-CastUnion");
				generator.dup();
				generator.ifNonNull(notNull.label());
				// Unlike the item form, the null is popped on both branches here, because the
				// allowed-empty branch must put an empty iterator in its place.
				generator.pop();
				if (cast.isAllowEmpty())
				{
					generator.invokeStaticMethod(ClassLiteral<EmptyIterator>.Value, "getInstance", new Class[0]);
					generator.goTo(end);
				}
				else
				{
					compiler.generateDynamicError("Cast does not allow an empty sequence", "XPTY0004", cast.getLocation(), false);
					generator.goTo(end);
				}
				methodInfo.placeLabel(notNull);
			}
			ExpressionCompiler.allocateStatic(compiler, cast.getTargetType());
			ExpressionCompiler.allocateStatic(compiler, cast.getNamespaceResolver());
			ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration().getConversionRules());
			generator.invokeStaticMethod(ClassLiteral<CastToUnion>.Value, "cast", new Class[]
			{
				ClassLiteral<AtomicValue>.Value,
				ClassLiteral<UnionType>.Value,
				ClassLiteral<NamespaceResolver>.Value,
				ClassLiteral<ConversionRules>.Value
			});
			generator.invokeInstanceMethod(ClassLiteral<AtomicSequence>.Value, "iterate", new Class[0]);
			methodInfo.placeLabel(end);
		}
	}
}
