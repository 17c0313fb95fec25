// Stand-in for the base engine's InsertBefore: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class InsertBefore : java.lang.Object
	{
		public class InsertIterator : java.lang.Object, net.sf.saxon.om.SequenceIterator
		{
		private int properties;

			public InsertIterator()
			{
			}

			public InsertIterator(net.sf.saxon.om.SequenceIterator sequenceIterator0, net.sf.saxon.tree.iter.ArrayIterator arrayIterator1, int arg2)
			{
			this.properties = arg2;
			this.@base = sequenceIterator0;
			this.insert = arrayIterator1;
		}

			private net.sf.saxon.om.SequenceIterator @base;

			private net.sf.saxon.tree.iter.ArrayIterator insert;

			public virtual void close()
			{
			}

			public virtual int getProperties()
			{
			return properties;
		}

			/// <summary>
			/// Always throws in this stub, where Saxon's iterator returns the base items with the
			/// inserted items spliced in.
			/// </summary>
			public virtual net.sf.saxon.om.Item next()
			{
				throw new net.sf.saxon.trans.XPathException("InsertIterator.next is not available in the engine stand-in");
			}
		}
	}
}
