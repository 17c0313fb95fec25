/*
 * Turns an expression's value into a set of integers, one for each item: the hash code of the
 * collator's key for the item's string value. Strings that the collator treats as equal give the
 * same key, and so the same integer. The constructor fixes the multi-valued flag from the
 * expression's static cardinality. evaluate reads that flag to choose between iterating and
 * evaluating a single item.
 */
using System;
using javax.xml.transform;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;
using net.sf.saxon.z;
namespace com.weldelia.ee.trans
{
	public partial class GeneralComparisonOperand : Characteristic
	{
		private StringCollator collator;

		private bool multiValued;

		public virtual IntSet evaluate(XPathContext context)
		{
			if (this.multiValued)
			{
				SequenceIterator sequenceIterator = this.exp.iterate(context); 
				IntHashSet intHashSet = new IntHashSet(); 
				for (Item item = sequenceIterator.next(); item != null; item = sequenceIterator.next()) 
				{ 
					// Duplicate keys collapse in the set, so two items "A" and "a" that compare
					// equal add one entry.
					int hashCode = this.collator.getCollationKey(item.getStringValueCS()).GetHashCode(); 
					intHashSet.add(hashCode); 
				} 
				return intHashSet; 
			} 
			Item item2 = this.exp.evaluateItem(context); 
			if (item2 == null) 
			{ 
				// An empty single-valued operand yields the empty set, not null.
				return IntEmptySet.getInstance(); 
			} 
			return new IntSingletonSet(this.collator.getCollationKey(item2.getStringValueCS()).GetHashCode());
		}

		public override int hashCode()
		{
			// This uses only the expression, which is consistent with equals because any two equal
			// operands share an expression.
			return this.exp.GetHashCode();
		}

		public override bool equals(object obj)
		{
			return obj is GeneralComparisonOperand && this.exp.Equals(((GeneralComparisonOperand)obj).exp) && this.collator.Equals(((GeneralComparisonOperand)obj).collator);
		}

		public override string toString()
		{
			return this.exp.toString();
		}

		public GeneralComparisonOperand(StringCollator collator, Expression exp)
		{
			this.collator = collator;
			this.exp = exp;
			this.multiValued = net.sf.saxon.value.Cardinality.allowsMany(exp.getCardinality());
		}

		public virtual object EvaluateObject(XPathContext xpc)
		{
			return this.evaluate(xpc);
		}
	}
}
