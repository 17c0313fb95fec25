// Stand-in for the base engine's DocumentPool: the documents loaded during a transformation, by
// their absolute URI.
namespace net.sf.saxon.om
{
	public class DocumentPool : java.lang.Object
	{
		private readonly global::java.util.Map documentNameMap = new global::java.util.HashMap();

		public virtual void add(net.sf.saxon.om.TreeInfo doc, string uri)
		{
			documentNameMap.put(uri, doc);
		}

		public virtual net.sf.saxon.om.TreeInfo find(string uri)
		{
			return (net.sf.saxon.om.TreeInfo)documentNameMap.get(uri);
		}

		// The URI under which the document holding the node was loaded, or null.
		public virtual string getDocumentURI(net.sf.saxon.om.NodeInfo doc)
		{
			global::java.util.Iterator iter = documentNameMap.entrySet().iterator();
			while (iter.hasNext())
			{
				global::java.util.Map.Entry e = (global::java.util.Map.Entry)iter.next();
				if (e.getValue() == doc.getTreeInfo())
				{
					return (string)e.getKey();
				}
			}
			return null;
		}

		public virtual net.sf.saxon.om.TreeInfo discard(net.sf.saxon.om.TreeInfo doc)
		{
			global::java.util.Iterator iter = documentNameMap.entrySet().iterator();
			while (iter.hasNext())
			{
				global::java.util.Map.Entry e = (global::java.util.Map.Entry)iter.next();
				if (e.getValue() == doc)
				{
					iter.remove();
					return doc;
				}
			}
			return doc;
		}
	}
}
