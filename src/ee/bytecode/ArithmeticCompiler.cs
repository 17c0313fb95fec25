/*
 * Compiles an XPath arithmetic expression into JVM bytecode, producing either an AtomicValue item
 * (null standing for an empty result) or a primitive double, float, long or int, or a string form
 * of the result. compileToItem evaluates both operands as items and short-circuits to null when an
 * operand that may be empty turns out to be empty. It then passes the two values to a
 * CalculatorCompiler found in compilerMap by the Calculator's runtime class, or, when no entry
 * exists, emits a call to Calculator.compute. compileToPrimitive chooses a branch by the required
 * class, loads each operand as a primitive where its static type allows or else unboxes a
 * NumericValue, and then emits one arithmetic instruction. compilerMap is shared static state
 * filled once by the static constructor.
 */
namespace com.weldelia.ee.bytecode
{
	using ConcurrentHashMap = java.util.concurrent.ConcurrentHashMap;
	using Map = java.util.Map;
	using Class = java.lang.Class;
	using CharSequence = java.lang.CharSequence;
	using ReflectiveOperationException = java.lang.ReflectiveOperationException;
	using InstantiationException = java.lang.InstantiationException;
	using IllegalAccessException = java.lang.IllegalAccessException;
	using Type = org.objectweb.asm.Type;
	using ikvm.@internal;
	using Calculator = net.sf.saxon.expr.Calculator;
	using ArithmeticExpression = net.sf.saxon.expr.ArithmeticExpression;
	using Expression = net.sf.saxon.expr.Expression;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using Token = net.sf.saxon.expr.parser.Token;
	using TypeHierarchy = net.sf.saxon.type.TypeHierarchy;
	using ItemType = net.sf.saxon.type.ItemType;
	using BuiltInAtomicType = net.sf.saxon.type.BuiltInAtomicType;
	using AtomicValue = net.sf.saxon.value.AtomicValue;
	using NumericValue = net.sf.saxon.value.NumericValue;
	using DoubleValue = net.sf.saxon.value.DoubleValue;
	using Cardinality = net.sf.saxon.value.Cardinality;
	using CannotCompileException = com.weldelia.ee.bytecode.util.CannotCompileException;
	using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
	using GeneratedMethodInfo = com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
	using Generator = com.weldelia.ee.bytecode.util.Generator;
	using LabelInfo = com.weldelia.ee.bytecode.util.LabelInfo;
	using OnEmpty = com.weldelia.ee.bytecode.util.OnEmpty;

	public class ArithmeticCompiler : ToItemCompiler
	{

		// Generic arithmetic opcodes, adapted to the operand type by Generator.math
		private const int ADD = 96;
		private const int SUB = 100;
		private const int MUL = 104;
		private const int DIV = 108;
		private const int REM = 112;

		/// <summary>
		/// Map between Calculator implementation class and the class of the
		/// CalculatorCompiler that compiles it.
		/// </summary>
		public static Map compilerMap = new ConcurrentHashMap(60);

		/// <summary>
		/// Generate the instruction to evaluate the double operator
		/// </summary>
		/// <param name="expression"> The expression used for getting the operator </param>
		/// <param name="generator"> The generator used for generating the required instruction </param>
		/// <exception cref="CannotCompileException"> if the operator is not supported </exception>
		private void generateDoubleOperator(ArithmeticExpression expression, Generator generator)
		{

			// Expects two doubles on the operand stack and replaces them with one. MOD maps to the
			// JVM remainder, whose result takes the sign of the dividend, so -7 mod 2 gives -1.0.
			// Any operator other than these six aborts this compilation path.
			switch (expression.getOperator())
			{
				case Token.PLUS:
					generator.math(ADD, Type.DOUBLE_TYPE);
					break;
				case Token.MINUS:
					generator.math(SUB, Type.DOUBLE_TYPE);
					break;
				case Token.MULT:
					generator.math(MUL, Type.DOUBLE_TYPE);
					break;
				case Token.DIV:
					generator.math(DIV, Type.DOUBLE_TYPE);
					break;
				case Token.MOD:
					generator.math(REM, Type.DOUBLE_TYPE);
					break;
				case Token.IDIV:
					generator.math(DIV, Type.DOUBLE_TYPE);
					break;
				default:
					throw new CannotCompileException();
			}
		}

		/// <summary>
		/// Add a calculator/compiler mapping </summary>
		/// <param name="calcclass"> Calculator class </param>
		/// <param name="compilerclass"> Compiler class </param>
		private static void def(Class calcclass, Class compilerclass)
		{
			// Keys are exact runtime classes, so a second put for the same calculator class
			// replaces the compiler registered earlier.
			compilerMap.put(calcclass, compilerclass);
		}

