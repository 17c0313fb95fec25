/*
 * Computes and stores the value an accumulator holds at each node of one document, so that later
 * lookups need no re-evaluation. buildIndex evaluates the initial value, then walks the tree
 * depth-first from the document node. At each node the matching pre-descent rule runs before the
 * children and the matching post-descent rule runs after them, with the running value passed
 * along. Each rule result is appended to values as a DataPoint keyed by a Visit, meaning a node
 * plus a pre- or post-descent flag. getValue then binary-searches that list, so buildIndex must
 * run first.
 */
using System;
using System.Runtime.CompilerServices;
using ikvm.runtime;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.trans.rules;
using net.sf.saxon.tree.iter;
using net.sf.saxon.value;
using IKVM.Attributes;
using Modifiers = global::IKVM.Attributes.Modifiers;


namespace com.weldelia.xslt3.instruct
{
	[Implements(new string[]
	{
		"com.weldelia.xslt3.instruct.IAccumulatorData"
	})]
	public class AccumulatorData : java.lang.Object, IAccumulatorData
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public static void __clinit()
		{
		}
		
		// When true, the controller null check in processRule is skipped; it is set once, from the
		// class's assertion status, in the static constructor.
		[Modifiers(Modifiers.Static | Modifiers.Final | Modifiers.Synthetic)]
		internal static bool assertionsDisabled;

		[LineNumberTable(25)]
		static AccumulatorData()
		{
			assertionsDisabled = !ikvm.@internal.ClassLiteral<AccumulatorData>.Value.desiredAssertionStatus();
		}
		
		private Accumulator accumulator;
		
