/*
 * Generates bytecode, through an ASM-style generator, that evaluates a value comparison of two
 * operands and leaves one result on the operand stack: a primitive boolean, or a BooleanValue item
 * (or null for an empty result). The two public entry points cast the expression to
 * ValueComparison and pass its parts to the private compile method, which differs between them
 * only in the item flag. When both operands have the same static item type, compile first tries
 * fast paths that compare primitives or strings directly. Otherwise it keeps both operands as
 * AtomicValue locals and emits empty checks, an optional comparability check and NaN checks, then
 * dispatches on the comparer kind. All paths meet at shared labels (returnTrue, returnFalse, done
 * and, in item mode, returnEmpty), which are placed at the end only when used.
 */
using ikvm.@internal;
using com.weldelia.ee.bytecode.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.expr.sort;
using net.sf.saxon.type;
using net.sf.saxon.value;
using org.objectweb.asm.commons;

namespace com.weldelia.ee.bytecode
{
	public class ValueComparisonCompiler : ToBooleanCompiler {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ValueComparisonCompiler() {
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public static int translateOperator(int op) {
			switch (op) {
			case Token.FEQ:
				return GeneratorAdapter.EQ;
			case Token.FNE:
				return GeneratorAdapter.NE;
			case Token.FLT:
				return GeneratorAdapter.LT;
			case Token.FLE:
				return GeneratorAdapter.LE;
			case Token.FGT:
				return GeneratorAdapter.GT;
			case Token.FGE:
				return GeneratorAdapter.GE;
			default:
				throw new java.lang.UnsupportedOperationException("Unknown operator " + op);
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static void compile(CompilerService compiler, Expression expression, Expression lhs, Expression rhs, int op, AtomicComparer atomicComparer, bool useItem) {
			// asBoolean is nonzero exactly when useItem is true, so every nonzero test below
			// selects item-mode behaviour, including the returnEmpty label.
			int asBoolean = useItem ? 1 : 0;
			TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			Generator eval = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, expression is ValueComparison ? "ValueComparison-compare" : "SingletonComparison-compare");
			// Only a ValueComparison supplies these; for any other expression resultWhenEmpty
			// stays null and needsRuntimeCheck stays 0, so empty operands give false (or null in
			// item mode) and no comparability check is emitted.
			BooleanValue resultWhenEmpty = null;
			int needsRuntimeCheck = 0;
			if (expression is ValueComparison) {
				resultWhenEmpty = ((ValueComparison)expression).getResultWhenEmpty();
				needsRuntimeCheck = ((ValueComparison)expression).needsRuntimeComparabilityCheck() ? 1 : 0;
			}
			// These flags control whether null checks are emitted for each operand on the general
			// path and keep the boolean fast path to operands that cannot be empty.
			int lhsAllowsZero = Cardinality.allowsZero(lhs.getCardinality()) ? 1 : 0;
			int rhsAllowsZero = Cardinality.allowsZero(rhs.getCardinality()) ? 1 : 0;
			ItemType lhsItemType = lhs.getItemType();
			// untypedAtomic is treated as string here, so an untyped operand compared with a
			// string can still pass the same-type test and reach the string fast path.
			if (lhsItemType == BuiltInAtomicType.UNTYPED_ATOMIC) {
				lhsItemType = BuiltInAtomicType.STRING;
			}
			ItemType rhsItemType = rhs.getItemType();
			if (rhsItemType == BuiltInAtomicType.UNTYPED_ATOMIC) {
				rhsItemType = BuiltInAtomicType.STRING;
			}
			LabelInfo done = currentMethod.newLabel("doneVC");
			LabelInfo returnFalse = currentMethod.newLabel("returnFalseValueComp");
			LabelInfo returnTrue = currentMethod.newLabel("returnTrueValueComp");
			LabelInfo returnEmpty = null;
			// Records the primitive type of the left value once it is on the operand stack; the
			// UnwindAndJump handlers share this stack so an empty right operand can be handled
			// after the left value was pushed.
			java.util.Stack stack = new java.util.Stack();
			int isDone = 0;
			if (lhsItemType == rhsItemType) {
				LabelInfo ifFalse;
				// Target for an empty operand on the fast paths: in item mode with no
				// resultWhenEmpty it is returnEmpty (null result), if resultWhenEmpty is true it
				// is returnTrue, else returnFalse. For example, compileToBoolean with no
				// resultWhenEmpty jumps to returnFalse.
				if (resultWhenEmpty == null && 0 != asBoolean) {
					returnEmpty = currentMethod.newLabel("returnEmpty");
					ifFalse = returnEmpty;
				} else if (resultWhenEmpty != null && resultWhenEmpty.getBooleanValue()) {
					ifFalse = returnTrue;
				} else {
					ifFalse = returnFalse;
				}
				OnEmpty.UnwindAndJump failIfEmpty1 = new OnEmpty.UnwindAndJump(stack, ifFalse);
				OnEmpty.UnwindAndJump failIfEmpty2 = new OnEmpty.UnwindAndJump(stack, ifFalse);
				// Only taken when neither side can be empty, because compileToBoolean is given no
				// empty handler here; both booleans are compared as JVM ints.
				if (lhsItemType == BuiltInAtomicType.BOOLEAN && lhsAllowsZero == 0 && rhsAllowsZero == 0) {
					compiler.compileToBoolean(lhs);
					compiler.compileToBoolean(rhs);
					eval.ifCmp(org.objectweb.asm.Type.BOOLEAN_TYPE, translateOperator(op), returnTrue.label());
					eval.goTo(returnFalse);
					isDone = 1;
				} else if (lhsItemType == BuiltInAtomicType.INTEGER && compiler.isInRangeForInt(lhs) && compiler.isInRangeForInt(rhs)) {
					compiler.compileToPrimitive(lhs, java.lang.Integer.TYPE, failIfEmpty1);
					stack.push(java.lang.Integer.TYPE);
					compiler.compileToPrimitive(rhs, java.lang.Integer.TYPE, failIfEmpty1);
					eval.ifCmp(org.objectweb.asm.Type.INT_TYPE, translateOperator(op), returnTrue.label());
					eval.goTo(returnFalse);
					isDone = 1;
				} else if (lhsItemType == BuiltInAtomicType.INTEGER && compiler.isInRangeForLong(lhs) && compiler.isInRangeForLong(rhs)) {
					compiler.compileToPrimitive(lhs, java.lang.Long.TYPE, failIfEmpty1);
					stack.push(java.lang.Long.TYPE);
					compiler.compileToPrimitive(rhs, java.lang.Long.TYPE, failIfEmpty1);
					eval.ifCmp(org.objectweb.asm.Type.LONG_TYPE, translateOperator(op), returnTrue.label());
					eval.goTo(returnFalse);
					isDone = 1;
				} else if (lhsItemType == BuiltInAtomicType.DOUBLE) {
					compiler.compileToPrimitive(lhs, java.lang.Double.TYPE, failIfEmpty1);
					stack.push(java.lang.Double.TYPE);
					compiler.compileToPrimitive(rhs, java.lang.Double.TYPE, failIfEmpty1);
					eval.ifCmp(org.objectweb.asm.Type.DOUBLE_TYPE, translateOperator(op), returnTrue.label());
					eval.goTo(returnFalse);
					isDone = 1;
				} else if (lhsItemType == BuiltInAtomicType.FLOAT) {
					compiler.compileToPrimitive(lhs, java.lang.Float.TYPE, failIfEmpty1);
					stack.push(java.lang.Float.TYPE);
					compiler.compileToPrimitive(rhs, java.lang.Float.TYPE, failIfEmpty1);
					eval.ifCmp(org.objectweb.asm.Type.FLOAT_TYPE, translateOperator(op), returnTrue.label());
					eval.goTo(returnFalse);
					isDone = 1;
				} else if (lhsItemType == BuiltInAtomicType.STRING && (atomicComparer is CodepointCollatingComparer)) {
					switch (op) {
					case Token.FEQ:
					case Token.FNE:
						compiler.compileToPrimitive(lhs, ClassLiteral<java.lang.String>.Value, 0 == asBoolean ? failIfEmpty1 : failIfEmpty2);
						stack.push(ClassLiteral<java.lang.String>.Value);
						compiler.compileToPrimitive(rhs, ClassLiteral<java.lang.String>.Value, 0 == asBoolean ? failIfEmpty1 : failIfEmpty2);
						eval.invokeInstanceMethod(ClassLiteral<java.lang.String>.Value, "equals", new java.lang.Class[] {ClassLiteral<java.lang.Object>.Value});
						// Equality leaves its boolean on the stack and jumps straight to done; FNE
						// flips it with not().
						if (op == Token.FNE) {
							eval.not();
						}
						eval.goTo(done);
						break;
					case Token.FLT:
					case Token.FLE:
					case Token.FGT:
					case Token.FGE:
						// Ordering compares the two CharSequences; compareCS returns a signed
						// value that is tested against zero with the translated operator.
						compiler.compileToPrimitive(lhs, ClassLiteral<java.lang.CharSequence>.Value, 0 == asBoolean ? failIfEmpty1 : failIfEmpty2);
						stack.push(ClassLiteral<java.lang.CharSequence>.Value);
						compiler.compileToPrimitive(rhs, ClassLiteral<java.lang.CharSequence>.Value, 0 == asBoolean ? failIfEmpty1 : failIfEmpty2);
						eval.invokeStaticMethod(ClassLiteral<CodepointCollator>.Value, "compareCS", new java.lang.Class[] {ClassLiteral<java.lang.CharSequence>.Value, ClassLiteral<java.lang.CharSequence>.Value});
						eval.ifZCmp(translateOperator(op), returnTrue.label());
						eval.goTo(returnFalse);
						break;
					default:
						throw new java.lang.IllegalStateException("unknown operator");
					}
					isDone = 1;
				}
			}
			// General path, taken when the static types differ or no fast path matched.
			if (0 == isDone) {
				// Each operand is evaluated as an item and kept in a local; a null item stands for
				// an empty sequence.
				compiler.compileToItem(lhs);
				eval.checkClass(ClassLiteral<AtomicValue>.Value);
				int lhsValue = currentMethod.allocateLocal(ClassLiteral<AtomicValue>.Value);
				eval.storeLocal(lhsValue);
				// Null check only when the cardinality allows zero; targets follow the same rule
				// as the fast paths: item mode without resultWhenEmpty goes to returnEmpty,
				// otherwise resultWhenEmpty true goes to returnTrue and anything else to
				// returnFalse.
				if (lhsAllowsZero != 0) {
					eval.loadLocal(lhsValue);
					if (0 != asBoolean) {
						if (resultWhenEmpty == null) {
							returnEmpty = currentMethod.newLabel("returnEmpty");
							eval.ifNull(returnEmpty.label());
						} else {
							eval.ifNull(!resultWhenEmpty.getBooleanValue() ? returnFalse.label() : returnTrue.label());
						}
					} else if (resultWhenEmpty == null || !resultWhenEmpty.getBooleanValue()) {
						eval.ifNull(returnFalse.label());
					} else {
						eval.ifNull(returnTrue.label());
					}
				}
				compiler.compileToItem(rhs);
				eval.checkClass(ClassLiteral<AtomicValue>.Value);
				int rhsValue = currentMethod.allocateLocal(ClassLiteral<AtomicValue>.Value);
				eval.storeLocal(rhsValue);
				if (rhsAllowsZero != 0) {
					eval.loadLocal(rhsValue);
					if (0 != asBoolean) {
						if (resultWhenEmpty == null) {
							// The label may already exist from the left operand's check, so it is
							// reused and only one returnEmpty block is placed.
							if (returnEmpty == null) {
								returnEmpty = currentMethod.newLabel("returnEmpty");
							}
							eval.ifNull(returnEmpty.label());
						} else {
							eval.ifNull(!resultWhenEmpty.getBooleanValue() ? returnFalse.label() : returnTrue.label());
						}
					} else if (resultWhenEmpty == null || !resultWhenEmpty.getBooleanValue()) {
						eval.ifNull(returnFalse.label());
					} else {
						eval.ifNull(returnTrue.label());
					}
				}
				// At run time asks Type.isGuaranteedComparable about the two primitive types,
				// passing whether the operator is ordered; if the answer is false,
				// Callback.makeNonComparableException builds an exception from both values and the
				// expression's location, and it is thrown.
				if (needsRuntimeCheck != 0) {
					ExpressionCompiler.visitLineNumber(compiler, eval, expression);
					LabelInfo compCheckPassed = currentMethod.newLabel("isCompLab");
					eval.loadLocal(lhsValue);
					eval.checkClass(ClassLiteral<AtomicValue>.Value);
					eval.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "getPrimitiveType", new java.lang.Class[0]);
					eval.loadLocal(rhsValue);
					eval.checkClass(ClassLiteral<AtomicValue>.Value);
					eval.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "getPrimitiveType", new java.lang.Class[0]);
					eval.push(Token.isOrderedOperator(op));
					eval.invokeStaticMethod(ClassLiteral<net.sf.saxon.type.Type>.Value, "isGuaranteedComparable", new java.lang.Class[] {ClassLiteral<BuiltInAtomicType>.Value, ClassLiteral<BuiltInAtomicType>.Value, java.lang.Boolean.TYPE});
					eval.ifZCmp(GeneratorAdapter.NE, compCheckPassed.label());
					eval.loadLocal(lhsValue);
					eval.checkClass(ClassLiteral<AtomicValue>.Value);
					eval.loadLocal(rhsValue);
					eval.checkClass(ClassLiteral<AtomicValue>.Value);
					eval.push(expression.getLocation().getSystemId());
					eval.push(expression.getLocation().getLineNumber());
					eval.invokeStaticMethod(ClassLiteral<com.weldelia.ee.bytecode.util.Callback>.Value, "makeNonComparableException", new java.lang.Class[] {ClassLiteral<AtomicValue>.Value, ClassLiteral<AtomicValue>.Value, ClassLiteral<java.lang.String>.Value, java.lang.Integer.TYPE});
					eval.throwException();
					currentMethod.placeLabel(compCheckPassed);
				}
				// A NaN check is emitted for an operand only if its static type is not disjoint
				// from double or float; for example a string operand gets none. A NaN makes every
				// operator false except FNE, which yields true.
				int ltype = th.relationship(lhs.getItemType(), BuiltInAtomicType.DOUBLE);
				int lftype = th.relationship(lhs.getItemType(), BuiltInAtomicType.FLOAT);
				int rtype = th.relationship(rhs.getItemType(), BuiltInAtomicType.DOUBLE);
				int rftype = th.relationship(rhs.getItemType(), BuiltInAtomicType.FLOAT);
				if (ltype != TypeHierarchy.DISJOINT || lftype != TypeHierarchy.DISJOINT) {
					eval.loadLocal(lhsValue);
					eval.checkClass(ClassLiteral<AtomicValue>.Value);
					eval.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "isNaN", new java.lang.Class[0]);
					eval.ifZCmp(GeneratorAdapter.NE, op != Token.FNE ? returnFalse.label() : returnTrue.label());
				}
				if (rtype != TypeHierarchy.DISJOINT || rftype != TypeHierarchy.DISJOINT) {
					eval.loadLocal(rhsValue);
					eval.checkClass(ClassLiteral<AtomicValue>.Value);
					eval.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "isNaN", new java.lang.Class[0]);
					eval.ifZCmp(GeneratorAdapter.NE, op != Token.FNE ? returnFalse.label() : returnTrue.label());
				}
				// The region from startTry to handlerStart is guarded, with the handler at
				// handlerDone, so a ClassCastException from the comparison calls below, such as a
				// cast to Comparable or StringValue, becomes a non-comparable error instead.
				LabelInfo startTry = currentMethod.newLabel("L0");
				LabelInfo tryDone = currentMethod.newLabel("EndTryCatch_ValueCom");
				LabelInfo handlerStart = currentMethod.newLabel("L1");
				LabelInfo handlerDone = currentMethod.newLabel("L2");
				eval.visitTryCatchBlock(startTry, handlerStart, handlerDone, "java/lang/ClassCastException");
				currentMethod.placeLabel(startTry);
				ExpressionCompiler.visitLineNumber(compiler, eval, expression);
				// This comparer kind relies on the values themselves: equals for equality and
				// Comparable.compareTo for ordering.
				if (atomicComparer is ComparableAtomicValueComparer) {
					switch (op) {
					case Token.FEQ:
					case Token.FNE:
						eval.loadLocal(lhsValue);
						eval.loadLocal(rhsValue);
						eval.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "equals", new java.lang.Class[] {ClassLiteral<java.lang.Object>.Value});
						if (op == Token.FNE) {
							eval.not();
						}
						eval.goTo(done);
						break;
					case Token.FLT:
					case Token.FLE:
					case Token.FGT:
					case Token.FGE:
						eval.loadLocal(lhsValue);
						eval.checkClass(ClassLiteral<java.lang.Comparable>.Value);
						eval.loadLocal(rhsValue);
						eval.invokeInstanceMethod(ClassLiteral<java.lang.Comparable>.Value, "compareTo", new java.lang.Class[] {ClassLiteral<java.lang.Object>.Value});
						eval.ifZCmp(translateOperator(op), returnTrue.label());
						eval.goTo(returnFalse);
						break;
					default:
						throw new java.lang.IllegalStateException("unknown operator");
					}
				} else if (atomicComparer is CodepointCollatingComparer) {
					switch (op) {
					case Token.FEQ:
					case Token.FNE:
						eval.loadLocal(lhsValue);
						eval.checkClass(ClassLiteral<StringValue>.Value);
						eval.loadLocal(rhsValue);
						eval.checkClass(ClassLiteral<StringValue>.Value);
						eval.invokeInstanceMethod(ClassLiteral<StringValue>.Value, "codepointEquals", new java.lang.Class[] {ClassLiteral<StringValue>.Value});
						if (op == Token.FNE) {
							eval.not();
						}
						eval.goTo(done);
						break;
					case Token.FLT:
					case Token.FLE:
					case Token.FGT:
					case Token.FGE:
						eval.loadLocal(lhsValue);
						eval.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "getStringValueCS", new java.lang.Class[0]);
						eval.loadLocal(rhsValue);
						eval.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "getStringValueCS", new java.lang.Class[0]);
						eval.invokeStaticMethod(ClassLiteral<CodepointCollator>.Value, "compareCS", new java.lang.Class[] {ClassLiteral<java.lang.CharSequence>.Value, ClassLiteral<java.lang.CharSequence>.Value});
						eval.ifZCmp(translateOperator(op), returnTrue.label());
						eval.goTo(returnFalse);
						break;
					default:
						throw new java.lang.IllegalStateException("unknown operator");
					}
				} else {
					// Any other comparer is stored as a static, bound to the current dynamic
					// context through provideContext, and held in a local for the call that
					// follows.
					ExpressionCompiler.allocateStatic(compiler, atomicComparer);
					compiler.generateGetContext();
					eval.invokeInstanceMethod(ClassLiteral<AtomicComparer>.Value, "provideContext", new java.lang.Class[] {ClassLiteral<XPathContext>.Value});
					int comparer = currentMethod.allocateLocal(ClassLiteral<AtomicComparer>.Value);
					eval.storeLocal(comparer);
					switch (op) {
					case Token.FEQ:
					case Token.FNE:
						eval.loadLocal(comparer);
						eval.loadLocal(lhsValue);
						eval.loadLocal(rhsValue);
						eval.invokeInstanceMethod(ClassLiteral<AtomicComparer>.Value, "comparesEqual", new java.lang.Class[] {ClassLiteral<AtomicValue>.Value, ClassLiteral<AtomicValue>.Value});
						if (op == Token.FNE) {
							eval.not();
						}
						eval.goTo(done);
						break;
					case Token.FLT:
					case Token.FLE:
					case Token.FGT:
					case Token.FGE:
						eval.loadLocal(comparer);
						eval.loadLocal(lhsValue);
						eval.loadLocal(rhsValue);
						// compareAtomicValues returns a signed int, tested against zero with the
						// translated operator, just as on the other ordering paths.
						eval.invokeInstanceMethod(ClassLiteral<AtomicComparer>.Value, "compareAtomicValues", new java.lang.Class[] {ClassLiteral<AtomicValue>.Value, ClassLiteral<AtomicValue>.Value});
						eval.ifZCmp(translateOperator(op), returnTrue.label());
						eval.goTo(returnFalse);
						break;
					default:
						throw new java.lang.IllegalStateException("unknown operator");
					}
					currentMethod.releaseLocal(comparer);
				}
				currentMethod.releaseLocal(lhsValue);
				currentMethod.releaseLocal(rhsValue);
				// Each switch case above ends in a jump, so this goto only skips the handler;
				// handlerStart closes the guarded region.
				currentMethod.placeLabel(handlerStart);
				eval.goTo(tryDone.label());
				// Handler entry: builds the same non-comparable exception as the runtime check,
				// from the two stored operands and the expression's location, and throws it.
				currentMethod.placeLabel(handlerDone);
				ExpressionCompiler.visitAnnotation(compiler, "Catch");
				eval.loadLocal(lhsValue);
				eval.checkClass(ClassLiteral<AtomicValue>.Value);
				eval.loadLocal(rhsValue);
				eval.checkClass(ClassLiteral<AtomicValue>.Value);
				eval.push(expression.getLocation().getSystemId());
				eval.push(expression.getLocation().getLineNumber());
				eval.invokeStaticMethod(ClassLiteral<com.weldelia.ee.bytecode.util.Callback>.Value, "makeNonComparableException", new java.lang.Class[] {ClassLiteral<AtomicValue>.Value, ClassLiteral<AtomicValue>.Value, ClassLiteral<java.lang.String>.Value, java.lang.Integer.TYPE});
				eval.throwException();
				currentMethod.placeLabel(tryDone);
			}
			// returnTrue pushes true and jumps over the false block only when that block exists;
			// otherwise it falls through to done.
			if (returnTrue.isUsed()) {
				currentMethod.placeLabel(returnTrue);
				eval.push(true);
				if (returnFalse.isUsed()) {
					eval.goTo(done);
				}
			}
			if (returnFalse.isUsed()) {
				currentMethod.placeLabel(returnFalse);
				eval.showMessage(compiler, "ValueComp-returnFalse returnEmpty:" + returnEmpty);
				eval.push(false);
			}
			currentMethod.placeLabel(done);
			// In item mode the primitive result is wrapped with BooleanValue.get, so normal paths
			// end with an item on the stack.
			if (0 != asBoolean) {
				eval.showMessage(compiler, "ValueComp-toItem");
				eval.invokeStaticMethod(ClassLiteral<BooleanValue>.Value, "get", new java.lang.Class[] {java.lang.Boolean.TYPE});
			}
			// The empty block sits after the wrapping so its null bypasses BooleanValue.get;
			// normal paths jump over it to reallyDone, and it exists only when some check targeted
			// returnEmpty.
			if (returnEmpty != null) {
				LabelInfo reallyDone = currentMethod.newLabel("reallyDone");
				eval.goTo(reallyDone);
				currentMethod.placeLabel(returnEmpty);
				eval.showMessage(compiler, "ValueComp-returnEmpty");
				eval.pushNull();
				currentMethod.placeLabel(reallyDone);
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void compileToItem(CompilerService compiler, Expression expression) {
			// Item result: a BooleanValue, or null when an operand is empty and no resultWhenEmpty
			// is set.
			ValueComparison vc = (ValueComparison)expression;
			compile(compiler, expression, vc.getLhsExpression(), vc.getRhsExpression(), vc.getOperator(), vc.getAtomicComparer(), true);
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void compileToBoolean(CompilerService compiler, Expression expression) {
			ValueComparison vc = (ValueComparison)expression;
			// Boolean result: a primitive boolean, with empty operands resolved to true or false
			// through resultWhenEmpty.
			compile(compiler, expression, vc.getLhsExpression(), vc.getRhsExpression(), vc.getOperator(), vc.getAtomicComparer(), false);
		}
	}
}
