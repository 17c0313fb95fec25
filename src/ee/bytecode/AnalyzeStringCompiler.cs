namespace com.weldelia.ee.bytecode
{
	using com.weldelia.ee.bytecode.util;


	using XPathContext = net.sf.saxon.expr.XPathContext;
	using XPathContextMajor = net.sf.saxon.expr.XPathContextMajor;
	using Expression = net.sf.saxon.expr.Expression;
	using Literal = net.sf.saxon.expr.Literal;
	using CharSequence = java.lang.CharSequence;
	using Configuration = net.sf.saxon.Configuration;
	using AnalyzeMappingFunction = net.sf.saxon.expr.AnalyzeMappingFunction;
	using AnalyzeString = net.sf.saxon.expr.instruct.AnalyzeString;
	using ContextMappingIterator = net.sf.saxon.expr.ContextMappingIterator;
	using RegularExpression = net.sf.saxon.regex.RegularExpression;
	using RegexIterator = net.sf.saxon.regex.RegexIterator;
	using FocusIterator = net.sf.saxon.om.FocusIterator;
	using FocusTrackingIterator = net.sf.saxon.om.FocusTrackingIterator;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;

    /// <summary>
	/// Handler for xsl:analyze-string instructions
	/// </summary>

	public class AnalyzeStringCompiler : ToIteratorCompiler {

	/// <summary>
	/// Compile the regular expression, if it isn't in the cache
	/// </summary>
	/// <param name="compiler">the compiler</param>
	/// <param name="generator">the code emitter</param>
	/// <param name="info">info about bytecode being generated for the method</param>
	/// <param name="expr">the AnalyzeString instruction</param>
	/// <param name="compiledPattern">the compiled regular expression from the cache, or null</param>
	private void compileRegex(CompilerService compiler, Generator generator,
                               GeneratedMethodInfo info, AnalyzeString expr,
                               RegularExpression compiledPattern)
	{
		// A non-null pattern was compiled ahead of time, so only a reference to it is pushed;
		// otherwise code is emitted to compile the regex each time the instruction runs.
		if (compiledPattern == null) {
			// it's not precompiled, so do it at run time
			compiler.generateGetContext();
			// The configuration is the receiver of compileRegularExpression, so it must be on the
			// stack below the regex, flags, language and warnings arguments pushed next.
			generator.invokeInstanceMethod(typeof(XPathContext), "getConfiguration");
			// An empty regex or flags value raises an error rather than being treated as a
			// zero-length string.
			compiler.compileToPrimitive(expr.getRegex(), typeof(CharSequence),
                    OnEmpty.UNREACHABLE);
			compiler.compileToPrimitive(expr.getFlags(), typeof(System.String), OnEmpty.UNREACHABLE);
			generator.push("XP30");
			// Null fills the final List argument of compileRegularExpression.
			generator.pushNull();
			generator.invokeInstanceMethod(typeof(Configuration), "compileRegularExpression", typeof(CharSequence), typeof(System.String), typeof(System.String), typeof(java.util.List));
		} else {
			allocateStatic(compiler, compiledPattern);
		}
	}

	/// <summary>Generate a piece of bytecode to iterate over a sequence calling
	/// xsl:analyze-string logic on each item in turn. <br />
	/// </summary>
	/// <param name="compiler">the compiler</param>
	/// <param name="expression">the analyze-string expression</param>
	/// <exception cref="CannotCompileException">if compilation fails</exception>
	public override void compileToIterator(CompilerService compiler, Expression expression)
	{
        Generator generator = compiler.getCurrentGenerator();
        GeneratedMethodInfo info = compiler.getCurrentMethod();
		AnalyzeString expr = (AnalyzeString)expression;

		RegularExpression compiledPattern = expr.getPatternExpression();

		// Compile the regular expression, if its a constant, just push its reference
		compileRegex(compiler, generator, info, expr, compiledPattern);

		// Compile the string

		compiler.compileToPrimitive(expr.getSelect(), typeof(CharSequence), OnEmpty.UNREACHABLE);

		// Call regexp.analyze(), storing the result in RR

        generator.invokeInstanceMethod(typeof(RegularExpression), "analyze", typeof(CharSequence));
        // The regex iterator is kept in a local because it is needed three times: to wrap in the
        // focus iterator, to register as the current regex iterator, and to pass to the mapping
        // function.
        int RR = generator.newLocal(typeof(RegexIterator));
		generator.storeLocal(RR);

		// Create a new context containing the regex iterator; new context is CC

		// Stack: empty

		compiler.generateGetContext();
        generator.invokeInstanceMethod(typeof(XPathContext), "newContext");
        // This local is allocated through the method info, not the generator, so that
        // pushContextVariableInfo can mark it as the context for code compiled inside; it is
        // popped again at the end of the method.
        int CC = info.allocateLocal(typeof(XPathContextMajor));
		generator.storeLocal(CC);
		info.pushContextVariableInfo(CC, false);
		generator.loadLocal(CC);
		allocateStatic(compiler, expression);
        generator.invokeInstanceMethod(typeof(XPathContextMajor), "setOrigin", typeof(net.sf.saxon.expr.ContextOriginator));
		generator.loadLocal(CC);
		// The regex iterator is wrapped in a FocusTrackingIterator so the context can report
		// position and current item; setCurrentIterator takes a FocusIterator.
		generator.newInstance(typeof(FocusTrackingIterator));
		generator.dup();
		generator.loadLocal(RR);
        generator.invokeConstructor(typeof(FocusTrackingIterator), typeof(SequenceIterator));
        generator.invokeInstanceMethod(typeof(XPathContext), "setCurrentIterator", typeof(FocusIterator));
		generator.loadLocal(CC);
		generator.loadLocal(RR);
		// Registering the regex iterator on the context is what lets the child expressions reach
		// the captured groups of the current match.
		generator.invokeInstanceMethod(typeof(XPathContextMajor), "setCurrentRegexIterator", typeof(RegexIterator));

		// Compile code to create the ContextMapIterator

		// Stack: empty
		generator.newInstance(typeof(ContextMappingIterator));
		// Two references are needed: one is consumed by the constructor call, and the other is
		// left as the result.
		generator.dup();

		// Stack: ContextMapIterator, ContextMapIterator
		generator.newInstance(typeof(AnalyzeMappingFunction));
		// result is the instance being constructed
		generator.dup();

		// Stack: [ContextMapIterator, ContextMapIterator], AnalyzeMappingFunction, AnalyzeMappingFunction
		generator.loadLocal(RR);
		generator.loadLocal(CC);

		// Stack: [ContextMapIterator, ContextMapIterator], AnalyzeMappingFunction, AnalyzeMappingFunction, RR, CC

		Expression nonm = expr.getNonMatching();
		// A missing branch is replaced by an empty-sequence literal, so the mapping function
		// always receives two expressions.
		if (nonm == null) {
			// empty child expression
			allocateStatic(compiler, Literal.makeEmptySequence());
		} else {
			// The trailing 2 is passed unchanged to compileToByteCode; a null result means the
			// branch cannot be compiled, so compilation of the whole instruction fails.
			CompiledExpression ce = compiler.compileToByteCode(nonm, "EE_NonMatchingExpr", 2);
			if (ce == null) {
				throw new CannotCompileException(nonm);
			}
			allocateStatic(compiler, ce);
		}

		// Stack: [ContextMapIterator, ContextMapIterator], AnalyzeMappingFunction,
		//   AnalyzeMappingFunction, RR, CC, nonMatching

		Expression mat = expr.getMatching();
		if (mat == null) {
			allocateStatic(compiler, Literal.makeEmptySequence());
		} else {
            CompiledExpression ce = compiler.compileToByteCode(mat, "EE_MatchingExpr", 2);
			if (ce == null) {
				throw new CannotCompileException(mat);
			}
			allocateStatic(compiler, ce);
		}

		// Call the constructors for the AnalyzeMappingFunction and ContextMappingIterator

		// Stack: [ContextMapIterator, ContextMapIterator], AnalyzeMappingFunction,
		//   AnalyzeMappingFunction, RR, CC, nonMatch, match

		generator.invokeConstructor(typeof(AnalyzeMappingFunction), typeof(RegexIterator),
				typeof(XPathContext), typeof(net.sf.saxon.expr.Expression), typeof(net.sf.saxon.expr.Expression));

		// Stack: [ContextMapIterator, ContextMapIterator], AnalyzeMappingFunction

		generator.loadLocal(CC);

		// This consumes the mapping function and CC, leaving the iterator on the stack as the
		// result of the instruction.
		generator.invokeConstructor(typeof(ContextMappingIterator), typeof(net.sf.saxon.expr.ContextMappingFunction), typeof(XPathContext));

		// Stack: ContextMapIterator
		info.popContextVariableInfo();
	}

	/// <summary>Generate a piece of bytecode to push the results of xsl:analyze-string</summary>

	public override void compileToPush(CompilerService compiler,
                                Expression expression)
    {
        Generator generator = compiler.getCurrentGenerator();
        GeneratedMethodInfo info = compiler.getCurrentMethod();
		AnalyzeString expr = (AnalyzeString)expression;

		// Compile the regular expression, taking it from the cache if it already exists

		RegularExpression compiledPattern = expr.getPatternExpression();
		compileRegex(compiler, generator, info, expr, compiledPattern);

		// Compile the string

		compiler.compileToPrimitive(expr.getSelect(), typeof(CharSequence), OnEmpty.UNREACHABLE);

		// Call regexp.analyze(), storing the result in RR

        generator.invokeInstanceMethod(typeof(RegularExpression), "analyze", typeof(CharSequence));
        // Unlike compileToIterator, this path drives the iteration itself, so no mapping iterator
        // is built.
        int RR = generator.newLocal(typeof(RegexIterator));
		generator.storeLocal(RR);

		// Create a new context containing the regex iterator; new context is CC

		// Stack: empty

		compiler.generateGetContext();
        generator.invokeInstanceMethod(typeof(XPathContext), "newContext");
        int CC = info.allocateLocal(typeof(XPathContextMajor));
        generator.storeLocal(CC);
		info.pushContextVariableInfo(CC, false);
		generator.loadLocal(CC);
		allocateStatic(compiler, expression);
		generator.invokeInstanceMethod(typeof(XPathContextMajor), "setOrigin", typeof(net.sf.saxon.expr.ContextOriginator));
		generator.loadLocal(CC);
		generator.newInstance(typeof(FocusTrackingIterator));
		generator.dup();
		generator.loadLocal(RR);
		generator.invokeConstructor(typeof(FocusTrackingIterator), typeof(SequenceIterator));
        // The focus iterator is duplicated and kept in RS because the loop advances the iterator
        // through the focus wrapper; the context then sees the same position.
        int RS = generator.newLocal(typeof(FocusTrackingIterator));
        generator.dup();
        generator.storeLocal(RS);
		generator.invokeInstanceMethod(typeof(XPathContext), "setCurrentIterator", typeof(FocusIterator));
		generator.loadLocal(CC);
		generator.loadLocal(RR);
		generator.invokeInstanceMethod(typeof(XPathContextMajor), "setCurrentRegexIterator", typeof(RegexIterator));

		// Loop over the matching and non-matching substrings

        LabelInfo tryLab = info.newLabel("loop");
        LabelInfo breakLab = info.newLabel("breakLoop");
		LabelInfo nonMatchLab = info.newLabel("nonMatching");
		info.placeLabel(tryLab);
        generator.loadLocal(RS);
        generator.invokeInstanceMethod(typeof(SequenceIterator), "next");
        // A null from next() means the input is exhausted and the loop ends.
        generator.ifNull(breakLab.label());
        generator.loadLocal(RR);
        generator.invokeInstanceMethod(typeof(RegexIterator), "isMatching");
        // When there is no non-matching branch, non-matching segments go straight back to the loop
        // head and are skipped.
        generator.ifFalse(expr.getNonMatching() != null ? nonMatchLab : tryLab);

        // Compile code for the matching element

        if (expr.getMatching() != null) {
		    compiler.compileToPush(expr.getMatching());
		}

		// Without this jump, the matching segment would fall through into the non-matching code.
		generator.goTo(tryLab);

		// Compile code for the non-matching element

		info.placeLabel(nonMatchLab);
		if (expr.getNonMatching() != null) {
			compiler.compileToPush(expr.getNonMatching());
        }
		generator.goTo(tryLab);
		info.placeLabel(breakLab);
        // This is reached only through breakLab, once the iterator is exhausted.
        info.popContextVariableInfo();
	}

    }
}
