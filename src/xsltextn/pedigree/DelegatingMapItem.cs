/*
 * Wraps another map item and forwards the map operations (lookup, size, emptiness, keys, key/value
 * pairs, adding and removing entries, type conformance and key type) to it through virtual methods
 * that a subclass can override. The wrapped map is held in one private field that the constructor
 * sets and getBaseItem exposes. The generic item, sequence and function behaviour (string value,
 * atomization, calling the map as a function, iteration, deep equality and so on) is routed to the
 * MapItem, Item, GroundedValue and Sequence default helpers with this wrapper as the argument.
 * Those helpers therefore reach the data through the overridable forwarding methods rather than
 * the wrapped map directly.
 */
using System.ComponentModel;

using System.Runtime.CompilerServices;

using IKVM.Attributes;

using java.lang;

using java.util.function;

using net.sf.saxon.expr;

using net.sf.saxon.expr.sort;

using net.sf.saxon.ma.map;

using net.sf.saxon.om;

using net.sf.saxon.query;

using net.sf.saxon.trace;

using net.sf.saxon.trans;

using net.sf.saxon.tree.iter;

using net.sf.saxon.type;

using net.sf.saxon.value;



namespace com.weldelia.xsltextn.pedigree
{
	/// <summary>
	/// Abstract, so it is only used through subclasses such as PedigreeMapItem, which change
	/// behaviour by overriding the forwarding methods.
	/// </summary>
	[Implements(new string[] { "net.sf.saxon.ma.map.MapItem" })]
	public abstract class DelegatingMapItem : java.lang.Object, MapItem, net.sf.saxon.om.Function, Item, GroundedValue, Sequence, java.lang.Iterable, System.Collections.IEnumerable, Callable
	{
		[MethodImpl(MethodImplOptions.NoInlining), LineNumberTable(81)]
		public virtual MapType getItemType(TypeHierarchy th)
		{
			// The cast requires the wrapped map to report a MapType; any other ItemType from the
			// base throws InvalidCastException here.
			return (MapType)this.@base.getItemType(th);
		}

