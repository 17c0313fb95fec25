/*
 * Collects candidate precondition expressions for patterns, counts how often each is supplied, and
 * turns the frequent ones into Condition objects that a Matcher uses during rule search. Callers
 * feed expressions through addAll and then call process, which drops rarely used expressions and
 * groups comparisons on a tokenize call under one shared TokenizedCondition. After that,
 * getSortedConditions, getIndexes, export and makeRuleSearchState read the built conditions map.
 * The occurrences map is shared state: it drives the filtering and the descending sort, and it
 * supplies copied counts for tokenize-call keys. Static helpers give null-tolerant set algebra and
 * rewrite contains() with a string literal into a tokenizing comparison.
 */
#pragma warning disable 109

namespace com.weldelia.ee.pattern.preconditions 
{
	using System;
	
	
	[global::IKVM.Attributes.ImplementsAttribute(new string[] {"com.weldelia.ee.pattern.preconditions.PreconditionSet"})]
	public class RealPreconditions : global::java.lang.Object, global::com.weldelia.ee.pattern.preconditions.PreconditionSet
	{
		
		public static long diagTime;
		
		// Read by filterUsage for the preconditionMinUses threshold; it can be replaced through
		// setPatternOptimization.
		private global::com.weldelia.ee.pattern.PatternOptimizationEE patternOptimization;
		
		[global::IKVM.Attributes.Signature("Ljava/util/Collection<Lnet/sf/saxon/expr/Expression;>;")]
		internal global::java.util.Collection rawConditions;
		
		// Set by setIndexes to the running index counter's final value after every condition has
		// claimed its indexes; it stays zero until getIndexes runs.
		internal int rawConditionSize;
		
		[global::IKVM.Attributes.Signature("Ljava/util/Map<Lnet/sf/saxon/expr/Expression;Ljava/lang/Integer;>;")]
		internal global::java.util.Map occurrences;
		
		[global::IKVM.Attributes.Signature("Ljava/util/List<Lnet/sf/saxon/expr/Expression;>;")]
		internal global::java.util.List sorted;
		
		[global::IKVM.Attributes.Signature("Ljava/util/Map<Lnet/sf/saxon/expr/Expression;Lcom/weldelia/ee/pattern/preconditions/Condition;>;")]
		internal global::java.util.Map conditions;
		
		// Number of TokenizedCondition entries, taken by setIndexes from its tokenizer index
		// counter.
		internal int conditionSize;
		
		// Returns a new set of the elements found in both inputs. A null on either side gives an
		// empty set rather than null; for example, {a,b} and [b,c] give {b}.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {160, 96, 102, 102, 103, 136})]
		[global::IKVM.Attributes.Signature("(Ljava/util/Set<Lnet/sf/saxon/expr/Expression;>;Ljava/util/Collection<Lnet/sf/saxon/" +
		    "expr/Expression;>;)Ljava/util/Set<Lnet/sf/saxon/expr/Expression;>;")]
		public static global::java.util.Set intersect(global::java.util.Set eList1, global::java.util.Collection eList2)
		{
			
			global::java.util.HashSet s = new global::java.util.HashSet();
			if (eList1 != null && eList2 != null)
			{
				// Copies eList1 so that retainAll does not modify the caller's set.
				s = new global::java.util.HashSet(eList1);
				s.retainAll(eList2);
			}
			return s;
		}
		
		// Returns a new set holding eList1 minus eList2. A null eList1 gives an empty set, and a
		// null eList2 leaves a plain copy of eList1.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {160, 123, 102, 99, 104, 99, 168})]
		[global::IKVM.Attributes.Signature("(Ljava/util/Set<Lnet/sf/saxon/expr/Expression;>;Ljava/util/Set<Lnet/sf/saxon/expr" +
		    "/Expression;>;)Ljava/util/Set<Lnet/sf/saxon/expr/Expression;>;")]
		public static global::java.util.Set except(global::java.util.Set eList1, global::java.util.Set eList2)
		{
			
			global::java.util.HashSet s = new global::java.util.HashSet();
			if (eList1 != null)
			{
				s.addAll(eList1);
				if (eList2 != null)
				{
					s.removeAll(eList2);
				}
			}
			return s;
		}
		
