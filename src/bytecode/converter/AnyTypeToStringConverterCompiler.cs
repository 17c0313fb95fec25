/*
 * Emits bytecode that casts a compiled item to its string value by taking the atomic value's
 * CharSequence form. compileToItem reuses compileToPrimitive with CharSequence as the target and
 * then wraps the text in a StringValue. Both paths share the null test and the string extraction
 * emitted by generateNonNullCode. When the cast's cardinality allows zero items, a null item on
 * the stack is treated as empty and routed to the caller's OnEmpty instead of being converted.
 */
namespace com.weldelia.bytecode.converter
{
	
	using CannotCompileException = com.weldelia.bytecode.util.CannotCompileException;
	using CompilerService = com.weldelia.bytecode.util.CompilerService;
	using Generator = com.weldelia.bytecode.util.Generator;
	using GeneratedMethodInfo = com.weldelia.bytecode.util.GeneratedMethodInfo;
	using LabelInfo = com.weldelia.bytecode.util.LabelInfo;
	using OnEmpty = com.weldelia.bytecode.util.OnEmpty;
	using CastExpression = net.sf.saxon.expr.CastExpression;
	using Expression = net.sf.saxon.expr.Expression;
	using AtomicValue = net.sf.saxon.value.AtomicValue;
	using Cardinality = net.sf.saxon.value.Cardinality;
	
	
	
	public class AnyTypeToStringConverterCompiler:ConverterCompiler
	{
		
		public override void  compileToPrimitive(CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			CastExpression cast = (CastExpression) expression;
			Expression operand = cast.getBaseExpression();
			Generator gen = compiler.getCurrentGenerator();
			GeneratedMethodInfo method = compiler.getCurrentMethod();
			// Only cardinalities that admit zero items get the null branch; for exactly-one
			// operands the item is taken as non-null and converted directly.
			int allowsEmpty = Cardinality.allowsZero(cast.getCardinality())?1:0;
			compiler.compileToItem(operand);
			ExpressionCompiler.visitAnnotation(compiler, "AnyTypeToStringConverter-Primitive");
			if (allowsEmpty != 0)
			{
				LabelInfo endAnyTypeToStr = method.newLabel("endAnyTypeToStr");
				LabelInfo notNull = method.newLabel("notNull");
				// The item is duplicated because ifNonNull consumes the copy it tests; the null
				// path then pops the remaining copy, so onEmpty starts from the stack as it was
				// before the operand.
				gen.dup();
				gen.ifNonNull(notNull.label());
				gen.pop();
				onEmpty.generate(gen);
				gen.goTo(endAnyTypeToStr);
				method.placeLabel(notNull);
				generateNonNullCode(requiredClass, gen);
				method.placeLabel(endAnyTypeToStr);
			}
			else
			{
				generateNonNullCode(requiredClass, gen);
			}
		}
		
		private void  generateNonNullCode(java.lang.Class requiredClass, Generator gen)
		{
			gen.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.AtomicValue>.Value);
			gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.AtomicValue>.Value, "getStringValueCS", new java.lang.Class[]{});
			// requiredClass is compared by identity, and only String triggers the extra toString
			// call; a CharSequence request keeps the result of getStringValueCS as it is.
			if ((object) requiredClass == (object) ikvm.@internal.ClassLiteral<java.lang.String>.Value)
			{
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, "toString", new java.lang.Class[]{});
			}
		}
		
		public override void  compileToItem(CompilerService compiler, Expression expression)
		{
			Generator gen = compiler.getCurrentGenerator();
			ExpressionCompiler.visitAnnotation(compiler, "AnyTypeToStringConverter-Item");
			compileToPrimitive(compiler, expression, ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, OnEmpty.RETURN_NULL);
			// The primitive path can leave null when the operand was empty; the ifNull jump skips
			// makeStringValue so that null passes through as the empty result.
			if (Cardinality.allowsZero(expression.getCardinality()))
			{
				GeneratedMethodInfo method = compiler.getCurrentMethod();
				LabelInfo end = method.newLabel("endAnyTypeToItem");
				gen.dup();
				gen.ifNull(end.label());
				gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, "makeStringValue", new java.lang.Class[]{ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value});
				method.placeLabel(end);
			}
			else
			{
				gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, "makeStringValue", new java.lang.Class[]{ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value});
			}
		}
	}
}