		[LineNumberTable(new byte[]
		{
			159, 177, 104, 103
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public DelegatingMapItem(MapItem @base)
		{
			// The base must not be null: every forwarding method dereferences it.
			this.@base = @base;
		}

		[LineNumberTable(41), MethodImpl(MethodImplOptions.NoInlining), Signature("(Lnet/sf/saxon/value/AtomicValue;)Lnet/sf/saxon/om/GroundedValue<*>;")]
		public virtual GroundedValue @get(AtomicValue key)
		{
			// The value is returned exactly as the base gives it; a subclass that wants to tag or
			// wrap looked-up values has to override this method.
			return this.@base.@get(key);
		}

		[LineNumberTable(46), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int size()
		{
			return this.@base.size();
		}

		[LineNumberTable(51), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool isEmpty()
		{
			return this.@base.isEmpty();
		}

		[LineNumberTable(56), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual AtomicIterator keys()
		{
			return this.@base.keys();
		}

		[Signature("()Ljava/lang/Iterable<Lnet/sf/saxon/ma/map/KeyValuePair;>;"), LineNumberTable(61), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual java.lang.Iterable keyValuePairs()
		{
			return this.@base.keyValuePairs();
		}

		[LineNumberTable(66), Signature("(Lnet/sf/saxon/value/AtomicValue;Lnet/sf/saxon/om/GroundedValue<*>;)Lnet/sf/saxon/ma/map/MapItem;"), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual MapItem addEntry(AtomicValue key, GroundedValue value)
		{
			// The new map comes straight from the base, so it is not wrapped in this class; a
			// caller that adds an entry gets back the base map's own type unless a subclass
			// overrides this.
			return this.@base.addEntry(key, value);
		}

		[LineNumberTable(71), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual MapItem remove(AtomicValue key)
		{
			// As with addEntry, the returned map is the base's result and does not carry this
			// wrapper.
			return this.@base.remove(key);
		}

		[LineNumberTable(76), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool conforms(AtomicType keyType, SequenceType valueType, TypeHierarchy th)
		{
			return this.@base.conforms(keyType, valueType, th);
		}

		[LineNumberTable(86), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual UType getKeyUType()
		{
			return this.@base.getKeyUType();
		}

		public virtual MapItem getBaseItem()
		{
			// Pedigree.makePedigreeValue calls this to unwrap an existing PedigreeMapItem, so a
			// rewrapped map wraps the raw map and wrappers do not nest.
			return this.@base;
		}

		[LineNumberTable(94), MethodImpl(MethodImplOptions.NoInlining)]
		public override string toString()
		{
			// The text is the base map's toString, so a wrapped map prints the same as the map it
			// wraps.
			return java.lang.Object.instancehelper_toString((object)this.@base);
		}

		[Modifiers(Modifiers.Public | Modifiers.Synthetic | Modifiers.Bridge), EditorBrowsable(EditorBrowsableState.Never), MethodImpl(MethodImplOptions.NoInlining), LineNumberTable(25)]
		public virtual ItemType getItemTypeBridge(TypeHierarchy th)
		{
			// Widens the MapType result of getItemType to ItemType, so the explicit
			// MapItem.getItemType implementation below can return it.
			return getItemType(th);
		}

		[HideFromJava]
		public virtual Item head()
		{
			// Passing this, not the base, lets the default helper reach the data through the
			// overridable methods of this class; the same holds for every helper call below.
			return Item.defaultHead(this);
		}

		[HideFromJava]
		SequenceIterator Sequence.iterate()
		{
			// Explicit Sequence.iterate implementation, kept apart from the public iterate, which
			// returns the narrower UnfailingIterator.
			return Item.defaultIterateBridge(this);
		}

		[HideFromJava]
		public virtual java.lang.Iterable asIterable()
		{
			return GroundedValue.defaultAsIterable(this);
		}

		[HideFromJava]
		public virtual GroundedValue materialize()
		{
			return GroundedValue.defaultMaterialize(this);
		}

		[HideFromJava]
		public virtual Sequence makeRepeatable()
		{
			return Sequence.defaultMakeRepeatable(this);
		}

		[HideFromJava]
		public virtual java.util.Iterator iterator()
		{
			return Item.defaultIterator(this);
		}

		[HideFromJava]
		public virtual void forEach(Consumer consumer)
		{
			java.lang.Iterable.defaultForEach((java.lang.Iterable)this, consumer);
		}

		[HideFromJava]
		public virtual java.util.Spliterator spliterator()
		{
			return java.lang.Iterable.defaultSpliterator((java.lang.Iterable)this);
		}

		[HideFromJava]
		public virtual UnfailingIterator iterate()
		{
			return Item.defaultIterate(this);
		}

		[HideFromJava]
		Item GroundedValue.itemAt(int param_0)
		{
			// GroundedValue.itemAt goes through the MapItem helper, which keeps the map's
			// behaviour as a single item.
			return MapItem.defaultItemAtBridge(this, param_0);
		}

		[HideFromJava]
		public virtual GroundedValue subsequence(int param_0, int param_1)
		{
			return Item.defaultSubsequence(this, param_0, param_1);
		}

		[HideFromJava]
		public virtual int getLength()
		{
			return Item.defaultGetLength(this);
		}

		[HideFromJava]
		public virtual bool effectiveBooleanValue()
		{
			return MapItem.defaultEffectiveBooleanValue(this);
		}

		[HideFromJava]
		public virtual string getStringValue()
		{
			return MapItem.defaultGetStringValue(this);
		}

		[HideFromJava]
		public virtual CharSequence getStringValueCS()
		{
			return MapItem.defaultGetStringValueCS(this);
		}

		[HideFromJava]
		public virtual GroundedValue reduce()
		{
			return Item.defaultReduce(this);
		}

		[HideFromJava]
		public virtual string toShortString()
		{
			return MapItem.defaultToShortString(this);
		}

		[HideFromJava]
		public virtual Genre getGenre()
		{
			return MapItem.defaultGetGenre(this);
		}

		[HideFromJava]
		public virtual AtomicSequence atomize()
		{
			return MapItem.defaultAtomize(this);
		}

		[HideFromJava]
		public virtual bool isStreamed()
		{
			return Item.defaultIsStreamed(this);
		}

		[HideFromJava]
		public virtual Sequence call(XPathContext param_0, Sequence[] param_1)
		{
			// Calling the map as a function goes through the MapItem helper with this wrapper, so
			// the lookup can reach a subclass's override of get.
			return MapItem.defaultCall(this, param_0, param_1);
		}

		[HideFromJava]
		public virtual bool isMap()
		{
			return MapItem.defaultIsMap(this);
		}

		[HideFromJava]
		public virtual bool isArray()
		{
			return MapItem.defaultIsArray(this);
		}

		[HideFromJava]
		public virtual FunctionItemType getFunctionItemType()
		{
			return MapItem.defaultGetFunctionItemType(this);
		}

		[HideFromJava]
		public virtual StructuredQName getFunctionName()
		{
			return MapItem.defaultGetFunctionName(this);
		}

		[HideFromJava]
		public virtual int getArity()
		{
			return MapItem.defaultGetArity(this);
		}

		[HideFromJava]
		public virtual OperandRole[] getOperandRoles()
		{
			return MapItem.defaultGetOperandRoles(this);
		}

		[HideFromJava]
		public virtual AnnotationList getAnnotations()
		{
			return MapItem.defaultGetAnnotations(this);
		}

		[HideFromJava]
		public virtual XPathContext makeNewContext(XPathContext param_0, ContextOriginator param_1)
		{
			return MapItem.defaultMakeNewContext(this, param_0, param_1);
		}

		[HideFromJava]
		public virtual bool deepEquals(net.sf.saxon.om.Function param_0, XPathContext param_1, AtomicComparer param_2, int param_3)
		{
			return MapItem.defaultDeepEquals(this, param_0, param_1, param_2, param_3);
		}

		[HideFromJava]
		public virtual string getDescription()
		{
			return MapItem.defaultGetDescription(this);
		}

		[HideFromJava]
		public virtual void export(ExpressionPresenter param_0)
		{
			MapItem.defaultExport(this, param_0);
		}

		[HideFromJava]
		public virtual bool isTrustedResultType()
		{
			return MapItem.defaultIsTrustedResultType(this);
		}

		[HideFromJava]
		public virtual SequenceIterator getTypedValue()
		{
			return MapItem.defaultGetTypedValue(this);
		}

		[HideFromJava]
		public virtual MapItem itemAt(int param_0)
		{
			return MapItem.defaultItemAt(this, param_0);
		}

		[HideFromJava, System.Runtime.CompilerServices.SpecialName]
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			// Lets .NET foreach enumerate the item through its java.lang.Iterable view, which
			// iterator above supplies.
			return new ikvm.lang.IterableEnumerator((java.lang.Iterable)this);
		}

		ItemType MapItem.getItemType(TypeHierarchy param_0)
		{
			// Interface callers get the same type as the public getItemType, through the widening
			// method above.
			return getItemTypeBridge(param_0);
		}

		Item MapItem.itemAtBridge(int param_0)
		{
			// Routes the interface's Item-typed itemAtBridge to the public itemAt, which returns
			// MapItem.
			return itemAt(param_0);
		}

		SequenceIterator Item.iterateBridge()
		{
			// Both iterateBridge implementations end in the public iterate, so Item and
			// GroundedValue callers see the same iterator.
			return iterate();
		}

		SequenceIterator GroundedValue.iterateBridge()
		{
			return iterate();
		}

		// Set once by the constructor and never reassigned in this class.
		private MapItem @base;
	}
}
