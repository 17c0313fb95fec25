/*
 * Generates bytecode for the substring function with two or three arguments and hands the actual
 * slicing to the static Substring.substring helpers. Each method compiles the first argument as a
 * StringValue and the numeric arguments as items cast to NumericValue, pushing them in the
 * helpers' parameter order. compileToPrimitive converts the result with toString when a string is
 * requested. compileToItem wraps the result with StringValue.makeStringValue and turns an empty
 * first argument straight into the empty StringValue.
 */
namespace com.weldelia.ee.bytecode
{
	using System.Runtime.CompilerServices;
	
	public class SubstringCompiler : ToItemCompiler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SubstringCompiler()
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToPrimitive(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression, java.lang.Class requiredClass, com.weldelia.ee.bytecode.util.OnEmpty onEmpty)
		{
			// c.substring(<expr1>, <expr2>, <expr3>)
			net.sf.saxon.expr.SystemFunctionCall sfc = (net.sf.saxon.expr.SystemFunctionCall) expression;
			net.sf.saxon.functions.Substring func = (net.sf.saxon.functions.Substring) sfc.getTargetFunction();
			int arity = func.getArity();
			com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo mi = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "Substring-str");
			com.weldelia.ee.bytecode.util.LabelInfo end = mi.newLabel("substringReturn");
			
			compiler.compileToItem(sfc.getArg(0));
			// Given the end label, so that the empty first-argument case can bypass the substring
			// call and reach the same end point.
			returnZeroLengthStringIfNull(sfc.getArg(0), gen, mi, end, 0);
			gen.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value);
			// Arity 2 is substring($s, $start), which takes everything from the start position on;
			// otherwise a length argument is also compiled and passed.
			if (arity == 2)
			{
				compiler.compileToItem(sfc.getArg(1));
				gen.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value);
				gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.functions.Substring>.Value, "substring", new java.lang.Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value});
			}
			else
			{
				compiler.compileToItem(sfc.getArg(1));
				gen.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value);
				compiler.compileToItem(sfc.getArg(2));
				gen.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value);
				gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.functions.Substring>.Value, "substring", new java.lang.Class[] {ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value});
			}
			mi.placeLabel(end);
			// The end label is placed before the conversion, so a value that reaches end by any
			// route is converted when a string is required; for any other required class the value
			// is left as it is.
			if (requiredClass == ikvm.@internal.ClassLiteral<string>.Value)
			{
				gen.invokeInstanceMethod(ikvm.@internal.ClassLiteral<object>.Value, "toString", new java.lang.Class[] {});
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void compileToItem(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			// c.substring(<expr1>, <expr2>, <expr3>)
			net.sf.saxon.expr.SystemFunctionCall sfc = (net.sf.saxon.expr.SystemFunctionCall) expression;
			net.sf.saxon.functions.Substring func = (net.sf.saxon.functions.Substring) sfc.getTargetFunction();
			int arity = func.getArity();
			com.weldelia.ee.bytecode.util.Generator gen = compiler.getCurrentGenerator();
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo mi = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "Substring-str");
			com.weldelia.ee.bytecode.util.LabelInfo end = mi.newLabel("substringReturn");
			compiler.compileToItem(sfc.getArg(0));
			// The null check is emitted only when the first argument's cardinality allows empty.
			// In that case null is popped and the empty StringValue is pushed as the result,
			// skipping the numeric arguments entirely.
			if (net.sf.saxon.value.Cardinality.allowsZero(sfc.getArg(0).getCardinality()))
			{
				com.weldelia.ee.bytecode.util.LabelInfo notNull = mi.newLabel("stringArgNonNull");
				gen.dup();
				gen.ifNonNull(notNull.label());
				gen.pop();
				ExpressionCompiler.allocateStatic(compiler, net.sf.saxon.value.StringValue.EMPTY_STRING);
				gen.goTo(end);
				mi.placeLabel(notNull);
			}
			gen.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value);
			if (arity == 2)
			{
				compiler.compileToItem(sfc.getArg(1));
				gen.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value);
				gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.functions.Substring>.Value, "substring", new java.lang.Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value});
				// makeStringValue turns the helper's CharSequence result into a StringValue, the
				// item form this method leaves on the stack.
				gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, "makeStringValue", new java.lang.Class[]{ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value});
			}
			else
			{
				compiler.compileToItem(sfc.getArg(1));
				gen.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value);
				compiler.compileToItem(sfc.getArg(2));
				gen.checkClass(ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value);
				gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.functions.Substring>.Value, "substring", new java.lang.Class[]{ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value, ikvm.@internal.ClassLiteral<net.sf.saxon.value.NumericValue>.Value});
				// For example, substring('motor', 2, 3) passes 'motor', 2 and 3 to the helper,
				// which under the XPath rules yields 'oto'; that result is then wrapped the same
				// way.
				gen.invokeStaticMethod(ikvm.@internal.ClassLiteral<net.sf.saxon.value.StringValue>.Value, "makeStringValue", new java.lang.Class[]{ikvm.@internal.ClassLiteral<java.lang.CharSequence>.Value});
			}
			mi.placeLabel(end);
		}
	}
}
