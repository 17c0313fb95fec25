/*
 * Compiles a comparison between a numeric expression and an integer constant into bytecode that
 * leaves one boolean on the stack. When the operand is an integer known to fit in int or long, it
 * is evaluated as a primitive and compared directly. Otherwise it is evaluated as a NumericValue
 * held in a local, checked for NaN where needed, and compared by double value, by sign, by
 * compareTo or as a BigDecimal, depending on its static type. Every branch jumps to returnTrue
 * when the relation holds and otherwise falls into the shared tail that pushes false.
 */
namespace com.weldelia.bytecode{
	using CompilerService = com.weldelia.bytecode.util.CompilerService;
	using GeneratedMethodInfo = com.weldelia.bytecode.util.GeneratedMethodInfo;
	using Generator = com.weldelia.bytecode.util.Generator;
	using LabelInfo = com.weldelia.bytecode.util.LabelInfo;
	using OnEmpty = com.weldelia.bytecode.util.OnEmpty;
	using ikvm.@internal;
	using Type = org.objectweb.asm.Type;
	using GeneratorAdapter = org.objectweb.asm.commons.GeneratorAdapter;
	using Token = net.sf.saxon.expr.Token;
	using Expression = net.sf.saxon.expr.Expression;
	using CompareToIntegerConstant = net.sf.saxon.expr.CompareToIntegerConstant;
	using TypeHierarchy = net.sf.saxon.type.TypeHierarchy;
	using BuiltInAtomicType = net.sf.saxon.type.BuiltInAtomicType;
	using Cardinality = net.sf.saxon.value.Cardinality;
	using NumericValue = net.sf.saxon.value.NumericValue;
	using BigDecimal = java.math.BigDecimal;
	using Class = java.lang.Class;
	using Integer = java.lang.Integer;
	using Long = java.lang.Long;
	using Double = java.lang.Double;
	using Math = java.lang.Math;
	using UnsupportedOperationException = java.lang.UnsupportedOperationException;


	public class CompareToIntegerConstantCompiler : ToBooleanCompiler
	{
	    /// <summary>
	    /// Maps a Saxon comparison token to a GeneratorAdapter condition code. The same code serves
	    /// ifCmp on two operands and ifZCmp on a compareTo or signum result, because x op c holds
	    /// exactly when compare(x, c) op 0 does.
	    /// </summary>
	    private int translateOperator(int op) {
	        switch (op) {
	            case Token.FEQ:
	                return GeneratorAdapter.EQ;
	            case Token.FNE:
	                return GeneratorAdapter.NE;
	            case Token.FGT:
	                return GeneratorAdapter.GT;
	            case Token.FLT:
	                return GeneratorAdapter.LT;
	            case Token.FGE:
	                return GeneratorAdapter.GE;
	            case Token.FLE:
	                return GeneratorAdapter.LE;
	            default:
	                // Any other operator fails at compile time rather than producing bytecode.
	                throw new UnsupportedOperationException("Unknown operator " + op);
	        }
	    }

	    public CompareToIntegerConstantCompiler() 
		    {
		    }
	
