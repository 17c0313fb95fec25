/*
 * Implements an immutable XPath map that holds exactly one key/value pair and can also be called
 * as a one-argument function item. Lookups compare keys through their XPath comparable forms under
 * the map's collation. That collation starts as the codepoint collation and can be replaced by
 * setCollation. Lookup, removal and the function call all go through get, which returns null for a
 * missing key. Callers that must produce XPath values turn that null into an empty sequence or
 * return the map unchanged. String value, typed value and effective boolean value have no meaning
 * for a map and throw.
 */
using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.sort;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;
using System.Collections;

namespace com.weldelia.functions.map
{
	/// <summary>
	/// A SingletonMap is a map containing one key/value pair
	/// </summary>
	public class SingletonMap : AbstractItem, GroundedValue, IEnumerable, MapItem
	{
		/// <summary>
		/// The single key. It is assigned only in the constructor.
		/// </summary>
		private AtomicValue key;

		private Sequence value;

		/// <summary>
		/// Collation applied to both sides of every key comparison. Its name is kept separately
		/// because deepEquals compares names, not collator objects.
		/// </summary>
		private StringCollator collation;

		private string collationName;

		public SingletonMap(AtomicValue key, Sequence value)
		{
			// The default is the codepoint collation with its matching standard URI, so the name
			// and the collator stay consistent until setCollation replaces both.
			this.collation = CodepointCollator.getInstance();
			this.collationName = "http://www.w3.org/2005/xpath-functions/collation/codepoint";
			this.key = key;
			this.value = value;
		}

		public virtual void setCollation(string collationName, StringCollator collation)
		{
			// Only the fields change. Nothing stored depends on the collation, so later get,
			// remove and deepEquals calls simply use the new one.
			this.collationName = collationName;
			this.collation = collation;
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public virtual Sequence get(AtomicValue key, XPathContext context)
		{
			Sequence result;
			// Keys whose primitive types can never compare equal yield null instead of a
			// comparison error. For example, an xs:string probe against an xs:integer key returns
			// null.
			if (!Type.isGuaranteedComparable(key.getPrimitiveType(), this.key.getPrimitiveType(), false))
			{
				result = null;
			}
			else
			{
				object obj = key.getXPathComparable(false, this.collation, context);
				// Both keys are converted with the same collation and compared with Equals. So
				// under the codepoint collation, "A" and "a" are different keys.
				bool flag = !obj.Equals(this.key.getXPathComparable(false, this.collation, context));
				result = (flag ? null : this.value);
			}
			return result;
		}

		public virtual AtomicType getKeyType(TypeHierarchy th)
		{
			return this.key.getItemType();
		}

		public virtual SequenceType getValueType(TypeHierarchy th)
		{
			// The value type is derived from the stored value. For example, three xs:integer items
			// give item type xs:integer and a cardinality allowing more than one item.
			ItemType itemType = SequenceTool.getItemType(this.value, th);
			int cardinality = SequenceTool.getCardinality(this.value);
			return SequenceType.makeSequenceType(itemType, cardinality);
		}

		public virtual MapItem itemAt(int n)
		{
			// Index 0 is the map itself, because a map is a one-item sequence. Any other index
			// returns null.
			return (n != 0) ? null : this;
		}

		public virtual StringCollator getCollation()
		{
			return this.collation;
		}

		public virtual string getCollationName()
		{
			return this.collationName;
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public virtual MapItem remove(AtomicValue key, XPathContext context)
		{
			// A matching key gives a new empty ImmutableMap. Otherwise the map is returned
			// unchanged, since removing an absent key changes nothing.
			return (this.get(key, context) != null) ? (MapItem)new ImmutableMap() : this;
		}

		public virtual int size()
		{
			return 1;
		}

		public virtual bool isEmpty()
		{
			return false;
		}

		public virtual UnfailingIterator keys()
		{
			return SingletonIterator.makeIterator(this.key);
		}

		public virtual Iterator iterator()
		{
			// Iteration yields the single pair exactly once.
			return new MonoIterator(new KeyValuePair(this.key, this.value));
		}

		public virtual FunctionItemType getFunctionItemType(TypeHierarchy th)
		{
			FunctionItemType result;
			// Without a type hierarchy, the most general map type is reported. With one, the
			// report uses the exact key type and the value type computed from the stored value.
			if (th == null)
			{
				result = new MapType(BuiltInAtomicType.ANY_ATOMIC, SequenceType.ANY_SEQUENCE);
			}
			else
			{
				result = new MapType(this.getKeyType(th), this.getValueType(th));
			}
			return result;
		}

		public virtual StructuredQName getFunctionName()
		{
			return null;
		}

		public virtual int getArity()
		{
			return 1;
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public virtual Sequence call(XPathContext context, Sequence[] args)
		{
			// The function-call form takes the first item of the argument as the key and casts it
			// to AtomicValue. A missing key returns the empty sequence rather than null.
			AtomicValue key = (AtomicValue)args[0].head();
			Sequence seq = this.get(key, context);
			Sequence result;
			if (seq == null)
			{
				result = EmptySequence.getInstance();
			}
			else
			{
				result = seq;
			}
			return result;
		}

		public override string getStringValue()
		{
			throw new UnsupportedOperationException();
		}

		public override CharSequence getStringValueCS()
		{
			throw new UnsupportedOperationException();
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public virtual SequenceIterator getTypedValue()
		{
			string message = "A map has no typed value";
			throw new XPathException(message);
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public virtual bool deepEquals(FunctionItem other, XPathContext context, AtomicComparer comparer, int flags)
		{
			// Equality requires four things: the other item is a map of size 1; it has the same
			// collation name; its only key equals this key under this map's collation; and its
			// value for this key is deep-equal to this value under the supplied comparer and
			// flags.
			return other is MapItem && ((MapItem)other).size() == 1 && ((MapItem)other).getCollationName().Equals(this.collationName) && ((AtomicValue)((MapItem)other).keys().next()).getXPathComparable(false, this.collation, context).Equals(this.key.getXPathComparable(false, this.collation, context)) && DeepEqual.deepEquals(((MapItem)other).get(this.key, context).iterate(), this.value.iterate(), comparer, context, flags);
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public override bool effectiveBooleanValue()
		{
			string message = "A map item has no effective boolean value";
			throw new XPathException(message);
		}

		System.Collections.IEnumerator IEnumerable.GetEnumerator()
		{
			// Enumerates through iterator() above, yielding the one key/value pair.
			return new ikvm.lang.IterableEnumerator(this);
		}

		Item GroundedValue.itemAt(int n)
		{
			// Explicit GroundedValue member that forwards to the MapItem-typed itemAt, keeping the
			// same 0-or-null rule.
			return this.itemAt(n);
		}
	}
}
