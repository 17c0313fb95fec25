/*
 * Wraps a map so that any nested map or array reached through it carries a Pedigree naming the
 * parent map and the key it was found under. get() rewraps map and array results, and
 * keyValuePairs() returns an iterable whose iterators rebuild each pair with a value passed
 * through Pedigree.makePedigreeValue. A map built without an explicit pedigree gets
 * Pedigree.PEDIGREE_ROOT.
 */
using java.lang;
using java.util;
using net.sf.saxon.ma.arrays;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.value;

namespace com.weldelia.xsltextn.pedigree
{
	public class PedigreeMapItem : DelegatingMapItem, MapItem, PedigreeValue
	{
		private Pedigree pedigree;

		public PedigreeMapItem(MapItem @base) : this(@base, Pedigree.PEDIGREE_ROOT)
		{
		}

		public PedigreeMapItem(MapItem @base, Pedigree pedigree) : base(@base)
		{
			this.pedigree = pedigree;
		}

		private Iterator wrapIterator(Iterator iter)
		{
			return new PedigreeMapItem.PedigreeIterator(this, iter);
		}

		/// <summary>
		/// Atomic and other non-map, non-array results come back unwrapped; a map or array result
		/// gets a new wrapper on every call, so two lookups of one key return distinct wrapper
		/// objects.
		/// </summary>
		public override GroundedValue get(AtomicValue key)
		{
			GroundedValue groundedValue = base.get(key);
			if (groundedValue is ArrayItem)
			{
				Pedigree pedigree = new Pedigree(this, key);
				return new PedigreeArrayItem((ArrayItem)groundedValue, pedigree);
			}
			if (groundedValue is MapItem)
			{
				return new PedigreeMapItem((MapItem)groundedValue, new Pedigree(this, key));
			}
			return groundedValue;
		}

		public override Iterable keyValuePairs()
		{
			// The base pairs are kept here, so every iterator() call wraps a fresh base iterator
			// and the result can be traversed more than once.
			Iterable pairs = base.keyValuePairs();
			return new PedigreeMapItem.KeyValuePairIterable(this, pairs);
		}

		public virtual Pedigree getPedigree()
		{
			return this.pedigree;
		}

		internal class PedigreeIterator : Object, Iterator
		{
			internal Iterator iter;

			internal PedigreeMapItem owner;

			internal PedigreeIterator(PedigreeMapItem owner, Iterator iter)
			{
				this.owner = owner;
				this.iter = iter;
			}

			/// <summary>
			/// The key is kept as is; only the value is replaced by one made from a fresh Pedigree
			/// pointing at the owning map and this key.
			/// </summary>
			public virtual KeyValuePair next()
			{
				KeyValuePair keyValuePair = (KeyValuePair)this.iter.next();
				Pedigree pedigree = new Pedigree(this.owner, keyValuePair.key);
				GroundedValue value = pedigree.makePedigreeValue(keyValuePair.value);
				return new KeyValuePair(keyValuePair.key, value);
			}

			public virtual bool hasNext()
			{
				return this.iter.hasNext();
			}

			/// <summary>
			/// The untyped Iterator.next forwards to the typed next, so callers through either
			/// interface get the rewrapped pair.
			/// </summary>
			object Iterator.next()
			{
				return this.next();
			}
		}

		private sealed class KeyValuePairIterable : Iterable
		{
			private readonly PedigreeMapItem owner;

			private readonly Iterable source;

			internal KeyValuePairIterable(PedigreeMapItem owner, Iterable source)
			{
				this.owner = owner;
				this.source = source;
			}

			/// <summary>
			/// Each call asks the stored source for a new iterator, so the iterable can be
			/// traversed again.
			/// </summary>
			public Iterator iterator()
			{
				return this.owner.wrapIterator(this.source.iterator());
			}
		}
	}
}
