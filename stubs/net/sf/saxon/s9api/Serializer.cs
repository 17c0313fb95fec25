// Stand-in for the base engine's Serializer: the members that the files call or override.
namespace net.sf.saxon.s9api
{
	public class Serializer : Destination
	{
		public virtual void setOutputProperty(object arg0, string arg1)
		{
		}

		public class Property : java.lang.Object
		{
			public static readonly object INDENT;

			public static readonly object METHOD;

			public static readonly object OMIT_XML_DECLARATION;

			public static readonly object SAXON_INDENT_SPACES;
		}
	}
}
