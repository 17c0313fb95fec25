/*
 * Generates bytecode for contains() that leaves a boolean on the stack. With the codepoint
 * collator, both arguments are compiled to Java strings, with the empty sequence becoming "", and
 * containment is tested with String.indexOf. Any other collator is stored as a static of the
 * generated class, and its contains method is called instead.
 */
using System;
using ikvm.@internal;
using net.sf.saxon.expr;
using net.sf.saxon.expr.sort;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.value;
namespace com.weldelia.ee.bytecode
{
	
	public class ContainsCompiler:ToBooleanCompiler
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public ContainsCompiler():base()
		{
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		override public void  compileToBoolean(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			SystemFunctionCall fc = (SystemFunctionCall) expression;
			Contains containsFn = (Contains) fc.getTargetFunction();
			Expression arg0 = fc.getArg(0);
			Expression arg1 = fc.getArg(1);
			SubstringMatcher collator = containsFn.getStringCollator();
			com.weldelia.ee.bytecode.util.Generator generator = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo methodInfo = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "ContainsCompiler");
			ExpressionCompiler.visitLineNumber(compiler, generator, expression);
			// This is decided at compile time from the collator bound to the function call, so
			// only one of the two code shapes is generated.
			if (collator is CodepointCollator)
			{
				com.weldelia.ee.bytecode.util.LabelInfo endContains = methodInfo.newLabel("endContains");
				com.weldelia.ee.bytecode.util.LabelInfo returnTrue = methodInfo.newLabel("returnTrue");
				compiler.compileToPrimitive(arg0, ClassLiteral<System.String>.Value, com.weldelia.ee.bytecode.util.OnEmpty.RETURN_EMPTY_STRING);
				compiler.compileToPrimitive(arg1, ClassLiteral<System.String>.Value, com.weldelia.ee.bytecode.util.OnEmpty.RETURN_EMPTY_STRING);
				// indexOf(arg1, 0) searches from the start. For example, "abc" and "bc" gives 1,
				// so the result is true. An empty second argument gives 0, so contains("abc", ())
				// is true. A miss gives -1, so the result is false.
				generator.push(0);
				generator.invokeInstanceMethod(ClassLiteral<System.String>.Value, "indexOf", new java.lang.Class[]{ClassLiteral<System.String>.Value, java.lang.Integer.TYPE});
				generator.ifZCmp(org.objectweb.asm.commons.GeneratorAdapter.GE, returnTrue.label());
				generator.push(false);
				generator.goTo(endContains);
				methodInfo.placeLabel(returnTrue);
				generator.push(true);
				methodInfo.placeLabel(endContains);
			}
			else
			{
				// The collator is pushed before both arguments so that it becomes the receiver of
				// contains(arg0, arg1).
				ExpressionCompiler.allocateStatic(compiler, collator);
				compiler.compileToPrimitive(arg0, ClassLiteral<System.String>.Value, com.weldelia.ee.bytecode.util.OnEmpty.RETURN_EMPTY_STRING);
				compiler.compileToPrimitive(arg1, ClassLiteral<System.String>.Value, com.weldelia.ee.bytecode.util.OnEmpty.RETURN_EMPTY_STRING);
				generator.invokeInstanceMethod(ClassLiteral<SubstringMatcher>.Value, "contains", new java.lang.Class[]{ClassLiteral<System.String>.Value, ClassLiteral<System.String>.Value});
			}
		}
	}
}
