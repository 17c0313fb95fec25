/*
 * Emits bytecode that casts a string operand to a boolean. compileToPrimitive compiles the operand
 * as a CharSequence and keeps it in a local. It then calls Callback.booleanFromString and tests
 * the int it returns: a non-negative int becomes the result, and a negative one raises an XPath
 * error with code FORG0001 whose message builder reads that local. compileToItem runs the
 * primitive code and wraps the result with BooleanValue.get. If the cast may be empty, it jumps to
 * a label that pushes null.
 */
using com.weldelia.bytecode.converter;
using com.weldelia.bytecode.util;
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

	public class StringToBooleanCompiler : ConverterCompiler
	{

		[LineNumberTable(new byte[] {
			159, 189, 103, 103, 103, 103, 103, 103, 109, 110, 109, 107,
			109, 171, 108, 141, 110, 109, 104, 104, 126, 102, 114, 102,
			246, 75, 104, 104
		})]
		[Throws(new string[] {
			"com.weldelia.bytecode.util.CannotCompileException"
		})]
		public override void compileToPrimitive(CompilerService compiler, Expression expression, Class requiredClass, com.weldelia.bytecode.util.OnEmpty onEmpty)
		{
			CastExpression castExpression = (CastExpression)expression;
			Expression baseExpression = castExpression.getBaseExpression();
			ItemType targetType = castExpression.getTargetType();
			Converter converter = castExpression.getConverter();
			com.weldelia.bytecode.util.Generator currentGenerator = compiler.getCurrentGenerator();
			com.weldelia.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
			AtomicType atomicType = (AtomicType)baseExpression.getItemType(typeHierarchy);
			int num = Cardinality.allowsZero(castExpression.getCardinality()) ? 1 : 0;
			ExpressionCompiler.visitAnnotation(compiler, "StringToBooleanConverter-Primitive");
			// Precondition: if the result may be empty, only an UnwindAndJump strategy is
			// accepted.
			if (num != 0 && !(onEmpty is com.weldelia.bytecode.util.OnEmpty.UnwindAndJump))
			{
				throw new IllegalArgumentException();
			}
			com.weldelia.bytecode.util.LabelInfo labelInfo = currentMethod.newLabel("notEmpty_cast");
			com.weldelia.bytecode.util.LabelInfo labelInfo2 = currentMethod.newLabel("castEnd");
			// The operand is left on the stack as a CharSequence, and onEmpty is forwarded so an
			// empty operand never reaches the parse below.
			compiler.compileToPrimitive(baseExpression, ClassLiteral<CharSequence>.Value, onEmpty);
			// The string is kept in a local because the call below consumes the stack copy, while
			// the error path still needs the text to build its message.
			int num2 = currentGenerator.newLocal(ClassLiteral<CharSequence>.Value);
			currentGenerator.storeLocal(num2);
			currentGenerator.loadLocal(num2);
			currentGenerator.invokeStaticMethod(ClassLiteral<Callback>.Value, "booleanFromString", new Class[] { ClassLiteral<CharSequence>.Value });
			// Duplicates the result so one copy is consumed by the test and the other stays on the
			// stack as the cast's value.
			currentGenerator.dup();
			// 156 is the JVM IFGE opcode, so a result of zero or more jumps to castEnd with its
			// copy still on the stack, while a negative result falls through to the error path.
			currentGenerator.ifZCmp(156, labelInfo2.label());
			// Discards the leftover negative result before the exception is raised.
			currentGenerator.pop();
			// FORG0001 is the XPath error code for an invalid value in a cast; the message builder
			// gets the generator and the local slot so it can read back the offending string.
			ExpressionCompiler.throwXPathException(compiler, new BooleanCastErrorMessageBuilder(this, currentGenerator, num2), "FORG0001", castExpression, false);
			currentMethod.placeLabel(labelInfo2);
			// The local's slot is released only after castEnd is placed, because both the success
			// path and the error path still use it up to that point.
			currentMethod.releaseLocal(num2);
		}

		[LineNumberTable(new byte[] {
			159, 162, 103, 103, 103, 103, 103, 103, 109, 110, 109, 107,
			103, 109, 109, 116, 126, 104, 104, 102, 104, 98, 114, 158
		})]
		[Throws(new string[] {
			"com.weldelia.bytecode.util.CannotCompileException"
		})]
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			CastExpression castExpression = (CastExpression)expression;
			Expression baseExpression = castExpression.getBaseExpression();
			ItemType targetType = castExpression.getTargetType();
			Converter converter = castExpression.getConverter();
			com.weldelia.bytecode.util.Generator currentGenerator = compiler.getCurrentGenerator();
			com.weldelia.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
			AtomicType atomicType = (AtomicType)baseExpression.getItemType(typeHierarchy);
			int num = Cardinality.allowsZero(castExpression.getCardinality()) ? 1 : 0;
			ExpressionCompiler.visitAnnotation(compiler, "StringToBooleanConverter-Item");
			// When the cast may be empty, the primitive result and an empty operand need separate
			// endings, so two labels are created.
			if (num != 0)
			{
				com.weldelia.bytecode.util.LabelInfo labelInfo = currentMethod.newLabel("returnEmpty");
				com.weldelia.bytecode.util.LabelInfo labelInfo2 = currentMethod.newLabel("end");
				// The UnwindAndJump aimed at returnEmpty satisfies the precondition in
				// compileToPrimitive and carries the empty-operand jump down to the operand's
				// compilation.
				compileToPrimitive(compiler, expression, java.lang.Boolean.TYPE, (com.weldelia.bytecode.util.OnEmpty)new com.weldelia.bytecode.util.OnEmpty.UnwindAndJump(labelInfo));
				// BooleanValue.get turns the primitive boolean on the stack into a boolean item.
				currentGenerator.invokeStaticMethod(ClassLiteral<BooleanValue>.Value, "get", new Class[] { java.lang.Boolean.TYPE });
				currentGenerator.goTo(labelInfo2);
				currentMethod.placeLabel(labelInfo);
				// Reached only through returnEmpty, where null stands in for the item.
				currentGenerator.pushNull();
				currentMethod.placeLabel(labelInfo2);
			}
			else
			{
				// The cast cannot be empty here (num is 0), so RETURN_NULL passes the precondition
				// check in compileToPrimitive.
				compileToPrimitive(compiler, expression, java.lang.Integer.TYPE, com.weldelia.bytecode.util.OnEmpty.RETURN_NULL);
				currentGenerator.invokeStaticMethod(ClassLiteral<BooleanValue>.Value, "get", new Class[] { java.lang.Boolean.TYPE });
			}
		}
	}
}
