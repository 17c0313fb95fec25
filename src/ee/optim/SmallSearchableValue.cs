/*
 * Finds which of a small, fixed set of items have a computed key equal to any of a set of search
 * keys, by scanning every item rather than building an index. findItems gathers the search keys
 * into a list and picks one of two comparers based on convertUntypedToOther. It then walks the
 * items with a tracked focus, evaluating the key expression for each item and comparing every
 * resulting key against every search key. AtomicValueCollector drains the iterators into lists,
 * and each comparer delegates to a static helper.
 */
namespace com.weldelia.ee.optim
{
	internal class SmallSearchableValue : SearchableValue
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal SmallSearchableValue(net.sf.saxon.om.Item[] items, int count)
		{
			value = items;
			// The count is stored as the inherited end alongside the array, so the array is not
			// assumed to be exactly the item count.
			end = count;
		}

		/// <summary>
		/// Too few items to be worth an index: each item's keys are compared with each search key.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override net.sf.saxon.om.SequenceIterator findItems(net.sf.saxon.expr.Expression use, net.sf.saxon.om.SequenceIterator values, bool convertUntypedToOther, bool firstOnly, net.sf.saxon.expr.sort.AtomicComparer comparer, net.sf.saxon.expr.XPathContext context)
		{
			java.util.List keys = new java.util.ArrayList();
			// Search keys are drained once into a list so that every item is checked against the
			// same keys without re-reading the iterator.
			values.forEachOrFail(new AtomicValueCollector(keys));
			SmallSearchableValue.EqualityComparer equality = convertUntypedToOther ? new GeneralEqualityComparer(comparer, context, use) : new ValueEqualityComparer(comparer);
			java.util.List found = new java.util.ArrayList();
			// The new major context with a tracked focus makes each scanned item the context item
			// when use is evaluated, leaving the caller's focus unchanged.
			net.sf.saxon.expr.XPathContextMajor context2 = context.newContext();
			net.sf.saxon.om.FocusIterator iterator = context2.trackFocus(iterate());
			net.sf.saxon.om.Item item;
			while ((item = iterator.next()) != null)
			{
				java.util.List itemKeys = new java.util.ArrayList();
				// An item can yield several keys or none. With none, the loops below never run and
				// the item does not match.
				use.iterate(context2).forEachOrFail(new AtomicValueCollector(itemKeys));
				bool matched = false;
				// Both loops stop at the first match. For example, with item keys (a, b) and
				// search keys (x, b), the pairs tried are a-x, a-b, b-x, b-b, and the last one
				// ends the search.
				for (int i = 0; i < itemKeys.size() && !matched; i++)
				{
					for (int j = 0; j < keys.size() && !matched; j++)
					{
						matched = equality.compare((net.sf.saxon.value.AtomicValue)itemKeys.get(i), (net.sf.saxon.value.AtomicValue)keys.get(j));
					}
				}
				if (matched)
				{
					found.add(item);
					// With firstOnly, the scan stops after the first matching item, so the list
					// holds at most one item.
					if (firstOnly)
					{
						break;
					}
				}
			}
			// Matches come back in scan order, and the list is empty when nothing matched.
			return new net.sf.saxon.tree.iter.ListIterator(found);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static bool CompareGeneral(net.sf.saxon.expr.sort.AtomicComparer comparer, net.sf.saxon.expr.XPathContext context, net.sf.saxon.expr.Expression expression, net.sf.saxon.value.AtomicValue first, net.sf.saxon.value.AtomicValue second)
		{
				// Unlike CompareValue, this also passes the expression's retained static context
				// to the comparison.
				return net.sf.saxon.expr.GeneralComparison.compare(first, 50, second, comparer, true, context, expression.getRetainedStaticContext());
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private static bool CompareValue(net.sf.saxon.expr.sort.AtomicComparer comparer, net.sf.saxon.value.AtomicValue first, net.sf.saxon.value.AtomicValue second)
		{
				return net.sf.saxon.expr.ValueComparison.compare(first, 50, second, comparer, true);
		}

		[System.Runtime.CompilerServices.SpecialName]
		private sealed class AtomicValueCollector : net.sf.saxon.om.ItemConsumer
		{
			internal AtomicValueCollector(java.util.List target)
			{
				list = target;
			}

            public void accept(net.sf.saxon.om.Item item)
            {
                // Each item is cast to AtomicValue, so a non-atomic item fails here with a cast
                // exception.
                list.add((net.sf.saxon.value.AtomicValue)item);
            }

			private readonly java.util.List list;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private sealed class GeneralEqualityComparer : SmallSearchableValue.EqualityComparer
		{
			internal GeneralEqualityComparer(net.sf.saxon.expr.sort.AtomicComparer comparer, net.sf.saxon.expr.XPathContext context, net.sf.saxon.expr.Expression expression)
			{
				atomicComparer = comparer;
				xpathContext = context;
				sourceExpression = expression;
			}

            public bool compare(net.sf.saxon.value.AtomicValue first, net.sf.saxon.value.AtomicValue second)
            {
                // The comparison uses the context captured when the comparer was built, which is
                // the caller's context rather than the per-item one.
                return SmallSearchableValue.CompareGeneral(atomicComparer, xpathContext, sourceExpression, first, second);
            }

			private readonly net.sf.saxon.expr.sort.AtomicComparer atomicComparer;

			private readonly net.sf.saxon.expr.XPathContext xpathContext;

			private readonly net.sf.saxon.expr.Expression sourceExpression;
		}

		[System.Runtime.CompilerServices.SpecialName]
		private sealed class ValueEqualityComparer : SmallSearchableValue.EqualityComparer
		{
			internal ValueEqualityComparer(net.sf.saxon.expr.sort.AtomicComparer comparer)
			{
				atomicComparer = comparer;
			}

            public bool compare(net.sf.saxon.value.AtomicValue first, net.sf.saxon.value.AtomicValue second)
            {
                return SmallSearchableValue.CompareValue(atomicComparer, first, second);
            }

			private readonly net.sf.saxon.expr.sort.AtomicComparer atomicComparer;
		}

		internal interface EqualityComparer
		{
            /// <summary>
            /// Returns true when the two values count as equal for the search.
            /// </summary>
            bool compare(net.sf.saxon.value.AtomicValue p0, net.sf.saxon.value.AtomicValue p1);
		}
	}
}