		// Reduces e to literal true when tokenization is enabled, e is contains() with a
		// string-literal second argument, and the tokenizing rewrite of e equals the supplied
		// isTrue expression. Otherwise e is returned unchanged. patternOptimization must not be
		// null.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {160, 195, 105, 109, 109, 141})]
		public static global::net.sf.saxon.expr.Expression evaluatedFunction(global::net.sf.saxon.expr.Expression e, global::net.sf.saxon.expr.Expression isTrue, global::com.weldelia.ee.pattern.PatternOptimizationEE patternOptimization)
		{
			
			// isContainsLiteral is tested before makeTokenizingComparison because that method
			// casts e to FunctionCall and reads argument 1 as a StringLiteral, which would throw
			// for other expression shapes.
			if (patternOptimization.isUseTokenization() && isContainsLiteral(e) && global::java.lang.Object.instancehelper_equals(((global::java.lang.Object) makeTokenizingComparison(((global::net.sf.saxon.expr.FunctionCall) e))), isTrue))
			{
				return global::net.sf.saxon.expr.Literal.makeLiteral(global::net.sf.saxon.value.BooleanValue.TRUE);
			}
			return e;
		}
		
		// Maps each expression through the single-expression applyAxis into a new set. A null set
		// gives null, not an empty set, which differs from the other set helpers.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {159, 77, 131, 99, 102, 123, 110, 98, 130})]
		[global::IKVM.Attributes.Signature("(BLjava/util/Set<Lnet/sf/saxon/expr/Expression;>;)Ljava/util/Set<Lnet/sf/saxon/expr" +
		    "/Expression;>;")]
		public static global::java.util.Set applyAxis(byte axis, global::java.util.Set exps)
		{
			
			if (exps != null)
			{
				global::java.util.HashSet newExps = new global::java.util.HashSet();
				global::java.util.Iterator it = exps.iterator();
				while (it.hasNext())
				{
					global::net.sf.saxon.expr.Expression e = ((global::net.sf.saxon.expr.Expression) it.next());
					// Results that are equal collapse in the HashSet, so the output can be smaller
					// than exps.
					newExps.add(applyAxis(axis, e));
				}
				return newExps;
			}
			return null;
		}
		
		// True only when e is a constant boolean literal whose value is true.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(323)]
		public static bool isTrue(global::net.sf.saxon.expr.Expression e)
		{
			return global::net.sf.saxon.expr.Literal.isConstantBoolean(e, true);
		}
		
		// Keeps only the raw conditions that were passed to addAll at least preconditionMinUses
		// times. For example, with a minimum of 2, an expression counted 3 times stays and one
		// counted once is dropped.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {109, 108, 102, 127, 1, 121, 136, 98, 103})]
		private void filterUsage()
		{
			
			int min = patternOptimization.preconditionMinUses;
			global::java.util.HashSet toPush = new global::java.util.HashSet();
			global::java.util.Iterator it = rawConditions.iterator();
			while (it.hasNext())
			{
				global::net.sf.saxon.expr.Expression pre = ((global::net.sf.saxon.expr.Expression) it.next());
				// Every rawConditions entry arrived through addAll, which also counted it, so this
				// lookup finds an entry to unbox.
				if (((global::java.lang.Integer) occurrences.get(pre)).intValue() >= min)
				{
					toPush.add(pre);
				}
			}
			rawConditions = toPush;
		}
		
