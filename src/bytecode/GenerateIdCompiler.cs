/*
 * Emits bytecode for generate-id. The argument item is evaluated, and an empty argument branches
 * to the shared exit through the inherited zero-length-string helper. Otherwise the node writes
 * its identifier into a new FastStringBuffer, and the condensed result is left on the operand
 * stack. That result is converted with toString only when the caller asked for a String.
 */
using System;

using IKVM.Attributes;

using ikvm.@internal;

using java.lang;

using com.weldelia.bytecode;
using com.weldelia.bytecode.util;

using GeneratorAdapter = org.objectweb.asm.commons.GeneratorAdapter;
using LabelInfo = com.weldelia.bytecode.util.LabelInfo;
using Type = org.objectweb.asm.Type;
using Expression = net.sf.saxon.expr.Expression;
using GenerateId = net.sf.saxon.functions.GenerateId;
using FastStringBuffer = net.sf.saxon.tree.util.FastStringBuffer;
using NodeInfo = net.sf.saxon.om.NodeInfo;

namespace com.weldelia.bytecode
{
	
	public class GenerateIdCompiler : ToStringCompiler
	{
		
				[LineNumberTable(13)]
public GenerateIdCompiler()
		{
		}
		
				[LineNumberTable(new byte[]{159, 159, 103, 103, 108, 107, 108, 105, 109, 203, 112, 102, 104, 121, 109, 102, 104, 126, 104, 118, 103, 104, 104, 150})]
[Throws(new string[]{"com.weldelia.bytecode.util.CannotCompileException"})]
public override void  compileToPrimitive(CompilerService compiler, Expression expression, Class requiredClass, OnEmpty onEmpty)
		{
			Generator generator = compiler.getCurrentGenerator();
			GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			Expression[] args = ((GenerateId) expression).getArguments();
			visitAnnotation(compiler, "GenerateId-String");
			// This label is the single exit shared by the empty-argument branch and the normal
			// path, so both leave their value at the same point.
			LabelInfo generateIdReturn = methodInfo.newLabel("generateIdReturn");
			
			compiler.compileToItem(args[0]);
			returnZeroLengthStringIfNull(args[0], generator, methodInfo, generateIdReturn, 0);
			
			// The cast is reached only when the item is not null, since the empty case has already
			// branched to the exit label; it lets generateId be invoked as a NodeInfo method.
			generator.checkClass(ClassLiteral<NodeInfo>.Value);
			((GeneratorAdapter) generator).newInstance(Type.getType(ClassLiteral<FastStringBuffer>.Value));
			generator.dup();
			// The constructed buffer takes this int as its only constructor argument.
			generator.push(16);
			generator.invokeConstructor(ClassLiteral<FastStringBuffer>.Value, new Class[]{Integer.TYPE});
			int result = methodInfo.allocateLocal(ClassLiteral<FastStringBuffer>.Value);
			// The node is still beneath the buffer on the stack, so after dup and store the stack
			// holds node then buffer. generateId consumes both, and the stored copy is reloaded so
			// that condense has a receiver.
			generator.dup();
			generator.storeLocal(result);
			generator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "generateId", new Class[]{ClassLiteral<FastStringBuffer>.Value});
			generator.loadLocal(result);
			generator.invokeInstanceMethod(ClassLiteral<FastStringBuffer>.Value, "condense", new Class[]{});
			
			methodInfo.placeLabel(generateIdReturn);
			// The local is released after the exit label because the buffer slot is only needed
			// inside this emitted sequence.
			methodInfo.releaseLocal(result);
			
			// The above will leave a FastStringBuffer if a String was required.
			if (requiredClass == ClassLiteral<String>.Value)
			{
				generator.invokeInstanceMethod(ClassLiteral<Object>.Value, "toString", new Class[]{});
			}
		}
	}
}
