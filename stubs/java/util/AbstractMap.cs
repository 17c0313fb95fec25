// Stand-in for the Java class library's java.util.AbstractMap: the maps' shared members, over a .NET
// dictionary (null keys are kept under a marker, as .NET dictionaries refuse them).
namespace java.util
{
	[global::System.Serializable]
	public abstract class AbstractMap : java.lang.Object, Map
	{
		private static readonly object NullKey = new object();

		internal global::System.Collections.Generic.IDictionary<object, object> dict;

		protected AbstractMap()
		{
			dict = new global::System.Collections.Generic.Dictionary<object, object>();
		}

		internal AbstractMap(global::System.Collections.Generic.IDictionary<object, object> dict)
		{
			this.dict = dict;
		}

		internal static object wrap(object key)
		{
			return key ?? NullKey;
		}

		internal static object unwrap(object key)
		{
			return ReferenceEquals(key, NullKey) ? null : key;
		}

		public virtual int size()
		{
			return dict.Count;
		}

		public virtual bool isEmpty()
		{
			return dict.Count == 0;
		}

		public virtual bool containsKey(object key)
		{
			return dict.ContainsKey(wrap(key));
		}

		public virtual bool containsValue(object value)
		{
			foreach (object v in dict.Values)
			{
				if (Equals(value, v))
				{
					return true;
				}
			}
			return false;
		}

		public virtual object get(object key)
		{
			return dict.TryGetValue(wrap(key), out object v) ? v : null;
		}

		/// <summary>
		/// Java's AbstractMap.put throws UnsupportedOperationException, but this one stores into
		/// the dictionary, so every subclass can be written to.
		/// </summary>
		public virtual object put(object key, object value)
		{
			object k = wrap(key);
			dict.TryGetValue(k, out object old);
			dict[k] = value;
			return old;
		}

		public virtual object remove(object key)
		{
			object k = wrap(key);
			if (dict.TryGetValue(k, out object old))
			{
				dict.Remove(k);
			}
			return old;
		}

		public virtual void putAll(Map m)
		{
			Iterator it = m.entrySet().iterator();
			while (it.hasNext())
			{
				Map.Entry e = (Map.Entry)it.next();
				put(e.getKey(), e.getValue());
			}
		}

		public virtual void clear()
		{
			dict.Clear();
		}

		public virtual object getOrDefault(object key, object defaultValue)
		{
			return dict.TryGetValue(wrap(key), out object v) ? v : defaultValue;
		}

		public virtual object putIfAbsent(object key, object value)
		{
			object v = get(key);
			if (v == null)
			{
				v = put(key, value);
			}
			return v;
		}

		public virtual object computeIfAbsent(object key, java.util.function.Function f)
		{
			object v = get(key);
			if (v == null)
			{
				v = f.apply(key);
				if (v != null)
				{
					put(key, v);
				}
			}
			return v;
		}

		public virtual object computeIfPresent(object key, java.util.function.BiFunction f)
		{
			return Map.__DefaultMethods.computeIfPresent(this, key, f);
		}

		public virtual object compute(object key, java.util.function.BiFunction f)
		{
			return Map.__DefaultMethods.compute(this, key, f);
		}

		public virtual object merge(object key, object value, java.util.function.BiFunction f)
		{
			return Map.__DefaultMethods.merge(this, key, value, f);
		}

		public virtual void forEach(java.util.function.BiConsumer action)
		{
			Map.__DefaultMethods.forEach(this, action);
		}

		internal object[] keyArray()
		{
			object[] keys = new object[dict.Count];
			dict.Keys.CopyTo(keys, 0);
			for (int i = 0; i < keys.Length; i++)
			{
				keys[i] = unwrap(keys[i]);
			}
			return keys;
		}

		public virtual Set keySet()
		{
			return new View(this, 0);
		}

		public virtual Collection values()
		{
			// Here the values view is an AbstractSet, so its equals and hashCode follow set rules,
			// whereas Java's values collection keeps identity equality.
			return new View(this, 1);
		}

		public virtual Set entrySet()
		{
			return new View(this, 2);
		}

		public override bool equals(object obj)
		{
			if (ReferenceEquals(obj, this))
			{
				return true;
			}
			if (!(obj is Map m) || m.size() != size())
			{
				return false;
			}
			foreach (global::System.Collections.Generic.KeyValuePair<object, object> e in dict)
			{
				object k = unwrap(e.Key);
				if (!Equals(e.Value, m.get(k)) || (e.Value == null && !m.containsKey(k)))
				{
					return false;
				}
			}
			return true;
		}

