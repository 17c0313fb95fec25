/*
 * Generates bytecode that casts the string value of a single item to a list type and leaves an
 * iterator over the resulting atomic values on the stack. When the source allows an empty
 * sequence, the compiled item may be null. That case yields an empty iterator or raises XPTY0004,
 * depending on whether the cast allows empty input. Otherwise the string value, list type,
 * namespace resolver and conversion rules are pushed in the order that the static cast method's
 * parameters expect.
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
	public class CastToListCompiler : ToIteratorCompiler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(18)]
		public CastToListCompiler()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159,
			174,
			103,
			103,
			103,
			103,
			104,
			139,
			141,
			141,
			135,
			112,
			109,
			103,
			110,
			103,
			104,
			119,
			139,
			119,
			137,
			232,
			69,
			119,
			103,
			108,
			104,
			127,
			24,
			151,
			106
		})]
		[Throws(new string[]
		{
			"com.weldelia.ee.bytecode.util.CannotCompileException"
		})]
		public override void compileToIterator(CompilerService compiler, Expression expression)
		{
			CastToList cast = (CastToList)expression;
			Expression source = cast.getBaseExpression();
			ListType type = cast.getTargetType();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			Generator generator = compiler.getCurrentGenerator();
			ExpressionCompiler.visitAnnotation(compiler, "CastToList-Iter");
			LabelInfo end = methodInfo.newLabel("end-CastList");
			ConversionRules rules = compiler.getConfiguration().getConversionRules();
			compiler.compileToItem(source);
			if (Cardinality.allowsZero(source.getCardinality()))
			{
				LabelInfo notNull = methodInfo.newLabel("NotNull-CastList");
				// The item is duplicated so the null test consumes the copy and the original
				// survives for the non-null path; on the null path that leftover null is popped
				// before either branch.
				generator.dup();
				generator.ifNonNull(notNull.label());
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
			generator.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new Class[0]);
			ExpressionCompiler.allocateStatic(compiler, type);
			ExpressionCompiler.allocateStatic(compiler, cast.getNamespaceResolver());
			ExpressionCompiler.allocateStatic(compiler, rules);
			generator.invokeStaticMethod(ClassLiteral<CastToList>.Value, "cast", new Class[]
			{
				ClassLiteral<CharSequence>.Value,
				ClassLiteral<ListType>.Value,
				ClassLiteral<NamespaceResolver>.Value,
				ClassLiteral<ConversionRules>.Value
			});
			// The cast returns an atomic sequence; iterating it gives the same kind of value that
			// the empty-iterator branch brings to the end label.
			generator.invokeInstanceMethod(ClassLiteral<AtomicSequence>.Value, "iterate", new Class[0]);
			methodInfo.placeLabel(end);
		}
	}
}
