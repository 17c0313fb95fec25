/*
 * Picks one of several branch expressions by turning the atomic value of a subject expression into
 * a comparison key and looking that key up in a hash map. When the subject is empty or its key has
 * no entry, the default branch runs instead. SwitchCaseInfo first gathers the candidate values and
 * branch expressions, and makeIndex turns them into keys. The public constructor then merges
 * identical branch objects, so several keys can share one action index. The four evaluation
 * methods apply the same lookup and hand off to the chosen branch, while copy and export rebuild
 * or print the same map, using originalValues to recover each case's literal value.
 */
using IKVM.Attributes;
using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.expr.sort;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using System.Runtime.CompilerServices;

namespace com.weldelia.ee.optim
{
	[Implements(new string[] { "net.sf.saxon.expr.instruct.TailCallReturner", "net.sf.saxon.expr.instruct.ConditionalInstruction" })]
	public class SwitchExpression : Expression, TailCallReturner, ConditionalInstruction
	{
		// Mutable builder for the case table, where values and actions are parallel lists pairing
		// values[i] with actions[i]. The SwitchExpression constructor reads index, originalValues,
		// commonlhs, defaultAction and collation, so values and actions only take effect once
		// makeIndex has filled index.
		public class SwitchCaseInfo : Object
		{
			/// <summary>
			/// Maps each comparison key to the action expression chosen for it.
			/// </summary>
			[Signature("Ljava/util/HashMap<Lnet/sf/saxon/expr/sort/AtomicMatchKey;Lnet/sf/saxon/expr/Expression;>;")]
			public HashMap index;

			/// <summary>
			/// Keeps the atomic value that produced each key, so that export can write the literal
			/// rather than the key.
			/// </summary>
			[Signature("Ljava/util/HashMap<Lnet/sf/saxon/expr/sort/AtomicMatchKey;Lnet/sf/saxon/value/AtomicValue;>;")]
			public HashMap originalValues;

			/// <summary>
			/// Becomes the subject expression of the built switch.
			/// </summary>
			public Expression commonlhs;

			public BuiltInAtomicType commontype;

			public StringCollator collation;

			/// <summary>
			/// Case values, in the same order as actions.
			/// </summary>
			[Signature("Ljava/util/List<Lnet/sf/saxon/value/AtomicValue;>;")]
			public List values;

			[Signature("Ljava/util/List<Lnet/sf/saxon/expr/Expression;>;")]
			public List actions;

			public Expression defaultAction;

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[] { 161, 57, 104, 107, 107, 103, 103, 103, 107, 107 })]
			public SwitchCaseInfo()
			{
				index = new HashMap();
				originalValues = new HashMap();
				commonlhs = null;
				commontype = null;
				collation = null;
				values = new ArrayList();
				actions = new ArrayList();
				defaultAction = null;
			}

