/*
 * Generates bytecode for an analyze-string instruction and leaves an iterator over its result on
 * the operand stack. The regular expression comes precompiled from the instruction when one
 * exists; otherwise it is compiled at run time and rejected if it matches the empty string. The
 * select string is analyzed into a RegexIterator, and a new major context is created to hold that
 * iterator. A ContextMappingIterator driven by an AnalyzeMappingFunction then maps each segment
 * through the matching or non-matching expression.
 */
namespace com.weldelia.bytecode
{
	using CannotCompileException = com.weldelia.bytecode.util.CannotCompileException;
	using CompilerService = com.weldelia.bytecode.util.CompilerService;
	using Generator = com.weldelia.bytecode.util.Generator;
	using GeneratedMethodInfo = com.weldelia.bytecode.util.GeneratedMethodInfo;
	using LabelInfo = com.weldelia.bytecode.util.LabelInfo;
	using OnEmpty = com.weldelia.bytecode.util.OnEmpty;
	using AnalyzeMappingFunction = net.sf.saxon.expr.AnalyzeMappingFunction;
	using ContextMappingFunction = net.sf.saxon.expr.ContextMappingFunction;
	using ContextMappingIterator = net.sf.saxon.expr.ContextMappingIterator;
	using Expression = net.sf.saxon.expr.Expression;
	using Literal = net.sf.saxon.expr.Literal;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using XPathContextMajor = net.sf.saxon.expr.XPathContextMajor;
	using XPathContextMinor = net.sf.saxon.expr.XPathContextMinor;
	using AnalyzeString = net.sf.saxon.expr.instruct.AnalyzeString;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using RegexIterator = net.sf.saxon.regex.RegexIterator;
	using RegularExpression = net.sf.saxon.regex.RegularExpression;
	using InstructionInfo = net.sf.saxon.trace.InstructionInfo;
	using Configuration = net.sf.saxon.Configuration;
	using Platform = net.sf.saxon.Platform;
	using CharSequence = java.lang.CharSequence;
	using Class = java.lang.Class;
	using List = java.util.List;
	using ikvm.@internal;
	using IKVM.Attributes;
	using System.Runtime.CompilerServices;

