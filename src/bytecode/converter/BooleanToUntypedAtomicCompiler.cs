/*
 * Emits bytecode for a cast from a boolean operand to an untyped atomic value. compileToPrimitive
 * compiles the operand to a JVM boolean and branches to push the literal "true" or "false".
 * compileToItem first allocates an UntypedAtomicValue and duplicates the reference, then has
 * compileToPrimitive push the string above both references, and finally calls the CharSequence
 * constructor. When the cast's cardinality allows an empty operand, compileToItem passes an
 * UnwindAndJump that lists the two pending references, and an empty operand ends with null instead
 * of an item.
 */
#pragma warning disable 1718

namespace com.weldelia.bytecode.converter
{
	using System.Runtime.CompilerServices;

	using IKVM.Attributes;
	using CannotCompileException = com.weldelia.bytecode.util.CannotCompileException;
	using CompilerService = com.weldelia.bytecode.util.CompilerService;
	using GeneratedMethodInfo = com.weldelia.bytecode.util.GeneratedMethodInfo;
	using Generator = com.weldelia.bytecode.util.Generator;
	using OnEmpty = com.weldelia.bytecode.util.OnEmpty;
	using LabelInfo = com.weldelia.bytecode.util.LabelInfo;
	using CastExpression = net.sf.saxon.expr.CastExpression;
	using Expression = net.sf.saxon.expr.Expression;
	using AtomicType = net.sf.saxon.type.AtomicType;
	using TypeHierarchy = net.sf.saxon.type.TypeHierarchy;
	using Cardinality = net.sf.saxon.value.Cardinality;
	using UntypedAtomicValue = net.sf.saxon.value.UntypedAtomicValue;

	using GeneratorAdapter = org.objectweb.asm.commons.GeneratorAdapter;
	using Type = org.objectweb.asm.Type;

	public class BooleanToUntypedAtomicCompiler : ConverterCompiler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public BooleanToUntypedAtomicCompiler() : base()
		{
		}

		[Throws(new string[] {"com.weldelia.bytecode.util.CannotCompileException"})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToPrimitive(CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			CastExpression castExpression = (CastExpression)expression;
			Expression expressions = castExpression.getBaseExpression();
			castExpression.getTargetType();
			castExpression.getConverter();
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo generatedMethodInfo = compiler.getCurrentMethod();
			TypeHierarchy _TypeHierarchy = compiler.getConfiguration().getTypeHierarchy();
			AtomicType atomicType = (AtomicType)expressions.getItemType(_TypeHierarchy);
			int maybeEmpty = Cardinality.allowsZero(castExpression.getCardinality()) ? 1 : 0;
			ExpressionCompiler.visitAnnotation(compiler, "BooleanToUntypedAtomicConverter-Primitive");
			// An operand that may be empty needs an UnwindAndJump to leave through; any other
			// strategy is rejected with IllegalArgumentException while the bytecode is being
			// generated.
			if (maybeEmpty != 0 && !(onEmpty is OnEmpty.UnwindAndJump))
			{
				throw new java.lang.IllegalArgumentException();
			}
			compiler.compileToBoolean(expressions);
			LabelInfo labelInfo = generatedMethodInfo.newLabel("isTrue");
			LabelInfo labelInfo2 = generatedMethodInfo.newLabel("makeitem");
			LabelInfo labelInfo3 = generatedMethodInfo.newLabel("castEnd");
			// Example: a true operand jumps to isTrue and pushes "true"; false falls through,
			// pushes "false" and skips to castEnd, so both paths meet with one String on the
			// stack. A String also serves where CharSequence is required, so requiredClass needs
			// no branch.
			generator.ifTrue(labelInfo);
			generator.push("false");
			generator.goTo(labelInfo3);
			generatedMethodInfo.placeLabel(labelInfo);
			generator.push("true");
			generator.goTo(labelInfo3);
			generatedMethodInfo.placeLabel(labelInfo3);
		}

		[Throws(new string[] {"com.weldelia.bytecode.util.CannotCompileException"})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			CastExpression castExpression = (CastExpression)expression;
			Expression expressions = castExpression.getBaseExpression();
			castExpression.getTargetType();
			castExpression.getConverter();
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo generatedMethodInfo = compiler.getCurrentMethod();
			TypeHierarchy _TypeHierarchy = compiler.getConfiguration().getTypeHierarchy();
			AtomicType atomicType = (AtomicType)expressions.getItemType(_TypeHierarchy);
			int maybeEmpty = Cardinality.allowsZero(castExpression.getCardinality()) ? 1 : 0;
			ExpressionCompiler.visitAnnotation(compiler, "BooleanToUntypedAtomicConverter-Item");
			((GeneratorAdapter)generator).newInstance(Type.getType(typeof(UntypedAtomicValue)));
			generator.dup();
			if (maybeEmpty != 0)
			{
				LabelInfo labelInfo = generatedMethodInfo.newLabel("returnEmpty");
				// The two entries mirror the two UntypedAtomicValue references already on the
				// operand stack, so the jump emitted for an empty operand can account for them on
				// its way to returnEmpty.
				java.util.Stack _Stack = new java.util.Stack();
				_Stack.push((java.lang.Class)typeof(UntypedAtomicValue));
				_Stack.push((java.lang.Class)typeof(UntypedAtomicValue));
				OnEmpty.UnwindAndJump unwindAndJump = new OnEmpty.UnwindAndJump(_Stack, labelInfo);
				LabelInfo labelInfo2 = generatedMethodInfo.newLabel("end");
				compileToPrimitive(compiler, expression, typeof(java.lang.CharSequence), unwindAndJump);
				generator.invokeConstructor(typeof(UntypedAtomicValue), new java.lang.Class[]{typeof(java.lang.CharSequence)});
				// The entries describe the stack only while the operand code is emitted, so both
				// are removed after the constructor call.
				unwindAndJump.getUnwindStack().pop();
				unwindAndJump.getUnwindStack().pop();
				generator.goTo(labelInfo2);
				generatedMethodInfo.placeLabel(labelInfo);
				// Only the empty-operand jump lands here; null becomes the result, and end joins
				// it with the constructed item.
				generator.pushNull();
				generatedMethodInfo.placeLabel(labelInfo2);
			}
			else
			{
				// The cardinality excludes empty here, so compileToPrimitive's guard passes with
				// RETURN_NULL.
				compileToPrimitive(compiler, expression, typeof(java.lang.CharSequence), OnEmpty.RETURN_NULL);
				generator.invokeConstructor(typeof(UntypedAtomicValue), new java.lang.Class[]{typeof(java.lang.CharSequence)});
			}
		}
	}

}
