/*
 * Turns an expression's result into a set of integer hash codes, one for each collation key that
 * the collator computes from an item's string value. The strategy is fixed at construction from
 * the expression's static cardinality. A possibly multi-item result is streamed through a consumer
 * that adds each key's hash to a hash set. A single-item result gives a one-member set, or the
 * empty set when no item comes back. Equality needs both an equal expression and an equal
 * collator, while the hash code uses the expression alone.
 */
using System;
using IKVM.Attributes;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;
using net.sf.saxon.z;
using IntHashSet = net.sf.saxon.z.IntHashSet;

namespace com.weldelia.ee.trans
{
	[Signature("Lcom/weldelia/ee/trans/Characteristic<Lnet/sf/saxon/z/IntSet;>;")]
	public class GeneralComparisonOperand : Characteristic
	{
		private StringCollator collator;

		private bool multiValued;

		public GeneralComparisonOperand(StringCollator collator, Expression exp)
		{
			this.collator = collator;
			this.exp = exp;
			// For example, a cardinality that allows zero-or-more items sets this to true, so
			// evaluate iterates instead of asking for one item.
			multiValued = Cardinality.allowsMany(exp.getCardinality());
		}

		/// <exception cref="XPathException"/>
		public override IntSet evaluate(XPathContext context)
		{
			if (multiValued)
			{
				SequenceIterator iter = exp.iterate(context);
				IntHashSet set = new IntHashSet();
				// Each item is handed to addCollationKey in iteration order, and an XPathException
				// from any item stops the loop and propagates.
				iter.forEachOrFail(new CollationKeyConsumer(this, set));
				return set;
			}
			else
			{
				Item @value = exp.evaluateItem(context);
				// A null item means the expression produced nothing, so no key is computed.
				if (@value == null) {
					return IntEmptySet.getInstance();
				}
				else
				{
					// Only the hash code of the collation key is kept, so the result holds ints
					// rather than the keys themselves.
					int key = collator.getCollationKey(@value.getStringValueCS()).GetHashCode();
					return new IntSingletonSet(key);
				}
			}
		}

		/// <exception cref="XPathException"/>
		private void addCollationKey(IntHashSet set, Item item)
		{
			int key = collator.getCollationKey(item.getStringValueCS()).GetHashCode();
			set.add(key);
		}

		public override int hashCode()
		{
			return exp.hashCode();
		}

		public override bool equals(object obj)
		{
			return obj is GeneralComparisonOperand && exp.isEqual(((GeneralComparisonOperand) obj).exp
				) && collator.Equals(((GeneralComparisonOperand) obj).collator);
		}

		public override string toString()
		{
			return exp.toString();
		}

		/// <exception cref="XPathException"/>
		/// <internal>For internal use only</internal>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public virtual object evaluateBridge(XPathContext xpc)
		{
			return evaluate(xpc);
		}

		/// <summary>
		/// Adapts forEachOrFail to addCollationKey, filling the one set given at construction.
		/// </summary>
		private sealed class CollationKeyConsumer : ItemConsumer
		{
			public CollationKeyConsumer(GeneralComparisonOperand _enclosing, IntHashSet set)
			{
				this._enclosing = _enclosing;
				this.set = set;
			}

			/// <exception cref="XPathException"/>
			public void accept(Item item)
			{
				this._enclosing.addCollationKey(set, item);
			}

			private readonly IntHashSet set;

			private readonly GeneralComparisonOperand _enclosing;
		}
	}
}
