/*
 * Provides a searchable sequence that stores its items in an array and keeps one MultiIndex per
 * distinct use expression, created the first time that expression is searched. The
 * indexedExpressions and indexes lists are parallel: entry i of one belongs with entry i of the
 * other. findItems locks on the object only while it finds or creates the right index, then runs
 * the search outside the lock. A use expression that is equal to an indexed one but is a different
 * object is added as an alias, so the next lookup for that object succeeds on the cheap identity
 * check.
 */
namespace com.weldelia.ee.optim
{
	using IKVM.Attributes;

	using System.Runtime.CompilerServices;
	using System.Threading;

	using Expression = net.sf.saxon.expr.Expression;
	using AtomicComparer = net.sf.saxon.expr.sort.AtomicComparer;
	using Item = net.sf.saxon.om.Item;
	using AtomicValue = net.sf.saxon.value.AtomicValue;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;

	[Signature("<T::Lnet/sf/saxon/om/Item<*>;>Lcom/weldelia/ee/optim/SearchableValue<TT;>;")]
	public class IndexedValue : SearchableValue
	{

		/// <summary>
		/// Expressions that have been searched with, kept parallel to indexes. One MultiIndex can
		/// appear several times, once for each aliasing expression object.
		/// </summary>
		[Signature("Ljava/util/List<Lnet/sf/saxon/expr/Expression;>;")]
		private java.util.List indexedExpressions;
		[Signature("Ljava/util/List<Lcom/weldelia/ee/optim/MultiIndex;>;")]
		private java.util.List indexes;

		/// <summary>
		/// Starts with no indexes. Both lists start with capacity 3 and grow as needed.
		/// </summary>
		[LineNumberTable(new byte[] { 159, 170, 232, 61, 108, 172, 103, 103 }), MethodImpl(MethodImplOptions.NoInlining), Signature("([TT;I)V")]
		internal IndexedValue(Item[] value, int end)
		{
			indexedExpressions = new java.util.ArrayList(3);
			indexes = new java.util.ArrayList(3);
			this.value = value;
			this.end = end;
		}

		/// <summary>
		/// Reads the whole sequence into the value at once; the indexes are still built on demand.
		/// </summary>
		internal IndexedValue(SequenceIterator iter) : this(readAll(iter))
		{
		}

		/// <summary>
		/// Uses the full array length as end.
		/// </summary>
		private IndexedValue(Item[] items) : this(items, items.Length)
		{
		}

		/// <summary>
		/// Pulls items until next returns null. An empty iterator yields a zero-length array.
		/// </summary>
		private static Item[] readAll(SequenceIterator iter)
		{
			java.util.List items = new java.util.ArrayList();
			Item item;
			while ((item = iter.next()) != null)
			{
				items.add(item);
			}
			return (Item[])items.toArray(new Item[items.size()]);
		}

		/// <summary>
		/// Finds the index for use, creating it if needed, and delegates the search to it. Only the
		/// comparer's collator is passed on.
		/// </summary>
		[LineNumberTable(new byte[] 
		{ 
			159, 129, 101, 98, 136, 114, 116, 101, 115, 226, 
			60, 232, 72, 102, 114, 116, 106, 115, 109, 109, 226, 58, 
			235, 74, 99, 103, 109, 141, 111, 
		}), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), Signature("(Lnet/sf/saxon/expr/Expression;Lnet/sf/saxon/om/SequenceIterator<+Lnet/sf/saxon/value/AtomicValue;>;ZZLnet/sf/saxon/expr/sort/AtomicComparer;Lnet/sf/saxon/expr/XPathContext;)Lnet/sf/saxon/om/SequenceIterator<TT;>;"), MethodImpl(MethodImplOptions.NoInlining)]
		public override SequenceIterator findItems(Expression use, SequenceIterator values, bool convertUntypedToOther, bool firstOnly, AtomicComparer comparer, net.sf.saxon.expr.XPathContext context)
		{
			MultiIndex multiIndex = null;
			IndexedValue indexedValue;
			// The lock keeps the lookup and the paired adds to both lists together, so the lists
			// cannot drift out of step when searched concurrently.
			Monitor.Enter(indexedValue = this);
			try
			{
				// The first lookup compares object references only.
				for (int i = 0; i < this.indexedExpressions.size(); i++)
				{
					Expression expression = (Expression)this.indexedExpressions.get(i);
					if (expression == use)
					{
						multiIndex = (MultiIndex)this.indexes.get(i);
						break;
					}
				}
				if (multiIndex == null)
				{
					for (int j = 0; j < this.indexedExpressions.size(); j++)
					{
						Expression indexedExpression = (Expression)this.indexedExpressions.get(j);
						// On a structural match, the new expression object is stored against the
						// same MultiIndex. The next call with that object then succeeds in the
						// identity loop.
						if (indexedExpression.isEqual(use))
						{
							multiIndex = (MultiIndex)this.indexes.get(j);
							this.indexedExpressions.add(use);
							this.indexes.add(multiIndex);
							break;
						}
					}
				}
				if (multiIndex == null)
				{
					// No equal expression has been searched before, so a fresh index over this
					// value is created and registered.
					multiIndex = new MultiIndex(this);
					this.indexedExpressions.add(use);
					this.indexes.add(multiIndex);
				}
			}
			finally
			{
				Monitor.Exit(indexedValue);
			}
			// The search itself runs after the lock is released.
			return multiIndex.findItems(use, values, convertUntypedToOther, firstOnly, comparer.getCollator(), context);
		}
	}
}
