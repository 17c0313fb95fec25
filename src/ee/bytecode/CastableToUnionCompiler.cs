/*
 * Emits inline bytecode deciding whether an operand sequence is castable to a union type. The
 * operand is iterated: nodes are atomized, atomic items are taken as they are, and a running count
 * of atomic values turns any second value into false. Each single value is tested with
 * CastToUnion.castable against the type, the namespace resolver and the dynamic context. After the
 * last item, the result is true when empty is allowed; otherwise it is true only if a value was
 * seen. The node and atomic branches are emitted only when the operand's static type may overlap
 * nodes or atomic values respectively.
 */
using System;
using IKVM.Runtime;
using ikvm.@internal;
using org.objectweb.asm;
using org.objectweb.asm.commons;
using com.weldelia.ee.bytecode;
using com.weldelia.ee.bytecode.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.ee.bytecode {
    using Class = java.lang.Class;
    using Type = org.objectweb.asm.Type;
    /// <summary>Compiler for CastableExpression when testing a value against
    /// a target type that is a union type</summary>
    public class CastableToUnionCompiler : ToBooleanCompiler {
        /// <summary>Constructor</summary>
        public CastableToUnionCompiler() {
        }

        public override void compileToBoolean(CompilerService compiler, Expression expression) {
            CastableToUnion expr = (CastableToUnion)expression;
            Expression operand = expr.getBaseExpression();
            UnionType type = expr.getTargetType();
            Generator generator = compiler.getCurrentGenerator();
            GeneratedMethodInfo code = compiler.getCurrentMethod();
            visitAnnotation(compiler, "CastableToUnion-boolean");
            Configuration config = compiler.getConfiguration();
            TypeHierarchy th = config.getTypeHierarchy();
            ItemType opItem = operand.getItemType();
            // A DISJOINT relationship means no such item can occur, so the matching branch is left
            // out. For example, an xs:string operand gives checkNodes false.
            bool checkNodes = th.relationship(opItem, AnyNodeTest.getInstance()) != Affinity.DISJOINT;
            bool checkAtomics = th.relationship(opItem, BuiltInAtomicType.ANY_ATOMIC) != Affinity.DISJOINT;
            LabelInfo end = code.newLabel("endCastable");
            LabelInfo done = code.newLabel("doneCastable");
            LabelInfo zeroLab = code.newLabel("zeroLab");
            LabelInfo notNullCastable = code.newLabel("notNullCastable");
            LabelInfo notInstanceCastable = code.newLabel("notInstanceCastable");
            LabelInfo GTLab = code.newLabel("GTLab");
            LabelInfo GTLab2 = code.newLabel("GTLab2");
            compiler.compileToIterator(operand);
            int operandVar = code.allocateLocal(ClassLiteral<SequenceIterator>.Value);
            generator.storeLocal(operandVar);
            // The counter starts at 0 and is increased by the number of atomic values each item
            // contributes.
            generator.push(0);
            int nodeCountVar = generator.newLocal(Type.INT_TYPE);
            generator.storeLocal(nodeCountVar);
            int av = code.allocateLocal(ClassLiteral<AtomicValue>.Value);
            LabelInfo loop = code.placeNewLabel("loop");
            generator.loadLocal(operandVar);
            generator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new Class[0]);
            // The duplicate is consumed by the null test. Null marks the end of the sequence, so
            // the leftover copy is popped before jumping to done.
            generator.dup();
            generator.ifNonNull(notNullCastable.label());
            generator.pop();
            generator.goTo(done);
            code.placeLabel(notNullCastable);
            if (checkNodes) {
                generator.dup();
                generator.instanceOf(Type.getType(ClassLiteral<NodeInfo>.Value));
                // Non-nodes jump to notInstanceCastable with the item still on the stack, for the
                // atomic branch.
                generator.ifZCmp(Opcodes.IFEQ, notInstanceCastable.label());
                generator.checkClass(ClassLiteral<NodeInfo>.Value);
                generator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "atomize", new Class[0]);
                int atomizedOp = code.allocateLocal(ClassLiteral<AtomicSequence>.Value);
                generator.storeLocal(atomizedOp);
                generator.loadLocal(atomizedOp);
                generator.invokeInstanceMethod(ClassLiteral<AtomicSequence>.Value, "getLength", new Class[0]);
                int atomizedLength = generator.newLocal(Type.INT_TYPE);
                generator.storeLocal(atomizedLength);
                // Adds the atomized length to the count. A node whose value atomizes to two values
                // brings the count to 2, giving false.
                generator.loadLocal(nodeCountVar);
                generator.loadLocal(atomizedLength);
                generator.math(Opcodes.IADD, Type.INT_TYPE);
                generator.storeLocal(nodeCountVar);
                generator.loadLocal(nodeCountVar);
                generator.push(1);
                generator.ifICmp(Opcodes.IFLE, GTLab.label());
                generator.push(false);
                generator.goTo(end);
                code.placeLabel(GTLab);
                generator.loadLocal(atomizedLength);
                // A node that atomizes to nothing adds 0 and returns to the loop without a
                // castability test.
                generator.ifZCmp(Opcodes.IFEQ, loop.label());
                generator.loadLocal(atomizedOp);
                generator.push(0);
                generator.invokeInstanceMethod(ClassLiteral<AtomicSequence>.Value, "itemAt", new Class[] {java.lang.Integer.TYPE});
                generator.checkClass(ClassLiteral<AtomicValue>.Value);
                generator.storeLocal(av);
                allocateStatic(compiler, type);
                allocateStatic(compiler, expr.getNamespaceResolver());
                compiler.generateGetContext();
                generator.invokeStaticMethod(ClassLiteral<CastToUnion>.Value, "castable", new Class[] {ClassLiteral<AtomicValue>.Value, ClassLiteral<UnionType>.Value, ClassLiteral<NamespaceResolver>.Value, ClassLiteral<XPathContext>.Value});
                // A nonzero result from castable continues the loop; zero pushes false and exits.
                generator.ifZCmp(Opcodes.IFNE, loop.label());
                generator.push(false);
                generator.goTo(end);
                // Non-nodes arrive here still carrying the item on the stack.
                code.placeLabel(notInstanceCastable);
                code.releaseLocal(atomizedOp);
            }
            if (checkAtomics) {
                generator.checkClass(ClassLiteral<AtomicValue>.Value);
                generator.storeLocal(av);
                // Each atomic item counts as one. For the operand (1, 2) the second item makes the
                // count 2, so the result is false without testing its castability.
                generator.loadLocal(nodeCountVar);
                generator.push(1);
                generator.math(Opcodes.IADD, Type.INT_TYPE);
                generator.storeLocal(nodeCountVar);
                generator.loadLocal(nodeCountVar);
                generator.push(1);
                generator.ifICmp(Opcodes.IFLE, GTLab2.label());
                generator.push(false);
                generator.goTo(end);
                code.placeLabel(GTLab2);
                // The stack order av, type, resolver, context matches castable's parameter list.
                generator.loadLocal(av);
                allocateStatic(compiler, type);
                allocateStatic(compiler, expr.getNamespaceResolver());
                compiler.generateGetContext();
                generator.invokeStaticMethod(ClassLiteral<CastToUnion>.Value, "castable", new Class[] {ClassLiteral<AtomicValue>.Value, ClassLiteral<UnionType>.Value, ClassLiteral<NamespaceResolver>.Value, ClassLiteral<XPathContext>.Value});
                generator.ifZCmp(Opcodes.IFNE, loop.label());
                generator.push(false);
                generator.goTo(end);
            } else {
                // Without an atomic branch, a non-node item is discarded and the loop continues.
                generator.pop();
            }
            generator.goTo(loop);
            code.placeLabel(done);
            // Every failing path has already jumped to end with false, so reaching done with empty
            // allowed means success, whether the operand was empty or held one castable value.
            if (expr.isAllowEmpty()) {
                generator.push(true);
                code.placeLabel(end);
                return;
            } else {
                // When empty is not allowed, a count of 0 means an empty operand and gives false.
                generator.loadLocal(nodeCountVar);
                generator.ifZCmp(Opcodes.IFEQ, zeroLab.label());
                generator.push(true);
                generator.goTo(end);
                code.placeLabel(zeroLab);
                generator.push(false);
                code.placeLabel(end);
            }
            code.releaseLocal(operandVar);
            code.releaseLocal(av);
        }
    }
}
