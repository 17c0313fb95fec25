// Stand-in for the base engine's AtomicValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class AtomicValue : java.lang.Object, net.sf.saxon.om.AtomicSequence, net.sf.saxon.om.Sequence, net.sf.saxon.om.Item, net.sf.saxon.type.ConversionResult
	{
		public virtual net.sf.saxon.expr.sort.AtomicMatchKey asMapKey()
		{
			throw new net.sf.saxon.trans.XPathException("AtomicValue.asMapKey is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.ConversionResult convert(net.sf.saxon.type.BuiltInAtomicType builtInAtomicType0, bool arg1, net.sf.saxon.expr.XPathContext xPathContext2)
		{
			throw new net.sf.saxon.trans.XPathException("AtomicValue.convert is not available in the engine stand-in");
		}

		public virtual object getCanonicalLexicalRepresentation()
		{
			// Throws here, unlike Saxon, whose default gives the string value.
			throw new net.sf.saxon.trans.XPathException("AtomicValue.getCanonicalLexicalRepresentation is not available in the engine stand-in");
		}

		// The type of the value; a class whose values may have a subtype says so itself.
		public virtual net.sf.saxon.type.AtomicType getItemType()
		{
			return getPrimitiveType();
		}

		// Each value class says its primitive type.
		public virtual net.sf.saxon.type.BuiltInAtomicType getPrimitiveType()
		{
			throw new net.sf.saxon.trans.XPathException("AtomicValue.getPrimitiveType is not available in the engine stand-in");
		}

		public virtual global::java.lang.Comparable getSchemaComparable()
		{
			throw new net.sf.saxon.trans.XPathException("AtomicValue.getSchemaComparable is not available in the engine stand-in");
		}

		// Only booleans, strings, numbers and URIs have an effective boolean value; their classes
		// say what it is.
		public virtual bool effectiveBooleanValue()
		{
			throw new net.sf.saxon.trans.XPathException("Effective boolean value is not defined for this atomic value", "FORG0006");
		}

		public virtual string getStringValue()
		{
			throw new net.sf.saxon.trans.XPathException("AtomicValue.getStringValue is not available in the engine stand-in");
		}

		public virtual global::java.lang.CharSequence getStringValueCS()
		{
			throw new net.sf.saxon.trans.XPathException("AtomicValue.getStringValueCS is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.AtomicType getTypeLabel()
		{
			throw new net.sf.saxon.trans.XPathException("AtomicValue.getTypeLabel is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.UType getUType()
		{
			throw new net.sf.saxon.trans.XPathException("AtomicValue.getUType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.sort.AtomicMatchKey getXPathComparable(bool arg0, net.sf.saxon.lib.StringCollator stringCollator1, object arg2)
		{
			throw new net.sf.saxon.trans.XPathException("AtomicValue.getXPathComparable is not available in the engine stand-in");
		}

		public virtual bool isIdentical(net.sf.saxon.value.AtomicValue atomicValue0)
		{
			throw new net.sf.saxon.trans.XPathException("AtomicValue.isIdentical is not available in the engine stand-in");
		}

		// Only a double or a float can be NaN; their classes say so.
		public virtual bool isNaN()
		{
			return false;
		}

		public virtual global::java.util.Iterator iterator()
		{
			// Throws here, unlike Saxon, which iterates over the single value.
			throw new net.sf.saxon.trans.XPathException("AtomicValue.iterator is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.GroundedValue subsequence(int arg0, int arg1)
		{
			// Throws here, unlike Saxon, which gives this value when the range covers the first
			// position and the empty sequence otherwise.
			throw new net.sf.saxon.trans.XPathException("AtomicValue.subsequence is not available in the engine stand-in");
		}

		public virtual int getLength()
		{
			return 1;
		}

		public virtual net.sf.saxon.value.AtomicValue head()
		{
			return this;
		}

		public virtual net.sf.saxon.om.AtomicSequence atomize()
		{
			return this;
		}

		public virtual net.sf.saxon.om.SequenceIterator iterate()
		{
			return new net.sf.saxon.tree.iter.SingletonIterator(this);
		}

		public virtual net.sf.saxon.om.GroundedValue materialize()
		{
			return this;
		}

		global::java.lang.CharSequence net.sf.saxon.om.AtomicSequence.getCanonicalLexicalRepresentation()
		{
			return (global::java.lang.CharSequence)(object)getCanonicalLexicalRepresentation();
		}

		object net.sf.saxon.om.AtomicSequence.getStringValueCS()
		{
			return getStringValueCS();
		}

		net.sf.saxon.value.AtomicValue net.sf.saxon.om.AtomicSequence.head()
		{
			return head();
		}

		net.sf.saxon.om.Item net.sf.saxon.om.Sequence.head()
		{
			return head();
		}

		public virtual void copy(net.sf.saxon.@event.Receiver receiver0, int arg1, net.sf.saxon.expr.parser.ExplicitLocation explicitLocation2)
		{
		}

		public virtual AtomicValue asAtomic()
		{
			return this;
		}
	}
}