		// Entries appear in the order the traversal records them; search relies on this being
		// ascending compareTo order of their Visit keys.
		[Signature("Ljava/util/List<Lcom/weldelia/xslt3/instruct/AccumulatorData$DataPoint;>;")]
		private java.util.List values;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159, 172, 8, 171, 103
		})]
		public AccumulatorData(Accumulator acc)
		{
			values = new java.util.ArrayList();
			accumulator = acc;
		}
		
		// Seeds the list with the initial value at the document's pre-descent visit, runs the
		// traversal, then records the final value at the document's post-descent visit.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			4, 108, 103, 108, 108, 104, 110, 122, 108, 122, 
			146
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public virtual void buildIndex(NodeInfo doc, 
			XPathContext context)
		{
			Expression initial = accumulator.getInitialValueExpression();
			XPathContextMajor xPathContextMajor = context.newContext();
			SlotManager slotManagerForInitialValueExpression = accumulator.getSlotManagerForInitialValueExpression();
			// The frame is sized to the initial-value expression's variable count so any locals it
			// declares have slots.
			xPathContextMajor.setStackFrame(slotManagerForInitialValueExpression, new Sequence[slotManagerForInitialValueExpression.getNumberOfVariables()]);
			// The iterator is read fully into a grounded value so it can be stored and reused.
			GroundedValue val = SequenceExtent.makeSequenceExtent(initial.iterate(xPathContextMajor));
			values.add(new DataPoint(new Visit(doc, false), val));
			Sequence value = visit(doc, val, context);
			values.add(new DataPoint(new Visit(doc, true), value));
			((java.util.ArrayList)values).trimToSize();
		}

		// Returns the value after this node's subtree and its post-descent rule; when no rule
		// matches, the value passes through unchanged and nothing is recorded.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			40, 115, 99, 173, 136, 106, 141, 115, 99, 173
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		private Sequence visit(NodeInfo elem, 
			Sequence value, XPathContext context)
		{
			Rule rule = accumulator.getPreDescentRules().getRule(elem, context);
			if (rule != null)
			{
				value = processRule(rule, elem, false, value, context);
			}
			// Each child is visited in turn, and the value one child returns becomes the input for
			// the next.
			AxisIterator children = elem.iterateAxis((byte)3);
			while (true)
			{
				NodeInfo child;
				if ((child = children.next()) == null)
				{
					break;
				}
				value = visit(child, value, context);
			}
			rule = accumulator.getPostDescentRules().getRule(elem, context);
			if (rule != null)
			{
				value = processRule(rule, elem, true, value, context);
			}
			return value;
		}
		
		// Evaluates one rule's new-value expression for node, records the result under that node's
		// visit and returns it as the new running value.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159, 112, 98, 108, 103, 104, 104, 118, 104, 104, 
			108, 105, 113, 107, 140, 122
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		private Sequence processRule(Rule rule, NodeInfo node, 
			bool isPostDescent, Sequence value, XPathContext context)
		{
			AccumulatorRule accumulatorRule = (AccumulatorRule)rule.getAction();
			Expression compiledAction = accumulatorRule.getNewValueExpression();
			XPathContextMajor c2 = context.newCleanContext();
			net.sf.saxon.Controller controller = c2.getController();
			if (!assertionsDisabled && controller == null)
			{
				throw new java.lang.AssertionError();
			}
			// The node becomes the context item for the rule's expression.
			ManualIterator val = new ManualIterator(node);
			c2.setCurrentIterator(val);
			c2.openStackFrame(accumulatorRule.getStackFrameMap());
			// Slot 0 carries the value accumulated so far into the rule's expression.
			c2.setLocalVariable(0, value);
			c2.setCurrentComponent(accumulator.getDeclaringComponent());
			c2.setTemporaryOutputState(130);
			value = ExpressionTool.evaluate(compiledAction, 8, c2, 100);
			values.add(new DataPoint(new Visit(node, isPostDescent), value));
			return value;
		}
		
		// Narrows [start, end] until one index remains. Example: with four entries v0<v1<v2<v3 and
		// a visit lying between v1 and v2, (0,4) gives mid 2, so (0,2); mid 1 and visit > v1, so
		// (2,2); visit < v2, so v1's value is returned.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			120, 132, 125, 100, 153, 183, 102, 127, 0, 140
		})]
		private Sequence search(int start, int end, Visit visit)
		{
			if (start == end)
			{
				// If the visit sorts before the entry found, the nearest earlier entry holds the
				// value in force at that point.
				int comparison = visit.compareTo(((DataPoint)values.get(start)).visit);
				if (comparison < 0)
				{
					return ((DataPoint)values.get(start - 1)).value;
				}
				return ((DataPoint)values.get(start)).value;
			}
			int mid = (start + end) / 2;
			if (visit.compareTo(((DataPoint)values.get(mid)).visit) <= 0)
			{
				return search(start, mid, visit);
			}
			return search(mid + 1, end, visit);
		}
		
		public virtual Accumulator getAccumulator()
		{
			return accumulator;
		}
		
		// Looks up the value in force at node, either before (postDescent false) or after its
		// descendants.
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159, 104, 98, 104, 148
		})]
		public virtual Sequence getValue(NodeInfo node, bool postDescent)
		{
			Visit item = new Visit(node, postDescent);
			Sequence result = search(0, values.size(), item);
			return result;
		}

		[InnerClass(null, Modifiers.Final | Modifiers.Super)]
		[SourceFile("AccumulatorData.java")]
		[Modifiers(Modifiers.Super)]
		internal sealed class DataPoint : java.lang.Object
		{
			public Visit visit;

			public Sequence value;
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				160, 153, 104, 103, 103
			})]
			public DataPoint(Visit visit, Sequence value)
			{
				this.visit = visit;
				this.value = value;
			}
		}

		[Implements(new string[]
		{
			"java.lang.Comparable"
		})]
		[Signature("Ljava/lang/Object;Ljava/lang/Comparable<Lcom/weldelia/xslt3/instruct/AccumulatorData$Visit;>;")]
		[InnerClass(null, Modifiers.Final | Modifiers.Super)]
		[SourceFile("AccumulatorData.java")]
		[Modifiers(Modifiers.Super)]
		internal sealed class Visit : java.lang.Object, java.lang.Comparable
		{
			public NodeInfo node;
			
			public bool isPostDescent;
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				159, 92, 162, 104, 103, 103
			})]
			public Visit(NodeInfo node, bool isPostDescent)
			{
				this.node = node;
				this.isPostDescent = isPostDescent;
			}
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				160, 102, 114, 159, 29, 110, 130, 173, 130, 130, 
				141, 141
			})]
			public int compareTo(Visit other)
			{
				switch (node.comparePosition(other.node))
				{
				// Same code in both visits: equal flags are equal, otherwise the pre-descent visit
				// sorts first.
				case 12:
					if (isPostDescent == other.isPostDescent)
					{
						return 0;
					}
					return (!isPostDescent) ? -1 : 1;
				case 10:
					return -1;
				case 6:
					return 1;
				// For this code the order depends only on this visit's flag: pre-descent gives -1,
				// post-descent gives 1.
				case 0:
					return (!isPostDescent) ? -1 : 1;
				// For this code the order depends only on the other visit's flag.
				case 4:
					return (!other.isPostDescent) ? 1 : -1;
				case 1:
				case 3:
				case 5:
				case 7:
				case 9:
				case 11:
				// Any other position code raises IllegalStateException.
				default:
					throw new java.lang.IllegalStateException();
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[Modifiers(Modifiers.Public | Modifiers.Bridge | Modifiers.Synthetic)]
			[LineNumberTable(199)]
			public int compareTo(object obj)
			{
				return compareTo((Visit)obj);
			}
			
			[HideFromJava]
			int System.IComparable.CompareTo(object obj)
			{
				return compareTo(obj);
			}
		}
	}
}
