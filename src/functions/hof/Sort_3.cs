using net.sf.saxon.expr;
using net.sf.saxon.expr.sort;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.functions.hof
{
	/// <summary>
	/// fn:sort#3: a stable sort of the items by the atomized values the key function returns,
	/// compared under the given collation.
	/// </summary>
	public class Sort_3 : SystemFunction
	{
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			Item collationArg = arguments[1].head();
			StringCollator collator = collationArg == null
				? context.getConfiguration().getCollation(NamespaceConstant.CODEPOINT_COLLATION_URI)
				: context.getConfiguration().getCollation(collationArg.getStringValue());
			if (collator == null)
			{
				throw new XPathException("Unknown collation " + collationArg.getStringValue(), "FOCH0002");
			}
			AtomicComparer comparer = new GenericAtomicComparer(collator, context);
			Function key = (Function)arguments[2].head();
			System.Collections.Generic.List<(Item item, GroundedValue key)> pairs = new System.Collections.Generic.List<(Item, GroundedValue)>();
			SequenceIterator iter = arguments[0].iterate();
			Item item;
			while ((item = iter.next()) != null)
			{
				pairs.Add((item, SequenceTool.toGroundedValue(Atomizer.getAtomizingIterator(dynamicCall(key, context, new Sequence[] { item }).iterate(), false))));
			}
			// A List sort is not stable, so ties are broken by the original position.
			int[] order = new int[pairs.Count];
			for (int i = 0; i < order.Length; i++)
			{
				order[i] = i;
			}
			System.Array.Sort(order, (a, b) =>
			{
				int c = compareKeys(pairs[a].key, pairs[b].key, comparer);
				return c != 0 ? c : a.CompareTo(b);
			});
			java.util.List result = new java.util.ArrayList();
			foreach (int i in order)
			{
				result.add(pairs[i].item);
			}
			return new SequenceExtent(result);
		}

		// Keys are compared item by item; a shorter key that is a prefix of a longer one sorts first.
		private static int compareKeys(GroundedValue a, GroundedValue b, AtomicComparer comparer)
		{
			int n = System.Math.Min(a.getLength(), b.getLength());
			for (int i = 0; i < n; i++)
			{
				int c = comparer.compareAtomicValues((AtomicValue)a.itemAt(i), (AtomicValue)b.itemAt(i));
				if (c != 0)
				{
					return c;
				}
			}
			return a.getLength().CompareTo(b.getLength());
		}
	}
}
