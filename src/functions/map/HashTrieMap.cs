/*
 * Implements an immutable XPath map item on a persistent hash trie, where each key is first
 * reduced by makeKey to a comparable match key and stored with its original atomic key and value
 * as a KeyValuePair. Updates such as addEntry and remove leave the receiver untouched and return a
 * new HashTrieMap that shares the new trie and the same dynamic context; initialPut is the only
 * operation that changes a map in place. Key type, value type and value cardinality are collected
 * lazily, and the entry count is cached with -1 meaning unknown. A signed timezoneCount tracks
 * whether calendar keys carry timezones, so the two kinds cannot be mixed.
 */
using System.Runtime.CompilerServices;
using ikvm.lang;
using IKVM.Attributes;
using com.weldelia.functions.trie;
using net.sf.saxon.expr;
using net.sf.saxon.expr.sort;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;
using java.lang;
using java.util;

namespace com.weldelia.functions.map {
	
	[Implements(new string[] {"com.weldelia.functions.map.MapItem", "net.sf.saxon.om.GroundedValue"})]
	public partial class HashTrieMap : AbstractItem, MapItem, System.Collections.IEnumerable, 
		    java.lang.Iterable, net.sf.saxon.om.GroundedValue {
		
		// Map sequence type built once by the static constructor from MapType.MAP_TYPE and a fixed
		// cardinality code, and shared by every instance.
		internal static SequenceType singleMapType;
		
		[LineNumberTable(28)]
		static HashTrieMap() {
			singleMapType = SequenceType.makeSequenceType(MapType.MAP_TYPE, 16384);
		}
		
		[Modifiers(Modifiers.Public | Modifiers.Static | Modifiers.Final)]
		public static SequenceType SINGLE_MAP_TYPE {
			[HideFromJava]
			get {
				return singleMapType;
			}
		}
		
		[HideFromJava]
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
			// Lets .NET code enumerate the map through its Java iterator, which yields
			// KeyValuePair entries.
			return new IterableEnumerator((Iterable)this);
		}
		
		[HideFromJava]
		MapItem MapItem.@remove(AtomicValue key) {
			return this.remove(key);
		}
		
		[HideFromJava]
		SequenceIterator Sequence.iterate() {
			return this.iterate();
		}
		
		[HideFromJava]
		Item GroundedValue.itemAt(int i) {
			return this.itemAt(i);
		}
		
		[Signature("Lcom/weldelia/functions/trie/ImmutableMap<Lnet/sf/saxon/expr/sort/AtomicMatchKey;Lcom/weldelia/functions/map/KeyValuePair;>;")]
		private ImmutableMap imap_;
		
		// Null means the type summary has not been computed; computeTypeInformation rebuilds
		// keyType, valueType and valueCardinality from all entries when it is null.
		private AtomicType keyType;
		
		private ItemType valueType;
		
		private int valueCardinality;
		
		// Cached entry count; -1 means unknown, and size recounts by iteration and stores the
		// result.
		private int entries;
		
		private XPathContext context;
		
		// Positive means that many calendar keys with a timezone, negative means that many
		// without, and zero means none. For example, two zoned dates give 2, and a later unzoned
		// date key is then rejected by addEntry.
		private int timezoneCount;
		
