// Stand-in for the base engine's AnnotationList: the members that the files call or override.
namespace net.sf.saxon.query
{
	public class AnnotationList : java.lang.Object
	{
		public static net.sf.saxon.query.AnnotationList EMPTY;

		public virtual bool isEmpty()
		{
			throw new net.sf.saxon.trans.XPathException("AnnotationList.isEmpty is not available in the engine stand-in");
		}

		public virtual global::java.util.Iterator iterator()
		{
			throw new net.sf.saxon.trans.XPathException("AnnotationList.iterator is not available in the engine stand-in");
		}

		public static global::java.util.ArrayList singleton(net.sf.saxon.query.Annotation annotation0)
		{
			throw new net.sf.saxon.trans.XPathException("AnnotationList.singleton is not available in the engine stand-in");
		}
	}
}
