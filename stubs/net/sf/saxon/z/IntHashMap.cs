// Stand-in for the base engine's IntHashMap: the members that the files call or override.
namespace net.sf.saxon.z
{
	public class IntHashMap : java.lang.Object
	{
		private readonly global::System.Collections.Generic.Dictionary<int, object> map = new global::System.Collections.Generic.Dictionary<int, object>();

		public IntHashMap()
		{
		}

		public IntHashMap(int arg0)
		{
		}

		public virtual object get(int arg0)
		{
			object value;
			return map.TryGetValue(arg0, out value) ? value : null;
		}

		public virtual net.sf.saxon.z.IntIterator keyIterator()
		{
			return new net.sf.saxon.z.IntIterator(map.Keys);
		}

		public virtual net.sf.saxon.z.IntSet keySet()
		{
			net.sf.saxon.z.IntSet keys = new net.sf.saxon.z.IntHashSet();
			foreach (int key in map.Keys)
			{
				keys.add(key);
			}
			return keys;
		}

		public virtual net.sf.saxon.expr.parser.Location put(int arg0, object arg1)
		{
			object old = get(arg0);
			map[arg0] = arg1;
			return old as net.sf.saxon.expr.parser.Location;
		}

		public virtual void remove(int arg0)
		{
			map.Remove(arg0);
		}

		public virtual int size()
		{
			return map.Count;
		}

		public virtual global::java.util.Iterator valueIterator()
		{
			return valueSet().iterator();
		}

		public virtual global::java.util.Collection valueSet()
		{
			global::java.util.ArrayList values = new global::java.util.ArrayList();
			foreach (object value in map.Values)
			{
				values.add(value);
			}
			return values;
		}
	}
}
