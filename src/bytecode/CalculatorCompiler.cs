using BigDecimal = java.math.BigDecimal;
using Class = java.lang.Class;
using SourceLocator = javax.xml.transform.SourceLocator;
using Type = org.objectweb.asm.Type;
using Generator = com.weldelia.bytecode.util.Generator;
using GeneratedMethodInfo = com.weldelia.bytecode.util.GeneratedMethodInfo;
using CompilerService = com.weldelia.bytecode.util.CompilerService;
using LabelInfo = com.weldelia.bytecode.util.LabelInfo;
using Callback = com.weldelia.bytecode.util.Callback;
using ItemType = net.sf.saxon.type.ItemType;
using Calculator = net.sf.saxon.expr.Calculator;
using Expression = net.sf.saxon.expr.Expression;
using DecimalValue = net.sf.saxon.value.DecimalValue;
using DoubleValue = net.sf.saxon.value.DoubleValue;
using FloatValue = net.sf.saxon.value.FloatValue;
using IntegerValue = net.sf.saxon.value.IntegerValue;
using NumericValue = net.sf.saxon.value.NumericValue;
using XPathContext = net.sf.saxon.expr.XPathContext;
using AtomicValue = net.sf.saxon.value.AtomicValue;


namespace com.weldelia.bytecode
{
		
	/// <summary> <p> This abstract class is the superclass for compilers that support the
	/// bytecode generation for the evaluation of the arithmetic operator expressions.
	/// Its nested subclasses are specialized per data combination and operation.</p>
	/// </summary>
	public abstract partial class CalculatorCompiler
	{
		
		public CalculatorCompiler()
		{
		}


		internal CompilerService compiler;
		internal Expression oper0;
		internal Expression oper1;
		
		public virtual void  setCompilerService(CompilerService compiler)
		{
			this.compiler = compiler;
		}

		/// <summary> Set the operand expressions</summary>
		/// <param name="oper0"> the first operand
		/// </param>
		/// <param name="oper1"> the second operand
		/// </param>
		public virtual void  setExpressions(Expression oper0, Expression oper1)
		{
			this.oper0 = oper0;
			this.oper1 = oper1;
		}

		/// <summary> Generate the code that computes the result of the operation
		/// from the two operands on the stack</summary>
		/// <param name="ga"> the generator adapter
		/// </param>
		/// <param name="locator"> the source of the expression
		/// </param>
		public abstract void  compute(Generator ga, SourceLocator locator);

		/// <summary>Generate decimal arithmetic, with a fast path when both operands are integers.</summary>
		/// <param name="compiler">The compiler service.
		/// </param>
		/// <param name="ga">The generator for the method.
		/// </param>
		/// <param name="operand">Name of the IntegerValue method used when both operands are integers, eg "plus".
		/// </param>
		/// <param name="methodName">Name of the BigDecimal method used otherwise, eg "add".
		/// </param>
		private static void  decimalArithmetic(CompilerService compiler, Generator ga, string operand, string methodName)
		{
			GeneratedMethodInfo gm = compiler.getCurrentMethod();
			LabelInfo notInteger = gm.newLabel("notInteger");
			LabelInfo endCalc = gm.newLabel("endCalc");
			int a1 = gm.allocateLocal(typeof(NumericValue));
			int b1 = gm.allocateLocal(typeof(NumericValue));
			// Operands arrive with the second operand on top, so the first store takes b and the
			// second takes a; swapping these would reverse non-commutative operations such as
			// minus.
			ga.checkClass(typeof(NumericValue));
			ga.storeLocal(b1);
			ga.checkClass(typeof(NumericValue));
			ga.storeLocal(a1);

			//  if both are integer, we have a fast path
			ga.loadLocal(a1);
			// Both operands must be IntegerValue to take the fast path; a failure on either jumps
			// to the BigDecimal path, so mixed integer and decimal input always ends up as a
			// DecimalValue.
			ga.ifNotInstance(typeof(IntegerValue), notInteger);
			ga.loadLocal(b1);
			ga.ifNotInstance(typeof(IntegerValue), notInteger);
			ga.loadLocal(a1);
			ga.checkClass(typeof(IntegerValue));
			ga.loadLocal(b1);
			ga.checkClass(typeof(IntegerValue));
			ga.invokeInstanceMethod(typeof(IntegerValue), operand, new Class[] { typeof(IntegerValue) });
			ga.goTo(endCalc);

			gm.placeLabel(notInteger);
			// The DecimalValue is allocated and duplicated before the operands are pushed, so the
			// constructor consumes the copy and the BigDecimal result while the new object stays
			// on the stack.
			ga.newInstance(Type.getType(typeof(DecimalValue)));
			ga.dup();
			ga.loadLocal(a1);
			ga.checkClass(typeof(NumericValue));
			ga.invokeInstanceMethod(typeof(NumericValue), "getDecimalValue", new Class[0]);
			ga.loadLocal(b1);
			ga.checkClass(typeof(NumericValue));
			ga.invokeInstanceMethod(typeof(NumericValue), "getDecimalValue", new Class[0]);
			// The result of a.method(b) keeps the first operand as receiver, preserving operand
			// order for subtract.
			ga.invokeInstanceMethod(typeof(BigDecimal), methodName, new Class[] { typeof(BigDecimal) });
			ga.invokeConstructor(typeof(DecimalValue), new Class[] { typeof(BigDecimal) });

			// Both branches leave exactly one value on the stack here: an IntegerValue from the
			// fast path or a DecimalValue otherwise.
			gm.placeLabel(endCalc);
		}
		
