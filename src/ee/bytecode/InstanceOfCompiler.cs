/*
 * Generates bytecode that leaves a boolean on the stack telling whether an operand's value matches
 * a required item type and cardinality. Required types that are the singleton any-node, any-atomic
 * or any-function types are tested with a JVM instanceof against NodeInfo, AtomicValue or
 * Function. Other types call ItemType.matches with a TypeHierarchy, and tests that the operand's
 * static type already proves are left out. An operand that may hold several items is scanned with
 * an iterator and an item counter, and a scan that fails early closes the iterator. A single-item
 * operand is evaluated as one item, with null standing for empty.
 */
using com.weldelia.ee.bytecode.util;

using ikvm.@internal;
using IKVM.Attributes;
using net.sf.saxon.type;
using org.objectweb.asm;
using org.objectweb.asm.commons;
using Type = org.objectweb.asm.Type;

namespace com.weldelia.ee.bytecode
{

	/// <summary>
	/// Compiles an instance-of expression to a boolean result on the operand stack.
	/// </summary>
	public class InstanceOfCompiler : ToBooleanCompiler
	{
		[LineNumberTable(23)]
		public InstanceOfCompiler()
		{
		}

		/// <summary>
		/// Generate code to evaluate an expression of a given type in a given evaluation mode
		/// </summary>
		/// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException"></exception>
		[LineNumberTable(new byte[]
		{
			159, 169, 108, 103, 103, 103, 200, 104, 104, 139,
			107, 107, 107, 107, 150, 112, 142, 99, 99, 136,
			104, 110, 137, 102, 119, 110, 169, 110, 110, 110,
			142, 144, 206, 103, 110, 105, 201, 99, 100, 110,
			104, 233, 79, 110, 105, 119, 100, 135, 142, 135,
			100, 113, 120, 100, 113, 120, 100, 113, 117, 100,
			105, 103, 103, 127, 8, 211, 100, 106, 104, 137,
			179, 137, 105, 100, 135, 108, 137, 179, 105, 104,
			105, 105, 105, 119, 105, 104, 137, 137, 197, 103,
			201, 109, 110, 103, 110, 103, 127, 0, 233, 69,
			100, 140, 100, 113, 120, 100, 113, 120, 100, 113,
			117, 100, 105, 103, 103, 127, 8, 179, 105, 104,
			105, 105, 104, 137, 105, 107
  })]
		public override void compileToBoolean(CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			net.sf.saxon.expr.InstanceOfExpression iofExp = (net.sf.saxon.expr.InstanceOfExpression) expression;
			net.sf.saxon.expr.Expression operand = iofExp.getBaseExpression();
			int operandCard = iofExp.getRequiredCardinality();
			ItemType type = iofExp.getRequiredItemType();
			Generator gen = compiler.getCurrentGenerator();
			GeneratedMethodInfo method = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "compileToBoolean(instanceOf())");
			// Identity comparison against the singleton instances picks out the generic types, and
			// any other required type falls into matchSeqType.
			bool matchAnyItem = type == AnyItemType.getInstance();
			bool matchAnyNode = type == net.sf.saxon.pattern.AnyNodeTest.getInstance();
			bool matchAnyAtomic = type == net.sf.saxon.type.BuiltInAtomicType.ANY_ATOMIC;
			bool matchAnyFunction = type == AnyFunctionType.getInstance();
			bool matchSeqType = !matchAnyItem && !matchAnyNode && !matchAnyAtomic && !matchAnyFunction;
			// When the operand's static item type is already a subtype, no per-item test is
			// generated. Likewise, no counter is kept when the static cardinality is within the
			// required one.
			bool subsumesOperand = th.isSubType(operand.getItemType(), type);
			bool subsumesCardinality = net.sf.saxon.value.Cardinality.subsumes(operandCard, operand.getCardinality());
			int requiredTypeSlot = -1;
			int configSlot = -1;
			// The required ItemType and the configuration are loaded into locals once, before any
			// loop, and only when the general matches call will be needed.
			if (matchSeqType && !subsumesOperand) {
				ExpressionCompiler.allocateStatic(compiler, type);
				requiredTypeSlot = method.allocateLocal(ClassLiteral<ItemType>.Value);
				gen.storeLocal(requiredTypeSlot);
				compiler.generateGetContext();
				gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getConfiguration");
				configSlot = method.allocateLocal(ClassLiteral<net.sf.saxon.Configuration>.Value);
				gen.storeLocal(configSlot);
			}
			LabelInfo falseLabel = method.newLabel("returnFalse");
			LabelInfo trueLabel = method.newLabel("returnTrue");
			LabelInfo testEmpty = method.newLabel("testEmpty");
			LabelInfo end = method.newLabel("doneInstOf");
			if (net.sf.saxon.value.Cardinality.allowsMany(operand.getCardinality())) {
				LabelInfo closeAndReturnFalse = method.newLabel("closeAndReturnFalse");
				compiler.compileToIterator(operand);
				int opIter = method.allocateLocal(ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value);
				gen.storeLocal(opIter);
				ExpressionCompiler.visitLineNumber(compiler, gen, expression);
				// The counter starts at -1 and is incremented per item, so after n items it holds
				// n-1: -1 means empty and 0 means one item.
				int itemCounter = -1;
				if (!subsumesCardinality) {
					itemCounter = gen.newLocal(Type.INT_TYPE);
					gen.push(-1);
					gen.storeLocal(itemCounter);
				}
				LabelInfo loop = method.placeNewLabel("loop");
				gen.loadLocal(opIter);
				gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, "next");
				// The item is duplicated so one copy feeds the null test and the other feeds the
				// type test. Without a type test, the single copy is consumed by the null test.
				if (!subsumesOperand) {
					gen.dup();
				}
				gen.ifNull(testEmpty.label());
				if (!subsumesOperand) {
					if (matchAnyNode) {
						gen.instanceOf(Type.getType(ClassLiteral<net.sf.saxon.om.NodeInfo>.Value));
						// A failed instanceof jumps to the exit that closes
						// the iterator, since the scan stopped early.
						gen.ifZCmp(GeneratorAdapter.EQ, closeAndReturnFalse.label());
					}
					else {
						if (matchAnyAtomic) {
							gen.instanceOf(Type.getType(ClassLiteral<net.sf.saxon.value.AtomicValue>.Value));
							gen.ifZCmp(GeneratorAdapter.EQ, closeAndReturnFalse.label());
						}
						else {
							if (matchAnyFunction) {
								gen.instanceOf(Type.getType(ClassLiteral<net.sf.saxon.om.Function>.Value));
								gen.ifZCmp(GeneratorAdapter.EQ, closeAndReturnFalse.label());
							}
							else {
								if (matchSeqType) {
									gen.loadLocal(requiredTypeSlot);
									// Swap puts the ItemType beneath the item, so matches is
									// called on the type with the item and the TypeHierarchy as
									// arguments.
									gen.swap();
									ExpressionCompiler.allocateStatic(compiler, th);
									gen.invokeInstanceMethod(ClassLiteral<ItemType>.Value, "matches", ClassLiteral<net.sf.saxon.om.Item>.Value, ClassLiteral<TypeHierarchy>.Value);
									gen.ifZCmp(GeneratorAdapter.EQ, closeAndReturnFalse.label());
								}
							}
						}
					}
				}
				if (!subsumesCardinality) {
					// For example, with exactly one item required and two items present, the
					// counter goes -1, 0, 1, and the second item trips the check below.
					gen.iinc(itemCounter, 1);
					if (!net.sf.saxon.value.Cardinality.allowsMany(operandCard)) {
						gen.loadLocal(itemCounter);
						// When at most one item is allowed, a counter above 0
						// means a second item was seen, so the test fails.
						gen.ifZCmp(GeneratorAdapter.GT, closeAndReturnFalse.label());
					}
				}
				gen.goTo(loop);
				method.placeLabel(testEmpty);
				// At the end of the sequence, the duplicated null is still on the stack and must
				// be discarded.
				if (!subsumesOperand) {
					gen.pop();
				}
				// A counter still at -1 means no items, which fails when the
				// required cardinality excludes empty.
				if (!subsumesCardinality && !net.sf.saxon.value.Cardinality.allowsZero(operandCard)) {
					gen.loadLocal(itemCounter);
					gen.ifZCmp(GeneratorAdapter.LT, falseLabel.label());
				}
				// Reaching the end of the sequence without a jump means each item passed. The
				// iterator is exhausted, so it is not closed on this path.
				method.placeLabel(trueLabel);
				gen.push(true);
				gen.goTo(end);
				// Early failures close the iterator first and then fall through into the shared
				// false result.
				method.placeLabel(closeAndReturnFalse);
				gen.loadLocal(opIter);
				gen.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value, "close");
				method.placeLabel(falseLabel);
				gen.push(false);
				method.placeLabel(end);
				method.releaseLocal(opIter);
			}
			else {
				// The operand is evaluated to one item, or null when it yields nothing.
				compiler.compileToItem(operand);
				ExpressionCompiler.visitLineNumber(compiler, gen, expression);
				if (net.sf.saxon.value.Cardinality.allowsZero(operand.getCardinality())) {
					LabelInfo notNull = method.newLabel("notNullIO");
					gen.dup();
					gen.ifNonNull(notNull.label());
					gen.pop();
					// A null item is the empty sequence, so the result depends only on whether the
					// required cardinality allows zero.
					gen.goTo(net.sf.saxon.value.Cardinality.allowsZero(operandCard) ? trueLabel.label() : falseLabel.label());
					method.placeLabel(notNull);
				}
				if (subsumesOperand) {
					// The type is already proven, so the item is dropped and control falls through
					// to the true result.
					gen.pop();
				}
				else {
					if (matchAnyNode) {
						gen.instanceOf(Type.getType(ClassLiteral<net.sf.saxon.om.NodeInfo>.Value));
						gen.ifZCmp(GeneratorAdapter.EQ, falseLabel.label());
					}
					else {
						if (matchAnyAtomic) {
							gen.instanceOf(Type.getType(ClassLiteral<net.sf.saxon.value.AtomicValue>.Value));
							gen.ifZCmp(GeneratorAdapter.EQ, falseLabel.label());
						}
						else {
							if (matchAnyFunction) {
								gen.instanceOf(Type.getType(ClassLiteral<net.sf.saxon.om.Function>.Value));
								gen.ifZCmp(GeneratorAdapter.EQ, falseLabel.label());
							}
							else {
								if (matchSeqType) {
									gen.loadLocal(requiredTypeSlot);
									gen.swap();
									ExpressionCompiler.allocateStatic(compiler, th);
									gen.invokeInstanceMethod(ClassLiteral<ItemType>.Value, "matches", ClassLiteral<net.sf.saxon.om.Item>.Value, ClassLiteral<TypeHierarchy>.Value);
									gen.ifZCmp(GeneratorAdapter.EQ, falseLabel.label());
								}
							}
						}
					}
				}
				method.placeLabel(trueLabel);
				gen.push(true);
				gen.goTo(end);
				method.placeLabel(falseLabel);
				gen.push(false);
				method.placeLabel(end);
			}
			// Both type-test locals are released here after either path, once the boolean is on
			// the stack.
			method.releaseLocal(requiredTypeSlot);
			method.releaseLocal(configSlot);
		}
	}
}
