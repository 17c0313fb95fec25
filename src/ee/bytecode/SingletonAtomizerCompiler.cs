/*
 * Generates bytecode that reduces an expression's value to at most one atomic item, leaving that
 * item or null on the operand stack and raising a dynamic error when more than one value results,
 * or none where empty is not allowed. compileToItem is the entry point. When the base expression's
 * static cardinality rules out many items, it hands off to compileSingletonInputToItem, which
 * evaluates the base as one item and atomizes it. Otherwise it emits a loop over the base's
 * iterator that atomizes item by item and keeps a running count. Static type relationships decide
 * which branches are emitted at all, so the generated code tests only for item kinds the base
 * could produce. Both methods work on the generator, labels and locals of the method the
 * CompilerService is currently compiling.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trace;
using net.sf.saxon.type;
using net.sf.saxon.value;
using com.weldelia.ee.bytecode.util;
using org.objectweb.asm.commons;
using ikvm.@internal;


namespace com.weldelia.ee.bytecode
{
	/// <summary>
	/// Compiles a SingletonAtomizer expression into code that leaves either an Item or null on the
	/// stack.
	/// </summary>
	public class SingletonAtomizerCompiler : com.weldelia.ee.bytecode.ToItemCompiler
	{
		[LineNumberTable(new byte[]
		{
			160, 100, 140, 103, 103, 107, 108, 109, 136, 141,
			118, 119, 150, 109, 141, 135, 134, 141, 150, 139,
			134, 150, 100, 109, 134, 178, 102, 102, 102, 136,
			232, 69, 135, 109, 146, 159, 19, 168, 118, 232,
			160, 99, 136, 100, 191, 19, 202
		})]
		[ThrowsAttribute(new string[]
		{
			"com.weldelia.ee.bytecode.util.CannotCompileException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void compileSingletonInputToItem(CompilerService compiler, Expression expression)
		{
			SingletonAtomizer singletonAtomizer = (SingletonAtomizer)expression;
			Expression baseExpression = singletonAtomizer.getBaseExpression();
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			visitAnnotation(compiler, "SingletonAtomizerCompilerS-fromSingleton");
			RoleDiagnostic role = singletonAtomizer.getRole();
			TypeHierarchy typeHierarchy = compiler.getConfiguration().getTypeHierarchy();
			ItemType itemType = baseExpression.getItemType();
			bool allowEmpty = singletonAtomizer.isAllowEmpty();
			bool mayBeNode = typeHierarchy.relationship(itemType, AnyNodeTest.getInstance()) != TypeHierarchy.DISJOINT;
			// The atomized length is checked only for nodes in a schema-aware package or for
			// possible function items. Other items go straight to head, with no length test
			// emitted.
			bool countNodeValues = mayBeNode && expression.getPackageData().isSchemaAware();
			bool mayBeFunction = typeHierarchy.relationship(itemType, AnyFunctionType.getInstance()) != TypeHierarchy.DISJOINT;
			LabelInfo doneAtomizer = currentMethod.newLabel("doneAtomizer");
			LabelInfo isEmpty = currentMethod.newLabel("isEmpty");
			compiler.compileToItem(baseExpression);
			// The base item is duplicated so that the null test consumes one copy. On null, the
			// remaining copy stays on the stack as the value seen at isEmpty.
			currentGenerator.dup();
			currentGenerator.ifNull(isEmpty.label());
			// atomize turns the item into an AtomicSequence, and everything after this point works
			// on that sequence.
			currentGenerator.invokeInstanceMethod(ClassLiteral<Item>.Value, "atomize", new java.lang.Class[0]);
			if (countNodeValues || mayBeFunction)
			{
				currentGenerator.dup();
				// The stack now holds the sequence under its length. The sequence survives the
				// checks below and is used for the final head call.
				currentGenerator.invokeInstanceMethod(ClassLiteral<AtomicSequence>.Value, "getLength", new java.lang.Class[0]);
				if (!allowEmpty)
				{
					LabelInfo notEmpty = currentMethod.newLabel("notEmpty");
					currentGenerator.dup();
					// With NE a non-zero length goes on to the singleton check. A
					// zero length drops the length and the sequence and jumps to the empty
					// handling with null on the stack.
					currentGenerator.ifZCmp(GeneratorAdapter.NE, notEmpty.label());
					currentGenerator.pop();
					currentGenerator.pop();
					currentGenerator.pushNull();
					currentGenerator.goTo(isEmpty);
					currentMethod.placeLabel(notEmpty);
				}
				// The length is compared against 1: a length of 2 falls through to the error,
				// while a length of 1 jumps past it.
				currentGenerator.push(1);
				LabelInfo isSingleton = currentMethod.newLabel("isSingleton");
				// With LE a length of 1 (or 0 when empty is allowed) passes. With
				// empty allowed, head is then taken of an empty sequence.
				currentGenerator.ifICmp(GeneratorAdapter.LE, isSingleton.label());
				compiler.generateDynamicError("A sequence of more than one item is not allowed as the " + role.getMessage(), role.getErrorCode(), expression.getLocation(), true);
				currentMethod.placeLabel(isSingleton);
			}
			// head takes the first atomic value as the result, then control jumps past the empty
			// handling.
			currentGenerator.invokeInstanceMethod(ClassLiteral<AtomicSequence>.Value, "head", new java.lang.Class[0]);
			currentGenerator.goTo(doneAtomizer);
			// Control reaches this point with null on the stack, either from a null base item or
			// from the zero-length path. When empty is allowed, that null is the result.
			currentMethod.placeLabel(isEmpty);
			if (!allowEmpty)
			{
				compiler.generateDynamicError("An empty sequence is not allowed as the " + role.getMessage(), role.getErrorCode(), expression.getLocation(), true);
			}
			currentMethod.placeLabel(doneAtomizer);
		}

		[LineNumberTable(27)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SingletonAtomizerCompiler()
		{
		}

		[LineNumberTable(new byte[]
		{
			159, 184, 108, 109, 141, 103, 103, 107, 108, 104,
			105, 136, 141, 118, 118, 118, 157, 112, 112, 112,
			183, 103, 104, 109, 136, 109, 103, 136, 109, 102,
			136, 109, 109, 109, 109, 104, 150, 109, 104, 104,
			141, 103, 107, 109, 100, 104, 141, 105, 104, 103,
			146, 104, 104, 104, 168, 103, 107, 109, 100, 104,
			141, 105, 104, 103, 146, 104, 118, 126, 104, 104,
			200, 103, 107, 109, 100, 104, 205, 159, 19, 200,
			135, 107, 100, 104, 141, 104, 107, 118, 109, 104,
			104, 118, 104, 146, 104, 104, 103, 146, 104, 118,
			104, 136, 168, 136, 159, 19, 136, 136, 100, 109,
			104, 146, 127, 19, 168, 136, 104, 104, 170
		})]
		[ThrowsAttribute(new string[]
		{
			"com.weldelia.ee.bytecode.util.CannotCompileException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			SingletonAtomizer singletonAtomizer = (SingletonAtomizer)expression;
			Expression baseExpression = singletonAtomizer.getBaseExpression();
			int cardinality = baseExpression.getCardinality();
			// A base that cannot yield more than one item takes the simpler path, which has no
			// iterator, loop or count.
			if (!Cardinality.allowsMany(cardinality))
			{
				this.compileSingletonInputToItem(compiler, expression);
				return;
			}
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			visitAnnotation(compiler, "SingletonAtomizerCompiler");
			RoleDiagnostic role = singletonAtomizer.getRole();
			Configuration configuration = compiler.getConfiguration();
			TypeHierarchy typeHierarchy = configuration.getTypeHierarchy();
			ItemType itemType = baseExpression.getItemType();
			bool allowEmpty = singletonAtomizer.isAllowEmpty();
			bool mayBeNode = typeHierarchy.relationship(itemType, AnyNodeTest.getInstance()) != TypeHierarchy.DISJOINT;
			bool mayBeAtomic = typeHierarchy.relationship(itemType, BuiltInAtomicType.ANY_ATOMIC) != TypeHierarchy.DISJOINT;
			bool mayBeFunction = typeHierarchy.relationship(itemType, AnyFunctionType.getInstance()) != TypeHierarchy.DISJOINT;
			bool mayBeExternal = typeHierarchy.relationship(itemType, configuration.getJavaExternalObjectType(ClassLiteral<java.lang.Object>.Value)) != TypeHierarchy.DISJOINT;
			// Each is* flag means the static type lies wholly inside that kind. The matching
			// branch then skips its instanceof test and takes every item that reaches it.
			bool isNode = typeHierarchy.isSubType(itemType, AnyNodeTest.getInstance());
			bool isAtomic = typeHierarchy.isSubType(itemType, BuiltInAtomicType.ANY_ATOMIC);
			bool isFunction = typeHierarchy.isSubType(itemType, AnyFunctionType.getInstance());
			bool isExternal = typeHierarchy.isSubType(itemType, configuration.getJavaExternalObjectType(ClassLiteral<java.lang.Object>.Value));
			// The base is evaluated as an iterator held in a local. countVar counts atomic values
			// seen so far and starts at 0. resultVar holds the latest value and starts at null.
			compiler.compileToIterator(baseExpression);
			visitLineNumber(compiler, currentGenerator, expression);
			int iteratorVar = currentMethod.allocateLocal(ClassLiteral<SequenceIterator>.Value);
			currentGenerator.storeLocal(iteratorVar);
			int countVar = currentGenerator.newLocal(org.objectweb.asm.Type.INT_TYPE);
			currentGenerator.push(0);
			currentGenerator.storeLocal(countVar);
			int resultVar = currentMethod.allocateLocal(ClassLiteral<Item>.Value);
			currentGenerator.pushNull();
			currentGenerator.storeLocal(resultVar);
			LabelInfo doneAtomizer = currentMethod.newLabel("doneAtomizer");
			LabelInfo isEmpty = currentMethod.newLabel("isEmpty");
			LabelInfo moreThanOne = currentMethod.newLabel("moreThanOne");
			// Each pass fetches the next item. A null from next marks the end of the input and
			// leaves the loop through isEmpty.
			LabelInfo loop = currentMethod.placeNewLabel("loop");
			currentGenerator.loadLocal(iteratorVar);
			currentGenerator.invokeInstanceMethod(ClassLiteral<SequenceIterator>.Value, "next", new java.lang.Class[0]);
			int itemVar = currentMethod.allocateLocal(ClassLiteral<Item>.Value);
			currentGenerator.storeLocal(itemVar);
			currentGenerator.loadLocal(itemVar);
			currentGenerator.ifNull(isEmpty.label());
			if (mayBeAtomic)
			{
				visitAnnotation(compiler, " SingletonAtomizerCompiler-atomic");
				LabelInfo notAtomicLab = currentMethod.newLabel("notAtomicLab");
				if (!isAtomic)
				{
					currentGenerator.loadLocal(itemVar);
					currentGenerator.ifNotInstance(ClassLiteral<AtomicValue>.Value, notAtomicLab);
				}
				// An atomic item counts as one value and becomes the result unchanged. Examples: a
				// first atomic value brings the count to 1 and is stored, while a second one
				// brings it to 2 and jumps to moreThanOne.
				currentGenerator.iinc(countVar, 1);
				currentGenerator.loadLocal(countVar);
				currentGenerator.push(1);
				// With GT a second atomic value raises the more-than-one
				// error.
				currentGenerator.ifICmp(GeneratorAdapter.GT, moreThanOne.label());
				currentGenerator.loadLocal(itemVar);
				currentGenerator.storeLocal(resultVar);
				currentGenerator.goTo(loop);
				currentMethod.placeLabel(notAtomicLab);
			}
			if (mayBeExternal)
			{
				visitAnnotation(compiler, " SingletonAtomizerCompiler-external");
				LabelInfo notExternalLab = currentMethod.newLabel("notExternalLab");
				if (!isExternal)
				{
					currentGenerator.loadLocal(itemVar);
					currentGenerator.ifNotInstance(ClassLiteral<ObjectValue>.Value, notExternalLab);
				}
				// An ObjectValue counts as one value. Its string value is wrapped as a
				// StringValue, which becomes the result in place of the object.
				currentGenerator.iinc(countVar, 1);
				currentGenerator.loadLocal(countVar);
				currentGenerator.push(1);
				currentGenerator.ifICmp(GeneratorAdapter.GT, moreThanOne.label());
				currentGenerator.loadLocal(itemVar);
				currentGenerator.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValue", new java.lang.Class[0]);
				currentGenerator.invokeStaticMethod(ClassLiteral<StringValue>.Value, "makeStringValue", ClassLiteral<java.lang.CharSequence>.Value);
				currentGenerator.storeLocal(resultVar);
				currentGenerator.goTo(loop);
				currentMethod.placeLabel(notExternalLab);
			}
			if (mayBeFunction)
			{
				visitAnnotation(compiler, " SingletonAtomizerCompiler-Function");
				LabelInfo notFnItemLab = currentMethod.newLabel("notFnItemLab");
				if (!isFunction)
				{
					currentGenerator.loadLocal(itemVar);
					currentGenerator.ifNotInstance(ClassLiteral<Function>.Value, notFnItemLab);
				}
				// Any item that passes the Function test reaches this generated error. A function
				// item is never counted or stored.
				compiler.generateDynamicError("A function item cannot appear as the " + role.getMessage(), role.getErrorCode(), expression.getLocation(), true);
				currentMethod.placeLabel(notFnItemLab);
			}
			if (mayBeNode)
			{
				visitAnnotation(compiler, " SingletonAtomizerCompiler-Node");
				if (!isNode)
				{
					currentGenerator.loadLocal(itemVar);
					// When nodes are possible but not certain, an item that is not a NodeInfo
					// jumps back to the loop without being counted.
					currentGenerator.ifNotInstance(ClassLiteral<NodeInfo>.Value, loop);
				}
				currentGenerator.loadLocal(itemVar);
				currentGenerator.checkClass(ClassLiteral<NodeInfo>.Value);
				// Atomizing the node gives its typed value as an AtomicSequence. That sequence is
				// kept in a local because it is read twice, for its length and for its head.
				currentGenerator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "atomize", new java.lang.Class[0]);
				int atomizedVar = currentMethod.allocateLocal(ClassLiteral<AtomicSequence>.Value);
				currentGenerator.storeLocal(atomizedVar);
				currentGenerator.loadLocal(atomizedVar);
				currentGenerator.invokeInstanceMethod(ClassLiteral<AtomicSequence>.Value, "getLength", new java.lang.Class[0]);
				currentGenerator.loadLocal(countVar);
				// A node can atomize to several values or none, so its whole
				// length is added to the count. A node with an empty typed value adds 0 and leaves
				// the result unchanged.
				currentGenerator.math(GeneratorAdapter.ADD, org.objectweb.asm.Type.getType(java.lang.Integer.TYPE));
				currentGenerator.storeLocal(countVar);
				currentGenerator.loadLocal(countVar);
				currentGenerator.push(1);
				// For example, a count of 1 from an earlier atomic value plus a node whose typed
				// value has length 1 gives 2, which jumps to the error.
				currentGenerator.ifICmp(GeneratorAdapter.GT, moreThanOne.label());
				currentGenerator.loadLocal(atomizedVar);
				currentGenerator.invokeInstanceMethod(ClassLiteral<Sequence>.Value, "head", new java.lang.Class[0]);
				currentGenerator.storeLocal(resultVar);
				currentGenerator.goTo(loop);
				currentMethod.releaseLocal(atomizedVar);
			}
			// Every branch that finds the count above 1 jumps here.
			currentMethod.placeLabel(moreThanOne);
			compiler.generateDynamicError("A sequence of more than one item is not allowed as the " + role.getMessage(), role.getErrorCode(), expression.getLocation(), true);
			// Both labels sit at the same point, so leaving the loop leads straight into the final
			// checks.
			currentMethod.placeLabel(isEmpty);
			currentMethod.placeLabel(doneAtomizer);
			// The empty check tests the count, not the result. It therefore fires whenever no
			// atomic value was counted, for example when the input consists only of nodes with
			// empty typed values.
			if (!allowEmpty)
			{
				LabelInfo notEmpty = currentMethod.newLabel("notEmpty");
				currentGenerator.loadLocal(countVar);
				currentGenerator.ifZCmp(GeneratorAdapter.NE, notEmpty.label());
				compiler.generateDynamicError("An empty sequence is not allowed as the " + role.getMessage(), role.getErrorCode(), expression.getLocation(), true);
				currentMethod.placeLabel(notEmpty);
			}
			// The result is left on the operand stack as the value of the compiled expression. The
			// locals are released for reuse once the code that reads them has been generated.
			currentGenerator.loadLocal(resultVar);
			currentMethod.releaseLocal(iteratorVar);
			currentMethod.releaseLocal(resultVar);
			currentMethod.releaseLocal(itemVar);
		}
	}
}