		// Builds the conditions map from the filtered raw conditions, so it must run after
		// filterUsage. A comparison whose left side is a Tokenize_3 call joins a
		// TokenizedCondition keyed by that call. Every other expression gets an
		// ExpressionCondition keyed by itself. Finally rawConditions is replaced with a new empty
		// set.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {45, 107, 102, 127, 4, 108, 113, 115, 105, 104, 116, 153, 127, 0, 98, 115, 105, 104, 148, 223, 0, 101, 103})]
		private void lookForTokens()
		{
			
			conditions = new global::java.util.HashMap();
			global::java.util.HashSet toPush = new global::java.util.HashSet();
			global::java.util.Iterator it = rawConditions.iterator();
			while (it.hasNext())
			{
				global::net.sf.saxon.expr.Expression pre = ((global::net.sf.saxon.expr.Expression) it.next());
				
				if (isTokenizeCompare(pre))
				{
					// These casts hold because isTokenizeCompare has just confirmed a
					// GeneralComparison whose left operand is a tokenize call.
					global::net.sf.saxon.expr.SystemFunctionCall tokenizeCall = ((global::net.sf.saxon.expr.SystemFunctionCall) ((global::net.sf.saxon.expr.GeneralComparison) pre).getLhsExpression());
					global::com.weldelia.ee.pattern.preconditions.Condition existingConditions = ((global::com.weldelia.ee.pattern.preconditions.Condition) conditions.get(tokenizeCall));
					if (existingConditions == null)
					{
						existingConditions = new TokenizedCondition(tokenizeCall);
						conditions.put(tokenizeCall, ((global::com.weldelia.ee.pattern.preconditions.TokenizedCondition) existingConditions));
						// The tokenize-call key has no count of its own, so it takes the count of
						// the first comparison grouped under it, in hash iteration order. Without
						// it, the comparator in getSortedConditions would find no count for this
						// key.
						occurrences.put(tokenizeCall, ((global::java.lang.Integer) occurrences.get(pre)));
					}
					// Comparisons of the same tokenize call against different values, such as 'a'
					// and 'b', are all added to this one shared condition.
					existingConditions.add(pre);
				}
				else
				{
					// Non-tokenize expressions are keyed by themselves, so equal expressions reuse
					// one ExpressionCondition.
					global::com.weldelia.ee.pattern.preconditions.Condition existingConditions = ((global::com.weldelia.ee.pattern.preconditions.Condition) conditions.get(pre));
					if (existingConditions == null)
					{
						existingConditions = new ExpressionCondition(pre);
						conditions.put(pre, ((global::com.weldelia.ee.pattern.preconditions.ExpressionCondition) existingConditions));
					}
					existingConditions.add(pre);
				}
			}
			rawConditions = toPush;
		}
		
		// True for a general comparison whose left-hand operand is a call on Tokenize_3. The
		// right-hand side is not examined.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {72, 110, 53})]
		private bool isTokenizeCompare(global::net.sf.saxon.expr.Expression e)
		{
			return e is global::net.sf.saxon.expr.GeneralComparison && ((global::net.sf.saxon.expr.GeneralComparison) e).getLhsExpression().isCallOn(global::ikvm.runtime.Util.getClassFromTypeHandle(typeof(global::net.sf.saxon.functions.Tokenize_3).TypeHandle));
		}
		
		// Lists the conditions keys in descending occurrence count and caches the list in sorted.
		// For example, keys counted 3, 1 and 2 come out ordered 3, 2, 1. Ties keep no defined
		// order, because the keys come from a HashMap.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {82, 104, 107, 127, 6, 109, 194, 146})]
		[global::IKVM.Attributes.Signature("()Ljava/util/List<Lnet/sf/saxon/expr/Expression;>;")]
		public virtual global::java.util.List getSortedConditions()
		{
			
			if (sorted == null)
			{
				sorted = new global::java.util.ArrayList();
				global::java.util.Iterator it = conditions.keySet().iterator();
				while (it.hasNext())
				{
					global::net.sf.saxon.expr.Expression condition = ((global::net.sf.saxon.expr.Expression) it.next());
					sorted.add(condition);
				}
				global::java.util.Collections.sort(sorted, new compareOccurrences(this, ((CompareOccurrencesAccess) null)));
			}
			return sorted;
		}
		
		// Walks the sorted conditions and gives each TokenizedCondition the next tokenizer index.
		// Every condition receives the running counter through setIndex, and the walk continues
		// from the value setIndex returns. For example, a TokenizedCondition followed by an
		// ExpressionCondition gets tokenizer index 0, and conditionSize ends as 1.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {120, 98, 130, 127, 1, 115, 105, 145, 105, 98, 103, 103})]
		private void setIndexes()
		{
			
			int ctr = 0;
			int tokenSetIndex = 0;
			global::java.util.Iterator it = getSortedConditions().iterator();
			while (it.hasNext())
			{
				global::net.sf.saxon.expr.Expression pre = ((global::net.sf.saxon.expr.Expression) it.next());
				global::com.weldelia.ee.pattern.preconditions.Condition cond = ((global::com.weldelia.ee.pattern.preconditions.Condition) conditions.get(pre));
				if (cond is global::com.weldelia.ee.pattern.preconditions.TokenizedCondition)
				{
					global::com.weldelia.ee.pattern.preconditions.TokenizedCondition tokenCond = (global::com.weldelia.ee.pattern.preconditions.TokenizedCondition) cond;
					tokenCond.setTokenizerIndex(tokenSetIndex++);
				}
				ctr = cond.setIndex(ctr);
			}
			// The counter's final value becomes rawConditionSize.
			rawConditionSize = ctr;
			conditionSize = tokenSetIndex;
		}
		
