// Stand-in for the base engine's DictionaryMap: a map with string keys, built by putting entries
// into it before it is used.
namespace net.sf.saxon.ma.map
{
	public class DictionaryMap : net.sf.saxon.ma.map.HashTrieMap
	{
		public virtual void initialPut(string key, object value)
		{
			base.initialPut(new net.sf.saxon.value.StringValue(key), value);
		}
	}
}
