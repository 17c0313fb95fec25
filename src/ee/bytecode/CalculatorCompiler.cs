/*
 * Emits JVM bytecode that evaluates an XPath arithmetic operation on two values the generated code
 * has already pushed, first operand below second, and leaves one result value in their place. Each
 * nested subclass handles one operator for one kind of operand through compute, mostly by calling
 * a shared static helper. anyAnyArithmetic picks a Saxon Calculator at run time from the operands'
 * types. decimalArithmetic branches between IntegerValue and BigDecimal code, and floatArithmetic
 * and doubleArithmetic unbox the values, apply a JVM opcode and box the result again. The
 * CompilerService field, set through setCompilerService, supplies labels, locals, annotations and
 * error code, so it must be set before compute on every subclass that reads it.
 */
using System;
using System.Runtime.CompilerServices;

using IKVM.Attributes;

namespace com.weldelia.ee.bytecode
{
	/// <summary>
	/// Each subclass implements compute for one operator. The per-instance state is the compiler
	/// service and the two operand expressions, all set through the setters at the end of the
	/// class.
	/// </summary>
	public abstract class CalculatorCompiler : global::java.lang.Object
	{
		
		/// <summary>
		/// Contract for every subclass: on entry the first operand (a) lies below the second (b) on
		/// the operand stack, and the emitted code replaces both with a single result reference.
		/// locator is passed on to error generation or to run-time calls that take a Location. The
		/// compilers built on floatArithmetic, doubleArithmetic and decimalArithmetic, and
		/// DecimalDivDecimal, ignore it.
		/// </summary>
		public abstract void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator);
		
