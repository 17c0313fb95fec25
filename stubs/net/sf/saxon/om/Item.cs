// Stand-in for the base engine's Item: the members that the files call or override.
namespace net.sf.saxon.om
{
	public interface Item : net.sf.saxon.om.GroundedValue
	{
		// An item is a sequence of length one: these are the sequence members of a single item.
		net.sf.saxon.om.Item net.sf.saxon.om.Sequence.head()
		{
			return head();
		}

		net.sf.saxon.om.Item net.sf.saxon.om.GroundedValue.head()
		{
			return head();
		}

		int net.sf.saxon.om.Sequence.getLength()
		{
			return 1;
		}

		int net.sf.saxon.om.GroundedValue.getLength()
		{
			return 1;
		}

		net.sf.saxon.om.Item net.sf.saxon.om.GroundedValue.itemAt(int n)
		{
			return n == 0 ? this : null;
		}

		net.sf.saxon.om.SequenceIterator net.sf.saxon.om.Sequence.iterate()
		{
			return new net.sf.saxon.tree.iter.SingletonIterator(this);
		}

		net.sf.saxon.tree.iter.UnfailingIterator net.sf.saxon.om.GroundedValue.iterate()
		{
			return new net.sf.saxon.tree.iter.SingletonIterator(this);
		}

		global::java.util.Iterator net.sf.saxon.om.GroundedValue.iterator()
		{
			global::java.util.List list = new global::java.util.ArrayList();
			list.add(this);
			return list.iterator();
		}

		net.sf.saxon.om.GroundedValue net.sf.saxon.om.Sequence.materialize()
		{
			return this;
		}

		net.sf.saxon.om.GroundedValue net.sf.saxon.om.GroundedValue.materialize()
		{
			return this;
		}

		string net.sf.saxon.om.GroundedValue.getStringValue()
		{
			return getStringValue();
		}

		/// <summary>
		/// Throws FORG0006 for every item that is not a node. In Saxon, an atomic boolean, string
		/// or number gives its own effective boolean value instead.
		/// </summary>
		bool net.sf.saxon.om.GroundedValue.effectiveBooleanValue()
		{
			if (this is net.sf.saxon.om.NodeInfo)
			{
				return true;
			}
			throw new net.sf.saxon.trans.XPathException("Effective boolean value is not defined for this item", "FORG0006");
		}

		net.sf.saxon.om.SequenceIterator iterateBridge()
		{
			throw new net.sf.saxon.trans.XPathException("Item.iterateBridge is not available in the engine stand-in");
		}

		net.sf.saxon.om.AtomicSequence atomize();

		public static net.sf.saxon.om.Item defaultHead(net.sf.saxon.om.Item item)
		{
			return item;
		}

		public static net.sf.saxon.om.GroundedValue defaultReduce(net.sf.saxon.om.Item item0)
		{
			return item0;
		}

		public static net.sf.saxon.tree.iter.UnfailingIterator defaultIterate(net.sf.saxon.om.Item item)
		{
			return new net.sf.saxon.tree.iter.SingletonIterator(item);
		}

		public static global::java.util.Iterator defaultIterator(net.sf.saxon.om.Item item0)
		{
			global::java.util.List list = new global::java.util.ArrayList();
			list.add(item0);
			return list.iterator();
		}

		public static net.sf.saxon.om.Item defaultItemAt(net.sf.saxon.om.Item item0, int arg1)
		{
			return arg1 == 0 ? item0 : null;
		}

		public static net.sf.saxon.om.GroundedValue defaultSubsequence(net.sf.saxon.om.Item item0, int arg1, int arg2)
		{
			return arg1 <= 0 && arg1 + arg2 > 0 ? item0 : (net.sf.saxon.om.GroundedValue)net.sf.saxon.value.EmptySequence.getInstance();
		}

		public static int defaultGetLength(net.sf.saxon.om.Item item0)
		{
			return 1;
		}

		public static bool defaultIsStreamed(net.sf.saxon.om.Item item)
		{
			return false;
		}

		public static net.sf.saxon.om.SequenceIterator defaultIterateBridge(net.sf.saxon.om.Item item)
		{
			return new net.sf.saxon.tree.iter.SingletonIterator(item);
		}

		string getStringValue();

		global::java.lang.CharSequence getStringValueCS();

		net.sf.saxon.om.Item head()
		{
			return this;
		}

		net.sf.saxon.expr.sort.AtomicMatchKey asMapKey()
		{
			throw new net.sf.saxon.trans.XPathException("Item.asMapKey is not available in the engine stand-in");
		}

		void copy(net.sf.saxon.@event.Receiver receiver0, int arg1, net.sf.saxon.expr.parser.ExplicitLocation explicitLocation2)
		{
			throw new net.sf.saxon.trans.XPathException("Item.copy is not available in the engine stand-in");
		}
	}
}
