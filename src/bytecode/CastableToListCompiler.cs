/*
 * Emits bytecode that tests whether a single atomic value is castable to a list type.
 * compileToBoolean takes the value's string form and asks the target list type for its typed
 * value, using the expression's namespace resolver and the configuration's conversion rules. It
 * then passes the result to effectiveBooleanValue(SequenceIterator) on the generated object.
 * generateMethod writes that method: it drains the iterator and returns true, or false if an
 * XPathException is thrown while iterating. An empty operand yields the expression's allow-empty
 * setting instead.
 */
using System;
using com.weldelia.bytecode;
using com.weldelia.bytecode.util;
using ikvm.@internal;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.value;
using org.objectweb.asm;
using org.objectweb.asm.commons;
using Type = org.objectweb.asm.Type;
namespace com.weldelia.bytecode{
public class CastableToListCompiler : ToBooleanCompiler
{
    [LineNumberTable(21)]
    public CastableToListCompiler()
    {
    }
    /// <summary>
    /// The generated code leaves one boolean at the end label. It is the allow-empty flag when the
    /// operand is empty, and otherwise the result of the effectiveBooleanValue call.
    /// </summary>
    [Throws("com.weldelia.bytecode.util.CannotCompileException")]
    [LineNumberTable(new byte[]
    {
        159, 168, 103, 103, 135, 103, 104, 107, 110, 142, 
        109, 103, 107, 102, 109, 102, 108, 104, 105, 103, 
        102, 118, 104, 100, 138, 140, 104, 159, 15, 102, 
        166, 191, 20, 2, 193, 168, 105
    })]
    public override void compileToBoolean(CompilerService compiler, Expression expression)
    {
        CastableToList cexpr = (CastableToList)expression;
        Expression baseExpr = cexpr.getBaseExpression();
        ListType target = cexpr.getTargetType();
        Generator gen = compiler.getCurrentGenerator();
        GeneratedMethodInfo method = compiler.getCurrentMethod();
        ExpressionCompiler.visitAnnotation(compiler, "CastableToList-boolean");
        LabelInfo notnull = method.newLabel("NotNull-CastableList");
        LabelInfo end = method.newLabel("end-CastableList");
        ConversionRules rules = compiler.getConfiguration().getConversionRules();
        compiler.compileToItem(baseExpr);
        // The item is cast to AtomicValue and duplicated, so the null test leaves a copy for the
        // non-empty path.
        gen.checkClass(ClassLiteral<AtomicValue>.Value);
        gen.dup();
        gen.ifNonNull(notnull.label());
        gen.pop();
        gen.push(cexpr.isAllowEmpty());
        gen.goTo(end);
        method.placeLabel(notnull);
        ExpressionCompiler.allocateStatic(compiler, target);
        // The swap places the ListType below the value, giving the receiver-then-arguments order
        // getTypedValue needs: target, string, resolver, rules.
        gen.swap();
        gen.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "getStringValueCS");
        NamespaceResolver namespaceResolver = cexpr.getNamespaceResolver();
        if (namespaceResolver != null)
        {
            ExpressionCompiler.allocateStatic(compiler, namespaceResolver);
        }
        else
        {
            // A null resolver is pushed when the expression has none, so the three-argument call
            // still receives three values.
            gen.push((string)null);
        }
        ExpressionCompiler.allocateStatic(compiler, rules);
        gen.invokeInstanceMethod(ClassLiteral<SimpleType>.Value, "getTypedValue", ClassLiteral<java.lang.CharSequence>.Value, 
            ClassLiteral<NamespaceResolver>.Value, ClassLiteral<ConversionRules>.Value);
        // this is placed under the typed-value result, so effectiveBooleanValue is invoked on the
        // generated object with that result as its argument.
        gen.loadThis();
        gen.swap();
        try
        {
            gen.invokeInstanceMethod(ClassLiteral<GeneratedCode>.Value, "effectiveBooleanValue", ClassLiteral<SequenceIterator>.Value);
        }
        catch (java.lang.AssertionError)
        {
        }
        // The expression is registered with this compiler through addNewMethod. generateMethod
        // below writes a method with the same effectiveBooleanValue(SequenceIterator) descriptor
        // called above.
        compiler.addNewMethod(this, expression);
        method.placeLabel(end);
    }
    /// <summary>
    /// Writes a public effectiveBooleanValue(SequenceIterator) method declared to throw
    /// XPathException. It is written in its own method-info context, pushed at the start and popped
    /// at the end.
    /// </summary>
    [LineNumberTable(new byte[]
    {
        28, 107, 116, 106, 105, 104, 135, 109, 103, 104, 
        109, 109, 109, 109, 177, 104, 109, 104, 118, 109, 
        136, 104, 103, 173, 104, 107, 102, 135, 104, 134, 
        223, 0, 226, 61, 98, 103, 143, 102
    })]
    public override void generateMethod(CompilerService compiler, Expression expression, ClassVisitor cv)
    {
        Method method = Method.getMethod("boolean effectiveBooleanValue(net.sf.saxon.om.SequenceIterator)");
        Type[] exceptionTypes = new Type[]
        {
            Type.getType(ClassLiteral<net.sf.saxon.trans.XPathException>.Value)
        };
        Generator generator = new Generator(1, method, exceptionTypes, cv);
        compiler.pushNewMethodInfo(generator, false, 0);
        ExpressionCompiler.visitLineNumber(compiler, generator, expression);
        GeneratedMethodInfo method2 = compiler.getCurrentMethod();
        int iterVar = method2.allocateLocal(ClassLiteral<SequenceIterator>.Value);
        generator.loadArg(0);
        generator.storeLocal(iterVar);
        LabelInfo end = method2.newLabel("end-CastableList");
        LabelInfo l0 = method2.newLabel("L0");
        LabelInfo l2 = method2.newLabel("L1");
        LabelInfo l3 = method2.newLabel("L2");
        // The try range covers the whole loop from l0 to l2, and any XPathException thrown inside
        // it lands at l3.
        generator.visitTryCatchBlock(l0, l2, l3, "net/sf/saxon/trans/XPathException");
        method2.placeLabel(l0);
        LabelInfo testLab = method2.placeNewLabel("while_CastableList");
        // Each next call forces the next typed value to be produced, so a conversion error
        // surfaces here as an exception; a null ends the loop with true.
        generator.loadLocal(iterVar);
        generator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next");
        generator.ifNull(l2.label());
        generator.goTo(testLab);
        method2.placeLabel(l2);
        generator.push(true);
        generator.goTo(end.label());
        // The handler pops the caught exception and returns false, so any XPathException while
        // iterating means not castable.
        method2.placeLabel(l3);
        ExpressionCompiler.visitAnnotation(compiler, "Catch");
        generator.pop();
        generator.push(false);
        method2.placeLabel(end);
        generator.returnValue();
        // If finishing the method fails with an exception that maps to a Java exception, it is
        // printed to the error stream rather than propagated; other exceptions are rethrown.
        try
        {
            generator.endMethod();
        }
        catch (Exception ex)
        {
            java.lang.Exception e = ByteCodeHelper.MapException<java.lang.Exception>(ex, ByteCodeHelper.MapFlags.None);
            if (e == null)
            {
                throw;
            }
            java.lang.Throwable.instancehelper_printStackTrace(e);
            java.lang.System.err.println("*** end method failed");
        }
        // Popping restores the caller's method info, which was replaced by the push at the start.
        compiler.popCurrentMethodInfo();
    }
}
}
