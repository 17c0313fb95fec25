/*
 * Emits bytecode that casts a string operand to an integer item. The item form compiles the
 * operand as a CharSequence and converts it with IntegerValue.stringToInteger. It then unwraps the
 * result with asAtomic and checkcasts it to IntegerValue. When the cast's cardinality allows an
 * empty result, an empty operand jumps to a label that pushes null. compileToPrimitive always
 * throws CannotCompileException, so only the item form emits code.
 */
using IKVM.Attributes;
using ikvm.@internal;
using ikvm.runtime;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.type;
using net.sf.saxon.value;
using org.objectweb.asm;

namespace com.weldelia.bytecode.converter
{

	public class StringToIntegerCompiler : ConverterCompiler
	{

		[LineNumberTable(new byte[] {
			159, 162, 103, 103, 103, 103, 103, 103, 109, 110, 109, 107,
			103, 109, 109, 115, 126, 118, 107, 104, 104, 102, 104, 98,
			113, 126, 118, 139
		})]
		[Throws(new string[] {
			"com.weldelia.bytecode.util.CannotCompileException"
		})]
		public override void compileToItem(com.weldelia.bytecode.util.CompilerService compiler, Expression expression)
		{
			CastExpression castExpression = (CastExpression)expression;
			Expression baseExpression = castExpression.getBaseExpression();
			ItemType targetType = castExpression.getTargetType();
			Converter converter = castExpression.getConverter();
			com.weldelia.bytecode.util.Generator currentGenerator = compiler.getCurrentGenerator();
			com.weldelia.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
			AtomicType atomicType = (AtomicType)baseExpression.getItemType(typeHierarchy);
			// num is 1 when the cast's cardinality admits an empty result, and it selects the
			// labelled path below.
			int num = Cardinality.allowsZero(castExpression.getCardinality()) ? 1 : 0;
			ExpressionCompiler.visitAnnotation(compiler, "StringToIntegerConverter-Item");
			if (num != 0)
			{
				com.weldelia.bytecode.util.LabelInfo labelInfo = currentMethod.newLabel("returnEmpty");
				com.weldelia.bytecode.util.LabelInfo labelInfo2 = currentMethod.newLabel("end");
				// The operand is compiled as a CharSequence, and an empty operand transfers
				// control to returnEmpty.
				compiler.compileToPrimitive(baseExpression, ClassLiteral<CharSequence>.Value, (com.weldelia.bytecode.util.OnEmpty)new com.weldelia.bytecode.util.OnEmpty.UnwindAndJump(labelInfo));
				// stringToInteger consumes the CharSequence and leaves a ConversionResult on the
				// stack.
				currentGenerator.invokeStaticMethod(ClassLiteral<IntegerValue>.Value, "stringToInteger", new Class[] { ClassLiteral<CharSequence>.Value });
				// asAtomic unwraps the ConversionResult into its atomic value.
				currentGenerator.invokeInstanceMethod(ClassLiteral<ConversionResult>.Value, "asAtomic", new Class[0]);
				// The checkcast narrows the stack value's static type to IntegerValue, so later
				// generated code can treat it as one.
				currentGenerator.checkClass(ClassLiteral<IntegerValue>.Value);
				// Skips the null push, so a converted value is the only thing left on the stack.
				currentGenerator.goTo(labelInfo2);
				currentMethod.placeLabel(labelInfo);
				// Reached only through returnEmpty, where null stands in for the item.
				currentGenerator.pushNull();
				currentMethod.placeLabel(labelInfo2);
			}
			else
			{
				// The cast cannot be empty here, so the operand is compiled with RETURN_NULL and
				// the same conversion sequence follows with no labels.
				compiler.compileToPrimitive(baseExpression, ClassLiteral<CharSequence>.Value, com.weldelia.bytecode.util.OnEmpty.RETURN_NULL);
				currentGenerator.invokeStaticMethod(ClassLiteral<IntegerValue>.Value, "stringToInteger", new Class[] { ClassLiteral<CharSequence>.Value });
				currentGenerator.invokeInstanceMethod(ClassLiteral<ConversionResult>.Value, "asAtomic", new Class[0]);
				currentGenerator.checkClass(ClassLiteral<IntegerValue>.Value);
			}
		}

		[LineNumberTable(new byte[] { 1, 103 })]
		[Throws(new string[] {
			"com.weldelia.bytecode.util.CannotCompileException"
		})]
		public override void compileToPrimitive(com.weldelia.bytecode.util.CompilerService compiler, Expression expression, Class requiredClass, com.weldelia.bytecode.util.OnEmpty onEmpty)
		{
			// The cast still runs, so an expression that is not a CastExpression fails here before
			// the CannotCompileException below is reached.
			CastExpression castExpression = (CastExpression)expression;

			// Callers asking for a primitive result always get CannotCompileException, so this
			// cast can only be compiled through compileToItem.
			throw new com.weldelia.bytecode.util.CannotCompileException();
		}
	}
}