		// Returns a new set with the elements of both inputs. Each null input counts as empty, so
		// two nulls give an empty set.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {160, 105, 102, 99, 136, 99, 136})]
		[global::IKVM.Attributes.Signature("(Ljava/util/Set<Lnet/sf/saxon/expr/Expression;>;Ljava/util/Set<Lnet/sf/saxon/expr" +
		    "/Expression;>;)Ljava/util/Set<Lnet/sf/saxon/expr/Expression;>;")]
		public static global::java.util.Set union(global::java.util.Set eList1, global::java.util.Set eList2)
		{
			
			global::java.util.HashSet s = new global::java.util.HashSet();
			if (eList1 != null)
			{
				s.addAll(eList1);
			}
			if (eList2 != null)
			{
				s.addAll(eList2);
			}
			return s;
		}
		
		// Builds a FilterExpression over an AxisExpression on the given axis with
		// NodeKindTest.glc, using e as the filter. It returns null only when e is null, because
		// the type test fails only for null.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {159, 73, 99, 104, 113, 104, 130})]
		public static global::net.sf.saxon.expr.Expression applyAxis(byte axis, global::net.sf.saxon.expr.Expression e)
		{
			
			if (e is global::net.sf.saxon.expr.Expression)
			{
				global::net.sf.saxon.expr.AxisExpression ae = new global::net.sf.saxon.expr.AxisExpression(axis, global::net.sf.saxon.pattern.NodeKindTest.glc);
				global::net.sf.saxon.expr.FilterExpression filterExpression = new global::net.sf.saxon.expr.FilterExpression(ae, e);
				return filterExpression;
			}
			return null;
		}
		
		// True when e is a call on contains and its second argument is a string literal; this is
		// exactly the shape makeTokenizingComparison requires.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(292)]
		public static bool isContainsLiteral(global::net.sf.saxon.expr.Expression e)
		{
			return e.isCallOn(global::ikvm.runtime.Util.getClassFromTypeHandle(typeof(global::net.sf.saxon.functions.Contains).TypeHandle)) && ((global::net.sf.saxon.expr.FunctionCall) e).getArg(1) is global::net.sf.saxon.expr.StringLiteral;
		}
		
		// Rewrites contains(x, literal) as a general comparison between tokenize(x, '\s+') and the
		// literal with leading and trailing whitespace removed, using a codepoint collator. For
		// example, contains($a, ' red ') becomes tokenize($a, '\s+') compared with 'red' via
		// Token.FEQ.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {160, 182, 109, 127, 17, 104, 117, 126, 116, 108, 109, 119})]
		public static global::net.sf.saxon.expr.Expression makeTokenizingComparison(global::net.sf.saxon.expr.FunctionCall f)
		{
			
			global::net.sf.saxon.expr.StringLiteral s = ((global::net.sf.saxon.expr.StringLiteral) f.getArg(1));
			// Strips whitespace at both ends only; inner spaces stay, so ' a b ' becomes 'a b'.
			string temp = global::java.lang.String.instancehelper_replaceAll(s.getStringValue(), "^\\s+|\\s+$", "");
			global::java.lang.CharSequence normS = ((global::java.lang.CharSequence)temp);
			global::net.sf.saxon.expr.StringLiteral pattern = new global::net.sf.saxon.expr.StringLiteral(normS);
			// Copies the first argument with a fresh RebindingMap so that the new tree does not
			// share that node with f. The second slot is filled below.
			global::net.sf.saxon.expr.Expression[] args = new global::net.sf.saxon.expr.Expression[2] {f.getArg(0).copy(new global::net.sf.saxon.expr.parser.RebindingMap()), null};
			temp = "\\s+";
			normS = ((global::java.lang.CharSequence)temp);
			args[1] = new global::net.sf.saxon.expr.StringLiteral(normS);
			global::net.sf.saxon.expr.Expression newExp = global::net.sf.saxon.functions.SystemFunction.makeCall("tokenize", f.getRetainedStaticContext(), args);
			global::net.sf.saxon.expr.GeneralComparison gc = new global::net.sf.saxon.expr.GeneralComparison(newExp, global::net.sf.saxon.expr.parser.Token.FEQ, pattern);
			// The comparison reuses f's retained static context, just as the tokenize call does.
			gc.setRetainedStaticContext(f.getRetainedStaticContext());
			gc.setAtomicComparer(global::net.sf.saxon.expr.sort.AtomicSortComparer.makeSortComparer(global::net.sf.saxon.expr.sort.CodepointCollator.getInstance(), 513, null));
			return gc;
		}
		
