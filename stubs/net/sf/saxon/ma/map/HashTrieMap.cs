// Stand-in for the base engine's HashTrieMap: an immutable map from atomic values to values,
// held in an immutable dictionary (keys compare by equals and hashCode).
namespace net.sf.saxon.ma.map
{
	public class HashTrieMap : java.lang.Object, net.sf.saxon.ma.map.MapItem
	{
		private global::System.Collections.Immutable.ImmutableDictionary<net.sf.saxon.value.AtomicValue, net.sf.saxon.om.GroundedValue> entries =
			global::System.Collections.Immutable.ImmutableDictionary<net.sf.saxon.value.AtomicValue, net.sf.saxon.om.GroundedValue>.Empty;

		public HashTrieMap()
		{
		}

		public HashTrieMap(net.sf.saxon.expr.XPathContext xPathContext0)
		{
		}

		private HashTrieMap(global::System.Collections.Immutable.ImmutableDictionary<net.sf.saxon.value.AtomicValue, net.sf.saxon.om.GroundedValue> entries)
		{
			this.entries = entries;
		}

		public static net.sf.saxon.ma.map.HashTrieMap singleton(net.sf.saxon.value.AtomicValue key, net.sf.saxon.om.GroundedValue value, net.sf.saxon.expr.XPathContext context)
		{
			return singleton(key, value);
		}

		public static net.sf.saxon.ma.map.HashTrieMap singleton(net.sf.saxon.value.AtomicValue key, net.sf.saxon.om.GroundedValue value)
		{
			return new HashTrieMap().addEntry(key, value);
		}

		public virtual net.sf.saxon.ma.map.HashTrieMap addEntry(net.sf.saxon.value.AtomicValue key, net.sf.saxon.om.GroundedValue value)
		{
			return new HashTrieMap(entries.SetItem(key, value));
		}

		net.sf.saxon.ma.map.MapItem net.sf.saxon.ma.map.MapItem.addEntry(net.sf.saxon.value.AtomicValue key, net.sf.saxon.om.GroundedValue value)
		{
			return addEntry(key, value);
		}

		// Adds an entry to a map still being built, in place; true when the key was not there.
		public virtual bool initialPut(object key, object value)
		{
			bool fresh = !entries.ContainsKey((net.sf.saxon.value.AtomicValue)key);
			entries = entries.SetItem((net.sf.saxon.value.AtomicValue)key, (net.sf.saxon.om.GroundedValue)value);
			return fresh;
		}

		public virtual net.sf.saxon.om.GroundedValue get(net.sf.saxon.value.AtomicValue key)
		{
			net.sf.saxon.om.GroundedValue value;
			return entries.TryGetValue(key, out value) ? value : null;
		}

		public virtual net.sf.saxon.ma.map.MapItem remove(net.sf.saxon.value.AtomicValue key)
		{
			return new HashTrieMap(entries.Remove(key));
		}

		public virtual int size()
		{
			return entries.Count;
		}

		public virtual bool isEmpty()
		{
			return entries.Count == 0;
		}

		public virtual net.sf.saxon.tree.iter.AtomicIterator keys()
		{
			global::java.util.List list = new global::java.util.ArrayList();
			foreach (net.sf.saxon.value.AtomicValue key in entries.Keys)
			{
				list.add(key);
			}
			return new KeyIterator(list);
		}

		public virtual global::java.lang.Iterable keyValuePairs()
		{
			global::java.util.List list = new global::java.util.ArrayList();
			foreach (var e in entries)
			{
				list.add(new net.sf.saxon.ma.map.KeyValuePair(e.Key, e.Value));
			}
			return list;
		}

		public virtual global::java.util.Iterator iterator()
		{
			return ((global::java.util.List)keyValuePairs()).iterator();
		}

		public virtual bool conforms(net.sf.saxon.type.AtomicType keyType, net.sf.saxon.value.SequenceType valueType, net.sf.saxon.type.TypeHierarchy th)
		{
			throw new net.sf.saxon.trans.XPathException("HashTrieMap.conforms is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.ItemType getItemType(net.sf.saxon.type.TypeHierarchy th)
		{
			return net.sf.saxon.ma.map.MapType.ANY_MAP_TYPE;
		}

		public virtual net.sf.saxon.type.UType getKeyUType()
		{
			throw new net.sf.saxon.trans.XPathException("HashTrieMap.getKeyUType is not available in the engine stand-in");
		}

		private sealed class KeyIterator : net.sf.saxon.tree.iter.ListIterator, net.sf.saxon.tree.iter.AtomicIterator
		{
			internal KeyIterator(global::java.util.List keys) : base(keys)
			{
			}

			public new net.sf.saxon.value.AtomicValue next()
			{
				return (net.sf.saxon.value.AtomicValue)base.next();
			}
		}

		public virtual void copy(net.sf.saxon.@event.Receiver receiver0, int arg1, net.sf.saxon.expr.parser.ExplicitLocation explicitLocation2)
		{
		}
	}
}
