/*
 * Reduces a comparison operand to a set of ints: the hash codes of the collation keys of its
 * items' string values. The constructor decides, from the expression's static cardinality, whether
 * evaluate iterates a sequence or reads one item, and equals and hashCode treat operands with the
 * same expression and collator as one.
 */
using ikvm.@internal;
using IKVM.Attributes;
using java.io;
using java.lang;
using java.util;
using javax.xml.transform;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.tree.util;
using net.sf.saxon.value;
using net.sf.saxon.z;

namespace com.weldelia.ee.trans
{
	[Signature("Lcom/weldelia/ee/trans/Characteristic<Lnet/sf/saxon/z/IntSet;>;")]
	public partial class GeneralComparisonOperand : Characteristic
	{
		[LineNumberTable(new byte[]
		{
			159, 167, 104, 103, 103, 
			113
		})]
		public GeneralComparisonOperand(StringCollator collator, Expression exp)
		{
			this.collator = collator;
			this.exp = exp;
			// Decided once from static cardinality, so a type that allows many items takes the
			// iterating path even when a run yields zero or one item.
			this.multiValued = Cardinality.allowsMany(exp.getCardinality());
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(new byte[]
		{
			159, 174, 107, 109, 134, 106, 127, 19, 105, 98,
			130, 110, 100, 136
		})]
		public virtual IntSet evaluate(XPathContext context)
		{
			if (this.multiValued)
			{
				global::net.sf.saxon.om.SequenceIterator iter = this.exp.iterate(context);
				IntHashSet result = new IntHashSet();
				for (;;)
				{
					global::net.sf.saxon.om.Item item = iter.next();
					if (item == null)
					{
						break;
					}
					StringCollator itemCollator = this.collator;
					CharSequence value = item.getStringValueCS();
					object key = itemCollator.getCollationKey(value);
					int hash = global::java.lang.Object.instancehelper_hashCode(key);
					// Items whose keys hash alike collapse to one entry, so three items with equal
					// keys give a one-element set.
					result.add(hash);
				}
				return result;
			}
			global::net.sf.saxon.om.Item val = this.exp.evaluateItem(context);
			if (val == null)
			{
				// An empty operand yields the empty set rather than a set holding some hash.
				return IntEmptySet.getInstance();
			}
			StringCollator valueCollator = this.collator;
			CharSequence singleValue = val.getStringValueCS();
			object key2 = valueCollator.getCollationKey(singleValue);
			int hash2 = global::java.lang.Object.instancehelper_hashCode(key2);
			return new IntSingletonSet(hash2);
		}

		[LineNumberTable(53)]
		public override int hashCode()
		{
			return this.exp.hashCode();
		}

		[LineNumberTable(new byte[]
		{
			8, 121, 120, 11
		})]
		public override bool equals(object obj)
		{
			return obj is GeneralComparisonOperand && this.exp.Equals(((GeneralComparisonOperand)obj).exp) && this.collator.Equals(((GeneralComparisonOperand)obj).collator);
		}

		[LineNumberTable(65)]
		public override string toString()
		{
			return this.exp.toString();
		}
	}
}