		/// <summary>
		/// Emits code that chooses the arithmetic at run time. The primitive type codes of both
		/// actual values, the operator code and true are passed to Calculator.getCalculator, and
		/// the Calculator it returns computes the result with the dynamic context. Callers pass
		/// operatorCode 0 for plus, 1 for minus, 2 for times, 3 for div, 4 for mod and 5 for idiv.
		/// operatorName is used only in the XPTY0004 message.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			161, 217, 135, 134, 134, 118, 150, 134,
			118, 150, 103, 135, 159, 23, 134, 108,
			108, 159, 19, 135, 134, 134, 159, 17
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void anyAnyArithmetic(global::com.weldelia.ee.bytecode.util.CompilerService compilerService, global::com.weldelia.ee.bytecode.util.Generator ga, int operatorCode, global::System.String operatorName, global::javax.xml.transform.SourceLocator locator)
		{
			// Supplies the label used to skip the type error when a calculator is found.
			global::com.weldelia.ee.bytecode.util.GeneratedMethodInfo generatedMethodInfo = compilerService.getCurrentMethod();
			// Swapping before dup2 leaves [b, a] under the copies as the stack becomes [b, a, b,
			// a]. The later swap at notNullCalc turns these back into a then b for compute.
			ga.swap();
			ga.dup2();
			// getItemType then getPrimitiveType turn the top copy of a into an int type code,
			// giving [b, a, b, typeA].
			ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.AtomicValue>.Value, "getItemType", new global::java.lang.Class[0]);
			ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.type.ItemType>.Value, "getPrimitiveType", new global::java.lang.Class[0]);
			// Brings the remaining copy of b above typeA, so after its own two calls the stack is
			// [b, a, typeA, typeB]. The lookup arguments therefore come out in operand order.
			ga.swap();
			ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.AtomicValue>.Value, "getItemType", new global::java.lang.Class[0]);
			ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.type.ItemType>.Value, "getPrimitiveType", new global::java.lang.Class[0]);
			ga.push(operatorCode);
			ga.push(true);
			// Consumes typeA, typeB, operatorCode and true and leaves the chosen Calculator, or
			// null, so the stack becomes [b, a, calc].
			ga.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator>.Value, "getCalculator", new global::java.lang.Class[]
			{
				global::java.lang.Integer.TYPE,
				global::java.lang.Integer.TYPE,
				global::java.lang.Integer.TYPE,
				global::java.lang.Boolean.TYPE
			});
			// dupX2 copies calc beneath both operands, giving [calc, b, a, calc]. The top copy is
			// then tested for null, and the lower copy later becomes the receiver of compute.
			ga.dupX2();
			global::com.weldelia.ee.bytecode.util.LabelInfo notNullCalc = generatedMethodInfo.newLabel("notNullCalc");
			// ifNonNull consumes the top copy. A null result falls through into the XPTY0004
			// error, whose message names the operator, as in "Unsuitable types for div operation".
			ga.ifNonNull(notNullCalc.label());
			compilerService.generateDynamicError("Unsuitable types for " + operatorName + " operation", "XPTY0004", locator, true);
			generatedMethodInfo.placeLabel(notNullCalc);
			// Swapping restores [calc, a, b]. The pushed context completes the three arguments, so
			// the emitted call is calc.compute(a, b, context).
			ga.swap();
			compilerService.generateGetContext();
			ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator>.Value, "compute", new global::java.lang.Class[]
			{
				global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.AtomicValue>.Value,
				global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.AtomicValue>.Value,
				global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.XPathContext>.Value
			});
		}
		
		/// <summary>
		/// Emits plus, minus or times for numeric operands. When both run-time values are
		/// IntegerValue, it calls integerMethod on the first with the second. Otherwise it converts
		/// both to BigDecimal, calls decimalMethod and wraps the result in a new BigDecimalValue.
		/// The subclasses pass the names in pairs: plus/add, minus/subtract and times/multiply.
		/// Example: 2 and 3 take the integer path and plus gives IntegerValue 5, while 2 and 1.5
		/// take the BigDecimal path and add gives a BigDecimalValue of 3.5.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			160, 245, 103, 108, 140, 108, 109, 107,
			104, 107, 135, 103, 140, 104, 140, 103,
			107, 104, 107, 122, 135, 103, 112, 102,
			103, 107, 118, 104, 107, 118, 122, 153,
			105
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void decimalArithmetic(global::com.weldelia.ee.bytecode.util.CompilerService compilerService, global::com.weldelia.ee.bytecode.util.Generator ga, global::System.String integerMethod, global::System.String decimalMethod)
		{
			// Supplies the two labels and the two operand locals used by the branches below.
			global::com.weldelia.ee.bytecode.util.GeneratedMethodInfo generatedMethodInfo = compilerService.getCurrentMethod();
			global::com.weldelia.ee.bytecode.util.LabelInfo notInteger = generatedMethodInfo.newLabel("notInteger");
			global::com.weldelia.ee.bytecode.util.LabelInfo endCalc = generatedMethodInfo.newLabel("endCalc");
			// Both operands go into fresh locals because each is consumed by an instanceof test
			// and then reloaded on whichever path runs. This also empties the stack at the branch
			// points, so both paths start from the same stack shape.
			int firstOperand = generatedMethodInfo.allocateLocal(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
			int secondOperand = generatedMethodInfo.allocateLocal(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
			// b is on top, so it is cast and stored first. Storing in the other order would
			// exchange the operands and turn a minus b into b minus a.
			ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
			ga.storeLocal(secondOperand);
			ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
			ga.storeLocal(firstOperand);
			ga.loadLocal(firstOperand);
			// Either operand failing the IntegerValue test sends both to the BigDecimal path. The
			// integer method runs only when both values are integers.
			ga.ifNotInstance(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value, notInteger);
			ga.loadLocal(secondOperand);
			ga.ifNotInstance(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value, notInteger);
			// Both values are reloaded and cast to IntegerValue, so the call is a.integerMethod(b)
			// with the operands in source order.
			ga.loadLocal(firstOperand);
			ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value);
			ga.loadLocal(secondOperand);
			ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value);
			ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value, integerMethod, new global::java.lang.Class[]
			{
				global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value
			});
			// Skips the BigDecimal code. Both paths meet at endCalc with exactly one result
			// reference on the stack.
			ga.goTo(endCalc);
			generatedMethodInfo.placeLabel(notInteger);
			// The new BigDecimalValue is created and duplicated before the operands are loaded.
			// After decimalMethod leaves its BigDecimal, the constructor consumes one copy of the
			// reference plus that value, and the other copy remains as the result.
			ga.newInstance(global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.BigDecimalValue>.Value));
			ga.dup();
			ga.loadLocal(firstOperand);
			ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
			ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value, "getDecimalValue", new global::java.lang.Class[0]);
			ga.loadLocal(secondOperand);
			ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
			ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value, "getDecimalValue", new global::java.lang.Class[0]);
			// decimalMethod is looked up on BigDecimal with one BigDecimal parameter, so it is
			// called as aDecimal.decimalMethod(bDecimal).
			ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::java.math.BigDecimal>.Value, decimalMethod, new global::java.lang.Class[]
			{
				global::ikvm.@internal.ClassLiteral<global::java.math.BigDecimal>.Value
			});
			ga.invokeConstructor(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.BigDecimalValue>.Value, new global::java.lang.Class[]
			{
				global::ikvm.@internal.ClassLiteral<global::java.math.BigDecimal>.Value
			});
			generatedMethodInfo.placeLabel(endCalc);
		}
		
		/// <summary>
		/// Shared by the float plus, minus, times, div and mod compilers. No zero test is emitted,
		/// so division or remainder by zero follows JVM float rules and gives an infinity or NaN
		/// instead of an error.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			160, 103, 107, 118, 102, 107, 118, 102,
			108, 112, 102, 102, 123
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void floatArithmetic(global::com.weldelia.ee.bytecode.util.Generator ga, int opcode)
		{
			// Converts both operands to float, applies the JVM float opcode, and wraps the result
			// in FloatValue. The opcode is the int-form base (ADD, SUB, MUL, DIV,
			// REM). Generator.math selects the float variant. Stack from [a, b]: after the
			// first conversion it is [a, fb], after the swap [fb, a], then [fb, fa], and the final
			// swap gives [fa, fb], so non-commutative operators see the operands in source order.
			ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
			ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value, "getFloatValue", new global::java.lang.Class[0]);
			ga.swap();
			ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
			ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value, "getFloatValue", new global::java.lang.Class[0]);
			ga.swap();
			ga.math(opcode, global::org.objectweb.asm.Type.FLOAT_TYPE);
			// The stack holds the float result r. new, dupX1 and swap turn it into [obj, obj, r],
			// so the constructor takes one reference and r and leaves the other reference as the
			// FloatValue result.
			ga.newInstance(global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.FloatValue>.Value));
			ga.dupX1();
			ga.swap();
			ga.invokeConstructor(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.FloatValue>.Value, new global::java.lang.Class[]
			{
				global::java.lang.Float.TYPE
			});
		}
		
		/// <summary>
		/// Double counterpart of floatArithmetic. Both operands are converted with getDoubleValue,
		/// combined by the JVM double instruction for opcode, and wrapped in a new DoubleValue. A
		/// double fills two stack slots and the JVM swap instruction cannot move it, so the
		/// reordering uses dup2X1, dup2X2, pop2 and dupX2 instead.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			80, 107, 150, 134, 134, 107, 150, 134,
			134, 140, 144, 134, 134, 134, 155
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void doubleArithmetic(global::com.weldelia.ee.bytecode.util.Generator ga, int opcode)
		{
			ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
			ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value, "getDoubleValue", new global::java.lang.Class[0]);
			// The stack is [a, db]. dup2X1 copies db under a to give [db, a, db], and pop2 drops
			// the top copy, leaving [db, a] with a ready for conversion.
			ga.dup2X1();
			ga.pop2();
			ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
			ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value, "getDoubleValue", new global::java.lang.Class[0]);
			// The stack is [db, da]. dup2X2 and pop2 move da below db, giving [da, db], so SUB,
			// DIV and REM treat the first operand as the left-hand side.
			ga.dup2X2();
			ga.pop2();
			ga.math(opcode, global::org.objectweb.asm.Type.DOUBLE_TYPE);
			ga.newInstance(global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.DoubleValue>.Value));
			// The stack is [r, obj], with r taking two slots. The first dupX2 gives [obj, r, obj]
			// and the second gives [obj, obj, r, obj]. pop then drops the top copy, leaving [obj,
			// obj, r] for the constructor, which consumes one reference and r.
			ga.dupX2();
			ga.dupX2();
			ga.pop();
			ga.invokeConstructor(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.DoubleValue>.Value, new global::java.lang.Class[]
			{
				global::java.lang.Double.TYPE
			});
		}
		
		[LineNumberTable(27)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CalculatorCompiler() : base()
		{
		}
		
		
		/// <summary>
		/// Generic division through a run-time Calculator, using operator code 3.
		/// </summary>
		public class AnyDivAny : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(670)]
			public AnyDivAny() : base()
			{
			}
			
			[LineNumberTable(new byte[] { 162, 46, 112, 117 })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				// The marker string is only handed to visitAnnotation. The arithmetic emitted
				// after it does not depend on it.
				global::com.weldelia.ee.bytecode.ExpressionCompiler.visitAnnotation(this.compiler, "AnyDivAnyCalculator");
				global::com.weldelia.ee.bytecode.CalculatorCompiler.anyAnyArithmetic(this.compiler, ga, 3, "div", locator);
			}
		}
		
		/// <summary>
		/// Generic integer division through a run-time Calculator, using operator code 5.
		/// </summary>
		public class AnyIdivAny : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			
			[LineNumberTable(659)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public AnyIdivAny() : base()
			{
			}
			
			[LineNumberTable(new byte[] { 162, 35, 112, 117 })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				global::com.weldelia.ee.bytecode.ExpressionCompiler.visitAnnotation(this.compiler, "AnyIdivAnyCalculator");
				// The name "idiv" appears only in the XPTY0004 message. The operator code alone
				// selects the calculator.
				global::com.weldelia.ee.bytecode.CalculatorCompiler.anyAnyArithmetic(this.compiler, ga, 5, "idiv", locator);
			}
		}
		
		/// <summary>
		/// Generic subtraction through a run-time Calculator, using operator code 1.
		/// </summary>
		public class AnyMinusAny : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(637)]
			public AnyMinusAny() : base()
			{
			}
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[] { 162, 13, 112, 117 })]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				global::com.weldelia.ee.bytecode.ExpressionCompiler.visitAnnotation(this.compiler, "AnyMinusCalculator-0");
				// The operator name carries its symbol into the message, as in "Unsuitable types
				// for minus (-) operation".
				global::com.weldelia.ee.bytecode.CalculatorCompiler.anyAnyArithmetic(this.compiler, ga, 1, "minus (-)", locator);
			}
		}
		
		/// <summary>
		/// Generic modulus through a run-time Calculator, using operator code 4.
		/// </summary>
		public class AnyModAny : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			
			[LineNumberTable(678)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public AnyModAny() : base()
			{
			}
			
			[LineNumberTable(new byte[] { 162, 54, 112, 117 })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				global::com.weldelia.ee.bytecode.ExpressionCompiler.visitAnnotation(this.compiler, "AnyModAnyCalculator");
				// The run-time Calculator receives a and b in source order, so the result is a mod
				// b.
				global::com.weldelia.ee.bytecode.CalculatorCompiler.anyAnyArithmetic(this.compiler, ga, 4, "mod", locator);
			}
		}
		
		/// <summary>
		/// Generic addition through a run-time Calculator, using operator code 0.
		/// </summary>
		public class AnyPlusAny : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			
			[LineNumberTable(626)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public AnyPlusAny() : base()
			{
			}
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[] { 162, 2, 112, 117 })]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				global::com.weldelia.ee.bytecode.ExpressionCompiler.visitAnnotation(this.compiler, "AnyPlusCalculator-0");
				// Produces the error text "Unsuitable types for plus (+) operation" when no
				// calculator matches.
				global::com.weldelia.ee.bytecode.CalculatorCompiler.anyAnyArithmetic(this.compiler, ga, 0, "plus (+)", locator);
			}
		}
		
		/// <summary>
		/// Generic multiplication through a run-time Calculator, using operator code 2.
		/// </summary>
		public class AnyTimesAny : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(648)]
			public AnyTimesAny() : base()
			{
			}
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[] { 162, 24, 112, 117 })]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				global::com.weldelia.ee.bytecode.ExpressionCompiler.visitAnnotation(this.compiler, "AnyTimesCalculator-0");
				// Produces the error text "Unsuitable types for multiply (*) operation" when no
				// calculator matches.
				global::com.weldelia.ee.bytecode.CalculatorCompiler.anyAnyArithmetic(this.compiler, ga, 2, "multiply (*)", locator);
			}
		}
		
		/// <summary>
		/// Decimal division has no separate integer path. Both operands go to the static
		/// Calculator.decimalDivide, whose return value is the result.
		/// </summary>
		public class DecimalDivDecimal : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(439)]
			public DecimalDivDecimal() : base()
			{
			}
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				161, 72, 107, 102, 107, 134, 127, 9
			})]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				// Casts b on top, swaps to cast a, and swaps back, so the static call receives (a,
				// b) in source order with both typed as NumericValue.
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
				ga.swap();
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
				ga.swap();
				ga.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator>.Value, "decimalDivide", new global::java.lang.Class[]
				{
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value,
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value
				});
			}
		}
		
		/// <summary>
		/// Integer division for decimal operands.
		/// </summary>
		public class DecimalIdivDecimal : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(525)]
			public DecimalIdivDecimal() : base()
			{
			}
			
			/// <summary>
			/// Two IntegerValue operands use IntegerValue.idiv. Otherwise both become BigDecimal, a
			/// zero divisor emits FOAR0001, and any other divisor gives divideToIntegralValue
			/// converted to an integer value. Example: 7.5 idiv 2 has quotient 3.75, whose integral
			/// part 3 becomes BigInteger 3 and then an integer value; -7.5 idiv 2 gives -3 the same
			/// way.
			/// </summary>
			[LineNumberTable(new byte[]
			{
				161, 159, 108, 108, 108, 107, 103, 107,
				135, 108, 109, 109, 103, 112, 113, 103,
				112, 113, 103, 107, 103, 107, 126, 136,
				103, 103, 107, 118, 103, 107, 118, 102,
				118, 114, 119, 136, 104, 126, 118, 158,
				106
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				global::com.weldelia.ee.bytecode.util.GeneratedMethodInfo generatedMethodInfo = this.compiler.getCurrentMethod();
				// The operands are kept in locals, b first because it is on top, so each branch
				// can reload them in source order.
				int firstOperand = generatedMethodInfo.allocateLocal(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
				int secondOperand = generatedMethodInfo.allocateLocal(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
				ga.storeLocal(secondOperand);
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
				ga.storeLocal(firstOperand);
				// notInstance leads to the BigDecimal path, endCalc is where all paths meet, and
				// notNeg starts the division for a divisor that passed the zero test.
				global::com.weldelia.ee.bytecode.util.LabelInfo notInstance = generatedMethodInfo.newLabel("notInstance");
				global::com.weldelia.ee.bytecode.util.LabelInfo endCalc = generatedMethodInfo.newLabel("endCalc");
				global::com.weldelia.ee.bytecode.util.LabelInfo notNeg = generatedMethodInfo.newLabel("notNeg");
				ga.loadLocal(firstOperand);
				ga.instanceOf(global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value));
				// A false instanceof result sends control to the BigDecimal
				// path.
				ga.ifZCmp(global::org.objectweb.asm.commons.GeneratorAdapter.EQ, notInstance.label());
				ga.loadLocal(secondOperand);
				ga.instanceOf(global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value));
				ga.ifZCmp(global::org.objectweb.asm.commons.GeneratorAdapter.EQ, notInstance.label());
				// Both values are known to be IntegerValue here, so the casts cannot fail and the
				// call is a.idiv(b).
				ga.loadLocal(firstOperand);
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value);
				ga.loadLocal(secondOperand);
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value);
				ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value, "idiv", new global::java.lang.Class[]
				{
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value
				});
				ga.goTo(endCalc);
				generatedMethodInfo.placeLabel(notInstance);
				// On this path at least one operand is not an IntegerValue, so both are widened to
				// BigDecimal, leaving [da, db].
				ga.loadLocal(firstOperand);
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
				ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value, "getDecimalValue", new global::java.lang.Class[0]);
				ga.loadLocal(secondOperand);
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
				ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value, "getDecimalValue", new global::java.lang.Class[0]);
				// dup keeps the divisor for the division while signum consumes the copy, so after
				// the zero test the stack is again [da, db].
				ga.dup();
				ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::java.math.BigDecimal>.Value, "signum", new global::java.lang.Class[0]);
				// With NE any non-zero divisor, positive or negative, continues to
				// the division. Only zero falls through to the FOAR0001 error.
				ga.ifZCmp(global::org.objectweb.asm.commons.GeneratorAdapter.NE, notNeg.label());
				// The zero-divisor branch emits the error code and then jumps to endCalc without
				// dividing.
				this.compiler.generateDynamicError("Integer division by zero", "FOAR0001", locator, true);
				ga.goTo(endCalc);
				generatedMethodInfo.placeLabel(notNeg);
				// divideToIntegralValue drops the fractional part of the quotient, and
				// toBigInteger turns that integral BigDecimal into the BigInteger that
				// makeIntegerValue needs.
				ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::java.math.BigDecimal>.Value, "divideToIntegralValue", new global::java.lang.Class[]
				{
					global::ikvm.@internal.ClassLiteral<global::java.math.BigDecimal>.Value
				});
				ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::java.math.BigDecimal>.Value, "toBigInteger", new global::java.lang.Class[0]);
				ga.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.BigIntegerValue>.Value, "makeIntegerValue", new global::java.lang.Class[]
				{
					global::ikvm.@internal.ClassLiteral<global::java.math.BigInteger>.Value
				});
				generatedMethodInfo.placeLabel(endCalc);
			}
		}
		
		/// <summary>
		/// Subtraction for decimal operands via decimalArithmetic.
		/// </summary>
		public class DecimalMinusDecimal : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(415)]
			public DecimalMinusDecimal() : base()
			{
			}
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[] { 161, 48, 120 })]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				// decimalArithmetic keeps a before b on both paths, so integers give a.minus(b)
				// and other decimals give aDecimal.subtract(bDecimal).
				global::com.weldelia.ee.bytecode.CalculatorCompiler.decimalArithmetic(this.compiler, ga, "minus", "subtract");
			}
		}
		
		/// <summary>
		/// Remainder for decimal operands.
		/// </summary>
		public class DecimalModDecimal : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			[LineNumberTable(457)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public DecimalModDecimal() : base()
			{
			}
			
			/// <summary>
			/// Two integers use IntegerValue.mod. Otherwise BigDecimal.remainder runs inside an
			/// emitted try block for ArithmeticException. If the divisor compares equal to zero,
			/// the handler emits FOAR0001 ("Decimal modulo zero"); any other ArithmeticException is
			/// rethrown. Example: 7.5 mod 2 gives 1.5, and -7.5 mod 2 gives -1.5 because the sign
			/// follows the dividend.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				161, 91, 108, 108, 108, 107, 103, 107,
				135, 108, 109, 109, 103, 112, 113, 103,
				112, 113, 103, 107, 103, 107, 126, 136,
				103, 109, 109, 109, 145, 104, 112, 102,
				103, 107, 118, 103, 107, 118, 126, 121,
				104, 136, 104, 103, 107, 104, 126, 114,
				119, 109, 104, 134, 106
			})]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				global::com.weldelia.ee.bytecode.util.GeneratedMethodInfo generatedMethodInfo = this.compiler.getCurrentMethod();
				int firstOperand = generatedMethodInfo.allocateLocal(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
				// As in the other decimal compilers, b is stored first because it is on top of the
				// stack.
				int secondOperand = generatedMethodInfo.allocateLocal(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
				ga.storeLocal(secondOperand);
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
				ga.storeLocal(firstOperand);
				global::com.weldelia.ee.bytecode.util.LabelInfo notInstance = generatedMethodInfo.newLabel("notInstance");
				global::com.weldelia.ee.bytecode.util.LabelInfo endCalc = generatedMethodInfo.newLabel("endCalc");
				// notZero leads to the rethrow of an ArithmeticException that did not come from a
				// zero divisor.
				global::com.weldelia.ee.bytecode.util.LabelInfo notZero = generatedMethodInfo.newLabel("notZero");
				ga.loadLocal(firstOperand);
				ga.instanceOf(global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value));
				ga.ifZCmp(global::org.objectweb.asm.commons.GeneratorAdapter.EQ, notInstance.label());
				ga.loadLocal(secondOperand);
				ga.instanceOf(global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value));
				ga.ifZCmp(global::org.objectweb.asm.commons.GeneratorAdapter.EQ, notInstance.label());
				ga.loadLocal(firstOperand);
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value);
				ga.loadLocal(secondOperand);
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value);
				// The integer path calls a.mod(b) without a location argument and jumps straight
				// to endCalc, outside the protected range.
				ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value, "mod", new global::java.lang.Class[]
				{
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value
				});
				ga.goTo(endCalc);
				generatedMethodInfo.placeLabel(notInstance);
				// The try block spans only the BigDecimal construction between L0 and L1, so
				// exceptions from the integer path are not caught here.
				global::com.weldelia.ee.bytecode.util.LabelInfo tryStart = generatedMethodInfo.newLabel("L0");
				global::com.weldelia.ee.bytecode.util.LabelInfo tryEnd = generatedMethodInfo.newLabel("L1");
				global::com.weldelia.ee.bytecode.util.LabelInfo catchHandler = generatedMethodInfo.newLabel("L2");
				// The handler is registered before any of its labels is placed. The exception type
				// is given as a JVM internal name, with slashes.
				ga.visitTryCatchBlock(tryStart, tryEnd, catchHandler, "java/lang/ArithmeticException");
				generatedMethodInfo.placeLabel(tryStart);
				// new and dup put two BigDecimalValue references under the operands, so after
				// remainder the constructor consumes one of them and the other is the result.
				ga.newInstance(global::org.objectweb.asm.Type.getType(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.BigDecimalValue>.Value));
				ga.dup();
				ga.loadLocal(firstOperand);
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
				ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value, "getDecimalValue", new global::java.lang.Class[0]);
				ga.loadLocal(secondOperand);
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
				ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value, "getDecimalValue", new global::java.lang.Class[0]);
				ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::java.math.BigDecimal>.Value, "remainder", new global::java.lang.Class[]
				{
					global::ikvm.@internal.ClassLiteral<global::java.math.BigDecimal>.Value
				});
				ga.invokeConstructor(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.BigDecimalValue>.Value, new global::java.lang.Class[]
				{
					global::ikvm.@internal.ClassLiteral<global::java.math.BigDecimal>.Value
				});
				// tryEnd is placed before the goTo, so the jump itself lies outside the protected
				// range.
				generatedMethodInfo.placeLabel(tryEnd);
				ga.goTo(endCalc);
				generatedMethodInfo.placeLabel(catchHandler);
				// On entry to a JVM handler the stack holds only the caught exception. Comparing
				// the divisor with 0L decides whether the exception came from a zero divisor.
				ga.loadLocal(secondOperand);
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
				ga.push(0L);
				ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value, "compareTo", new global::java.lang.Class[]
				{
					global::java.lang.Long.TYPE
				});
				// A non-zero comparison result jumps to notZero, and a divisor equal to zero falls
				// into the FOAR0001 error.
				ga.ifZCmp(global::org.objectweb.asm.commons.GeneratorAdapter.NE, notZero.label());
				this.compiler.generateDynamicError("Decimal modulo zero", "FOAR0001", locator, false);
				ga.goTo(endCalc.label());
				generatedMethodInfo.placeLabel(notZero);
				// The exception still on the stack is rethrown unchanged, because the divisor was
				// not zero.
				ga.throwException();
				generatedMethodInfo.placeLabel(endCalc);
			}
		}
		
		/// <summary>
		/// Addition for decimal operands via decimalArithmetic.
		/// </summary>
		public class DecimalPlusDecimal : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(402)]
			public DecimalPlusDecimal() : base()
			{
			}
			
			[LineNumberTable(new byte[] { 161, 35, 152 })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				// Example: 1.25 plus 2 takes the BigDecimal path because 1.25 is not an
				// IntegerValue, and add gives a BigDecimalValue of 3.25.
				global::com.weldelia.ee.bytecode.CalculatorCompiler.decimalArithmetic(this.compiler, ga, "plus", "add");
			}
		}
		
		/// <summary>
		/// Multiplication for decimal operands via decimalArithmetic.
		/// </summary>
		public class DecimalTimesDecimal : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			
			[LineNumberTable(427)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public DecimalTimesDecimal() : base()
			{
			}
			
			[LineNumberTable(new byte[] { 161, 60, 120 })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				// Example: 1.5 times 4 takes the BigDecimal path and multiply gives a
				// BigDecimalValue with value 6, while 3 times 4 stays on the integer path and
				// gives IntegerValue 12.
				global::com.weldelia.ee.bytecode.CalculatorCompiler.decimalArithmetic(this.compiler, ga, "times", "multiply");
			}
		}
		
		/// <summary>
		/// Double division via doubleArithmetic, with the quotient wrapped as a DoubleValue.
		/// </summary>
		public class DoubleDivDouble : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(191)]
			public DoubleDivDouble() : base()
			{
			}
			
			[LineNumberTable(new byte[] { 160, 79, 112, 106 })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				global::com.weldelia.ee.bytecode.ExpressionCompiler.visitAnnotation(this.compiler, "DoubleDivDoubleCalculator-0");
				// For doubles, division by zero yields infinity or
				// NaN, not an error.
				global::com.weldelia.ee.bytecode.CalculatorCompiler.doubleArithmetic(ga, global::org.objectweb.asm.commons.GeneratorAdapter.DIV);
			}
		}
		
		/// <summary>
		/// Double subtraction via doubleArithmetic.
		/// </summary>
		public class DoubleMinusDouble : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			
			[LineNumberTable(171)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public DoubleMinusDouble() : base()
			{
			}
			
			[LineNumberTable(new byte[] { 123, 112, 106 })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				global::com.weldelia.ee.bytecode.ExpressionCompiler.visitAnnotation(this.compiler, "DoubleMinusDoubleCalculator-0");
				// doubleArithmetic reorders the converted values to [da, db], so SUB computes a
				// minus b: 5.0 minus 2.0 gives DoubleValue 3.0.
				global::com.weldelia.ee.bytecode.CalculatorCompiler.doubleArithmetic(ga, global::org.objectweb.asm.commons.GeneratorAdapter.SUB);
			}
		}
		
		/// <summary>
		/// Double remainder via doubleArithmetic.
		/// </summary>
		public class DoubleModDouble : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			
			[LineNumberTable(201)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public DoubleModDouble() : base()
			{
			}
			
			/// <summary>
			/// Example: -7.0 mod 2.0 gives DoubleValue -1.0, and 7.0 mod -2.0 gives 1.0.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[] { 160, 89, 112, 106 })]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				global::com.weldelia.ee.bytecode.ExpressionCompiler.visitAnnotation(this.compiler, "DoubleModDoubleCalculator-0");
				// REM selects the JVM remainder, whose sign follows the dividend.
				global::com.weldelia.ee.bytecode.CalculatorCompiler.doubleArithmetic(ga, global::org.objectweb.asm.commons.GeneratorAdapter.REM);
			}
		}
		
		/// <summary>
		/// Double addition via doubleArithmetic.
		/// </summary>
		public class DoublePlusDouble : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			
			[LineNumberTable(161)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public DoublePlusDouble() : base()
			{
			}
			
			[LineNumberTable(new byte[] { 113, 112, 106 })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				global::com.weldelia.ee.bytecode.ExpressionCompiler.visitAnnotation(this.compiler, "DoublePlusDoubleCalculator-0");
				// Addition gives the same value in either operand order, so only the opcode
				// differs from the subtraction and division compilers.
				global::com.weldelia.ee.bytecode.CalculatorCompiler.doubleArithmetic(ga, global::org.objectweb.asm.commons.GeneratorAdapter.ADD);
			}
		}
		
		/// <summary>
		/// Double multiplication via doubleArithmetic.
		/// </summary>
		public class DoubleTimesDouble : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			
			[LineNumberTable(181)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public DoubleTimesDouble() : base()
			{
			}
			
			[LineNumberTable(new byte[] { 160, 69, 112, 106 })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				global::com.weldelia.ee.bytecode.ExpressionCompiler.visitAnnotation(this.compiler, "DoubleTimesDoubleCalculator-0");
				// Example: 2.5 times 4.0 gives DoubleValue 10.0, with the JVM double product
				// rounded to the nearest double.
				global::com.weldelia.ee.bytecode.CalculatorCompiler.doubleArithmetic(ga, global::org.objectweb.asm.commons.GeneratorAdapter.MUL);
			}
		}
		
		/// <summary>
		/// Float division via floatArithmetic. A zero divisor yields an infinity or NaN rather than
		/// an error.
		/// </summary>
		public class FloatDivFloat : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			[LineNumberTable(260)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public FloatDivFloat() : base()
			{
			}
			
			[LineNumberTable(new byte[] { 160, 148, 106 })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				global::com.weldelia.ee.bytecode.CalculatorCompiler.floatArithmetic(ga, global::org.objectweb.asm.commons.GeneratorAdapter.DIV);
			}
		}
		
		/// <summary>
		/// Integer division for float operands.
		/// </summary>
		public class FloatIdivFloat : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			
			[LineNumberTable(279)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public FloatIdivFloat() : base()
			{
			}
			
			/// <summary>
			/// Both values are converted to float and kept in locals, and the emitted checks run in
			/// order. A zero divisor raises FOAR0001, a NaN or infinite dividend raises FOAR0002,
			/// and a NaN divisor raises FOAR0002. Otherwise the float quotient is wrapped in a
			/// FloatValue and passed through Converter.FloatToInteger to give the result. An
			/// infinite divisor passes every check, so a finite dividend divided by it gives a zero
			/// quotient.
			/// </summary>
			[LineNumberTable(new byte[]
			{
				160, 169, 108, 112, 108, 108, 108, 109,
				109, 109, 141, 107, 104, 107, 136, 104,
				118, 109, 136, 104, 118, 109, 136, 104,
				107, 123, 119, 108, 167, 104, 126, 103,
				119, 108, 103, 104, 126, 104, 119, 108,
				136, 104, 126, 104, 119, 108, 136, 107,
				102, 104, 104, 109, 121, 112, 102, 126,
				118, 103, 104, 104, 104, 106
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				global::com.weldelia.ee.bytecode.util.GeneratedMethodInfo generatedMethodInfo = this.compiler.getCurrentMethod();
				global::com.weldelia.ee.bytecode.ExpressionCompiler.visitAnnotation(this.compiler, "FloatIdivFloatCalculator");
				global::com.weldelia.ee.bytecode.util.LabelInfo notZero = generatedMethodInfo.newLabel("notZero");
				global::com.weldelia.ee.bytecode.util.LabelInfo notNan = generatedMethodInfo.newLabel("notNan");
				global::com.weldelia.ee.bytecode.util.LabelInfo end = generatedMethodInfo.newLabel("end");
				global::com.weldelia.ee.bytecode.util.LabelInfo secondOk = generatedMethodInfo.newLabel("bOK");
				global::com.weldelia.ee.bytecode.util.LabelInfo firstOk = generatedMethodInfo.newLabel("aOK");
				// The operand locals are filled b first because b is on top. The values then stay
				// in locals because they are needed after several branches.
				int firstOperand = generatedMethodInfo.allocateLocal(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
				int secondOperand = generatedMethodInfo.allocateLocal(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
				ga.storeLocal(secondOperand);
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
				ga.storeLocal(firstOperand);
				ga.loadLocal(firstOperand);
				ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value, "getFloatValue", new global::java.lang.Class[0]);
				// The float forms are kept in their own locals so that each test below can reload
				// them. All four locals are released once end is placed.
				int firstFloat = generatedMethodInfo.allocateLocal(global::java.lang.Float.TYPE);
				ga.storeLocal(firstFloat);
				ga.loadLocal(secondOperand);
				ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value, "getFloatValue", new global::java.lang.Class[0]);
				int secondFloat = generatedMethodInfo.allocateLocal(global::java.lang.Float.TYPE);
				ga.storeLocal(secondFloat);
				ga.loadLocal(secondFloat);
				// With NE only a divisor equal to zero falls into the
				// error. A NaN divisor compares unequal and is caught by the later NaN test.
				// Negative zero compares equal to zero.
				ga.push(0f);
				ga.ifCmp(global::org.objectweb.asm.Type.getType(global::java.lang.Float.TYPE), global::org.objectweb.asm.commons.GeneratorAdapter.NE, notZero.label());
				this.compiler.generateDynamicError("Integer division by zero", "FOAR0001", locator, false);
				ga.goTo(end.label());
				generatedMethodInfo.placeLabel(notZero);
				// The dividend is tested after the zero test, NaN first and then infinity. Each
				// has its own error branch that jumps to end.
				ga.loadLocal(firstFloat);
				ga.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<global::java.lang.Float>.Value, "isNaN", new global::java.lang.Class[]
				{
					global::java.lang.Float.TYPE
				});
				ga.ifFalse(notNan);
				this.compiler.generateDynamicError("First operand of idiv is NaN or infinity", "FOAR0002", locator, false);
				ga.goTo(end.label());
				generatedMethodInfo.placeLabel(notNan);
				ga.loadLocal(firstFloat);
				ga.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<global::java.lang.Float>.Value, "isInfinite", new global::java.lang.Class[]
				{
					global::java.lang.Float.TYPE
				});
				ga.ifFalse(firstOk);
				this.compiler.generateDynamicError("First operand of idiv is NaN or infinity", "FOAR0002", locator, false);
				ga.goTo(end.label());
				generatedMethodInfo.placeLabel(firstOk);
				// The divisor is tested only for NaN, so an infinite divisor reaches the division.
				ga.loadLocal(secondFloat);
				ga.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<global::java.lang.Float>.Value, "isNaN", new global::java.lang.Class[]
				{
					global::java.lang.Float.TYPE
				});
				ga.ifFalse(secondOk);
				this.compiler.generateDynamicError("Second operand of idiv is NaN or infinity", "FOAR0002", locator, false);
				ga.goTo(end.label());
				generatedMethodInfo.placeLabel(secondOk);
				// FloatValue is built with new and dup before a / b is computed, so the
				// constructor consumes one reference and the float quotient, leaving the
				// FloatValue.
				ga.newInstance(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.FloatValue>.Value);
				ga.dup();
				ga.loadLocal(firstFloat);
				ga.loadLocal(secondFloat);
				ga.math(global::org.objectweb.asm.commons.GeneratorAdapter.DIV, global::org.objectweb.asm.Type.FLOAT_TYPE);
				ga.invokeConstructor(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.FloatValue>.Value, new global::java.lang.Class[]
				{
					global::java.lang.Float.TYPE
				});
				// allocateStatic leaves the shared FloatToInteger converter on the stack. swap
				// puts it under the FloatValue so the converter is the receiver of convert, and
				// asAtomic unwraps the ConversionResult into the atomic result.
				global::com.weldelia.ee.bytecode.ExpressionCompiler.allocateStatic(this.compiler, global::net.sf.saxon.type.Converter.FloatToInteger.INSTANCE);
				ga.swap();
				ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.type.Converter.FloatToInteger>.Value, "convert", new global::java.lang.Class[]
				{
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.AtomicValue>.Value
				});
				ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.type.ConversionResult>.Value, "asAtomic", new global::java.lang.Class[0]);
				// The normal path and every error branch meet here.
				generatedMethodInfo.placeLabel(end);
				generatedMethodInfo.releaseLocal(firstFloat);
				generatedMethodInfo.releaseLocal(secondFloat);
				generatedMethodInfo.releaseLocal(firstOperand);
				generatedMethodInfo.releaseLocal(secondOperand);
			}
		}
		
		/// <summary>
		/// Float subtraction via floatArithmetic, computing a minus b.
		/// </summary>
		public class FloatMinusFloat : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(242)]
			public FloatMinusFloat() : base()
			{
			}
			
			[LineNumberTable(new byte[] { 160, 130, 106 })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				global::com.weldelia.ee.bytecode.CalculatorCompiler.floatArithmetic(ga, global::org.objectweb.asm.commons.GeneratorAdapter.SUB);
			}
		}
		
		/// <summary>
		/// Float remainder via floatArithmetic.
		/// </summary>
		public class FloatModFloat : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(269)]
			public FloatModFloat() : base()
			{
			}
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[] { 160, 157, 106 })]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				// REM is the JVM float remainder, whose sign follows the dividend.
				global::com.weldelia.ee.bytecode.CalculatorCompiler.floatArithmetic(ga, global::org.objectweb.asm.commons.GeneratorAdapter.REM);
			}
		}
		
		/// <summary>
		/// Float addition via floatArithmetic.
		/// </summary>
		public class FloatPlusFloat : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			
			[LineNumberTable(233)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public FloatPlusFloat() : base()
			{
			}
			
			[LineNumberTable(new byte[] { 160, 121, 106 })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				global::com.weldelia.ee.bytecode.CalculatorCompiler.floatArithmetic(ga, global::org.objectweb.asm.commons.GeneratorAdapter.ADD);
			}
		}
		
		/// <summary>
		/// Float multiplication via floatArithmetic.
		/// </summary>
		public class FloatTimesFloat : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			
			[LineNumberTable(251)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public FloatTimesFloat() : base()
			{
			}
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[] { 160, 139, 106 })]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				global::com.weldelia.ee.bytecode.CalculatorCompiler.floatArithmetic(ga, global::org.objectweb.asm.commons.GeneratorAdapter.MUL);
			}
		}
		
		/// <summary>
		/// Division of two IntegerValue operands with the location passed to the run-time call.
		/// </summary>
		public class IntegerDivInteger : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(85)]
			public IntegerDivInteger() : base()
			{
			}
			
			/// <summary>
			/// Casts both operands to IntegerValue in place, keeping a below b, then pushes the
			/// locator so the emitted call is a.div(b, locator).
			/// </summary>
			[LineNumberTable(new byte[] { 37, 112, 107, 102, 107, 102, 108, 127, 9 })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				global::com.weldelia.ee.bytecode.ExpressionCompiler.visitAnnotation(this.compiler, "IntDivCalculator-0");
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value);
				ga.swap();
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value);
				ga.swap();
				// allocateStatic pushes the locator, which serves as the Location argument that
				// div's descriptor requires.
				global::com.weldelia.ee.bytecode.ExpressionCompiler.allocateStatic(this.compiler, locator);
				ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value, "div", new global::java.lang.Class[]
				{
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value,
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.parser.Location>.Value
				});
			}
		}
		
		/// <summary>
		/// Integer division of two IntegerValue operands.
		/// </summary>
		public class IntegerIdivInteger : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			[LineNumberTable(109)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public IntegerIdivInteger() : base()
			{
			}
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[] { 61, 112, 107, 102, 107, 102, 108, 127, 9 })]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				global::com.weldelia.ee.bytecode.ExpressionCompiler.visitAnnotation(this.compiler, "IntIdivCalculator-0");
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value);
				ga.swap();
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value);
				ga.swap();
				// The locator pushed here becomes the second argument, so the call is a.idiv(b,
				// locator).
				global::com.weldelia.ee.bytecode.ExpressionCompiler.allocateStatic(this.compiler, locator);
				ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value, "idiv", new global::java.lang.Class[]
				{
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value,
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.parser.Location>.Value
				});
			}
		}
		
		/// <summary>
		/// Subtraction of two IntegerValue operands.
		/// </summary>
		public class IntegerMinusInteger : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			
			[LineNumberTable(64)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public IntegerMinusInteger() : base()
			{
			}
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[] { 16, 112, 107, 102, 107, 102, 127, 1 })]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				global::com.weldelia.ee.bytecode.ExpressionCompiler.visitAnnotation(this.compiler, "IntMinusCalculator-0");
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value);
				ga.swap();
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value);
				// The second swap restores [a, b], so the result is a minus b. Without it the call
				// would compute b minus a.
				ga.swap();
				ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value, "minus", new global::java.lang.Class[]
				{
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value
				});
			}
		}
		
		/// <summary>
		/// Modulus of two IntegerValue operands.
		/// </summary>
		public class IntegerModInteger : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			
			[LineNumberTable(97)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public IntegerModInteger() : base()
			{
			}
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[] { 49, 112, 107, 102, 107, 102, 108, 127, 9 })]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				global::com.weldelia.ee.bytecode.ExpressionCompiler.visitAnnotation(this.compiler, "IntModCalculator-0");
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value);
				ga.swap();
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value);
				ga.swap();
				// As with div and idiv, the pushed locator becomes the Location argument of
				// a.mod(b, locator).
				global::com.weldelia.ee.bytecode.ExpressionCompiler.allocateStatic(this.compiler, locator);
				ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value, "mod", new global::java.lang.Class[]
				{
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value,
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.parser.Location>.Value
				});
			}
		}
		
		/// <summary>
		/// Addition of two IntegerValue operands.
		/// </summary>
		public class IntegerPlusInteger : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(53)]
			public IntegerPlusInteger() : base()
			{
			}
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[] { 5, 112, 107, 102, 107, 127, 1 })]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				global::com.weldelia.ee.bytecode.ExpressionCompiler.visitAnnotation(this.compiler, "IntPlusCalculator-0");
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value);
				ga.swap();
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value);
				// There is no second swap, so the stack stays [b, a] and the call is b.plus(a).
				// This equals a plus b because addition is commutative.
				ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value, "plus", new global::java.lang.Class[]
				{
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value
				});
			}
		}
		
		/// <summary>
		/// Multiplication of two IntegerValue operands.
		/// </summary>
		public class IntegerTimesInteger : global::com.weldelia.ee.bytecode.CalculatorCompiler
		{
			[LineNumberTable(75)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public IntegerTimesInteger() : base()
			{
			}
			
			[LineNumberTable(new byte[] { 27, 112, 107, 102, 107, 127, 1 })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void compute(global::com.weldelia.ee.bytecode.util.Generator ga, global::javax.xml.transform.SourceLocator locator)
			{
				global::com.weldelia.ee.bytecode.ExpressionCompiler.visitAnnotation(this.compiler, "IntTimesCalculator-0");
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value);
				ga.swap();
				ga.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value);
				// As in addition, the operands stay as [b, a] and the call is b.times(a), which
				// gives the same product as a times b.
				ga.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value, "times", new global::java.lang.Class[]
				{
					global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.IntegerValue>.Value
				});
			}
		}
		
		
		/// <summary>
		/// Must be called before compute on every compiler except DecimalDivDecimal and the five
		/// built on floatArithmetic, since all the others read compiler while emitting code.
		/// </summary>
		public virtual void setCompilerService(global::com.weldelia.ee.bytecode.util.CompilerService compiler)
		{
			this.compiler = compiler;
		}
		

		public virtual void setExpressions(global::net.sf.saxon.expr.Expression oper0, global::net.sf.saxon.expr.Expression oper1)
		{
			this.oper0 = oper0;
			this.oper1 = oper1;
		}

		
		/// <summary>
		/// Supplies the current generated method (labels and locals), dynamic-error code, context
		/// loading and static allocation to the emitting code. It is set by setCompilerService.
		/// </summary>
		internal global::com.weldelia.ee.bytecode.util.CompilerService compiler;
		
		internal global::net.sf.saxon.expr.Expression oper0;
		
		internal global::net.sf.saxon.expr.Expression oper1;
	}
}
