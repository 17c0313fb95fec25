/*
 * Compiles a doc() call into bytecode that leaves either a document node or null on the stack. A
 * null argument item jumps straight to endDoc and becomes the result, so an empty argument yields
 * an empty result. Otherwise the argument's string value goes to DocumentFn.makeDoc with the
 * static base URI, the dynamic context and the Doc expression itself as locator. A null from
 * makeDoc raises the dynamic error FODC0002.
 */
using System.Runtime.CompilerServices;
using com.weldelia.ee.bytecode;
using com.weldelia.ee.bytecode.util;
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.value;
using org.objectweb.asm.commons;

namespace com.weldelia.ee.bytecode
{
    public class DocCompiler : ToItemCompiler
    {
        [LineNumberTable(new byte[]
        {
            159, 164, 103, 105, 103, 103, 104, 110, 110, 110,
            104, 107, 103, 107, 102, 109, 136, 105, 118, 103,
            102, 108, 103, 127, 31, 110, 104, 104, 141, 114,
            134, 104, 105, 104, 105, 139
        })]
        public override void compileToItem(CompilerService compiler, Expression expression)
        {
            Doc doc = (Doc)expression;
            Expression argument = doc.getArguments()[0];
            string staticBaseURI = doc.getStaticBaseURI();
            Generator currentGenerator = compiler.getCurrentGenerator();
            GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
            LabelInfo notNullDoc = currentMethod.newLabel("notNullDoc");
            LabelInfo doneDoc = currentMethod.newLabel("doneDoc");
            LabelInfo endDoc = currentMethod.newLabel("endDoc");
            ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
            ExpressionCompiler.visitAnnotation(compiler, "Doc");
            compiler.compileToItem(argument);
            currentGenerator.checkClass(ClassLiteral<AtomicValue>.Value);
            // The dup leaves one copy for the null test and one for getStringValue. On the null
            // path the remaining copy is the value that arrives at endDoc.
            currentGenerator.dup();
            currentGenerator.ifNonNull(notNullDoc.label());
            currentGenerator.goTo(endDoc);
            currentMethod.placeLabel(notNullDoc);
            currentGenerator.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "getStringValue");
            currentGenerator.push(staticBaseURI);
            compiler.generateGetContext();
            // The Doc expression is pushed as a static so that it fills the SourceLocator
            // parameter of makeDoc.
            ExpressionCompiler.allocateStatic(compiler, (Doc)expression);
            currentGenerator.push(false);
            currentGenerator.invokeStaticMethod(ClassLiteral<DocumentFn>.Value, "makeDoc", new Class[]
            {
                ClassLiteral<string>.Value,
                ClassLiteral<string>.Value,
                ClassLiteral<net.sf.saxon.expr.XPathContext>.Value,
                ClassLiteral<javax.xml.transform.SourceLocator>.Value,
                Boolean.TYPE
            });
            // The loaded document is stored so it can be tested for null and then reloaded as the
            // result.
            int docVar = currentMethod.allocateLocal(ClassLiteral<NodeInfo>.Value);
            currentGenerator.storeLocal(docVar);
            currentGenerator.loadLocal(docVar);
            currentGenerator.ifNonNull(doneDoc.label());
            // Builds the FODC0002 error with this expression's location, and throwException then
            // throws it.
            compiler.generateDynamicError("Failed to load document", "FODC0002", expression.getLocation(), false);
            currentGenerator.throwException();
            currentGenerator.goTo(endDoc);
            currentMethod.placeLabel(doneDoc);
            currentGenerator.loadLocal(docVar);
            // Both the empty-argument path and the success path reach endDoc with exactly one
            // value on the stack.
            currentMethod.placeLabel(endDoc);
            currentMethod.releaseLocal(docVar);
        }

        [LineNumberTable(17)]
        public DocCompiler()
        {
        }
    }
}
