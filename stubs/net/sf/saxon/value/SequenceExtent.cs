// Stand-in for the base engine's SequenceExtent: a sequence held as a list of items.
namespace net.sf.saxon.value
{
	public class SequenceExtent : java.lang.Object, net.sf.saxon.om.GroundedValue
	{
		private readonly global::java.util.List items = new global::java.util.ArrayList();

		public SequenceExtent()
		{
		}

		// From a java.util.List or an array of items, or by reading a SequenceIterator to its end.
		public SequenceExtent(object content)
		{
			if (content is global::java.util.List)
			{
				items.addAll((global::java.util.List)content);
			}
			else if (content is net.sf.saxon.om.Item[])
			{
				foreach (net.sf.saxon.om.Item item in (net.sf.saxon.om.Item[])content)
				{
					items.add(item);
				}
			}
			else if (content is net.sf.saxon.om.SequenceIterator)
			{
				net.sf.saxon.om.SequenceIterator iter = (net.sf.saxon.om.SequenceIterator)content;
				net.sf.saxon.om.Item item;
				while ((item = iter.next()) != null)
				{
					items.add(item);
				}
			}
			else if (content != null)
			{
				throw new global::java.lang.IllegalArgumentException("Cannot make a sequence from " + content.GetType().FullName);
			}
		}

		public static SequenceExtent makeSequenceExtent(object content)
		{
			return new SequenceExtent(content);
		}

		public virtual int getLength()
		{
			return items.size();
		}

		public virtual net.sf.saxon.om.Item itemAt(int n)
		{
			return n >= 0 && n < items.size() ? (net.sf.saxon.om.Item)items.get(n) : null;
		}

		public virtual net.sf.saxon.om.Item head()
		{
			return itemAt(0);
		}

		public virtual net.sf.saxon.tree.iter.UnfailingIterator iterate()
		{
			return new net.sf.saxon.tree.iter.ListIterator(items);
		}

		net.sf.saxon.om.SequenceIterator net.sf.saxon.om.Sequence.iterate()
		{
			return iterate();
		}

		public virtual global::java.util.Iterator iterator()
		{
			return items.iterator();
		}

		public virtual net.sf.saxon.om.GroundedValue materialize()
		{
			return this;
		}

		public virtual string getStringValue()
		{
			global::java.lang.StringBuilder sb = new global::java.lang.StringBuilder();
			for (int i = 0; i < items.size(); i++)
			{
				if (i > 0)
				{
					sb.append(" ");
				}
				sb.append(((net.sf.saxon.om.Item)items.get(i)).getStringValue());
			}
			return sb.toString();
		}

		// The effective boolean value of a sequence whose first item is not a node is that of the
		// item, and is an error for several items.
		public virtual bool effectiveBooleanValue()
		{
			if (items.size() == 0)
			{
				return false;
			}
			net.sf.saxon.om.Item first = (net.sf.saxon.om.Item)items.get(0);
			if (first is net.sf.saxon.om.NodeInfo)
			{
				return true;
			}
			if (items.size() > 1)
			{
				throw new net.sf.saxon.trans.XPathException("Effective boolean value is not defined for a sequence of two or more items starting with an atomic value", "FORG0006");
			}
			return ((net.sf.saxon.om.GroundedValue)first).effectiveBooleanValue();
		}
	}
}