		/// <summary>
		/// Expects a and b on the stack with b on top; each operand is converted to a float in turn
		/// and swapped back into place, so the float arithmetic sees a op b.
		/// </summary>
		private static void  floatArithmetic(Generator ga, int op)
		{
			ga.checkClass(typeof(NumericValue));
			ga.invokeInstanceMethod(typeof(NumericValue), "getFloatValue", new Class[0]);
			ga.swap();
			ga.checkClass(typeof(NumericValue));
			ga.invokeInstanceMethod(typeof(NumericValue), "getFloatValue", new Class[0]);
			ga.swap();
			ga.math(op, Type.FLOAT_TYPE);
			ga.newInstance(Type.getType(typeof(FloatValue)));
			// dupX1 then swap gives the order FloatValue, FloatValue, float, which the constructor
			// needs, because the float result was computed before the object existed.
			ga.dupX1();
			ga.swap();
			ga.invokeConstructor(typeof(FloatValue), new Class[] { java.lang.Float.TYPE });
		}
		
		/// <summary>
		/// Doubles take two stack slots, so the category-2 forms dup2X1, dup2X2 and pop2 are used
		/// where the float version uses swap.
		/// </summary>
		private static void  doubleArithmetic(Generator ga, int op)
		{
			ga.checkClass(typeof(NumericValue));
			ga.invokeInstanceMethod(typeof(NumericValue), "getDoubleValue", new Class[0]);
			ga.dup2X1();
			ga.pop2();
			ga.checkClass(typeof(NumericValue));
			ga.invokeInstanceMethod(typeof(NumericValue), "getDoubleValue", new Class[0]);
			ga.dup2X2();
			ga.pop2();
			ga.math(op, Type.DOUBLE_TYPE);
			ga.newInstance(Type.getType(typeof(DoubleValue)));
			// Two dupX2 instructions and a pop place two copies of the new DoubleValue below the
			// two-slot double, leaving the constructor arguments in the required order.
			ga.dupX2();
			ga.dupX2();
			ga.pop();
			ga.invokeConstructor(typeof(DoubleValue), new Class[] { java.lang.Double.TYPE });
		}

		/// <summary>
		/// operation is the code passed to Calculator.getCalculator; the subclasses pass 0 to 5 for
		/// plus, minus, times, div, mod and idiv.
		/// </summary>
		private static void  anyAnyArithmetic(CompilerService compiler, Generator ga, int operation, string methodName, SourceLocator locator)
		{
			GeneratedMethodInfo gm = compiler.getCurrentMethod();
			// swap then dup2 keeps a copy of both operands for compute, while the primitive types
			// are read from the second copy.
			ga.swap();
			ga.dup2();
			ga.invokeInstanceMethod(typeof(AtomicValue), "getItemType", new Class[0]);
			ga.invokeInstanceMethod(typeof(ItemType), "getPrimitiveType", new Class[0]);
			ga.swap();
			ga.invokeInstanceMethod(typeof(AtomicValue), "getItemType", new Class[0]);
			ga.invokeInstanceMethod(typeof(ItemType), "getPrimitiveType", new Class[0]);
			ga.push(operation);
			ga.push(true);
			ga.invokeStaticMethod(typeof(Calculator), "getCalculator", new Class[] {
				java.lang.Integer.TYPE, 
				java.lang.Integer.TYPE,
				java.lang.Integer.TYPE,
				java.lang.Boolean.TYPE });
			
			// A copy of the calculator is kept below the two operands so it is still available as
			// the receiver for compute once the null test has consumed the top copy.
			ga.dupX2();
			
			// Condition to check for a null
			LabelInfo notNullCalc = gm.newLabel("notNullCalc");
			// A null calculator means no arithmetic is defined for this pair of primitive types,
			// so the generated code throws an exception built from the operator name and source
			// location.
			ga.ifNonNull(notNullCalc.label());
			
			// Create exception to throw
			string systemId = locator.getSystemId();
			int lineNumber = locator.getLineNumber();
			
			ga.push(methodName);                       // methodName
			ga.push(systemId);                         // systemId
			ga.push(lineNumber);                       // lineNumber
			
			ga.invokeStaticMethod(typeof(Callback), "makeCalculatorException", new Class[] {
				typeof(string),           // methodName
				typeof(string),           // systemId
				java.lang.Integer.TYPE }); // lineNumber
			ga.throwException();
			
			gm.placeLabel(notNullCalc);
			
			// Invoke compute on the Calculator class
			ga.swap();
			compiler.generateGetContext();
			ga.invokeInstanceMethod(typeof(Calculator), "compute", new Class[] {
				typeof(AtomicValue),
				typeof(AtomicValue),
				typeof(XPathContext) });
		}
	}
}