        public override void compileToBoolean(CompilerService compiler, Expression expression)
	    {
	        var cmp = (CompareToIntegerConstant) expression;
	        Expression left = cmp.getOperand();
	        int op = cmp.getComparisonOperator();
	        var rightVal = (long) cmp.getComparand();
	        Cardinality.allowsZero(expression.getCardinality());
	        Generator generator = compiler.getCurrentGenerator();
	        GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
	        ExpressionCompiler.visitAnnotation(compiler, "CompareToIntegerCompiler");
	        ExpressionCompiler.visitLineNumber(compiler, generator, expression);
	        LabelInfo returnTrue = methodInfo.newLabel("returnTrue");
	        LabelInfo returnFalse = methodInfo.newLabel("returnFalse");
	        LabelInfo end = methodInfo.newLabel("endCmpToInt");
	        TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
	        var itemType = left.getItemType(th);
	        var itemTypeIsDouble = th.isSubType(itemType, BuiltInAtomicType.DOUBLE) ? 1 : 0;
	        var itemTypeIsFloat = th.isSubType(itemType, BuiltInAtomicType.FLOAT) ? 1 : 0;
	        var itemTypeIsInteger = th.isSubType(itemType, BuiltInAtomicType.INTEGER) ? 1 : 0;
	        // INTEGER is itself a subtype of DECIMAL, so the decimal flag is set only for
	        // non-integer decimals. itemTypeIsNumeric is 0 when none of the four checks matched.
	        var itemTypeIsDecimal = itemTypeIsInteger == 0 && th.isSubType(itemType, BuiltInAtomicType.DECIMAL) ? 1 : 0;
	        var itemTypeIsNumeric = itemTypeIsDouble == 0 && itemTypeIsFloat == 0 && itemTypeIsInteger == 0 && itemTypeIsDecimal == 0 ? 0 : 1;
	        // The int path also requires the constant's magnitude to be below int.MaxValue so that
	        // the later (int) cast keeps its value. A constant of 3000000000 fails this test and
	        // takes the long path if the operand fits in long.
	        if (itemTypeIsInteger != 0 && compiler.isInRangeForInt(left) && Math.abs(rightVal) < int.MaxValue)
	        {
	            // An empty operand unwinds the stack and jumps to returnFalse instead of producing
	            // a value.
	            compiler.compileToPrimitive(left, Integer.TYPE, new OnEmpty.UnwindAndJump(returnFalse));
	            generator.push((int) rightVal);
	            generator.ifCmp(Type.INT_TYPE, translateOperator(op), returnTrue.label());
	        }
	        else if (itemTypeIsInteger != 0 && compiler.isInRangeForLong(left))
	        {
	            compiler.compileToPrimitive(left, Long.TYPE, new OnEmpty.UnwindAndJump(returnFalse));
	            generator.push(rightVal);
	            generator.ifCmp(Type.LONG_TYPE, translateOperator(op), returnTrue.label());
	        }
	        else
	        {
	            // The item is cast to NumericValue and kept in a local because it is loaded again
	            // for the NaN test and for the comparison.
	            compiler.compileToItem(left);
	            generator.checkClass(ClassLiteral<NumericValue>.Value);
	            int temp1 = methodInfo.allocateLocal(ClassLiteral<NumericValue>.Value);
	            generator.storeLocal(temp1);
	            // The NaN test is emitted only when the static type is double, float, or none of
	            // the numeric types; integer and decimal operands skip it.
	            if (itemTypeIsNumeric == 0 || itemTypeIsDouble != 0 || itemTypeIsFloat != 0)
	            {
	                // a NaN operand makes every comparison false except ne
	                generator.loadLocal(temp1);
	                generator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "isNaN", new Class[0]);
	                generator.ifTrue(op == Token.FNE ? returnTrue : returnFalse);
	            }
	            if (itemTypeIsDouble != 0 || itemTypeIsFloat != 0)
	            {
	                var rval = (double) rightVal;
	                generator.loadLocal(temp1);
	                generator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "getDoubleValue", new Class[0]);
	                generator.push(rval);
	                generator.ifCmp(Type.getType(Double.TYPE), translateOperator(op), returnTrue.label());
	            }
	            else if (itemTypeIsInteger != 0)
	            {
	                // For a zero constant the sign alone decides: an operand of -5 gives signum
	                // -1, and with FLT the LT test against zero jumps to returnTrue.
	                if (rightVal == 0L)
	                {
	                    generator.loadLocal(temp1);
	                    generator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "signum", new Class[0]);
	                    generator.ifZCmp(translateOperator(op), returnTrue.label());
	                }
	                else
	                {
	                    generator.loadLocal(temp1);
	                    generator.push(rightVal);
	                    generator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "compareTo",
	                                                   new Class[] {Long.TYPE});
	                    generator.ifZCmp(translateOperator(op), returnTrue.label());
	                }
	            }
	            else if (th.isSubType(itemType, BuiltInAtomicType.DECIMAL))
	            {
	                generator.loadLocal(temp1);
	                generator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "getDecimalValue", new Class[0]);
	                // new BigDecimal(rightVal) is built on top of the operand's decimal value. dup
	                // keeps one reference after the constructor consumes the other, so compareTo
	                // gets the operand's decimal as receiver and the constant as argument.
	                generator.newInstance(ClassLiteral<BigDecimal>.Value);
	                generator.dup();
	                generator.push(rightVal);
	                generator.invokeConstructor(ClassLiteral<BigDecimal>.Value, new Class[] {Long.TYPE});
	                generator.invokeInstanceMethod(ClassLiteral<BigDecimal>.Value, "compareTo",
	                                               new Class[] {ClassLiteral<BigDecimal>.Value});
	                generator.ifZCmp(translateOperator(op), returnTrue.label());
	            }
	            else
	            {
	                // Types that matched no numeric check fall back to
	                // NumericValue.compareTo(long), with the result tested against zero.
	                generator.loadLocal(temp1);
	                generator.push(rightVal);
	                generator.invokeInstanceMethod(ClassLiteral<NumericValue>.Value, "compareTo", new Class[] {Long.TYPE});
	                generator.ifZCmp(translateOperator(op), returnTrue.label());
	            }
	            // NaN and empty-operand jumps from this path land here, directly on the push of
	            // false.
	            methodInfo.placeLabel(returnFalse);
	            methodInfo.releaseLocal(temp1);
	        }
	        generator.push(false);
	        generator.goTo(end);
	        // Both outcomes meet at end with exactly one boolean on the stack.
	        methodInfo.placeLabel(returnTrue);
	        generator.push(true);
	        methodInfo.placeLabel(end);
	    }
	}
}
