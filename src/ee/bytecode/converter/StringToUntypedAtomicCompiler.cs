/*
 * Emits bytecode for casting a string-valued expression to an UntypedAtomicValue.
 * compileToPrimitive only evaluates the operand as a String and passes the caller's empty-input
 * strategy through unchanged. compileToItem allocates an UntypedAtomicValue, duplicates the
 * reference and then compiles the operand. It then calls the object's CharSequence constructor.
 * When the operand may be empty, it also records the two pending references in an unwind stack, so
 * that the empty case can jump to a label that pushes null.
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
    public class StringToUntypedAtomicCompiler : ConverterCompiler
    {
        /// <exception cref="CannotCompileException"/>
        public override void compileToPrimitive(CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
        {
            CastExpression castExpression = (CastExpression)expression;
            net.sf.saxon.expr.Expression lhs = castExpression.getBaseExpression();
            ExpressionCompiler.visitAnnotation(compiler, "StringToUntypedAtomicConverter-Primitive");
            // No conversion instructions are emitted, because the string itself serves as the
            // primitive result.
            compiler.compileToPrimitive(lhs, typeof(java.lang.String), onEmpty);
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
            net.sf.saxon.type.AtomicType paType = (net.sf.saxon.type.AtomicType)lhs.getItemType();
            int cardinalityToFix = Cardinality.allowsZero(castExpression.getCardinality()) ? 1 : 0;
            ExpressionCompiler.visitAnnotation(compiler, "StringToUntypedAtomicConverter-Item");
            if (cardinalityToFix != 0) {
                // must replace the null with an Empty Sequence.
                LabelInfo returnEmpty = methodInfo.newLabel("returnEmpty");
                // The two entries mirror the uninitialized object and its duplicate that
                // newInstance and dup leave on the operand stack before the operand runs, so a
                // jump to returnEmpty taken inside the operand can account for them.
                java.util.Stack unwindStack = new java.util.Stack();
                unwindStack.push((java.lang.Class)typeof(UntypedAtomicValue));
                unwindStack.push((java.lang.Class)typeof(UntypedAtomicValue));
                OnEmpty.UnwindAndJump unwindAndJump = new OnEmpty.UnwindAndJump(unwindStack, returnEmpty);
                LabelInfo end = methodInfo.newLabel("end");
                // The object is allocated before the operand so that the string ends up above the
                // two references, which is the order invokeConstructor needs.
                generator.newInstance(org.objectweb.asm.Type.getType(typeof(UntypedAtomicValue)));
                generator.dup();
                compileToPrimitive(compiler, expression, typeof(java.lang.String), unwindAndJump);
                generator.invokeConstructor(typeof(UntypedAtomicValue), new java.lang.Class[] { typeof(java.lang.CharSequence)  });
                // Once the constructor call is emitted, those references are either consumed or
                // become the result, so both entries are removed; this is compile-time bookkeeping
                // and emits no instructions.
                unwindAndJump.getUnwindStack().pop();
                unwindAndJump.getUnwindStack().pop();
                generator.goTo(end);
                // return EmptySequence instead.
                methodInfo.placeLabel(returnEmpty);
                // Null stands for the empty result, so exactly one reference is on the stack when
                // control reaches end.
                generator.pushNull();
                methodInfo.placeLabel(end);
            } else {
                // create an UntypedAtomicValue from the String argument
                generator.newInstance(org.objectweb.asm.Type.getType(typeof(UntypedAtomicValue)));
                generator.dup();
                compileToPrimitive(compiler, expression, typeof(java.lang.String), OnEmpty.UNREACHABLE);
                generator.invokeConstructor(typeof(UntypedAtomicValue), new java.lang.Class[] { typeof(java.lang.CharSequence) });
            }
        }
    }
}
