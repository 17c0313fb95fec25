/*
 * Compiles a comparison of a numeric expression against a long constant into a boolean on the
 * stack. It chooses the cheapest comparison that the operand's static type allows: a raw int
 * compare, a raw long compare, or a compare on the boxed NumericValue. translateOperator maps
 * Saxon comparison tokens to ASM condition codes for every path. All outcomes jump to returnTrue
 * or fall through to false, and the two meet at endCmp.
 */
namespace com.weldelia.ee.bytecode {
    public class CompareToIntegerConstantCompiler : ToBooleanCompiler {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)78, (byte)159, (byte)4, (byte)134, (byte)134, (byte)134, (byte)134, (byte)134, (byte)
            134 })]
        private int translateOperator(int op) {
            switch (op) {
                case (net.sf.saxon.expr.parser.Token.FEQ):
                {
                    return org.objectweb.asm.commons.GeneratorAdapter.EQ;
                }
                case (net.sf.saxon.expr.parser.Token.FNE):
                {
                    return org.objectweb.asm.commons.GeneratorAdapter.NE;
                }
                case (net.sf.saxon.expr.parser.Token.FGT):
                {
                    return org.objectweb.asm.commons.GeneratorAdapter.GT;
                }
                case (net.sf.saxon.expr.parser.Token.FLT):
                {
                    return org.objectweb.asm.commons.GeneratorAdapter.LT;
                }
                case (net.sf.saxon.expr.parser.Token.FGE):
                {
                    return org.objectweb.asm.commons.GeneratorAdapter.GE;
                }
                case (net.sf.saxon.expr.parser.Token.FLE):
                {
                    return org.objectweb.asm.commons.GeneratorAdapter.LE;
                }
                default:
                {
                    string s = new java.lang.StringBuilder().append("Unknown operator ")
                                .append((op)).toString();
                    throw new java.lang.UnsupportedOperationException(s);
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute((ushort)21)]
        public CompareToIntegerConstantCompiler() {
        }

        /// <summary>
        /// Emits code that leaves true or false on the stack. Each compare branch jumps to
        /// returnTrue when the relation holds and otherwise falls through to the push of false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)169, (byte)108, (byte)108, (byte)108, (byte)140, (byte)103, (byte)104, (byte)
            107, (byte)136, (byte)110, (byte)110, (byte)142, (byte)109, (byte)136, (byte)112, (byte)112, (byte)112, 
            (byte)122, (byte)150, (byte)219, (byte)115, (byte)104, (byte)158, (byte)205, (byte)115, (byte)103, (byte)
            222, (byte)103, (byte)107, (byte)110, (byte)136, (byte)108, (byte)104, (byte)118, (byte)241, (byte)72, (byte)
            104, (byte)100, (byte)104, (byte)118, (byte)104, (byte)126, (byte)108, (byte)101, (byte)104, (byte)118, 
            (byte)153, (byte)104, (byte)103, (byte)126, (byte)153, (byte)115, (byte)104, (byte)118, (byte)107, (byte)102, 
            (byte)103, (byte)121, (byte)126, (byte)182, (byte)104, (byte)103, (byte)126, (byte)148, (byte)105, (byte)137, 
            (byte)103, (byte)104, (byte)105, (byte)103, (byte)107 })]
        public override void compileToBoolean(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression) {
            net.sf.saxon.expr.Expression operandExpression = ((net.sf.saxon.expr.CompareToIntegerConstant)(object)(expression)).getBaseExpression();
            int op = ((net.sf.saxon.expr.CompareToIntegerConstant)(object)(expression)).getComparisonOperator();
            long comparand = ((net.sf.saxon.expr.CompareToIntegerConstant)(object)(expression)).getComparand();
            com.weldelia.ee.bytecode.util.Generator generator = compiler.getCurrentGenerator();
            com.weldelia.ee.bytecode.util.GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            ExpressionCompiler.visitAnnotation(compiler, "CompareToIntegerCompiler");
            ExpressionCompiler.visitLineNumber(compiler, generator, expression);
            com.weldelia.ee.bytecode.util.LabelInfo returnTrue = currentMethod.newLabel("returnTrue");
            com.weldelia.ee.bytecode.util.LabelInfo returnFalse = currentMethod.newLabel("returnFalse");
            com.weldelia.ee.bytecode.util.LabelInfo endCmp = currentMethod.newLabel("endCmpToInt");
            net.sf.saxon.type.TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
            net.sf.saxon.type.ItemType operandType = operandExpression.getItemType();
            bool isDouble = th.isSubType(operandType, net.sf.saxon.type.BuiltInAtomicType.DOUBLE);
            bool isFloat = th.isSubType(operandType, net.sf.saxon.type.BuiltInAtomicType.FLOAT);
            bool isInteger = th.isSubType(operandType, net.sf.saxon.type.BuiltInAtomicType.INTEGER);
            // Integers are excluded because xs:integer is a subtype of xs:decimal, so an integer
            // operand never takes the BigDecimal path.
            bool isDecimal = (isInteger == false) && th.isSubType(operandType, net.sf.saxon.type.BuiltInAtomicType.DECIMAL);
            // True when none of the four numeric subtype tests matched, so the static type gives
            // no guarantee about the value's numeric kind.
            bool isGeneral = (((isDouble || isFloat) || isInteger) || isDecimal) == false;
            // The int path needs both the operand and the constant to fit in an int, so the cast
            // in the next lines keeps the constant's value. Example: a comparand of 5 passes, but
            // 3,000,000,000 falls to the long path.
            if ((isInteger && compiler.isInRangeForInt(operandExpression)) && (java.lang.Math.abs(comparand) < 2147483647L)) {
                // An empty operand is handled by jumping to returnFalse instead of producing a
                // primitive value.
                compiler.compileToPrimitive(operandExpression, java.lang.Integer.TYPE, new com.weldelia.ee.bytecode.util.OnEmpty.UnwindAndJump(returnFalse));
                generator.push(((int)(comparand)));
                // The operand is pushed first and the constant second, so for FLT the jump is
                // taken when the operand is less than the constant.
                generator.ifCmp(org.objectweb.asm.Type.INT_TYPE, translateOperator(op), returnTrue.label());
            }
            else if ((isInteger && compiler.isInRangeForLong(operandExpression))) {
                compiler.compileToPrimitive(operandExpression, java.lang.Long.TYPE, new com.weldelia.ee.bytecode.util.OnEmpty.UnwindAndJump(returnFalse));
                generator.push(comparand);
                generator.ifCmp(org.objectweb.asm.Type.LONG_TYPE, translateOperator(op), returnTrue.label());
            }
            else {
                // This is the fallback when no primitive path applies. The operand is compiled as
                // an item and cast to NumericValue for the calls below.
                compiler.compileToItem(operandExpression);
                generator.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value);
                // A local is used so the value can be loaded once for the NaN test and again for
                // the comparison. It is released after returnFalse is placed.
                int nv = currentMethod.allocateLocal(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value);
                generator.storeLocal(nv);
                // NaN compares false under every operator except not-equal, which FNE maps to
                // (IFNE). So NaN jumps straight to the known answer before any numeric compare.
                // Only double, float and untyped operands can be NaN.
                if (((isGeneral || isDouble) || isFloat)) {
                    generator.loadLocal(nv);
                    generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value, "isNaN", new java.lang.Class[0]);
                    generator.ifTrue((op != net.sf.saxon.expr.parser.Token.FNE) ? returnFalse : returnTrue);
                }
                if ((isDouble || isFloat)) {
                    // Float operands also use this path, because getDoubleValue yields a double
                    // for any NumericValue.
                    double d = ((double)(comparand));
                    generator.loadLocal(nv);
                    generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value, "getDoubleValue", new java.lang.Class[0]);
                    generator.push(d);
                    generator.ifCmp(org.objectweb.asm.Type.getType(java.lang.Double.TYPE), translateOperator(op), returnTrue.label());
                }
                else if (isInteger) {
                    // For a zero constant, signum gives -1, 0 or 1, and that is compared with zero
                    // directly. Example: with FGT and a value of -3, signum is -1, so IFGT is not
                    // taken and the result is false.
                    if ((comparand == 0L)) {
                        generator.loadLocal(nv);
                        generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value, "signum", new java.lang.Class[0]);
                        generator.ifZCmp(translateOperator(op), returnTrue.label());
                    }
                    else {
                        // compareTo(long) gives a result whose sign is tested against zero.
                        // Example: a value of 7 against 5 gives a positive result, so FGE, mapped
                        // to GE, jumps to returnTrue.
                        generator.loadLocal(nv);
                        generator.push(comparand);
                        generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value, "compareTo", new java.lang.Class[] {
                                    java.lang.Long.TYPE });
                        generator.ifZCmp(translateOperator(op), returnTrue.label());
                    }
                }
                else if (th.isSubType(operandType, net.sf.saxon.type.BuiltInAtomicType.DECIMAL)) {
                    // Both sides become BigDecimal, so the comparison is exact. Example: 2.5
                    // against 2 gives compareTo 1, and FGT then jumps to returnTrue.
                    generator.loadLocal(nv);
                    generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value, "getDecimalValue", new java.lang.Class[0]);
                    generator.newInstance(ikvm.@internal.ClassLiteral<java.math.BigDecimal>.Value);
                    generator.dup();
                    generator.push(comparand);
                    generator.invokeConstructor(ikvm.@internal.ClassLiteral<java.math.BigDecimal>.Value, new java.lang.Class[] {
                                java.lang.Long.TYPE });
                    generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<java.math.BigDecimal>.Value, "compareTo", new java.lang.Class[] {
                                ikvm.@internal.ClassLiteral<java.math.BigDecimal>.Value });
                    generator.ifZCmp(translateOperator(op), returnTrue.label());
                }
                else {
                    // General operands reach here after the NaN test and fall back to
                    // NumericValue.compareTo(long).
                    generator.loadLocal(nv);
                    generator.push(comparand);
                    generator.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value, "compareTo", new java.lang.Class[] {
                                java.lang.Long.TYPE });
                    generator.ifZCmp(translateOperator(op), returnTrue.label());
                }
                // The NaN jump and the fall-through of a failed comparison both land here, just
                // before false is pushed.
                currentMethod.placeLabel(returnFalse);
                currentMethod.releaseLocal(nv);
            }
            // This is the false outcome. The goTo skips the push of true so that only one boolean
            // is left at endCmp.
            generator.push(false);
            generator.goTo(endCmp);
            // returnTrue is reached only by a jump from a comparison or the NaN test.
            currentMethod.placeLabel(returnTrue);
            generator.push(true);
            currentMethod.placeLabel(endCmp);
        }
    }
}
