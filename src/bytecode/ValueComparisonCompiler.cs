/*
 * Generates bytecode for value and singleton comparisons, leaving a primitive boolean, or a
 * BooleanValue or null when an item is required. When both operands have the same static type
 * (untypedAtomic counted as string), boolean, int-range, long-range, double, float and
 * codepoint-string comparisons are inlined on primitives. Otherwise both operands are held as
 * AtomicValue locals and tested for empty, comparability and NaN, and the comparison is dispatched
 * by comparer kind inside a ClassCastException handler. All paths meet at shared true, false and
 * done labels, each placed only when something jumped to it.
 */
using System;

using IKVM.Attributes;

using ikvm.@internal;

using com.weldelia.bytecode;
using com.weldelia.bytecode.util;

using org.objectweb.asm.commons;
using java.util;
using javax.xml.transform;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.expr.sort;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.bytecode
{
	
	public class ValueComparisonCompiler : ToBooleanCompiler
	{
		
				[LineNumberTable(new byte[]{161, 83, 159, 4, 134, 134, 134, 134, 134, 134})]
public static int translateOperator(int op)
		{
			switch (op)
			{
				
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
					{
						System.String msg = "Unknown operator " + op;
						throw new java.lang.UnsupportedOperationException(msg);
					}
				
			}
		}

				/// <summary>
				/// Emits code for comparing operands[0] with operands[1] under operator op. When
				/// toItem is false a boolean is left on the stack; when it is true that boolean is
				/// boxed through BooleanValue.get, or null is pushed if an empty operand yields an
				/// empty result. The caller must supply exactly two operands and one of the six
				/// value-comparison tokens.
				/// </summary>
				[LineNumberTable(new byte[]{159, 123, 67, 108, 103, 103, 154, 99, 99, 104, 109, 173, 111, 111, 107, 110, 135, 107, 110, 135, 109, 109, 141, 99, 199, 227, 69, 169, 100, 109, 102, 105, 134, 132, 107, 139, 113, 105, 105, 120, 104, 104, 159, 3, 112, 109, 112, 120, 104, 104, 159, 3, 112, 109, 112, 120, 104, 104, 105, 112, 109, 112, 120, 104, 104, 105, 112, 109, 112, 120, 104, 104, 120, 191, 7, 119, 109, 119, 126, 101, 134, 104, 229, 69, 118, 109, 119, 109, 119, 127, 7, 115, 136, 130, 240, 72, 195, 103, 105, 107, 109, 136, 103, 104, 99, 100, 109, 143, 191, 2, 223, 0, 105, 107, 109, 136, 103, 104, 99, 100, 100, 141, 143, 191, 2, 223, 0, 103, 104, 109, 104, 107, 118, 104, 107, 118, 108, 127, 15, 146, 104, 107, 104, 107, 103, 127, 15, 102, 232, 72, 118, 118, 118, 150, 138, 104, 107, 118, 191, 1, 138, 104, 107, 118, 255, 1, 69, 109, 109, 109, 109, 145, 104, 104, 108, 191, 7, 104, 104, 126, 101, 134, 104, 229, 69, 104, 107, 104, 126, 115, 104, 133, 176, 108, 191, 7, 104, 107, 104, 107, 126, 101, 134, 104, 229, 72, 118, 104, 118, 104, 118, 159, 7, 115, 136, 133, 208, 104, 102, 126, 109, 104, 191, 7, 104, 104, 104, 127, 7, 101, 134, 104, 229, 69, 104, 104, 104, 127, 7, 115, 104, 162, 144, 136, 104, 104, 104, 173, 104, 107, 104, 107, 104, 107, 103, 127, 15, 134, 200, 105, 104, 103, 105, 168, 105, 104, 127, 3, 199, 200, 102, 108, 126, 100, 109, 104, 104, 108, 102, 168})]
[Throws(new string[]{"com.weldelia.bytecode.util.CannotCompileException"})]
public static new void  compile(CompilerService compiler, Expression expression, Expression[] operands, int op, AtomicComparer comparer, bool toItem)
		{
			// This flag is nonzero exactly when the result must be an item, which is the only mode
			// where an empty operand can produce null rather than true or false.
			int itemOption = toItem? 1: 0;
			TypeHierarchy th = compiler.getConfiguration().getTypeHierarchy();
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo meth = compiler.getCurrentMethod();
			visitAnnotation(compiler, !(expression is ValueComparison)?"SingletonComparison-compare":"ValueComparison-compare");
			
			// This stays null for expressions that are not ValueComparison. For a ValueComparison,
			// null means an empty operand gives an empty result rather than a fixed boolean.
			BooleanValue resultWhenEmpty = null;
			int needsRuntimeCheck = 0;
			if (expression is ValueComparison)
			{
				resultWhenEmpty = ((ValueComparison) expression).getResultWhenEmpty();
				needsRuntimeCheck = (((ValueComparison) expression).needsRuntimeComparabilityCheck()? 1:0);
			}
			
			// true if left operand can be empty, not allowing for optimization
			int lean = (Cardinality.allowsZero(operands[0].getCardinality())? 1:0);
			// true if right operand can be empty, not allowing for optimixation
			int rean = (Cardinality.allowsZero(operands[1].getCardinality())? 1:0);
			
			// Untyped atomic operands are treated as strings, so that comparing an untyped value
			// with a string still passes the equal-type test below and can reach the codepoint
			// fast path.
			ItemType t0 = operands[0].getItemType(th);
			if (t0 == net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC)
			{
				t0 = net.sf.saxon.type.BuiltInAtomicType.STRING;
			}
			ItemType t1 = operands[1].getItemType(th);
			if (t1 == net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC)
			{
				t1 = net.sf.saxon.type.BuiltInAtomicType.STRING;
			}
			LabelInfo done = meth.newLabel("doneVC");
			
			LabelInfo returnFalseLabel = meth.newLabel("returnFalseValueComp");
			LabelInfo returnTrueLabel = meth.newLabel("returnTrueValueComp");
			// if an operand can be empty, the label returnEmpty marks the point in the
			// generated code where a jump is made if an operand is empty
			LabelInfo returnEmptyLabel = null;
			
			// This records the types of values already pushed on the operand stack. It is shared
			// by both UnwindAndJump handlers, so an empty second operand is handled knowing what
			// the first operand left behind.
			Stack stack = new Stack();
			
			// primOpDone is set to true when inline code has been generated for this operation
			int primOpDone = 0;
			
			// The inline fast paths are tried only when both static item types are identical;
			// mixed types always take the general AtomicValue path.
			if (t0 == t1)
			{
				LabelInfo returnFailure;
				// With no fixed empty result, an empty operand goes to a dedicated label that
				// pushes null. Otherwise it goes straight to the outcome; for example,
				// resultWhenEmpty false sends an empty operand to returnFalseLabel.
				if (resultWhenEmpty == null)
				{
					returnEmptyLabel = meth.newLabel("returnEmpty");
					returnFailure = returnEmptyLabel;
				}
				else if (resultWhenEmpty.getBooleanValue())
				{
					returnFailure = returnTrueLabel;
				}
				else
				{
					returnFailure = returnFalseLabel;
				}
				
				OnEmpty.UnwindAndJump label_ret0 = new OnEmpty.UnwindAndJump(stack, returnFailure);
				OnEmpty.UnwindAndJump label_ret1 = new OnEmpty.UnwindAndJump(stack, returnFailure);
				
				// Booleans are inlined only when neither operand can be empty, because
				// compileToBoolean is given no empty handler. As ints false is 0 and true is 1, so
				// false lt true holds.
				if (t0==net.sf.saxon.type.BuiltInAtomicType.BOOLEAN && lean == 0 && rean == 0)
				{
					// boolean relations: treat false as less than true
					compiler.compileToBoolean(operands[0]);
					compiler.compileToBoolean(operands[1]);
					generator.ifCmp(org.objectweb.asm.Type.BOOLEAN_TYPE, translateOperator(op), (org.objectweb.asm.Label) returnTrueLabel.label());
					generator.goTo(returnFalseLabel);
					primOpDone = 1;
				}
				else if (t0==net.sf.saxon.type.BuiltInAtomicType.INTEGER && compiler.isInRangeForInt(operands[0]) && compiler.isInRangeForInt(operands[1]))
				{
					// comparison of two numbers each castable to int: avoid this time-consuming cast
					compiler.compileToPrimitive(operands[0], java.lang.Integer.TYPE, label_ret0);
					// The type is recorded only after the first operand is compiled. An empty
					// first operand then has nothing to unwind, while an empty second operand
					// knows an int is already on the stack.
					stack.push(java.lang.Integer.TYPE);
					compiler.compileToPrimitive(operands[1], java.lang.Integer.TYPE, label_ret0);
					generator.ifCmp(org.objectweb.asm.Type.INT_TYPE, translateOperator(op), (org.objectweb.asm.Label) returnTrueLabel.label());
					generator.goTo(returnFalseLabel);
					primOpDone = 1;
				}
				else if (t0==net.sf.saxon.type.BuiltInAtomicType.INTEGER && compiler.isInRangeForLong(operands[0]) && compiler.isInRangeForLong(operands[1]))
				{
					// comparison of two numbers each castable to long: avoid this time-consuming cast
					compiler.compileToPrimitive(operands[0], java.lang.Long.TYPE, label_ret0);
					stack.push(java.lang.Long.TYPE);
					compiler.compileToPrimitive(operands[1], java.lang.Long.TYPE, label_ret0);
					generator.ifCmp(org.objectweb.asm.Type.LONG_TYPE, translateOperator(op), (org.objectweb.asm.Label) returnTrueLabel.label());
					generator.goTo(returnFalseLabel);
					primOpDone = 1;
				}
				else if (t0==net.sf.saxon.type.BuiltInAtomicType.DOUBLE)
				{
					// comparison of double values: no casting is necessary, though it's safe anyway
					compiler.compileToPrimitive(operands[0], java.lang.Double.TYPE, label_ret0);
					stack.push(java.lang.Double.TYPE);
					compiler.compileToPrimitive(operands[1], java.lang.Double.TYPE, label_ret0);
					generator.ifCmp(org.objectweb.asm.Type.DOUBLE_TYPE, translateOperator(op), (org.objectweb.asm.Label) returnTrueLabel.label());
					generator.goTo(returnFalseLabel);
					primOpDone = 1;
				}
				else if (t0==net.sf.saxon.type.BuiltInAtomicType.FLOAT)
				{
					// comparison of float values
					compiler.compileToPrimitive(operands[0], java.lang.Float.TYPE, label_ret0);
					stack.push(java.lang.Float.TYPE);
					compiler.compileToPrimitive(operands[1], java.lang.Float.TYPE, label_ret0);
					generator.ifCmp(org.objectweb.asm.Type.FLOAT_TYPE, translateOperator(op), (org.objectweb.asm.Label) returnTrueLabel.label());
					generator.goTo(returnFalseLabel);
					primOpDone = 1;
				}
				else if (t0==net.sf.saxon.type.BuiltInAtomicType.STRING && (comparer is CodepointCollatingComparer))
				{
					// string comparison with the codepoint collation: inline the collation
					// Special case when the operator is eq or ne, in which case we don't need to
					// test the result of the comparison
					
					switch (op)
					{
						
						case Token.FEQ: 
						case Token.FNE: 
						{
							// String.equals already yields the boolean result, so this branch
							// jumps straight to done instead of through the true and false labels.
							// For ne the result is negated first.
							compiler.compileToPrimitive(operands[0], ClassLiteral<System.String>.Value, itemOption == 0?label_ret0:label_ret1);
							stack.push(ClassLiteral<System.String>.Value);
							compiler.compileToPrimitive(operands[1], ClassLiteral<System.String>.Value, itemOption == 0?label_ret0:label_ret1);
							generator.invokeInstanceMethod(ClassLiteral<System.String>.Value, "equals", new java.lang.Class[]{ClassLiteral<System.Object>.Value});
							if (op == Token.FNE)
								generator.not();
							generator.goTo(done);
							break;
						}
						
						case Token.FLT: 
						case Token.FGT: 
						case Token.FLE: 
						case Token.FGE: 
						{
							// The collator is pushed first so that it lies beneath both strings as
							// the receiver of compareCS. It is recorded on the stack so that an
							// empty operand also unwinds it.
							generator.invokeStaticMethod(ClassLiteral<CodepointCollator>.Value, "getInstance", new java.lang.Class[]{});
							stack.push(ClassLiteral<CodepointCollator>.Value);
							compiler.compileToPrimitive(operands[0], ClassLiteral<java.lang.CharSequence>.Value, itemOption == 0?label_ret0:label_ret1);
							stack.push(ClassLiteral<java.lang.CharSequence>.Value);
							compiler.compileToPrimitive(operands[1], ClassLiteral<java.lang.CharSequence>.Value, itemOption == 0?label_ret0:label_ret1);
							generator.invokeInstanceMethod(ClassLiteral<CodepointCollator>.Value, "compareCS", new java.lang.Class[]{ClassLiteral<java.lang.CharSequence>.Value, ClassLiteral<java.lang.CharSequence>.Value});
							// The sign of compareCS is tested against zero with the operator's
							// condition; for example, "a" lt "b" gives a negative result, and LT
							// jumps to true.
							generator.ifZCmp(translateOperator(op), (org.objectweb.asm.Label) returnTrueLabel.label());
							generator.goTo(returnFalseLabel);
							break;
						}
						
						default: 
							throw new java.lang.IllegalStateException("unknown operator");
						
					}
					primOpDone = 1;
				}
			}
			
			// This is the general path for mixed static types or types with no inline form: each
			// operand is materialised as an item and kept in a local.
			if (primOpDone == 0)
			{
				compiler.compileToItem(operands[0]);
				// The item is kept in a local because it is reloaded by the empty test, the
				// comparability check, the NaN tests, the comparison and the catch handler.
				generator.checkClass(ClassLiteral<AtomicValue>.Value);
				int t0Loc = meth.allocateLocal(ClassLiteral<AtomicValue>.Value);
				generator.storeLocal(t0Loc);
				
				if (lean != 0)
				{
					// test if operand 0 is empty
					generator.loadLocal(t0Loc);
					// In item mode, a null operand either pushes null through returnEmptyLabel or
					// jumps to the fixed outcome from resultWhenEmpty.
					if (itemOption != 0)
					{
						if (resultWhenEmpty == null)
						{
							returnEmptyLabel = meth.newLabel("returnEmpty");
							generator.ifNull(returnEmptyLabel.label());
						}
						else
						{
							generator.ifNull(resultWhenEmpty.getBooleanValue()?returnTrueLabel.label():returnFalseLabel.label());
						}
					}
					else
					{
						// In boolean mode anything other than the TRUE instance, including a null
						// resultWhenEmpty, sends an empty operand to false, because the result
						// must be a boolean. The test is by reference against BooleanValue.TRUE.
						generator.ifNull(resultWhenEmpty != BooleanValue.TRUE?returnFalseLabel.label():returnTrueLabel.label());
					}
				}
				compiler.compileToItem(operands[1]);
				generator.checkClass(ClassLiteral<AtomicValue>.Value);
				int t1Loc = meth.allocateLocal(ClassLiteral<AtomicValue>.Value);
				generator.storeLocal(t1Loc);
				
				if (rean != 0)
				{
					// test if operand 1 is empty
					generator.loadLocal(t1Loc);
					if (itemOption != 0)
					{
						if (resultWhenEmpty == null)
						{
							// The label created for operand 0 is reused if it exists, so both
							// empty tests share one null-pushing block.
							if ((System.Object) returnEmptyLabel == null)
								returnEmptyLabel = meth.newLabel("returnEmpty");
							generator.ifNull(returnEmptyLabel.label());
						}
						else
						{
							generator.ifNull(resultWhenEmpty.getBooleanValue()?returnTrueLabel.label():returnFalseLabel.label());
						}
					}
					else
					{
						generator.ifNull(resultWhenEmpty != BooleanValue.TRUE?returnFalseLabel.label():returnTrueLabel.label());
					}
				}
				
				// isGuaranteedComparable receives both runtime primitive types and whether the
				// operator is ordering. A true result skips ahead; otherwise a non-comparable
				// exception built by Callback is thrown, with allocateStatic supplying the
				// SourceLocator argument.
				if (needsRuntimeCheck != 0)
				{
					visitLineNumber(compiler, generator, expression);
					LabelInfo skip = meth.newLabel("isCompLab");
					generator.loadLocal(t0Loc);
					generator.checkClass(ClassLiteral<AtomicValue>.Value);
					generator.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "getPrimitiveType", new java.lang.Class[]{});
					generator.loadLocal(t1Loc);
					generator.checkClass(ClassLiteral<AtomicValue>.Value);
					generator.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "getPrimitiveType", new java.lang.Class[]{});
					generator.push(Token.isOrderedOperator(op));
					generator.invokeStaticMethod(ClassLiteral<net.sf.saxon.type.Type>.Value, "isGuaranteedComparable", new java.lang.Class[]{ClassLiteral<BuiltInAtomicType>.Value, ClassLiteral<BuiltInAtomicType>.Value, java.lang.Boolean.TYPE});
					generator.ifZCmp(GeneratorAdapter.NE, (org.objectweb.asm.Label) skip.label());
					generator.loadLocal(t0Loc);
					generator.checkClass(ClassLiteral<AtomicValue>.Value);
					generator.loadLocal(t1Loc);
					generator.checkClass(ClassLiteral<AtomicValue>.Value);
					allocateStatic(compiler, expression);
					generator.invokeStaticMethod(ClassLiteral<Callback>.Value, "makeNonComparableException", new java.lang.Class[]{ClassLiteral<AtomicValue>.Value, ClassLiteral<AtomicValue>.Value, ClassLiteral<SourceLocator>.Value});
					generator.throwException();
					meth.placeLabel(skip);
				}
				// Now generate inline code to call the comparer for the two values
				// We need to specialise for various types of comparer
				
				int relDouble0 = th.relationship(operands[0].getItemType(th), BuiltInAtomicType.DOUBLE);
				int rel0 = th.relationship(operands[0].getItemType(th), BuiltInAtomicType.FLOAT);
				int relDouble1 = th.relationship(operands[1].getItemType(th), BuiltInAtomicType.DOUBLE);
				int rel1 = th.relationship(operands[1].getItemType(th), BuiltInAtomicType.FLOAT);
				if (relDouble0 != TypeHierarchy.OVERLAPS || rel0 != TypeHierarchy.OVERLAPS)
				{
					generator.loadLocal(t0Loc);
					generator.checkClass(ClassLiteral<AtomicValue>.Value);
					generator.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "isNaN", new java.lang.Class[]{});
					generator.ifZCmp(GeneratorAdapter.NE, (org.objectweb.asm.Label) (op != Token.FNE?returnFalseLabel.label():returnTrueLabel.label()));
				}
				if (relDouble1 != TypeHierarchy.OVERLAPS || rel1 != TypeHierarchy.OVERLAPS)
				{
					generator.loadLocal(t1Loc);
					generator.checkClass(ClassLiteral<AtomicValue>.Value);
					generator.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "isNaN", new java.lang.Class[]{});
					generator.ifZCmp(GeneratorAdapter.NE, (org.objectweb.asm.Label) (op != Token.FNE?returnFalseLabel.label():returnTrueLabel.label()));
				}
				
				LabelInfo tryStart = meth.newLabel("L0");
				LabelInfo tryEnd = meth.newLabel("EndTryCatch_ValueCom");
				
				LabelInfo catchStart = meth.newLabel("L1");
				LabelInfo catchEnd = meth.newLabel("L2");
				// In ASM terms the protected range runs from tryStart to catchStart, and catchEnd
				// is the handler. A ClassCastException raised while comparing therefore becomes
				// the same non-comparable error as the runtime check produces.
				generator.visitTryCatchBlock(tryStart, catchStart, catchEnd, "java/lang/ClassCastException");
				
				meth.placeLabel(tryStart);
				visitLineNumber(compiler, generator, expression);
				
				// Atomic-value comparers are inlined as equals for eq and ne, and as compareTo
				// against zero for the ordering operators.
				if (comparer is ComparableAtomicValueComparer)
				{
					switch (op)
					{
						
						case Token.FEQ: 
						case Token.FNE: 
							// must be eq or ne
							generator.loadLocal(t0Loc);
							generator.loadLocal(t1Loc);
							generator.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "equals", new java.lang.Class[]{ClassLiteral<System.Object>.Value});
							if (op == Token.FNE)
								generator.not();
							generator.goTo(done);
							break;
						
						case Token.FLT: 
						case Token.FGT: 
						case Token.FLE: 
						case Token.FGE: 
							// must be lt, gt, le, ge
							generator.loadLocal(t0Loc);
							generator.checkClass(ClassLiteral<System.IComparable>.Value);
							generator.loadLocal(t1Loc);
							generator.invokeInstanceMethod(ClassLiteral<System.IComparable>.Value, "compareTo", new java.lang.Class[]{ClassLiteral<System.Object>.Value});
							generator.ifZCmp(translateOperator(op), (org.objectweb.asm.Label) returnTrueLabel.label());
							generator.goTo(returnFalseLabel);
							break;
						
						default: 
							throw new java.lang.IllegalStateException("unknown operator");
						
					}
				}
				else if (comparer is CodepointCollatingComparer)
				{
					switch (op)
					{
						
						case Token.FEQ: 
						case Token.FNE: 
							// must be eq or ne
							generator.loadLocal(t0Loc);
							// Both values are cast to StringValue because codepointEquals is
							// defined there, so codepoint equality works without a collator.
							generator.checkClass(ClassLiteral<StringValue>.Value);
							generator.loadLocal(t1Loc);
							generator.checkClass(ClassLiteral<StringValue>.Value);
							generator.invokeInstanceMethod(ClassLiteral<StringValue>.Value, "codepointEquals", new java.lang.Class[]{ClassLiteral<StringValue>.Value});
							if (op == Token.FNE)
								generator.not();
							generator.goTo(done);
							break;
						
						case Token.FLT: 
						case Token.FGT: 
						case Token.FLE: 
						case Token.FGE: 
							// must be lt, gt, le, ge
							generator.invokeStaticMethod(ClassLiteral<CodepointCollator>.Value, "getInstance", new java.lang.Class[]{});
							generator.loadLocal(t0Loc);
							generator.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "getStringValueCS", new java.lang.Class[]{});
							generator.loadLocal(t1Loc);
							generator.invokeInstanceMethod(ClassLiteral<AtomicValue>.Value, "getStringValueCS", new java.lang.Class[]{});
							generator.invokeInstanceMethod(ClassLiteral<CodepointCollator>.Value, "compareCS", new java.lang.Class[]{ClassLiteral<java.lang.CharSequence>.Value, ClassLiteral<java.lang.CharSequence>.Value});
							generator.ifZCmp(translateOperator(op), (org.objectweb.asm.Label) returnTrueLabel.label());
							generator.goTo(returnFalseLabel);
							break;
						
						default: 
							throw new java.lang.IllegalStateException("unknown operator");
						
					}
				}
				else
				{
					// cannot specialise for this comparer, so call it in the general way
					allocateStatic(compiler, comparer);
					compiler.generateGetContext();
					generator.invokeInstanceMethod(ClassLiteral<AtomicComparer>.Value, "provideContext", new java.lang.Class[]{ClassLiteral<XPathContext>.Value});
					int vc = meth.allocateLocal(ClassLiteral<AtomicComparer>.Value);
					generator.storeLocal(vc);
					
					switch (op)
					{
						
						case Token.FEQ: 
						case Token.FNE: 
							// must be EQ or NE
							generator.loadLocal(vc);
							generator.loadLocal(t0Loc);
							generator.loadLocal(t1Loc);
							generator.invokeInstanceMethod(ClassLiteral<AtomicComparer>.Value, "comparesEqual", new java.lang.Class[]{ClassLiteral<AtomicValue>.Value, ClassLiteral<AtomicValue>.Value});
							if (op == Token.FNE)
								generator.not();
							generator.goTo(done);
							break;
						
						case Token.FLT: 
						case Token.FGT: 
						case Token.FLE: 
						case Token.FGE: 
							// must be LT, GT, LE, GE
							generator.loadLocal(vc);
							generator.loadLocal(t0Loc);
							generator.loadLocal(t1Loc);
							generator.invokeInstanceMethod(ClassLiteral<AtomicComparer>.Value, "compareAtomicValues", new java.lang.Class[]{ClassLiteral<AtomicValue>.Value, ClassLiteral<AtomicValue>.Value});
							generator.ifZCmp(translateOperator(op), (org.objectweb.asm.Label) returnTrueLabel.label());
							generator.goTo(returnFalseLabel);
							break;
						
						default: 
							throw new java.lang.IllegalStateException("unknown operator");
						
					}
					meth.releaseLocal(vc);
				}
				
				// Finish up the main routine
				meth.releaseLocal(t0Loc);
				meth.releaseLocal(t1Loc);
				
				
				
				// Each branch above ends in a jump to done, true or false. The handler at catchEnd
				// reloads both stored operands to build the non-comparable exception and throw it.
				meth.placeLabel(catchStart);
				generator.goTo(tryEnd.label());
				meth.placeLabel(catchEnd);
				visitAnnotation(compiler, "Catch");
				generator.loadLocal(t0Loc);
				generator.checkClass(ClassLiteral<AtomicValue>.Value);
				generator.loadLocal(t1Loc);
				generator.checkClass(ClassLiteral<AtomicValue>.Value);
				allocateStatic(compiler, expression);
				generator.invokeStaticMethod(ClassLiteral<Callback>.Value, "makeNonComparableException", new java.lang.Class[]{ClassLiteral<AtomicValue>.Value, ClassLiteral<AtomicValue>.Value, ClassLiteral<SourceLocator>.Value});
				generator.throwException();
				
				meth.placeLabel(tryEnd);
			}
			
			// The true and false blocks are emitted only if some branch jumped to them. The true
			// block jumps over the false block when both exist; otherwise it falls into done. For
			// example, if only true was used, it pushes true and falls through.
			if (returnTrueLabel.isUsed())
			{
				meth.placeLabel(returnTrueLabel);
				generator.push(true);
				if (returnFalseLabel.isUsed())
				{
					generator.goTo(done);
				}
			}
			if (returnFalseLabel.isUsed())
			{
				meth.placeLabel(returnFalseLabel);
				generator.showMessage(compiler, "ValueComp-returnFalse returnEmpty:" + (returnEmptyLabel == null ? "null" : returnEmptyLabel.ToString()));
				generator.push(false);
			}
			
			// Every path arriving here has left exactly one primitive boolean on the stack.
			meth.placeLabel(done);
			if (itemOption != 0)
			{
				generator.showMessage(compiler, "ValueComp-toItem");
				generator.invokeStaticMethod(ClassLiteral<BooleanValue>.Value, "get", new java.lang.Class[]{java.lang.Boolean.TYPE});
				// The null-pushing block is placed after the boxing, and reallyDone lets boxed
				// results skip it. Only jumps to returnEmptyLabel reach the pushNull, so an empty
				// result stays null rather than becoming a BooleanValue.
				if (returnEmptyLabel != null)
				{
					LabelInfo reallyDone = meth.newLabel("reallyDone");
					generator.goTo(reallyDone);
					meth.placeLabel(returnEmptyLabel);
					generator.showMessage(compiler, "ValueComp-returnEmpty");
					generator.pushNull();
					meth.placeLabel(reallyDone);
				}
			}
		}
		
				[LineNumberTable(28)]
public ValueComparisonCompiler()
		{
		}
		
				[LineNumberTable(new byte[]{159, 184, 103, 122})]
[Throws(new string[]{"com.weldelia.bytecode.util.CannotCompileException"})]
public override void  compileToItem(CompilerService compiler, Expression expression)
		{
			// The expression must be a ValueComparison; its operands, operator and comparer are
			// passed on with item mode on.
			ValueComparison vce = (ValueComparison) expression;
			compile(compiler, expression, vce.getOperands(), vce.getOperator(), vce.getAtomicComparer(), true);
		}
		
				[LineNumberTable(new byte[]{6, 103, 122})]
[Throws(new string[]{"com.weldelia.bytecode.util.CannotCompileException"})]
public override void  compileToBoolean(CompilerService compiler, Expression expression)
		{
			// Same as compileToItem but in boolean mode, so an empty operand never yields null.
			ValueComparison vce = (ValueComparison) expression;
			compile(compiler, expression, vce.getOperands(), vce.getOperator(), vce.getAtomicComparer(), false);
		}
	}
}
