/*
 * Generates bytecode for a castable test whose target is a list type. compileToBoolean emits
 * inline code that evaluates the operand to a single item. An empty operand yields the
 * expression's allow-empty flag directly. Otherwise the item's string value goes through the list
 * type's getTypedValue, and the result is passed to an effectiveBooleanValue method on the
 * generated class. generateMethod emits that method: it drains the iterator and returns true, or
 * false if reading it throws an XPathException.
 */
using System;
using IKVM.Runtime;
using ikvm.@internal;
using org.objectweb.asm;
using org.objectweb.asm.commons;
using com.weldelia.ee.bytecode;
using com.weldelia.ee.bytecode.util;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.ee.bytecode {
    using Class = java.lang.Class;
    public class CastableToListCompiler : ToBooleanCompiler {
        public CastableToListCompiler() {
        }

        public override void compileToBoolean(CompilerService compiler, Expression expression) {
            CastableToList expr = (CastableToList)expression;
            Expression operand = expr.getBaseExpression();
            ListType type = expr.getTargetType();
            Generator generator = compiler.getCurrentGenerator();
            GeneratedMethodInfo code = compiler.getCurrentMethod();
            visitAnnotation(compiler, "CastableToList-boolean");
            LabelInfo notNull = code.newLabel("NotNull-CastableList");
            LabelInfo end = code.newLabel("end-CastableList");
            ConversionRules rules = compiler.getConfiguration().getConversionRules();
            compiler.compileToItem(operand);
            // A null reference after the cast stands for an empty operand.
            generator.checkClass(ClassLiteral<AtomicValue>.Value);
            // The duplicate is consumed by the null test; on the null branch the remaining copy is
            // popped, so an empty operand is castable exactly when empty is allowed.
            generator.dup();
            generator.ifNonNull(notNull.label());
            generator.pop();
            generator.push(expr.isAllowEmpty());
            generator.goTo(end);
            code.placeLabel(notNull);
            // The stack goes from [item] to [type, item] after the swap, then to [type, string],
            // [type, string, resolver], [type, string, resolver, rules], and getTypedValue reduces
            // it to one result.
            allocateStatic(compiler, type);
            generator.swap();
            generator.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new Class[0]);
            NamespaceResolver resolver = expr.getNamespaceResolver();
            if (resolver != null) {
                allocateStatic(compiler, resolver);
            } else {
                // A null placeholder keeps the argument count at three when the expression has no
                // resolver.
                generator.push((string)null);
            }
            allocateStatic(compiler, rules);
            generator.invokeInstanceMethod(ClassLiteral<SimpleType>.Value, "getTypedValue", new Class[] {ClassLiteral<java.lang.CharSequence>.Value, ClassLiteral<NamespaceResolver>.Value, ClassLiteral<ConversionRules>.Value});
            // The swap puts this beneath the result, so the instance method below receives the
            // result as its iterator argument and leaves one boolean.
            generator.loadThis();
            generator.swap();

            try
            {
                generator.invokeInstanceMethod(ClassLiteral<GeneratedCode>.Value, "effectiveBooleanValue", new Class[] {ClassLiteral<SequenceIterator>.Value});
            } catch (java.lang.AssertionError) {
            }
            // Passes this compiler and the expression to addNewMethod; generateMethod builds the
            // body for the call emitted above.
            compiler.addNewMethod(this, expression);
            code.placeLabel(end);
        }

        /// <exception cref="CannotCompileException"/>
        public override void generateMethod(CompilerService compiler, Expression expression, ClassVisitor cv) {
            // The descriptor must match the one invoked from compileToBoolean.
            Method method = Method.getMethod("boolean effectiveBooleanValue(net.sf.saxon.om.SequenceIterator)");
            Generator generator = new Generator(org.objectweb.asm.Opcodes.ACC_PUBLIC, method, true, cv);
            compiler.pushNewMethodInfo(generator, false, 0);
            visitLineNumber(compiler, generator, expression);
            GeneratedMethodInfo code = compiler.getCurrentMethod();
            // The iterator argument is copied into a local so the loop can reload it on each pass.
            int loopVar = code.allocateLocal(ClassLiteral<SequenceIterator>.Value);
            generator.loadArg(0);
            generator.storeLocal(loopVar);
            LabelInfo end = code.newLabel("end-CastableList");
            LabelInfo tryStart = code.newLabel("L0");
            LabelInfo tryEnd = code.newLabel("L1");
            LabelInfo tryHandler = code.newLabel("L2");
            // The protected range runs from L0 to L1 and covers every next() call, so an
            // XPathException raised while producing an item jumps to L2.
            generator.visitTryCatchBlock(tryStart, tryEnd, tryHandler, "net/sf/saxon/trans/XPathException");
            code.placeLabel(tryStart);
            // Items are discarded; only whether iteration finishes matters. For example, three
            // valid tokens loop three times and then return true.
            LabelInfo loop = code.placeNewLabel("while_CastableList");
            generator.loadLocal(loopVar);
            generator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new Class[0]);
            generator.ifNull(tryEnd.label());
            generator.goTo(loop);
            code.placeLabel(tryEnd);
            generator.push(true);
            generator.goTo(end.label());
            code.placeLabel(tryHandler);
            visitAnnotation(compiler, "Catch");
            // On entry to the handler the exception is on the stack; it is replaced by false so
            // that both paths reach end with one boolean.
            generator.pop();
            generator.push(false);
            code.placeLabel(end);
            generator.returnValue();
            // A Java exception from endMethod is printed and compilation continues; anything that
            // does not map to a Java exception is rethrown.
            try
            {
                generator.endMethod();
            } catch(Exception _ex) {
                java.lang.Exception ex = ByteCodeHelper.MapException<java.lang.Exception>(_ex, ByteCodeHelper.MapFlags.None);
                if (ex == null) {
                    throw;
                }
                java.lang.Throwable.instancehelper_printStackTrace(ex);
                java.lang.System.err.println("*** end method failed");
            }
            // Pops the method info pushed at the start, restoring the caller's generator context.
            compiler.popCurrentMethodInfo();
        }
    }
}
