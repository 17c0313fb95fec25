// Stand-in for the base engine's Annotation: the members that the files call or override.
namespace net.sf.saxon.query
{
	public class Annotation : java.lang.Object
	{
		public Annotation()
		{
		}

		public Annotation(object arg0)
		{
		}

		public static object fax;

		public static readonly net.sf.saxon.query.Annotation PRIVATE;

		public static readonly net.sf.saxon.query.Annotation PUBLIC;

		public static readonly net.sf.saxon.query.Annotation SIMPLE;

		public static net.sf.saxon.om.StructuredQName UPDATING;

		public virtual void addAnnotationParameter(net.sf.saxon.value.AtomicValue value)
		{
		}

		public static void bfx()
		{
		}

		public static void fbb()
		{
		}

		public virtual global::java.util.List getAnnotationParameters()
		{
			throw new net.sf.saxon.trans.XPathException("Annotation.getAnnotationParameters is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.StructuredQName getAnnotationQName()
		{
			throw new net.sf.saxon.trans.XPathException("Annotation.getAnnotationQName is not available in the engine stand-in");
		}

		public static bool mutuallyExclusive(net.sf.saxon.query.Annotation annotation300, net.sf.saxon.query.Annotation annotation1)
		{
			throw new net.sf.saxon.trans.XPathException("Annotation.mutuallyExclusive is not available in the engine stand-in");
		}
	}
}
