/*
 * Extends a template rule with a set of precondition expressions and, later, an int index for
 * each. findPreconditions may first swap in a rewritten pattern, then collects the pattern's
 * preconditions after optimizing each for the context item type. reduceAndIndexPreconditions trims
 * that set to the expressions present in a shared index map and turns them into indexes.
 * exportOtherProperties writes those indexes as a "conditions" attribute and the expressions under
 * a "c.pre" element. The remaining methods replace the pattern with a simpler one for a given
 * name, type, or set of boolean preconditions.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.ee.optim{
using Rule = net.sf.saxon.trans.rules.Rule;
using RuleTarget = net.sf.saxon.trans.rules.RuleTarget;
using Expression = net.sf.saxon.expr.Expression;
using ContextItemStaticInfo = net.sf.saxon.expr.parser.ContextItemStaticInfo;
using ExpressionTool = net.sf.saxon.expr.parser.ExpressionTool;
using ExportAgent = net.sf.saxon.expr.parser.ExportAgent;
using Pattern = net.sf.saxon.pattern.Pattern;
using UniversalPattern = net.sf.saxon.pattern.UniversalPattern;
using XPathException = net.sf.saxon.trans.XPathException;
using ItemType = net.sf.saxon.type.ItemType;
using ExpressionPresenter = net.sf.saxon.trace.ExpressionPresenter;
using Adjunct = com.weldelia.ee.pattern.Adjunct;
using ExpressionADJ = com.weldelia.ee.expr.ExpressionADJ;
using PatternADJ = com.weldelia.ee.pattern.PatternADJ;
using PatternOptimizationEE = com.weldelia.ee.pattern.PatternOptimizationEE;
using RealPreconditions = com.weldelia.ee.pattern.preconditions.RealPreconditions;


/// <summary>
/// Overloaded Rule class, adding preconditions
/// </summary>
public class RuleOptimized : Rule
{
	/// <summary>
	/// pre conditions that must be met to carry out the action
	/// </summary>
	[Signature("Ljava/util/Set<Lnet/sf/saxon/expr/Expression;>;")]
	protected internal java.util.Set preconditions;
	/// <summary>
	/// same preconditions in terms of their index in the top-level expression.
	/// </summary>
	protected internal int[] preconditionIndexes;

	/// <summary>
	/// Creates an optimized rule set in terms of another rule set. Used when it's time to copy the
	/// rules
	/// </summary>
	/// <param name="r"> rule that's being copied </param>
	[LineNumberTable(new byte[] {159, 176, 104, 108, 108, 108, 108, 109, 108, 108, 104, 137, 150, 110})]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public RuleOptimized(RuleOptimized r)
	{
		// Copies the fields one by one; preconditionIndexes is not copied, so it stays null in the
		// copy until reduceAndIndexPreconditions runs on it.
		this.pattern = r.pattern;
		this.action = r.action;
		this.precedence = r.precedence;
		this.minImportPrecedence = r.minImportPrecedence;
		this.priority = r.priority;
		this.sequence = r.sequence;
		// The copy holds a reference to the same Set object as the source rule, not a new set.
		this.preconditions = r.preconditions;
		if (r.next == null)
		{
			this.next = null;
		}
		else
		{
			// Copies the whole next chain recursively, so each copy gets its own chain; every rule
			// in the chain must be a RuleOptimized or the cast throws.
			this.next = new RuleOptimized((RuleOptimized) r.next);
		}
		// Runs after the next chain is built, so the shared action is told about this copy as well
		// as the source rule.
		this.action.registerRule(this);
	}

	public virtual int[] getPreconditionIndexes()
	{
		return preconditionIndexes;
	}

	[Signature("()Ljava/util/Set<Lnet/sf/saxon/expr/Expression;>;")]
	public virtual java.util.Set getPreconditions()
	{
		return preconditions;
	}

	[LineNumberTable(new byte[] {159, 172, 114})]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public RuleOptimized(Pattern p, RuleTarget o, int prec, int min, double prio, int seq) : base(p, o, prec, min, prio, seq)
	{
	}

	[LineNumberTable(new byte[] {10, 108, 104, 109, 99, 98, 172, 107, 104, 104, 127, 3, 105, 116, 130})]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void findPreconditions(PatternOptimizationEE patternOptimization, ItemType type)
	{
		// Starts from the adjunct of the current pattern; if a rewrite is accepted, both the
		// adjunct and the pattern are replaced, so preconditions are taken from the rewritten
		// pattern.
		PatternADJ patternAdjunct = Adjunct.getPatternAdjunct(pattern);

		if (patternOptimization.isUseRewrites())
		{
			PatternADJ rewrite = (PatternADJ) patternAdjunct.processRewrites(patternOptimization);
			if (rewrite != null)
			{
				patternAdjunct = rewrite;
				pattern = rewrite.pattern;
			}
		}

		// The set is rebuilt on every call, so it is empty rather than null when preconditions are
		// switched off.
		preconditions = new java.util.HashSet();

		if (patternOptimization.isPreconditions())
		{

			// Each precondition is optimized against this static context before it is stored, and
			// the HashSet merges results that compare equal.
			ContextItemStaticInfo ctx = new ContextItemStaticInfo(type, false);

			foreach (Expression e in patternAdjunct.getPreconditions(patternOptimization))
			{
				ExpressionADJ expressionAdjunct = Adjunct.getExpressionAdjunct(e);
				preconditions.add(expressionAdjunct.optimizeForContextType(ctx));
			}
		}
	}

	[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
	[LineNumberTable(new byte[] {30, 103, 110, 98, 102, 117, 127, 13, 2, 200, 140, 104, 110, 107, 127, 1, 104, 98, 136})]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void exportOtherProperties(ExpressionPresenter @out)
	{
		// Indexes are joined with single spaces, for example {3, 7, 9} gives "3 7 9"; no attribute
		// is written when the array is null or empty.
		int[] prec = getPreconditionIndexes();
		if (prec != null && prec.Length > 0)
		{
			bool first = true;
			string conds = "";
			foreach (int c in prec)
			{
				conds = conds + (first ? "" : " ") + c;
				first = false;
			}
			@out.emitAttribute("conditions", conds);
		}
		java.util.Set preconds = getPreconditions();
		// The expressions are exported one after another inside a single "c.pre" subsidiary
		// element, which is omitted when there are none.
		if (preconds != null && preconds.size() > 0)
		{
			@out.startSubsidiaryElement("c.pre");
			foreach (var item in preconds)
			{
				Expression e = (Expression) item;
				e.export(@out);
			}
			@out.endSubsidiaryElement();
		}
	}

	[Signature("(Ljava/util/Map<Lnet/sf/saxon/expr/Expression;Ljava/lang/Integer;>;)V")]
	[LineNumberTable(new byte[] {57, 119, 102, 127, 1, 110, 98, 113, 98, 127, 0, 115, 98})]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void reduceAndIndexPreconditions(java.util.Map index)
	{
		// The set is replaced by RealPreconditions.intersect with the map's keys, and each
		// remaining expression is then looked up in the map. The order of the lookups follows the
		// set's iteration order.
		preconditions = RealPreconditions.intersect(preconditions, index.keySet());
		java.util.ArrayList list = new java.util.ArrayList();
		foreach (Expression e in preconditions)
		{
			list.add(index.get(e));
		}
		// Unboxes the collected Integers into the array, for example list [2, 5] gives {2, 5}.
		preconditionIndexes = new int[list.size()];
		int i = 0;
		foreach (java.lang.Integer index0 in list)
		{
			preconditionIndexes[i++] = index0.intValue();
		}
	}

	/// <summary>
	/// Evaluate the preconditions, replacing the pattern with a simpler pattern.
	/// </summary>
	/// <param name="patternOptimization"> </param>
	/// <exception cref="XPathException"> if an error occurs
	/// @since 9.5 </exception>
	[LineNumberTable(new byte[] {73, 127, 1, 108, 110, 98})]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void evalPreconditions(PatternOptimizationEE patternOptimization)
	{
		foreach (Expression expr in preconditions)
		{
			// The adjunct is fetched again on each pass because the previous pass replaced the
			// pattern, so each precondition is applied to the result of the one before.
			PatternADJ pa = Adjunct.getPatternAdjunct(pattern);
			pattern = pa.evaluateAgainstBoolean(expr, patternOptimization);
		}
	}

	/// <summary>
	/// Optimize a rule for a specific node name.
	/// </summary>
	/// <param name="fingerprint"> the name fingerprint
	/// @since 9.2 </param>
	[LineNumberTable(new byte[] {88, 104, 108, 104, 99, 102, 145, 135})]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void optimizeForName(int fingerprint)
	{
		if (pattern != null)
		{
			PatternADJ pa = Adjunct.getPatternAdjunct(pattern);
			Pattern optimized = pa.optimizeForName(fingerprint);
			// A null result is replaced by a UniversalPattern, which takes the old pattern's
			// location info so that messages still point at the source.
			if (optimized == null)
			{
				optimized = new UniversalPattern();
				ExpressionTool.copyLocationInfo(pattern, optimized);
			}
			pattern = optimized;
		}
	}

	/// <summary>
	/// Optimize a rule for a specific node type.
	/// </summary>
	/// <param name="type"> the node type
	/// @since 9.2 </param>
	[LineNumberTable(new byte[] {107, 104, 108, 104, 99, 102, 145, 135})]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void optimizeForType(int type)
	{
		if (pattern != null)
		{
			PatternADJ pa = Adjunct.getPatternAdjunct(pattern);
			Pattern optimized = pa.optimizeForType(type);
			// Same fallback as optimizeForName: a null result becomes a UniversalPattern carrying
			// the old location.
			if (optimized == null)
			{
				optimized = new UniversalPattern();
				ExpressionTool.copyLocationInfo(pattern, optimized);
			}
			pattern = optimized;
		}
	}

	/// <summary>
	/// Optimize a rule for matching.
	/// </summary>
	[LineNumberTable(new byte[] {122, 104, 108, 140})]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public virtual void optimizePattern()
	{
		if (pattern != null)
		{
			PatternADJ pa = Adjunct.getPatternAdjunct(pattern);
			// The returned pattern replaces the current one as is, with no UniversalPattern
			// fallback.
			pattern = pa.optimizePattern();
		}
	}

} // end of class RuleOptimized

}
