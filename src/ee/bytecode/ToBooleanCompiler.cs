/*
 * Provides item, iterator and push compilation for boolean-valued expressions, all built on
 * compileToBoolean, which must leave a primitive boolean because BooleanValue.get takes one. Each
 * mode wraps the one before it: the boolean becomes a BooleanValue item, and that item becomes a
 * one-item iterator or is appended to the receiver.
 */
using System;
using ikvm.@internal;
using IKVM.Attributes;
using com.weldelia.ee.bytecode.util;
using GeneratedMethodInfo = com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
using net.sf.saxon.expr;
using net.sf.saxon.tree.iter;
using net.sf.saxon.value;
using Generator = com.weldelia.ee.bytecode.util.Generator;

namespace com.weldelia.ee.bytecode {
using System.Runtime.CompilerServices;


/// <summary> Byte code generator for expressions that have a boolean value</summary>
public abstract class ToBooleanCompiler : ExpressionCompiler {
    [MethodImpl(MethodImplOptions.NoInlining)]
    [LineNumberTable(new byte[]{
        159, 163, 104, 103, 127, 1})]
    ///throws(com.weldelia.ee.bytecode.util.CannotCompileException)
    public override void compileToItem(CompilerService compiler, Expression expression) {
        // BooleanValue.get(boolean) turns the primitive left by compileToBoolean into an item.
        compileToBoolean(compiler, expression);
        Generator gen = compiler.getCurrentGenerator();
        gen.invokeStaticMethod(ClassLiteral<net.sf.saxon.value.BooleanValue>.Value, "get", new java.lang.Class[]{java.lang.Boolean.TYPE});
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    [LineNumberTable(18)]
    public ToBooleanCompiler() {
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    [LineNumberTable(new byte[]{
        159, 169, 104, 103, 127, 1})]
    ///throws(com.weldelia.ee.bytecode.util.CannotCompileException)
    public override void compileToIterator(CompilerService compiler, Expression expression) {
        // The item built by compileToItem becomes the only member of an iterator through
        // SingletonIterator.makeIterator.
        compileToItem(compiler, expression);
        Generator gen = compiler.getCurrentGenerator();
        gen.invokeStaticMethod(ClassLiteral<net.sf.saxon.tree.iter.SingletonIterator>.Value, "makeIterator", new java.lang.Class[]{ClassLiteral<net.sf.saxon.om.Item>.Value});
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    [LineNumberTable(new byte[]{
        159, 177, 103, 102, 104, 127, 1})]
    ///throws(com.weldelia.ee.bytecode.util.CannotCompileException)
    public override void compileToPush(CompilerService compiler, Expression expression) {
        Generator gen = compiler.getCurrentGenerator();
        // The receiver is pushed before the item is compiled, giving the stack receiver then item,
        // which is the order Receiver.append needs for an instance call with one argument.
        compiler.generateGetReceiver();
        compileToItem(compiler, expression);
        gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.Receiver>.Value, "append", new java.lang.Class[]{ClassLiteral<net.sf.saxon.om.Item>.Value});
    }
}
} // end of namespace com.weldelia.ee.bytecode
