/*
 * Emits bytecode for a count() call that leaves the number of items in its single argument on the
 * stack as an int or a long. Literal and variable-reference arguments are compiled as whole
 * sequences and measured with SequenceTool.getLength. Every other argument is compiled to an
 * iterator and passed to Count.count. The item form reuses the int result through the inherited
 * compileItemFromInt, and a static predicate reports whether an expression falls outside a fixed
 * set of path, filter and checking kinds.
 */
using ikvm.@internal;
using java.lang;
using java.util;
using System;
using com.weldelia.ee.bytecode.util;
using com.weldelia.ee.schema;
using com.weldelia.ee.stream;
using com.weldelia.@ee.bytecode;
using net.sf.saxon.type;

namespace com.weldelia.ee.bytecode {
    public class CountCompiler : ToItemCompiler {
        /// <summary>
        /// Returns false for axis, filter, slash, atomizer, item-checker and cardinality-checker
        /// expressions, and true for any other kind, including null.
        /// </summary>
        public static bool maybeLastPositionFinder(net.sf.saxon.expr.Expression expression) {
            return !(expression is net.sf.saxon.expr.AxisExpression 
                || expression is net.sf.saxon.expr.FilterExpression 
                || expression is net.sf.saxon.expr.SlashExpression 
                || expression is net.sf.saxon.expr.Atomizer 
                || expression is net.sf.saxon.expr.ItemChecker 
                || expression is net.sf.saxon.expr.CardinalityChecker);
        }

        public CountCompiler() : base() {
        }

        public override void compileToPrimitive(CompilerService compiler, net.sf.saxon.expr.Expression expression, Class requiredClass, OnEmpty onEmpty) {

            net.sf.saxon.expr.SystemFunctionCall callExpr = (net.sf.saxon.expr.SystemFunctionCall)expression;
            net.sf.saxon.expr.Expression arg = callExpr.getArg(0);
            Generator generator = compiler.getCurrentGenerator();

            ExpressionCompiler.visitAnnotation(compiler, "count");
            ExpressionCompiler.visitLineNumber(compiler, generator, expression);

            // Only primitive int and long results are supported; any other class, such as
            // Double.TYPE, throws after the annotation and line number have already been emitted.
            if (requiredClass != java.lang.Integer.TYPE && requiredClass != java.lang.Long.TYPE) {
                throw new java.lang.IllegalArgumentException();
            }

            if (arg is net.sf.saxon.expr.Literal || arg is net.sf.saxon.expr.VariableReference) {
                compiler.compileToSequence(arg);

                generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.om.SequenceTool>.Value, "getLength",
                        new Class[]{ikvm.@internal.ClassLiteral< net.sf.saxon.om.Sequence>.Value});
            } else {
                compiler.compileToIterator(arg);

                generator.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.functions.Count>.Value, "count",
                        new Class[]{ikvm.@internal.ClassLiteral <net.sf.saxon.om.SequenceIterator>.Value});
            }

            // Both counting calls leave an int, so a long request widens it; for example, a
            // three-item argument yields int 3, which is converted to long 3.
            if (requiredClass == java.lang.Long.TYPE) {
                generator.cast(org.objectweb.asm.Type.INT_TYPE, org.objectweb.asm.Type.LONG_TYPE);
            }
        }

        public override void compileToItem(CompilerService compiler, net.sf.saxon.expr.Expression expression) {
            compileItemFromInt(compiler, expression);
        }
    }
}
