/*
 * Chooses the bytecode compiler for one expression node. getExpressionCompiler first unwraps a
 * ByteCodeCandidate. It then handles system function calls, compiled expressions and IterateInstr
 * directly. Otherwise it looks up the node's expression name in a static table that the static
 * constructor builds once. Table entries are single instances handed to every caller, while the
 * fallbacks create a new CallableExpressionCompiler or InterpretedExpressionCompiler on each call.
 */
using System;
using ikvm.@internal;
using com.weldelia.ee.bytecode;
using com.weldelia.ee.bytecode.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using IKVM.Runtime;


namespace com.weldelia.ee.bytecode.util
{
	public class ExpressionCompilerMap : System.Object
	{
		/// <summary>
		/// Keyed by the string from Expression.getExpressionName, with ExpressionCompiler instances
		/// as values; only the static constructor fills it.
		/// </summary>
		private static java.util.HashMap map;

		/// <summary>
		/// Order of precedence: a function's named compiler or context-item rewrite, then the
		/// special classes, then the name table, then the Callable fallback, and finally
		/// interpretation.
		/// </summary>
		public static ExpressionCompiler getExpressionCompiler(Expression expr, ICompilerService compiler)
		{
			// Only one wrapper level is removed; the base expression is then classified like any
			// other node.
			if (expr is ByteCodeCandidate)
			{
				expr = ((ByteCodeCandidate)expr).getBaseExpression();
			}
			if (expr is SystemFunctionCall)
			{
				SystemFunctionCall systemFunctionCall = (SystemFunctionCall)expr;
				// A non-null compiler name selects a compiler registered by that name with the
				// compiler service; the passed compiler must really be a CompilerService, or the
				// cast throws.
				string compilerName = systemFunctionCall.getTargetFunction().getCompilerName();
				if (compilerName != null)
				{
					return ((CompilerService)compiler).getNamedExpressionCompiler(compilerName);
				}
				// The target function is rewritten by makeContextItemExplicit, and the compiler is
				// chosen for the rewritten expression by recursion.
				if (systemFunctionCall.getTargetFunction() is ContextItemAccessorFunction)
				{
					Expression explicitExpr = ((ContextItemAccessorFunction)systemFunctionCall.getTargetFunction()).makeContextItemExplicit();
					return getExpressionCompiler(explicitExpr, compiler);
				}
			}
			else
			{
				if (expr is CompiledExpression)
				{
					return new CompiledExpressionCompiler();
				}
				if (expr is IterateInstr)
				{
					// An IterateInstr is settled here, before the name lookup: compilable ones get
					// a new IterateInstrCompiler and the rest are interpreted.
					if (((IterateInstr)expr).isCompilable())
					{
						return new IterateInstrCompiler();
					}
					return new InterpretedExpressionCompiler();
				}
			}
			// A system function call with no compiler name and no context-item rewrite also
			// reaches this lookup under its own expression name.
			string expressionName = expr.getExpressionName();
			ExpressionCompiler expressionCompiler = (ExpressionCompiler)map.get(expressionName);
			// A missing key and a key stored with a null value both give null here, so both go on
			// to the fallbacks.
			if (expressionCompiler != null)
			{
				return expressionCompiler;
			}
			if (expr is Callable)
			{
				return new CallableExpressionCompiler();
			}
			return new InterpretedExpressionCompiler();
		}

		public ExpressionCompilerMap()
		{

		}

