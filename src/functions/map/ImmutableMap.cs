/*
 * Implements an XPath map item whose updates return new maps that share most of their storage with
 * the map they came from. Entries live in a linked list of hash layers, newest first, keyed by
 * each key's XPath-comparable form under the map's collation. Lookups scan from the head and stop
 * at the first hit, while enumeration merges the layers oldest-first so that newer entries
 * overwrite older ones. copyPut adds an entry either by copying a small head layer or by pushing a
 * fresh one, and consolidate merges leading layers to keep the list short. Key type, value type
 * and value cardinality are cached in fields, and a null key type means the cache must be rebuilt
 * lazily from the entries.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using System.ComponentModel;
using java.lang;
using com.weldelia.functions.map;
using net.sf.saxon.expr.sort;
namespace com.weldelia.functions.map
{
	[Implements(new string[]{ "com.weldelia.functions.map.MapItem", "net.sf.saxon.om.GroundedValue" })]
	public class ImmutableMap : net.sf.saxon.om.AbstractItem, net.sf.saxon.om.Sequence, net.sf.saxon.evpull.PullEvent, net.sf.saxon.om.Item, net.sf.saxon.om.GroundedValue, System.Collections.IEnumerable, java.lang.Iterable, net.sf.saxon.expr.Callable, net.sf.saxon.om.FunctionItem, MapItem
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StaticInit()
		{
		}
		// Threshold of 20. The code below writes the literal 20 both as the first layer's initial
		// capacity and as the head-size limit in copyPut.
		private const int INITIAL = 20;
		[Modifiers(IKVM.Attributes.Modifiers.Public | IKVM.Attributes.Modifiers.Static | IKVM.Attributes.Modifiers.Final)]
		public static net.sf.saxon.value.SequenceType SINGLE_MAP_TYPE;
		[Signature("Ljava/util/LinkedList<Ljava/util/HashMap<Ljava/lang/Object;Lcom/weldelia/functions/map/KeyValuePair;>;>;")]
		private java.util.LinkedList list;

		// Collator used by get, getKeyValuePair, inSituPut, copyPut and remove to build each key's
		// comparable form. Keys already stored are not rehashed when it changes.
		private net.sf.saxon.lib.StringCollator collation;

		private string collationName;

		// Cached common key type. Null means there is no valid cache, and computeTypeInformation
		// rebuilds it on demand.
		private net.sf.saxon.type.AtomicType keyType;

		private net.sf.saxon.type.ItemType valueType;

		// Cached union of value cardinalities. It is only read while keyType is non-null.
		private int valueCardinality;

		[LineNumberTable(new byte[]
		{
			9,
			232,
			51,
			107,
			235,
			77,
			107,
			115
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ImmutableMap()
		{
			// The map starts with the codepoint collation and one empty layer, so getFirst in
			// inSituPut and copyPut always finds a head layer.
			this.collation = net.sf.saxon.expr.sort.CodepointCollator.getInstance();
			this.collationName = "http://www.w3.org/2005/xpath-functions/collation/codepoint";
			this.list = new java.util.LinkedList();
			this.list.add(new java.util.HashMap(20));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			161,
			21,
			111,
			127,
			1,
			109,
			99,
			135,
			98
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public virtual net.sf.saxon.om.Sequence get(net.sf.saxon.value.AtomicValue key, net.sf.saxon.expr.XPathContext context)
		{
			
			// Walks the layers from newest to oldest and returns the value from the first layer
			// holding the comparable key. Null means the key is absent, which call, remove and
			// deepEquals rely on.
			object xPathComparable = key.getXPathComparable(false, this.collation, context);
			java.util.Iterator it = this.list.iterator();
			while (it.hasNext())
			{
				java.util.HashMap map = (java.util.HashMap)it.next();
				KeyValuePair kvp = (KeyValuePair)map.get(xPathComparable);
				if (!(kvp == null))
				{
					return kvp.value;
				}
			}
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[]
		{
			160,
			172,
			108,
			98,
			98,
			105,
			99,
			223,
			38,
			164,
			162,
			112,
			114,
			113,
			131,
			103,
			105,
			165,
			147
		})]
		public virtual void inSituPut(net.sf.saxon.value.AtomicValue key, net.sf.saxon.om.Sequence value, net.sf.saxon.expr.XPathContext context)
		{
			// Writes the entry into this map's own head layer. A map produced from this one by
			// copyPut's push branch keeps this head as its second layer, so in-place writes are
			// also visible there.
			net.sf.saxon.type.TypeHierarchy th = context.getConfiguration().getTypeHierarchy();
			int flushCache = 0;
			int noChange = 0;
			KeyValuePair existing = this.getKeyValuePair(key, context);
			if (existing != null)
			{
				// Replacing an entry whose key type, value type or cardinality differs can shrink
				// the true common types, and widening cannot undo that, so the cache is dropped
				// instead.
				if (!existing.key.getItemType().Equals(key.getItemType()) || !net.sf.saxon.om.SequenceTool.getItemType(existing.value, th).Equals(net.sf.saxon.om.SequenceTool.getItemType(value, th)) || net.sf.saxon.om.SequenceTool.getCardinality(existing.value) != net.sf.saxon.om.SequenceTool.getCardinality(value))
				{
					flushCache = 1;
				}
				else
				{
					// The replaced entry had the same types, so the cached types stay correct as
					// they are.
					noChange = 1;
				}
			}
			object item = key.getXPathComparable(false, this.collation, context);
			java.util.HashMap first = (java.util.HashMap)this.list.getFirst();
			// An older copy of the same key in a deeper layer is hidden, because lookups stop at
			// the first layer that holds it.
			first.put(item, new KeyValuePair(key, value));
			if (flushCache != 0)
			{
				this.keyType = null;
				this.valueType = null;
			}
			else
			{
				if (noChange != 0)
				{
					return;
				}
				// A new key only widens the cached types.
				this.updateTypeInformation(key, value, context.getConfiguration().getTypeHierarchy());
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("()Lnet/sf/saxon/tree/iter/UnfailingIterator<Lnet/sf/saxon/value/AtomicValue;>;")]
		[LineNumberTable(new byte[]
		{
			161,
			55,
			102,
			127,
			1,
			127,
			2,
			127,
			0,
			98,
			98
		})]
		public virtual net.sf.saxon.tree.iter.UnfailingIterator keys()
		{
			// Merges the layers oldest to newest into one HashMap keyed by comparable form, so a
			// key stored again in a newer layer replaces the older original key. Key order follows
			// HashMap iteration, not insertion order. Each call costs time proportional to the
			// entries in all layers.
			java.util.HashMap all = new java.util.HashMap();
			java.util.Iterator it = this.list.descendingIterator();
			while (it.hasNext())
			{
				java.util.HashMap map = (java.util.HashMap)it.next();
				java.util.Iterator it2 = map.entrySet().iterator();
				while (it2.hasNext())
				{
					java.util.Map.Entry entry = (java.util.Map.Entry)it2.next();
					all.put(entry.getKey(), ((KeyValuePair)entry.getValue()).key);
				}
			}
			java.util.Iterator iterator = all.values().iterator();
			return new KeysIterator(this, iterator);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			40,
			104,
			108,
			109,
			142,
			125,
			121,
			151
		})]
		private void updateTypeInformation(net.sf.saxon.value.AtomicValue key, net.sf.saxon.om.Sequence value, net.sf.saxon.type.TypeHierarchy th)
		{
			// The first entry seeds the cache. Later entries widen the key and value types to
			// their common supertype and union the cardinalities. For example, an xs:integer key
			// followed by an xs:decimal key leaves xs:decimal.
			if (this.keyType == null)
			{
				this.keyType = key.getItemType();
				this.valueType = net.sf.saxon.om.SequenceTool.getItemType(value, th);
				this.valueCardinality = net.sf.saxon.om.SequenceTool.getCardinality(value);
				return;
			}
			this.keyType = (net.sf.saxon.type.AtomicType)net.sf.saxon.type.Type.getCommonSuperType(this.keyType, key.getItemType(), th);
			this.valueType = net.sf.saxon.type.Type.getCommonSuperType(this.valueType, net.sf.saxon.om.SequenceTool.getItemType(value, th), th);
			this.valueCardinality = net.sf.saxon.value.Cardinality.union(this.valueCardinality, net.sf.saxon.om.SequenceTool.getCardinality(value));
		}

		[LineNumberTable(new byte[]
		{
			108,
			127,
			1,
			104,
			130,
			98
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool isEmpty()
		{
			// Returns true only when every layer is empty. An empty head layer alone does not mean
			// the map is empty.
			java.util.Iterator it = this.list.iterator();
			while (it.hasNext())
			{
				java.util.HashMap map = (java.util.HashMap)it.next();
				if (!map.isEmpty())
				{
					return false;
				}
			}
			return true;
		}

		[LineNumberTable(new byte[]
		{
			160,
			67,
			107,
			127,
			4,
			127,
			4,
			109,
			105,
			105,
			104,
			109,
			110,
			143,
			139,
			101,
			133
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void computeTypeInformation(net.sf.saxon.type.TypeHierarchy th)
		{
			
			// Rebuilds the cache only when keyType is null, scanning every entry of every layer.
			// That scan includes older copies of keys that newer layers hide.
			if (this.keyType == null)
			{
				java.util.Iterator it = this.list.iterator();
				while (it.hasNext())
				{
					java.util.HashMap map = (java.util.HashMap)it.next();
					java.util.Iterator it2 = map.entrySet().iterator();
					while (it2.hasNext())
					{
						java.util.Map.Entry me = (java.util.Map.Entry)it2.next();
						KeyValuePair pair = (KeyValuePair)me.getValue();
						net.sf.saxon.value.AtomicValue key = pair.key;
						net.sf.saxon.om.Sequence value = pair.value;
						if (this.keyType == null)
						{
							this.keyType = key.getItemType();
							this.valueType = net.sf.saxon.om.SequenceTool.getItemType(value, th);
							this.valueCardinality = net.sf.saxon.om.SequenceTool.getCardinality(value);
						}
						else
						{
							this.updateTypeInformation(key, value, th);
						}
					}
				}
			}
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			161,
			40,
			111,
			127,
			1,
			109,
			99,
			130,
			98
		})]
		public virtual KeyValuePair getKeyValuePair(net.sf.saxon.value.AtomicValue key, net.sf.saxon.expr.XPathContext context)
		{
			// Uses the same newest-first search as get, but returns the whole pair so that callers
			// can compare the stored key's type and value with the new ones.
			object xPathComparable = key.getXPathComparable(false, this.collation, context);
			java.util.Iterator it = this.list.iterator();
			while (it.hasNext())
			{
				java.util.HashMap map = (java.util.HashMap)it.next();
				KeyValuePair kvp = (KeyValuePair)map.get(xPathComparable);
				if (kvp != null)
				{
					return kvp;
				}
			}
			return null;
		}

		[Signature("(Ljava/util/LinkedList<Ljava/util/HashMap<Ljava/lang/Object;Lcom/weldelia/functions/map/KeyValuePair;>;>;)Ljava/util/LinkedList<Ljava/util/HashMap<Ljava/lang/Object;Lcom/weldelia/functions/map/KeyValuePair;>;>;")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160,
			208,
			98,
			98,
			123,
			109,
			130,
			100,
			105,
			98,
			103,
			103,
			106,
			52,
			168,
			103,
			106,
			109,
			48,
			232,
			72,
			131
		})]
		private java.util.LinkedList consolidate(java.util.LinkedList sections)
		{
			// Counts leading layers for as long as the running entry total is at least the next
			// layer's size, then merges those layers into one. Example with sizes [3, 2, 10]: 3 is
			// counted (total 3); 2 is not larger than 3, so it is counted (total 5); 10 is larger
			// than 5, so counting stops. The result is [merged with at most 5 entries, 10].
			int total = 0;
			int num = 0;
			java.util.Iterator it = sections.iterator();
			while (it.hasNext())
			{
				java.util.HashMap section = (java.util.HashMap)it.next();
				// The first layer is always counted. Counting stops at the first later layer that
				// is bigger than all counted layers combined.
				if (num > 0 && total < section.size())
				{
					break;
				}
				num++;
				total += section.size();
			}
			// With fewer than two qualifying layers, the input list is returned unchanged.
			if (num <= 1)
			{
				return sections;
			}
			java.util.HashMap first = new java.util.HashMap();
			// Merges the oldest of these layers first, so putAll from newer layers wins for a
			// repeated key.
			for (int i = num - 1; i >= 0; i--)
			{
				first.putAll((java.util.HashMap)sections.get(i));
			}
			java.util.LinkedList list2 = new java.util.LinkedList();
			list2.add(first);
			// Layers beyond the merged ones are reused rather than copied.
			for (int i = num; i < sections.size(); i++)
			{
				list2.add(sections.get(i));
			}
			return list2;
		}

		[Signature("(Ljava/util/LinkedList<Ljava/util/HashMap<Ljava/lang/Object;Lcom/weldelia/functions/map/KeyValuePair;>;>;)V")]
		[LineNumberTable(new byte[]
		{
			56,
			232,
			4,
			107,
			235,
			124,
			103
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private ImmutableMap(java.util.LinkedList list)
		{
			// Takes the given list as its layers, which may share HashMaps with other maps. The
			// collation starts as codepoint, and the type cache starts null.
			this.collation = net.sf.saxon.expr.sort.CodepointCollator.getInstance();
			this.collationName = "http://www.w3.org/2005/xpath-functions/collation/codepoint";
			this.list = list;
		}

		public virtual void setCollation(string name, net.sf.saxon.lib.StringCollator collation)
		{
			// Sets both the collator and the name. deepEquals compares the name, while lookups use
			// the collator.
			this.collation = collation;
			this.collationName = name;
		}

		[LineNumberTable(new byte[]
		{
			123,
			104,
			134,
			103
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.type.AtomicType getKeyType(net.sf.saxon.type.TypeHierarchy th)
		{
			// An empty map reports xs:anyAtomicType without consulting the cache.
			if (this.isEmpty())
			{
				return net.sf.saxon.type.BuiltInAtomicType.ANY_ATOMIC;
			}
			this.computeTypeInformation(th);
			return this.keyType;
		}

		[LineNumberTable(new byte[]
		{
			160,
			92,
			104,
			134,
			103
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.value.SequenceType getValueType(net.sf.saxon.type.TypeHierarchy th)
		{
			// An empty map reports item()* without consulting the cache.
			if (this.isEmpty())
			{
				return net.sf.saxon.value.SequenceType.ANY_SEQUENCE;
			}
			this.computeTypeInformation(th);
			return net.sf.saxon.value.SequenceType.makeSequenceType(this.valueType, this.valueCardinality);
		}

		[LineNumberTable(new byte[]
		{
			93,
			98,
			103,
			104,
			134
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int size()
		{
			
			// Counts distinct keys by building the merged key set, so each call costs time
			// proportional to all stored entries.
			int num = 0;
			net.sf.saxon.tree.iter.UnfailingIterator it = this.keys();
			while (it.next() != null)
			{
				num++;
			}
			return num;
		}

		public virtual MapItem itemAt(int n)
		{
			// As a one-item sequence, the map returns itself at position 0 and null at any other
			// position.
			if (n == 0)
			{
				return this;
			}
			return null;
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			23,
			232,
			37,
			107,
			235,
			91,
			107,
			108,
			109,
			108,
			135,
			112,
			107,
			107,
			115,
			107,
			98,
			103
		})]
		public ImmutableMap(MapItem map, net.sf.saxon.lib.StringCollator collation, net.sf.saxon.expr.XPathContext context)
		{
			// Copies another map into a single layer, hashing keys with the given collator and
			// building the type cache as it inserts. The collator is stored only after the loop,
			// and collationName keeps the codepoint name.
			this.collation = net.sf.saxon.expr.sort.CodepointCollator.getInstance();
			this.collationName = "http://www.w3.org/2005/xpath-functions/collation/codepoint";
			this.list = new java.util.LinkedList();
			// The layer is presized to the source map's entry count.
			java.util.HashMap hashMap = new java.util.HashMap(map.size());
			this.list.add(hashMap);
			net.sf.saxon.type.TypeHierarchy th = context.getConfiguration().getTypeHierarchy();
			net.sf.saxon.tree.iter.UnfailingIterator it = map.keys();
			net.sf.saxon.value.AtomicValue key;
			while ((key = (net.sf.saxon.value.AtomicValue)it.next()) != null)
			{
				net.sf.saxon.om.Sequence value = map.get(key, context);
				KeyValuePair pair = new KeyValuePair(key, value);
				hashMap.put(key.getXPathComparable(false, collation, context), pair);
				this.updateTypeInformation(key, value, th);
			}
			this.collation = collation;
		}

		public virtual net.sf.saxon.lib.StringCollator getCollation()
		{
			return this.collation;
		}

		public virtual string getCollationName()
		{
			return this.collationName;
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[]
		{
			160,
			110,
			108,
			98,
			98,
			105,
			99,
			223,
			38,
			164,
			162,
			112,
			146,
			127,
			30,
			109,
			105,
			104,
			106,
			113,
			106,
			138,
			105,
			98,
			109,
			103,
			106,
			113,
			169,
			131,
			104,
			106,
			165,
			109,
			109,
			109,
			148
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual ImmutableMap copyPut(net.sf.saxon.value.AtomicValue key, net.sf.saxon.om.Sequence value, net.sf.saxon.expr.XPathContext context)
		{
			
			// Returns a new map with the entry added or replaced, leaving this map unchanged. The
			// type checks match those in inSituPut.
			net.sf.saxon.type.TypeHierarchy th = context.getConfiguration().getTypeHierarchy();
			int flushCache = 0;
			int noChange = 0;
			KeyValuePair existing = this.getKeyValuePair(key, context);
			if (existing != null)
			{
				if (!existing.key.getItemType().Equals(key.getItemType()) || !net.sf.saxon.om.SequenceTool.getItemType(existing.value, th).Equals(net.sf.saxon.om.SequenceTool.getItemType(value, th)) || net.sf.saxon.om.SequenceTool.getCardinality(existing.value) != net.sf.saxon.om.SequenceTool.getCardinality(value))
				{
					flushCache = 1;
				}
				else
				{
					noChange = 1;
				}
			}
			object item = key.getXPathComparable(false, this.collation, context);
			java.util.HashMap head = (java.util.HashMap)this.list.getFirst();
			ImmutableMap newMap;
			// Copies the head when it has fewer than 20 entries, or when it is less than half the
			// size of the second layer. For example, a head of 25 with a second layer of 60 gives
			// 50 < 60, so the head is copied. A head of 25 with a second layer of 40 gives 50 ≥
			// 40, so a new layer is pushed.
			if (head.size() < 20 || this.list.size() > 1 && head.size() * 2 < ((java.util.HashMap)this.list.get(1)).size())
			{
				java.util.LinkedList newList = new java.util.LinkedList(this.list);
				java.util.HashMap latest = new java.util.HashMap(head);
				// Swaps in a private copy of the head, so this map's head layer is never written
				// to.
				newList.removeFirst();
				newList.add(0, latest);
				latest.put(item, new KeyValuePair(key, value));
				// Merging only happens when there is a deeper layer to merge with.
				if (newList.size() > 1)
				{
					newList = this.consolidate(newList);
				}
				newMap = new ImmutableMap(newList);
			}
			else
			{
				// All existing layers are shared, and a new single-entry head is pushed in front
				// of them.
				java.util.LinkedList newList = new java.util.LinkedList(this.list);
				java.util.HashMap latest = new java.util.HashMap();
				newList.add(0, latest);
				latest.put(item, new KeyValuePair(key, value));
				newMap = new ImmutableMap(newList);
			}
			// A flushed cache, an unchanged type or a parent with no cache all leave the new map's
			// cache null for lazy rebuilding. Otherwise the parent's cache is copied and widened
			// by the new entry.
			if (flushCache != 0)
			{
				newMap.keyType = null;
				newMap.valueType = null;
			}
			else
			{
				if (noChange != 0 || this.keyType == null)
				{
					return newMap;
				}
				newMap.keyType = this.keyType;
				newMap.valueType = this.valueType;
				newMap.valueCardinality = this.valueCardinality;
				newMap.updateTypeInformation(key, value, context.getConfiguration().getTypeHierarchy());
			}
			return newMap;
		}

		[LineNumberTable(new byte[]
		{
			160,
			247,
			106,
			162,
			102,
			114,
			143,
			103,
			111,
			116,
			112,
			106,
			144,
			130
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual MapItem remove(net.sf.saxon.value.AtomicValue key, net.sf.saxon.expr.XPathContext context)
		{
			// An absent key returns this same map. Otherwise a new single-layer map is rebuilt
			// from every surviving key, keeping the collator and its name.
			if (this.get(key, context) == null)
			{
				return this;
			}
			ImmutableMap newMap = new ImmutableMap();
			newMap.setCollation(this.collationName, this.collation);
			object xPathComparable = key.getXPathComparable(false, this.collation, context);
			net.sf.saxon.tree.iter.UnfailingIterator it = this.keys();
			net.sf.saxon.value.AtomicValue key2;
			while ((key2 = (net.sf.saxon.value.AtomicValue)it.next()) != null)
			{
				// A key whose primitive type is not guaranteed comparable with the removed key is
				// kept without being compared.
				if (net.sf.saxon.type.Type.isGuaranteedComparable(key.getPrimitiveType(), key2.getPrimitiveType(), false))
				{
					object item = key2.getXPathComparable(false, this.collation, context);
					if (!xPathComparable.Equals(item))
					{
						newMap.inSituPut(key2, this.get(key2, context), context);
					}
				}
				else
				{
					newMap.inSituPut(key2, this.get(key2, context), context);
				}
			}
			return newMap;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("()Ljava/util/Iterator<Lcom/weldelia/functions/map/KeyValuePair;>;")]
		[LineNumberTable(new byte[]
		{
			161,
			70,
			102,
			127,
			1,
			127,
			2,
			117,
			98,
			98
		})]
		public virtual java.util.Iterator iterator()
		{
			// Uses the same oldest-to-newest merge as keys, but yields the KeyValuePair objects.
			// GetEnumerator enumerates through this method.
			java.util.HashMap all = new java.util.HashMap();
			java.util.Iterator it = this.list.descendingIterator();
			while (it.hasNext())
			{
				java.util.HashMap map = (java.util.HashMap)it.next();
				java.util.Iterator it2 = map.entrySet().iterator();
				while (it2.hasNext())
				{
					java.util.Map.Entry entry = (java.util.Map.Entry)it2.next();
					all.put(entry.getKey(), entry.getValue());
				}
			}
			java.util.Iterator iterator = all.values().iterator();
			return iterator;
		}

		[LineNumberTable(new byte[]
		{
			161,
			86,
			99,
			151
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.type.FunctionItemType getFunctionItemType(net.sf.saxon.type.TypeHierarchy th)
		{
			// Without a type hierarchy the cached types cannot be computed, so the generic map
			// type is returned.
			MapType.bip();
			if (th == null)
			{
				return new MapType(net.sf.saxon.type.BuiltInAtomicType.ANY_ATOMIC, net.sf.saxon.value.SequenceType.ANY_SEQUENCE);
			}
			return new MapType(this.getKeyType(th), this.getValueType(th));
		}

		public virtual net.sf.saxon.om.StructuredQName getFunctionName()
		{
			// A map is an anonymous function item.
			return null;
		}

		public virtual int getArity()
		{
			// As a function, a map takes exactly one argument: the key.
			return 1;
		}

		[LineNumberTable(new byte[]
		{
			161,
			122,
			110,
			105,
			99,
			136
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] args)
		{
			// Looks up the first item of the first argument. A missing key yields the empty
			// sequence rather than null.
			net.sf.saxon.value.AtomicValue key = (net.sf.saxon.value.AtomicValue)args[0].head();
			net.sf.saxon.om.Sequence val = this.get(key, context);
			if (val == null)
			{
				return net.sf.saxon.value.EmptySequence.getInstance();
			}
			return val;
		}

		[LineNumberTable(518)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string getStringValue()
		{
			// Maps have no string value, so any request for one throws.
			throw new UnsupportedOperationException();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(541)]
		public override java.lang.CharSequence getStringValueCS()
		{
			throw new UnsupportedOperationException();
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[Signature("()Lnet/sf/saxon/om/SequenceIterator<Lnet/sf/saxon/value/AtomicValue;>;")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(566)]
		public virtual net.sf.saxon.om.SequenceIterator getTypedValue()
		{
			// Asking for the typed value always raises an XPath error.
			string mess = "A map has no typed value";
			throw new net.sf.saxon.trans.XPathException(mess);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			161,
			206,
			191,
			26,
			135,
			111,
			105,
			110,
			99,
			130,
			151,
			130,
			98,
			130
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public virtual bool deepEquals(net.sf.saxon.om.FunctionItem other, net.sf.saxon.expr.XPathContext context, net.sf.saxon.expr.sort.AtomicComparer comparer, int flags)
		{
			// The maps are equal when the other is a map with the same collation name and the same
			// key count, and every key here maps to a deep-equal value there. Equal counts plus
			// every key being found mean both maps hold the same key set.
			if (other is MapItem && ((MapItem)other).getCollationName().Equals(this.collationName) && ((MapItem)other).size() == this.size())
			{
				net.sf.saxon.tree.iter.UnfailingIterator it = this.keys();
				net.sf.saxon.value.AtomicValue k1;
				while ((k1 = (net.sf.saxon.value.AtomicValue)it.next()) != null)
				{
					net.sf.saxon.om.Sequence v1 = this.get(k1, context);
					net.sf.saxon.om.Sequence v2 = ((MapItem)other).get(k1, context);
					if (v2 == null)
					{
						return false;
					}
					if (!net.sf.saxon.functions.DeepEqual.deepEquals(v2.iterate(), v1.iterate(), comparer, context, flags))
					{
						return false;
					}
				}
				return true;
			}
			return false;
		}

		[LineNumberTable(602)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override bool effectiveBooleanValue()
		{
			// Using a map as a boolean always raises an XPath error.
			string mess = "A map item has no effective boolean value";
			throw new net.sf.saxon.trans.XPathException(mess);
		}

		[LineNumberTable(31)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[NameSig("itemAt", "(I)Lnet.sf.saxon.om.Item;")]
		[Modifiers(IKVM.Attributes.Modifiers.Public | IKVM.Attributes.Modifiers.Bridge | IKVM.Attributes.Modifiers.Synthetic)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual net.sf.saxon.om.Item ItemAtBridge(int x0)
		{
			// Exposes itemAt under the signature that returns Item.
			return this.itemAt(x0);
		}

		[LineNumberTable(41)]
		static ImmutableMap()
		{
			// Runs when the class is first used, before any instance exists.
			ImmutableMap.SINGLE_MAP_TYPE = net.sf.saxon.value.SequenceType.makeSequenceType(MapType.ANY_MAP_TYPE, 16384);
		}

		[HideFromJava]
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			// Enumerates through iterator(), so a .NET foreach yields KeyValuePair entries in
			// merged order.
			return new ikvm.lang.IterableEnumerator(this);
		}

		[HideFromJava]
		net.sf.saxon.om.Item net.sf.saxon.om.GroundedValue.itemAt(int x0)
		{
			// The explicit GroundedValue itemAt goes through the bridge, so position 0 yields this
			// map.
			return this.ItemAtBridge(x0);
		}
	}
}
