/*
 * Compiles a partial function application into a CurriedFunction built from the base function item
 * and an array of argument values. Supplied arguments are evaluated eagerly and materialized into
 * the array, while placeholder positions are left null. The CurriedFunction is constructed inside
 * a try block. Its handler adds the expression's location and the current context to any
 * XPathException and then rethrows it.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.trans;
using ikvm.@internal;
using org.objectweb.asm;
using org.objectweb.asm.commons;
using com.weldelia.ee.bytecode;
using com.weldelia.ee.bytecode.util;
using com.weldelia.functions.hof;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using Type = org.objectweb.asm.Type;

namespace com.weldelia.ee.bytecode
{

    /// <summary>
    /// Compile support for partial function applications.
    /// </summary>
    public class PartialApplyCompiler : ToItemCompiler
    {

        [LineNumberTable(18)]
        public PartialApplyCompiler()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void compileToItem(CompilerService compiler, Expression expression)
        {
            Generator generator = compiler.getCurrentGenerator();
            GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            ExpressionCompiler.visitAnnotation(compiler, "PartialApplyCompiler - " + expression.getExpressionName());
            ExpressionCompiler.visitLineNumber(compiler, generator, expression);
            PartialApply pa = (PartialApply)expression;
            compiler.compileToItem(pa.getBaseExpression());
            generator.checkClass(ClassLiteral<Function>.Value);
            // The array has one slot per argument position, placeholders included.
            generator.push(pa.getNumberOfArguments());
            generator.newArray(Type.getType(ClassLiteral<Sequence>.Value));
            int arrayVar = currentMethod.allocateLocal(ClassLiteral<Sequence[]>.Value);
            generator.storeLocal(arrayVar);

            ExpressionCompiler.visitAnnotation(compiler, "ArrayCreated - ");
            
            for (int i = 0; i < pa.getNumberOfArguments(); i++) {
                Expression arg = pa.getArgument(i);
                // A null argument is a placeholder, and its array slot is stored as null.
                if (arg == null) {
                    generator.loadLocal(arrayVar);
                    generator.push(i);
                    generator.push((string)null);
                    generator.arrayStore(Type.getType(ClassLiteral<Sequence>.Value));
                } else {
                    generator.loadLocal(arrayVar);
                    generator.push(i);
                    // Each supplied argument is evaluated now through its iterator and
                    // materialized into a Sequence, so its value is fixed when the partial
                    // application is evaluated.
                    compiler.compileToIterator(arg);
                    generator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "materialize");
                    generator.arrayStore(Type.getType(ClassLiteral<Sequence>.Value));
                }
            }

            LabelInfo endPA = currentMethod.newLabel("endPartialApply");
            LabelInfo beginTry = currentMethod.newLabel("L0");
            LabelInfo endTry = currentMethod.newLabel("L1");
            LabelInfo handler = currentMethod.newLabel("L2");

            // The protected range covers only the CurriedFunction construction; the argument
            // evaluation above lies outside it.
            generator.visitTryCatchBlock(beginTry, endTry, handler, "net/sf/saxon/trans/XPathException");
            currentMethod.placeLabel(beginTry);
            generator.newInstance(ClassLiteral<CurriedFunction>.Value);
            generator.dup();

            // With the function below them, the stack is function, CurriedFunction,
            // CurriedFunction. dup2X1 then pop2 turns this into CurriedFunction, CurriedFunction,
            // function, putting the function in argument position for the constructor.
            generator.dup2X1();
            generator.pop2();

            generator.loadLocal(arrayVar);
            generator.invokeConstructor(ClassLiteral<CurriedFunction>.Value,
                    ClassLiteral<Function>.Value,
                    ClassLiteral<Sequence[]>.Value);

            currentMethod.placeLabel(endTry);

            generator.goTo(endPA.label());

            currentMethod.placeLabel(handler);
            ExpressionCompiler.visitAnnotation(compiler, "PartialApply-Catch");
            // Each dup keeps the exception on the stack across the location and context calls, so
            // throwException rethrows the same exception object.
            generator.dup();
            ExpressionCompiler.allocateStatic(compiler, pa.getLocation());
            generator.invokeInstanceMethod(ClassLiteral<XPathException>.Value,
                    "maybeSetLocation", ClassLiteral<net.sf.saxon.expr.parser.Location>.Value);
            generator.dup();

            compiler.generateGetContext();
            generator.invokeInstanceMethod(ClassLiteral<XPathException>.Value,
                    "maybeSetContext", ClassLiteral<XPathContext>.Value);
            generator.throwException();

            currentMethod.placeLabel(endPA);

            // Released after endPA, once both the normal path and the handler path have been
            // emitted.
            currentMethod.releaseLocal(arrayVar);
        }

    }
}