			/// <summary>
			/// Returns false as soon as any value cannot yield a key, either because the key is
			/// null or because NoDynamicContextException is thrown. In that case the entries
			/// already added for earlier values stay in index and originalValues. Keys are built
			/// with int.MaxValue in the timezone argument, since no dynamic context exists at this
			/// point.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				161, 73, 115, 114, 146, 147, 99, 101, 110, 110,
				252, 69, 2, 97, 226, 50, 233, 81
			})]
			public virtual bool makeIndex()
			{
				for (int i = 0; i < values.size(); i++)
				{
					AtomicValue atomicValue = (AtomicValue)values.get(i);
					Expression expression = (Expression)actions.get(i);
					try
					{
						AtomicMatchKey matchKey = atomicValue.getXPathComparable(false, collation, int.MaxValue);
						if (matchKey == null)
						{
							return false;
						}
						// On duplicate keys the first value wins. For example, values ["a","a"]
						// with actions [A,B] leave the key for "a" mapped to A, and B is never
						// entered.
						if (index.get(matchKey) == null)
						{
							index.put(matchKey, expression);
							originalValues.put(matchKey, atomicValue);
						}
					}
					catch (NoDynamicContextException)
					{
						return false;
					}
				}
				return true;
			}
		}

		// Subject operand, whose role (subjectRole) admits at most one atomic value.
		private Operand subjectOp;

		[Signature("Ljava/util/List<Lnet/sf/saxon/expr/Operand;>;")]
		private List actions;

		// Maps a comparison key to a position in actions, and several keys may share the same
		// position.
		[Signature("Ljava/util/Map<Lnet/sf/saxon/expr/sort/AtomicMatchKey;Ljava/lang/Integer;>;")]
		private Map map;

		// The same map instance is handed to every copy made by copy().
		[Signature("Ljava/util/Map<Lnet/sf/saxon/expr/sort/AtomicMatchKey;Lnet/sf/saxon/value/AtomicValue;>;")]
		private Map originalValues;

		private Operand defaultActionOp;

		private StringCollator collation;

		// Set only through setInstruction and reported unchanged by isInstruction.
		private bool instruction;

		internal static OperandRole subjectRole;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public static void initializeClass()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(118)]
		public virtual Expression getSubjectExpression()
		{
			return subjectOp.getChildExpression();
		}

		public virtual StringCollator getCollation()
		{
			return collation;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(138)]
		public virtual Expression getOtherwiseExpression()
		{
			return defaultActionOp.getChildExpression();
		}

		[Signature("()Ljava/util/Map<Lnet/sf/saxon/expr/sort/AtomicMatchKey;Ljava/lang/Integer;>;")]
		public virtual Map getCaseMap()
		{
			return map;
		}

		[Signature("()Ljava/util/List<Lnet/sf/saxon/expr/Operand;>;")]
		public virtual List getActions()
		{
			return actions;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			2, 104, 108, 119, 118, 123, 127, 9, 108, 108,
			99, 114, 122, 4, 232, 69, 101, 109, 152, 121,
			101, 119, 108
		})]
		public SwitchExpression(SwitchCaseInfo switchCaseInfo)
		{
			// Builds the action list from index, giving each distinct expression object one
			// Operand.
			originalValues = switchCaseInfo.originalValues;
			subjectOp = new Operand(this, switchCaseInfo.commonlhs, subjectRole);
			// Capacities are sized by the key count, which is an upper bound on the number of
			// distinct actions.
			map = new HashMap(switchCaseInfo.index.size());
			actions = new ArrayList(switchCaseInfo.index.size());
			// For each key, the inner scan looks for an existing operand holding the same
			// expression object, compared by reference, and reuses its position; otherwise the
			// expression is appended. For example, k1→A, k2→B, k3→A yields actions [A,B] with
			// k1→0, k2→1, k3→0, although the actual positions follow HashMap iteration order.
			// Because each object is appended at most once, the scan finds at most one match.
			Iterator iterator = switchCaseInfo.index.entrySet().iterator();
			while (iterator.hasNext())
			{
				Map.Entry entry = (Map.Entry)iterator.next();
				Expression expression = (Expression)entry.getValue();
				int i = -1;
				int position = 0;
				while (position < actions.size())
				{
					if (((Operand)actions.get(position)).getChildExpression() == expression)
					{
						i = position;
					}
					position++;
				}
				if (i == -1)
				{
					i = actions.size();
					actions.add(new Operand(this, expression, Choose.ACTION_ROLE));
				}
				map.put(entry.getKey(), Integer.valueOf(i));
			}
			defaultActionOp = new Operand(this, switchCaseInfo.defaultAction, Choose.ACTION_ROLE);
			collation = switchCaseInfo.collation;
		}

		// Used only by copy(). It copies caseMap into a new HashMap and copies each action's child
		// once more with an empty RebindingMap before wrapping it in an Operand owned by this
		// instance. It leaves originalValues unset, so copy() assigns it afterwards.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lnet/sf/saxon/expr/Expression;Ljava/util/Map<Lnet/sf/saxon/expr/sort/AtomicMatchKey;Ljava/lang/Integer;>;Ljava/util/List<Lnet/sf/saxon/expr/Operand;>;Lnet/sf/saxon/expr/Expression;Lnet/sf/saxon/lib/StringCollator;)V")]
		[LineNumberTable(new byte[] { 27, 104, 114, 108, 118, 123, 104, 57, 134, 98, 115, 104 })]
		private SwitchExpression(Expression subject, Map caseMap, List actionList, Expression defaultAction, StringCollator stringCollator)
		{
			subjectOp = new Operand(this, subject, subjectRole);
			map = new HashMap(caseMap);
			actions = new ArrayList(actionList.size());
			Iterator iterator = actionList.iterator();
			while (iterator.hasNext())
			{
				Operand operand = (Operand)iterator.next();
				actions.add(new Operand(this, operand.getChildExpression().copy(new RebindingMap()), Choose.ACTION_ROLE));
			}
			defaultActionOp = new Operand(this, defaultAction, Choose.ACTION_ROLE);
			collation = stringCollator;
		}

		// When the expression supports tail calls, its pending TailCall is returned unexecuted.
		// Otherwise the expression is processed here, and null is returned to mean nothing remains
		// to run.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			161, 27, 104, 143, 103
		})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		private TailCall doTailCall(Expression expression, XPathContext context)
		{
			if (expression is TailCallReturner)
			{
				return ((TailCallReturner)expression).processLeavingTail(context);
			}
			expression.process(context);
			return null;
		}

		public virtual void setInstruction(bool inst)
		{
			instruction = inst;
		}

		public override bool isInstruction()
		{
			return instruction;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(142)]
		public virtual Operand getAction(int index)
		{
			return (Operand)actions.get(index);
		}

		public virtual Operand getOtherwiseOperand()
		{
			return defaultActionOp;
		}

		// Lists the subject first, then the default branch, then the actions in index order.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[] { 105, 102, 109, 109, 109 })]
		[Signature("()Ljava/lang/Iterable<Lnet/sf/saxon/expr/Operand;>;")]
		public override Iterable operands()
		{
			ArrayList arrayList = new ArrayList();
			((List)arrayList).add(subjectOp);
			((List)arrayList).add(defaultActionOp);
			((List)arrayList).addAll(actions);
			return arrayList;
		}

		// The result is the union of the default's cardinality and every action's cardinality. The
		// loop stops early at ALLOWS_ZERO_OR_MORE, because a union with any further cardinality
		// leaves that value unchanged.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160, 67, 108, 127, 1, 114, 104, 130, 98
		})]
		protected internal override int computeCardinality()
		{
			int cardinality = this.getOtherwiseExpression().getCardinality();
			Iterator iterator = actions.iterator();
			while (iterator.hasNext())
			{
				Operand operand = (Operand)iterator.next();
				cardinality = Cardinality.union(cardinality, operand.getChildExpression().getCardinality());
				if (cardinality == StaticProperty.ALLOWS_ZERO_OR_MORE)
				{
					return cardinality;
				}
			}
			return cardinality;
		}

		public override bool allowExtractingCommonSubexpressions()
		{
			return false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160, 99, 102, 127, 1, 126, 98, 97, 179, 151,
			108
		})]
		public override Expression copy(RebindingMap rebindings)
		{
			// Action children are copied with the caller's rebindings, and the constructor then
			// copies each one again.
			ArrayList arrayList = new ArrayList();
			Iterator iterator = actions.iterator();
			while (iterator.hasNext())
			{
				Operand operand = (Operand)iterator.next();
				((List)arrayList).add(new Operand(this, operand.getChildExpression().copy(rebindings), Choose.ACTION_ROLE));
			}
			// The key map is passed as the source for a fresh HashMap, so the index positions
			// carry over unchanged.
			SwitchExpression switchExpression = new SwitchExpression(getSubjectExpression().copy(rebindings), map, arrayList, this.getOtherwiseExpression().copy(rebindings), collation);
			switchExpression.originalValues = originalValues;
			return switchExpression;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160, 123, 109, 109, 150, 107, 108, 127, 9, 109,
			119, 119, 124, 103, 101, 107, 108, 103
		})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void export(ExpressionPresenter expressionPresenter)
		{
			// Writes a "switch" element holding the collation (when not the codepoint one), the
			// subject, one "case" per key and then the default.
			expressionPresenter.startElement("switch", this);
			// This compares instances by reference, so the "coll" attribute is omitted only when
			// the exact codepoint collator instance is in use.
			if (collation != CodepointCollator.getInstance())
			{
				expressionPresenter.emitAttribute("coll", collation.getCollationURI());
			}
			expressionPresenter.setChildRole("value");
			this.getSubjectExpression().export(expressionPresenter);
			// Cases come out in key-set iteration order, and an action shared by several keys is
			// exported once for each of its keys.
			Iterator iterator = map.keySet().iterator();
			while (iterator.hasNext())
			{
				AtomicMatchKey atomicMatchKey = (AtomicMatchKey)iterator.next();
				expressionPresenter.startElement("case", this);
				Literal.exportAtomicValue((AtomicValue)originalValues.get(atomicMatchKey), expressionPresenter);
				int index = ((Integer)map.get(atomicMatchKey)).intValue();
				((Operand)actions.get(index)).getChildExpression().export(expressionPresenter);
				expressionPresenter.endElement();
			}
			expressionPresenter.setChildRole("default");
			this.getOtherwiseExpression().export(expressionPresenter);
			expressionPresenter.endElement();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160, 156, 108, 108, 108, 104, 113, 110, 98
		})]
		public override ItemType getItemType()
		{
			// Starts from the default branch's type and widens it to a common supertype with every
			// action's type.
			ItemType itemType = this.getOtherwiseExpression().getItemType();
			Iterator iterator = actions.iterator();
			TypeHierarchy typeHierarchy = this.getConfiguration().getTypeHierarchy();
			while (iterator.hasNext())
			{
				Expression childExpression = ((Operand)iterator.next()).getChildExpression();
				itemType = Type.getCommonSuperType(itemType, childExpression.getItemType(), typeHierarchy);
			}
			return itemType;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159, 70, 164, 127, 1, 111, 106, 136, 98, 120
		})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override Expression unordered(bool retainAllNodes, bool forStreaming)
		{
			// Rewrites each action in place, and replaces the child only when the rewrite returned
			// a different object.
			Iterator iterator = actions.iterator();
			while (iterator.hasNext())
			{
				Operand operand = (Operand)iterator.next();
				Expression expression = operand.getChildExpression().unordered(retainAllNodes, forStreaming);
				if (expression != operand.getChildExpression())
				{
					operand.setChildExpression(expression);
				}
			}
			// The default branch is replaced without checking whether the rewrite changed it, and
			// the method returns this switch, modified in place.
			defaultActionOp.setChildExpression(this.getOtherwiseExpression().unordered(retainAllNodes, forStreaming));
			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160, 203, 114, 99, 143, 116, 114, 99, 143
		})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override Item evaluateItem(XPathContext context)
		{
			// Reads the subject as a single item, where null means the subject was empty and the
			// default branch is used.
			AtomicValue atomicValue = (AtomicValue)getSubjectExpression().evaluateItem(context);
			if (atomicValue == null)
			{
				return getOtherwiseExpression().evaluateItem(context);
			}
			// At run time the key uses the context's implicit timezone and this switch's
			// collation. For example, with keys "a"→0 and "b"→1, a subject of "b" selects
			// actions[1].
			AtomicMatchKey xPathComparable = atomicValue.getXPathComparable(false, collation, context.getImplicitTimezone());
			Integer actionIndex = (Integer)map.get(xPathComparable);
			if (actionIndex == null)
			{
				return getOtherwiseExpression().evaluateItem(context);
			}
			return (Item)((Operand)actions.get(actionIndex.intValue())).getChildExpression().evaluateItem(context);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160, 233, 114, 99, 143, 116, 114, 99, 143
		})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[Signature("(Lnet/sf/saxon/expr/XPathContext;)Lnet/sf/saxon/om/SequenceIterator<*>;")]
		public override SequenceIterator iterate(XPathContext context)
		{
			// Selects the branch in the same way as evaluateItem and returns the chosen branch's
			// iterator without consuming it.
			AtomicValue atomicValue = (AtomicValue)this.getSubjectExpression().evaluateItem(context);
			if (atomicValue == null)
			{
				return this.getOtherwiseExpression().iterate(context);
			}
			AtomicMatchKey xPathComparable = atomicValue.getXPathComparable(false, collation, context.getImplicitTimezone());
			Integer actionIndex = (Integer)map.get(xPathComparable);
			if (actionIndex == null)
			{
				return this.getOtherwiseExpression().iterate(context);
			}
			return ((Operand)actions.get(actionIndex.intValue())).getChildExpression().iterate(context);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160, 254, 114, 99, 110, 129, 116, 114, 99, 142,
			159, 4
		})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void process(XPathContext context)
		{
			// Selects the branch in the same way as evaluateItem and pushes only the chosen
			// branch's output to the context.
			AtomicValue atomicValue = (AtomicValue)this.getSubjectExpression().evaluateItem(context);
			if (atomicValue == null)
			{
				this.getOtherwiseExpression().process(context);
				return;
			}
			AtomicMatchKey xPathComparable = atomicValue.getXPathComparable(false, collation, context.getImplicitTimezone());
			Integer actionIndex = (Integer)map.get(xPathComparable);
			if (actionIndex == null)
			{
				this.getOtherwiseExpression().process(context);
				return;
			}
			((Operand)actions.get(actionIndex.intValue())).getChildExpression().process(context);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			161, 13, 114, 99, 144, 116, 114, 99, 144
		})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public virtual TailCall processLeavingTail(XPathContext context)
		{
			// Selects the branch in the same way as evaluateItem, but routes every outcome through
			// doTailCall so that a branch's pending TailCall is passed up to the caller.
			AtomicValue atomicValue = (AtomicValue)getSubjectExpression().evaluateItem(context);
			if (atomicValue == null)
			{
				return doTailCall(getOtherwiseExpression(), context);
			}
			AtomicMatchKey xPathComparable = atomicValue.getXPathComparable(false, collation, context.getImplicitTimezone());
			Integer actionIndex = (Integer)map.get(xPathComparable);
			if (actionIndex == null)
			{
				return doTailCall(getOtherwiseExpression(), context);
			}
			return doTailCall(((Operand)actions.get(actionIndex.intValue())).getChildExpression(), context);
		}

		public override int getImplementationMethod()
		{
			return 7;
		}

		public override string getExpressionName()
		{
			return "switch";
		}

		public override string getStreamerName()
		{
			return "SwitchExpression";
		}

		[LineNumberTable(43)]
		static SwitchExpression()
		{
			// Base class initialisers run before subjectRole is built, because that constructor
			// uses types from those classes.
			Expression.__clinit();
			OperandRole.__clinit();
			// Declares the subject as an optional single atomic value, which matches the
			// AtomicValue casts and null checks in the evaluation methods.
			subjectRole = new OperandRole(0, OperandUsage.dkp, SequenceType.OPTIONAL_ATOMIC);
		}

		// Exposes subjectRole as a read-only property.
		public static OperandRole SUBJECT
		{
			[HideFromJava]
			get
			{
				return subjectRole;
			}
		}
	}
}
