namespace com.weldelia.functions.extfn
{
	using global::net.sf.saxon.expr;
	using global::net.sf.saxon.expr.sort;
	using global::net.sf.saxon.functions;
	using global::net.sf.saxon.ma.map;
	using global::net.sf.saxon.om;
	using global::net.sf.saxon.trans;
	using global::net.sf.saxon.value;

	/// <summary>
	/// key-map(key-name, doc, min, max), an extension function: the index of an xsl:key for one document as a map
	/// from key value to nodes, holding only the keys from min to max (by code point) when these
	/// are given.
	/// </summary>
	public class KeyMap : SystemFunction
	{
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			string name = arguments[0].head().getStringValue();
			StructuredQName keyName = StructuredQName.fromLexicalQName(name, false, true, getRetainedStaticContext());
			NodeInfo doc = (NodeInfo)arguments[1].head();
			Item minItem = arguments[2].head();
			Item maxItem = arguments[3].head();
			string min = minItem == null ? null : minItem.getStringValue();
			string max = maxItem == null ? null : maxItem.getStringValue();
			KeyManager keyManager = getRetainedStaticContext().getPackageData().getKeyManager();
			KeyDefinitionSet keySet = keyManager.getKeyDefinitionSet(keyName);
			if (keySet == null)
			{
				throw new XPathException("Key " + name + " has not been defined", "XTDE1260");
			}
			java.util.Map index = keyManager.obtainIndex(keySet, doc.getTreeInfo(), context);
			HashTrieMap map = new HashTrieMap();
			java.util.Iterator entries = index.entrySet().iterator();
			while (entries.hasNext())
			{
				java.util.Map.Entry entry = (java.util.Map.Entry)entries.next();
				string key = ((AtomicMatchKey)entry.getKey()).asAtomic().getStringValue();
				if ((min != null && string.CompareOrdinal(key, min) < 0) || (max != null && string.CompareOrdinal(key, max) > 0))
				{
					continue;
				}
				map.initialPut(new StringValue(key), new SequenceExtent((java.util.List)entry.getValue()));
			}
			return map;
		}
	}
}
