using System;
using IKVM.Runtime;
using com.weldelia.ee.bytecode.util;
namespace com.weldelia.ee.bytecode.converter
{
	
	/// <summary>
	/// Compiles a boolean-to-float cast: false becomes 0.0f and true becomes 1.0f, as
	/// single-precision constants.
	/// </summary>
	public class BooleanToFloatCompiler : ConverterCompiler
	{
		public override void compileToPrimitive(CompilerService compiler, net.sf.saxon.expr.Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			net.sf.saxon.expr.CastExpression castExpression = (net.sf.saxon.expr.CastExpression) expression;
			net.sf.saxon.expr.Expression baseExpression = castExpression.getBaseExpression();
			net.sf.saxon.type.AtomicType targetType = castExpression.getTargetType();
			net.sf.saxon.type.Converter converter = castExpression.getConverter();
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo generatedMethod = compiler.getCurrentMethod();
			net.sf.saxon.type.TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
			net.sf.saxon.type.ItemType itemType = baseExpression.getItemType();
			net.sf.saxon.type.AtomicType atomicType = (net.sf.saxon.type.AtomicType) itemType;

			bool isItemEmptyAllowed = net.sf.saxon.value.Cardinality.allowsZero(castExpression.getCardinality());
			// Only UnwindAndJump gives a place to go when the operand is empty. Any other onEmpty
			// with an empty-allowing cardinality is refused at compile time.
			if (isItemEmptyAllowed && (!(onEmpty is OnEmpty.UnwindAndJump))) {
				throw new java.lang.IllegalArgumentException();
			}

			// Compile the subexpression to actual Java instructions, which leaves its value
			// on the stack, as an Boolean value)
			if (isItemEmptyAllowed) {
				// compileToPrimitive has no boolean case, so the item is tested for empty here; an
				// empty one is popped before the caller's jump.
				LabelInfo notEmptyLabel = generatedMethod.newLabel("notEmpty");
				compiler.compileToItem(baseExpression);
				generator.dup();
				generator.ifNonNull(notEmptyLabel.label());
				generator.pop();
				onEmpty.generate(generator);
				generatedMethod.placeLabel(notEmptyLabel);
				generator.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.BooleanValue>.Value);
				generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.BooleanValue>.Value, "getBooleanValue", new java.lang.Class[0]);
			} else {
				compiler.compileToBoolean(baseExpression);
			}

			LabelInfo elseLabel = generatedMethod.newLabel("isTrue");
			LabelInfo createLabel = generatedMethod.newLabel("makeitem");
			LabelInfo endLabel = generatedMethod.newLabel("castEnd");
			// The branch is taken when the value is true, so the fall-through pushes 0.0f. The
			// pushed constants must stay float because makeFloatValue takes a float.
			generator.ifTrue(elseLabel);

			generator.push((float) 0.0);
			generator.goTo(endLabel);

			generatedMethod.placeLabel(elseLabel);

			generator.push((float) 1.0);
			generator.goTo(endLabel);

			// The rest of the code is common to both empty and not
			generatedMethod.placeLabel(endLabel);

		}

		public override void compileToItem(CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			net.sf.saxon.expr.CastExpression castExpression = (net.sf.saxon.expr.CastExpression) expression;
			net.sf.saxon.expr.Expression baseExpression = castExpression.getBaseExpression();
			net.sf.saxon.type.AtomicType targetType = castExpression.getTargetType();
			net.sf.saxon.type.Converter converter = castExpression.getConverter();
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo generatedMethod = compiler.getCurrentMethod();
			net.sf.saxon.type.TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
			net.sf.saxon.type.ItemType itemType = baseExpression.getItemType();
			net.sf.saxon.type.AtomicType atomicType = (net.sf.saxon.type.AtomicType) itemType;


			bool isItemEmptyAllowed = net.sf.saxon.value.Cardinality.allowsZero(castExpression.getCardinality());
			// The item result needs one reference on every path. The empty path therefore pushes
			// null at its own label instead of reusing the primitive path.
			if (isItemEmptyAllowed) {
				// Because compile to item has to push something, we are unable to simply use the
				// Item as a jump target as this may leave us with an excess item on the stack

				LabelInfo emptyLabel = generatedMethod.newLabel("returnEmpty");
				LabelInfo exitLabel = generatedMethod.newLabel("end");

				// If the operand is empty, control goes to emptyLabel and never reaches
				// makeFloatValue.
				compileToPrimitive(compiler, expression, java.lang.Boolean.TYPE, new OnEmpty.UnwindAndJump(emptyLabel));

				generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.FloatValue>.Value, "makeFloatValue", new java.lang.Class[]{
					java.lang.Float.TYPE});
				generator.goTo(exitLabel);


				generatedMethod.placeLabel(emptyLabel);
				generator.pushNull();

				generatedMethod.placeLabel(exitLabel);
			} else {


				// The cardinality excludes empty, so the float is wrapped directly.
				compileToPrimitive(compiler, expression, java.lang.Boolean.TYPE, OnEmpty.UNREACHABLE);

				generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.FloatValue>.Value, "makeFloatValue", new java.lang.Class[]{
					java.lang.Float.TYPE});
			}

		}

	}
}
