/*
 * Emits bytecode that leaves a boolean result for a call to the matches function. When the pattern
 * is known at compile time, the precompiled RegularExpression is stored as a static and its
 * containsMatch is called on the input string. Otherwise the input, pattern and flags are
 * evaluated at run time and handed to Matches.evalMatches.
 */
namespace com.weldelia.ee.bytecode
{
	public class MatchesCompiler : ToBooleanCompiler
	{
		public MatchesCompiler() : base()
		{
		}

		public override void compileToBoolean(com.weldelia.ee.bytecode.util.CompilerService compiler, net.sf.saxon.expr.Expression expression)
		{
			net.sf.saxon.expr.SystemFunctionCall fn;
			net.sf.saxon.expr.Expression arg0;
			net.sf.saxon.expr.Expression arg1;
			com.weldelia.ee.bytecode.util.Generator gen;
			com.weldelia.ee.bytecode.util.GeneratedMethodInfo methodInfo;
			net.sf.saxon.regex.RegularExpression regEx;
			com.weldelia.ee.bytecode.util.LabelInfo endMatches;
			com.weldelia.ee.bytecode.util.LabelInfo notNull;
			com.weldelia.ee.bytecode.util.LabelInfo notNull1;

			fn = (net.sf.saxon.expr.SystemFunctionCall) expression;
			net.sf.saxon.functions.Matches matchesFn = (net.sf.saxon.functions.Matches) fn.getTargetFunction();
			arg0 = fn.getArg(0);
			arg1 = fn.getArg(1);
			gen = compiler.getCurrentGenerator();
			methodInfo = compiler.getCurrentMethod();
			regEx = matchesFn.getStaticRegex();
			if (regEx is null)
			{
				//If regular expression is not known at compile time

				endMatches = methodInfo.newLabel("endMatches");
				notNull = methodInfo.newLabel("notNull");
				notNull1 = methodInfo.newLabel("notNull1");
				// The Matches instance is pushed first because it is the receiver of the
				// evalMatches call emitted at the end.
				ExpressionCompiler.allocateStatic(compiler, matchesFn);
				compiler.compileToItem(arg0);
				gen.checkClass(typeof(net.sf.saxon.value.AtomicValue));
				gen.dup();
				gen.ifNonNull(notNull.label());
				// An empty input is replaced by the empty string value, so matching proceeds
				// against "".
				gen.pop();
				ExpressionCompiler.allocateStatic(compiler, net.sf.saxon.value.StringValue.EMPTY_STRING);
				methodInfo.placeLabel(notNull);
				compiler.compileToItem(arg1);
				gen.dup();
				gen.ifNonNull(notNull1.label());
				// An empty pattern ends the match: the three pops discard the null pattern, the
				// input and the Matches receiver, and false is pushed as the result.
				gen.pop();
				gen.pop();
				gen.pop();
				gen.push(false);
				gen.goTo(endMatches);
				methodInfo.placeLabel(notNull1);
				gen.checkClass(typeof(net.sf.saxon.value.AtomicValue));
				if (matchesFn.getArity() == 2)
				{
					gen.push("");
				}
				else
				{
					// The flags argument, when present, is compiled to a CharSequence; empty flags
					// become the empty string, as in the two-argument form.
					compiler.compileToPrimitive(fn.getArg(2), typeof(java.lang.CharSequence), com.weldelia.ee.bytecode.util.OnEmpty.RETURN_EMPTY_STRING);
				}
				compiler.generateGetContext();
				gen.invokeInstanceMethod(typeof(net.sf.saxon.functions.Matches), "evalMatches", new java.lang.Class[]{typeof(net.sf.saxon.value.AtomicValue), typeof(net.sf.saxon.value.AtomicValue), typeof(java.lang.CharSequence), typeof(net.sf.saxon.expr.XPathContext)});
				methodInfo.placeLabel(endMatches);
			}
			else
			{
				ExpressionCompiler.allocateStatic(compiler, regEx);
				compiler.compileToPrimitive(arg0, typeof(java.lang.CharSequence), com.weldelia.ee.bytecode.util.OnEmpty.RETURN_EMPTY_STRING);
				gen.invokeInstanceMethod(typeof(net.sf.saxon.regex.RegularExpression), "containsMatch", new java.lang.Class[]{typeof(java.lang.CharSequence)});
			}
		}
	}

}
