// Stand-in for the base engine's SerializationParamsHandler: reads an output:serialization-parameters
// element into serialization properties (reading the element is the engine's work).
namespace net.sf.saxon.serialize
{
	public class SerializationParamsHandler : java.lang.Object
	{
		private net.sf.saxon.om.NodeInfo parameters;

		public SerializationParamsHandler()
		{
		}

		public virtual void setSerializationParams(net.sf.saxon.om.NodeInfo node)
		{
			parameters = node;
		}

		public virtual net.sf.saxon.serialize.SerializationProperties getSerializationProperties()
		{
			if (parameters == null)
			{
				return new net.sf.saxon.serialize.SerializationProperties();
			}
			throw new net.sf.saxon.trans.XPathException("SerializationParamsHandler.getSerializationProperties is not available in the engine stand-in");
		}
	}
}
