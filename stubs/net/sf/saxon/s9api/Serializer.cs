// Stand-in for the base engine's Serializer: the members that the files call or override.
namespace net.sf.saxon.s9api
{
	public class Serializer : Destination
	{
		private readonly global::java.util.HashMap outputProperties = new global::java.util.HashMap();

		public virtual void setOutputProperty(object arg0, string arg1)
		{
			outputProperties.put(arg0, arg1);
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
