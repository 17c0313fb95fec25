/*
 * Extends the base optimizer with rewrites. Long equality-based choose expressions become switch
 * expressions, and predicates on paths rooted at a document become calls on generated internal
 * keys. Copies and apply-templates whose select starts at doc() or document() become streaming
 * forms. Small user functions are inlined, promoted subexpressions become generated global
 * variables, and for-each and apply-templates become multithreaded when the configuration allows
 * it. Key conversion runs through tryIndexedFilter, tryToConvertFilterExpressionToKey and
 * convertFilterExpressionToKey, which registers a KeyDefinition with the executable's KeyManager
 * and returns a key call. Methods signal "no rewrite" in different ways: some return their input
 * unchanged and others return null, so each caller must follow the convention of the method it
 * calls.
 */
using System;
using System.Runtime.Serialization;

namespace com.weldelia.ee.optim
{
	using CompilerService = com.weldelia.ee.bytecode.util.CompilerService;
	using CompiledExpression = com.weldelia.ee.bytecode.CompiledExpression;
	using UserUnionType = com.weldelia.ee.schema.UserUnionType;
	using SpecificFunctionType = net.sf.saxon.type.SpecificFunctionType;
	using CallableFunctionItem = net.sf.saxon.functions.CallableFunction;
	using StreamingApplyTemplates = com.weldelia.ee.stream.StreamingApplyTemplates;
	using StreamingCopy = com.weldelia.ee.stream.StreamingCopy;
	using StreamingPatternMaker = com.weldelia.ee.stream.StreamingPatternMaker;
	using Streamability = com.weldelia.ee.stream.Streamability;
	using TemplateInversion = com.weldelia.ee.stream.TemplateInversion;
	using PathFinder = com.weldelia.expr.PathFinder;
	using MultithreadedForEach = com.weldelia.expr.ee.MultithreadedForEach;

	using Configuration = net.sf.saxon.Configuration;
	using Optimizer = net.sf.saxon.expr.parser.Optimizer;
	using ICompilerService = net.sf.saxon.expr.parser.ICompilerService;
	using ExpressionTool = net.sf.saxon.expr.parser.ExpressionTool;
	using ExpressionVisitor = net.sf.saxon.expr.parser.ExpressionVisitor;
	using PromotionOffer = net.sf.saxon.expr.parser.PromotionOffer;
	using ContextItemStaticInfo = net.sf.saxon.expr.parser.ContextItemStaticInfo;
	using AndExpression = net.sf.saxon.expr.AndExpression;
	using AtomicSequenceConverter = net.sf.saxon.expr.AtomicSequenceConverter;
	using Atomizer = net.sf.saxon.expr.Atomizer;
	using AxisExpression = net.sf.saxon.expr.AxisExpression;
	using BinaryExpression = net.sf.saxon.expr.BinaryExpression;
	using Binding = net.sf.saxon.expr.Binding;
	using BooleanExpression = net.sf.saxon.expr.BooleanExpression;
	using CastableToList = net.sf.saxon.expr.CastableToList;
	using CastableToUnion = net.sf.saxon.expr.CastableToUnion;
	using CastToUnion = net.sf.saxon.expr.CastToUnion;
	using ComparisonExpression = net.sf.saxon.expr.ComparisonExpression;
	using Expression = net.sf.saxon.expr.Expression;
	using FilterExpression = net.sf.saxon.expr.FilterExpression;
	using ForExpression = net.sf.saxon.expr.ForExpression;
	using FunctionCall = net.sf.saxon.expr.FunctionCall;
	using GeneralComparison = net.sf.saxon.expr.GeneralComparison;
	using ItemChecker = net.sf.saxon.expr.ItemChecker;
	using LetExpression = net.sf.saxon.expr.LetExpression;
	using Literal = net.sf.saxon.expr.Literal;
	using LocalVariableReference = net.sf.saxon.expr.LocalVariableReference;
	using OrExpression = net.sf.saxon.expr.OrExpression;
	using QuantifiedExpression = net.sf.saxon.expr.QuantifiedExpression;
	using RootExpression = net.sf.saxon.expr.RootExpression;
	using SlashExpression = net.sf.saxon.expr.SlashExpression;
	using StaticContext = net.sf.saxon.expr.StaticContext;
	using TailExpression = net.sf.saxon.expr.TailExpression;
	using UserFunctionCall = net.sf.saxon.expr.UserFunctionCall;
	using ValueComparison = net.sf.saxon.expr.ValueComparison;
	using VariableReference = net.sf.saxon.expr.VariableReference;
	using VennExpression = net.sf.saxon.expr.VennExpression;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using ApplyImports = net.sf.saxon.expr.instruct.ApplyImports;
	using ApplyTemplates = net.sf.saxon.expr.instruct.ApplyTemplates;
	using Block = net.sf.saxon.expr.instruct.Block;
	using CallTemplate = net.sf.saxon.expr.instruct.CallTemplate;
	using Choose = net.sf.saxon.expr.instruct.Choose;
	using CopyOf = net.sf.saxon.expr.instruct.CopyOf;
	using Executable = net.sf.saxon.expr.instruct.Executable;
	using ForEach = net.sf.saxon.expr.instruct.ForEach;
	using GlobalParam = net.sf.saxon.expr.instruct.GlobalParam;
	using GlobalVariable = net.sf.saxon.expr.instruct.GlobalVariable;
	using NextMatch = net.sf.saxon.expr.instruct.NextMatch;
	using ResultDocument = net.sf.saxon.expr.instruct.ResultDocument;
	using SlotManager = net.sf.saxon.expr.instruct.SlotManager;
	using Template = net.sf.saxon.expr.instruct.Template;
	using TraceExpression = net.sf.saxon.expr.instruct.TraceExpression;
	using UserFunction = net.sf.saxon.expr.instruct.UserFunction;
	using UserFunctionParameter = net.sf.saxon.expr.instruct.UserFunctionParameter;
	using ConditionalSorter = net.sf.saxon.expr.sort.ConditionalSorter;
	using DocumentSorter = net.sf.saxon.expr.sort.DocumentSorter;
	using CurrentGroup = net.sf.saxon.functions.CurrentGroup;
	using Doc = net.sf.saxon.functions.Doc;
	using DocumentFn = net.sf.saxon.functions.DocumentFn;
	using KeyFn = net.sf.saxon.functions.KeyFn;
	using RegexGroup = net.sf.saxon.functions.RegexGroup;
	using SystemFunctionCall = net.sf.saxon.expr.SystemFunctionCall;
	using NamespaceConstant = net.sf.saxon.@lib.NamespaceConstant;
	using StringCollator = net.sf.saxon.@lib.StringCollator;
	using FunctionItem = net.sf.saxon.om.Function;
	using NamespaceResolver = net.sf.saxon.om.NamespaceResolver;
	using Sequence = net.sf.saxon.om.Sequence;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using StructuredQName = net.sf.saxon.om.StructuredQName;
	using ItemTypePattern = net.sf.saxon.pattern.ItemTypePattern;
	using NodeKindTest = net.sf.saxon.pattern.NodeKindTest;
	using NodeTest = net.sf.saxon.pattern.NodeTest;
	using Pattern = net.sf.saxon.pattern.Pattern;
	using XSLTemplate = net.sf.saxon.style.XSLTemplate;
	using KeyDefinition = net.sf.saxon.trans.KeyDefinition;
	using KeyDefinitionSet = net.sf.saxon.trans.KeyDefinitionSet;
	using KeyManager = net.sf.saxon.trans.KeyManager;
	using NoDynamicContextException = net.sf.saxon.trans.NoDynamicContextException;
	using RuleTarget = net.sf.saxon.trans.RuleTarget;
	using XPathException = net.sf.saxon.trans.XPathException;
	using AtomicType = net.sf.saxon.type.AtomicType;
	using BuiltInAtomicType = net.sf.saxon.type.BuiltInAtomicType;
	using ItemType = net.sf.saxon.type.ItemType;
	using ListType = net.sf.saxon.type.ListType;
	using PlainType = net.sf.saxon.type.PlainType;
	using SchemaType = net.sf.saxon.type.SchemaType;
	using TypeHierarchy = net.sf.saxon.type.TypeHierarchy;
	using UnionType = net.sf.saxon.type.UnionType;
	using AtomicValue = net.sf.saxon.value.AtomicValue;
	using BooleanValue = net.sf.saxon.value.BooleanValue;
	using Cardinality = net.sf.saxon.value.Cardinality;
	using SequenceType = net.sf.saxon.value.SequenceType;
	
