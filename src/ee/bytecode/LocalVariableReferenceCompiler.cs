/*
 * Emits bytecode that reads a local variable from the current XPath context's stack frame, in one
 * of three forms: a single item, a push through SequenceTool.process, or an iterator. Each method
 * starts the same way. It fetches the context, then its StackFrame, then the frame's Sequence
 * array, and loads the element at the variable's slot number. It then finishes according to the
 * form the caller asked for.
 */
using System;

namespace com.weldelia.ee.bytecode
{


	public class LocalVariableReferenceCompiler : ToIteratorCompiler
	{
		public LocalVariableReferenceCompiler() : base()
		{
		}

		/// <summary>
		/// Leaves the head of the slot's Sequence on the operand stack; for slot 3 the emitted code
		/// amounts to context.getStackFrame().getStackFrameValues()[3].head().
		/// </summary>
		public override void compileToItem(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			int slotNum;
			net.sf.saxon.expr.LocalVariableReference @var;
			com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			@var = (net.sf.saxon.expr.LocalVariableReference) expression;
			ExpressionCompiler.visitAnnotation(compiler, "LocalVariableReference-Item - " + @var.getDisplayName());
			ExpressionCompiler.visitLineNumber(compiler, gen, expression);
			slotNum = @var.getSlotNumber();
			compiler.generateGetContext();
			gen.invokeInstanceMethod(typeof(net.sf.saxon.expr.XPathContext), "getStackFrame");
			gen.invokeInstanceMethod(typeof(net.sf.saxon.expr.StackFrame), "getStackFrameValues");
			gen.push(slotNum);
			gen.arrayLoad(org.objectweb.asm.Type.getType(typeof(net.sf.saxon.om.Sequence)));
			gen.invokeInstanceMethod(typeof(net.sf.saxon.om.Sequence), "head");
			ExpressionCompiler.visitAnnotation(compiler, "LocalVariableReferenceCompiler, localSlotNumber: " + slotNum);
		}

		public override void compileToPush(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			int slotNum;
			net.sf.saxon.expr.LocalVariableReference @var;
			com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			@var = (net.sf.saxon.expr.LocalVariableReference) expression;
			ExpressionCompiler.visitAnnotation(compiler, "LocalVariableReference-Push - " + @var.getDisplayName());
			ExpressionCompiler.visitLineNumber(compiler, gen, expression);
			slotNum = @var.getSlotNumber();
			compiler.generateGetContext();
			gen.invokeInstanceMethod(typeof(net.sf.saxon.expr.XPathContext), "getStackFrame");
			gen.invokeInstanceMethod(typeof(net.sf.saxon.expr.StackFrame), "getStackFrameValues");
			gen.push(slotNum);
			gen.arrayLoad(org.objectweb.asm.Type.getType(typeof(net.sf.saxon.om.Sequence)));
			// The loaded value is kept in a temporary local so it can be tested, replaced by a
			// wrapper, and reloaded on either branch.
			com.weldelia.ee.bytecode.util.LabelInfo notInstance = methodInfo.newLabel("notInstance");
			int sequenceStore = methodInfo.allocateLocal(typeof(net.sf.saxon.om.Sequence));
			gen.storeLocal(sequenceStore);
			gen.loadLocal(sequenceStore);
			gen.instanceOf(org.objectweb.asm.Type.getType(typeof(net.sf.saxon.om.NodeInfo)));
			// instanceof gives 0 for anything that is not a NodeInfo, null included, so such
			// values jump to notInstance unchanged.
			gen.ifZCmp(org.objectweb.asm.commons.GeneratorAdapter.EQ, notInstance.label());
			// A node held directly in the slot is wrapped in a ZeroOrOne; new and dup leave the
			// uninitialized object twice, so after the constructor consumes one copy the wrapper
			// remains to be stored back into the same local.
			gen.newInstance(org.objectweb.asm.Type.getType(typeof(net.sf.saxon.om.ZeroOrOne)));
			gen.dup();
			gen.loadLocal(sequenceStore);
			gen.checkClass(typeof(net.sf.saxon.om.NodeInfo));
			gen.invokeConstructor(typeof(net.sf.saxon.om.ZeroOrOne), new java.lang.Class[]{typeof(net.sf.saxon.om.Item)});
			gen.storeLocal(sequenceStore);
			methodInfo.placeLabel(notInstance);
			gen.loadLocal(sequenceStore);
			// Both branches meet here; the cast gives the reloaded value the Sequence type that
			// the process signature requires.
			gen.checkClass(typeof(net.sf.saxon.om.Sequence));
			compiler.generateGetContext();
			// Supplies the Location argument, third after the sequence and the context.
			ExpressionCompiler.allocateStatic(compiler, @var.getLocation());
			gen.invokeStaticMethod(typeof(net.sf.saxon.om.SequenceTool), "process", new java.lang.Class[]{typeof(net.sf.saxon.om.Sequence), typeof(net.sf.saxon.expr.XPathContext), typeof(net.sf.saxon.expr.parser.Location)});
			// Released only after its last load has been emitted, so later code can reuse the
			// slot.
			methodInfo.releaseLocal(sequenceStore);
		}

		public override void compileToIterator(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			net.sf.saxon.expr.LocalVariableReference @var;
			com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			@var = (net.sf.saxon.expr.LocalVariableReference) expression;
			ExpressionCompiler.visitAnnotation(compiler, "LocalVariableReference-Itr - " + @var.getDisplayName());
			ExpressionCompiler.visitLineNumber(compiler, gen, expression);
			int slotNum = @var.getSlotNumber();
			compiler.generateGetContext();
			gen.invokeInstanceMethod(typeof(net.sf.saxon.expr.XPathContext), "getStackFrame");
			gen.invokeInstanceMethod(typeof(net.sf.saxon.expr.StackFrame), "getStackFrameValues");
			gen.push(slotNum);
			gen.arrayLoad(org.objectweb.asm.Type.getType(typeof(net.sf.saxon.om.Sequence)));
			// Same slot lookup as the other methods, but the Sequence is turned into an iterator
			// instead of yielding its head.
			gen.invokeInstanceMethod(typeof(net.sf.saxon.om.Sequence), "iterate");
		}
	}

}
