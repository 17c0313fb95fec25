/*
 * Emits bytecode for the string() function that yields the string value of its single argument.
 * The result is a CharSequence, or a String made with toString when a String is required. The
 * argument is evaluated to an item inside a try block. An UnsupportedOperationException thrown
 * there is caught, and its message becomes a FOTY0014 dynamic error. A helper given returnLabel
 * handles a null item before getStringValueCS is called.
 */
using System.Runtime.CompilerServices;
using com.weldelia.ee.bytecode.util;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.trans;
using org.objectweb.asm;
namespace com.weldelia.ee.bytecode
{
	public class StringFnCompiler:ToStringCompiler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StringFnCompiler()
		: base()
		{
		}
		
		/// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException"></exception>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToPrimitive(global::com.weldelia.ee.bytecode.util.CompilerService compiler, global::net.sf.saxon.expr.Expression expression, global::java.lang.Class requiredClass, global::com.weldelia.ee.bytecode.util.OnEmpty onEmpty)
		{
			global::net.sf.saxon.expr.SystemFunctionCall fn = (global::net.sf.saxon.expr.SystemFunctionCall)expression;
			global::com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			global::com.weldelia.ee.bytecode.util.GeneratedMethodInfo info = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "StringFn-str");
			global::com.weldelia.ee.bytecode.util.LabelInfo returnLabel = info.newLabel("StringReturn");
			global::com.weldelia.ee.bytecode.util.LabelInfo endLabel = info.newLabel("endTryCatch");
			global::com.weldelia.ee.bytecode.util.LabelInfo startBlock = info.newLabel("L0");
			global::com.weldelia.ee.bytecode.util.LabelInfo endBlock = info.newLabel("L1");
			global::com.weldelia.ee.bytecode.util.LabelInfo handler = info.newLabel("L2");
			// The handler covers only the code between startBlock and endBlock, which holds the
			// argument evaluation, the string value call and the optional toString.
			gen.visitTryCatchBlock(startBlock, endBlock, handler, "java/lang/UnsupportedOperationException");
			info.placeLabel(startBlock);
			compiler.compileToItem(fn.getArg(0));
			returnZeroLengthStringIfNull(fn.getArg(0), gen, info, returnLabel, 0);
			gen.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.Item>.Value, "getStringValueCS", new java.lang.Class[]{});
			info.placeLabel(returnLabel);
			// Both the normal path and the path through returnLabel pass through this conversion,
			// so either result becomes a String when one is required.
			if (requiredClass == global::ikvm.@internal.ClassLiteral<string>.Value)
			{
				gen.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<object>.Value, "toString", new java.lang.Class[]{});
			}
			info.placeLabel(endBlock);
			// Normal completion skips the handler. The handler begins with the exception object on
			// the stack, not a string.
			gen.goTo(endLabel.label());
			info.placeLabel(handler);
			ExpressionCompiler.visitAnnotation(compiler, "CatchStringFn");
			// stack contains the UnsupportedOperationException
			gen.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::java.lang.UnsupportedOperationException>.Value, "getMessage", new java.lang.Class[]{});
			// stack contains the message
			compiler.generateParameterizedDynamicError(global::com.weldelia.ee.bytecode.util.MessageFromStack.getInstance(), "FOTY0014", expression.getLocation(), false);
			// The normal path and the error path join here.
			info.placeLabel(endLabel);
		}
	}
}