		/// <summary>
		/// Get calculator compiler class for particular calculator
		/// </summary>
		public static Class map(Calculator calc)
		{
			// Lookup uses calc.getClass(), so a subclass of a registered calculator finds no
			// entry. The result is null when nothing is registered, and compileToItem takes that
			// as the signal to emit the generic compute call.
			return (Class) compilerMap.get(calc.getClass());
		}


		/// <exception cref="CannotCompileException"> if the expression cannot be compiled </exception>
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo target = compiler.getCurrentMethod();

			ArithmeticExpression ae = (ArithmeticExpression) expression;

			ExpressionCompiler.visitAnnotation(compiler, "ArithmeticCompiler");

			// Both empty-operand short-circuits and the normal path meet at this label, each
			// leaving exactly one reference on the stack: the result item or null.
			LabelInfo exitLabel = target.newLabel("endArith");

			compiler.compileToItem(ae.getLhsExpression());
			generator.checkClass(ClassLiteral<AtomicValue>.Value);

			ExpressionCompiler.visitAnnotation(compiler, "ArithmeticCompiler-doneArg-0");

			// if arg0 is optional, check for empty, if empty, return ()
			if (Cardinality.allowsZero(ae.getLhsExpression().getCardinality()))
			{
				LabelInfo notNull0 = target.newLabel("notNull0");

				// can now assume arg0 is on top of stack
				generator.dup();
				// Before the test the stack holds lhs, lhs, and ifNonNull consumes the copy. On
				// the null path the remaining null is popped and a fresh null pushed, so the exit
				// label sees a single reference meaning the empty result.
				generator.ifNonNull(notNull0.label());

				// yes, it's null
				generator.pop();
				generator.push((string) null);
				generator.goTo(exitLabel);
				// got it
				target.placeLabel(notNull0);
			}

			// The right operand is compiled only after the left operand's empty test, so an empty
			// left operand jumps past its evaluation entirely.
			compiler.compileToItem(ae.getRhsExpression());
			generator.checkClass(ClassLiteral<AtomicValue>.Value);

			ExpressionCompiler.visitAnnotation(compiler, "ArithmeticCompiler-doneArg-1");

			// An operand whose static cardinality excludes zero gets no runtime null test at all;
			// the same rule applies to the left operand above.
			if (Cardinality.allowsZero(ae.getRhsExpression().getCardinality()))
			{
				LabelInfo notNull1 = target.newLabel("notNull1");
				// can now assume arg1 is on top of stack
				generator.dup();
				generator.ifNonNull(notNull1.label());

				// yes it's null
				generator.pop2(); // arg1 and arg0
				// Here the stack holds lhs, null. pop2 discards both single-slot references, and
				// one null is pushed so the exit label again sees one reference.
				generator.pushNull();
				generator.goTo(exitLabel);
				// got it
				target.placeLabel(notNull1);
			}
			ExpressionCompiler.visitLineNumber(compiler, generator, expression);

			Calculator calc = ae.getCalculator();
			// A registered CalculatorCompiler class supplies inline code for this calculator, and
			// a new instance of it is created for each compiled expression.
			Class calculator = map(calc);
			if (calculator != null)
			{
				CalculatorCompiler cc;
				try
				{
					// Class.newInstance needs an accessible no-argument constructor. Failures of
					// that kind become a CannotCompileException carrying the expression and the
					// reflection message.
					cc = (CalculatorCompiler) calculator.newInstance();
				}
				catch (ReflectiveOperationException e) when (e is InstantiationException ||
				                                             e is IllegalAccessException)
				{
					var ex = e;
					throw new CannotCompileException(expression, ex.getMessage());
				}
				// The service and both operand expressions are supplied before compute, which
				// generates its code while the two operand items are already on the stack.
				cc.setCompilerService(compiler);
				cc.setExpressions(ae.getLhsExpression(), ae.getRhsExpression());
				cc.compute(generator, expression.getLocation());
			}
			else
			{
				// no special fast path compiler; treat it as an ordinary function call
				ExpressionCompiler.allocateStatic(compiler, calc);
				// After allocateStatic the stack is lhs, rhs, calc. dupX2 gives calc, lhs, rhs,
				// calc, and pop leaves calc, lhs, rhs. Pushing the context then matches the
				// receiver and three arguments of compute(AtomicValue, AtomicValue, XPathContext).
				generator.dupX2();
				generator.pop();
				compiler.generateGetContext();
				generator.invokeInstanceMethod(ClassLiteral<Calculator>.Value, "compute", ClassLiteral<AtomicValue>.Value, ClassLiteral<AtomicValue>.Value, ClassLiteral<XPathContext>.Value);
			}
			target.placeLabel(exitLabel);
		}


