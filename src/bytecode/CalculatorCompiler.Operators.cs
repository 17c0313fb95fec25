/*
 * Nested CalculatorCompiler subclasses, each emitting bytecode through the Generator for one
 * arithmetic operator on one pairing of operand types: integer, any, double, decimal or float.
 * Every compute expects the first operand value beneath the second on the operand stack and, on
 * its normal path, leaves one result value in their place. The simple cases cast and call a Saxon
 * value method directly. The rest delegate to the base-class helpers decimalArithmetic,
 * floatArithmetic, doubleArithmetic and anyAnyArithmetic, or build branches with locals and labels
 * from the compiler's current method. The classes that read the compiler field need
 * setCompilerService called before compute.
 */
using BigDecimal = java.math.BigDecimal;
using BigInteger = java.math.BigInteger;
using Class = java.lang.Class;
using SourceLocator = javax.xml.transform.SourceLocator;
using Type = org.objectweb.asm.Type;
using GeneratorAdapter = org.objectweb.asm.commons.GeneratorAdapter;
using Generator = com.weldelia.bytecode.util.Generator;
using GeneratedMethodInfo = com.weldelia.bytecode.util.GeneratedMethodInfo;
using LabelInfo = com.weldelia.bytecode.util.LabelInfo;
using ConversionResult = net.sf.saxon.type.ConversionResult;
using Converter = net.sf.saxon.type.Converter;
using Calculator = net.sf.saxon.expr.Calculator;
using BigIntegerValue = net.sf.saxon.value.BigIntegerValue;
using DecimalValue = net.sf.saxon.value.DecimalValue;
using FloatValue = net.sf.saxon.value.FloatValue;
using IntegerValue = net.sf.saxon.value.IntegerValue;
using NumericValue = net.sf.saxon.value.NumericValue;
using AtomicValue = net.sf.saxon.value.AtomicValue;

namespace com.weldelia.bytecode
{
	public abstract partial class CalculatorCompiler
	{
		public class IntegerPlusInteger : CalculatorCompiler
		{
			public IntegerPlusInteger()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				ExpressionCompiler.visitAnnotation(compiler, "IntPlusCalculator-0");
				// The stack holds [first, second]. Casting the top, swapping and casting again
				// leaves [second, first], so the call runs as second.plus(first); addition does
				// not depend on order, so no swap back is needed.
				ga.checkClass(typeof(IntegerValue));
				ga.swap();
				ga.checkClass(typeof(IntegerValue));
				ga.invokeInstanceMethod(typeof(IntegerValue), "plus", new Class[] { typeof(IntegerValue) });
			}
		}
		
