/*
 * Emits bytecode that casts a boolean to the string "true" or "false". compileToPrimitive compiles
 * the operand, turns it into a JVM boolean and branches to push one of the two literals;
 * compileToItem calls it and wraps the literal in a StringValue. When the cast allows an empty
 * operand, the caller must pass an OnEmpty.UnwindAndJump, whose target label receives control on
 * empty input. compileToItem supplies one that jumps to code pushing null.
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
	using AtomicType = net.sf.saxon.type.AtomicType;
	using Converter = net.sf.saxon.type.Converter;
	using TypeHierarchy = net.sf.saxon.type.TypeHierarchy;
	using Cardinality = net.sf.saxon.value.Cardinality;
	
	
	
	public class BooleanToStringCompiler:ConverterCompiler
	{
		
		public override void  compileToPrimitive(CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			CastExpression cast = (CastExpression) expression;
			Expression operand = cast.getBaseExpression();
			AtomicType target = cast.getTargetType();
			Converter converter = cast.getConverter();
			Generator gen = compiler.getCurrentGenerator();
			GeneratedMethodInfo method = compiler.getCurrentMethod();
			TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			AtomicType sourceType = (AtomicType) operand.getItemType(th);
			int allowsEmpty = Cardinality.allowsZero(cast.getCardinality())?1:0;
			ExpressionCompiler.visitAnnotation(compiler, "BooleanToStringConverter-Primitive");
			// An empty-capable cast paired with any other kind of OnEmpty is rejected at compile
			// time: the stack trace is printed and IllegalArgumentException stops code generation.
			if (allowsEmpty != 0 && !(onEmpty is OnEmpty.UnwindAndJump))
			{
				java.lang.Thread.dumpStack();
				throw new java.lang.IllegalArgumentException();
			}
			// The operand is compiled as a primitive boolean, so ifTrue below consumes it
			// directly; an empty operand is a null item, which leaves through onEmpty.
			if (allowsEmpty != 0)
			{
				LabelInfo notEmpty = method.newLabel("notEmpty");
				compiler.compileToItem(operand);
				gen.dup();
				gen.ifNonNull(notEmpty.label());
				((OnEmpty.UnwindAndJump) onEmpty).getUnwindStack().push(ikvm.@internal.ClassLiteral<net.sf.saxon.value.BooleanValue>.Value);
				// While onEmpty emits its exit, the duplicated BooleanValue item is still on the
				// stack, so a BooleanValue entry is recorded on the unwind stack to have it
				// discarded before the jump; the record is removed once the non-empty path resumes
				// at notEmpty.
				onEmpty.generate(gen);
				method.placeLabel(notEmpty);
				((OnEmpty.UnwindAndJump) onEmpty).getUnwindStack().pop();
				// On the non-empty path the item is cast to BooleanValue and unwrapped with
				// getBooleanValue, leaving the same primitive boolean that compileToBoolean
				// produces in the other branch.
				gen.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.BooleanValue>.Value);
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.BooleanValue>.Value, "getBooleanValue", new java.lang.Class[0]);
			}
			else
			{
				compiler.compileToBoolean(operand);
			}
			LabelInfo isTrue = method.newLabel("isTrue");
			LabelInfo makeitem = method.newLabel("makeitem");
			LabelInfo castEnd = method.newLabel("castEnd");
			// ifTrue consumes the boolean: nonzero jumps to isTrue and pushes "true", while zero
			// falls through, pushes "false" and skips to castEnd, so both paths meet with one
			// string reference on the stack.
			gen.ifTrue(isTrue);
			gen.push("false");
			gen.goTo(castEnd);
			method.placeLabel(isTrue);
			gen.push("true");
			method.placeLabel(castEnd);
		}
		
		public override void  compileToItem(CompilerService compiler, Expression expression)
		{
			CastExpression cast = (CastExpression) expression;
			Expression operand = cast.getBaseExpression();
			AtomicType target = cast.getTargetType();
			Converter converter = cast.getConverter();
			Generator gen = compiler.getCurrentGenerator();
			GeneratedMethodInfo method = compiler.getCurrentMethod();
			TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			AtomicType sourceType = (AtomicType) operand.getItemType(th);
			int allowsEmpty = Cardinality.allowsZero(cast.getCardinality())?1:0;
			ExpressionCompiler.visitAnnotation(compiler, "BooleanToStringConverter-Item");
			if (allowsEmpty != 0)
			{
				LabelInfo returnEmpty = method.newLabel("returnEmpty");
				LabelInfo end = method.newLabel("end");
				// The UnwindAndJump targets returnEmpty, which pushes null and so bypasses
				// makeStringValue; the goTo after makeStringValue keeps a converted result from
				// falling into that null.
				compileToPrimitive(compiler, expression, java.lang.Boolean.TYPE, new OnEmpty.UnwindAndJump(returnEmpty));
				gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, "makeStringValue", new java.lang.Class[]{ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value});
				gen.goTo(end);
				method.placeLabel(returnEmpty);
				gen.pushNull();
				method.placeLabel(end);
			}
			else
			{
				compileToPrimitive(compiler, expression, java.lang.Boolean.TYPE, OnEmpty.RETURN_NULL);
				gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, "makeStringValue", new java.lang.Class[]{ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value});
			}
		}
	}
}
