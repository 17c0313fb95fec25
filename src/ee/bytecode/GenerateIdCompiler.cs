/*
 * Emits bytecode that evaluates a generate-id call on its first argument and leaves the generated
 * identifier on the operand stack. The argument is compiled to an item and cast to NodeInfo. The
 * node then writes its identifier into a new FastStringBuffer, which is also kept in a temporary
 * local so it can be reloaded and condensed after the call. The return label is placed after the
 * condense call, so the null check emitted just after the argument can jump straight past the
 * buffer code. A toString call is added only when a String is required.
 */
using System;


namespace com.weldelia.ee.bytecode
{
	using org.objectweb.asm.commons;
	using CannotCompileException = com.weldelia.ee.bytecode.util.CannotCompileException;
	using CompilerService         			= com.weldelia.ee.bytecode.util.CompilerService;
	using Generator               			= com.weldelia.ee.bytecode.util.Generator;
	using GeneratedMethodInfo     			= com.weldelia.ee.bytecode.util.GeneratedMethodInfo;
	using LabelInfo               			= com.weldelia.ee.bytecode.util.LabelInfo;
	using OnEmpty                 			= com.weldelia.ee.bytecode.util.OnEmpty;
	using Expression = net.sf.saxon.expr.Expression;
	using SystemFunctionCall = net.sf.saxon.expr.SystemFunctionCall;
	using Item = net.sf.saxon.om.Item;
	using NodeInfo = net.sf.saxon.om.NodeInfo;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using FastStringBuffer = net.sf.saxon.tree.util.FastStringBuffer;
	
	
	public class GenerateIdCompiler:ToStringCompiler
    { 
		public GenerateIdCompiler()
		{
		}
		
		public override void  compileToPrimitive(CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			SystemFunctionCall call = (SystemFunctionCall) expression;
            
			ExpressionCompiler.visitAnnotation(compiler, "GenerateId-String");
			LabelInfo labelReturn = methodInfo.newLabel("generateIdReturn");
			compiler.compileToItem(call.getArg(0));
			returnZeroLengthStringIfNull(call.getArg(0), generator, methodInfo, labelReturn, 0);
			generator.checkClass(typeof(NodeInfo));
			generator.newInstance(org.objectweb.asm.Type.getType(typeof(FastStringBuffer)));
			// One buffer reference is consumed by the constructor, so after it runs the stack
			// holds the node and a single buffer.
			generator.dup();
			generator.push(16);
			generator.invokeConstructor(typeof(FastStringBuffer), java.lang.Integer.TYPE);
			int sbLocal = methodInfo.allocateLocal(typeof(FastStringBuffer));
			// The buffer is duplicated before storing: one copy stays on the stack as the
			// generateId argument, and the local keeps another for the reload once that call has
			// used it up.
			generator.dup();
			generator.storeLocal(sbLocal);
			generator.invokeInstanceMethod(typeof(NodeInfo), "generateId", typeof(FastStringBuffer));
			generator.loadLocal(sbLocal);
			generator.invokeInstanceMethod(typeof(FastStringBuffer), "condense");
			methodInfo.placeLabel(labelReturn);
			methodInfo.releaseLocal(sbLocal);
			if (requiredClass == (java.lang.Class)typeof(string))
			{
				// Otherwise the value is left on the stack exactly as condense returned it.
				generator.invokeInstanceMethod(typeof(object), "toString");
			}
        }
    }
}
