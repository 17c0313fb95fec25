/*
 * Emits bytecode for a starts-with or ends-with call that leaves one boolean on the operand stack.
 * The call is compiled as starts-with when the target function is StartsWith and as ends-with
 * otherwise. The needle (second argument) is compiled first, then the haystack, each as a String,
 * and a swap puts them in receiver order before the call. Codepoint collation calls
 * String.startsWith/endsWith directly. Any other collator is first pushed as a static and then
 * receives both strings. Empty-sequence, null and zero-length values go to labels that pop
 * whatever is still stacked and push the fixed answer.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using com.weldelia.ee.bytecode.util;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.expr;
using net.sf.saxon.expr.sort;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.value;
using org.objectweb.asm;
using Enumeration = java.util.Enumeration;
using Iterator = java.util.Iterator;
namespace com.weldelia.ee.bytecode
{
	public class StartsWithCompiler:ToBooleanCompiler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StartsWithCompiler()
		: base()
		{
		}
		
		/// <exception cref="com.weldelia.ee.bytecode.util.CannotCompileException"></exception>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToBoolean(global::com.weldelia.ee.bytecode.util.CompilerService compiler, global::net.sf.saxon.expr.Expression expression)
		{
			global::net.sf.saxon.functions.CollatingFunctionFixed fn = (global::net.sf.saxon.functions.CollatingFunctionFixed)((global::net.sf.saxon.expr.SystemFunctionCall)expression).getTargetFunction();
			bool starts = fn is global::net.sf.saxon.functions.StartsWith;
			global::net.sf.saxon.expr.Expression arg0 = ((net.sf.saxon.expr.SystemFunctionCall)expression).getArg(0);
			global::net.sf.saxon.expr.Expression arg1 = ((net.sf.saxon.expr.SystemFunctionCall)expression).getArg(1);
			global::net.sf.saxon.lib.SubstringMatcher coll = fn.getStringCollator();
			global::com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			global::com.weldelia.ee.bytecode.util.GeneratedMethodInfo info = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, (starts ? "StartsWithCompiler" : "EndsWithCompiler"));
			ExpressionCompiler.visitLineNumber(compiler, gen, expression);
			// Each path through the emitted code reaches endStartsWith with one boolean on the
			// stack. returnTrue and returnFalse are entered with nothing extra stacked.
			// returnTrue1 and returnFalse1 are entered with strings still stacked and pop them
			// first.
			global::com.weldelia.ee.bytecode.util.LabelInfo endStartsWith = info.newLabel((starts ? "endStartsWith" : "endEndsWith"));
			global::com.weldelia.ee.bytecode.util.LabelInfo returnTrue = info.newLabel("returnTrue");
			global::com.weldelia.ee.bytecode.util.LabelInfo returnFalse = info.newLabel("returnFalse");
			global::com.weldelia.ee.bytecode.util.LabelInfo returnTrue1 = info.newLabel("returnTrue1");
			global::com.weldelia.ee.bytecode.util.LabelInfo returnFalse1 = info.newLabel("returnFalse1");
			// Records, in push order, the types now on the operand stack, so that an UnwindAndJump
			// for an empty argument can discard them before it jumps.
			global::java.util.Stack cleanup = new global::java.util.Stack();
			if (!(coll is global::net.sf.saxon.expr.sort.CodepointCollator))
			{
				// note this may be an instance of codepoint collation designated by an alias that it's not easy to test for...
				global::com.weldelia.ee.bytecode.ExpressionCompiler.allocateStatic(compiler, coll);
				// The collator object stays beneath both strings until the final
				// startsWith/endsWith call uses it as the receiver.
				cleanup.push(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.lib.StringCollator>.Value);
			}
			// string 2 (needle or suffix/prefix) should be null if empty or empty-sequence
			compiler.compileToPrimitive(arg1, global::ikvm.@internal.ClassLiteral<string>.Value, new global::com.weldelia.ee.bytecode.util.OnEmpty.UnwindAndJump(cleanup, returnTrue));
			// The needle is now on the stack, so an empty haystack must unwind it as well as any
			// collator.
			cleanup.push(global::ikvm.@internal.ClassLiteral<string>.Value);
			// allow for empty string to be null
			if (global::net.sf.saxon.value.Cardinality.allowsZero(arg1.getCardinality()))
			{
				// The dup keeps the needle for the later call while ifNull uses up the copy. A
				// null needle counts as empty, and an empty needle gives true.
				gen.dup();
				gen.ifNull(returnTrue1.label());
			}
			// short circuit for known empty string
			if (!(arg1 is global::net.sf.saxon.expr.StringLiteral) || global::java.lang.String.instancehelper_isEmpty(((global::net.sf.saxon.expr.StringLiteral)arg1).getStringValue()))
			{
				// test at runtime for empty string
				gen.dup();
				// Unless the needle is a non-empty string literal, its length is checked at run
				// time. For example, ends-with('abc', '') finds length 0 and jumps to returnTrue1.
				gen.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<string>.Value, "length", new java.lang.Class[]{});
				gen.ifZCmp(global::org.objectweb.asm.commons.GeneratorAdapter.EQ, returnTrue1.label());
			}

			// string 1 (haystack or target)
			compiler.compileToPrimitive(arg0, global::ikvm.@internal.ClassLiteral<string>.Value, new global::com.weldelia.ee.bytecode.util.OnEmpty.UnwindAndJump(cleanup, returnFalse));
			cleanup.push(global::ikvm.@internal.ClassLiteral<string>.Value);
			// allow for empty string to be null
			if (global::net.sf.saxon.value.Cardinality.allowsZero(arg0.getCardinality()))
			{
				// A null haystack means false, because the needle is already known to be non-empty
				// at this point.
				gen.dup();
				gen.ifNull(returnFalse1.label());
			}
			// short circuit for known empty string
			if (!(arg1 is global::net.sf.saxon.expr.StringLiteral) || global::java.lang.String.instancehelper_isEmpty(((global::net.sf.saxon.expr.StringLiteral)arg1).getStringValue()))
			{
				// test at runtime for empty string
				gen.dup();
				gen.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<string>.Value, "length", new java.lang.Class[]{});
				// A zero-length haystack also gives false; for example, starts-with('', 'a') jumps
				// from here to returnFalse1.
				gen.ifZCmp(global::org.objectweb.asm.commons.GeneratorAdapter.EQ, returnFalse1.label());
			}
			// stack is now haystack, needle
			gen.swap();
			if (coll is global::net.sf.saxon.expr.sort.CodepointCollator)
			{
				if (starts)
				{
					// String.startsWith(String, int) with offset 0 is invoked on the haystack,
					// which is why the swap put the needle on top.
					gen.push(0);
					gen.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<string>.Value, "startsWith", new java.lang.Class[]{global::ikvm.@internal.ClassLiteral<string>.Value, global::java.lang.Integer.TYPE});
				}
				else
				{
					gen.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<string>.Value, "endsWith", new java.lang.Class[]{global::ikvm.@internal.ClassLiteral<string>.Value});
				}
				// stack is now boolean
				gen.goTo(endStartsWith);
			}
			else
			{
				// With a non-codepoint collator the stack is collator, haystack, needle. This
				// matches an instance call of startsWith or endsWith on the SubstringMatcher with
				// two String arguments.
				gen.invokeInstanceMethod(global::ikvm.@internal.ClassLiteral<global::net.sf.saxon.lib.SubstringMatcher>.Value, (!starts ? "endsWith" : "startsWith"), new java.lang.Class[]{global::ikvm.@internal.ClassLiteral<string>.Value, global::ikvm.@internal.ClassLiteral<string>.Value});
				// stack is now boolean
				gen.goTo(endStartsWith);
			}
			// Reached with the needle, and the collator if one was pushed, still on the stack,
			// because each test used up only a dup'd copy.
			info.placeLabel(returnTrue1);
			if (!(coll is global::net.sf.saxon.expr.sort.CodepointCollator))
			{
				gen.pop();
			}
			gen.pop();
			gen.goTo(returnTrue);
			// Reached with both strings and any collator stacked, so it needs one more pop than
			// the returnTrue1 path.
			info.placeLabel(returnFalse1);
			gen.pop();
			if (!(coll is global::net.sf.saxon.expr.sort.CodepointCollator))
			{
				gen.pop();
			}
			gen.pop();
			// Falls through from returnFalse1. It is also the target when the haystack is an empty
			// sequence, after UnwindAndJump has cleared the stack.
			info.placeLabel(returnFalse);
			gen.push(false);
			gen.goTo(endStartsWith);
			// Target when the needle is an empty sequence, after unwinding; the result is true.
			info.placeLabel(returnTrue);
			gen.push(true);
			info.placeLabel(endStartsWith);
		}
	}
}
