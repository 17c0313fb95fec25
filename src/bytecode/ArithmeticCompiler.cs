/*
 * Compiles an arithmetic expression into generated code along two paths: one that leaves a boxed
 * atomic item on the operand stack, and one that leaves a primitive (double, float, long, int) or
 * a string. Both read the two operands from the expression and emit code for each in turn. For the
 * item path, a static map from each calculator class to a specialised calculator-compiler class
 * decides between inlined code from that compiler and a generic runtime call to the calculator's
 * compute method. The map is filled once in the static constructor and only read afterwards. The
 * primitive path emits one arithmetic instruction for the operator, after converting each operand
 * to the target primitive type.
 */
using System;

// Class: com.weldelia.bytecode.ArithmeticCompiler


namespace com.weldelia.bytecode
{
	/// <summary>
	/// Expression compiler for binary arithmetic. It relies on the current generator and current
	/// method held by the CompilerService passed to each call, so it keeps no per-call state of its
	/// own.
	/// </summary>
	public class ArithmeticCompiler : ToItemCompiler
	{
		/// <summary>
		/// Maps the exact runtime class of a Calculator to the CalculatorCompiler class that emits
		/// specialised code for it. It is filled by the static constructor through def. A
		/// calculator whose class is missing here is handled by a generic runtime call instead.
		/// </summary>
		[global::IKVM.Attributes.SignatureAttribute("Ljava/util/Map<Ljava/lang/Class<+Lnet/sf/saxon/expr/Calculator;>;Ljava/lang/Class<+Lcom/weldelia/bytecode/CalculatorCompiler;>;>;")]
		public static global::java.util.Map CalculatorCompilers;
		/// <summary>
		/// Caller token passed to Class.newInstance. It is created on first use by GetCallerId.
		/// </summary>
		[global::System.Runtime.CompilerServices.SpecialName]
		private static global::ikvm.@internal.CallerID callerId;
		/// <summary>
		/// Looks up the compiler class by the calculator's exact class, not its supertypes, so a
		/// subclass of a registered calculator gets null unless it is registered itself. A null
		/// result sends compileToItem to its generic fallback.
		/// </summary>
		[global::IKVM.Attributes.ThrowsAttribute(new string[]{"com.weldelia.bytecode.util.CannotCompileException"})]
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTableAttribute((ushort)305)]
		[global::IKVM.Attributes.SignatureAttribute("(Lnet/sf/saxon/expr/Calculator;)Ljava/lang/Class<+Lcom/weldelia/bytecode/CalculatorCompiler;>;")]
		public static global::java.lang.Class GetCompilerClass(global::net.sf.saxon.expr.Calculator calc)
		{
			return (global::java.lang.Class)global::com.weldelia.bytecode.ArithmeticCompiler.CalculatorCompilers.get((object)global::java.lang.Object.instancehelper_getClass((object)calc));
		}
		/// <summary>
		/// Adds one calculator-to-compiler pairing. A second call with the same calculator class
		/// replaces the earlier compiler class.
		/// </summary>
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTableAttribute(new byte[]{160, 235, 109})]
		[global::IKVM.Attributes.SignatureAttribute("(Ljava/lang/Class<+Lnet/sf/saxon/expr/Calculator;>;Ljava/lang/Class<+Lcom/weldelia/bytecode/C" +
	"alculatorCompiler;>;)V")]
		private static void def(global::java.lang.Class a, global::java.lang.Class b)
		{
			global::com.weldelia.bytecode.ArithmeticCompiler.CalculatorCompilers.put((object)a, (object)b);
		}
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTableAttribute((ushort)24)]
		public ArithmeticCompiler() : base()
		{
		}
		/// <summary>
		/// Emits code that leaves one AtomicValue, or null, on the stack. Null means either operand
		/// evaluated to an empty value. The null checks run in order, so the second operand is
		/// evaluated only when the first is non-null. Both null exits and the arithmetic path meet
		/// at the end label with exactly one value on the stack.
		/// </summary>
		[global::IKVM.Attributes.ThrowsAttribute(new string[]{"com.weldelia.bytecode.util.CannotCompileException"})]
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTableAttribute(new byte[]{159, 179, 103, 103, 135, 107, 103, 109, 109, 141, 105, 203, 102, 109, 102, 108, 136, 104, 105, 203, 102, 141, 102, 102, 136, 104, 104, 104, 137, 167, 255, 22, 69, 226, 60, 98, 115, 98, 147, 104, 109, 105, 162, 136, 134, 134, 134, 159, 15, 168})]
		public override void compileToItem(global::com.weldelia.bytecode.util.CompilerService compiler, global::net.sf.saxon.expr.Expression expression)
		{
			global::com.weldelia.bytecode.util.Generator generator = compiler.getCurrentGenerator();
			global::com.weldelia.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			global::net.sf.saxon.expr.ArithmeticExpression this1 = (global::net.sf.saxon.expr.ArithmeticExpression)expression;
			global::com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, (string)"ArithmeticCompiler");
			global::net.sf.saxon.expr.Expression[] operands = this1.getOperands();
			// Three labels: one for each operand's non-null continuation, and the shared exit that
			// every path reaches.
			global::com.weldelia.bytecode.util.LabelInfo end = methodInfo.newLabel((string)"endArith");
			global::com.weldelia.bytecode.util.LabelInfo notNull0 = methodInfo.newLabel((string)"notNull0");
			global::com.weldelia.bytecode.util.LabelInfo notNull1 = methodInfo.newLabel((string)"notNull1");
			// Stack after this check: [a]. The dup lets ifNonNull consume one copy and still keep
			// a for the arithmetic.
			compiler.compileToItem(operands[0]);
			generator.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.AtomicValue>.Value);
			generator.dup();
			generator.ifNonNull(notNull0.label());
			// The first operand is null. Its remaining copy is dropped and replaced by a null
			// result, so the stack holds one value at the end label, just as on the arithmetic
			// path.
			generator.pop();
			generator.push((string)null);
			generator.goTo(end);
			methodInfo.placeLabel(notNull0);
			// Stack becomes [a, b], and the dup gives [a, b, b] for the second null test.
			compiler.compileToItem(operands[1]);
			generator.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.AtomicValue>.Value);
			generator.dup();
			generator.ifNonNull(notNull1.label());
			// pop2 removes both a and b (pop alone would leave a behind). Then a single null is
			// pushed, so the stack depth at the end label matches the other paths.
			generator.pop2();
			generator.pushNull();
			generator.goTo(end);
			methodInfo.placeLabel(notNull1);
			// Line information is recorded only here, after both operands have passed their null
			// checks and before the operation itself is emitted.
			global::com.weldelia.bytecode.ExpressionCompiler.visitLineNumber(compiler, generator, expression);
			// The calculator was chosen when the expression was analysed. Its exact class selects
			// a specialised compiler, if one is registered.
			global::net.sf.saxon.expr.Calculator calculator = this1.getCalculator();
			global::java.lang.Class calculatorCompilerClass = global::com.weldelia.bytecode.ArithmeticCompiler.GetCompilerClass(calculator);
			if (calculatorCompilerClass != null)
			{
				// A fresh compiler instance is created for each expression, so setting the service
				// and operands on it does not affect other compilations.
				global::com.weldelia.bytecode.CalculatorCompiler calculatorCompiler;
				try
				{
					calculatorCompiler = (global::com.weldelia.bytecode.CalculatorCompiler)calculatorCompilerClass.newInstance(global::com.weldelia.bytecode.ArithmeticCompiler.GetCallerId());
				}
				catch (global::java.lang.InstantiationException __e4)
				{
					// A failure to instantiate the registered compiler class is reported as
					// CannotCompileException for this expression, carrying the original message.
					global::java.lang.InstantiationException x = global::IKVM.Runtime.ByteCodeHelper.MapException<global::java.lang.InstantiationException>((global::System.Exception)__e4, global::IKVM.Runtime.ByteCodeHelper.MapFlags.NoRemapping);
					throw new global::com.weldelia.bytecode.util.CannotCompileException(expression, global::java.lang.Throwable.instancehelper_getMessage((global::System.Exception)x));
				}
				catch (global::java.lang.IllegalAccessException __e4)
				{
					global::java.lang.IllegalAccessException x0 = global::IKVM.Runtime.ByteCodeHelper.MapException<global::java.lang.IllegalAccessException>((global::System.Exception)__e4, global::IKVM.Runtime.ByteCodeHelper.MapFlags.NoRemapping);
					throw new global::com.weldelia.bytecode.util.CannotCompileException(expression, global::java.lang.Throwable.instancehelper_getMessage((global::System.Exception)x0));
				}
				// The service and operands are set before compute, because compute receives only
				// the generator and the expression.
				calculatorCompiler.setCompilerService(compiler);
				calculatorCompiler.setExpressions(operands[0], operands[1]);
				calculatorCompiler.compute(generator, expression);
			}
			else
			{
				// Generic fallback. Trace of the stack: [a, b], then the calculator is pushed to
				// give [a, b, c]. dupX2 gives [c, a, b, c], and pop gives [c, a, b]. Pushing the
				// context gives [c, a, b, ctx], so c becomes the receiver of compute(a, b, ctx).
				// The call leaves [result].
				global::com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, calculator);
				generator.dupX2();
				generator.pop();
				compiler.generateGetContext();
				generator.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator>.Value, (string)"compute", new global::java.lang.Class[]{global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.AtomicValue>.Value, global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.AtomicValue>.Value, global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.XPathContext>.Value});
			}
			// Both null exits jump here, and the arithmetic paths fall through to it. In every
			// case exactly one value is on the stack.
			methodInfo.placeLabel(end);
		}
		/// <summary>
		/// Emits code that leaves an unboxed result of requiredClass. Accepted targets are String
		/// or CharSequence, double, float, long and int. Any other class throws
		/// CannotCompileException, and so does an operator code outside the six handled. An operand
		/// whose static type is already a subtype of the target's built-in type is compiled
		/// directly to that primitive. Any other operand is compiled as an item, cast to
		/// NumericValue and converted.
		/// </summary>
		[global::IKVM.Attributes.ThrowsAttribute(new string[]{"com.weldelia.bytecode.util.CannotCompileException"})]
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTableAttribute(new byte[]{69, 103, 103, 108, 135, 107, 135, 107, 107, 115, 105, 107, 118, 105, 107, 118, 159, 34, 109, 130, 109, 130, 109, 130, 109, 130, 109, 130, 109, 130, 139, 126, 107, 187, 107, 111, 178, 105, 107, 150, 105, 151, 111, 146, 105, 107, 150, 159, 34, 109, 130, 109, 130, 109, 130, 109, 130, 109, 130, 109, 130, 139, 108, 151, 107, 111, 146, 105, 107, 150, 105, 151, 111, 146, 105, 107, 150, 159, 34, 109, 130, 109, 130, 109, 130, 109, 130, 109, 130, 109, 130, 139, 108, 151, 115, 111, 146, 105, 107, 150, 105, 151, 111, 146, 105, 107, 150, 159, 34, 109, 130, 109, 130, 109, 130, 109, 130, 109, 130, 109, 130, 139, 105, 146, 104, 178, 139})]
		public override void compileToPrimitive(global::com.weldelia.bytecode.util.CompilerService compiler, global::net.sf.saxon.expr.Expression expression, global::java.lang.Class requiredClass, global::com.weldelia.bytecode.util.OnEmpty onEmpty)
		{
			global::com.weldelia.bytecode.util.Generator generator = compiler.getCurrentGenerator();
			global::com.weldelia.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			// The type hierarchy is used to test each operand's static item type against the
			// built-in type of the chosen primitive.
			global::net.sf.saxon.type.TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			global::net.sf.saxon.expr.ArithmeticExpression this1 = (global::net.sf.saxon.expr.ArithmeticExpression)expression;
			global::com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, (string)"ArithmeticCompiler");
			global::net.sf.saxon.expr.Expression[] operands = this1.getOperands();
			global::net.sf.saxon.type.ItemType operand0Type = operands[0].getItemType(th);
			global::net.sf.saxon.type.ItemType operand1Type = operands[1].getItemType(th);
			// String or CharSequence result: both operands are converted to double, combined, and
			// formatted with DoubleValue.doubleToString. The onEmpty handler is never consulted on
			// this path.
			if ((object)requiredClass == (object)global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value || (object)requiredClass == (object)global::ikvm.@internal.ClassLiteral<global::java.lang.CharSequence>.Value)
			{
				compiler.compileToItem(operands[0]);
				generator.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
				generator.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value, (string)"getDoubleValue", new global::java.lang.Class[0]);
				compiler.compileToItem(operands[1]);
				generator.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
				generator.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value, (string)"getDoubleValue", new global::java.lang.Class[0]);
				// The operator code selects the math opcode. The same mapping from operator to
				// opcode is repeated in each branch below, and only the ASM type changes. Codes 18
				// and 56 map to the same opcode.
				int operator269 = ((global::net.sf.saxon.expr.ArithmeticExpression)expression).getOperator();
				if (operator269 == 15)
				{
					generator.math(96, global::org.objectweb.asm.Type.DOUBLE_TYPE);
				}
				else if (operator269 == 16)
				{
					generator.math(100, global::org.objectweb.asm.Type.DOUBLE_TYPE);
				}
				else if (operator269 == 17)
				{
					generator.math(104, global::org.objectweb.asm.Type.DOUBLE_TYPE);
				}
				else if (operator269 == 18)
				{
					generator.math(108, global::org.objectweb.asm.Type.DOUBLE_TYPE);
				}
				else if (operator269 == 19)
				{
					generator.math(112, global::org.objectweb.asm.Type.DOUBLE_TYPE);
				}
				else if (operator269 == 56)
				{
					generator.math(108, global::org.objectweb.asm.Type.DOUBLE_TYPE);
				}
				else
				{
					throw new global::com.weldelia.bytecode.util.CannotCompileException();
				}
				// doubleToString is called with a primitive double and yields a CharSequence. That
				// result is enough when CharSequence was requested.
				generator.invokeStaticMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.DoubleValue>.Value, (string)"doubleToString", new global::java.lang.Class[]{global::java.lang.Double.TYPE});
				// A String target needs one more toString call on the CharSequence. After that the
				// method returns, so the numeric branches below are skipped.
				if ((object)requiredClass == (object)global::ikvm.@internal.ClassLiteral<global::java.lang.String>.Value)
				{
					generator.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::java.lang.CharSequence>.Value, (string)"toString", new global::java.lang.Class[0]);
				}
				return;
			}
			// Double result. A subtype of xs:double is compiled straight to a primitive, and
			// onEmpty is passed through. Any other numeric operand goes through getDoubleValue.
			if ((object)requiredClass == (object)global::java.lang.Double.TYPE)
			{
				if (th.isSubType(operand0Type, (global::net.sf.saxon.type.ItemType)global::net.sf.saxon.type.BuiltInAtomicType.DOUBLE))
				{
					compiler.compileToPrimitive(operands[0], global::java.lang.Double.TYPE, onEmpty);
				}
				else
				{
					compiler.compileToItem(operands[0]);
					generator.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
					generator.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value, (string)"getDoubleValue", new global::java.lang.Class[0]);
				}
				// When empty handling unwinds and jumps, the stack already holds the first
				// operand's double while the second operand is compiled. That entry is recorded
				// here and removed once the math instruction has consumed both operands.
				if ((object)onEmpty is global::com.weldelia.bytecode.util.OnEmpty.UnwindAndJump)
				{
					((global::com.weldelia.bytecode.util.OnEmpty.UnwindAndJump)onEmpty).getUnwindStack().push((object)global::java.lang.Double.TYPE);
				}
				// The second operand gets the same treatment as the first: a direct primitive when
				// statically xs:double, otherwise conversion through NumericValue.
				if (th.isSubType(operand1Type, (global::net.sf.saxon.type.ItemType)global::net.sf.saxon.type.BuiltInAtomicType.DOUBLE))
				{
					compiler.compileToPrimitive(operands[1], global::java.lang.Double.TYPE, onEmpty);
				}
				else
				{
					compiler.compileToItem(operands[1]);
					generator.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
					generator.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value, (string)"getDoubleValue", new global::java.lang.Class[0]);
				}
				int operator270 = ((global::net.sf.saxon.expr.ArithmeticExpression)expression).getOperator();
				if (operator270 == 15)
				{
					generator.math(96, global::org.objectweb.asm.Type.DOUBLE_TYPE);
				}
				else if (operator270 == 16)
				{
					generator.math(100, global::org.objectweb.asm.Type.DOUBLE_TYPE);
				}
				else if (operator270 == 17)
				{
					generator.math(104, global::org.objectweb.asm.Type.DOUBLE_TYPE);
				}
				else if (operator270 == 18)
				{
					generator.math(108, global::org.objectweb.asm.Type.DOUBLE_TYPE);
				}
				else if (operator270 == 19)
				{
					generator.math(112, global::org.objectweb.asm.Type.DOUBLE_TYPE);
				}
				else if (operator270 == 56)
				{
					generator.math(108, global::org.objectweb.asm.Type.DOUBLE_TYPE);
				}
				else
				{
					throw new global::com.weldelia.bytecode.util.CannotCompileException();
				}
				// This matches the push made before the second operand. From here on, the first
				// operand is no longer a separate value on the stack.
				if ((object)onEmpty is global::com.weldelia.bytecode.util.OnEmpty.UnwindAndJump)
				{
					((global::com.weldelia.bytecode.util.OnEmpty.UnwindAndJump)onEmpty).getUnwindStack().pop();
				}
			}
			else if ((object)requiredClass == (object)global::java.lang.Float.TYPE)
			{
				if (th.isSubType(operand0Type, (global::net.sf.saxon.type.ItemType)global::net.sf.saxon.type.BuiltInAtomicType.FLOAT))
				{
					compiler.compileToPrimitive(operands[0], global::java.lang.Float.TYPE, onEmpty);
				}
				else
				{
					compiler.compileToItem(operands[0]);
					generator.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
					generator.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value, (string)"getFloatValue", new global::java.lang.Class[0]);
				}
				// The first operand's float is recorded on the unwind stack for as long as the
				// second operand is being compiled. This branch tests for the absence of
				// ReturnNull rather than for UnwindAndJump.
				if (!((object)onEmpty is global::com.weldelia.bytecode.util.OnEmpty.ReturnNull))
				{
					((global::com.weldelia.bytecode.util.OnEmpty.UnwindAndJump)onEmpty).getUnwindStack().push((object)global::java.lang.Float.TYPE);
				}
				if (th.isSubType(operand1Type, (global::net.sf.saxon.type.ItemType)global::net.sf.saxon.type.BuiltInAtomicType.FLOAT))
				{
					compiler.compileToPrimitive(operands[1], global::java.lang.Float.TYPE, onEmpty);
				}
				else
				{
					compiler.compileToItem(operands[1]);
					generator.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
					generator.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value, (string)"getFloatValue", new global::java.lang.Class[0]);
				}
				int operator271 = ((global::net.sf.saxon.expr.ArithmeticExpression)expression).getOperator();
				if (operator271 == 15)
				{
					generator.math(96, global::org.objectweb.asm.Type.FLOAT_TYPE);
				}
				else if (operator271 == 16)
				{
					generator.math(100, global::org.objectweb.asm.Type.FLOAT_TYPE);
				}
				else if (operator271 == 17)
				{
					generator.math(104, global::org.objectweb.asm.Type.FLOAT_TYPE);
				}
				else if (operator271 == 18)
				{
					generator.math(108, global::org.objectweb.asm.Type.FLOAT_TYPE);
				}
				else if (operator271 == 19)
				{
					generator.math(112, global::org.objectweb.asm.Type.FLOAT_TYPE);
				}
				else if (operator271 == 56)
				{
					generator.math(108, global::org.objectweb.asm.Type.FLOAT_TYPE);
				}
				else
				{
					throw new global::com.weldelia.bytecode.util.CannotCompileException();
				}
				// This removes the entry pushed before the second operand, once the float math has
				// consumed both values.
				if (!((object)onEmpty is global::com.weldelia.bytecode.util.OnEmpty.ReturnNull))
				{
					((global::com.weldelia.bytecode.util.OnEmpty.UnwindAndJump)onEmpty).getUnwindStack().pop();
				}
			}
			else if ((object)requiredClass == (object)global::java.lang.Long.TYPE || (object)requiredClass == (object)global::java.lang.Integer.TYPE)
			{
				// A subtype of xs:integer is compiled straight to a primitive long. Any other
				// numeric operand is converted with longValue.
				if (th.isSubType(operand0Type, (global::net.sf.saxon.type.ItemType)global::net.sf.saxon.type.BuiltInAtomicType.INTEGER))
				{
					compiler.compileToPrimitive(operands[0], global::java.lang.Long.TYPE, onEmpty);
				}
				else
				{
					compiler.compileToItem(operands[0]);
					generator.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
					generator.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value, (string)"longValue", new global::java.lang.Class[0]);
				}
				// The pending long for the first operand is recorded during compilation of the
				// second operand, in the same way as in the double branch.
				if ((object)onEmpty is global::com.weldelia.bytecode.util.OnEmpty.UnwindAndJump)
				{
					((global::com.weldelia.bytecode.util.OnEmpty.UnwindAndJump)onEmpty).getUnwindStack().push((object)global::java.lang.Long.TYPE);
				}
				if (th.isSubType(operand1Type, (global::net.sf.saxon.type.ItemType)global::net.sf.saxon.type.BuiltInAtomicType.INTEGER))
				{
					compiler.compileToPrimitive(operands[1], global::java.lang.Long.TYPE, onEmpty);
				}
				else
				{
					compiler.compileToItem(operands[1]);
					generator.checkClass(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value);
					generator.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.value.NumericValue>.Value, (string)"longValue", new global::java.lang.Class[0]);
				}
				int operator272 = ((global::net.sf.saxon.expr.ArithmeticExpression)expression).getOperator();
				if (operator272 == 15)
				{
					generator.math(96, global::org.objectweb.asm.Type.LONG_TYPE);
				}
				else if (operator272 == 16)
				{
					generator.math(100, global::org.objectweb.asm.Type.LONG_TYPE);
				}
				else if (operator272 == 17)
				{
					generator.math(104, global::org.objectweb.asm.Type.LONG_TYPE);
				}
				else if (operator272 == 18)
				{
					generator.math(108, global::org.objectweb.asm.Type.LONG_TYPE);
				}
				else if (operator272 == 19)
				{
					generator.math(112, global::org.objectweb.asm.Type.LONG_TYPE);
				}
				else if (operator272 == 56)
				{
					generator.math(108, global::org.objectweb.asm.Type.LONG_TYPE);
				}
				else
				{
					throw new global::com.weldelia.bytecode.util.CannotCompileException();
				}
				// The pop balances the earlier push. It runs before the narrowing cast, which does
				// not affect the unwind stack.
				if ((object)onEmpty is global::com.weldelia.bytecode.util.OnEmpty.UnwindAndJump)
				{
					((global::com.weldelia.bytecode.util.OnEmpty.UnwindAndJump)onEmpty).getUnwindStack().pop();
				}
				// Narrowing from long to int keeps the low 32 bits. For example, 4294967301 (2^32
				// + 5) becomes 5.
				if ((object)requiredClass == (object)global::java.lang.Integer.TYPE)
				{
					generator.cast(global::org.objectweb.asm.Type.LONG_TYPE, global::org.objectweb.asm.Type.INT_TYPE);
				}
			}
			else
			{
				throw new global::com.weldelia.bytecode.util.CannotCompileException();
			}
		}
		/// <summary>
		/// Returns a single CallerToken that is created lazily on the first call and reused
		/// afterwards.
		/// </summary>
		[global::System.Runtime.CompilerServices.SpecialName]
		private static global::ikvm.@internal.CallerID GetCallerId()
		{
			if ((object)global::com.weldelia.bytecode.ArithmeticCompiler.callerId == null)
			{
				global::com.weldelia.bytecode.ArithmeticCompiler.callerId = new global::com.weldelia.bytecode.ArithmeticCompiler.CallerToken();
			}
			return global::com.weldelia.bytecode.ArithmeticCompiler.callerId;
		}
		/// <summary>
		/// Fills the calculator map once, when the class is initialised, before any method can read
		/// it. The ConcurrentHashMap starts with room for 60 entries, and the 29 registrations
		/// below fit in that.
		/// </summary>
		[global::IKVM.Attributes.LineNumberTableAttribute(new byte[]{160, 187, 236, 72, 108, 111, 111, 111, 111, 111, 143, 111, 111, 111, 111, 111, 143, 111, 111, 111, 111, 175, 111, 111, 111, 111, 111, 143, 111, 111, 111, 111, 111, 143, 111})]
		static ArithmeticCompiler()
		{
			global::com.weldelia.bytecode.ArithmeticCompiler.CalculatorCompilers = (global::java.util.Map)new global::java.util.concurrent.ConcurrentHashMap((int)60);
			// Registration runs while holding the lock on this class's Class object. Each line
			// pairs a calculator class with the compiler class of the same short name.
			lock (global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.ArithmeticCompiler>.Value)
			{
				{
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.IntegerPlusInteger>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.IntegerPlusInteger>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.IntegerMinusInteger>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.IntegerMinusInteger>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.IntegerTimesInteger>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.IntegerTimesInteger>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.IntegerDivInteger>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.IntegerDivInteger>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.IntegerModInteger>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.IntegerModInteger>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.IntegerIdivInteger>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.IntegerIdivInteger>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.AnyPlusAny>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.AnyPlusAny>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.AnyMinusAny>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.AnyMinusAny>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.AnyTimesAny>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.AnyTimesAny>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.AnyDivAny>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.AnyDivAny>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.AnyModAny>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.AnyModAny>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.AnyIdivAny>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.AnyIdivAny>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.DoublePlusDouble>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.DoublePlusDouble>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.DoubleMinusDouble>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.DoubleMinusDouble>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.DoubleTimesDouble>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.DoubleTimesDouble>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.DoubleModDouble>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.DoubleModDouble>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.DoubleDivDouble>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.DoubleDivDouble>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.DecimalPlusDecimal>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.DecimalPlusDecimal>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.DecimalMinusDecimal>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.DecimalMinusDecimal>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.DecimalTimesDecimal>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.DecimalTimesDecimal>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.DecimalDivDecimal>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.DecimalDivDecimal>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.DecimalModDecimal>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.DecimalModDecimal>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.DecimalIdivDecimal>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.DecimalIdivDecimal>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.FloatPlusFloat>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.FloatPlusFloat>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.FloatMinusFloat>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.FloatMinusFloat>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.FloatTimesFloat>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.FloatTimesFloat>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.FloatDivFloat>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.FloatDivFloat>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.FloatModFloat>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.FloatModFloat>.Value);
					global::com.weldelia.bytecode.ArithmeticCompiler.def(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.Calculator.FloatIdivFloat>.Value, global::ikvm.@internal.ClassLiteral<global::com.weldelia.bytecode.CalculatorCompiler.FloatIdivFloat>.Value);
				}
			}
		}
		/// <summary>
		/// Private subclass whose instances identify this class as the caller of reflective
		/// instantiation.
		/// </summary>
		private sealed class CallerToken : global::ikvm.@internal.CallerID
		{
			internal CallerToken() : base()
			{
			}
		}
	}
}
