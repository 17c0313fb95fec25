/*
 * Searches nested maps and arrays, at any depth, for entries with a given key, optionally filtered
 * by a predicate. `call` collects the results into a list, which `processSequence` fills by
 * recursing through array members and map values. Maps and arrays that are not already pedigree
 * values are wrapped before use. Each hit becomes a small map holding `key`, `value` and `map`,
 * the last being the wrapped map that contains the entry.
 */
using System.Runtime.CompilerServices;
using com.weldelia.xsltextn.pedigree;
using IKVM.Attributes;

namespace com.weldelia.functions.extfn
{
	public class MapSearch : net.sf.saxon.functions.SystemFunction
	{
		[LineNumberTable(new byte[]
		{
			159, 178, 103, 135, 98,
			109, 107, 103, 109, 140,
			98, 127, 24, 110, 98,
			112, 103, 109, 140, 127,
			1, 103, 127, 0, 127,
			7, 103, 109, 110, 127,
			1, 170, 127, 24, 115,
			98, 133
		}), Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		}), Signature("(Lnet/sf/saxon/om/GroundedValue<*>;Lnet/sf/saxon/value/AtomicValue;Lnet/sf/saxon/om/Function;Lnet/sf/saxon/expr/XPathContext;Ljava/util/List<Lnet/sf/saxon/om/Item;>;)V"), MethodImpl(MethodImplOptions.NoInlining)]
		private void processSequence(net.sf.saxon.om.GroundedValue seq, net.sf.saxon.value.AtomicValue key, net.sf.saxon.om.Function fn, net.sf.saxon.expr.XPathContext context, java.util.List results)
		{
			// The input is materialized so that it can be iterated fully even when it arrives
			// lazily.
			net.sf.saxon.om.GroundedValue groundedValue = seq.materialize();
			net.sf.saxon.tree.iter.UnfailingIterator unfailingIterator = groundedValue.iterate();
			for (net.sf.saxon.om.Item item = unfailingIterator.next(); item != null; item = unfailingIterator.next())
			{
				// Items that are neither arrays nor maps are skipped without producing results.
				if (item is net.sf.saxon.ma.arrays.ArrayItem)
				{
					net.sf.saxon.ma.arrays.ArrayItem arrayItem = (net.sf.saxon.ma.arrays.ArrayItem)item;
					if (!(arrayItem is PedigreeValue))
					{
						// Wrapping happens before descending, so inner maps are reached through
						// the wrapper's members.
						arrayItem = new PedigreeArrayItem(arrayItem);
					}
					java.util.Iterator iterator = arrayItem.members().iterator();
					while (iterator.hasNext())
					{
						net.sf.saxon.om.GroundedValue member = (net.sf.saxon.om.GroundedValue)iterator.next();
						this.processSequence(member, key, fn, context, results);
					}
				}
				else if (item is net.sf.saxon.ma.map.MapItem)
				{
					net.sf.saxon.ma.map.MapItem mapItem = (net.sf.saxon.ma.map.MapItem)item;
					if (!(mapItem is PedigreeValue))
					{
						mapItem = new PedigreeMapItem(mapItem);
					}
					// A null result means the map has no entry for the key, so no result is
					// recorded for this map. Its values are still searched below.
					net.sf.saxon.om.GroundedValue value = mapItem.get(key);
					if (value != null)
					{
						// Without a predicate every found value is accepted, because the constant
						// TRUE is used as the filter result.
						net.sf.saxon.om.Sequence filterResult = (fn != null) ? fn.call(context, new net.sf.saxon.om.Sequence[]
						{
							value
						}) : net.sf.saxon.value.BooleanValue.TRUE;
						// Only the first item the predicate returns is read, and it must be a
						// boolean value.
						if (((net.sf.saxon.value.BooleanValue)filterResult.head()).getBooleanValue())
						{
							net.sf.saxon.ma.map.DictionaryMap dictionaryMap = new net.sf.saxon.ma.map.DictionaryMap();
							dictionaryMap.initialPut("key", key);
							dictionaryMap.initialPut("value", value);
							// The stored map is the wrapped one, so callers get a pedigree map
							// rather than the bare input map.
							dictionaryMap.initialPut("map", mapItem);
							results.add(dictionaryMap);
						}
					}
					// Recursion covers every value, including the one just matched. Results come
					// out depth-first, with a map's own hit listed before hits nested inside its
					// values.
					java.util.Iterator iterator = mapItem.keyValuePairs().iterator();
					while (iterator.hasNext())
					{
						net.sf.saxon.ma.map.KeyValuePair keyValuePair = (net.sf.saxon.ma.map.KeyValuePair)iterator.next();
						this.processSequence(keyValuePair.value, key, fn, context, results);
					}
				}
			}
		}

		[LineNumberTable(25), MethodImpl(MethodImplOptions.NoInlining)]
		public MapSearch() : base()
		{
		}

		[LineNumberTable(new byte[]
		{
			159, 170, 102, 110, 118,
			114
		}), Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		}), Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/Sequence<*>;"), MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			java.util.ArrayList list = new java.util.ArrayList();
			// The key is the first item of the second argument. The optional third argument
			// supplies the predicate.
			net.sf.saxon.value.AtomicValue key = (net.sf.saxon.value.AtomicValue)arguments[1].head();
			net.sf.saxon.om.Function fn = (arguments.Length <= 2) ? null : ((net.sf.saxon.om.Function)arguments[2].head());
			this.processSequence(arguments[0].materialize(), key, fn, context, list);
			return net.sf.saxon.value.SequenceExtent.makeSequenceExtent(list);
		}
	}
}
