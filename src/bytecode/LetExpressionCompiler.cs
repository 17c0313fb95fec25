/*
 * Emits JVM bytecode for let expressions through an ASM-based generator. The emitted code
 * evaluates the bound sequence, stores it in the dynamic context's local-variable slot, and then
 * evaluates the let body as an item, an iterator or a push to the current receiver. The three
 * public compile methods share one shape and hand the bound value to compileCommonExpr. That
 * method decides at compile time, from the let's evaluation mode and nominal reference count,
 * which code to emit, and it calls makeClosure for the closure-building modes. Local slots and
 * labels come from the current GeneratedMethodInfo, and the decisions made there shape the emitted
 * method, not the runtime values.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using ikvm.@internal;
using com.weldelia.bytecode.util;
using com.weldelia.expr;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.value;
using System.Collections.Generic;
using java.util;
using org.objectweb.asm;
using org.objectweb.asm.commons;

namespace com.weldelia.bytecode
{
	
	/// <summary>
	/// Let-expression compiler that overrides item, push and iterator compilation so that each one
	/// binds the variable before compiling the body.
	/// </summary>
	public class LetExpressionCompiler:ToIteratorCompiler
	{
		/// <summary>
		/// Emits code that leaves the value of exp on the operand stack, chosen by evaluationMode;
		/// mode 10 recurses with mode 1, and an unknown mode or a sub-expression that cannot be
		/// compiled standalone raises CannotCompileException.
		/// </summary>
		[LineNumberTable(new byte[] {
			71, 103, 103, 104, 223, 42, 167, 229, 69, 104, 
			102, 118, 118, 113, 149, 113, 102, 190, 229, 70, 
			106, 133, 114, 165, 103, 108, 105, 102, 109, 136, 
			109, 109, 109, 141, 109, 104, 118, 126, 168, 104, 
			104, 109, 104, 107, 102, 118, 112, 109, 109, 104, 
			118, 109, 104, 109, 104, 104, 119, 104, 126, 136, 
			104, 104, 104, 109, 119, 118, 104, 104, 107, 102, 
			104, 104, 127, 2, 136, 104, 136, 136, 104, 104, 
			109, 107, 134, 104, 139, 134, 142, 166, 182, 140, 
			141, 135, 141, 159, 10, 118, 104, 200, 127, 1, 
			102, 118, 109, 104, 143, 100, 140, 104, 104, 107, 
			103, 102, 127, 15, 102, 112, 109, 104, 108, 107, 
			109, 136, 104, 136, 104, 158, 104, 102, 118, 158, 
			104, 104, 102, 127, 7, 104, 136, 104, 107, 104, 
			104, 104, 197, 111, 100, 140, 112, 102, 104, 102, 
			127, 2, 133, 118, 107, 165, 141, 104, 102, 118, 
			118, 113, 146, 113, 102, 190, 102, 109, 112, 118, 
			126, 104, 133, 104, 103, 109, 102, 109, 102, 118, 
			107, 104, 197, 136, 104, 112, 102, 103, 190, 104, 
			103, 158, 165, 102, 118, 109, 104, 104, 104, 126, 
			102, 104, 118, 102, 108, 126, 126, 103, 102, 118, 
			103, 102, 118, 102, 118, 102, 118, 102, 104, 229, 
			85, 235, 79, 104, 105, 139, 134, 139, 134, 137, 
			153, 124, 110, 102, 136, 158, 158, 171, 134, 136, 
			113, 109, 109, 109, 134, 141, 134, 141, 139, 134, 
			134, 153, 134, 134, 104, 158, 134, 109, 136, 102, 
			134, 104, 133, 134, 109, 141, 139, 134, 134, 153, 
			134, 134, 104, 158, 230, 159, 182, 235, 160, 80, 
			249, 112, 194, 107, 102, 103, 121, 162, 140
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {"com.weldelia.bytecode.util.CannotCompileException"})]
		public static void  compileCommonExpr(CompilerService compiler, net.sf.saxon.expr.Expression exp, int evaluationMode, int refCount)
		{
			// Every instruction below goes to this generator, and temporary locals are taken from
			// and returned to this method's slot allocator.
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			// The line number is recorded before any instruction so that runtime errors map back
			// to exp.
			ExpressionCompiler.visitLineNumber(compiler, generator, exp);
			switch (evaluationMode)
			{
				
				// The whole evaluation is delegated to the compiler's own sequence compilation.
				case 0: 
				{
					compiler.compileToSequence(exp);
					break;
					
				}
				
				case 1: 
				{
					// A local variable is read straight from the stack-frame value array at its
					// slot; any other reference goes through its binding object at runtime.
					if (exp is net.sf.saxon.expr.LocalVariableReference)
					{
						compiler.generateGetContext();
						generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getStackFrame", new java.lang.Class[0]);
						generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.StackFrame>.Value, "getStackFrameValues", new java.lang.Class[0]);
						generator.push(((net.sf.saxon.expr.LocalVariableReference) exp).getSlotNumber());
						generator.arrayLoad(Type.getType(ClassLiteral<net.sf.saxon.om.Sequence>.Value));
					}
					else
					{
						// allocateStatic puts the compile-time binding object on the stack so it
						// can receive the evaluateVariable call with the current context.
						ExpressionCompiler.allocateStatic(compiler, ((net.sf.saxon.expr.VariableReference) exp).getBinding());
						compiler.generateGetContext();
						generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.Binding>.Value, "evaluateVariable", new java.lang.Class[]{ClassLiteral<net.sf.saxon.expr.XPathContext>.Value});
					}
					break;
				}
				
				case 3: 
				{
					// refCount decides the closure kind in makeClosure: 10000 uses Closure.make, 1
					// a plain Closure, and any other count a MemoClosure.
					makeClosure(compiler, exp, refCount, generator, methodInfo);
					break;
				}
				
				case 4: 
				{
					// A count of 1 is raised to 10 so that this mode builds a MemoClosure where
					// mode 3 would build a plain Closure; other counts, 10000 included, pass
					// through unchanged.
					makeClosure(compiler, exp, (refCount != 1)?refCount:10, generator, methodInfo);
					break;
				}
				
				case 10: 
				{
					// Both casts are unchecked, so this mode only compiles a TailExpression whose
					// base is a VariableReference; anything else fails with a cast error during
					// compilation.
					net.sf.saxon.expr.TailExpression tail = (net.sf.saxon.expr.TailExpression) exp;
					net.sf.saxon.expr.VariableReference seq = (net.sf.saxon.expr.VariableReference) tail.getBaseExpression();
					// Mode 1 loads the variable's current value; dup keeps one copy for the first
					// type test while the other goes into resultSlot.
					compileCommonExpr(compiler, seq, 1, refCount);
					generator.dup();
					int resultSlot = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.om.Sequence>.Value);
					generator.storeLocal(resultSlot);
					LabelInfo notMemol = methodInfo.newLabel("notMemoLabel");
					LabelInfo notIntRangeLab = methodInfo.newLabel("notIntRangeLabel");
					LabelInfo notSeqExtLab = methodInfo.newLabel("notSeqExtLabel");
					LabelInfo endLab = methodInfo.newLabel("end_LAZY_TAIL_Label");
					// A MemoClosure is iterated into a grounded value and replaces the stored
					// value, so the type tests that follow see the materialised form.
					generator.ifNotInstance(ClassLiteral<net.sf.saxon.value.MemoClosure>.Value, notMemol);
					generator.loadLocal(resultSlot);
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.om.Sequence>.Value, "iterate", new java.lang.Class[0]);
					generator.invokeStaticMethod(ClassLiteral<net.sf.saxon.om.SequenceTool>.Value, "toGroundedValue", new java.lang.Class[]{ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value});
					generator.storeLocal(resultSlot);
					methodInfo.placeLabel(notMemol);
					generator.loadLocal(resultSlot);
					// When the value is an IntegerRange, the tail is computed arithmetically
					// without touching items.
					generator.ifNotInstance(ClassLiteral<net.sf.saxon.value.IntegerRange>.Value, notIntRangeLab);
					generator.loadLocal(resultSlot);
					generator.checkClass(ClassLiteral<net.sf.saxon.value.IntegerRange>.Value);
					generator.dup();
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.value.IntegerRange>.Value, "getStart", new java.lang.Class[0]);
					// The new start is the range start plus tail start minus 1; for range 5..9 and
					// tail start 3 this gives start 7 and end 9.
					generator.push(tail.getStart() - 1L);
					generator.math(GeneratorAdapter.ADD, Type.LONG_TYPE);
					int startSlot = methodInfo.allocateLocal(java.lang.Long.TYPE);
					generator.storeLocal(startSlot);
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.value.IntegerRange>.Value, "getEnd", new java.lang.Class[0]);
					int endSlot = methodInfo.allocateLocal(java.lang.Long.TYPE);
					generator.storeLocal(endSlot);
					LabelInfo notNELab = methodInfo.newLabel("notNELabel");
					generator.loadLocal(startSlot);
					generator.loadLocal(endSlot);
					// If start equals end, the result is a single integer; for range 5..9 and tail
					// start 5, start 9 equals end 9 and the value is 9.
					generator.ifCmp(Type.LONG_TYPE, GeneratorAdapter.NE, notNELab.label());
					generator.loadLocal(endSlot);
					generator.invokeStaticMethod(ClassLiteral<net.sf.saxon.value.Int64Value>.Value, "makeIntegerValue", new java.lang.Class[]{java.lang.Long.TYPE});
					generator.goTo(endLab);
					methodInfo.placeLabel(notNELab);
					generator.loadLocal(startSlot);
					generator.loadLocal(endSlot);
					LabelInfo notGTLab = methodInfo.newLabel("notGTLabel");
					// start below end jumps to build a range; otherwise start exceeds end and the
					// tail is empty, as with tail start 6 on 5..9, which gives 10 > 9.
					generator.ifCmp(Type.LONG_TYPE, GeneratorAdapter.LT, notGTLab.label());
					generator.invokeStaticMethod(ClassLiteral<net.sf.saxon.value.EmptySequence>.Value, "getInstance", new java.lang.Class[0]);
					generator.goTo(endLab);
					methodInfo.placeLabel(notGTLab);
					generator.newInstance(ClassLiteral<net.sf.saxon.value.IntegerRange>.Value);
					generator.dup();
					generator.loadLocal(startSlot);
					generator.loadLocal(endSlot);
					// The constructor consumes the new object copy plus start and end, leaving for
					// example IntegerRange(7, 9).
					generator.invokeConstructor(ClassLiteral<net.sf.saxon.value.IntegerRange>.Value, new java.lang.Class[]{java.lang.Long.TYPE, java.lang.Long.TYPE});
					generator.goTo(endLab);
					// These releases act at compile time only, returning the two long slots for
					// reuse by later code.
					methodInfo.releaseLocal(startSlot);
					methodInfo.releaseLocal(endSlot);
					
					generator.goTo(endLab);
					methodInfo.placeLabel(notIntRangeLab);
					generator.loadLocal(resultSlot);
					// A SequenceExtent is sliced by offset and count instead of being copied item
					// by item.
					generator.ifNotInstance(ClassLiteral<net.sf.saxon.value.SequenceExtent>.Value, notSeqExtLab);
					generator.newInstance(ClassLiteral<net.sf.saxon.value.SequenceExtent>.Value);
					generator.dup();
					generator.loadLocal(resultSlot);
					generator.checkClass(ClassLiteral<net.sf.saxon.value.SequenceExtent>.Value);
					generator.dup();
					// After the swap the stack holds the new extent twice, the source extent,
					// offset tailStart-1 and the source again, so getLength reads the source's
					// length.
					generator.push(tail.getStart() - 1);
					generator.swap();
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.value.SequenceExtent>.Value, "getLength", new java.lang.Class[0]);
					generator.push(tail.getStart());
					// The count is length minus tail start plus 1; for length 10 and tail start 3,
					// the offset is 2 and the count is 8, which covers items 3 to 10.
					generator.math(GeneratorAdapter.SUB, Type.INT_TYPE);
					generator.push(1);
					generator.math(GeneratorAdapter.ADD, Type.INT_TYPE);
					generator.invokeConstructor(ClassLiteral<net.sf.saxon.value.SequenceExtent>.Value, new java.lang.Class[]{ClassLiteral<net.sf.saxon.value.SequenceExtent>.Value, java.lang.Integer.TYPE, java.lang.Integer.TYPE});
					// reduce turns the sliced extent into the branch's value.
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.value.SequenceExtent>.Value, "reduce", new java.lang.Class[0]);
					generator.goTo(endLab);
					// For any other runtime type, the whole tail expression is evaluated lazily
					// through a closure.
					methodInfo.placeLabel(notSeqExtLab);
					ExpressionCompiler.visitAnnotation(compiler, "Closure, refCount:" + refCount);
					compiler.generateGetContext();
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getConfiguration", new java.lang.Class[0]);
					int config = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.Configuration>.Value);
					generator.storeLocal(config);
					// The tail expression is compiled into a standalone expression; null means it
					// cannot be compiled, and the whole compile aborts.
					CompiledExpression subComp = compiler.compileToByteCode(exp, "", 2);
					if (subComp == null)
					{
						throw new CannotCompileException(exp);
					}
					generator.loadLocal(config);
					ExpressionCompiler.allocateStatic(compiler, subComp);
					// This is the same 1-to-10 adjustment as mode 4, and the overwritten parameter
					// is used only for the push below.
					refCount = (refCount != 1)?refCount:10;
					generator.push(refCount);
					compiler.generateGetContext();
					// Configuration.makeClosure returns a Sequence, and the extra setup below runs
					// only when that result is a Closure.
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.Configuration>.Value, "makeClosure", new java.lang.Class[]{ClassLiteral<net.sf.saxon.expr.Expression>.Value, java.lang.Integer.TYPE, ClassLiteral<net.sf.saxon.expr.XPathContext>.Value});
					generator.dup();
					generator.instanceOf(Type.getType(ClassLiteral<net.sf.saxon.value.Closure>.Value));
					LabelInfo notClosureLab = methodInfo.newLabel("notclosure");
					generator.ifFalse(notClosureLab);
					generator.showMessage(compiler, "created closure");
					// For a Closure, the compiled expression is installed, a fresh copy of the
					// current context from newContext is saved, and saveContext records the
					// compiled expression with the current context; the closure is then reloaded
					// as the result.
					generator.checkClass(ClassLiteral<net.sf.saxon.value.Closure>.Value);
					int closureSlot = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.value.Closure>.Value);
					generator.storeLocal(closureSlot);
					generator.loadLocal(closureSlot);
					ExpressionCompiler.allocateStatic(compiler, subComp);
					ExpressionCompiler.visitLineNumber(compiler, generator, exp);
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.value.Closure>.Value, "setExpression", new java.lang.Class[]{ClassLiteral<net.sf.saxon.expr.Expression>.Value});
					generator.loadLocal(closureSlot);
					compiler.generateGetContext();
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "newContext", new java.lang.Class[0]);
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.value.Closure>.Value, "setSavedXPathContext", new java.lang.Class[]{ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value});
					generator.loadLocal(closureSlot);
					ExpressionCompiler.allocateStatic(compiler, subComp);
					compiler.generateGetContext();
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.value.Closure>.Value, "saveContext", new java.lang.Class[]{ClassLiteral<net.sf.saxon.expr.Expression>.Value, ClassLiteral<net.sf.saxon.expr.XPathContext>.Value});
					generator.loadLocal(closureSlot);
					// The integer, empty, range, extent and closure branches all join here with
					// one value on the stack, which checkClass types as Sequence.
					methodInfo.placeLabel(notClosureLab);
					methodInfo.placeLabel(endLab);
					generator.checkClass(ClassLiteral<net.sf.saxon.om.Sequence>.Value);
					
					// These local slots are returned to the allocator at compile time, after the
					// last instruction that uses them.
					methodInfo.releaseLocal(config);
					methodInfo.releaseLocal(closureSlot);
					methodInfo.releaseLocal(resultSlot);
					break;
				}
				
				case 13: 
				{
					// The expression is compiled standalone and wrapped in a SingletonClosure
					// bound to the current context; if compilation fails, the compile aborts.
					CompiledExpression binding = compiler.compileToByteCode(exp, "", 2);
					if (binding == null)
					{
						throw new CannotCompileException(exp);
					}
					generator.newInstance(Type.getType(ClassLiteral<net.sf.saxon.value.SingletonClosure>.Value));
					generator.dup();
					ExpressionCompiler.allocateStatic(compiler, binding);
					compiler.generateGetContext();
					generator.invokeConstructor(ClassLiteral<net.sf.saxon.value.SingletonClosure>.Value, new java.lang.Class[]{ClassLiteral<net.sf.saxon.expr.Expression>.Value, ClassLiteral<net.sf.saxon.expr.XPathContext>.Value});
					break;
				}
				
				case 5: 
				{
					// The expression is not evaluated at all, and the bound value is the
					// empty-sequence singleton.
					generator.invokeStaticMethod(ClassLiteral<net.sf.saxon.value.EmptySequence>.Value, "getInstance", new java.lang.Class[0]);
					generator.checkClass(ClassLiteral<net.sf.saxon.om.Sequence>.Value);
					break;
				}
				
				case 6: 
				{
					// The variable is read as in mode 1; a Closure value is then materialised into
					// a SequenceExtent, and any other value passes through unchanged.
					LabelInfo notClosure = methodInfo.newLabel("doneEvalMaterialize");
					if (exp is net.sf.saxon.expr.LocalVariableReference)
					{
						compiler.generateGetContext();
						generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getStackFrame", new java.lang.Class[0]);
						generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.StackFrame>.Value, "getStackFrameValues", new java.lang.Class[0]);
						generator.push(((net.sf.saxon.expr.LocalVariableReference) exp).getSlotNumber());
						generator.arrayLoad(Type.getType(ClassLiteral<net.sf.saxon.om.Sequence>.Value));
					}
					else
					{
						ExpressionCompiler.allocateStatic(compiler, ((net.sf.saxon.expr.VariableReference) exp).getBinding());
						compiler.generateGetContext();
						generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.Binding>.Value, "evaluateVariable", new java.lang.Class[]{ClassLiteral<net.sf.saxon.expr.XPathContext>.Value});
					}
					// dup keeps the original on the stack after the instanceof test consumes its
					// copy, so both outcomes reach the label with one value.
					generator.dup();
					generator.ifNotInstance(ClassLiteral<net.sf.saxon.value.Closure>.Value, notClosure);
					generator.checkCast(Type.getType(ClassLiteral<net.sf.saxon.value.Closure>.Value));
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.value.Closure>.Value, "iterate", new java.lang.Class[0]);
					generator.invokeStaticMethod(ClassLiteral<net.sf.saxon.value.SequenceExtent>.Value, "makeSequenceExtent", new java.lang.Class[]{ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value});
					methodInfo.placeLabel(notClosure);
					break;
				}
				
				case 7: 
				{
					ExpressionCompiler.visitLineNumber(compiler, generator, exp);
					// Item compilation can yield null for an empty result; null is replaced by the
					// empty sequence so this branch never binds null, and a non-null item is bound
					// directly as the Sequence.
					compiler.compileToItem(exp);
					LabelInfo notNullLab = methodInfo.newLabel("notNullLab");
					generator.dup();
					generator.ifNonNull(notNullLab.label());
					generator.pop();
					generator.invokeStaticMethod(ClassLiteral<net.sf.saxon.value.EmptySequence>.Value, "getInstance", new java.lang.Class[0]);
					generator.checkClass(ClassLiteral<net.sf.saxon.om.Sequence>.Value);
					methodInfo.placeLabel(notNullLab);
					break;
				}
				
				case -1: 
				case 8: 
				{
					// A reference count of exactly 10000 wraps the iterator in an IndexedValue;
					// any other count builds an eager SequenceExtent from it.
					if (refCount == 10000)
					{
						ExpressionCompiler.visitLineNumber(compiler, generator, exp);
						generator.newInstance(Type.getType(ClassLiteral<com.weldelia.expr.IndexedValue>.Value));
						generator.dup();
						compiler.compileToIterator(exp);
						generator.invokeConstructor(ClassLiteral<com.weldelia.expr.IndexedValue>.Value, new java.lang.Class[]{ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value});
					}
					else
					{
						ExpressionCompiler.visitLineNumber(compiler, generator, exp);
						compiler.compileToIterator(exp);
						generator.invokeStaticMethod(ClassLiteral<net.sf.saxon.value.SequenceExtent>.Value, "makeSequenceExtent", new java.lang.Class[]{ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value});
					}
					break;
				}
				
				case 9: 
				{
					// The controller is kept in a local because it is needed twice: once to
					// allocate the outputter and once to make its pipeline configuration.
					compiler.generateGetContext();
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "getController", new java.lang.Class[0]);
					int controllerSlot = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.Controller>.Value);
					generator.storeLocal(controllerSlot);
					generator.loadLocal(controllerSlot);
					generator.push(20);
					// The controller's allocateSequenceOutputter is called with 20, giving the
					// SequenceOutputter that collects the pushed items.
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.Controller>.Value, "allocateSequenceOutputter", new java.lang.Class[]{java.lang.Integer.TYPE});
					generator.dup();
					generator.loadLocal(controllerSlot);
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.Controller>.Value, "makePipelineConfiguration", new java.lang.Class[0]);
					generator.dup();
					// The expression's host language is copied into the new pipeline configuration
					// before that configuration is attached to the outputter.
					generator.push(exp.getHostLanguage());
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.PipelineConfiguration>.Value, "setHostLanguage", new java.lang.Class[]{java.lang.Integer.TYPE});
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.SequenceOutputter>.Value, "setPipelineConfiguration", new java.lang.Class[]{ClassLiteral<net.sf.saxon.@event.PipelineConfiguration>.Value});
					// The outputter left on the stack becomes the current receiver, which the
					// generateGetReceiver calls below load again.
					compiler.pushNewReceiverInfo(generator);
					compiler.generateGetReceiver();
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.SequenceOutputter>.Value, "open", new java.lang.Class[0]);
					// The expression pushes its items into the outputter between open and close.
					compiler.compileToPush(exp);
					compiler.generateGetReceiver();
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.SequenceOutputter>.Value, "close", new java.lang.Class[0]);
					compiler.generateGetReceiver();
					// getSequence leaves the result under the receiver loaded for reset, so after
					// reset consumes the receiver, only the sequence remains.
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.SequenceOutputter>.Value, "getSequence", new java.lang.Class[0]);
					compiler.generateGetReceiver();
					generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.@event.SequenceOutputter>.Value, "reset", new java.lang.Class[0]);
					// The enclosing receiver is restored; this must pair with the
					// pushNewReceiverInfo above.
					compiler.popReceiverInfo();
					methodInfo.releaseLocal(controllerSlot);
					break;
				}
				
				case 11: 
				{
					// A Block is bound as a Chain over a list of grounded values, one entry per
					// child, except that children yielding no item add nothing.
					if (exp is net.sf.saxon.expr.instruct.Block)
					{
						net.sf.saxon.expr.instruct.Block block = (net.sf.saxon.expr.instruct.Block) exp;
						net.sf.saxon.expr.Expression[] components = block.getChildren();
						generator.newInstance(ClassLiteral<net.sf.saxon.om.Chain>.Value);
						generator.dup();
						generator.newInstance(ClassLiteral<java.util.ArrayList>.Value);
						generator.dup();
						// The list gets a capacity equal to the number of children; during the
						// loop the stack holds chain, chain, list, and each iteration leaves it
						// that way.
						generator.push(components.Length);
						generator.invokeConstructor(ClassLiteral<java.util.ArrayList>.Value, new java.lang.Class[]{java.lang.Integer.TYPE});
						net.sf.saxon.expr.Expression[] children = components;
						int count = children.Length;
						for (int index = 0; index < count; ++index)
						{
							net.sf.saxon.expr.Expression component = children[index];
							// Each child is chosen by its static cardinality at compile time: many
							// items go through an iterator, and at most one item goes through item
							// compilation.
							if (Cardinality.allowsMany(component.getCardinality()))
							{
								generator.dup();
								compiler.compileToIterator(component);
								// The iterator is grounded before it is added, and add's boolean
								// result is popped.
								generator.invokeStaticMethod(ClassLiteral<net.sf.saxon.om.SequenceTool>.Value, "toGroundedValue", new java.lang.Class[]{ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value});
								generator.invokeInstanceMethod(ClassLiteral<java.util.List>.Value, "add", new java.lang.Class[]{ClassLiteral<java.lang.Object>.Value});
								generator.pop();
								
							}
							else
							{
								generator.dup();
								compiler.compileToItem(component);
								// A child that may be empty can produce a null item, so a null
								// check is emitted.
								if (Cardinality.allowsZero(component.getCardinality()))
								{
									LabelInfo itemNull = methodInfo.newLabel("itemNull");
									LabelInfo itemDone = methodInfo.newLabel("itemDone");
									LabelInfo grounded = methodInfo.newLabel("groundedLab");
									generator.dup();
									// On null, the list copy and the null are both popped, leaving
									// the list untouched.
									generator.ifNull(itemNull.label());
									generator.dup();
									// An item that is already a GroundedValue is added as is; any
									// other item is wrapped in a SingletonItem.
									generator.ifInstance(ClassLiteral<net.sf.saxon.om.GroundedValue>.Value, grounded);
									generator.newInstance(ClassLiteral<net.sf.saxon.value.SingletonItem>.Value);
									// The stack goes list, list, item, new; dup2 and swap let the
									// constructor consume the new object and the item, and the
									// swap and pop that follow leave list, list, wrapper.
									generator.dup2();
									generator.swap();
									generator.invokeConstructor(ClassLiteral<net.sf.saxon.value.SingletonItem>.Value, new java.lang.Class[]{ClassLiteral<net.sf.saxon.om.Item>.Value});
									generator.swap();
									generator.pop();
									methodInfo.placeLabel(grounded);
									generator.invokeInstanceMethod(ClassLiteral<java.util.List>.Value, "add", new java.lang.Class[]{ClassLiteral<java.lang.Object>.Value});
									generator.pop();
									generator.goTo(itemDone.label());
									methodInfo.placeLabel(itemNull);
									generator.pop();
									generator.pop();
									methodInfo.placeLabel(itemDone);
									
								}
								else
								{
									// An exactly-one child needs no null test but gets the same
									// grounded-or-wrap handling.
									generator.dup();
									LabelInfo grounded = methodInfo.newLabel("groundedLab");
									generator.ifInstance(ClassLiteral<net.sf.saxon.om.GroundedValue>.Value, grounded);
									generator.newInstance(ClassLiteral<net.sf.saxon.value.SingletonItem>.Value);
									generator.dup2();
									generator.swap();
									generator.invokeConstructor(ClassLiteral<net.sf.saxon.value.SingletonItem>.Value, new java.lang.Class[]{ClassLiteral<net.sf.saxon.om.Item>.Value});
									generator.swap();
									generator.pop();
									methodInfo.placeLabel(grounded);
									generator.invokeInstanceMethod(ClassLiteral<java.util.List>.Value, "add", new java.lang.Class[]{ClassLiteral<java.lang.Object>.Value});
									generator.pop();
								}
							}
						}
						// The Chain constructor consumes the filled list and the remaining chain
						// copy, leaving one Chain.
						generator.invokeConstructor(ClassLiteral<net.sf.saxon.om.Chain>.Value, new java.lang.Class[]{ClassLiteral<java.util.List>.Value});
					}
					break;
				}
				
				case 12: 
				{
					// This mode always wraps the iterator in an IndexedValue, whatever refCount
					// is.
					generator.newInstance(ClassLiteral<com.weldelia.expr.IndexedValue>.Value);
					generator.dup();
					compiler.compileToIterator(exp);
					generator.invokeConstructor(ClassLiteral<com.weldelia.expr.IndexedValue>.Value, new java.lang.Class[]{ClassLiteral<net.sf.saxon.om.SequenceIterator>.Value});
					break;
				}
				
				default: 
				{
					// An evaluation mode with no case cannot be compiled, and the compile aborts.
					throw new CannotCompileException(exp);
					
				}
				
			}
		}
		
		
		
		/// <summary>
		/// Emits code that leaves a closure over body on the stack: with refCount 10000 it calls
		/// Closure.make on the uncompiled body, and otherwise it builds a Closure (for refCount 1)
		/// or a MemoClosure around a standalone compiled copy of body with a saved context.
		/// </summary>
		[LineNumberTable(new byte[] {
			161, 226, 104, 103, 102, 103, 255, 20, 70, 98, 
			100, 107, 143, 107, 141, 103, 103, 134, 110, 99, 
			140, 167, 134, 190, 135, 102, 118, 134, 126, 107, 
			126, 134, 159, 7, 103, 136
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {"com.weldelia.bytecode.util.CannotCompileException"})]
		private static void  makeClosure(CompilerService compiler, net.sf.saxon.expr.Expression body, int refCount, Generator generator, GeneratedMethodInfo methodInfo)
		{
			if (refCount == 10000)
			{
				// The body object itself, not a compiled copy, is passed to Closure.make together
				// with the current context and the count.
				ExpressionCompiler.allocateStatic(compiler, body);
				compiler.generateGetContext();
				generator.push(refCount);
				generator.invokeStaticMethod(ClassLiteral<net.sf.saxon.value.Closure>.Value, "make", new java.lang.Class[]{ClassLiteral<net.sf.saxon.expr.Expression>.Value, ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, java.lang.Integer.TYPE});
			}
			else
			{
				int closureSlot;
				if (refCount == 1)
				{
					// The class is fixed at compile time by refCount; only a count of exactly 1
					// gives a plain Closure.
					generator.invokeDefaultConstructor(ClassLiteral<net.sf.saxon.value.Closure>.Value);
					closureSlot = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.value.Closure>.Value);
				}
				else
				{
					generator.invokeDefaultConstructor(ClassLiteral<net.sf.saxon.value.MemoClosure>.Value);
					closureSlot = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.value.MemoClosure>.Value);
				}
				// The closure is kept in a local so it can be reloaded after the setup calls
				// consume their copies.
				generator.storeLocal(closureSlot);
				generator.loadLocal(closureSlot);
				generator.dup();
				// The body is compiled standalone; null aborts the compile.
				CompiledExpression subComp = compiler.compileToByteCode(body, "", 2);
				if (subComp == null)
				{
					throw new CannotCompileException(body);
				}
				ExpressionCompiler.allocateStatic(compiler, subComp);
				// The stack goes closure, closure, compiled; dupX1 gives closure, compiled,
				// closure, compiled, and setExpression consumes the top two, keeping closure and
				// compiled for saveContext.
				generator.dupX1();
				generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.value.Closure>.Value, "setExpression", new java.lang.Class[]{ClassLiteral<net.sf.saxon.expr.Expression>.Value});
				generator.loadLocal(closureSlot);
				compiler.generateGetContext();
				generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "newContext", new java.lang.Class[0]);
				// dupX1 puts one copy of the new context under the closure for
				// setSavedXPathContext, and the other copy receives setOriginatingConstructType
				// with 2063.
				generator.dupX1();
				generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.value.Closure>.Value, "setSavedXPathContext", new java.lang.Class[]{ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value});
				generator.push(2063);
				generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContextMajor>.Value, "setOriginatingConstructType", new java.lang.Class[]{java.lang.Integer.TYPE});
				// saveContext receives the compiled expression and the caller's context, not the
				// copy saved above.
				compiler.generateGetContext();
				generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.value.Closure>.Value, "saveContext", new java.lang.Class[]{ClassLiteral<net.sf.saxon.expr.Expression>.Value, ClassLiteral<net.sf.saxon.expr.XPathContext>.Value});
				// The closure is reloaded as the result, and its slot is released at compile time.
				generator.loadLocal(closureSlot);
				methodInfo.releaseLocal(closureSlot);
			}
		}
		
		[LineNumberTable((ushort)24)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LetExpressionCompiler()
		{
		}
		
		/// <summary>
		/// Binds the let variable, then compiles the action so that it yields a single item.
		/// </summary>
		[LineNumberTable(new byte[] {
			159, 179, 103, 103, 107, 103, 103, 120, 109, 104, 
			102, 108, 104, 159, 7, 103, 104
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {"com.weldelia.bytecode.util.CannotCompileException"})]
		public override void  compileToItem(CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "LetExpressionCompiler - compileToItem");
			net.sf.saxon.expr.LetExpression let = (net.sf.saxon.expr.LetExpression) expression;
			net.sf.saxon.expr.Expression result = let.getAction();
			// The bound value is left on the stack in the form chosen by the let's evaluation mode
			// and reference count.
			compileCommonExpr(compiler, let.getSequence(), let.getEvaluationMode(), let.getNominalReferenceCount());
			// The value has to be parked because setLocalVariable needs the context and slot
			// number beneath it, and the value is computed first.
			int seqSlot = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.om.Sequence>.Value);
			generator.storeLocal(seqSlot);
			compiler.generateGetContext();
			// The let's slot number identifies where the body's references to this variable read
			// it back.
			generator.push(let.getLocalSlotNumber());
			generator.loadLocal(seqSlot);
			generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "setLocalVariable", new java.lang.Class[]{java.lang.Integer.TYPE, ClassLiteral<net.sf.saxon.om.Sequence>.Value});
			// The action is compiled only after the binding code, so at runtime it sees the
			// variable already set.
			compiler.compileToItem(result);
			methodInfo.releaseLocal(seqSlot);
		}
		
		/// <summary>
		/// Binds the let variable, then compiles the action so that it pushes its result to the
		/// current receiver.
		/// </summary>
		[LineNumberTable(new byte[] {
			15, 103, 103, 107, 103, 103, 120, 109, 104, 102, 
			108, 104, 159, 7, 103
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {"com.weldelia.bytecode.util.CannotCompileException"})]
		public override void  compileToPush(CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "LetExpressionCompiler - compileToPush");
			net.sf.saxon.expr.LetExpression let = (net.sf.saxon.expr.LetExpression) expression;
			net.sf.saxon.expr.Expression result = let.getAction();
			compileCommonExpr(compiler, let.getSequence(), let.getEvaluationMode(), let.getNominalReferenceCount());
			int seqSlot = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.om.Sequence>.Value);
			generator.storeLocal(seqSlot);
			compiler.generateGetContext();
			generator.push(let.getLocalSlotNumber());
			generator.loadLocal(seqSlot);
			generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "setLocalVariable", new java.lang.Class[]{java.lang.Integer.TYPE, ClassLiteral<net.sf.saxon.om.Sequence>.Value});
			// The action writes straight to the current receiver, so nothing is left on the stack
			// for the let itself.
			compiler.compileToPush(result);
		}
		
		/// <summary>
		/// Binds the let variable, then compiles the action so that it yields an iterator.
		/// </summary>
		[LineNumberTable(new byte[] {
			43, 103, 103, 107, 103, 103, 120, 109, 104, 102, 
			108, 104, 159, 7, 103
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {"com.weldelia.bytecode.util.CannotCompileException"})]
		public override void  compileToIterator(CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "LetExpressionCompiler - compileToItr");
			net.sf.saxon.expr.LetExpression let = (net.sf.saxon.expr.LetExpression) expression;
			net.sf.saxon.expr.Expression result = let.getAction();
			compileCommonExpr(compiler, let.getSequence(), let.getEvaluationMode(), let.getNominalReferenceCount());
			int seqSlot = methodInfo.allocateLocal(ClassLiteral<net.sf.saxon.om.Sequence>.Value);
			generator.storeLocal(seqSlot);
			compiler.generateGetContext();
			generator.push(let.getLocalSlotNumber());
			generator.loadLocal(seqSlot);
			generator.invokeInstanceMethod(ClassLiteral<net.sf.saxon.expr.XPathContext>.Value, "setLocalVariable", new java.lang.Class[]{java.lang.Integer.TYPE, ClassLiteral<net.sf.saxon.om.Sequence>.Value});
			// The iterator produced by the action is the let expression's result on the stack.
			compiler.compileToIterator(result);
		}
	}
}
