// Stand-in for the base engine's ExtensionFunctionDefinition: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class ExtensionFunctionDefinition : java.lang.Object
	{
		public ExtensionFunctionDefinition()
		{
		}

		public ExtensionFunctionDefinition(global::System.Runtime.Serialization.SerializationInfo serializationInfo0, global::System.Runtime.Serialization.StreamingContext streamingContext1)
		{
		}

		/// <summary>
		/// Throws here; Saxon's default returns false, as do hasSideEffects and trustResultType.
		/// </summary>
		public virtual bool dependsOnFocus()
		{
			throw new net.sf.saxon.trans.XPathException("ExtensionFunctionDefinition.dependsOnFocus is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.value.SequenceType[] getArgumentTypes()
		{
			throw new net.sf.saxon.trans.XPathException("ExtensionFunctionDefinition.getArgumentTypes is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.StructuredQName getFunctionQName()
		{
			throw new net.sf.saxon.trans.XPathException("ExtensionFunctionDefinition.getFunctionQName is not available in the engine stand-in");
		}

		public virtual int getMaximumNumberOfArguments()
		{
			throw new net.sf.saxon.trans.XPathException("ExtensionFunctionDefinition.getMaximumNumberOfArguments is not available in the engine stand-in");
		}

		/// <summary>
		/// Throws here; Saxon's default gives the number of argument types.
		/// </summary>
		public virtual int getMinimumNumberOfArguments()
		{
			throw new net.sf.saxon.trans.XPathException("ExtensionFunctionDefinition.getMinimumNumberOfArguments is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.value.SequenceType getResultType(net.sf.saxon.value.SequenceType[] suppliedArgumentTypes)
		{
			throw new net.sf.saxon.trans.XPathException("ExtensionFunctionDefinition.getResultType is not available in the engine stand-in");
		}

		public virtual bool hasSideEffects()
		{
			throw new net.sf.saxon.trans.XPathException("ExtensionFunctionDefinition.hasSideEffects is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.lib.ExtensionFunctionCall makeCallExpression()
		{
			throw new net.sf.saxon.trans.XPathException("ExtensionFunctionDefinition.makeCallExpression is not available in the engine stand-in");
		}

		public virtual bool trustResultType()
		{
			throw new net.sf.saxon.trans.XPathException("ExtensionFunctionDefinition.trustResultType is not available in the engine stand-in");
		}
	}
}
