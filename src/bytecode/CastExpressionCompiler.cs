/*
 * Compiles a cast to an atomic target type by choosing a ConverterCompiler from the source and
 * target types and delegating all code generation to it. The source side is the base expression's
 * static item type, taken from the configuration's type hierarchy. The item and primitive entry
 * points use the same selection and pass the whole cast expression on.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using javax.xml.transform;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.query;
using net.sf.saxon.regex;
using net.sf.saxon.type;
using net.sf.saxon.value;
using com.weldelia.bytecode.util;
using com.weldelia.bytecode.converter;
namespace com.weldelia.bytecode
{
	public class CastExpressionCompiler : ToItemCompiler
	{

		/// <summary>
		/// A non-atomic source always gets a GenericConverterCompiler. For an atomic source, the
		/// outer switch matches the target fingerprint and the inner switch matches the source's
		/// primitive type. Every case returns, so nothing falls through. A pair with equal
		/// fingerprints, such as 516 to 516, is in no inner switch and gets the generic converter.
		/// </summary>
		public static ConverterCompiler getConverterCompiler(PlainType sourceType, AtomicType targetType)
		{
			if (!((ItemType)sourceType).isAtomicType())
			{
				return new ConverterCompiler.GenericConverterCompiler();
			}
			int targetFingerprint = (int)((SchemaType)targetType).getFingerprint();
			// The source is reduced to its primitive type, so a type derived from a listed
			// primitive selects that primitive's converter.
			int sourceFingerprint = (int)((ItemType)sourceType).getPrimitiveType();
			switch (targetFingerprint)
			{
				case 514:
					switch (sourceFingerprint)
					{
						case 513:
							return new StringToBooleanCompiler();
						case 516:
							return new FloatToBooleanCompiler();
						case 517:
							return new DoubleToBooleanCompiler();
						case 533:
							return new IntegerToBooleanCompiler();
						default:
							return new ConverterCompiler.GenericConverterCompiler();
					}
				case 513:
					switch (sourceFingerprint)
					{
						case 514:
							return new BooleanToStringCompiler();
						case 516:
							return new FloatToStringCompiler();
						case 517:
							return new DoubleToStringCompiler();
						case 533:
							return new IntegerToStringCompiler();
						default:
							// Only this target group falls back to
							// AnyTypeToStringConverterCompiler instead of the generic converter
							// for unlisted sources.
							return new AnyTypeToStringConverterCompiler();
					}
				case 516:
					switch (sourceFingerprint)
					{
						case 513:
							return new StringToFloatCompiler();
						case 517:
							return new DoubleToFloatCompiler();
						case 533:
							return new IntegerToFloatCompiler();
						case 514:
							return new BooleanToFloatCompiler();
						default:
							return new ConverterCompiler.GenericConverterCompiler();
					}
				case 631:
					switch (sourceFingerprint)
					{
						case 513:
							return new StringToUntypedAtomicCompiler();
						case 517:
							return new DoubleToUntypedAtomicCompiler();
						case 516:
							return new FloatToUntypedAtomicCompiler();
						case 533:
							return new IntegerToUntypedAtomicCompiler();
						case 514:
							return new BooleanToUntypedAtomicCompiler();
						default:
							return new ConverterCompiler.GenericConverterCompiler();
					}
				case 517:
					switch (sourceFingerprint)
					{
						case 513:
							return new StringToDoubleCompiler();
						case 516:
							return new FloatToDoubleCompiler();
						case 533:
							return new IntegerToDoubleCompiler();
						case 514:
							return new BooleanToDoubleCompiler();
						default:
							return new ConverterCompiler.GenericConverterCompiler();
					}
				case 533:
					switch (sourceFingerprint)
					{
						case 513:
							return new StringToIntegerCompiler();
						case 516:
							return new FloatToIntegerCompiler();
						case 517:
							return new DoubleToIntegerCompiler();
						case 514:
							return new BooleanToIntegerCompiler();
						default:
							return new ConverterCompiler.GenericConverterCompiler();
					}
			}
			// Reached for a target fingerprint with no case above.
			return new ConverterCompiler.GenericConverterCompiler();
		}

		public CastExpressionCompiler()
			: base()
		{
		}

		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			Expression baseExpression = ((CastExpression)expression).getBaseExpression();
			AtomicType targetType = ((CastExpression)expression).getTargetType();
			Generator gen = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "CastExpression-Item");
			PlainType sourceType = (PlainType)baseExpression.getItemType(th);
			// The converter depends only on static types, so it is fixed when the code is
			// generated.
			ConverterCompiler converter = CastExpressionCompiler.getConverterCompiler(sourceType, targetType);
			converter.compileToItem(compiler, expression);
		}

		public override void compileToPrimitive(CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			CastExpression ce = (CastExpression)expression;
			Expression baseExpression = ce.getBaseExpression();
			AtomicType targetType = ce.getTargetType();
			var conv = ce.getConverter();
			Generator gen = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			PlainType sourceType = (PlainType)baseExpression.getItemType(th);
			ExpressionCompiler.visitAnnotation(compiler, "CastExpression-Primitive");
			ConverterCompiler converter = CastExpressionCompiler.getConverterCompiler(sourceType, targetType);
			// requiredClass and onEmpty pass through unchanged for the converter to honour.
			converter.compileToPrimitive(compiler, expression, requiredClass, onEmpty);
		}
	}
}