		public override int hashCode()
		{
			int h = 0;
			foreach (global::System.Collections.Generic.KeyValuePair<object, object> e in dict)
			{
				object k = unwrap(e.Key);
				h += (k == null ? 0 : k.GetHashCode()) ^ (e.Value == null ? 0 : e.Value.GetHashCode());
			}
			return h;
		}

		public override string toString()
		{
			global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder("{");
			bool first = true;
			foreach (global::System.Collections.Generic.KeyValuePair<object, object> e in dict)
			{
				if (!first)
				{
					sb.Append(", ");
				}
				first = false;
				object k = unwrap(e.Key);
				sb.Append(k == null ? "null" : k.ToString()).Append('=').Append(e.Value == null ? "null" : e.Value.ToString());
			}
			return sb.Append('}').ToString();
		}

		protected internal override object clone()
		{
			AbstractMap copy = (AbstractMap)base.clone();
			copy.dict = copy.newDictionary();
			foreach (global::System.Collections.Generic.KeyValuePair<object, object> e in dict)
			{
				copy.dict[e.Key] = e.Value;
			}
			return copy;
		}

		internal virtual global::System.Collections.Generic.IDictionary<object, object> newDictionary()
		{
			return new global::System.Collections.Generic.Dictionary<object, object>();
		}

		// The live key, value and entry views; they iterate over a copy of the keys.
		private sealed class View : AbstractSet
		{
			private readonly AbstractMap map;
			private readonly int kind;

			internal View(AbstractMap map, int kind)
			{
				this.map = map;
				this.kind = kind;
			}

			public override int size()
			{
				return map.size();
			}

			public override void clear()
			{
				map.clear();
			}

			public override bool contains(object obj)
			{
				switch (kind)
				{
					case 0:
						return map.containsKey(obj);
					case 1:
						return map.containsValue(obj);
					default:
						return obj is Map.Entry e && map.containsKey(e.getKey()) && Equals(map.get(e.getKey()), e.getValue());
				}
			}

			public override bool remove(object obj)
			{
				if (kind == 0)
				{
					bool had = map.containsKey(obj);
					map.remove(obj);
					return had;
				}
				return base.remove(obj);
			}

			public override Iterator iterator()
			{
				object[] keys = map.keyArray();
				object[] items = keys;
				if (kind != 0)
				{
					items = new object[keys.Length];
					for (int i = 0; i < keys.Length; i++)
					{
						items[i] = kind == 1 ? map.get(keys[i]) : new Entry(map, keys[i], map.get(keys[i]));
					}
				}
				return new KeyedIterator(items, keys, map);
			}
		}

		// Walks a copy like the collections' snapshot iterator; remove takes the key at that place out of the map.
		private sealed class KeyedIterator : AbstractCollection.SnapshotIterator
		{
			private readonly object[] keys;
			private readonly AbstractMap map;

			internal KeyedIterator(object[] items, object[] keys, AbstractMap map) : base(items, null)
			{
				this.keys = keys;
				this.map = map;
			}

			public override void remove()
			{
				// A second remove after one next does not throw here as Java's
				// IllegalStateException would; it just removes a key that is already gone.
				if (next_ == 0)
				{
					throw new java.lang.IllegalStateException();
				}
				map.remove(keys[next_ - 1]);
			}
		}

		// An entry of a map; setValue writes through to the map.
		private sealed class Entry : SimpleEntry
		{
			private readonly AbstractMap map;

			internal Entry(AbstractMap map, object key, object value) : base(key, value)
			{
				this.map = map;
			}

			public override object setValue(object value)
			{
				map.put(getKey(), value);
				return base.setValue(value);
			}
		}

		[global::System.Serializable]
		public class SimpleEntry : java.lang.Object, Map.Entry
		{
			private readonly object key;
			private object value;

			public SimpleEntry(object key, object value)
			{
				this.key = key;
				this.value = value;
			}

			public virtual object getKey()
			{
				return key;
			}

			public virtual object getValue()
			{
				return value;
			}

			public virtual object setValue(object value)
			{
				object old = this.value;
				this.value = value;
				return old;
			}

			public override bool equals(object obj)
			{
				return obj is Map.Entry e && Equals(key, e.getKey()) && Equals(value, e.getValue());
			}

			public override int hashCode()
			{
				return (key == null ? 0 : key.GetHashCode()) ^ (value == null ? 0 : value.GetHashCode());
			}

			public override string toString()
			{
				return key + "=" + value;
			}
		}
	}
}
