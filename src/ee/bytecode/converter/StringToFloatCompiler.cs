/*
 * Emits JVM bytecode for casting a string-valued expression to a float. compileToPrimitive leaves
 * a primitive float on the operand stack. It evaluates the operand as a CharSequence and keeps it
 * in a local, then parses it with the configuration's StringToDouble converter and narrows the
 * double result. A NumberFormatException becomes dynamic error FORG0001. compileToItem reuses that
 * sequence and boxes the float into a FloatValue. When the cast may see an empty operand, it sends
 * the empty case to a label that pushes null instead.
 */
using System;
using net.sf.saxon.expr;
using net.sf.saxon.type;
using net.sf.saxon.value;
using org.objectweb.asm.commons;
using org.objectweb.asm;
using com.weldelia.ee.bytecode.util;

namespace com.weldelia.ee.bytecode.converter
{
    public class StringToFloatCompiler : ConverterCompiler
    {
        /// <exception cref="CannotCompileException"/>
        public override void compileToPrimitive(CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
        {
            CastExpression castExpression = (CastExpression)expression;
            net.sf.saxon.expr.Expression lhs = castExpression.getBaseExpression();
            net.sf.saxon.type.AtomicType att = castExpression.getTargetType();
            net.sf.saxon.type.Converter cnv = castExpression.getConverter();
            Generator generator = compiler.getCurrentGenerator();
            GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
            TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
            net.sf.saxon.type.AtomicType paType = (net.sf.saxon.type.AtomicType) lhs.getItemType();
            // Set to 1 when the cast's cardinality permits an empty result and 0 otherwise; only
            // whether it is nonzero is tested afterwards.
            int cardinalityToFix = Cardinality.allowsZero(castExpression.getCardinality()) ? 1 : 0;
            ExpressionCompiler.visitAnnotation(compiler, "StringToFloatConverter-Primitive");
            // When empty input is possible, only an UnwindAndJump strategy is accepted, and any
            // other one raises IllegalArgumentException before the operand is compiled.
            if (cardinalityToFix != 0 && !(onEmpty is OnEmpty.UnwindAndJump)) {
                throw new java.lang.IllegalArgumentException();
            }
            // local variable holder for CharSequence, our argument type
            compiler.compileToPrimitive(lhs, typeof(java.lang.CharSequence), onEmpty);
            // The string is kept in a local because the exception handler needs it for the error
            // message, and the JVM clears the operand stack when the exception is thrown.
            int holder = methodInfo.allocateLocal(typeof(java.lang.CharSequence));
            generator.storeLocal(holder);
            // Pushing the converter and then reloading the string puts the receiver below the
            // argument, which is the order the stringToNumber instance call expects.
            ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration().getConversionRules().getStringToDoubleConverter());
            generator.loadLocal(holder);
            LabelInfo l0 = methodInfo.newLabel("L0_castExpr");
            LabelInfo l1 = methodInfo.newLabel("L1_castExpr");
            LabelInfo l2 = methodInfo.newLabel("L2_castExpr");
            LabelInfo doneCast = methodInfo.newLabel("doneCast");
            // The protected range runs from l0 to l1, so only the parse and the double-to-float
            // narrowing are covered; l2 marks the handler.
            generator.visitTryCatchBlock(l0, l1, l2, "java/lang/NumberFormatException");
            methodInfo.placeLabel(l0);
            generator.invokeInstanceMethod(typeof(net.sf.saxon.type.StringToDouble), "stringToNumber", new java.lang.Class[] { typeof(java.lang.CharSequence) });
            //cast from double to float
            generator.cast(org.objectweb.asm.Type.DOUBLE_TYPE, org.objectweb.asm.Type.FLOAT_TYPE);
            methodInfo.placeLabel(l1);
            // The success path jumps over the handler code; the jump itself lies outside the
            // protected range.
            generator.goTo(doneCast.label());
            methodInfo.placeLabel(l2);
            // The handler reports FORG0001 with a message template that draws {$1} from the saved
            // string local.
            compiler.generateParameterizedDynamicError(new MessageTemplate(generator, "Cannot cast string to float: {$1}", holder), "FORG0001", castExpression.getLocation(), false);
            methodInfo.placeLabel(doneCast);
            // The local is released only after both paths merge, because the handler reads it.
            methodInfo.releaseLocal(holder);
        }

        /// <exception cref="CannotCompileException"/>
        public override void compileToItem(CompilerService compiler, Expression expression)
        {
            CastExpression castExpression = (CastExpression)expression;
            net.sf.saxon.expr.Expression lhs = castExpression.getBaseExpression();
            net.sf.saxon.type.AtomicType att = castExpression.getTargetType();
            net.sf.saxon.type.Converter cnv = castExpression.getConverter();
            Generator generator = compiler.getCurrentGenerator();
            GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
            TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
            net.sf.saxon.type.AtomicType paType = (net.sf.saxon.type.AtomicType)
                    lhs.getItemType();
            int cardinalityToFix = Cardinality.allowsZero(castExpression.getCardinality()) ? 1 : 0;
            ExpressionCompiler.visitAnnotation(compiler, "StringToFloatConverter-Item");
            // Both branches end with a single reference on the stack: the FloatValue, or null for
            // empty input.
            if (cardinalityToFix != 0) {
                // must replace the null with an Empty Sequence.
                LabelInfo returnEmpty = methodInfo.newLabel("returnEmpty");
                LabelInfo end = methodInfo.newLabel("end");
                // An empty operand makes compileToPrimitive jump straight to returnEmpty, which
                // skips the boxing call.
                compileToPrimitive(compiler, expression, typeof(java.lang.CharSequence),
                        new OnEmpty.UnwindAndJump(returnEmpty));
                generator.invokeStaticMethod(typeof(net.sf.saxon.value.FloatValue), "makeFloatValue", new java.lang.Class[] { java.lang.Float.TYPE });
                generator.goTo(end);
                // return EmptySequence instead.
                methodInfo.placeLabel(returnEmpty);
                generator.pushNull();
                methodInfo.placeLabel(end);
            } else {
                // The cardinality excludes empty input, so OnEmpty.UNREACHABLE is used here.
                compileToPrimitive(compiler, expression, typeof(java.lang.CharSequence), OnEmpty.UNREACHABLE);
                // convert from float to FloatValue as the ValueRepresentation.
                generator.invokeStaticMethod(typeof(net.sf.saxon.value.FloatValue), "makeFloatValue", new java.lang.Class[] { java.lang.Float.TYPE });
            }
        }
    }
}
