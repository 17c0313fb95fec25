/*
 * Emits bytecode for an XPath last() call by reading the context size from the runtime
 * XPathContext. compileToPrimitive leaves that size on the operand stack, and compileToItem turns
 * it into an item through compileItemFromInt. If the function reports that its context may be
 * absent, the emitted code first checks the context item so that XPDY0002 is raised before the
 * size is read.
 */
#pragma warning disable 1634, 1691
using System;
using System.Runtime.CompilerServices;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.expr.parser;
using com.weldelia.ee.bytecode.util;
using com.weldelia.ee.stream;
using com.weldelia.ee.@stream.om;
using ikvm.runtime;
using IKVM.Attributes;
using Label = org.objectweb.asm.Label;
using Opcodes = org.objectweb.asm.Opcodes;
using Type = org.objectweb.asm.Type;
using net.sf.saxon.expr;
using ikvm.@internal;
namespace com.weldelia.ee.bytecode
{
	public class LastCompiler : ToItemCompiler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(13)]
		public LastCompiler() : base()
		{
		}
		
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159, 158, 103, 108, 103, 103, 104, 107, 104, 
			102, 118, 109, 141, 119, 136, 102, 118, 104, 
			146
		})]
		public override void compileToPrimitive(CompilerService compiler, Expression expression, java.lang.Class requiredClass, OnEmpty onEmpty)
		{
			// Both casts assume the expression is a system function call whose target is the Last
			// function, and any other expression fails here.
			SystemFunctionCall systemFunctionCall = (SystemFunctionCall) expression;
			net.sf.saxon.functions.PositionAndLast.Last last = (net.sf.saxon.functions.PositionAndLast.Last) systemFunctionCall.getTargetFunction();
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
			ExpressionCompiler.visitAnnotation(compiler, "Last");
			// This check is emitted only when it is needed. A non-null context item branches over
			// the error to the label placed just after it.
			if (last.isContextPossiblyUndefined())
			{
				compiler.generateGetContext();
				currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getContextItem", new java.lang.Class[0]);
				LabelInfo lab = currentMethod.newLabel("lab");
				currentGenerator.ifNonNull(lab.label());
				compiler.generateDynamicError("The context for last() is absent", "XPDY0002", expression.getLocation(), false);
				currentMethod.placeLabel(lab);
			}
			compiler.generateGetContext();
			currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getLast", new java.lang.Class[0]);
			// getLast yields an int, so a caller needing a primitive long gets it widened in
			// place. A context of three items, for example, leaves 3L rather than 3.
			if ((object) requiredClass == (object) java.lang.Long.TYPE)
			{
				currentGenerator.cast(Type.getType("I"), Type.getType("J"));
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "com.weldelia.ee.bytecode.util.CannotCompileException" })]
		[LineNumberTable(new byte[] { 159, 191, 106 })]
		public override void compileToItem(CompilerService compiler, Expression expression)
		{
			compileItemFromInt(compiler, expression);
		}
	}
}