		public class IntegerMinusInteger:CalculatorCompiler
		{
			public IntegerMinusInteger()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				ExpressionCompiler.visitAnnotation(compiler, "IntMinusCalculator-0");
				ga.checkClass(typeof(IntegerValue));
				ga.swap();
				ga.checkClass(typeof(IntegerValue));
				// This second swap restores [first, second], so the call is first.minus(second);
				// without it, 5 - 3 would be computed as 3 - 5 = -2.
				ga.swap();
				ga.invokeInstanceMethod(typeof(IntegerValue), "minus", new Class[] { typeof(IntegerValue) });
			}
		}
		
		public class IntegerTimesInteger:CalculatorCompiler
		{
			public IntegerTimesInteger()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				ExpressionCompiler.visitAnnotation(compiler, "IntTimesCalculator-0");
				ga.checkClass(typeof(IntegerValue));
				ga.swap();
				ga.checkClass(typeof(IntegerValue));
				// As with plus, the call runs as second.times(first), which gives the same
				// product.
				ga.invokeInstanceMethod(typeof(IntegerValue), "times", new Class[] { typeof(IntegerValue) });
			}
		}
		
		public class IntegerDivInteger:CalculatorCompiler
		{
			public IntegerDivInteger()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				ExpressionCompiler.visitAnnotation(compiler, "IntDivCalculator-0");
				ga.checkClass(typeof(IntegerValue));
				ga.swap();
				ga.checkClass(typeof(IntegerValue));
				// The swap back keeps the dividend as receiver, so 6 div 4 is not computed as 4
				// div 6.
				ga.swap();
				ga.invokeInstanceMethod(typeof(IntegerValue), "div", new Class[] { typeof(IntegerValue) });
			}
		}
		
		public class IntegerModInteger:CalculatorCompiler
		{
			public IntegerModInteger()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				ExpressionCompiler.visitAnnotation(compiler, "IntModCalculator-0");
				ga.checkClass(typeof(IntegerValue));
				ga.swap();
				ga.checkClass(typeof(IntegerValue));
				// The order is restored as for minus, since 7 mod 3 = 1 but 3 mod 7 = 3.
				ga.swap();
				ga.invokeInstanceMethod(typeof(IntegerValue), "mod", new Class[] { typeof(IntegerValue) });
			}
		}
		
		public class IntegerIdivInteger:CalculatorCompiler
		{
			public IntegerIdivInteger()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				ExpressionCompiler.visitAnnotation(compiler, "IntIdivCalculator-0");
				ga.checkClass(typeof(IntegerValue));
				ga.swap();
				ga.checkClass(typeof(IntegerValue));
				// The swap back matters as for div: 7 idiv 2 = 3, but 2 idiv 7 = 0.
				ga.swap();
				ga.invokeInstanceMethod(typeof(IntegerValue), "idiv", new Class[] { typeof(IntegerValue) });
			}
		}
		
		public class AnyPlusAny:CalculatorCompiler
		{
			public AnyPlusAny()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				ExpressionCompiler.visitAnnotation(compiler, "AnyPlusCalculator-0");
				// anyAnyArithmetic asks Calculator.getCalculator at run time for a calculator,
				// using the primitive types of both runtime values and this operation code. It
				// then calls that calculator's compute(first, second, context). The text is used
				// only in the exception thrown when no calculator is returned. The system id and
				// line number for that exception are read from the locator now and embedded as
				// constants.
				anyAnyArithmetic(compiler, ga, 0, "plus (+)", locator);
			}
		}
		
		public class AnyMinusAny:CalculatorCompiler
		{
			public AnyMinusAny()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				ExpressionCompiler.visitAnnotation(compiler, "AnyMinusCalculator-0");
				// Only the operation code and the message text differ from AnyPlusAny.
				anyAnyArithmetic(compiler, ga, 1, "minus (-)", locator);
			}
		}
		
		public class AnyTimesAny:CalculatorCompiler
		{
			public AnyTimesAny()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				ExpressionCompiler.visitAnnotation(compiler, "AnyTimesCalculator-0");
				anyAnyArithmetic(compiler, ga, 2, "multiply (*)", locator);
			}
		}
		
		public class AnyDivAny:CalculatorCompiler
		{
			public AnyDivAny()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				ExpressionCompiler.visitAnnotation(compiler, "AnyDivAnyCalculator");
				// Codes 0 to 5 run in the order of these six classes. The same helper serves all
				// of them.
				anyAnyArithmetic(compiler, ga, 3, "div", locator);
			}
		}
		
		public class AnyModAny:CalculatorCompiler
		{
			public AnyModAny()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				ExpressionCompiler.visitAnnotation(compiler, "AnyModAnyCalculator");
				anyAnyArithmetic(compiler, ga, 4, "mod", locator);
			}
		}
		
		public class AnyIdivAny:CalculatorCompiler
		{
			public AnyIdivAny()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				ExpressionCompiler.visitAnnotation(compiler, "AnyIdivAnyCalculator");
				anyAnyArithmetic(compiler, ga, 5, "idiv", locator);
			}
		}
		
		public class DoublePlusDouble:CalculatorCompiler
		{
			public DoublePlusDouble()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				ExpressionCompiler.visitAnnotation(compiler, "DoublePlusDoubleCalculator-0");
				// doubleArithmetic converts both operands with getDoubleValue and reorders the
				// two-slot doubles with dup2X1 and dup2X2, because swap only moves one-slot
				// values. It applies Generator.math with this int for the double type and wraps
				// the result in a new DoubleValue.
				doubleArithmetic(ga, 96);
			}
		}
		
		public class DoubleMinusDouble:CalculatorCompiler
		{
			public DoubleMinusDouble()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				ExpressionCompiler.visitAnnotation(compiler, "DoubleMinusDoubleCalculator-0");
				doubleArithmetic(ga, 100);
			}
		}
		
		public class DoubleTimesDouble:CalculatorCompiler
		{
			public DoubleTimesDouble()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				ExpressionCompiler.visitAnnotation(compiler, "DoubleTimesDoubleCalculator-0");
				doubleArithmetic(ga, 104);
			}
		}
		
		public class DoubleModDouble:CalculatorCompiler
		{
			public DoubleModDouble()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				ExpressionCompiler.visitAnnotation(compiler, "DoubleModDoubleCalculator-0");
				doubleArithmetic(ga, 112);
			}
		}
		
		public class DoubleDivDouble:CalculatorCompiler
		{
			public DoubleDivDouble()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				ExpressionCompiler.visitAnnotation(compiler, "DoubleDivDoubleCalculator-0");
				doubleArithmetic(ga, 108);
			}
		}
		
		public class DecimalPlusDecimal:CalculatorCompiler
		{
			public DecimalPlusDecimal()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				// decimalArithmetic calls IntegerValue.plus when both runtime values are
				// IntegerValue. Otherwise it applies BigDecimal.add to their decimal values and
				// wraps the sum in a new DecimalValue. So 2 + 3 stays an IntegerValue, while 2 +
				// 0.5 yields a DecimalValue of 2.5.
				decimalArithmetic(compiler, ga, "plus", "add");
			}
		}
		
		public class DecimalMinusDecimal:CalculatorCompiler
		{
			public DecimalMinusDecimal()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				decimalArithmetic(compiler, ga, "minus", "subtract");
			}
		}
		
		public class DecimalTimesDecimal:CalculatorCompiler
		{
			public DecimalTimesDecimal()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				decimalArithmetic(compiler, ga, "times", "multiply");
			}
		}
		
		public class DecimalDivDecimal:CalculatorCompiler
		{
			public DecimalDivDecimal()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				// The same cast-swap-cast-swap as integer minus leaves [first, second] for the
				// static Calculator.decimalDivide(first, second). There is no integer fast path
				// here.
				ga.checkClass(typeof(NumericValue));
				ga.swap();
				ga.checkClass(typeof(NumericValue));
				ga.swap();
				ga.invokeStaticMethod(typeof(Calculator), "decimalDivide", new Class[] {
					typeof(NumericValue), 
					typeof(NumericValue) });
			}
		}
		
		public class DecimalModDecimal:CalculatorCompiler
		{
			public DecimalModDecimal()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				GeneratedMethodInfo gm = compiler.getCurrentMethod();
				// The second operand is on top, so it is stored to b1 first and the first operand
				// to a1. Both locals are reloaded on every later path.
				int a1 = gm.allocateLocal(typeof(NumericValue));
				int b1 = gm.allocateLocal(typeof(NumericValue));
				ga.checkClass(typeof(NumericValue));
				ga.storeLocal(b1);
				ga.checkClass(typeof(NumericValue));
				ga.storeLocal(a1);
				LabelInfo notInstance = gm.newLabel("notInstance");
				LabelInfo endCalc = gm.newLabel("endCalc");
				LabelInfo notZero = gm.newLabel("notZero");
				// The fast path is taken only when both values are IntegerValue. Each instanceOf
				// test jumps to notInstance when false, so 7 mod 2.5 takes the decimal path.
				ga.loadLocal(a1);
				ga.instanceOf(Type.getType(typeof(IntegerValue)));
				ga.ifZCmp(GeneratorAdapter.EQ, notInstance.label());
				ga.loadLocal(b1);
				ga.instanceOf(Type.getType(typeof(IntegerValue)));
				ga.ifZCmp(GeneratorAdapter.EQ, notInstance.label());
				ga.loadLocal(a1);
				ga.checkClass(typeof(IntegerValue));
				ga.loadLocal(b1);
				ga.checkClass(typeof(IntegerValue));
				ga.invokeInstanceMethod(typeof(IntegerValue), "mod", new Class[] { typeof(IntegerValue) });
				ga.goTo(endCalc);
				
				gm.placeLabel(notInstance);
				LabelInfo tryStart = gm.newLabel("L0");
				LabelInfo tryEnd = gm.newLabel("L1");
				LabelInfo handler = gm.newLabel("L2");
				// The try range covers the whole DecimalValue construction. An ArithmeticException
				// from BigDecimal.remainder, which it throws for a zero divisor, therefore lands
				// at handler.
				ga.visitTryCatchBlock(tryStart, tryEnd, handler, "java/lang/ArithmeticException");
				gm.placeLabel(tryStart);
				ga.newInstance(Type.getType(typeof(DecimalValue)));
				ga.dup();
				ga.loadLocal(a1);
				ga.checkClass(typeof(NumericValue));
				ga.invokeInstanceMethod(typeof(NumericValue), "getDecimalValue", new Class[0]);
				ga.loadLocal(b1);
				ga.checkClass(typeof(NumericValue));
				ga.invokeInstanceMethod(typeof(NumericValue), "getDecimalValue", new Class[0]);
				// The remainder takes the sign of the dividend: 7.5 mod 2 gives 1.5, and -7.5 mod
				// 2 gives -1.5.
				ga.invokeInstanceMethod(typeof(BigDecimal), "remainder", new Class[] { typeof(BigDecimal) });
				ga.invokeConstructor(typeof(DecimalValue), new Class[] { typeof(BigDecimal) });
				gm.placeLabel(tryEnd);
				ga.goTo(endCalc);
				
				gm.placeLabel(handler);
				// At handler the caught exception sits on the stack. If b1 compares equal to 0L,
				// the FOAR0001 error is raised instead. Any other ArithmeticException jumps to
				// notZero.
				ga.loadLocal(b1);
				ga.checkClass(typeof(NumericValue));
				ga.push(0L);
				ga.invokeInstanceMethod(typeof(NumericValue), "compareTo", new Class[] { java.lang.Long.TYPE });
				ga.ifZCmp(GeneratorAdapter.NE, notZero.label());
				ExpressionCompiler.throwXPathException(compiler, "Decimal modulo zero", "FOAR0001", locator, false);
				ga.goTo(endCalc.label());
				
				gm.placeLabel(notZero);
				// This throws the caught exception that has stayed on the stack since handler,
				// unchanged.
				ga.throwException();
				
				gm.placeLabel(endCalc);
			}
		}
		
		public class DecimalIdivDecimal:CalculatorCompiler
		{
			public DecimalIdivDecimal()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				GeneratedMethodInfo gm = compiler.getCurrentMethod();
				// The operands are stored as in DecimalModDecimal: second to b1, first to a1.
				int a1 = gm.allocateLocal(typeof(NumericValue));
				int b1 = gm.allocateLocal(typeof(NumericValue));
				ga.checkClass(typeof(NumericValue));
				ga.storeLocal(b1);
				ga.checkClass(typeof(NumericValue));
				ga.storeLocal(a1);
				LabelInfo notInstance = gm.newLabel("notInstance");
				LabelInfo endCalc = gm.newLabel("endCalc");
				LabelInfo notNeg = gm.newLabel("notNeg");
				// The integer fast path calls first.idiv(second) only when both values are
				// IntegerValue.
				ga.loadLocal(a1);
				ga.instanceOf(Type.getType(typeof(IntegerValue)));
				ga.ifZCmp(GeneratorAdapter.EQ, notInstance.label());
				ga.loadLocal(b1);
				ga.instanceOf(Type.getType(typeof(IntegerValue)));
				ga.ifZCmp(GeneratorAdapter.EQ, notInstance.label());
				ga.loadLocal(a1);
				ga.checkClass(typeof(IntegerValue));
				ga.loadLocal(b1);
				ga.checkClass(typeof(IntegerValue));
				ga.invokeInstanceMethod(typeof(IntegerValue), "idiv", new Class[] { typeof(IntegerValue) });
				ga.goTo(endCalc);
				
				gm.placeLabel(notInstance);
				ga.loadLocal(a1);
				ga.checkClass(typeof(NumericValue));
				ga.invokeInstanceMethod(typeof(NumericValue), "getDecimalValue", new Class[0]);
				ga.loadLocal(b1);
				ga.checkClass(typeof(NumericValue));
				ga.invokeInstanceMethod(typeof(NumericValue), "getDecimalValue", new Class[0]);
				// The divisor's BigDecimal is duplicated so that signum consumes one copy and
				// leaves [dividend, divisor] for divideToIntegralValue.
				ga.dup();
				ga.invokeInstanceMethod(typeof(BigDecimal), "signum", new Class[0]);
				// Any non-zero signum, positive or negative, jumps to the label named notNeg. Only
				// a zero divisor reaches the FOAR0001 error.
				ga.ifZCmp(GeneratorAdapter.NE, notNeg.label());
				ExpressionCompiler.throwXPathException(compiler, "Integer division by zero", "FOAR0001", locator, true);
				ga.goTo(endCalc);
				
				gm.placeLabel(notNeg);
				// The quotient is truncated toward zero and then made an integer. For example, 7.5
				// idiv 2 gives 3 and -7.5 idiv 2 gives -3, wrapped by
				// BigIntegerValue.makeIntegerValue.
				ga.invokeInstanceMethod(typeof(BigDecimal), "divideToIntegralValue", new Class[] { typeof(BigDecimal) });
				ga.invokeInstanceMethod(typeof(BigDecimal), "toBigInteger", new Class[0]);
				ga.invokeStaticMethod(typeof(BigIntegerValue), "makeIntegerValue", new Class[] { typeof(BigInteger) });
				
				gm.placeLabel(endCalc);
			}
		}
		
		public class FloatPlusFloat:CalculatorCompiler
		{
			public FloatPlusFloat()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				// floatArithmetic converts both operands with getFloatValue and swaps so the first
				// operand's float ends beneath the second's. It applies Generator.math with this
				// int for the float type and wraps the result in a new FloatValue. Floats take one
				// slot, so plain swap is enough.
				floatArithmetic(ga, 96);
			}
		}
		
		public class FloatMinusFloat:CalculatorCompiler
		{
			public FloatMinusFloat()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				floatArithmetic(ga, 100);
			}
		}
		
		public class FloatTimesFloat:CalculatorCompiler
		{
			public FloatTimesFloat()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				floatArithmetic(ga, 104);
			}
		}
		
		public class FloatDivFloat:CalculatorCompiler
		{
			public FloatDivFloat()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				floatArithmetic(ga, 108);
			}
		}
		
		public class FloatModFloat:CalculatorCompiler
		{
			public FloatModFloat()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				floatArithmetic(ga, 112);
			}
		}
		
		public class FloatIdivFloat:CalculatorCompiler
		{
			public FloatIdivFloat()
			{
			}
			
			public override void  compute(Generator ga, SourceLocator locator)
			{
				GeneratedMethodInfo gm = compiler.getCurrentMethod();
				ExpressionCompiler.visitAnnotation(compiler, "FloatIdivFloatCalculator");
				LabelInfo notZero = gm.newLabel("notZero");
				LabelInfo notNan = gm.newLabel("notNan");
				LabelInfo end = gm.newLabel("end");
				LabelInfo bOK = gm.newLabel("bOK");
				LabelInfo aOK = gm.newLabel("aOK");
				// The operands go into locals, second first because it is on top. The checks below
				// branch several times, and later paths need the values again.
				int a1 = gm.allocateLocal(typeof(NumericValue));
				int b1 = gm.allocateLocal(typeof(NumericValue));
				ga.checkClass(typeof(NumericValue));
				ga.storeLocal(b1);
				ga.checkClass(typeof(NumericValue));
				ga.storeLocal(a1);
				// The float values are kept in c1 (first) and d1 (second) so that each test can
				// reload them without calling getFloatValue again.
				ga.loadLocal(a1);
				ga.invokeInstanceMethod(typeof(NumericValue), "getFloatValue", new Class[0]);
				int c1 = gm.allocateLocal(java.lang.Float.TYPE);
				ga.storeLocal(c1);
				ga.loadLocal(b1);
				ga.invokeInstanceMethod(typeof(NumericValue), "getFloatValue", new Class[0]);
				int d1 = gm.allocateLocal(java.lang.Float.TYPE);
				ga.storeLocal(d1);
				// The zero divisor is tested first, so NaN idiv 0 raises FOAR0001 rather than
				// FOAR0002. A divisor of -0.0 also compares equal to 0 here. A NaN divisor passes
				// this test and is caught at the divisor check below.
				ga.loadLocal(d1);
				ga.push((float) 0);
				ga.ifCmp(Type.FLOAT_TYPE, GeneratorAdapter.NE, notZero.label());
				ExpressionCompiler.throwXPathException(compiler, "Integer division by zero", "FOAR0001", locator, false);
				ga.goTo(end.label());
				
				gm.placeLabel(notZero);
				// A NaN dividend and an infinite dividend are tested separately but end in the
				// same FOAR0002 error.
				ga.loadLocal(c1);
				ga.invokeStaticMethod(typeof(java.lang.Float), "isNaN", new Class[] { java.lang.Float.TYPE });
				ga.ifFalse(notNan);
				ExpressionCompiler.throwXPathException(compiler, "First operand of idiv is NaN or infinity", "FOAR0002", locator, false);
				ga.goTo(end.label());
				
				gm.placeLabel(notNan);
				ga.loadLocal(c1);
				ga.invokeStaticMethod(typeof(java.lang.Float), "isInfinite", new Class[] { java.lang.Float.TYPE });
				ga.ifFalse(aOK);
				ExpressionCompiler.throwXPathException(compiler, "First operand of idiv is NaN or infinity", "FOAR0002", locator, false);
				ga.goTo(end.label());
				
				gm.placeLabel(aOK);
				// Only NaN is tested on the divisor, so an infinite divisor reaches the division.
				// For example, 5 idiv INF gives a quotient of 0.0.
				ga.loadLocal(d1);
				ga.invokeStaticMethod(typeof(java.lang.Float), "isNaN", new Class[] { java.lang.Float.TYPE });
				ga.ifFalse(bOK);
				ExpressionCompiler.throwXPathException(compiler, "Second operand of idiv is NaN or infinity", "FOAR0002", locator, false);
				ga.goTo(end.label());
				
				gm.placeLabel(bOK);
				// The FloatValue is created and duplicated before c1 and d1 are pushed and
				// divided, as the constructor call requires. For example, 7 idiv 2 builds
				// FloatValue 3.5 here.
				ga.newInstance(Type.getType(typeof(FloatValue)));
				ga.dup();
				ga.loadLocal(c1);
				ga.loadLocal(d1);
				ga.math(GeneratorAdapter.DIV, Type.FLOAT_TYPE);
				ga.invokeConstructor(typeof(FloatValue), new Class[] { java.lang.Float.TYPE });
				// The swap that follows shows the FLOAT_TO_INTEGER converter is on the stack above
				// the FloatValue. The swap puts the FloatValue on top, so convert runs on the
				// converter with the FloatValue as argument, and asAtomic takes the value out of
				// the ConversionResult.
				ExpressionCompiler.allocateStatic(compiler, Converter.FLOAT_TO_INTEGER);
				ga.swap();
				ga.invokeInstanceMethod(typeof(Converter.FloatToInteger), "convert", new Class[] { typeof(AtomicValue) });
				ga.invokeInstanceMethod(typeof(ConversionResult), "asAtomic", new Class[0]);
				
				gm.placeLabel(end);
				
				// The locals are released only after the end label, once code for every branch
				// that reads them has been emitted.
				gm.releaseLocal(c1);
				gm.releaseLocal(d1);
				
				gm.releaseLocal(a1);
				gm.releaseLocal(b1);
			}
		}
	}
}
