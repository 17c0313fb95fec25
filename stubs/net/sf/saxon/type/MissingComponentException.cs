// Stand-in for the base engine's MissingComponentException: the members that the files call or override.
namespace net.sf.saxon.type
{
	public class MissingComponentException : net.sf.saxon.trans.XPathException
	{
		public MissingComponentException()
		{
		}

		public MissingComponentException(string arg0) : base(arg0)
		{
		}

		public MissingComponentException(global::System.Runtime.Serialization.SerializationInfo serializationInfo0, global::System.Runtime.Serialization.StreamingContext streamingContext1)
		{
		}
	}
}