		[LineNumberTable(new byte[] {5, 232, 53, 199, 231, 72, 103, 107, 103})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HashTrieMap(net.sf.saxon.expr.XPathContext context) {
			this.entries = -1;
			this.timezoneCount = 0;
			this.setContext(context);
			// A fresh map starts empty, so the count is known to be zero.
			this.imap_ = ImmutableHashTrieMap.empty();
			this.entries = 0;
		}
		
		[Throws(new string[] {"net.sf.saxon.trans.NoDynamicContextException"})]
		[Signature("(Lcom/weldelia/functions/trie/ImmutableMap<Lnet/sf/saxon/expr/sort/AtomicMatchKey;Lcom/weldelia/functions/map/KeyValuePair;>;Lnet/sf/saxon/expr/XPathContext;)V")]
		[LineNumberTable(new byte[] {32, 232, 26, 199, 231, 99, 103, 103, 103})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HashTrieMap(ImmutableMap imap, net.sf.saxon.expr.XPathContext context) {
			this.entries = -1;
			this.timezoneCount = 0;
			this.setContext(context);
			this.imap_ = imap;
			// The trie was built elsewhere, so the count is left unknown until size walks it.
			this.entries = -1;
		}
		
		private void setContext(XPathContext context) {
			this.context = context;
		}
		
		[LineNumberTable(new byte[] {160, 160, 110, 127, 0, 104, 103})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool initialPut(net.sf.saxon.value.AtomicValue key, net.sf.saxon.om.Sequence value) {
			// Checked before the put, so the result reports whether an existing key was replaced.
			bool overwritten = this.get(key) != null;
			// Unlike addEntry, this replaces the trie on this instance, and it does not update
			// timezoneCount.
			imap_ = imap_.put(this.makeKey(key), new KeyValuePair(key, value));
			this.updateTypeInformation(key, value);
			this.entries = -1;
			return overwritten;
		}
		
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(71)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static HashTrieMap singleton(net.sf.saxon.value.AtomicValue key, net.sf.saxon.om.Sequence value, net.sf.saxon.expr.XPathContext context) {
			// Builds the one-entry map through addEntry, so the timezone bookkeeping and type
			// summary match other maps.
			return new HashTrieMap(context).addEntry(key, value);
		}
		
		[LineNumberTable(new byte[] {160, 216, 115, 104, 145})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.om.Sequence get(net.sf.saxon.value.AtomicValue key) {
			// Lookups go through makeKey, so keys that compare equal under XPath rules, such as
			// every NaN, find the same entry.
			Option kv = imap_.get(this.makeKey(key));
			return !kv.isDefined() ? null : ((KeyValuePair)kv.get()).value;
		}
		
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[] {160, 118, 186, 223, 0, 226, 61, 129, 140, 108, 108, 108, 104, 108, 107, 109, 105, 144, 181, 105, 144, 213})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual HashTrieMap addEntry(net.sf.saxon.value.AtomicValue key, net.sf.saxon.om.Sequence value) {
			// The persistent put returns a new trie and leaves imap_ unchanged, so this map stays
			// valid after the call.
			ImmutableMap newImap = imap_.put(this.makeKey(key), new KeyValuePair(key, value));
			HashTrieMap newMap;
			try {
				newMap = new HashTrieMap(newImap, context);
			}
			catch (NoDynamicContextException e) {
				// Turns the constructor's checked exception into an unchecked one.
				throw new IllegalStateException(e);
			}
			// Completes this map's type summary before copying it, so the new map only needs to
			// widen it with the added entry.
			computeTypeInformation();
			newMap.valueCardinality = valueCardinality;
			newMap.keyType = keyType;
			newMap.valueType = valueType;
			newMap.updateTypeInformation(key, value);
			newMap.timezoneCount = timezoneCount;
			if (key is CalendarValue) {
				if (((CalendarValue)key).hasTimezone()) {
					if (timezoneCount >= 0) {
						// Re-adding an existing key leaves the count alone; a new zoned key moves
						// it one further from zero, for example 2 to 3.
						newMap.timezoneCount = timezoneCount + (this.get(key) == null ? 1 : 0);
					}
					else {
						// A negative count means the map already holds unzoned calendar keys, so a
						// zoned key is refused with XTDE3368.
						throw new XPathException("Cannot mix values with timezone and values without timezone in the same map", "XTDE3368");
					}
				}
				else {
					if (timezoneCount <= 0) {
						// Mirrors the zoned case: a new unzoned key moves the count one step
						// lower, for example -1 to -2.
						newMap.timezoneCount = timezoneCount - (this.get(key) == null ? 1 : 0);
					}
					else {
						throw new XPathException("Cannot mix values with timezone and values without timezone in the same map", "XTDE3368");
					}
				}
			}
			return newMap;
		}
		
		[Modifiers(Modifiers.Static | Modifiers.Synthetic)]
		[LineNumberTable(26)]
		internal static ImmutableMap accessImap(HashTrieMap map) {
			// Static accessor that lets other code in the same assembly read the private trie of a
			// given map.
			return map.imap_;
		}
		
		[LineNumberTable(360)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual AtomicIterator keys() {
			return new MapKeyIterator(this);
		}
		
		[LineNumberTable(new byte[] {160, 168, 104, 166, 127, 7, 129})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private AtomicMatchKey makeKey(net.sf.saxon.value.AtomicValue key) {
			if (key.isNaN()) {
				// NaN is not equal to itself, so every NaN key is mapped to one shared match key
				// and behaves as one entry.
				return AtomicSortComparer.COLLATION_KEY_NaN;
			}
			try {
				// Builds the match key with codepoint collation and the context's implicit
				// timezone, so keys that compare equal under those settings are treated as the
				// same entry.
				return key.getXPathComparable(false, CodepointCollator.getInstance(), context.getImplicitTimezone());
			}
			catch (NoDynamicContextException) {
				// A map with no implicit timezone available cannot build keys, so the failure is
				// raised as an unchecked state error.
				throw new IllegalStateException("No implicit timezone available");
			}
		}
		
		[LineNumberTable(new byte[] {160, 75, 107, 113, 126, 103, 104, 104, 108, 110, 143, 137, 133})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void computeTypeInformation() {
			// Runs only when no summary exists, such as after remove or the trie constructor.
			// Otherwise the cached summary is kept.
			if (keyType == null) {
				TypeHierarchy th = context.getConfiguration().getTypeHierarchy();
				Iterator i = iterator();
				while (i.hasNext()) {
					KeyValuePair entry = (KeyValuePair)i.next();
					net.sf.saxon.value.AtomicValue key = entry.key;
					net.sf.saxon.om.Sequence value = entry.value;
					// The first entry seeds the summary; later entries widen it through
					// updateTypeInformation.
					if (keyType == null) {
						keyType = key.getItemType();
						valueType = SequenceTool.getItemType(value, th);
						valueCardinality = SequenceTool.getCardinality(value);
					}
					else {
						updateTypeInformation(key, value);
					}
				}
			}
		}
		
		[Signature("()Ljava/util/Iterator<Lcom/weldelia/functions/map/KeyValuePair;>;")]
		[LineNumberTable(396)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Iterator iterator() {
			return new MapEntryIterator(this);
		}
		
		[LineNumberTable(154)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool isEmpty() {
			// A known zero count answers at once. An unknown count of -1 falls back to checking
			// whether the trie yields any entry.
			return entries == 0 || !imap_.iterator().hasNext();
		}
		
		[LineNumberTable(new byte[] {70, 113, 104, 108, 109, 142, 125, 121, 151})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void updateTypeInformation(net.sf.saxon.value.AtomicValue key, net.sf.saxon.om.Sequence value) {
			TypeHierarchy th = context.getConfiguration().getTypeHierarchy();
			if (keyType == null) {
				keyType = key.getItemType();
				valueType = SequenceTool.getItemType(value, th);
				valueCardinality = SequenceTool.getCardinality(value);
			}
			else {
				// Widens to the common supertype; for example, xs:integer and xs:decimal keys give
				// xs:decimal.
				keyType = (AtomicType)Type.getCommonSuperType(keyType, key.getItemType(), th);
				valueType = Type.getCommonSuperType(valueType, SequenceTool.getItemType(value, th), th);
				// Cardinality.union merges the cardinalities, so one single-item value and one
				// empty value give a range that allows both.
				valueCardinality = Cardinality.union(valueCardinality, SequenceTool.getCardinality(value));
			}
		}
		
		[LineNumberTable(new byte[] {114, 104, 136, 102})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.type.AtomicType getKeyType() {
			if (this.isEmpty()) {
				// An empty map has no keys, so ErrorType is returned as the key type.
				return ErrorType.getInstance();
			}
			else {
				computeTypeInformation();
				return keyType;
			}
		}
		
		[LineNumberTable(new byte[] {160, 98, 104, 134, 102})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.value.SequenceType getValueType() {
			if (this.isEmpty()) {
				// With no values, the value type stays fully general.
				return SequenceType.ANY_SEQUENCE;
			}
			else {
				computeTypeInformation();
				return SequenceType.makeSequenceType(valueType, valueCardinality);
			}
		}
		
		[LineNumberTable(new byte[] {87, 105, 135, 130, 123, 134})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int size() {
			// Counting walks every entry once; the result is cached so later calls are constant
			// time.
			if (entries < 0) {
				int count = 0;
				Iterator i = iterator();
				while (i.hasNext()) {
					i.next();
					count++;
				}

				this.entries = count;
				return count;
			}
			else {
				return entries;
			}
		}
		
		public virtual MapItem itemAt(int n) {
			// A map is a one-item sequence: index 0 returns the map itself, and every other index
			// returns null.
			return n == 0 ? this : null;
		}
		
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[] {160, 190, 115, 137, 130, 109, 104, 109, 144, 176, 140})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual HashTrieMap remove(net.sf.saxon.value.AtomicValue key) {
			ImmutableMap newImap = imap_.remove(this.makeKey(key));
			HashTrieMap result;
			// The map was changed only if the trie returned a different instance. Otherwise the
			// key was absent and this map is returned.
			if (newImap != imap_) {
				HashTrieMap map2;
				// The new map gets no type summary and an unknown count, so both are rebuilt
				// lazily from the reduced trie.
				map2 = new HashTrieMap(newImap, context);
				if (key is CalendarValue) {
					if (((CalendarValue)key).hasTimezone()) {
						// Removing a zoned calendar key moves a positive count toward zero.
						// Removing an unzoned one moves a negative count toward zero.
						map2.timezoneCount = timezoneCount - 1;
					}
					else {
						map2.timezoneCount = timezoneCount + 1;
					}
				}
				else {
					map2.timezoneCount = timezoneCount;
				}
				result = map2;
			}
			else {
				result = this;
			}
			return result;
		}
		
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[] {49, 104, 135, 103, 102, 98, 124, 118, 134, 103, 103, 102})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static HashTrieMap copy(MapItem other, XPathContext context) {
			if (other is HashTrieMap) {
				// Already the right kind of map; being immutable, it is returned as is.
				return (HashTrieMap)other;
			}
			HashTrieMap newMap = new HashTrieMap(context);
			ImmutableMap newImap = ImmutableHashTrieMap.empty();
			int count = 0;
			Iterator i = other.iterator();
			while (i.hasNext()) {
				KeyValuePair kv = (KeyValuePair)i.next();
				// Re-keys each entry with this map's context so lookups match keys built later by
				// makeKey.
				newImap = newImap.put(newMap.makeKey(kv.key), kv);
				count++;
			}
			newMap.imap_ = newImap;
			newMap.entries = count;
			// Computes the type summary eagerly, so calls to getKeyType and getValueType can use
			// the stored result.
			newMap.computeTypeInformation();
			return newMap;
		}
		
		[LineNumberTable(new byte[] {160, 65, 104, 102, 105, 134})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual MapItem.TimeZoneStatus getTimeZoneStatus() {
			// Zero reads as EMPTY, a positive count as ALL_WITH and a negative count as
			// ALL_WITHOUT.
			return timezoneCount != 0 ? ((timezoneCount <= 0) ? MapItem.TimeZoneStatus.ALL_WITHOUT : MapItem.TimeZoneStatus.ALL_WITH) : MapItem.TimeZoneStatus.EMPTY;
		}
		
		[LineNumberTable(new byte[] {160, 232, 115, 104, 140})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual KeyValuePair getKeyValuePair(net.sf.saxon.value.AtomicValue key) {
			Option kv = imap_.get(this.makeKey(key));
			return !kv.isDefined() ? null : (KeyValuePair)kv.get();
		}
		
		[LineNumberTable(422)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.type.FunctionItemType getFunctionItemType(TypeHierarchy th) {
			// The reported function type comes from the lazily computed key and value types.
			return new MapType(getKeyType(), getValueType());
		}
		
		public virtual net.sf.saxon.om.StructuredQName getFunctionName() {
			return null;
		}
		
		public virtual int getArity() {
			// As a function, a map takes one argument: the key to look up.
			return 1;
		}
		
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[] {161, 84, 110, 104, 99, 136})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.om.Sequence call(XPathContext context, net.sf.saxon.om.Sequence[] args) {
			// The first argument's head is cast to an atomic key; an absent key yields the empty
			// sequence instead of null.
			net.sf.saxon.om.Sequence value = get((net.sf.saxon.value.AtomicValue)args[0].head());
			return value == null ? net.sf.saxon.value.EmptySequence.getInstance() : value;
		}
		
		[LineNumberTable(480)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string getStringValue() {
			throw new java.lang.UnsupportedOperationException();
		}
		
		[LineNumberTable(503)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override java.lang.CharSequence getStringValueCS() {
			throw new java.lang.UnsupportedOperationException();
		}
		
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(528)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.om.SequenceIterator getTypedValue() {
			throw new XPathException("A map has no typed value");
		}
		
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(new byte[] {161, 168, 158, 135, 106, 104, 109, 99, 130, 151, 130, 98, 130})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool deepEquals(net.sf.saxon.om.FunctionItem other, XPathContext context, AtomicComparer comparer, int flags) {
			// Maps of different sizes are rejected before any per-key work.
			if (!(other is MapItem) || ((MapItem)other).size() != size()) {
				return false;
			}
			AtomicIterator keyIter = keys();
			net.sf.saxon.value.AtomicValue key;
			while ((key = keyIter.next()) != null) {
				net.sf.saxon.om.Sequence value0 = this.get(key);
				net.sf.saxon.om.Sequence value1 = ((MapItem)other).get(key);
				// A key missing from the other map makes the maps unequal; equal sizes plus all
				// keys present means the key sets match.
				if (value1 == null) {
					return false;
				}
				// Values are compared item by item with the caller's comparer and flags.
				if (!DeepEqual.deepEquals(value1.iterate(), value0.iterate(), comparer, context, flags)) {
					return false;
				}
			}
			return true;
		}
		
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[LineNumberTable(564)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool effectiveBooleanValue() {
			throw new XPathException("A map item has no effective boolean value");
		}
	}
	
	/// <summary>
	/// Holds an entry's original atomic key next to its value, because the trie is keyed by the
	/// derived match key, which is not the key itself.
	/// </summary>
	public class KeyValuePair : java.lang.Object {
		
		public net.sf.saxon.value.AtomicValue key;
		
		public net.sf.saxon.om.Sequence value;
		
		[LineNumberTable(new byte[] {159, 157, 104, 103, 103})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public KeyValuePair(net.sf.saxon.value.AtomicValue key, net.sf.saxon.om.Sequence value) {
			this.key = key;
			this.value = value;
		}
	}
}
