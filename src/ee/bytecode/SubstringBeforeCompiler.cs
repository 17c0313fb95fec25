/*
 * Generates bytecode for substring-before and leaves a string on the stack. Under the codepoint
 * collator it is inlined with String.indexOf and a two-argument substring. For any other collator,
 * that collator's own substringBefore is called on the two operands, each compiled with an empty
 * value becoming the empty string.
 */
namespace com.weldelia.ee.bytecode
{
	using System.Runtime.CompilerServices;
	
	public class SubstringBeforeCompiler : ToStringCompiler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SubstringBeforeCompiler()
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToPrimitive(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression, java.lang.Class requiredClass, com.weldelia.ee.bytecode.util.OnEmpty onEmpty)
		{
			// c.substringBefore(<expr1>, <expr2>)
			net.sf.saxon.expr.SystemFunctionCall sfc = (net.sf.saxon.expr.SystemFunctionCall)expression;
			net.sf.saxon.functions.SubstringBefore func = (net.sf.saxon.functions.SubstringBefore)sfc.getTargetFunction();
			com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo mi = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "SubstringBefore-str");
			com.weldelia.ee.bytecode.util.LabelInfo end = mi.newLabel("substringReturn");
			com.weldelia.ee.bytecode.util.LabelInfo found = mi.newLabel("found");
			net.sf.saxon.lib.SubstringMatcher coll = func.getStringCollator();
			if (coll is net.sf.saxon.expr.sort.CodepointCollator)
			{
				compiler.compileToPrimitive(sfc.getArg(0), ikvm.@internal.ClassLiteral<string>.Value, com.weldelia.ee.bytecode.util.OnEmpty.RETURN_EMPTY_STRING);
				// The dup keeps the source under the indexOf result for the later substring call.
				gen.dup();
				compiler.compileToPrimitive(sfc.getArg(1), ikvm.@internal.ClassLiteral<string>.Value, com.weldelia.ee.bytecode.util.OnEmpty.RETURN_EMPTY_STRING);
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<string>.Value, "indexOf", new java.lang.Class[] {ikvm.@internal.ClassLiteral<string>.Value});
				gen.dup();
				// Only a positive index goes to found. Both -1 (absent) and 0 (match at the start)
				// mean an empty result, so both pop the index and the source and push an empty
				// string.
				gen.ifZCmp(org.objectweb.asm.Opcodes.IFGT, found.label());
				gen.pop();
				gen.pop();
				gen.push("");
				gen.goTo(end);
				mi.placeLabel(found);
				gen.push(0);
				// push 0 then swap turn source, index into source, 0, index, the arguments of
				// substring(begin, end). For example, 'tattoo' before 'too' gives index 3 and
				// substring(0, 3), which is 'tat'.
				gen.swap();
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<string>.Value, "substring", new java.lang.Class[] {java.lang.Integer.TYPE, java.lang.Integer.TYPE});
			}
			else
			{
				// Loaded ahead of the operands so it becomes the receiver of substringBefore.
				ExpressionCompiler.allocateStatic(compiler, coll);
				compiler.compileToPrimitive(sfc.getArg(0), ikvm.@internal.ClassLiteral<string>.Value, com.weldelia.ee.bytecode.util.OnEmpty.RETURN_EMPTY_STRING);
				compiler.compileToPrimitive(sfc.getArg(1), ikvm.@internal.ClassLiteral<string>.Value, com.weldelia.ee.bytecode.util.OnEmpty.RETURN_EMPTY_STRING);
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.lib.SubstringMatcher>.Value, "substringBefore", new java.lang.Class[]{ikvm.@internal.ClassLiteral<string>.Value, ikvm.@internal.ClassLiteral<string>.Value});
			}
			mi.placeLabel(end);
		}
	}
}