		/// <exception cref="CannotCompileException"> if the expression cannot be compiled </exception>
		public override void compileToPrimitive(CompilerService compiler, Expression expression, Class requiredClass, OnEmpty onEmpty)
		{
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo target = compiler.getCurrentMethod();

			// The type hierarchy decides for each operand whether its static item type allows it
			// to be compiled straight to the primitive, or whether it must be loaded as an item
			// and unboxed.
			TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			ArithmeticExpression ae = (ArithmeticExpression)expression;

			ExpressionCompiler.visitAnnotation(compiler, "ArithmeticCompiler");
			ItemType typeLhs = ae.getLhsExpression().getItemType();
			ItemType typeRhs = ae.getRhsExpression().getItemType();

			// String results always use double arithmetic, whatever the operand types. For
			// example, 1 + 2 is computed as 3.0 and then formatted by DoubleValue.doubleToString.
			if (requiredClass == ClassLiteral<string>.Value || requiredClass == ClassLiteral<CharSequence>.Value)
			{
				compiler.compileToItem(ae.getLhsExpression());
				generator.checkClass(ClassLiteral<NumericValue>.Value);
				generator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "getDoubleValue");
				compiler.compileToItem(ae.getRhsExpression());
				generator.checkClass(ClassLiteral<NumericValue>.Value);
				generator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "getDoubleValue");
				generateDoubleOperator((ArithmeticExpression) expression, generator);
				// doubleToString yields a CharSequence. A String target then calls toString on it,
				// while a CharSequence target takes it as it is.
				generator.invokeStaticMethod(ClassLiteral<DoubleValue>.Value, "doubleToString", java.lang.Double.TYPE);
				if (requiredClass == ClassLiteral<string>.Value)
				{
					generator.invokeInstanceMethod(ClassLiteral<CharSequence>.Value, "toString");
				}
			}
			else if (requiredClass == java.lang.Double.TYPE)
			{
				// An operand statically typed as xs:double or a subtype compiles straight to a
				// primitive double under the caller's onEmpty policy. Any other operand is loaded
				// as a NumericValue item and converted with getDoubleValue, so an integer 5
				// becomes 5.0.
				if (th.isSubType(typeLhs, BuiltInAtomicType.DOUBLE))
				{
					compiler.compileToPrimitive(ae.getLhsExpression(), java.lang.Double.TYPE, onEmpty);
				}
				else
				{
					compiler.compileToItem(ae.getLhsExpression());
					generator.checkClass(ClassLiteral<NumericValue>.Value);
					generator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "getDoubleValue");
				}
				// While the right operand is compiled, the left double sits on the operand stack.
				// Under UnwindAndJump its type is pushed on the unwind stack for exactly that span
				// and popped after the operator, keeping pushes and pops balanced.
				if (onEmpty is OnEmpty.UnwindAndJump)
				{
					((OnEmpty.UnwindAndJump)onEmpty).getUnwindStack().push(java.lang.Double.TYPE);
				}
				if (th.isSubType(typeRhs, BuiltInAtomicType.DOUBLE))
				{
					compiler.compileToPrimitive(ae.getRhsExpression(), java.lang.Double.TYPE, onEmpty);
				}
				else
				{
					compiler.compileToItem(ae.getRhsExpression());
					generator.checkClass(ClassLiteral<NumericValue>.Value);
					generator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "getDoubleValue");
				}
				generateDoubleOperator((ArithmeticExpression) expression, generator);
				if (onEmpty is OnEmpty.UnwindAndJump)
				{
					((OnEmpty.UnwindAndJump)onEmpty).getUnwindStack().pop();
				}
			}
			else if (requiredClass == java.lang.Float.TYPE)
			{
				// The float branch follows the same pattern. xs:float operands load directly, and
				// other numerics go through getFloatValue, so a double operand is narrowed to
				// float before the operation.
				if (th.isSubType(typeLhs, BuiltInAtomicType.FLOAT))
				{
					compiler.compileToPrimitive(ae.getLhsExpression(), java.lang.Float.TYPE, onEmpty);
				}
				else
				{
					compiler.compileToItem(ae.getLhsExpression());
					generator.checkClass(ClassLiteral<NumericValue>.Value);
					generator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "getFloatValue");
				}
				if (!(onEmpty is OnEmpty.ReturnNull))
				{
					((OnEmpty.UnwindAndJump)onEmpty).getUnwindStack().push(java.lang.Float.TYPE);
				}
				if (th.isSubType(typeRhs, BuiltInAtomicType.FLOAT))
				{
					compiler.compileToPrimitive(ae.getRhsExpression(), java.lang.Float.TYPE, onEmpty);
				}
				else
				{
					compiler.compileToItem(ae.getRhsExpression());
					generator.checkClass(ClassLiteral<NumericValue>.Value);
					generator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "getFloatValue");
				}
				// This switch repeats the operator mapping of generateDoubleOperator using
				// FLOAT_TYPE, and IDIV again emits plain division.
				switch (((ArithmeticExpression)expression).getOperator())
				{
					case Token.PLUS:
						generator.math(ADD, Type.FLOAT_TYPE);
						break;
					case Token.MINUS:
						generator.math(SUB, Type.FLOAT_TYPE);
						break;
					case Token.MULT:
						generator.math(MUL, Type.FLOAT_TYPE);
						break;
					case Token.DIV:
						generator.math(DIV, Type.FLOAT_TYPE);
						break;
					case Token.MOD:
						generator.math(REM, Type.FLOAT_TYPE);
						break;
					case Token.IDIV:
						generator.math(DIV, Type.FLOAT_TYPE);
						break;
					default:
						throw new CannotCompileException();
				}
				if (!(onEmpty is OnEmpty.ReturnNull))
				{
					((OnEmpty.UnwindAndJump)onEmpty).getUnwindStack().pop();
				}
			}
			else if (requiredClass == java.lang.Long.TYPE || requiredClass == java.lang.Integer.TYPE)
			{
				// Long and int targets both compute in long. Operands typed as xs:integer compile
				// to primitive long, and all others are converted with longValue().
				if (th.isSubType(typeLhs, BuiltInAtomicType.INTEGER))
				{
					compiler.compileToPrimitive(ae.getLhsExpression(), java.lang.Long.TYPE, onEmpty);
				}
				else
				{
					compiler.compileToItem(ae.getLhsExpression());
					generator.checkClass(ClassLiteral<NumericValue>.Value);
					generator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "longValue");
				}
				if (onEmpty is OnEmpty.UnwindAndJump)
				{
					((OnEmpty.UnwindAndJump)onEmpty).getUnwindStack().push(java.lang.Long.TYPE);
				}
				if (th.isSubType(typeRhs, BuiltInAtomicType.INTEGER))
				{
					compiler.compileToPrimitive(ae.getRhsExpression(), java.lang.Long.TYPE, onEmpty);
				}
				else
				{
					compiler.compileToItem(ae.getRhsExpression());
					generator.checkClass(ClassLiteral<NumericValue>.Value);
					generator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "longValue");
				}
				// Long division and remainder truncate toward zero, so -7 idiv 2 yields -3 and -7
				// mod 2 yields -1. A zero divisor makes the JVM throw ArithmeticException at run
				// time.
				switch (((ArithmeticExpression)expression).getOperator())
				{
					case Token.PLUS:
						generator.math(ADD, Type.LONG_TYPE);
						break;
					case Token.MINUS:
						generator.math(SUB, Type.LONG_TYPE);
						break;
					case Token.MULT:
						generator.math(MUL, Type.LONG_TYPE);
						break;
					case Token.DIV:
						generator.math(DIV, Type.LONG_TYPE);
						break;
					case Token.MOD:
						generator.math(REM, Type.LONG_TYPE);
						break;
					case Token.IDIV:
						generator.math(DIV, Type.LONG_TYPE);
						break;
					default:
						throw new CannotCompileException();
				}
				if (onEmpty is OnEmpty.UnwindAndJump)
				{
					((OnEmpty.UnwindAndJump)onEmpty).getUnwindStack().pop();
				}
				// For an int target the long result is narrowed afterwards, keeping only the low
				// 32 bits, so 4294967301 becomes 5.
				if (requiredClass == java.lang.Integer.TYPE)
				{
					generator.cast(Type.LONG_TYPE, Type.INT_TYPE);
				}
			}
			else
			{
				// Any other required class, such as boolean or an object type, is refused here.
				throw new CannotCompileException();
			}
		}

		static ArithmeticCompiler()
		{
			// Registration runs once, under a lock on the class object, during static
			// initialization of this class; each def pairs a Calculator implementation with the
			// compiler that generates its code.
			lock (ClassLiteral<ArithmeticCompiler>.Value)
			{
				def(ClassLiteral<Calculator.IntegerPlusInteger>.Value, ClassLiteral<CalculatorCompiler.IntegerPlusInteger>.Value);
				def(ClassLiteral<Calculator.IntegerMinusInteger>.Value, ClassLiteral<CalculatorCompiler.IntegerMinusInteger>.Value);
				def(ClassLiteral<Calculator.IntegerTimesInteger>.Value, ClassLiteral<CalculatorCompiler.IntegerTimesInteger>.Value);
				def(ClassLiteral<Calculator.IntegerDivInteger>.Value, ClassLiteral<CalculatorCompiler.IntegerDivInteger>.Value);
				def(ClassLiteral<Calculator.IntegerModInteger>.Value, ClassLiteral<CalculatorCompiler.IntegerModInteger>.Value);
				def(ClassLiteral<Calculator.IntegerIdivInteger>.Value, ClassLiteral<CalculatorCompiler.IntegerIdivInteger>.Value);

				def(ClassLiteral<Calculator.AnyPlusAny>.Value, ClassLiteral<CalculatorCompiler.AnyPlusAny>.Value);
				def(ClassLiteral<Calculator.AnyMinusAny>.Value, ClassLiteral<CalculatorCompiler.AnyMinusAny>.Value);
				def(ClassLiteral<Calculator.AnyTimesAny>.Value, ClassLiteral<CalculatorCompiler.AnyTimesAny>.Value);
				def(ClassLiteral<Calculator.AnyDivAny>.Value, ClassLiteral<CalculatorCompiler.AnyDivAny>.Value);
				def(ClassLiteral<Calculator.AnyModAny>.Value, ClassLiteral<CalculatorCompiler.AnyModAny>.Value);
				def(ClassLiteral<Calculator.AnyIdivAny>.Value, ClassLiteral<CalculatorCompiler.AnyIdivAny>.Value);

				// The double group registers no Idiv pair, so unless one is added to the public
				// map elsewhere, a double integer-division calculator takes the generic compute
				// call in compileToItem.
				def(ClassLiteral<Calculator.DoublePlusDouble>.Value, ClassLiteral<CalculatorCompiler.DoublePlusDouble>.Value);
				def(ClassLiteral<Calculator.DoubleMinusDouble>.Value, ClassLiteral<CalculatorCompiler.DoubleMinusDouble>.Value);
				def(ClassLiteral<Calculator.DoubleTimesDouble>.Value, ClassLiteral<CalculatorCompiler.DoubleTimesDouble>.Value);
				def(ClassLiteral<Calculator.DoubleModDouble>.Value, ClassLiteral<CalculatorCompiler.DoubleModDouble>.Value);
				def(ClassLiteral<Calculator.DoubleDivDouble>.Value, ClassLiteral<CalculatorCompiler.DoubleDivDouble>.Value);


				def(ClassLiteral<Calculator.DecimalPlusDecimal>.Value, ClassLiteral<CalculatorCompiler.DecimalPlusDecimal>.Value);
				def(ClassLiteral<Calculator.DecimalMinusDecimal>.Value, ClassLiteral<CalculatorCompiler.DecimalMinusDecimal>.Value);
				def(ClassLiteral<Calculator.DecimalTimesDecimal>.Value, ClassLiteral<CalculatorCompiler.DecimalTimesDecimal>.Value);
				def(ClassLiteral<Calculator.DecimalDivDecimal>.Value, ClassLiteral<CalculatorCompiler.DecimalDivDecimal>.Value);
				def(ClassLiteral<Calculator.DecimalModDecimal>.Value, ClassLiteral<CalculatorCompiler.DecimalModDecimal>.Value);
				def(ClassLiteral<Calculator.DecimalIdivDecimal>.Value, ClassLiteral<CalculatorCompiler.DecimalIdivDecimal>.Value);

				def(ClassLiteral<Calculator.FloatPlusFloat>.Value, ClassLiteral<CalculatorCompiler.FloatPlusFloat>.Value);
				def(ClassLiteral<Calculator.FloatMinusFloat>.Value, ClassLiteral<CalculatorCompiler.FloatMinusFloat>.Value);
				def(ClassLiteral<Calculator.FloatTimesFloat>.Value, ClassLiteral<CalculatorCompiler.FloatTimesFloat>.Value);
				def(ClassLiteral<Calculator.FloatDivFloat>.Value, ClassLiteral<CalculatorCompiler.FloatDivFloat>.Value);
				def(ClassLiteral<Calculator.FloatModFloat>.Value, ClassLiteral<CalculatorCompiler.FloatModFloat>.Value);
				def(ClassLiteral<Calculator.FloatIdivFloat>.Value, ClassLiteral<CalculatorCompiler.FloatIdivFloat>.Value);
			}
		}
	}
}
