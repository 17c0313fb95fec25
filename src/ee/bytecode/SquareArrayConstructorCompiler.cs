/*
 * Emits bytecode that builds an array item from a square array constructor, with each operand
 * becoming one member of the array. An empty constructor is served by a single statically
 * allocated array value. Otherwise the generated code fills a temporary ArrayList, one member per
 * operand, and passes it to the SimpleArrayItem constructor. This leaves one array item on the
 * operand stack.
 */
using System;
using System.Collections.Generic;
using Class = java.lang.Class;
using ikvm.@internal;

using IKVM.Attributes;
using Attribute = System.Attribute;

namespace com.weldelia.ee.bytecode{
using com.weldelia.ee.bytecode.util;


using SquareArrayConstructor = net.sf.saxon.ma.arrays.SquareArrayConstructor;
using SimpleArrayItem = net.sf.saxon.ma.arrays.SimpleArrayItem;
using net.sf.saxon.expr;

using org.objectweb.asm;


/// <summary>
/// Compile an array constructor of the form [expression, expression, expression] <br />
/// The result is an array of sequences.
/// </summary>

public class SquareArrayConstructorCompiler : ToItemCompiler {
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [LineNumberTable(24)]
    public SquareArrayConstructorCompiler() {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [Throws(new string[] {
        "com.weldelia.ee.bytecode.util.CannotCompileException"
    })]
    [LineNumberTable(new byte[] {
        159, 181, 103, 103, 108, 107, 104, 144, 104, 108, 107, 102, 107, 102, 113, 103,
        127, 8, 105, 103, 105, 116, 110, 138, 104, 150, 126, 102, 101, 103, 155
    })]
    public override void compileToItem(CompilerService compiler, net.sf.saxon.expr.Expression expression) {
        com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
        com.weldelia.ee.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
        net.sf.saxon.expr.oper.OperandArray operanda = ((SquareArrayConstructor) expression).getOperanda();
        visitAnnotation(compiler, "ArrayBlockCompiler");
        // For [] no per-call code is needed, and the static SimpleArrayItem.eqi value is loaded
        // instead.
        if (operanda.getNumberOfOperands()==0) {
            allocateStatic(compiler, SimpleArrayItem.eqi);
            return;
        }
        visitLineNumber(compiler, gen, expression);
        int tempList = methodInfo.allocateLocal(ClassLiteral<java.util.ArrayList>.Value);
        gen.newInstance(ClassLiteral<net.sf.saxon.ma.arrays.SimpleArrayItem>.Value);
        gen.dup();
        gen.newInstance(ClassLiteral<java.util.ArrayList>.Value);
        // After the ArrayList constructor and storeLocal, the stack holds two references to the
        // uninitialised SimpleArrayItem, and the list lives only in tempList.
        gen.dup();
        gen.invokeConstructor(ClassLiteral<java.util.ArrayList>.Value, new Class[0]);
        gen.storeLocal(tempList);
        
        for (java.util.Iterator iter = expression.operands().iterator(); iter.hasNext(); ) {
            Operand o = (Operand) iter.next();
            Expression content = o.getChildExpression();
            gen.loadLocal(tempList);
            // Literal members are loaded as statically allocated values, with nothing evaluated at
            // run time.
            if (content is Literal) {
                object contentObject = ((Literal) content).getValue();
                allocateStatic(compiler, contentObject);
            } else {
                // A member known to be a single item is compiled directly to that item. Any other
                // cardinality is compiled to an iterator and materialised, so that the member
                // becomes a whole sequence.
                if (content.getCardinality() == StaticProperty.EXACTLY_ONE) {
                    compiler.compileToItem(content);
                } else {
                    compiler.compileToIterator(content);
                    gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, "materialize", new Class[0]);
                }
            }
            gen.invokeInstanceMethod(ClassLiteral<java.util.List>.Value, "add", new Class[]{ClassLiteral<java.lang.Object>.Value});
            // List.add returns a boolean, which is discarded so the stack again holds just the two
            // array-item references.
            gen.pop();
        }
        gen.loadLocal(tempList);
        // Consumes the list and one array-item reference, leaving the constructed SimpleArrayItem
        // as the result.
        gen.invokeConstructor(ClassLiteral<net.sf.saxon.ma.arrays.SimpleArrayItem>.Value, new Class[]{ClassLiteral<java.util.List>.Value});
    }
}
}