		public virtual void setPatternOptimization(global::com.weldelia.ee.pattern.PatternOptimizationEE p)
		{
			this.patternOptimization = p;
		}
		
		public virtual int getRawConditionSize()
		{
			return rawConditionSize;
		}
		
		// Starts with empty collections and no cached sort; sorted stays null until
		// getSortedConditions first runs.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {5, 232, 50, 235, 70, 103, 139, 135, 107, 167, 103})]
		public RealPreconditions(global::com.weldelia.ee.pattern.PatternOptimizationEE patternOptimization) : base()
		{
			rawConditions = new global::java.util.HashSet();
			rawConditionSize = 0;
			occurrences = new global::java.util.HashMap();
			sorted = null;
			conditions = new global::java.util.HashMap();
			conditionSize = 0;
			this.patternOptimization = patternOptimization;
		}
		
		// Adds each expression to the distinct raw set and increments its count once per
		// occurrence, including repeats within one call and across calls. For example, passing [e,
		// e] and then [e] leaves e once in rawConditions with a count of 3. A null collection is
		// ignored. These calls belong before process.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {16, 102, 109, 123, 114, 99, 137, 142, 110, 130})]
		[global::IKVM.Attributes.Signature("(Ljava/util/Collection<Lnet/sf/saxon/expr/Expression;>;)V")]
		public virtual void addAll(global::java.util.Collection expressions)
		{
			
			if (expressions != null)
			{
				rawConditions.addAll(expressions);
				global::java.util.Iterator it = expressions.iterator();
				while (it.hasNext())
				{
					global::net.sf.saxon.expr.Expression exp = ((global::net.sf.saxon.expr.Expression) it.next());
					global::java.lang.Integer count = ((global::java.lang.Integer) occurrences.get(exp));
					if (count == null)
					{
						count = new global::java.lang.Integer(1);
					}
					else
					{
						count = global::java.lang.Integer.valueOf(count.intValue() + 1);
					}
					occurrences.put(exp, count);
				}
			}
		}
		
		// Returns a new Matcher bound to this precondition set and the given mode.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(86)]
		public virtual global::com.weldelia.ee.pattern.preconditions.Matcher makeRuleSearchState(global::net.sf.saxon.trans.SimpleMode mode)
		{
			return new Matcher(this, mode);
		}
		
		// filterUsage must run first, because lookForTokens builds conditions from the already
		// filtered rawConditions.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {40, 102, 104})]
		public virtual void process()
		{
			filterUsage();
			lookForTokens();
		}
		
		// Returns the recorded occurrence count, or 0 for an expression that was never counted.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {77, 114})]
		public virtual int count(global::net.sf.saxon.expr.Expression e)
		{
			global::java.lang.Integer res = ((global::java.lang.Integer) occurrences.get(e));
			return res != null?res.intValue():0;
		}
		
		// Reassigns all indexes through setIndexes on every call, then merges each condition's own
		// index map into one. Where two conditions supply the same key, the one merged later wins.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {160, 71, 102, 102, 127, 6, 108, 98})]
		[global::IKVM.Attributes.Signature("()Ljava/util/Map<Lnet/sf/saxon/expr/Expression;Ljava/lang/Integer;>;")]
		public virtual global::java.util.Map getIndexes()
		{
			
			setIndexes();
			global::java.util.HashMap map = new global::java.util.HashMap();
			global::java.util.Iterator it = conditions.values().iterator();
			while (it.hasNext())
			{
				global::com.weldelia.ee.pattern.preconditions.Condition cond = ((global::com.weldelia.ee.pattern.preconditions.Condition) it.next());
				map.putAll(cond.getIndexes());
			}
			return map;
		}
		
