// Stand-in for the base engine's SchemaException: the members that the files call or override.
namespace net.sf.saxon.type
{
	public class SchemaException : net.sf.saxon.trans.XPathException
	{
		public SchemaException()
		{
		}

		public SchemaException(object arg0) : base(arg0 as string ?? (arg0 as global::System.Exception)?.Message, arg0 as global::System.Exception)
		{
		}

		public SchemaException(string arg0, object arg1) : base(arg0)
		{
			setLocator(arg1 as global::javax.xml.transform.SourceLocator);
		}

		private net.sf.saxon.tree.linked.ElementImpl location;

		public virtual void setLocation(net.sf.saxon.tree.linked.ElementImpl schemaElement0)
		{
			this.location = schemaElement0;
		}

	}
}
