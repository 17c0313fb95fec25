/*
 * Generates bytecode for substring-after and leaves a string on the stack. With the codepoint
 * collator the work is inlined as String.indexOf followed by a one-argument substring. With any
 * other collator the collator object is loaded and its own substringAfter is called. In both
 * branches each operand is compiled with an empty value becoming the empty string.
 */
namespace com.weldelia.ee.bytecode
{
	using System;
	using System.Runtime.CompilerServices;
	
	public class SubstringAfterCompiler : ToStringCompiler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SubstringAfterCompiler()
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToPrimitive(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression, java.lang.Class requiredClass, com.weldelia.ee.bytecode.util.OnEmpty onEmpty)
		{
			 // c.substringAfter(<expr1>, <expr2>)
			net.sf.saxon.expr.SystemFunctionCall sfc = (net.sf.saxon.expr.SystemFunctionCall) expression;
			net.sf.saxon.functions.SubstringAfter func = (net.sf.saxon.functions.SubstringAfter) sfc.getTargetFunction();
			com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo mi = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "SubstringAfter-str");
			com.weldelia.ee.bytecode.util.LabelInfo end = mi.newLabel("substringReturn");
			com.weldelia.ee.bytecode.util.LabelInfo found = mi.newLabel("found");
			net.sf.saxon.lib.SubstringMatcher coll = func.getStringCollator();
			if (coll is net.sf.saxon.expr.sort.CodepointCollator)
			{
				compiler.compileToPrimitive(sfc.getArg(0), ikvm.@internal.ClassLiteral<string>.Value, com.weldelia.ee.bytecode.util.OnEmpty.RETURN_EMPTY_STRING);
				// The source is duplicated so that one copy stays below for the final substring
				// call while the other is the receiver of indexOf.
				gen.dup();
				compiler.compileToPrimitive(sfc.getArg(1), ikvm.@internal.ClassLiteral<string>.Value, com.weldelia.ee.bytecode.util.OnEmpty.RETURN_EMPTY_STRING);
				// The search string goes into a local because it is needed twice: as the indexOf
				// argument and later for its length.
				int searchVar = mi.allocateLocal(ikvm.@internal.ClassLiteral<string>.Value);
				gen.storeLocal(searchVar);
				gen.loadLocal(searchVar);
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<string>.Value, "indexOf", new java.lang.Class[] {ikvm.@internal.ClassLiteral<string>.Value});
				gen.dup();
				// indexOf gives -1 when the search string is absent; that path pops the index and
				// the source and pushes an empty string.
				gen.ifZCmp(org.objectweb.asm.Opcodes.IFGE, found.label());
				gen.pop();
				gen.pop();
				gen.push("");
				gen.goTo(end);
				mi.placeLabel(found);
				gen.loadLocal(searchVar);
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value, "length", new java.lang.Class[]{});
				// The remainder starts at the match index plus the search length: searching
				// 'tattoo' for 'tat' gives 0 + 3, so substring(3) yields 'too'. An empty search
				// string gives index 0 and the whole source.
				gen.math(org.objectweb.asm.Opcodes.IADD, org.objectweb.asm.Type.INT_TYPE);
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<string>.Value, "substring", new java.lang.Class[] {java.lang.Integer.TYPE});
				mi.releaseLocal(searchVar);
			}
			else
			{
				// The collator is loaded first so it sits beneath both string operands as the
				// receiver of substringAfter.
				ExpressionCompiler.allocateStatic(compiler, coll);
				compiler.compileToPrimitive(sfc.getArg(0), ikvm.@internal.ClassLiteral<string>.Value, com.weldelia.ee.bytecode.util.OnEmpty.RETURN_EMPTY_STRING);
				compiler.compileToPrimitive(sfc.getArg(1), ikvm.@internal.ClassLiteral<string>.Value, com.weldelia.ee.bytecode.util.OnEmpty.RETURN_EMPTY_STRING);
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.lib.SubstringMatcher>.Value, "substringAfter", new java.lang.Class[]{ikvm.@internal.ClassLiteral<string>.Value, ikvm.@internal.ClassLiteral<string>.Value});
			}
			mi.placeLabel(end);
		}
	}
}