		// Writes a c.pre element that wraps each condition's own export, and writes nothing when
		// there are no conditions.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {160, 81, 109, 108, 104, 127, 6, 103, 130, 135})]
		[global::IKVM.Attributes.Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		public virtual void export(global::net.sf.saxon.trace.ExpressionPresenter @out)
		{
			
			if (!conditions.isEmpty())
			{
				@out.startElement("c.pre");
				if (conditions != null)
				{
					global::java.util.Iterator it = conditions.values().iterator();
					while (it.hasNext())
					{
						global::com.weldelia.ee.pattern.preconditions.Condition v = ((global::com.weldelia.ee.pattern.preconditions.Condition) it.next());
						
						v.export(@out);
					}
				}
				@out.endElement();
			}
		}
		
		// Returns the symmetric difference, computed as union minus intersect; {a,b} and {b,c}
		// give {a,c}. A null input acts as empty, so null and {c} give {c}.
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[] {160, 141, 104, 110})]
		[global::IKVM.Attributes.Signature("(Ljava/util/Set<Lnet/sf/saxon/expr/Expression;>;Ljava/util/Set<Lnet/sf/saxon/expr" +
		    "/Expression;>;)Ljava/util/Set<Lnet/sf/saxon/expr/Expression;>;")]
		public static global::java.util.Set difference(global::java.util.Set eList1, global::java.util.Set eList2)
		{
			
			global::java.util.Set ret = union(eList1, eList2);
			ret.removeAll(((global::java.util.Collection) intersect(eList1, eList2)));
			return ret;
		}
		
		// Orders expressions by descending occurrence count, read from the owning instance's
		// occurrences map. Every compared key must have a count, or unboxing the missing value
		// fails.
		[global::IKVM.Attributes.InnerClass((string)null, global::IKVM.Attributes.Modifiers.Private)]
		[global::IKVM.Attributes.Implements(new string[] {"java.util.Comparator"})]
		[global::IKVM.Attributes.Signature("Ljava/lang/Object;Ljava/util/Comparator<Lnet/sf/saxon/expr/Expression;>;")]
		[global::IKVM.Attributes.SourceFile("RealPreconditions.java")]
		[global::IKVM.Attributes.ModifiersAttribute(global::IKVM.Attributes.Modifiers.Super)]
		internal sealed class compareOccurrences : global::java.lang.Object, global::java.util.Comparator
		{
			
			[global::IKVM.Attributes.ModifiersAttribute(global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Synthetic)]
			internal readonly global::com.weldelia.ee.pattern.preconditions.RealPreconditions outer;
			
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.LineNumberTable(149)]
			private compareOccurrences(global::com.weldelia.ee.pattern.preconditions.RealPreconditions owner) : base()
			{
				outer = owner;
			}
			
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.LineNumberTable(154)]
			public int compare(global::net.sf.saxon.expr.Expression e1, global::net.sf.saxon.expr.Expression e2)
			{
				// Subtracting e1's count from e2's puts higher counts first: counts 3 and 1 give 1
				// - 3 = -2, so e1 sorts ahead.
				return ((global::java.lang.Integer) outer.occurrences.get(e2)).intValue() - ((global::java.lang.Integer) outer.occurrences.get(e1)).intValue();
			}
			
			// Untyped entry point used by Collections.sort; it casts both arguments to Expression
			// and defers to the typed compare.
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.ModifiersAttribute(global::IKVM.Attributes.Modifiers.Bridge | global::IKVM.Attributes.Modifiers.Public | global::IKVM.Attributes.Modifiers.Synthetic)]
			[global::IKVM.Attributes.LineNumberTable(149)]
			public int compare(object first, object second)
			{
				return compare(((global::net.sf.saxon.expr.Expression) first)
				, ((global::net.sf.saxon.expr.Expression) second)
				);
			}
			
			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.ModifiersAttribute(global::IKVM.Attributes.Modifiers.Synthetic)]
			[global::IKVM.Attributes.LineNumberTable(149)]
			internal compareOccurrences(global::com.weldelia.ee.pattern.preconditions.RealPreconditions owner, CompareOccurrencesAccess unused) : this(owner)
			{
			}
			
			[global::IKVM.Attributes.HideFromJava]
			bool global::java.util.Comparator.equals(object __obj)
			{
				return global::java.lang.Object.instancehelper_equals(this, __obj);
			}
		}
	}
}
