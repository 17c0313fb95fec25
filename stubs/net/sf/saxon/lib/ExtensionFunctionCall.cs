// Stand-in for the base engine's ExtensionFunctionCall: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class ExtensionFunctionCall : java.lang.Object
	{
		public ExtensionFunctionCall()
		{
		}

		public ExtensionFunctionCall(global::System.Runtime.Serialization.SerializationInfo serializationInfo0, global::System.Runtime.Serialization.StreamingContext streamingContext1)
		{
		}

		public virtual net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			throw new net.sf.saxon.trans.XPathException("ExtensionFunctionCall.call is not available in the engine stand-in");
		}

		public virtual void copyLocalData(net.sf.saxon.lib.ExtensionFunctionCall destination)
		{
		}

		public virtual global::javax.xml.transform.SourceLocator getContainer()
		{
			throw new net.sf.saxon.trans.XPathException("ExtensionFunctionCall.getContainer is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.lib.ExtensionFunctionDefinition getDefinition()
		{
			throw new net.sf.saxon.trans.XPathException("ExtensionFunctionCall.getDefinition is not available in the engine stand-in");
		}

		public virtual object getStreamingImplementation()
		{
			throw new net.sf.saxon.trans.XPathException("ExtensionFunctionCall.getStreamingImplementation is not available in the engine stand-in");
		}

		/// <summary>
		/// Throws here, unlike Saxon, whose default returns null and leaves the call as it is.
		/// </summary>
		public virtual net.sf.saxon.expr.Expression rewrite(net.sf.saxon.expr.StaticContext context, net.sf.saxon.expr.Expression[] arguments)
		{
			throw new net.sf.saxon.trans.XPathException("ExtensionFunctionCall.rewrite is not available in the engine stand-in");
		}

		public virtual void supplyStaticContext(net.sf.saxon.expr.StaticContext env, int locationId, net.sf.saxon.expr.Expression[] arguments)
		{
		}
	}
}
