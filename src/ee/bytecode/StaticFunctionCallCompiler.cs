/*
 * Emits bytecode that evaluates a call to a static function by passing its evaluated arguments to
 * the Function object at run time and then iterating the result. The child expressions of all
 * operands are gathered in order and compiled into a Sequence array held in a local variable. The
 * function, the dynamic context and that array are then pushed so that Function.call can be
 * invoked on them. The returned Sequence is turned into an iterator, which is what this compiler
 * leaves on the stack.
 */
using System.Collections;
using System.Runtime.CompilerServices;
using com.weldelia.ee.bytecode.util;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.expr;
using net.sf.saxon.om;
namespace com.weldelia.ee.bytecode
{
	/// <summary>
	/// Compiled form of a call on a static function.
	/// </summary>
	public class StaticFunctionCallCompiler:ToIteratorCompiler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StaticFunctionCallCompiler()
		: base()
		{
		}
		
		/// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException"></exception>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToIterator(global::com.weldelia.ee.bytecode.util.CompilerService compiler, global::net.sf.saxon.expr.Expression expression)
		{
			global::net.sf.saxon.expr.StaticFunctionCall fn = (global::net.sf.saxon.expr.StaticFunctionCall)expression;
			global::net.sf.saxon.om.Function callee = fn.getTargetFunction();
			// The operand order from operands() is used as the argument order in the array; the
			// capacity of 5 is only an initial size.
			global::java.util.List subargs = new global::java.util.ArrayList(5);
			global::java.util.Iterator iter = expression.operands().iterator();
			while (iter.hasNext())
			{
				global::net.sf.saxon.expr.Operand op = (global::net.sf.saxon.expr.Operand)iter.next();
				subargs.add(op.getChildExpression());
			}
			global::com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			global::com.weldelia.ee.bytecode.util.GeneratedMethodInfo info = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "StaticFunctionCallCompiler");
			ExpressionCompiler.visitLineNumber(compiler, gen, expression);
			// The array is built and stored before the receiver is pushed, so only its local slot
			// index is kept for reloading.
			int argarraylocal = global::com.weldelia.ee.bytecode.CallableExpressionCompiler.buildArgumentArray(compiler, gen, info, subargs);
			// Allocate the Function object (XmlFunction) as a static
			global::com.weldelia.ee.bytecode.ExpressionCompiler.allocateStatic(compiler, callee);
			compiler.generateGetContext();
			gen.loadLocal(argarraylocal);
			// Stack is now: Function, XPathContext, Sequence[]
			// Call the XmlFunction to yield a sequence
			gen.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.Function>.Value, "call", new java.lang.Class[]{global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.expr.XPathContext>.Value, global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.Sequence[]>.Value});
			// Turns the returned Sequence into an iterator with iterate, the form
			// compileToIterator must leave on the stack.
			gen.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.om.Sequence>.Value, "iterate", new java.lang.Class[]{});
			ExpressionCompiler.visitAnnotation(compiler, "StaticFunctionCallCompiler-Done");
		}
	}
}