		/// <summary>
		/// Runs before the class is first used, so the table is complete before any lookup. Some
		/// names share a compiler class but get separate instances, such as some and every, or
		/// union, intersect and except.
		/// </summary>
		static ExpressionCompilerMap()
		{
			map = new java.util.HashMap();
			map.put("mergeAdj", new AdjacentTextNodeMergerCompiler());
			map.put("analyzeString", new AnalyzeStringCompiler());
			map.put("and-expression", new AndExpressionCompiler());
			map.put("xsl:apply-imports", new ApplyImportsCompiler());
			map.put("xsl:apply-templates", new ApplyTemplatesCompiler());
			map.put("arithmetic", new ArithmeticCompiler());
			map.put("attGetter", new AttributeGetterCompiler());
			map.put("convert", new AtomicSequenceConverterCompiler());
			map.put("data", new AtomizerCompiler());
			map.put("axisStep", new AxisExpressionCompiler());
			map.put("sequence", new BlockCompiler());
			map.put("xsl:break", new BreakInstrCompiler());
			map.put("xsl:call-template", new CallTemplateCompiler());
			map.put("CheckCardinality", new CardinalityCheckerCompiler());
			map.put("cast", new CastExpressionCompiler());
			map.put("castable", new CastableExpressionCompiler());
			map.put("choose", new ChooseCompiler());
			map.put("xsl:comment", new CommentCompiler());
			map.put("compareToInt", new CompareToIntegerConstantCompiler());
			map.put("xsl:attribute", new ComputedAttributeCompiler());
			map.put("xsl:element", new ComputedElementCompiler());
			map.put("conditionalSort", new ConditionalSorterCompiler());
			map.put("consume", new SuppliedParameterReferenceCompiler());
			map.put("convertUntyped", new AtomicSequenceConverterCompiler());
			map.put("dot", new ContextItemCompiler());
			map.put("xsl:copy", new CopyCompiler());
			map.put("xsl:document", new DocumentInstrCompiler());
			map.put("docOrder", new DocumentSorterCompiler());
			map.put("emptyTextNodeRemover", new EmptyTextNodeRemoverCompiler());
			map.put("equivalent", new EquivalenceComparisonCompiler());
			map.put("errorExpr", new ErrorExpressionCompiler());
			map.put("FLWOR", new FLWORExpressionCompiler());
			map.put("filter", new FilterExpressionCompiler());
			map.put("first", new FirstItemExpressionCompiler());
			map.put("att", new FixedAttributeCompiler());
			map.put("element", new FixedElementCompiler());
			map.put("forEach", new SlashExpressionCompiler());
			map.put("xsl:for-each-group", new ForEachGroupCompiler());
			map.put("for", new ForExpressionCompiler());
			map.put("namedFunctionRef", new FunctionLiteralCompiler());
			map.put("fnCoercer", new FunctionSequenceCoercerCompiler());
			map.put("GeneralComparison", new GeneralComparisonCompiler());
			map.put("homCheck", new HomogeneityCheckerCompiler());
			map.put("nodeComparison", new IdentityComparisonCompiler());
			map.put("indexedFilter", new IndexedFilterExpressionCompiler());
			map.put("instance", new InstanceOfCompiler());
			map.put("intRangeTest", new IntegerRangeTestCompiler());
			map.put("isLast", new IsLastExpressionCompiler());
			map.put("treatAs", new ItemCheckerCompiler());
			map.put("xsl:iterate", new IterateInstrCompiler());
			map.put("javaCall", new JavaExtensionFunctionCallCompiler());
			map.put("lastOf", new LastItemExpressionCompiler());
			map.put("let", new LetExpressionCompiler());
			map.put("literal", new LiteralCompiler());
			map.put("param", new LocalParamCompiler());
			map.put("params", new LocalParamBlockCompiler());
			map.put("locVarRef", new LocalVariableReferenceCompiler());
			map.put("xsl:namespace", new NamespaceConstructorCompiler());
			map.put("minus", new NegateExpressionCompiler());
			map.put("xsl:next-iteration", new NextIterationCompiler());
			map.put("xsl:next-match", new NextMatchCompiler());
			map.put("or-expression", new OrExpressionCompiler());
			map.put("outerFor", new OuterForExpressionCompiler());
			map.put("partialApply", new PartialApplyCompiler());
			map.put("xsl:processing-instruction", new ProcessingInstructionCompiler());
			map.put("some", new QuantifiedExpressionCompiler());
			map.put("every", new QuantifiedExpressionCompiler());
			map.put("range", new RangeExpressionCompiler());
			map.put("xsl:result-document", new ResultDocumentCompiler());
			map.put("root", new RootExpressionCompiler());
			map.put("simpleStep", new SimpleStepExpressionCompiler());
			map.put("atomizeSingleton", new SingletonAtomizerCompiler());
			map.put("pathExpression", new SlashExpressionCompiler());
			map.put("sort", new SortExpressionCompiler());
			map.put("SquareArrayConstructor", new SquareArrayConstructorCompiler());
			map.put("staticFunctionCall", new StaticFunctionCallCompiler());
			map.put("subscript", new SubscriptExpressionCompiler());
			map.put("supplied", new SuppliedParameterReferenceCompiler());
			map.put("switch", new SwitchExpressionCompiler());
			// Stored with a null value, so a sysFuncCall lookup falls through to the Callable or
			// interpreted fallback.
			map.put("sysFuncCall", null);
			map.put("tailCallLoop", new TailCallLoopCompiler());
			map.put("tail", new TailExpressionCompiler());
			map.put("trace", new TraceExpressionCompiler());
			map.put("useAS", new UseAttributeSetsCompiler());
			map.put("userFunctionCall", new UserFunctionCallCompiler());
			map.put("ValueComparison", new ValueComparisonCompiler());
			map.put("xsl:text", new ValueOfCompiler());
			map.put("xsl:value-of", new ValueOfCompiler());
			map.put("xsl:number", new ValueOfCompiler());
			map.put("varRef", new VariableReferenceCompiler());
			map.put("union", new VennExpressionCompiler());
			map.put("intersect", new VennExpressionCompiler());
			map.put("singleton-intersect", new SingletonIntersectExpressionCompiler());
			map.put("except", new VennExpressionCompiler());
		}
	}
}
