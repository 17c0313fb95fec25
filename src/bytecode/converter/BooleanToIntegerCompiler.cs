/*
 * Emits bytecode that casts a boolean operand to an integer, either as a primitive int left on the
 * operand stack or as an integer item. compileToPrimitive compiles the operand as a boolean and
 * branches to push 0 or 1. compileToItem reuses that primitive code, widens the int to long and
 * wraps it with Int64Value.makeIntegerValue. When the cast's cardinality allows an empty result,
 * compileToItem passes an UnwindAndJump aimed at a returnEmpty label, where a null is pushed in
 * place of an item.
 */
using com.weldelia.bytecode.util;
using IKVM.Attributes;
using ikvm.@internal;
using ikvm.runtime;
using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.type;
using net.sf.saxon.value;
using org.objectweb.asm;

namespace com.weldelia.bytecode.converter
{

	public class BooleanToIntegerCompiler : ConverterCompiler
	{

		[LineNumberTable(new byte[] {
			1, 103, 103, 103, 103, 103, 103, 109, 110, 109, 107, 109,
			139, 103, 109, 108, 109, 104, 103, 104, 104, 103, 104, 104
		})]
		[Throws(new string[] {
			"com.weldelia.bytecode.util.CannotCompileException"
		})]
		public override void compileToPrimitive(CompilerService compiler, Expression expression, Class requiredClass, com.weldelia.bytecode.util.OnEmpty onEmpty)
		{
			// The expression must be a CastExpression; any other kind fails this cast before any
			// bytecode is emitted.
			CastExpression castExpression = (CastExpression)expression;
			Expression baseExpression = castExpression.getBaseExpression();
			ItemType targetType = castExpression.getTargetType();
			Converter converter = castExpression.getConverter();
			com.weldelia.bytecode.util.Generator currentGenerator = compiler.getCurrentGenerator();
			com.weldelia.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
			AtomicType atomicType = (AtomicType)baseExpression.getItemType(typeHierarchy);
			// num is 1 when the cast's cardinality admits zero items, meaning the result may be
			// empty.
			int num = Cardinality.allowsZero(castExpression.getCardinality()) ? 1 : 0;
			ExpressionCompiler.visitAnnotation(compiler, "BooleanToIntegerConverter-Primitive");
			// Precondition: if the result may be empty, the caller must supply an UnwindAndJump
			// strategy, and any other OnEmpty is rejected here.
			if (num != 0 && !(onEmpty is com.weldelia.bytecode.util.OnEmpty.UnwindAndJump))
			{
				throw new IllegalArgumentException();
			}
			// The operand's boolean outcome is left on the stack for ifTrue to consume.
			compiler.compileToBoolean(baseExpression);
			com.weldelia.bytecode.util.LabelInfo labelInfo = currentMethod.newLabel("isTrue");
			com.weldelia.bytecode.util.LabelInfo labelInfo2 = currentMethod.newLabel("makeitem");
			com.weldelia.bytecode.util.LabelInfo labelInfo3 = currentMethod.newLabel("castEnd");
			// A true operand jumps to isTrue and pushes 1, while a false operand falls through,
			// pushes 0 and skips ahead, so true gives 1 and false gives 0.
			currentGenerator.ifTrue(labelInfo);
			currentGenerator.push(0);
			currentGenerator.goTo(labelInfo3);
			currentMethod.placeLabel(labelInfo);
			currentGenerator.push(1);
			currentGenerator.goTo(labelInfo3);
			// Both branches meet here with exactly one int on the stack.
			currentMethod.placeLabel(labelInfo3);
		}

		[LineNumberTable(new byte[] {
			159, 164, 103, 103, 103, 103, 103, 103, 109, 110, 109, 107,
			103, 109, 109, 126, 112, 126, 104, 104, 102, 104, 98, 114,
			112, 158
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
			ExpressionCompiler.visitAnnotation(compiler, "BooleanToIntegerConverter-Item");
			// The item form uses two paths: one with a jump target for an empty operand, and one
			// straight path when the cast cannot be empty.
			if (num != 0)
			{
				com.weldelia.bytecode.util.LabelInfo labelInfo = currentMethod.newLabel("returnEmpty");
				com.weldelia.bytecode.util.LabelInfo labelInfo2 = currentMethod.newLabel("end");
				BooleanToIntegerCompiler booleanToIntegerCompiler = this;
				CompilerService compiler2 = compiler;
				Expression expression2 = expression;
				Class booleanClass = java.lang.Boolean.TYPE;
				// The UnwindAndJump built here carries a fresh Stack and the returnEmpty label,
				// which satisfies the precondition in compileToPrimitive.
				booleanToIntegerCompiler.compileToPrimitive(compiler2, expression2, booleanClass, (com.weldelia.bytecode.util.OnEmpty)new com.weldelia.bytecode.util.OnEmpty.UnwindAndJump(new Stack(), labelInfo));
				// makeIntegerValue is looked up with a long parameter, so the 0 or 1 int is
				// widened first; for example true gives 1, then 1L, then the integer item 1.
				currentGenerator.cast(org.objectweb.asm.Type.INT_TYPE, org.objectweb.asm.Type.LONG_TYPE);
				currentGenerator.invokeStaticMethod(ClassLiteral<Int64Value>.Value, "makeIntegerValue", new Class[] { java.lang.Long.TYPE });
				// Jumps past the null push, so a successful cast leaves only the integer item on
				// the stack.
				currentGenerator.goTo(labelInfo2);
				currentMethod.placeLabel(labelInfo);
				// Reached only through the returnEmpty label, where null stands in for the item.
				currentGenerator.pushNull();
				currentMethod.placeLabel(labelInfo2);
			}
			else
			{
				// The cast cannot be empty here (num is 0), so RETURN_NULL passes the precondition
				// check in compileToPrimitive.
				compileToPrimitive(compiler, expression, java.lang.Boolean.TYPE, com.weldelia.bytecode.util.OnEmpty.RETURN_NULL);
				currentGenerator.cast(org.objectweb.asm.Type.INT_TYPE, org.objectweb.asm.Type.LONG_TYPE);
				currentGenerator.invokeStaticMethod(ClassLiteral<Int64Value>.Value, "makeIntegerValue", new Class[] { java.lang.Long.TYPE });
			}
		}
	}
}
