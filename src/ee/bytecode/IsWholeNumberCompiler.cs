/*
 * Generates bytecode that tests whether a function call's single argument is a whole number,
 * choosing code by the argument's statically known primitive type. Float and double arguments are
 * loaded as primitive doubles and count as whole when equal to their floor and not infinite.
 * Integer arguments give true without being evaluated. Any other type is evaluated as an item and
 * checked through NumericValue.isWholeNumber. Where its cardinality permits, an empty float or
 * double argument jumps to the shared false label.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using ikvm.@internal;

using com.weldelia.ee.bytecode.util;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.value;
using java.lang;

using Type = org.objectweb.asm.Type;
namespace com.weldelia.ee.bytecode
{
	public class IsWholeNumberCompiler : ToBooleanCompiler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(16)]
		public IsWholeNumberCompiler()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159,
			163,
			141,
			108,
			103,
			103,
			107,
			136,
			108,
			109,
			109,
			221,
			159,
			12,
			103,
			104,
			165,
			110,
			112,
			102,
			102,
			126,
			119,
			126,
			102,
			104,
			165,
			110,
			102,
			102,
			126,
			119,
			126,
			102,
			104,
			194,
			103,
			107,
			118,
			200,
			104,
			103,
			138
		})]
		[Throws(new string[]
		{
			"com.weldelia.ee.bytecode.util.CannotCompileException"
		})]
		public override void compileToBoolean(CompilerService compiler, Expression expression)
		{
			Expression arg = ((IntegratedFunctionCall)expression).getArg(0);
			compiler.getConfiguration().getTypeHierarchy();
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "isWholeNumber");
			ExpressionCompiler.visitLineNumber(compiler, generator, expression);
			int universal = arg.getItemType().getPrimitiveType();
			LabelInfo returnFalse = methodInfo.newLabel("returnFalse");
			LabelInfo exit = methodInfo.newLabel("exit");
			// Only the float and double branches use this. If the argument may be empty,
			// compileToPrimitive unwinds and jumps to returnFalse; otherwise the empty case is
			// marked unreachable.
			OnEmpty onEmptyDble = net.sf.saxon.value.Cardinality.allowsZero(arg.getCardinality()) ? new OnEmpty.UnwindAndJump(returnFalse) : OnEmpty.UNREACHABLE;
			switch (universal)
			{
			case net.sf.saxon.om.StandardNames.XS_FLOAT:
				compiler.compileToPrimitive(arg, java.lang.Float.TYPE, onEmptyDble);
				generator.cast(Type.FLOAT_TYPE, Type.DOUBLE_TYPE);
				// Two copies are made: floor replaces one, and the comparison consumes it with the
				// other, leaving the original for isInfinite. For 2.5, floor gives 2.0, unequal,
				// so it jumps to false. For 3.0 the values match, and isInfinite is false, so not
				// gives true. For infinity floor is equal, so the infinity test is what yields
				// false.
				generator.dup();
				generator.dup();
				generator.invokeStaticMethod(ClassLiteral<Math>.Value, "floor", new Class[]
				{
					java.lang.Double.TYPE
				});
				generator.ifCmp(Type.DOUBLE_TYPE, org.objectweb.asm.commons.GeneratorAdapter.NE, returnFalse.label());
				generator.invokeStaticMethod(ClassLiteral<Double>.Value, "isInfinite", new Class[]
				{
					java.lang.Double.TYPE
				});
				generator.not();
				generator.goTo(exit);
				break;
			case net.sf.saxon.om.StandardNames.XS_DOUBLE:
				compiler.compileToPrimitive(arg, java.lang.Double.TYPE, onEmptyDble);
				generator.dup();
				generator.dup();
				generator.invokeStaticMethod(ClassLiteral<Math>.Value, "floor", new Class[]
				{
					java.lang.Double.TYPE
				});
				generator.ifCmp(Type.DOUBLE_TYPE, org.objectweb.asm.commons.GeneratorAdapter.NE, returnFalse.label());
				generator.invokeStaticMethod(ClassLiteral<Double>.Value, "isInfinite", new Class[]
				{
					java.lang.Double.TYPE
				});
				generator.not();
				generator.goTo(exit);
				break;
			case net.sf.saxon.om.StandardNames.XS_INTEGER:
				// In this branch the argument is never evaluated, so even an empty integer
				// argument gives true.
				generator.push(true);
				generator.goTo(exit);
				break;
			default:
				compiler.compileToItem(arg);
				generator.checkClass(ClassLiteral<NumericValue>.Value);
				generator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "isWholeNumber", new Class[0]);
				generator.goTo(exit);
				break;
			}
			// Only the jumps from the float and double comparisons reach this label, since every
			// branch ends by jumping to exit.
			methodInfo.placeLabel(returnFalse);
			generator.push(false);
			methodInfo.placeLabel(exit);
		}
	}
}
