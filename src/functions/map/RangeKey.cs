/*
 * Exposes the part of a sorted string index that lies between an optional lower and an optional
 * upper bound as a read-only XPath map item, with string keys mapped to the stored item lists.
 * Lookups in get check the key against both bounds and then read the shared TreeMap directly. Key
 * enumeration is lazy: the nested RangeKeyIterator walks the TreeMap's keys in codepoint order
 * from the first key at or above min up to the last key at or below max. Counting, emptiness and
 * key/value iteration are all built on that iterator, and removal copies the view into a
 * HashTrieMap.
 */
using System;
namespace com.weldelia.functions.map{
public class RangeKey : global::java.lang.Object, global::com.weldelia.functions.map.MapItem, global::net.sf.saxon.om.FunctionItem, global::net.sf.saxon.om.Item, global::net.sf.saxon.om.Sequence, global::net.sf.saxon.evpull.PullEvent, global::net.sf.saxon.expr.Callable, global::net.sf.saxon.om.GroundedValue, global::java.lang.Iterable, global::System.Collections.IEnumerable {
/// <summary>
/// Inclusive lower bound; null means no lower limit. Together with max it is the only filter
/// applied to the index.
/// </summary>
private global::net.sf.saxon.expr.sort.CodepointMatchKey min;
private global::net.sf.saxon.expr.sort.CodepointMatchKey max;
/// <summary>
/// Sorted map from CodepointMatchKey to a java.util.List of items; the constructor keeps the
/// reference it is given, so changes made later to that map show through this view.
/// </summary>
private global::java.util.TreeMap index;
private global::net.sf.saxon.expr.XPathContext context;
public RangeKey(string min, string max, global::net.sf.saxon.expr.XPathContext context, global::java.util.TreeMap index) : base() {
this.min = min != null ? new global::net.sf.saxon.expr.sort.CodepointMatchKey(min) : null;
this.max = max != null ? new global::net.sf.saxon.expr.sort.CodepointMatchKey(max) : null;
this.index = index;
this.context = context;
}
public virtual global::net.sf.saxon.tree.iter.AtomicIterator keys() {
return (new global::com.weldelia.functions.map.RangeKey.RangeKeyIterator(this));
}
/// <summary>
/// Both bound checks are inclusive. With min "b" and max "d", key "c" is looked up in the index,
/// while "a" or "e" returns the empty sequence even if the index holds them.
/// </summary>
public virtual global::net.sf.saxon.om.Sequence @get(global::net.sf.saxon.value.AtomicValue key) {
global::net.sf.saxon.expr.sort.CodepointMatchKey k = (new global::net.sf.saxon.expr.sort.CodepointMatchKey(key.getStringValue()));
if (this.min == null || this.min.compareTo(k) <= 0) {
if (this.max == null || this.max.compareTo(k) >= 0) {
// A key inside the range but absent from the index also yields an empty sequence rather than an
// error.
global::java.util.List match = ((global::java.util.List)this.index.@get(k));
if (match == null) {
return global::net.sf.saxon.value.EmptySequence.getInstance();
} else {
return global::net.sf.saxon.value.SequenceExtent.makeSequenceExtent(match);
}
}
}
return global::net.sf.saxon.value.EmptySequence.getInstance();
}
public virtual string getStringValue() {
global::System.String msg = "Cannot get the string value of a map";
throw new global::java.lang.UnsupportedOperationException(msg);
}
public virtual global::com.weldelia.functions.map.MapType getFunctionItemType(global::net.sf.saxon.type.TypeHierarchy th) {
global::com.weldelia.functions.map.MapType.dgd();
return new global::com.weldelia.functions.map.MapType(global::net.sf.saxon.type.BuiltInAtomicType.STRING, global::net.sf.saxon.value.SequenceType.fza);
}
public virtual global::net.sf.saxon.om.FunctionItem head() {
return this;
}
public virtual global::net.sf.saxon.tree.iter.UnfailingIterator iterate() {
return global::net.sf.saxon.tree.iter.SingletonIterator.makeIterator(this);
}
public virtual global::net.sf.saxon.om.FunctionItem itemAt(int n) {
return this;
}
/// <summary>
/// Walks the whole key range on every call, so the cost grows with the number of keys in range; an
/// XPathException while counting is reported as size 0.
/// </summary>
public virtual int size() {
try {
return global::net.sf.saxon.functions.Count.count(keys());
} catch (global::net.sf.saxon.trans.XPathException) {
return 0;
}
}
public virtual bool isEmpty() {
// Only needs the first key, so it avoids the full walk that size makes.
return keys().next() == null;
}
public virtual global::com.weldelia.functions.map.MapItem.TimeZoneStatus getTimeZoneStatus() {
return global::com.weldelia.functions.map.MapItem.TimeZoneStatus.dfe;
}
/// <summary>
/// Builds every key/value pair eagerly into a list; each value is fetched through get, which checks
/// the bounds again.
/// </summary>
public virtual global::java.util.Iterator iterator() {
global::java.util.List list = new global::java.util.ArrayList();
global::net.sf.saxon.tree.iter.AtomicIterator keyIter = keys();
global::net.sf.saxon.value.AtomicValue key;
while ((key = keyIter.next()) != null) {
list.@add(new global::com.weldelia.functions.map.KeyValuePair(key, @get(key)));
}
return list.iterator();
}
public virtual global::com.weldelia.functions.map.MapItem @remove(global::net.sf.saxon.value.AtomicValue key) {
// The view cannot change itself, so removal works on a HashTrieMap copy; the result is that copy,
// not a RangeKey, and this view stays as it was.
global::com.weldelia.functions.map.HashTrieMap copy = global::com.weldelia.functions.map.HashTrieMap.copy(this, this.context);
return copy.@remove(key);
}
public virtual global::net.sf.saxon.type.AtomicType getKeyType() {
return global::net.sf.saxon.type.BuiltInAtomicType.STRING;
}
public virtual global::net.sf.saxon.value.SequenceType getValueType() {
return global::net.sf.saxon.value.SequenceType.fza;
}
public virtual global::net.sf.saxon.om.StructuredQName getFunctionName() {
return null;
}
public virtual int getArity() {
return 1;
}
/// <summary>
/// Calling the map as a one-argument function looks up the first item of the argument.
/// </summary>
public virtual global::net.sf.saxon.om.Sequence call(global::net.sf.saxon.expr.XPathContext context, global::net.sf.saxon.om.Sequence[] args) {
return @get((global::net.sf.saxon.value.AtomicValue)args[0].head());
}
public virtual bool deepEquals(global::net.sf.saxon.om.FunctionItem other, global::net.sf.saxon.expr.XPathContext context, global::net.sf.saxon.expr.sort.AtomicComparer comparer, int flags) {
if (other is global::com.weldelia.functions.map.RangeKey) {
global::com.weldelia.functions.map.RangeKey that = (global::com.weldelia.functions.map.RangeKey)other;
// Two views are equal only if both bounds match, null matching only null, and their indexes
// compare equal.
return (this.min == null ? that.min == null : this.min.equals(that.min))
    && (this.max == null ? that.max == null : this.max.equals(that.max))
    && this.index.equals(that.index);
}
return false;
}
public virtual global::net.sf.saxon.om.GroundedValue subsequence(int start, int length) {
// The map counts as a sequence of one item, so any slice whose start is at or before position 0
// and whose length is at least 1 contains it.
if (start <= 0 && length >= 1) {
return this;
}
return global::net.sf.saxon.value.EmptySequence.getInstance();
}
public virtual int getLength() {
return 1;
}
public virtual bool effectiveBooleanValue() {
global::System.String msg = "The effective boolean value of a map is not defined";
throw new global::net.sf.saxon.trans.XPathException(msg);
}
public virtual global::net.sf.saxon.om.GroundedValue reduce() {
return this;
}
public virtual global::java.lang.CharSequence getStringValueCS() {
return global::java.lang.CharSequence.Cast(getStringValue());
}
global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator() {
return new global::ikvm.lang.IterableEnumerator(this);
}
global::net.sf.saxon.type.FunctionItemType global::net.sf.saxon.om.FunctionItem.getFunctionItemType(global::net.sf.saxon.type.TypeHierarchy th) {
return getFunctionItemType(th);
}
global::net.sf.saxon.om.Item global::net.sf.saxon.om.Item.head() {
return head();
}
global::net.sf.saxon.om.Item global::net.sf.saxon.om.Sequence.head() {
return head();
}
global::net.sf.saxon.om.SequenceIterator global::net.sf.saxon.om.Sequence.iterate() {
return iterate();
}
global::net.sf.saxon.om.Item global::net.sf.saxon.om.GroundedValue.itemAt(int n) {
return itemAt(n);
}
global::net.sf.saxon.om.Item global::net.sf.saxon.om.GroundedValue.head() {
return head();
}
internal sealed class RangeKeyIterator : global::java.lang.Object, global::net.sf.saxon.tree.iter.AtomicIterator, global::net.sf.saxon.tree.iter.UnfailingIterator, global::net.sf.saxon.om.SequenceIterator {
/// <summary>
/// Cursor state: 0 before the first call, a positive count after keys have been returned, and -1
/// once the range is exhausted.
/// </summary>
internal int pos;
internal global::net.sf.saxon.expr.sort.CodepointMatchKey curr;
/// <summary>
/// Last key the walk may return: the largest key not above max, or the index's last key when there
/// is no upper bound.
/// </summary>
internal global::net.sf.saxon.expr.sort.CodepointMatchKey top;
internal global::com.weldelia.functions.map.RangeKey owner;
public RangeKeyIterator(global::com.weldelia.functions.map.RangeKey owner) {
this.owner = owner;
this.pos = 0;
this.curr = null;
this.top = (global::net.sf.saxon.expr.sort.CodepointMatchKey)(owner.max != null ? owner.index.floorKey(owner.max) : (owner.index.isEmpty() ? null : owner.index.lastKey()));
}
public global::net.sf.saxon.value.StringValue next() {
// The first call finds the starting key; later calls step forward from curr.
if (this.pos <= 0) {
if (this.pos < 0) {
return null;
}
if (this.owner.min == null) {
this.curr = (global::net.sf.saxon.expr.sort.CodepointMatchKey)(this.owner.index.isEmpty() ? null : this.owner.index.firstKey());
} else {
// ceilingKey gives the smallest key at or above min, so a min that is not itself a key still
// starts at the right place.
this.curr = (global::net.sf.saxon.expr.sort.CodepointMatchKey)this.owner.index.ceilingKey(this.owner.min);
}
// The first key can lie past max, for example keys "a" and "z" with min "b" and max "c":
// ceilingKey returns "z", which is above "c", so the range is empty.
if (this.curr != null && this.owner.max != null && this.curr.compareTo(this.owner.max) > 0) {
this.curr = null;
}
} else if (this.curr.equals(this.top)) {
this.curr = null;
} else {
// higherKey steps to the next strictly greater key in codepoint order.
this.curr = (global::net.sf.saxon.expr.sort.CodepointMatchKey)this.owner.index.higherKey(this.curr);
}
if (this.curr == null) {
// Setting -1 makes exhaustion final, so later calls return null at once without touching the
// index.
this.pos = -1;
return null;
}
this.pos++;
global::net.sf.saxon.value.StringValue.fzp();
// The string form of the match key is wrapped as an xs:string value.
return new global::net.sf.saxon.value.StringValue(global::java.lang.CharSequence.Cast(this.curr.toString()));
}
public global::net.sf.saxon.tree.iter.AtomicIterator getAnother() {
// The new iterator starts again from the beginning of the same range, whatever state this one is
// in.
return new global::com.weldelia.functions.map.RangeKey.RangeKeyIterator(this.owner);
}
public void close() {
}
public int getProperties() {
return 0;
}
global::net.sf.saxon.value.AtomicValue global::net.sf.saxon.tree.iter.AtomicIterator.next() {
return next();
}
global::net.sf.saxon.om.Item global::net.sf.saxon.tree.iter.UnfailingIterator.next() {
return next();
}
global::net.sf.saxon.om.Item global::net.sf.saxon.om.SequenceIterator.next() {
return next();
}
global::net.sf.saxon.tree.iter.UnfailingIterator global::net.sf.saxon.tree.iter.UnfailingIterator.getAnother() {
return getAnother();
}
global::net.sf.saxon.om.SequenceIterator global::net.sf.saxon.om.SequenceIterator.getAnother() {
return getAnother();
}
} // end of class RangeKeyIterator
} // end of class RangeKey
} // end of namespace com.weldelia.functions.map
