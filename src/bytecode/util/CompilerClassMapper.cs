/*
 * Picks the code generator for each node of an expression tree in the bytecode compiler. It maps
 * the node's exact runtime class to an ExpressionCompiler instance, using a static table that is
 * filled once when the class is first used. Lookup goes through the table first and then through
 * type tests on the node. Any node that is neither a Java extension call nor a callable expression
 * is rejected with CannotCompileException. The table is written only by the static constructor
 * through def, and map only reads it afterwards, so every compiler stored there is one shared
 * instance handed out for every matching node.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using net.sf.saxon.expr;
using com.weldelia.expr;
using com.weldelia.functions.hof;
using com.weldelia.update;
using com.weldelia.xsltextn;
using net.sf.saxon.expr.flwor;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.functions;
using com.weldelia.expr.ee;
using net.sf.saxon.expr.sort;
namespace com.weldelia.bytecode.util
{
    /// <summary>
    /// Holds no instance state: the table and both helpers are static, and the public constructor
    /// does nothing.
    /// </summary>
    public class CompilerClassMapper : java.lang.Object
    {
        
        /// <summary>
        /// Registry keyed by the exact Class object of an Expression, with the compiler for that
        /// class as the value. Only the static constructor fills it, and map only reads it.
        /// </summary>
        [Signature("Ljava/util/HashMap<Ljava/lang/Class<+Lnet/sf/saxon/expr/Expression;>;Lcom/weldelia/bytecode/ExpressionCompiler;>;")]
        public static java.util.HashMap apt;
        /// <summary>
        /// Adds one class-to-compiler pair to the table; the static constructor is its only caller
        /// in this class.
        /// </summary>
        [LineNumberTable(new byte[] {160, 121, 109})]
        [Signature("(Ljava/lang/Class<+Lnet/sf/saxon/expr/Expression;>;Lcom/weldelia/bytecode/ExpressionCompiler;)V")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void def(java.lang.Class expressionClass, ExpressionCompiler compiler)
        {
            // HashMap.put replaces an existing value, so if a class were registered twice, the
            // later compiler would win.
            apt.put(expressionClass, compiler);
        }
        
        /// <summary>
        /// No setup is needed here, since all lookup state lives in the static table.
        /// </summary>
        [LineNumberTable(30)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public CompilerClassMapper()
        {
        }
        
        /// <summary>
        /// Returns the compiler for one expression node, or throws CannotCompileException when no
        /// way to compile it is found.
        /// </summary>
        [LineNumberTable(new byte[] {160, 133, 118, 102, 104, 136, 104, 104, 103, 114, 104, 114, 168, 136, 140})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] {"com.weldelia.bytecode.util.CannotCompileException"})]
        public static ExpressionCompiler map(Expression exp)
        {
            ExpressionCompiler expressionCompiler;
            // The key is exp.getClass(), the exact runtime class, so a subclass of a registered
            // class misses here and is handled by the type tests below, not by its parent's entry.
            if ((expressionCompiler = (ExpressionCompiler) apt.get(exp.getClass())) == null)
            {
              // Java extension calls are tested first, so a subclass of JavaExtensionFunctionCall
              // gets its dedicated compiler even if it would also pass the CallableExpression test
              // below.
              if (!(exp is JavaExtensionFunctionCall))
              {
                // Anything that is neither in the table nor a callable expression has no fallback,
                // so it is reported as uncompilable.
                if (!(exp is CallableExpression))
                {
                  throw new CannotCompileException(exp);
                }
                // Built-in integrated functions are matched by their definition object, not by the
                // call's class, because many different functions can share one call class.
                if (exp is IntegratedFunctionCall)
                {
                  // The definition is reached through the function held by the call. For example,
                  // when it is an ItemAt, the specialised ItemAtCompiler below is chosen instead
                  // of the generic callable path.
                  object definition = ((IntegratedFunctionCall) exp).getFunction().getDefinition();
                  // Unlike table hits, these fallback paths build a new compiler object on every
                  // call rather than sharing one instance.
                  if (definition is ItemAt)
                    return new ItemAtCompiler();
                  if (definition is IsWholeNumber)
                    return new IsWholeNumberCompiler();
                }
                // Generic path for callable expressions, including integrated calls whose
                // definition is neither ItemAt nor IsWholeNumber.
                return new CallableExpressionCompiler();
              }
              else
                return new JavaExtensionFunctionCallCompiler();
            }
            else
              return expressionCompiler;
        }
        
        /// <summary>
        /// Runs before the first use of the class, so the table is fully populated before map can
        /// read it.
        /// </summary>
        [LineNumberTable(new byte[] {159, 174, 207, 143, 111, 111, 111, 111, 111, 111, 111, 143, 111, 111, 111, 111, 111, 111, 111, 111, 111, 111, 111, 111, 111, 143, 143, 111, 111, 143, 111, 111, 111, 143, 111, 111, 111, 111, 111, 143, 111, 143, 143, 111, 111, 111, 111, 111, 111, 111, 111, 111, 143, 143, 111, 143, 111, 111, 111, 111, 111, 111, 111, 175, 111, 111, 111, 111, 111, 111, 143, 143, 143, 111, 207, 111, 111, 143, 111, 111, 111, 111, 143, 111, 143, 111, 111, 111, 111, 111, 111, 111, 111, 111, 111, 111, 111, 111, 143, 111, 111, 143, 111, 143, 111, 111, 111, 111, 111, 111, 175, 111, 111, 111, 111, 111, 111, 111, 143, 143, 111, 207, 111, 111, 111, 111, 111, 111, 143, 111, 111, 111, 111, 111, 111, 111, 111, 175, 111, 111, 111, 111, 111, 111, 111, 175, 143, 143, 111, 175, 111, 111, 111, 111, 111, 111, 111})]
        static CompilerClassMapper()
        {
            // 200 is only the initial capacity of the HashMap; it grows as needed, so adding
            // entries past that is fine.
            apt = new java.util.HashMap(200);
      // Each line registers one exact expression class. A class missing from this list can still
      // be compiled only if map's type tests catch it.
      def(ClassLiteral<AdjacentTextNodeMerger>.Value, new AdjacentTextNodeMergerCompiler());
      def(ClassLiteral<AnalyzeString>.Value, new AnalyzeStringCompiler());
      def(ClassLiteral<AndExpression>.Value, new AndExpressionCompiler());
      def(ClassLiteral<ApplyImports>.Value, new ApplyImportsCompiler());
      def(ClassLiteral<ApplyTemplates>.Value, new ApplyTemplatesCompiler());
      def(ClassLiteral<ArithmeticExpression>.Value, new ArithmeticCompiler());
      // InterpretedExpressionCompiler is registered for many node kinds, such as assignments and
      // update expressions; each registration creates its own instance of it.
      def(ClassLiteral<Assign>.Value, new InterpretedExpressionCompiler());
      def(ClassLiteral<AtomicSequenceConverter>.Value, new AtomicSequenceConverterCompiler());
      def(ClassLiteral<Atomizer>.Value, new AtomizerCompiler());
      def(ClassLiteral<AxisExpression>.Value, new AxisExpressionCompiler());
      def(ClassLiteral<BaseURI>.Value, new BaseURICompiler());
      def(ClassLiteral<Block>.Value, new BlockCompiler());
      def(ClassLiteral<BooleanFn>.Value, new BooleanFnCompiler());
      def(ClassLiteral<BreakInstr>.Value, new BreakInstrCompiler());
      def(ClassLiteral<CallTemplate>.Value, new CallTemplateCompiler());
      def(ClassLiteral<CardinalityChecker>.Value, new CardinalityCheckerCompiler());
      def(ClassLiteral<CastExpression>.Value, new CastExpressionCompiler());
      def(ClassLiteral<CastableExpression>.Value, new CastableExpressionCompiler());
      def(ClassLiteral<CastableToList>.Value, new CastableToListCompiler());
      def(ClassLiteral<CastableToUnion>.Value, new CastableToUnionCompiler());
      def(ClassLiteral<CastToList>.Value, new CastToListCompiler());
      def(ClassLiteral<CastToUnion>.Value, new CastToUnionCompiler());
      def(ClassLiteral<Choose>.Value, new ChooseCompiler());
      def(ClassLiteral<CodepointsToString>.Value, new CodepointsToStringCompiler());
      def(ClassLiteral<Comment>.Value, new CommentCompiler());
      def(ClassLiteral<ComputedAttribute>.Value, new ComputedAttributeCompiler());
      def(ClassLiteral<ComputedElement>.Value, new ComputedElementCompiler());
      def(ClassLiteral<CompareToIntegerConstant>.Value, new CompareToIntegerConstantCompiler());
      def(ClassLiteral<Concat>.Value, new ConcatCompiler());
      def(ClassLiteral<ConditionalSorter>.Value, new ConditionalSorterCompiler());
      def(ClassLiteral<Contains>.Value, new ContainsCompiler());
      // Written with its namespace so the Component type is taken from net.sf.saxon.functions and
      // not from another imported namespace.
      def(ClassLiteral<net.sf.saxon.functions.Component>.Value, new ComponentCompiler());
      def(ClassLiteral<ContextItemExpression>.Value, new ContextItemCompiler());
      def(ClassLiteral<Copy>.Value, new CopyCompiler());
      def(ClassLiteral<CopyModifyExpression>.Value, new InterpretedExpressionCompiler());
      def(ClassLiteral<CopyOf>.Value, new CopyOfCompiler());
      def(ClassLiteral<Count>.Value, new CountCompiler());
      // The current-item expression reuses the context-item compiler class, but as a separate
      // instance from the ContextItemExpression entry.
      def(ClassLiteral<CurrentItemExpression>.Value, new ContextItemCompiler());
      def(ClassLiteral<DateTimeConstructor>.Value, new DateTimeConstructorCompiler());
      def(ClassLiteral<DeleteExpression>.Value, new InterpretedExpressionCompiler());
      def(ClassLiteral<Doc>.Value, new DocCompiler());
      def(ClassLiteral<DocAvailable>.Value, new DocAvailableCompiler());
      def(ClassLiteral<net.sf.saxon.expr.instruct.Doctype>.Value, new InterpretedExpressionCompiler());
      def(ClassLiteral<DocumentInstr>.Value, new DocumentInstrCompiler());
      def(ClassLiteral<DocumentSorter>.Value, new DocumentSorterCompiler());
      // Because lookup uses exact classes, EagerLetExpression needs its own entry even though it
      // maps to the same compiler class as LetExpression.
      def(ClassLiteral<EagerLetExpression>.Value, new LetExpressionCompiler());
      def(ClassLiteral<Empty>.Value, new EmptyCompiler());
      def(ClassLiteral<EmptyTextNodeRemover>.Value, new EmptyTextNodeRemoverCompiler());
      // EndsWith is handled by StartsWithCompiler, so that compiler class serves both the EndsWith
      // and StartsWith entries.
      def(ClassLiteral<EndsWith>.Value, new StartsWithCompiler());
      def(ClassLiteral<EquivalenceComparison>.Value, new EquivalenceComparisonCompiler());
      def(ClassLiteral<ErrorExpression>.Value, new ErrorExpressionCompiler());
      def(ClassLiteral<EvaluateInstr>.Value, new InterpretedExpressionCompiler());
      def(ClassLiteral<Exists>.Value, new ExistsCompiler());
      def(ClassLiteral<FilterExpression>.Value, new FilterExpressionCompiler());
      def(ClassLiteral<FirstItemExpression>.Value, new FirstItemExpressionCompiler());
      def(ClassLiteral<FixedAttribute>.Value, new FixedAttributeCompiler());
      def(ClassLiteral<FixedElement>.Value, new FixedElementCompiler());
      def(ClassLiteral<FLWORExpression>.Value, new FLWORExpressionCompiler());
      def(ClassLiteral<ForceCase>.Value, new ForceCaseCompiler());
      // ForEach nodes are compiled by the same compiler class used for SlashExpression.
      def(ClassLiteral<ForEach>.Value, new SlashExpressionCompiler());
      def(ClassLiteral<ForEachGroup>.Value, new ForEachGroupCompiler());
      def(ClassLiteral<ForExpression>.Value, new ForExpressionCompiler());
      def(ClassLiteral<Fork>.Value, new InterpretedExpressionCompiler());
      def(ClassLiteral<FunctionItemExpression>.Value, new FunctionItemExpressionCompiler());
      def(ClassLiteral<FunctionSequenceCoercer>.Value, new FunctionSequenceCoercerCompiler());
      def(ClassLiteral<GenerateId>.Value, new GenerateIdCompiler());
      def(ClassLiteral<GeneralComparison>.Value, new GeneralComparisonCompiler());
      // GeneralComparison20 gets its own entry pointing at GeneralComparisonCompiler, since the
      // exact-class key would not match it through GeneralComparison.
      def(ClassLiteral<GeneralComparison20>.Value, new GeneralComparisonCompiler());
      def(ClassLiteral<HomogeneityChecker>.Value, new HomogeneityCheckerCompiler());
      def(ClassLiteral<IdentityComparison>.Value, new IdentityComparisonCompiler());
      def(ClassLiteral<IndexedFilterExpression>.Value, new IndexedFilterExpressionCompiler());
      def(ClassLiteral<IndexedLookupExpression>.Value, new IndexedLookupExpressionCompiler());
      def(ClassLiteral<InsertExpression>.Value, new InterpretedExpressionCompiler());
      def(ClassLiteral<InstanceOfExpression>.Value, new InstanceOfCompiler());
      def(ClassLiteral<IntegerRangeTest>.Value, new IntegerRangeTestCompiler());
      def(ClassLiteral<IsLastExpression>.Value, new IsLastExpressionCompiler());
      def(ClassLiteral<ItemChecker>.Value, new ItemCheckerCompiler());
      def(ClassLiteral<IterateInstr>.Value, new IterateInstrCompiler());
      // This entry catches JavaExtensionFunctionCall itself with a shared instance, while map's
      // instanceof branch covers its subclasses with a new instance each time.
      def(ClassLiteral<JavaExtensionFunctionCall>.Value, new JavaExtensionFunctionCallCompiler());
      def(ClassLiteral<net.sf.saxon.functions.KeyFn>.Value, new KeyFnCompiler());
      def(ClassLiteral<Last>.Value, new LastCompiler());
      def(ClassLiteral<LastItemExpression>.Value, new LastItemExpressionCompiler());
      def(ClassLiteral<LetExpression>.Value, new LetExpressionCompiler());
      // Literal and StringLiteral both map to LiteralCompiler; each needs its own key because
      // lookup never walks up the class hierarchy.
      def(ClassLiteral<Literal>.Value, new LiteralCompiler());
      def(ClassLiteral<net.sf.saxon.functions.LocalNameFn>.Value, new LocalNameFnCompiler());
      def(ClassLiteral<LocalParamSetter>.Value, new LocalParamCompiler());
      def(ClassLiteral<LocalParamBlock>.Value, new LocalParamBlockCompiler());
      def(ClassLiteral<LocalVariableReference>.Value, new LocalVariableReferenceCompiler());
      def(ClassLiteral<Matches>.Value, new MatchesCompiler());
      def(ClassLiteral<MergeInstr>.Value, new InterpretedExpressionCompiler());
      def(ClassLiteral<Message>.Value, new InterpretedExpressionCompiler());
      def(ClassLiteral<net.sf.saxon.functions.Minimax>.Value, new MinimaxCompiler());
      def(ClassLiteral<MultithreadedForEach>.Value, new InterpretedExpressionCompiler());
      def(ClassLiteral<NameFn>.Value, new NameFnCompiler());
      def(ClassLiteral<NamespaceUriFn>.Value, new NamespaceUriFnCompiler());
      def(ClassLiteral<NamespaceConstructor>.Value, new NamespaceConstructorCompiler());
      def(ClassLiteral<NegateExpression>.Value, new NegateExpressionCompiler());
      def(ClassLiteral<NextMatch>.Value, new NextMatchCompiler());
      def(ClassLiteral<NextIteration>.Value, new NextIterationCompiler());
      def(ClassLiteral<NodeNameFn>.Value, new NodeNameFnCompiler());
      def(ClassLiteral<NormalizeSpace>.Value, new NormalizeSpaceCompiler());
      def(ClassLiteral<NotFn>.Value, new NotFnCompiler());
      def(ClassLiteral<net.sf.saxon.functions.NumberFn>.Value, new NumberFnCompiler());
      def(ClassLiteral<NumberInstruction>.Value, new InterpretedExpressionCompiler());
      def(ClassLiteral<OrExpression>.Value, new OrExpressionCompiler());
      def(ClassLiteral<OuterForExpression>.Value, new OuterForExpressionCompiler());
      def(ClassLiteral<ParentNodeExpression>.Value, new ParentNodeExpressionCompiler());
      def(ClassLiteral<PartialApply>.Value, new PartialApplyCompiler());
      def(ClassLiteral<Position>.Value, new PositionCompiler());
      def(ClassLiteral<ProcessingInstruction>.Value, new ProcessingInstructionCompiler());
      def(ClassLiteral<ProcessRegexMatchInstruction>.Value, new ProcessRegexMatchInstructionCompiler());
      def(ClassLiteral<Put>.Value, new InterpretedExpressionCompiler());
      def(ClassLiteral<QNameFn>.Value, new QNameFnCompiler());
      def(ClassLiteral<QuantifiedExpression>.Value, new QuantifiedExpressionCompiler());
      def(ClassLiteral<RangeExpression>.Value, new RangeExpressionCompiler());
      def(ClassLiteral<net.sf.saxon.functions.RegexGroup>.Value, new RegexGroupCompiler());
      def(ClassLiteral<RenameExpression>.Value, new InterpretedExpressionCompiler());
      def(ClassLiteral<ReplaceNodeExpression>.Value, new InterpretedExpressionCompiler());
      def(ClassLiteral<ReplaceValueExpression>.Value, new InterpretedExpressionCompiler());
      def(ClassLiteral<ResultDocument>.Value, new ResultDocumentCompiler());
      // Root and RootExpression are different node kinds and get different compilers,
      // RootFunctionCompiler and RootExpressionCompiler.
      def(ClassLiteral<Root>.Value, new RootFunctionCompiler());
      def(ClassLiteral<RootExpression>.Value, new RootExpressionCompiler());
      def(ClassLiteral<net.sf.saxon.functions.Rounding>.Value, new RoundingCompiler());
      def(ClassLiteral<SlashExpression>.Value, new SlashExpressionCompiler());
      def(ClassLiteral<SimpleStepExpression>.Value, new SimpleStepExpressionCompiler());
      def(ClassLiteral<SingletonAtomizer>.Value, new SingletonAtomizerCompiler());
      def(ClassLiteral<SingletonIntersectExpression>.Value, new SingletonIntersectExpressionCompiler());
      def(ClassLiteral<SortExpression>.Value, new SortExpressionCompiler());
      def(ClassLiteral<StartsWith>.Value, new StartsWithCompiler());
      // The streaming classes are written with their full namespace and are routed to the
      // interpreted-expression compiler like the other entries that use it.
      def(ClassLiteral<com.weldelia.stream.StreamingApplyTemplates>.Value, new InterpretedExpressionCompiler());
      def(ClassLiteral<com.weldelia.stream.StreamingCopy>.Value, new InterpretedExpressionCompiler());
      def(ClassLiteral<StringFn>.Value, new StringFnCompiler());
      def(ClassLiteral<StringJoin>.Value, new StringJoinCompiler());
      def(ClassLiteral<StringLength>.Value, new StringLengthCompiler());
      // StringLiteral shares LiteralCompiler with the Literal entry above.
      def(ClassLiteral<StringLiteral>.Value, new LiteralCompiler());
      def(ClassLiteral<Substring>.Value, new SubstringCompiler());
      def(ClassLiteral<SubstringAfter>.Value, new SubstringAfterCompiler());
      def(ClassLiteral<SubstringBefore>.Value, new SubstringBeforeCompiler());
      def(ClassLiteral<SuppliedParameterReference>.Value, new SuppliedParameterReferenceCompiler());
      def(ClassLiteral<net.sf.saxon.functions.Sum>.Value, new SumCompiler());
      def(ClassLiteral<SwitchExpression>.Value, new SwitchExpressionCompiler());
      def(ClassLiteral<TailCallLoop>.Value, new TailCallLoopCompiler());
      def(ClassLiteral<TailExpression>.Value, new TailExpressionCompiler());
      def(ClassLiteral<TraceExpression>.Value, new TraceExpressionCompiler());
      def(ClassLiteral<Translate>.Value, new TranslateCompiler());
      // TryCatch nodes map to TryCatchExpressionCompiler; the compiler name does not have to match
      // the expression class name.
      def(ClassLiteral<TryCatch>.Value, new TryCatchExpressionCompiler());
      def(ClassLiteral<TupleExpression>.Value, new TupleExpressionCompiler());
      def(ClassLiteral<UseAttributeSets>.Value, new UseAttributeSetsCompiler());
      def(ClassLiteral<UserFunctionCall>.Value, new UserFunctionCallCompiler());
      def(ClassLiteral<ValueComparison>.Value, new ValueComparisonCompiler());
      def(ClassLiteral<ValueOf>.Value, new ValueOfCompiler());
      def(ClassLiteral<VariableReference>.Value, new VariableReferenceCompiler());
      def(ClassLiteral<VennExpression>.Value, new VennExpressionCompiler());
      // Last registration; once the constructor returns, nothing in this class writes to the table
      // again.
      def(ClassLiteral<While>.Value, new InterpretedExpressionCompiler());
        }
    }
}
