// Stand-in for the base engine's Annotation: the members that the files call or override.
namespace net.sf.saxon.query
{
	public class Annotation : java.lang.Object
	{
		public Annotation()
		{
		}

		private net.sf.saxon.om.StructuredQName qName;

		private global::java.util.List parameters = new global::java.util.ArrayList();

		public Annotation(object arg0)
		{
			this.qName = arg0 as net.sf.saxon.om.StructuredQName;
		}

		/// <summary>
		/// These stay null in this stub; Saxon gives each a value.
		/// </summary>
		public static readonly net.sf.saxon.query.Annotation PRIVATE;

		public static readonly net.sf.saxon.query.Annotation PUBLIC;

		public static readonly net.sf.saxon.query.Annotation SIMPLE;

		public static net.sf.saxon.om.StructuredQName UPDATING;

		public virtual void addAnnotationParameter(net.sf.saxon.value.AtomicValue value)
		{
			parameters.add(value);
		}

		public static void __clinit()
		{
		}

		public virtual global::java.util.List getAnnotationParameters()
		{
			return parameters;
		}

		public virtual net.sf.saxon.om.StructuredQName getAnnotationQName()
		{
			return qName;
		}

		public static bool mutuallyExclusive(net.sf.saxon.query.Annotation annotation300, net.sf.saxon.query.Annotation annotation1)
		{
			throw new net.sf.saxon.trans.XPathException("Annotation.mutuallyExclusive is not available in the engine stand-in");
		}
	}
}
