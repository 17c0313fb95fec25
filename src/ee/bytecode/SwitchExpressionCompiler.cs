/*
 * Emits bytecode for a switch expression in item, iterator or push mode. The subject is evaluated
 * to one atomic value, turned into a comparison key using the switch's collation and the context's
 * implicit timezone, and looked up in a map that is built at compile time from case keys to
 * separately compiled case actions. A hit invokes the stored action in the requested mode; a miss
 * or an empty subject runs the otherwise branch, which is compiled inline. The three public
 * methods differ only in the mode code they pass.
 */
using System;
using ikvm.@internal;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.ee.bytecode.util;
using Generator = com.weldelia.ee.bytecode.util.Generator;
using GeneratedMethodInfo = com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
using net.sf.saxon.expr;
using net.sf.saxon.expr.sort;
using net.sf.saxon.lib;
using net.sf.saxon.value;
using com.weldelia.ee.optim;
using HashMap = java.util.HashMap;
using ArrayList = java.util.ArrayList;

namespace com.weldelia.ee.bytecode {
using System.Runtime.CompilerServices;


public class SwitchExpressionCompiler : ToIteratorCompiler {
    /// <summary>
    /// Mode 1 is item, 2 is iterator and 4 is push. The mode picks the annotation suffix, the
    /// method called on a matched action and how the otherwise branch is compiled; only these three
    /// values select a call.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    [LineNumberTable(new byte[]{
        159, 191, 135, 103, 135, 102, 154, 102, 130, 102, 130, 198, 127, 1, 104, 109,
        109, 237, 71, 104, 136, 110, 109, 102, 109, 102, 104, 232, 75, 107, 103, 108,
        102, 118, 255, 15, 69, 111, 102, 126, 102, 109, 102, 136, 104, 107, 102, 154,
        126, 130, 126, 130, 222, 136, 104, 154, 108, 130, 108, 130, 204, 106})]
    ///throws(com.weldelia.ee.bytecode.util.CannotCompileException)
    private void compileGeneric(CompilerService compiler, Expression expression, int mode) {
        SwitchExpression sw = ((SwitchExpression) expression);
        Generator gen = compiler.getCurrentGenerator();
        GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
        string modeString = "";
        if ((mode == 1)) {
            modeString = "Item";
        }
        if ((mode == 2)) {
            modeString = "Itr";
        }
        if ((mode == 4)) {
            modeString = "Push";
        }
        ExpressionCompiler.visitAnnotation(compiler, "SwitchExpressionCompiler-" + modeString);
        ExpressionCompiler.visitLineNumber(compiler, gen, expression);
        LabelInfo done = methodInfo.newLabel("SwitchDone");
        LabelInfo otherwise = methodInfo.newLabel("SwitchOtherwise");
        LabelInfo foundMatch = methodInfo.newLabel("SwitchFoundCase");
        Expression subject = sw.getSubjectExpression();
        compiler.compileToItem(subject);
        // When the subject may be empty, a null item is popped before jumping to the otherwise
        // branch, so that label is always entered with an empty stack.
        if (Cardinality.allowsZero(subject.getCardinality())) {
            LabelInfo isOK = methodInfo.newLabel("SwitchNotNull");
            gen.dup();
            gen.ifNonNull(isOK.label());
            gen.pop();
            gen.goTo(otherwise);
            methodInfo.placeLabel(isOK);
        }
        // The stack now holds the atomic subject, then false, the collation and the implicit
        // timezone, matching getXPathComparable's (boolean, StringCollator, int) parameters.
        gen.checkClass(ClassLiteral<net.sf.saxon.value.AtomicValue>.Value);
        gen.push(false);
        ExpressionCompiler.allocateStatic(compiler, sw.getCollation());
        compiler.generateGetContext();
        gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getImplicitTimezone", new java.lang.Class[0]);
        gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.value.AtomicValue>.Value, "getXPathComparable", new java.lang.Class[]{java.lang.Boolean.TYPE, ClassLiteral<net.sf.saxon.lib.StringCollator>.Value, java.lang.Integer.TYPE});
        // The map is built now, while this method is generated, and stored as a static. Swap puts
        // it under the key so that Map.get is called on the map with the key as its argument.
        ExpressionCompiler.allocateStatic(compiler, compileMap(compiler, sw, mode));
        gen.swap();
        gen.invokeInstanceMethod(ClassLiteral<java.util.Map>.Value, "get", new java.lang.Class[]{ClassLiteral<java.lang.Object>.Value});
        // A null from get means no case key matched. As with the subject check, the null is popped
        // so the otherwise branch starts with an empty stack.
        gen.dup();
        gen.ifNonNull(foundMatch.label());
        gen.pop();
        gen.goTo(otherwise);
        methodInfo.placeLabel(foundMatch);
        // A matched case runs through its separately compiled action, called with the current
        // context, rather than through inline code.
        gen.checkClass(ClassLiteral<net.sf.saxon.expr.Expression>.Value);
        compiler.generateGetContext();
        if ((mode == 1)) {
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.Expression>.Value, "evaluateItem", new java.lang.Class[]{ClassLiteral<net.sf.saxon.expr.XPathContext>.Value});
        }
        if ((mode == 2)) {
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.Expression>.Value, "iterate", new java.lang.Class[]{ClassLiteral<net.sf.saxon.expr.XPathContext>.Value});
        }
        if ((mode == 4)) {
            gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.Expression>.Value, "process", new java.lang.Class[]{ClassLiteral<net.sf.saxon.expr.XPathContext>.Value});
        }
        // Without this jump, a matched case would fall through into the otherwise code.
        gen.goTo(done);
        methodInfo.placeLabel(otherwise);
        if ((mode == 1)) {
            compiler.compileToItem(sw.getOtherwiseExpression());
        }
        if ((mode == 2)) {
            compiler.compileToIterator(sw.getOtherwiseExpression());
        }
        if ((mode == 4)) {
            compiler.compileToPush(sw.getOtherwiseExpression());
        }
        methodInfo.placeLabel(done);
    }
    
    /// <summary>
    /// The case map links each key to an index in the actions list. Each action is compiled once,
    /// in the same mode, under the name case0, case1 and so on, and the result maps each key
    /// directly to its compiled action. For example, keys a→0, b→0 and c→1 with two actions give
    /// a→case0, b→case0 and c→case1, where a and b share one object.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    ///throws(com.weldelia.ee.bytecode.util.CannotCompileException)
    [Signature("(Lcom/weldelia/ee/bytecode/util/CompilerService;Lcom/weldelia/ee/optim/SwitchExpress" +
        "ion;I)Ljava/util/Map<Lnet/sf/saxon/expr/sort/AtomicMatchKey;Lnet/sf/saxon/expr" +
        "/Expression;>;")]
    [LineNumberTable(new byte[]{
        110, 103, 108, 103, 102, 112, 100, 63, 12, 135, 100, 159, 3, 233, 58, 235, 
        73, 127, 5, 127, 6, 98})]
    private java.util.Map compileMap(CompilerService compiler, SwitchExpression exp, int mode) {
        java.util.Map map = exp.getCaseMap();
        java.util.Map targets = new HashMap(map.size());
        java.util.List actions = exp.getActions();
        ArrayList actionTargets = new ArrayList();
        for (int i = 0; (i < actions.size()); i++) {
            CompiledExpression action = compiler.compileToByteCode(((Operand) actions.@get(i)).getChildExpression(), ("case" + i), mode);
            // If any action cannot be compiled, the whole switch is rejected, and the error is
            // reported against that action's expression.
            if ((action == null)) {
                CannotCompileException.__clinit();
                Expression @ref = ((Operand) actions.@get(i)).getChildExpression();
                throw new com.weldelia.ee.bytecode.util.CannotCompileException(@ref);
            }
            actionTargets.add(action);
        }
        java.util.Iterator iter = map.entrySet().iterator();
        while (iter.hasNext()) {
            java.util.Map.Entry entry = ((java.util.Map.Entry) iter.next());
            targets.put(entry.getKey(), actionTargets.@get(((java.lang.Integer) entry.getValue()).intValue()));
        }
        return targets;
    }
    
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    [LineNumberTable(new byte[]{
        159, 168, 107})]
    ///throws(com.weldelia.ee.bytecode.util.CannotCompileException)
    public override void compileToItem(CompilerService compiler, Expression expression) {
        compileGeneric(compiler, expression, 1);
    }
    
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    [LineNumberTable(new byte[]{
        159, 173, 107})]
    ///throws(com.weldelia.ee.bytecode.util.CannotCompileException)
    public override void compileToPush(CompilerService compiler, Expression expression) {
        compileGeneric(compiler, expression, 4);
    }
    
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    [LineNumberTable(new byte[]{
        159, 178, 107})]
    ///throws(com.weldelia.ee.bytecode.util.CannotCompileException)
    public override void compileToIterator(CompilerService compiler, Expression expression) {
        compileGeneric(compiler, expression, 2);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    [LineNumberTable(22)]
    public SwitchExpressionCompiler() {
    }
}
} // end of namespace com.weldelia.ee.bytecode