	public class AnalyzeStringCompiler : ToIteratorCompiler
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AnalyzeStringCompiler() : base()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "com.weldelia.bytecode.util.CannotCompileException" })]
		public override void compileToIterator(CompilerService compiler, Expression expression)
		{
			Generator code = compiler.getCurrentGenerator();
			GeneratedMethodInfo method = compiler.getCurrentMethod();
			AnalyzeString instruction = (AnalyzeString)expression;
			RegularExpression pat = instruction.getPatternExpression();
			Expression nonMatchingOp = instruction.getNonMatchingExpression();
			Expression matchingOp = instruction.getMatchingExpression();
			LabelInfo reOK;
		    // A null pattern means the regex is compiled at run time. The emitted code pushes the
		    // Platform as receiver, then the regex and flags strings (empty strings when their
		    // expressions yield nothing), XP30 or XP20 depending on isAllow30features, and null
		    // for the List argument.
		    if (pat == null)
		    {
		        reOK = method.newLabel("reOK");
		        ExpressionCompiler.allocateStatic(compiler, Configuration.getPlatform());
		        compiler.compileToPrimitive(instruction.getRegexExpression(), ClassLiteral<CharSequence>.Value, OnEmpty.RETURN_EMPTY_STRING);
		        compiler.compileToPrimitive(instruction.getFlagsExpression(), ClassLiteral<string>.Value, OnEmpty.RETURN_EMPTY_STRING);
		        code.push(!instruction.isAllow30features() ? "XP20" : "XP30");
		        code.pushNull();
		        code.invokeInstanceMethod(ClassLiteral<Platform>.Value, "compileRegularExpression", new Class[] { ClassLiteral<CharSequence>.Value, ClassLiteral<string>.Value, ClassLiteral<string>.Value, ClassLiteral<List>.Value });
		        // The duplicate is consumed by the matches("") test, which leaves one
		        // RegularExpression on the stack for analyze. If the regex matches the empty
		        // string, XTDE1150 is thrown; otherwise control jumps to reOK.
		        code.dup();
		        code.push("");
		        code.invokeInstanceMethod(ClassLiteral<RegularExpression>.Value, "matches", new Class[] { ClassLiteral<CharSequence>.Value });
		        code.ifFalse(reOK);
		        ExpressionCompiler.throwXPathException(compiler, "The regular expression must not be one that matches a zero-length string", "XTDE1150", instruction, false);
		        method.placeLabel(reOK);
		    }
		    else
		    {
		        // A precompiled pattern is pushed directly, and this code emits no emptiness check
		        // for it.
		        ExpressionCompiler.allocateStatic(compiler, pat);
		    }
			// With the RegularExpression already on the stack, the select value becomes the
			// argument to analyze; an empty select gives an empty string. The resulting
			// RegexIterator is saved in a local because it is loaded three more times below.
			compiler.compileToPrimitive(instruction.getSelectExpression(), ClassLiteral<CharSequence>.Value, OnEmpty.RETURN_EMPTY_STRING);
			code.invokeInstanceMethod(ClassLiteral<RegularExpression>.Value, "analyze", new Class[] { ClassLiteral<CharSequence>.Value });
			int saveLocal = code.newLocal(ClassLiteral<RegexIterator>.Value);
			code.storeLocal(saveLocal);
			compiler.generateGetContext();
			// The new major context derived from the current one is kept in a local, and its
			// origin is set to this instruction.
			code.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "newContext", new Class[0]);
			int newContextReg = method.allocateLocal(ClassLiteral<XPathContextMajor>.Value);
			code.storeLocal(newContextReg);
			code.loadLocal(newContextReg);
			ExpressionCompiler.allocateStatic(compiler, instruction);
			code.invokeInstanceMethod(ClassLiteral<XPathContextMajor>.Value, "setOrigin", new Class[] { ClassLiteral<InstructionInfo>.Value });
		
			code.loadLocal(newContextReg);
			code.loadLocal(saveLocal);
			// The same RegexIterator is installed both as the current iterator and as the current
			// regex iterator of the new context before any mapping is built.
			code.invokeInstanceMethod(ClassLiteral<XPathContextMinor>.Value, "setCurrentIterator", new Class[] { ClassLiteral<SequenceIterator>.Value });
			code.loadLocal(newContextReg);
			code.loadLocal(saveLocal);
			code.invokeInstanceMethod(ClassLiteral<XPathContextMajor>.Value, "setCurrentRegexIterator", new Class[] { ClassLiteral<RegexIterator>.Value });
		
			// The outer iterator and the inner function are each allocated and duplicated. Each
			// constructor consumes one reference, so the outer ContextMappingIterator is what
			// remains on the stack at the end.
			code.newInstance(ClassLiteral<ContextMappingIterator>.Value);
			code.dup();
			code.newInstance(ClassLiteral<AnalyzeMappingFunction>.Value);
			code.dup();
			code.loadLocal(saveLocal);
			code.loadLocal(newContextReg);
			// An absent branch becomes an empty-sequence literal, so the constructor receives two
			// Expression arguments either way. A present branch must compile to a
			// CompiledExpression, or the whole instruction fails with CannotCompileException.
			if (nonMatchingOp == null)
			{
				ExpressionCompiler.allocateStatic(compiler, Literal.makeEmptySequence());
			}
			else
			{
				CompiledExpression ce1 = compiler.compileToByteCode(nonMatchingOp, "CE_NonMatchingExpr", 2);
				if (ce1 == null)
				{
				    Expression expression1 = nonMatchingOp;
				    throw new CannotCompileException(expression1);
				}
				ExpressionCompiler.allocateStatic(compiler, ce1);
			}
			if (matchingOp == null)
			{
				ExpressionCompiler.allocateStatic(compiler, Literal.makeEmptySequence());
			}
			else
			{
				CompiledExpression ce1 = compiler.compileToByteCode(matchingOp, "CE_MatchingExpr", 2);
				if (ce1 == null)
				{
				    Expression matchingOp1 = matchingOp;
				    throw new CannotCompileException(matchingOp1);
				}
				ExpressionCompiler.allocateStatic(compiler, ce1);
			}
			// Consumes the duplicated function reference plus the iterator, context, non-matching
			// and matching expressions, in that order.
			code.invokeConstructor(ClassLiteral<AnalyzeMappingFunction>.Value, new Class[] { ClassLiteral<RegexIterator>.Value, ClassLiteral<XPathContext>.Value, ClassLiteral<Expression>.Value, ClassLiteral<Expression>.Value });
		
			// The outer iterator takes the function and the same new context, and leaves the
			// finished ContextMappingIterator as the result.
			code.loadLocal(newContextReg);
			code.invokeConstructor(ClassLiteral<ContextMappingIterator>.Value, new Class[] { ClassLiteral<ContextMappingFunction>.Value, ClassLiteral<XPathContext>.Value });
		
		}
	}
}
