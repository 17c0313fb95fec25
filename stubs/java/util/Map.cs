// Stand-in for the Java class library's java.util.Map, with its Entry and default methods.
namespace java.util
{
	public interface Map
	{
		int size();

		bool isEmpty();

		bool containsKey(object key);

		bool containsValue(object value);

		object get(object key);

		object put(object key, object value);

		object remove(object key);

		void putAll(Map m);

		void clear();

		Set keySet();

		Collection values();

		Set entrySet();

		object getOrDefault(object key, object defaultValue)
		{
			object v = get(key);
			return v != null || containsKey(key) ? v : defaultValue;
		}

		object putIfAbsent(object key, object value)
		{
			object v = get(key);
			if (v == null)
			{
				v = put(key, value);
			}
			return v;
		}

		object computeIfAbsent(object key, java.util.function.Function f)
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

		object computeIfPresent(object key, java.util.function.BiFunction f)
		{
			return __DefaultMethods.computeIfPresent(this, key, f);
		}

		object compute(object key, java.util.function.BiFunction f)
		{
			return __DefaultMethods.compute(this, key, f);
		}

		object merge(object key, object value, java.util.function.BiFunction f)
		{
			return __DefaultMethods.merge(this, key, value, f);
		}

		void forEach(java.util.function.BiConsumer action)
		{
			__DefaultMethods.forEach(this, action);
		}

		public static class __DefaultMethods
		{
			public static object computeIfPresent(Map self, object key, java.util.function.BiFunction f)
			{
				object v = self.get(key);
				if (v != null)
				{
					v = f.apply(key, v);
					if (v == null)
					{
						self.remove(key);
					}
					else
					{
						self.put(key, v);
					}
				}
				return v;
			}

			public static object compute(Map self, object key, java.util.function.BiFunction f)
			{
				object v = f.apply(key, self.get(key));
				if (v == null)
				{
					self.remove(key);
				}
				else
				{
					self.put(key, v);
				}
				return v;
			}

			public static object merge(Map self, object key, object value, java.util.function.BiFunction f)
			{
				object old = self.get(key);
				// A null value with no old value removes the key here; Java's merge throws
				// NullPointerException.
				object v = old == null ? value : f.apply(old, value);
				if (v == null)
				{
					self.remove(key);
				}
				else
				{
					self.put(key, v);
				}
				return v;
			}

			public static void forEach(Map self, java.util.function.BiConsumer action)
			{
				Iterator it = self.entrySet().iterator();
				while (it.hasNext())
				{
					Entry e = (Entry)it.next();
					action.accept(e.getKey(), e.getValue());
				}
			}
		}

		public interface Entry
		{
			object getKey();

			object getValue();

			object setValue(object value);
		}
	}
}