	[Serializable]
	public class OptimizerEE:Optimizer
	{
		/// <summary>
		/// Set once by the static constructor from the desired assertion status of the class. When
		/// it is false, makeConditionalDocumentSorter checks that the exists() call it built is not
		/// null.
		/// </summary>
		internal static bool AssertionsDisabled;

		/// <summary>
		/// Collects the cases of one choose while trySwitch checks its branches; values and actions
		/// hold each comparable literal and the action of the branch that tests it.
		/// </summary>
		public sealed class SwitchCaseInfo : SwitchExpression.SwitchCaseInfo
		{
			/// <summary>
			/// Null after construction. trySwitch sets it from the configuration before any call to
			/// processSwitchCondition, which reads it to get the item type of each literal.
			/// </summary>
			public TypeHierarchy th;

			internal SwitchCaseInfo()
			{
				th = null;
			}
		}

		/// <summary> Constructor</summary>
		/// <param name="config">the Saxon configuration
		/// </param>
		public OptimizerEE(Configuration config):base(config)
		{
		}

		/// <summary>
		/// Deserialization constructor; it hands the serialized state to the base optimizer.
		/// </summary>
		protected OptimizerEE(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		static OptimizerEE()
		{
			// Runs once when the type is initialized, so every instance shares the same flag.
			AssertionsDisabled = !(ikvm.@internal.ClassLiteral<OptimizerEE>.Value.desiredAssertionStatus());
		}
		
		/// <summary>
		/// Accepts a condition only if it is an eq value comparison of a common left operand
		/// against an atomic literal, or an or-expression of such comparisons. Each accepted
		/// literal is recorded with the branch action. Returning false makes trySwitch abandon the
		/// whole rewrite. Example: $x eq 'a' or $x eq 'b' adds two values, both mapped to the same
		/// action.
		/// </summary>
		public virtual bool processSwitchCondition(Expression condition, Expression action, SwitchCaseInfo switchCaseInfo)
		{
			if (condition is OrExpression)
			{
				// Both sides of an or must qualify. Values from the left side stay recorded if the
				// right side fails, but trySwitch then discards the whole SwitchCaseInfo, so the
				// partial entries never reach a switch.
				bool result = this.processSwitchCondition(((OrExpression) condition).getArguments()[0], action, switchCaseInfo);
				return (result && this.processSwitchCondition(((OrExpression) condition).getArguments()[1], action, switchCaseInfo));
			}
			else if (!(condition is ComparisonExpression))
			{
				return false;
			}
			else if (condition is GeneralComparison)
			{
				// General comparisons such as = are refused; only value comparisons can become
				// switch cases.
				return false;
			}
			else if (((ComparisonExpression) condition).getSingletonOperator() != net.sf.saxon.expr.parser.Token.FEQ)
			{
				// Value comparisons other than equality, such as lt or ne, cannot be looked up by
				// key and end the rewrite.
				return false;
			}
			// Operand 0 is taken as the tested expression and operand 1 must be the literal, so a
			// comparison written with the literal on the left is refused.
			Expression[] comps = ((ComparisonExpression) condition).getOperands();
			Expression lhs = comps[0];
			Expression rhs = comps[1];
			
			if (!Literal.isAtomic(rhs))
			{
				return false;
			}
			
			// The first accepted case fixes the common left operand and the primitive type of its
			// literal. Every later case is checked against both.
			if (switchCaseInfo.commonlhs == null)
			{
				switchCaseInfo.commonlhs = lhs;
				switchCaseInfo.commontype = (BuiltInAtomicType) rhs.getItemType(switchCaseInfo.th).getPrimitiveItemType();
				// A primitive type that does not report itself as ordered ends the rewrite at the
				// first case.
				if (!switchCaseInfo.commontype.isOrdered(false))
				{
					return false;
				}
			}
			else if (!switchCaseInfo.commonlhs.Equals(lhs))
			{
				// Every case must test an operand equal, by Equals, to the first one. A branch
				// that tests a different variable stops the switch.
				return false;
			}
			else if (!switchCaseInfo.commontype.Equals(rhs.getItemType(switchCaseInfo.th).getPrimitiveItemType()))
			{
				// Literals of different primitive types are refused. A string case followed by an
				// integer case, for example, returns false here.
				return false;
			}
			// The keys are made by makeIndex once all cases are known.
			switchCaseInfo.values.add((AtomicValue) ((Literal) rhs).getValue());
			// The action is appended at the same index as its value, so the two lists stay
			// parallel for makeIndex.
			switchCaseInfo.actions.add(action);
			return true;
		}
				
		/*@Override*/
		public override FunctionItem makeCastToUnion(UnionType type, NamespaceResolver resolver)
		{
			// The result is a one-argument function item typed as taking an optional atomic value
			// and returning the cast's result type. The UnionCastCallable below does the actual
			// conversion.
			UnionCastCallable converter = new UnionCastCallable(this, type, resolver);
			SequenceType resultType = type.getResultTypeOfCast();
			return new CallableFunctionItem(1, converter, new SpecificFunctionType(new SequenceType[] { SequenceType.OPTIONAL_ATOMIC }, resultType));
		}

		/// <summary>
		/// The body of the function item made by makeCastToUnion: casts its optional atomic argument
		/// to the union type.
		/// </summary>
		private sealed class UnionCastCallable : java.lang.Object, net.sf.saxon.expr.Callable
		{
			private readonly UnionType type;
			private readonly NamespaceResolver resolver;

			internal UnionCastCallable(OptimizerEE outer, UnionType type, NamespaceResolver resolver)
			{
				this.type = type;
				this.resolver = resolver;
			}

			public Sequence call(XPathContext context, Sequence[] arguments)
			{
				// Only the first item of the argument is read. An empty argument gives an empty
				// result instead of a cast error.
				AtomicValue value = (AtomicValue) arguments[0].head();
				if (value == null)
				{
					return net.sf.saxon.value.EmptySequence.getInstance();
				}
				// The conversion rules come from the dynamic context's configuration at call time,
				// not from the optimizer.
				return CastToUnion.cast(value, type, resolver, context.getConfiguration().getConversionRules());
			}
		}

		/*@Override*/
		public override BinaryExpression optimizeGeneralComparison(GeneralComparison gc, bool backwardsCompatible)
		{
			// A comparison that is already the extended form is returned as it is, so repeated
			// optimization passes do not wrap it again.
			if (gc is GeneralComparisonEE)
			{
				return gc;
			}
			// Only the = operator is rewritten; other general comparisons keep their base
			// implementation.
			if (gc.getOperator() == net.sf.saxon.expr.parser.Token.EQUALS)
			{
				Expression[] operands = gc.getOperands();
				Expression op0 = operands[0];
				Expression op1 = operands[1];
				bool e0many = Cardinality.expectsMany(op0);
				bool e1many = Cardinality.expectsMany(op1);
				// The extended form is used only when at least one side may yield several items. A
				// comparison of two singletons is returned unchanged.
				if (e0many || e1many)
				{
					GeneralComparisonEE result = new GeneralComparisonEE(op0, gc.getOperator(), op1);
					// The comparer, cardinality and runtime-check flag are copied so that the
					// replacement evaluates exactly as the original comparison did.
					result.setAtomicComparer(gc.getAtomicComparer());
					result.setComparisonCardinality(gc.getComparisonCardinality());
					result.setNeedsRuntimeCheck(gc.needsRuntimeCheck());
					return result;
				}
			}
			return gc;
		}

		/*@Override*/
		public override Expression optimizeCopy(Expression select)
		{
			// The base optimizer gets the first chance; a non-null result from it is used as it
			// is.
			Expression result = base.optimizeCopy(select);
			if (result != null)
			{
				return result;
			}
			// The streaming-copy attempt is gated on the ALLOW_MULTITHREADING feature; when it is
			// off, null means no rewrite.
			if (!config.getBooleanProperty(net.sf.saxon.lib.Feature.ALLOW_MULTITHREADING))
			{
				return null;
			}
			Expression r2 = optimizeStreamingCopy(select);
			if (r2 != null)
			{
				// The source location is copied so that errors raised by the streaming copy point
				// at the original select expression.
				ExpressionTool.copyLocationInfo(select, r2);
				trace("Using streaming copy");
			}
			return r2;
		}
		
		public virtual Expression optimizeStreamingCopy(Expression select)
		{
			// Only a slash path can be streamed. A DocumentSorter gets its own message because the
			// path under it could not be shown to be in document order.
			if (!(select is SlashExpression))
			{
				if (select is DocumentSorter)
				{
					trace("Cannot use streaming copy: expression is not provably in document order");
				}
				else
				{
					trace("Cannot use streaming copy: not a path expression");
				}
				return null;
			}
			TypeHierarchy th = getConfiguration().getTypeHierarchy();
			SlashExpression path = (SlashExpression) select;
			Expression step1 = path.getFirstStep();
			// The first step must be a call on doc() or document(); that call becomes the source
			// the StreamingCopy reads.
			if (!(step1 is Doc) && !(step1 is DocumentFn))
			{
				trace("Cannot use streaming copy: path must start with call on doc() or document()");
				return null;
			}
			Expression doc = step1;
			Expression onward = path.getRemainingSteps();
			// Starts as true, and each predicate peeled off below is ANDed onto it. With two
			// predicates it becomes ((true and first-peeled) and second-peeled).
			Expression conditions = Literal.makeLiteral(BooleanValue.TRUE);
			if (onward is SlashExpression)
			{
				// Rewrites a union inside the steps into a union of whole paths, for example
				// b/(c|d) into b/c | b/d, so that each branch can be type-checked separately.
				onward = promoteUnion((SlashExpression) onward);
			}
			
			// check that every step in the onward path is an element or attribute node
			if (onward is VennExpression)
			{
				// All components of the union are collected so that each one can be checked for
				// returning element or attribute nodes.
				java.util.HashSet components = new java.util.HashSet();
				((VennExpression) onward).gatherComponents(1, components);
				java.util.Iterator iter = components.iterator();
				while (iter.hasNext())
				{
					Expression component = (Expression) iter.next();
					ItemType type = component.getItemType(th);
					if (!th.isSubType(type, NodeKindTest.ELEMENT) && !th.isSubType(type, NodeKindTest.ATTRIBUTE))
					{
						trace("Cannot use streaming copy: each component of union must return elements or attributes");
						return null;
					}
				}
			}
			else
			{
				// Without a union, the item type of the whole select must be elements only or
				// attributes only.
				ItemType type = select.getItemType(th);
				if (!th.isSubType(type, NodeKindTest.ELEMENT) && !th.isSubType(type, NodeKindTest.ATTRIBUTE))
				{
					trace("Cannot use streaming copy: must be either all-elements or all-attributes");
					return null;
				}
			}
			FilterExpression filter;
			// Repeatedly takes the outermost predicate off the path. A direct FilterExpression is
			// used as it is, and a slash path is tried through convertToFilterExpression, which
			// hoists a trailing non-positional predicate. The loop ends when neither form yields a
			// filter.
			while (true)
			{
				filter = null;
				if (onward is FilterExpression)
				{
					filter = (FilterExpression) onward;
				}
				else if (onward is SlashExpression)
				{
					filter = convertToFilterExpression((SlashExpression) onward, getConfiguration().getTypeHierarchy());
				}
				if (filter == null)
					break;
				Expression f = filter.getFilter();
				// check the filter predicate looks at this subtree only
				if (!f.isSubtreeExpression())
				{
					trace("Cannot use streaming copy: filter looks outside subtree");
					return null;
				}
				conditions = new AndExpression(conditions, f);
				// The filtered base expression becomes the path examined in the next round.
				onward = filter.getControllingExpression();
			}
			java.util.List reasonsForFailure = new java.util.ArrayList();
			
			// we've eliminated all the predicates, now see if we can use pattern matching for the rest
			Pattern matchingPattern = StreamingPatternMaker.makeStreamingPattern(onward, config, reasonsForFailure);
			// A null pattern means the remaining steps could not become a pattern. The reason list
			// supplies the trace text.
			if (matchingPattern == null)
			{
				string s = "(unspecified reason)";
				if (!reasonsForFailure.isEmpty())
				{
					// Only the first recorded reason is traced, even when several were collected.
					s = (string) reasonsForFailure.get(0);
				}
				trace("Cannot use streaming copy: " + s);
				return null;
			}
			
			// The result copies from the document every node that matches the pattern and
			// satisfies the accumulated conditions.
			return new StreamingCopy(doc, matchingPattern, conditions);
		}

		/// <summary>
		/// Works from the innermost step outward: the remaining steps are rewritten first, then
		/// split into union operands, and the first step is prefixed to each operand. With fewer
		/// than two operands the path is returned unchanged.
		/// </summary>
		private static Expression promoteUnion(SlashExpression path)
		{
			Expression step1 = path.getFirstStep();
			Expression onward = path.getRemainingSteps();
			if (onward is SlashExpression)
			{
				onward = promoteUnion((SlashExpression) onward);
			}
			java.util.List ops = new java.util.ArrayList(3);
			gatherUnionOperands(onward, ops);
			// No union was found among the remaining steps, so the original path is kept.
			if (ops.size() < 2)
			{
				return path;
			}
			Expression e = ExpressionTool.makePathExpression(step1, (Expression) ops.get(0), false);
			for (int i = 1; i < ops.size(); i++)
			{
				// Every branch after the first gets a copy of the first step, so that no two
				// branches share one expression node.
				e = new VennExpression(e, 1, ExpressionTool.makePathExpression(step1.copy(), (Expression) ops.get(i), false));
			}
			return e;
		}
		
		// flatten unions
		private static void gatherUnionOperands(Expression exp, java.util.List list)
		{
			// Nested unions are flattened left to right into one list. Any other expression,
			// including intersect and except, is added as a single operand.
			if (exp is VennExpression && ((VennExpression) exp).getOperator() == net.sf.saxon.expr.parser.Token.UNION)
			{
				Expression[] ops = ((VennExpression) exp).getOperands();
				gatherUnionOperands(ops[0], list);
				gatherUnionOperands(ops[1], list);
			}
			else
			{
				list.add(exp);
			}
		}
		
		/*@Override*/
		public override FilterExpression convertToFilterExpression(SlashExpression pathExp, TypeHierarchy th)
		{
			// Collects the leading steps of a path until the last one. If the last step is a
			// filter with a non-positional predicate, the steps are rebuilt around its base and
			// the predicate is applied to the whole path, so a/b/c[p] becomes (a/b/c)[p]. Returns
			// null when the last step is not such a filter.
			Expression first = pathExp.getFirstStep();
			Expression second = pathExp.getRemainingSteps();
			java.util.List list = new java.util.ArrayList(3);
			list.add(first);
			while (second is SlashExpression)
			{
				first = ((SlashExpression) second).getFirstStep();
				list.add(first);
				second = ((SlashExpression) second).getRemainingSteps();
			}
			// Positional predicates such as [1] stay in place, because moving them would count
			// positions across the whole path instead of within each step.
			if (second is FilterExpression && !((FilterExpression) second).isPositional(th))
			{
				Expression predicate = ((FilterExpression) second).getFilter();
				Expression controller = ((FilterExpression) second).getControllingExpression();
				// Noted before the rebuild: if the filter's base is itself a filter, a further
				// predicate can be hoisted from the rebuilt path.
				bool recursive = controller is FilterExpression;
				// The steps are joined from the last one back to the first, so the rebuilt path
				// keeps the original step order.
				for (int i = list.size() - 1; i >= 0; i--)
				{
					controller = ExpressionTool.makePathExpression((Expression) list.get(i), controller, false);
					ExpressionTool.copyLocationInfo(pathExp, controller);
				}
				if (controller is SlashExpression && recursive)
				{
					FilterExpression f = convertToFilterExpression((SlashExpression) controller, th);
					if (f != null)
					{
						controller = f;
					}
				}
				// An and-predicate is split into a chain of single predicates, so that later
				// rewrites can handle each part independently.
				if (predicate is BooleanExpression)
				{
					// rewrite a/b[c and d] as a/b[c][d]: then we can move c and d independently
					return expandComplexFilter(controller, predicate);
				}
				else
				{
					// The predicate now filters the complete rebuilt path.
					FilterExpression f = new FilterExpression(controller, predicate);
					ExpressionTool.copyLocationInfo(pathExp, f);
					trace("Moved predicate to outer level of path expression: ", f);
					return f;
				}
			}
			else
			{
				return null;
			}
		}

		/*@Override*/
		public override void makeCopyOperationsExplicit(Expression parent, Expression child)
		{
			// When bit 1048576 of the child's special properties is set, the child is wrapped in a
			// CopyOf and swapped into the parent. Otherwise the actions of a Choose and the
			// children of a Block are examined recursively. Any other child is left as it is.
			bool childrenCopied = ((child.getSpecialProperties() & 1048576) != 0);
			if (childrenCopied)
			{
				// Replaces the child inside the parent. The parent must hold the child directly
				// for replaceSubExpression to find it.
				CopyOf copy = new CopyOf(child, true, net.sf.saxon.@lib.Validation.PRESERVE, null, false);
				parent.replaceSubExpression(child, copy);
				return;
			}
			else if (child is Choose)
			{
				Expression[] actions = ((Choose) child).getActions();
				for (int i = 0; i < actions.Length; i++)
				{
					makeCopyOperationsExplicit(child, actions[i]);
				}
			}
			else if (child is Block)
			{
				Expression[] actions = ((Block) child).getChildren();
				for (int i = 0; i < actions.Length; i++)
				{
					makeCopyOperationsExplicit(child, actions[i]);
				}
			}
		}
		
		/*@Override*/
		public override Expression makeCastToUnion(Expression operand, SchemaType targetType, bool allowsEmpty)
		{
			// The cast requires targetType to be a UserUnionType; any other schema type throws
			// InvalidCastException.
			return new CastToUnion(operand, (UserUnionType) targetType, allowsEmpty);
		}
		
		/*@Override*/
		public override Expression makeCastableToUnion(Expression operand, SchemaType targetType, bool allowsEmpty)
		{
			// Same requirement as makeCastToUnion: targetType must be a UserUnionType.
			return new CastableToUnion(operand, (UserUnionType) targetType, allowsEmpty);
		}
		
		/*@Override*/
		public override Expression makeCastableToList(Expression operand, SchemaType targetType, bool allowsEmpty)
		{
			// targetType must be a ListType, or the cast throws InvalidCastException.
			return new CastableToList(operand, (ListType) targetType, allowsEmpty);
		}
		
		/*@Override*/
		public override Expression optimizeForExpressionForStreaming(ForExpression expr)
		{
			// Returns the mapping rewrite when Streamability supplies one; otherwise the original
			// for-expression comes back unchanged.
			Expression rules = Streamability.rewriteForExpressionAsMappingExpression(expr);
			if (rules != null)
			{
				return rules;
			}
			else
			{
				return expr;
			}
		}
		
		/*@Override*/
		public override Expression optimizeQuantifiedExpressionForStreaming(QuantifiedExpression expr)
		{
			// Unlike the for-expression case, a failed rewrite returns null here rather than the
			// original expression.
			Expression rules = Streamability.rewriteQuantifiedExpressionAsFilterExpression(expr);
			if (rules != null)
			{
				return rules;
			}
			else
			{
				return null;
			}
		}
		
		/*@Override*/
		public override Expression convertPathExpressionToKey(SlashExpression pathExp, ExpressionVisitor visitor)
		{
			// Makes the path start at its document root if possible. The remaining steps, as a
			// filter or as a path with a hoistable predicate, are then converted to a key call
			// starting from that root.
			TypeHierarchy th = visitor.getConfiguration().getTypeHierarchy();
			SlashExpression curtailed = pathExp.tryToMakeAbsolute(th);
			if (curtailed != null)
			{
				Expression rest = curtailed.getRemainingSteps();
				FilterExpression isteps = null;
				if (rest is FilterExpression)
				{
					isteps = (FilterExpression) rest;
					// An and-predicate is split first, so the outermost filter carries a single
					// comparison.
					if (isteps.getFilter() is BooleanExpression)
					{
						isteps = expandComplexFilter(isteps.getControllingExpression(), isteps.getFilter());
					}
				}
				else if (rest is SlashExpression)
				{
					isteps = convertToFilterExpression((SlashExpression) rest, th);
				}
				if (isteps != null)
				{
					// The first step of the absolute path, the document root, is the start passed
					// to the key lookup.
					return convertFilterExpressionToKey(isteps, visitor, curtailed.getFirstStep());
				}
			}
			return null;
		}
		
		/*@Override*/
		public override Expression tryIndexedFilter(FilterExpression f, ExpressionVisitor visitor, bool indexFirstOperand, bool contextIsDoc)
		{
			// first try finding an independent subexpression that can be evaluated using global indexes (keys)
			try
			{
				// Global key conversion is tried first. An XPathException there returns f
				// unchanged and skips variable indexing entirely.
				Expression f2 = tryToConvertFilterExpressionToKey(f, visitor, contextIsDoc);
				if (f2 != null)
				{
					return f2;
				}
			}
			catch (XPathException)
			{
				return f;
			}
			try
			{
				// When the filtered sequence is a variable, its binding is marked as indexed and
				// an IndexedFilterExpression is returned. The filter is cast to
				// ComparisonExpression, so this path requires a comparison predicate.
				if (f.getControllingExpression() is VariableReference)
				{
					Binding binding = ((VariableReference) f.getControllingExpression()).getBinding();
					// A let-bound variable qualifies only when the visitor reports that the let is
					// within a looping subexpression.
					if (binding is LetExpression && visitor.isLoopingSubexpression((LetExpression) binding))
					{
						((LetExpression) binding).setIndexedVariable();
						return new IndexedFilterExpression((VariableReference) f.getControllingExpression(), (ComparisonExpression) f.getFilter(), indexFirstOperand);
					}
					else if (binding is UserFunctionParameter && visitor.isLoopingSubexpression(null))
					{
						((UserFunctionParameter) binding).setIndexedVariable(true);
						return new IndexedFilterExpression((VariableReference) f.getControllingExpression(), (ComparisonExpression) f.getFilter(), indexFirstOperand);
					}
					else if (binding is GlobalVariable && !(binding is GlobalParam))
					{
						((GlobalVariable) binding).setIndexedVariable();
						return new IndexedFilterExpression((VariableReference) f.getControllingExpression(), (ComparisonExpression) f.getFilter(), indexFirstOperand);
					}
				}
			}
			catch (XPathException)
			{
				return f;
			}
			// Returning the original filter means no rewrite was made.
			return f;
		}
		
		/*@Override*/
		public override Sequence makeIndexedValue(SequenceIterator iter)
		{
			// Wraps the iterator's items in a SearchableValue.
			return SearchableValue.makeSearchableValue(iter);
		}
		
		/// <summary>
		/// Splits an and-predicate into its components and applies each one as its own filter in
		/// list order, so a[c and d] becomes a[c][d]. The last filter built is returned, so its
		/// predicate is the last component.
		/// </summary>
		private FilterExpression expandComplexFilter(Expression controller, Expression predicate)
		{
			java.util.List components = new java.util.ArrayList(4);
			BooleanExpression.listAndComponents(predicate, components);
			java.util.Iterator iter = components.iterator();
			while (iter.hasNext())
			{
				Expression e = (Expression) iter.next();
				FilterExpression f = new FilterExpression(controller, e);
				// Each new filter takes its location from the expression it wraps.
				ExpressionTool.copyLocationInfo(controller, f);
				controller = f;
			}
			trace("Split composite predicate into multiple predicates: ", controller);
			return (FilterExpression) controller;
		}
				
		/// <summary>
		/// Convert a filter expression into a call on an internal key
		/// </summary>
		private Expression convertFilterExpressionToKey(FilterExpression filter, ExpressionVisitor visitor, Expression start)
		{
			// After splitting, the outermost predicate is a single component; for a[c and d] it is
			// d.
			if (filter.getFilter() is BooleanExpression)
			{
				filter = expandComplexFilter(filter.getControllingExpression(), filter.getFilter());
			}
			TypeHierarchy th = visitor.getConfiguration().getTypeHierarchy();
			// isIndexableFilter gives +1 or -1 to say which comparison operand depends on the
			// context node, and 0 when neither can be indexed.
			int kind = isIndexableFilter(filter.getFilter());
			if (kind == 0)
			{
				if (filter.isPositional(th))
					return null;        // no point in indexing the context document, since the predicate is positional
				// The outer predicate cannot be indexed, so the inner filter is tried.
				// tryConvertingInnerPredicate reapplies this predicate on top of the key call.
				return tryConvertingInnerPredicate(filter, visitor, start);
			}
			// When true, operand 0 is evaluated against each indexed node and operand 1 is the
			// value looked up.
			bool first = kind > 0;
			Expression path = filter.getControllingExpression();
			// A path that has any dependency outside the bits in 1042 cannot be evaluated once per
			// document, so only the inner predicate is tried.
			if ((path.getDependencies() & ~1042) != 0)
			{
				return tryConvertingInnerPredicate(filter, visitor, start);
			}
			
			// When the start has a dependency within the bits of 30 and is not already a root
			// expression, the path is rebased on a RootExpression so that the key definition works
			// from the document root.
			if (path is SlashExpression && !(start is RootExpression) && (start.getDependencies() & 30) != 0)
			{
				path = new SlashExpression(new RootExpression(), ((SlashExpression)path).getRemainingSteps());
			}
			
			ComparisonExpression comp = (ComparisonExpression) filter.getFilter();
			Expression[] args = comp.getOperands();
			// Example: for @code = $v with kind +1, other is @code, evaluated per indexed node,
			// and comparand is $v, passed to the key call.
			Expression other = args[first ? 0 : 1];
			Expression comparand = args[first ? 1 : 0];
			// The per-node operand may have no dependency outside the bits in 1026; otherwise the
			// rewrite is abandoned.
			if ((other.getDependencies() & ~1026) != 0)
			{
				return null;
			}
			
			int props = path.getSpecialProperties();
			// Both property bits 4194304 and 8388608 must be set on the path, or no key is built.
			if ((props & 4194304) == 0 || (props & 8388608) == 0)
			{
				return null;
			}
			// Without property bit 131072, the path is wrapped in a DocumentSorter before it
			// becomes the key's selection.
			if ((props & 131072) == 0)
			{
				DocumentSorter ds = new DocumentSorter(path);
				ExpressionTool.copyLocationInfo(path, ds);
				path = ds;
			}
			PathFinder pathFinder = new PathFinder(path);
			ItemType otherType = other.getItemType(th);
			// A non-plain operand, such as a node, is atomized statically. If that fails, or it
			// yields an external type, no key is made.
			if (!otherType.isPlainType())
			{
				try
				{
					other = Atomizer.makeAtomizer(other).simplify(visitor);
				}
				catch (XPathException)
				{
					//Atomization doesn't work statically
					return null;
				}
				ExpressionTool.copyLocationInfo(filter, other);
				otherType = other.getItemType(th);
				if (((AtomicType) otherType).isExternalType())
				{
					return null;
				}
			}
			
			bool convertUntyped = comp.convertsUntypedToOther();
			// convert untyped values to the type of the comparand before indexing.
			if (convertUntyped)
			{
				PlainType comparandType = comparand.getItemType(th).getAtomizedItemType();
				
				// Nothing is converted when both sides are anyAtomicType.
				if ((!otherType.Equals(BuiltInAtomicType.ANY_ATOMIC) || !comparandType.Equals(BuiltInAtomicType.ANY_ATOMIC)))
				{
					bool otherConverted = false;
					// If the indexed side is untyped or anyAtomicType and the comparand has a
					// specific type other than string, the indexed values are converted to the
					// comparand's type. Numeric types become double. Example: an untyped @price
					// compared with an integer is indexed as double.
					if (otherType.Equals(BuiltInAtomicType.ANY_ATOMIC) || otherType.Equals(BuiltInAtomicType.UNTYPED_ATOMIC))
					{
						if (!comparandType.Equals(BuiltInAtomicType.UNTYPED_ATOMIC) && !th.isSubType(comparandType, BuiltInAtomicType.STRING) && !th.isSubType(comparandType, BuiltInAtomicType.ANY_ATOMIC))
						{
							AtomicType bt = (AtomicType) comparandType;
							if (th.isSubType(bt, BuiltInAtomicType.NUMERIC))
							{
								bt = BuiltInAtomicType.DOUBLE;
							}
							other = new AtomicSequenceConverter(other, bt);
							((AtomicSequenceConverter) other).allocateConverter(getConfiguration(), false);
							otherConverted = true;
						}
					}
					// Otherwise, if the comparand is the untyped or any side, a converter is
					// applied to the comparand under the conditions below.
					if (!otherConverted && (comparandType.Equals(BuiltInAtomicType.ANY_ATOMIC) || comparandType.Equals(BuiltInAtomicType.UNTYPED_ATOMIC)))
					{
						if (!otherType.Equals(BuiltInAtomicType.UNTYPED_ATOMIC) && !th.isSubType(otherType, BuiltInAtomicType.STRING) && !th.isSubType(comparandType, BuiltInAtomicType.ANY_ATOMIC))
						{
							AtomicType bt = (AtomicType) comparandType;
							if (th.isSubType(bt, BuiltInAtomicType.NUMERIC))
							{
								bt = BuiltInAtomicType.DOUBLE;
							}
							comparand = new AtomicSequenceConverter(comparand, bt);
							((AtomicSequenceConverter) comparand).allocateConverter(getConfiguration(), false);
						}
					}
				}
			}
			
			Executable exec = visitor.getExecutable();
			// Without an executable there is no KeyManager to register the key with, so a message
			// is printed and the rewrite is abandoned.
			if (exec == null)
			{
				getConfiguration().getStandardErrorOutput().println("Internal problem prevents optimization using an index: please report");
				return null;
			}

			// Allocate slot numbers to the expressions that implement the matching pattern
			SlotManager map = visitor.getConfiguration().makeSlotManager();
			// Slots for the selection expression are numbered from 0. The returned count is where
			// numbering continues for the per-node operand, so both share one stack frame map.
			int slots = ExpressionTool.allocateSlots(pathFinder.getSelectionExpression(), 0, map);
			ExpressionTool.allocateSlots(other, slots, map);
			
			// The key uses the default collation of the static context, looked up by name in the
			// executable.
			string collationName = visitor.getStaticContext().getDefaultCollationName();

			KeyDefinition keydef = new KeyDefinition(pathFinder,
					other, collationName, visitor.getExecutable().getNamedCollation(collationName));
			// Indexed values are recorded under the primitive type of the per-node operand.
			keydef.setIndexedItemType((BuiltInAtomicType) otherType.getPrimitiveItemType());
			keydef.setConvertUntypedToOther(convertUntyped);
			keydef.setStackFrameMap(map);

			KeyManager manager = exec.getKeyManager();
			// The name's local part grows with the number of keys already defined. With 3
			// definitions already registered it is kk103, so each generated key gets a distinct
			// name.
			StructuredQName keyname = new StructuredQName("saxon", NamespaceConstant.SAXON, "kk" + (100 + manager.getNumberOfKeyDefinitions()));

			// Value comparisons mark the key as strict. General comparisons leave the default.
			if (filter.getFilter() is ValueComparison)
			{
				keydef.setStrictComparison(true);
			}
			try
			{
				// A registration failure is raised as an AssertionError instead of abandoning the
				// rewrite.
				manager.addKeyDefinition(keyname, keydef, visitor.getConfiguration());
			}
			catch (XPathException xe)
			{
				//This shouldn't happen
				throw new java.lang.AssertionError(xe);
			}
			KeyDefinitionSet keydefset = manager.getKeyDefinitionSet(keyname);

			Expression call;
			// When start may be other than exactly one document, a for-expression iterates over
			// the start in document order and makes one key call per item. The loop variable's
			// name comes from the hash code of the for-expression.
			if (start.getCardinality() != net.sf.saxon.expr.StaticProperty.EXACTLY_ONE)
			{
				ForExpression forExp = new ForExpression();
				forExp.setRequiredType(SequenceType.makeSequenceType(start.getItemType(th), start.getCardinality()));
				forExp.setVariableQName(new StructuredQName("dd", NamespaceConstant.SAXON, "dd" + forExp.GetHashCode()));
				Expression sequence = start;
				// The sequence is wrapped in a DocumentSorter unless property bit 131072 is set,
				// so that documents are visited in order.
				if ((sequence.getSpecialProperties() & 131072) == 0)
				{
					sequence = new DocumentSorter(sequence);
				}
				forExp.setSequence(sequence);
				LocalVariableReference var = new LocalVariableReference(forExp);
				FunctionCall fn = KeyFn.internalKeyCall(keydefset, keyname.getDisplayName(), comparand, var);
				forExp.setAction(fn);
				call = forExp;
			}
			else
			{
				// A single start document is passed straight to the key call.
				call = KeyFn.internalKeyCall(keydefset, keyname.getDisplayName(), comparand, start);
			}
			ExpressionTool.copyLocationInfo(filter, call);
			trace("Replaced filter expression with call to key function: ", call);
			return call;
		}
		
		/// <summary>
		/// Unwraps the filtered expression to a path: let-bound variables are replaced by their
		/// sequence, and DocumentSorters by their base. A bare axis step becomes root/step only
		/// when contextIsDoc. Any other variable binding returns null.
		/// </summary>
		private Expression tryToConvertFilterExpressionToKey(FilterExpression f, ExpressionVisitor visitor, bool contextIsDoc)
		{
			Expression hostPathExp = f.getControllingExpression();
			while (true)
			{
				if (hostPathExp is SlashExpression)
				{
					break;
				}
				else if (hostPathExp is AxisExpression)
				{
					if (!contextIsDoc)
					{
						break;
					}
					SlashExpression s = new SlashExpression(new RootExpression(), hostPathExp);
					hostPathExp = s;
					break;
				}
				else if (hostPathExp is VariableReference)
				{
					Binding vb = ((VariableReference) hostPathExp).getBinding();
					if (vb is LetExpression)
					{
						hostPathExp = ((LetExpression) vb).getSequence();
						continue;
					}
					else
					{
						return null;
					}
				}
				else if (hostPathExp is DocumentSorter)
				{
					hostPathExp = ((DocumentSorter) hostPathExp).getBaseExpression();
					continue;
				}
				break;
			}

			// For X[p][f], where p is non-positional and not indexable, the predicates are swapped
			// to X[f][p] and the conversion is retried, so that f is applied directly to X. Copies
			// of X and of f's predicate are used.
			if (hostPathExp is FilterExpression)
			{
				FilterExpression prevFilter = (FilterExpression) hostPathExp;
				int indexabilityOfPrec = isIndexableFilter(prevFilter.getFilter());
				if ((!prevFilter.isFilterIsPositional()) && (indexabilityOfPrec == 0))
				{
					// transform indexFilter[somePred][f] into indexFilter[f][somePred] and then attempt to index f
					Expression indexFilter = prevFilter.getControllingExpression();
					Expression somePred = prevFilter.getFilter();
					FilterExpression newFilter = new FilterExpression(indexFilter.copy(), f.getFilter().copy());
					FilterExpression newMainFilter = new FilterExpression(newFilter, somePred);
					Expression result = tryToConvertFilterExpressionToKey(newMainFilter, visitor, contextIsDoc);
					return result;
				}
				// A positional or indexable earlier predicate blocks the swap, and no key is made.
				return null;
			}
			else if (hostPathExp is SlashExpression)
			{
				TypeHierarchy th = visitor.getConfiguration().getTypeHierarchy();
				SlashExpression path = (SlashExpression) hostPathExp;
				// The path must resolve to an absolute form whose first step yields document
				// nodes; otherwise no key is made.
				SlashExpression absolute = path.tryToMakeAbsolute(th);
				if (absolute == null)
				{
					return null;
				}
				Expression start = absolute.getFirstStep();
				if (!th.isSubType(start.getItemType(th), NodeKindTest.DOCUMENT))
				{
					return null;
				}
				return convertFilterExpressionToKey(f, visitor, start);
			}
			return null;
		}
		
		/*@Override*/
		public override int isIndexableFilter(Expression filter)
		{
			// Only comparisons whose singleton operator is value equality are analysed; every
			// other predicate scores 0.
			if (filter is ComparisonExpression)
			{
				ComparisonExpression fc = (ComparisonExpression) filter;
				if (fc.getSingletonOperator() == net.sf.saxon.expr.parser.Token.FEQ)
				{
					return isIndexableComparison(fc);
				}
			}
			return 0;
		}
		
		/// <summary>
		/// Try converting an inner predicate, where the controlling expression is itself a filter expression.
		/// </summary>
		private Expression tryConvertingInnerPredicate(FilterExpression f, ExpressionVisitor visitor, Expression start)
		{
			// For X[q][p], where p cannot be indexed, X[q] is converted to a key call and p is
			// reapplied on top, giving key(...)[p]. Returns null when the controlling expression
			// is not a filter or the inner conversion fails.
			Expression hostPathExp = f.getControllingExpression();
			
			if (hostPathExp is FilterExpression)
			{
				Expression predicate = f.getFilter();
				Expression f2 = convertFilterExpressionToKey((FilterExpression) hostPathExp, visitor, start);
				if (f2 != null)
				{
					FilterExpression f3 = new FilterExpression(f2, predicate);
					ExpressionTool.copyLocationInfo(f, f3);
					return f3;
				}
				return null;
			}
			else
			{
				return null;
			}
		}
		
		// Analyze whether the comparison is indexable: +1 means the nodeset can be indexed on its first operand,
		// -1 if it can be indexed on its second operand, 0 if neither
		private static int isIndexableComparison(ComparisonExpression comp)
		{
			// Example: @code = $v gives +1 when operand 0 depends on the focus, operand 1 does
			// not, and operand 0 lacks dependency bit 128. The mirror case gives -1.
			Expression e0 = comp.getOperands()[0];
			Expression e1 = comp.getOperands()[1];
			bool dependentOnFocus = ExpressionTool.dependsOnFocus(e0);
			bool doesConsumeNodes = ((e0.getDependencies() & 128) != 0);
			bool dependentOnOtherFocus = ExpressionTool.dependsOnFocus(e1);
			bool doesConsumeOtherNodes = ((e1.getDependencies() & 128) != 0);
			if (dependentOnFocus && !dependentOnOtherFocus && !doesConsumeNodes)
			{
				return +1;
			}
			else if (dependentOnOtherFocus && !dependentOnFocus && !doesConsumeOtherNodes)
			{
				return -1;
			}
			return 0;
		}

		/// <summary>
		/// Test whether an expression contains an instruction or function that depends on or changes the XSLT context
		/// </summary>
		private static bool changesXsltContext(Expression exp)
		{
			// Searches the whole subtree and returns true at the first instruction or function of
			// the listed kinds. tryInlineFunctionCall uses the result to refuse inlining.
			if (exp is ResultDocument || exp is CallTemplate || exp is ApplyTemplates || exp is NextMatch || exp is ApplyImports || exp is RegexGroup || exp is CurrentGroup)
			{
				return true;
			}
			java.util.Iterator iter = exp.iterateSubExpressions();
			while (iter.hasNext())
			{
				Expression sub = (Expression) iter.next();
				if (changesXsltContext(sub))
				{
					return true;
				}
			}
			return false;
		}

		/*@Override*/
		public override Expression makeConditionalDocumentSorter(DocumentSorter sorter, SlashExpression path)
		{
			// A node-type ItemChecker on the first step is looked through, so that the cardinality
			// of the underlying start is used.
			Expression lhs = path.getFirstStep();
			Expression start = lhs;
			if (lhs is ItemChecker && ((ItemChecker) lhs).getRequiredType() is NodeTest)
			{
				start = ((ItemChecker) lhs).getBaseExpression();
			}
			Expression rhs = path.getRemainingSteps();
			int rhsProperties = rhs.getSpecialProperties();
			// With a single start item and property bit 131072 on the remaining steps, no sort is
			// needed and the path is returned without a sorter.
			if (!Cardinality.allowsMany(start.getCardinality()) && (rhsProperties & 131072) != 0)
			{
				return path;
			}
			// For a variable start, sorting happens only at run time when the variable holds at
			// least two items. That is tested as exists() over the items from the second onward,
			// built from a copy of the first step.
			if (start is VariableReference && (rhsProperties & 131072) != 0)
			{
				Expression lhsCopy = lhs.copy();
				TailExpression tail = new TailExpression(lhsCopy, 2);
				FunctionCall exists = SystemFunctionCall.makeSystemFunction("exists", new Expression[] { tail });
				if (!AssertionsDisabled && exists == null)
				{
					throw new java.lang.AssertionError();
				}
				return new ConditionalSorter(exists, sorter);
			}
			// Otherwise the unconditional sorter is kept.
			return sorter;
		}

		/*@Override*/
		public override Expression tryInlineFunctionCall(UserFunctionCall functionCall, ExpressionVisitor visitor, ContextItemStaticInfo contextItemType)
		{
			// The inlining decision is computed once and cached on the function. A function is
			// inlined only if it calls no other functions, does not touch the XSLT context, has an
			// expression size of at most 15 and is not a memo function.
			UserFunction function = functionCall.getFunction();
			java.lang.Boolean inlineable = function.isInlineable();
			bool inline;
			if (inlineable == null)
			{
				java.util.List calledFunctions = new java.util.ArrayList(10);
				ExpressionTool.gatherCalledFunctions(function.getBody(), calledFunctions);
				inline = calledFunctions.isEmpty() && !changesXsltContext(function.getBody()) && ExpressionTool.expressionSize(function.getBody()) <= 15 && !function.isMemoFunction();
				function.setInlineable(inline);
			}
			else
			{
				inline = inlineable.booleanValue();
			}
			if (inline)
			{
				// The body is copied so that the function's own body, used by other calls, stays
				// unchanged.
				Expression body = function.getBody().copy();
				UserFunctionParameter[] parameters = function.getParameterDefinitions();
				// Parameters are wrapped from last to first, so the first parameter's let ends up
				// outermost. For f($a,$b) the result is let $a := arg0 return let $b := arg1
				// return body.
				for (int i = parameters.Length - 1; i >= 0; i--)
				{
					UserFunctionParameter param = parameters[i];
					LetExpression letExpr = new LetExpression();
					letExpr.setRequiredType(param.getRequiredType());
					letExpr.setVariableQName(param.getVariableQName());
					letExpr.setSequence(functionCall.getArguments()[i]);
					letExpr.setAction(body);
					// References to the parameter inside the body are rebound to the new let, so
					// they read the argument expression.
					ExpressionTool.rebindVariableReferences(body, param, letExpr);
					body = letExpr;
				}
				// The inlined body takes the call's container, and the function takes the call's
				// executable if it has none.
				body.setContainer(functionCall.getContainer());
				if (function.getExecutable() == null)
				{
					function.setExecutable(functionCall.getExecutable());
				}
				try
				{
					StructuredQName name = function.getFunctionName();
					trace("Moved function " + (name != null ? name.getDisplayName() : "(anonymous)") + " inline: ", body);
					// The inlined body is simplified, type-checked and optimized. An
					// XPathException in any of these falls back to the original call.
					return body.simplify(visitor).typeCheck(visitor, contextItemType).optimize(visitor, contextItemType);
				}
				catch (XPathException)
				{
					return functionCall;
				}
			}
			return functionCall;
		}

		/*@Override*/
		public override Expression promoteExpressionsToGlobal(Expression body, ExpressionVisitor visitor)
		{
			// The offer is sent down the body with action 15. If no subexpression accepts it, null
			// is returned rather than the body.
			PromotionOffer offer = new PromotionOffer(this);
			offer.action = 15;
			offer.visitor = visitor;
			Expression result = body.promote(offer, null);
			if (offer.accepted)
			{
				return result;
			}
			return null;
		}

		/*@Override*/
		public override Expression trySwitch(Choose choose, StaticContext env)
		{
			// Fewer than four conditions are not worth a switch, and the choose is kept.
			Expression[] conditions = choose.getConditions();
			Expression[] actions = choose.getActions();
			if (conditions.Length < 4)
			{
				return choose;
			}
			SwitchCaseInfo switchCaseInfo = new SwitchCaseInfo();
			switchCaseInfo.th = getConfiguration().getTypeHierarchy();
			switchCaseInfo.commonlhs = null;
			switchCaseInfo.commontype = null;
			// Cases are matched with the static context's default collation.
			switchCaseInfo.collation = env.getCollation(env.getDefaultCollationName());
			Expression defaultAction = Literal.makeEmptySequence();
			for (int i = 0; i < conditions.Length; i++)
			{
				Expression condition = conditions[i];
				// Only a constant-true condition in the last position counts as the default.
				// Without one, the default action is an empty sequence.
				bool isOtherwise = i == conditions.Length - 1 && Literal.isConstantBoolean(condition, true);
				if (isOtherwise)
				{
					defaultAction = actions[i];
				}
				else if (!processSwitchCondition(condition, actions[i], switchCaseInfo))
				{
					return choose;
				}
			}
			switchCaseInfo.defaultAction = defaultAction;
			// The switch is built only if makeIndex succeeds over all the collected values;
			// otherwise the choose is kept.
			if (!switchCaseInfo.makeIndex())
			{
				return choose;
			}
			return new SwitchExpression(switchCaseInfo);
		}
		
		/*@Override*/
		public override Expression extractGlobalVariables(Expression body, ExpressionVisitor visitor, PromotionOffer offer)
		{
			// Marks the offer as accepted before anything else, then reuses or creates a global
			// variable that holds the body's value.
			offer.accepted = true;
			Executable exec = visitor.getExecutable();
			TypeHierarchy th = visitor.getConfiguration().getTypeHierarchy();
			
			// reuse an existing global variable whose select expression is the same
			java.util.List names = exec.getGlobalVariableMap().getVariableMap();
			java.util.Iterator iter = names.iterator();
			while (iter.hasNext())
			{
				StructuredQName qName = (StructuredQName) iter.next();
				GlobalVariable var = exec.getGlobalVariable(qName);
				// An existing global variable is reused when it is not a parameter, is not
				// assignable and has a select expression equal to the body. A reference to it
				// replaces the body.
				if (var != null && !(var is GlobalParam) && !var.isAssignable() && var.getSelectExpression() != null && var.getSelectExpression().Equals(body))
				{
					VariableReference ref2 = new VariableReference(var);
					SequenceType resultType = SequenceType.makeSequenceType(body.getItemType(th), body.getCardinality());
					// The reference keeps the body's type and properties, with bit 4194304 added.
					ref2.setStaticType(resultType, null, body.getSpecialProperties() | 4194304);
					return ref2;
				}
			}
			GlobalVariable gve = new GlobalVariable();
			gve.setSystemId(body.getSystemId());
			gve.setLineNumber(body.getLineNumber());
			gve.setExecutable(exec);
			gve.setSelectExpression(body);
			gve.setRequiredType(SequenceType.makeSequenceType(body.getItemType(exec.getConfiguration().getTypeHierarchy()), body.getCardinality()));
			// The variable's name is made unique by the hash code of the new GlobalVariable.
			StructuredQName gvName = new StructuredQName("gg", "http://saxon.sf.net/generated-global-variable", "gg" + gve.GetHashCode());
			gve.setVariableQName(gvName);
			
			// A slot is allocated in the global map before compiling, and the reference is
			// registered first, so compile can bind it to that slot.
			int slotNumber = exec.getGlobalVariableMap().allocateSlotNumber(gvName);
			VariableReference v = new VariableReference();
			gve.registerReference(v);
			gve.compile(exec, slotNumber);
			visitor.setExecutable(exec);
			gve.typeCheck(visitor);
			SlotManager stackFrameMap = visitor.getConfiguration().makeSlotManager();
			// Local slots used inside the body are numbered from 0. A non-zero count means the
			// variable needs its own frame map.
			int numberOfExternalVariables = ExpressionTool.allocateSlots(body, 0, stackFrameMap);
			
			if (numberOfExternalVariables > 0)
			{
				gve.setContainsLocals(stackFrameMap);
			}
			gve.init(body, gvName);
			trace("Extracted global variable: ", body);
			return v;
		}
		
		/*@Override*/
		public override Expression makeStreamingApplyTemplates(ApplyTemplates inst, java.util.List reasonsForFailure)
		{
			// A consuming select returns null without adding a reason. Otherwise doc() alone
			// streams the whole document, and doc()/steps streams the nodes matched by a pattern
			// made from the steps.
			Expression select = inst.getSelectExpression();
			if (Streamability.getStreamability(select, com.weldelia.ee.trans.ContextItemStaticInfoEE.DEFAULT, new java.util.ArrayList()).getSweep() == com.weldelia.ee.stream.Sweep.consuming)
			{
				return null;
			}
			else
			{
				if (select is Doc || select is DocumentFn)
				{
					Expression doc = select;
					// A bare doc() call matches only the document node.
					return new StreamingApplyTemplates(inst, doc, new ItemTypePattern(NodeKindTest.DOCUMENT));
				}
				else if (select is SlashExpression)
				{
					SlashExpression slash = (SlashExpression) select;
					Expression doc = slash.getFirstStep();
					if (!(doc is Doc) && !(doc is DocumentFn))
					{
						reasonsForFailure.add("Cannot initiate streaming apply-templates: path must start with call on doc() or document()");
						return null;
					}
					Expression onward = slash.getRemainingSteps();
					Pattern matchingPattern = StreamingPatternMaker.makeStreamingPattern(onward, config, reasonsForFailure);
					if (matchingPattern == null)
					{
						return null;
					}
					return new StreamingApplyTemplates(inst, doc, matchingPattern);
				}
				else if (select is DocumentSorter)
				{
					reasonsForFailure.add("Cannot initiate streaming apply-templates: expression is not provably in document order");
				}
				else
				{
					reasonsForFailure.add("Cannot initiate streaming apply-templates: {" + select.ToString() + "} is not a path expression starting with doc()");
				}
			}
			return null;
		}
		
		/*@Override*/
		public override RuleTarget makeInversion(Pattern pattern, Template template, ItemType nodeTest)
		{
			// The pattern must be motionless under the current extension setting. If it is
			// motionless only with extensions, the error message says so.
			bool allowExtensions = getConfiguration().isAllowStreamabilityExtensions();
			if (!pattern.isMotionless(allowExtensions))
			{
				string s = "The pattern cannot be used for a streamable template because it cannot be evaluated without repositioning the input stream";
				if (!allowExtensions && pattern.isMotionless(true))
				{
					s += ". (The pattern would be acceptable if Saxon streamability extensions were enabled)";
				}
				XPathException err = new XPathException(s, template);
				err.setErrorCode("SXST0064");
				throw err;
			}
			// A traced template body is refused, because tracing and streaming cannot be combined
			// here.
			if (template.getBody() is TraceExpression)
			{
				XPathException err = new XPathException("Saxon restriction: code that uses streaming cannot be compiled with tracing enabled", template);
				err.setErrorCode("SXST0065");
				throw err;
			}
			// The inversion uses the template's stack frame map, and it is inverted before being
			// returned.
			TemplateInversion inv = new TemplateInversion(template);
			inv.setStackFrame(template.getStackFrameMap());
			inv.invert();
			return inv;
		}

		/*@Override*/
		public override Expression generateMultithreadedInstruction(Expression instruction)
		{
			// Rewrites happen only when the ALLOW_MULTITHREADING feature is on. The select,
			// action, mode settings and thread-count expression are carried over, and any other
			// instruction is returned as it is.
			if (instruction is ForEach && config.getBooleanProperty(net.sf.saxon.lib.Feature.ALLOW_MULTITHREADING))
			{
				ForEach fe = (ForEach) instruction;
				return new MultithreadedForEach(fe.getSelectExpression(), fe.getActionExpression(), false, fe.getNumberOfThreadsExpression());
			}
			else if (instruction is ApplyTemplates && config.getBooleanProperty(net.sf.saxon.lib.Feature.ALLOW_MULTITHREADING))
			{
				ApplyTemplates at = (ApplyTemplates) instruction;
				return new MultithreadedApplyTemplates(at.getSelectExpression(), at.usesCurrentMode(), at.useTailRecursion(), at.isImplicitSelect(), at.getMode(), at.getNumberOfThreadsExpression());
			}
			return instruction;
		}

		/*@Override*/
		public override Expression compileToByteCode(ICompilerService compilerService, Expression expr, string objectName, int evaluationMethods)
		{
			// Already-compiled expressions, literals and variable references are returned without
			// compiling. The service must be this package's CompilerService, or the cast throws.
			if (expr is CompiledExpression || expr is Literal || expr is VariableReference)
			{
				return expr;
			}
			return ((CompilerService) compilerService).compileToByteCode(expr, objectName, evaluationMethods);
		}

		/*@Override*/
		public override void checkStreamability(XSLTemplate sourceTemplate, Template compiledTemplate)
		{
			// A template declared streamable is checked twice. It must pass with extensions
			// allowed, or compilation fails with SXST0060. If it then fails the W3C rules, only a
			// warning is issued. The same reasons list is passed to both checks.
			if (compiledTemplate.isDeclaredStreamable())
			{
				java.util.List reasons = new java.util.ArrayList();
				if (!compiledTemplate.isActuallyStreamable(true, reasons))
				{
					string message = "Template rule is declared streamable but it does not satisfy the streamability rules. ";
					java.util.Iterator iter = reasons.iterator();
					while (iter.hasNext())
					{
						string s = (string) iter.next();
						message += "\n  * " + s;
					}
					XPathException err = new XPathException(message);
					err.setErrorCode("SXST0060");
					err.setLocator(sourceTemplate);
					throw err;
				}
				if (!compiledTemplate.isActuallyStreamable(false, reasons))
				{
					string message = "Template rule is streamable in Saxon but it does not satisfy the W3C streamability rules. ";
					java.util.Iterator iter = reasons.iterator();
					while (iter.hasNext())
					{
						string s = (string) iter.next();
						message += "\n  * " + s;
					}
					sourceTemplate.getStaticContext().issueWarning(message, sourceTemplate);
				}
			}
		}
	}
}
