// Stand-in for the base engine's AbstractItem: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class AbstractItem : java.lang.Object
	{
		public virtual bool effectiveBooleanValue()
		{
			throw new net.sf.saxon.trans.XPathException("AbstractItem.effectiveBooleanValue is not available in the engine stand-in");
		}

		public virtual string getStringValue()
		{
			throw new net.sf.saxon.trans.XPathException("AbstractItem.getStringValue is not available in the engine stand-in");
		}

		public virtual global::java.lang.CharSequence getStringValueCS()
		{
			throw new net.sf.saxon.trans.XPathException("AbstractItem.getStringValueCS is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.sort.AtomicMatchKey asMapKey()
		{
			throw new net.sf.saxon.trans.XPathException("AbstractItem.asMapKey is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Sequence atomize()
		{
			throw new net.sf.saxon.trans.XPathException("AbstractItem.atomize is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Sequence get(net.sf.saxon.value.AtomicValue av)
		{
			throw new net.sf.saxon.trans.XPathException("AbstractItem.get is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.AtomicType getKeyType()
		{
			throw new net.sf.saxon.trans.XPathException("AbstractItem.getKeyType is not available in the engine stand-in");
		}

		public virtual int getLength()
		{
			throw new net.sf.saxon.trans.XPathException("AbstractItem.getLength is not available in the engine stand-in");
		}

		public virtual global::java.lang.Enum getTimeZoneStatus()
		{
			throw new net.sf.saxon.trans.XPathException("AbstractItem.getTimeZoneStatus is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.value.SequenceType getValueType()
		{
			throw new net.sf.saxon.trans.XPathException("AbstractItem.getValueType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Item head()
		{
			throw new net.sf.saxon.trans.XPathException("AbstractItem.head is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.SequenceIterator iterate()
		{
			throw new net.sf.saxon.trans.XPathException("AbstractItem.iterate is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.iter.AtomicIterator keys()
		{
			throw new net.sf.saxon.trans.XPathException("AbstractItem.keys is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.GroundedValue materialize()
		{
			throw new net.sf.saxon.trans.XPathException("AbstractItem.materialize is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.FunctionItem remove(net.sf.saxon.value.AtomicValue av)
		{
			throw new net.sf.saxon.trans.XPathException("AbstractItem.remove is not available in the engine stand-in");
		}

		public virtual void copy(net.sf.saxon.@event.Receiver receiver0, int arg1, net.sf.saxon.expr.parser.ExplicitLocation explicitLocation2)
		{
		}
	}
}
