/*
 * Emits bytecode that converts an integer-valued cast operand to an untyped atomic value, or only
 * to its string form. compileToPrimitive formats the operand with Long.toString when the compiler
 * reports that it fits in a long; otherwise it compiles the operand as an item, checks it as
 * IntegerValue and reads its string value. compileToItem allocates an UntypedAtomicValue and
 * duplicates the reference before the string is produced, then calls the CharSequence constructor.
 * An operand that may be empty must come with an UnwindAndJump whose unwind stack lists the
 * pending operand-stack entries; each step that adds entries pushes them while they are pending
 * and pops them afterwards.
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
	using IntegerValue = net.sf.saxon.value.IntegerValue;
	using UntypedAtomicValue = net.sf.saxon.value.UntypedAtomicValue;

	using GeneratorAdapter = org.objectweb.asm.commons.GeneratorAdapter;
	using Type = org.objectweb.asm.Type;

	public class IntegerToUntypedAtomicCompiler : ConverterCompiler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IntegerToUntypedAtomicCompiler() : base()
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
			ExpressionCompiler.visitAnnotation(compiler, "IntegerToUntypedAtomicConverter-Primitive");
			// An operand that may be empty is accepted only with an UnwindAndJump, which also
			// guarantees that the later casts to UnwindAndJump succeed.
			if (maybeEmpty != 0 && !(onEmpty is OnEmpty.UnwindAndJump))
			{
				throw new java.lang.IllegalArgumentException();
			}
			// Long.toString returns a String, which meets either requiredClass.
			if (compiler.isInRangeForLong(expressions))
			{
				compiler.compileToPrimitive(expressions, java.lang.Long.TYPE, onEmpty);
				generator.invokeStaticMethod(typeof(java.lang.Long), "toString", new java.lang.Class[]{java.lang.Long.TYPE});
			}
			else
			{
				compiler.compileToItem(expressions);
				// An empty operand is a null item, which leaves through onEmpty.
				if (maybeEmpty != 0)
				{
					LabelInfo notEmpty = generatedMethodInfo.newLabel("notEmpty");
					// After ifNonNull consumes the copy, the null item is still on the stack on
					// the empty branch.
					generator.dup();
					generator.ifNonNull(notEmpty.label());
					((OnEmpty.UnwindAndJump)onEmpty).getUnwindStack().push((java.lang.Class)typeof(IntegerValue));
					onEmpty.generate(generator);
					generatedMethodInfo.placeLabel(notEmpty);
					((OnEmpty.UnwindAndJump)onEmpty).getUnwindStack().pop();
				}
				// Example: a non-null item passes checkClass; getStringValue is called for a
				// required String, and getStringValueCS for any other requiredClass.
				generator.checkClass(typeof(IntegerValue));
				if (requiredClass == (java.lang.Class)typeof(string))
				{
					generator.invokeInstanceMethod(typeof(IntegerValue), "getStringValue", new java.lang.Class[0]);
				}
				else
				{
					generator.invokeInstanceMethod(typeof(IntegerValue), "getStringValueCS", new java.lang.Class[0]);
				}
			}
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
			ExpressionCompiler.visitAnnotation(compiler, "IntegerToUntypedAtomicConverter-Item");
			((GeneratorAdapter)generator).newInstance(Type.getType(typeof(UntypedAtomicValue)));
			generator.dup();
			if (maybeEmpty != 0)
			{
				LabelInfo labelInfo = generatedMethodInfo.newLabel("returnEmpty");
				// One entry for each UntypedAtomicValue reference on the operand stack; on the
				// item route a third entry is added while the null check is emitted.
				java.util.Stack _Stack = new java.util.Stack();
				_Stack.push((java.lang.Class)typeof(UntypedAtomicValue));
				_Stack.push((java.lang.Class)typeof(UntypedAtomicValue));
				OnEmpty.UnwindAndJump unwindAndJump = new OnEmpty.UnwindAndJump(_Stack, labelInfo);
				LabelInfo labelInfo2 = generatedMethodInfo.newLabel("end");
				compileToPrimitive(compiler, expression, typeof(java.lang.CharSequence), unwindAndJump);
				generator.invokeConstructor(typeof(UntypedAtomicValue), new java.lang.Class[]{typeof(java.lang.CharSequence)});
				// Both entries are removed once the constructor call has been emitted.
				unwindAndJump.getUnwindStack().pop();
				unwindAndJump.getUnwindStack().pop();
				generator.goTo(labelInfo2);
				generatedMethodInfo.placeLabel(labelInfo);
				// Only the empty-operand jump lands here; null becomes the item result.
				generator.pushNull();
				generatedMethodInfo.placeLabel(labelInfo2);
			}
			else
			{
				// The cardinality excludes empty, so the guard in compileToPrimitive passes with
				// RETURN_NULL.
				compileToPrimitive(compiler, expression, typeof(java.lang.CharSequence), OnEmpty.RETURN_NULL);
				generator.invokeConstructor(typeof(UntypedAtomicValue), new java.lang.Class[]{typeof(java.lang.CharSequence)});
			}
		}
	}

}
