// Stand-in for the base engine's XSLGeneralVariable: the members that the files call or override.
namespace net.sf.saxon.style
{
	public class XSLGeneralVariable : net.sf.saxon.style.StyleElement
	{
		/// <summary>
		/// Left null here; the engine creates one per element.
		/// </summary>
		protected internal net.sf.saxon.style.SourceBinding sourceBinding;

		public virtual net.sf.saxon.style.SourceBinding getSourceBinding()
		{
			return sourceBinding;
		}

		public virtual net.sf.saxon.style.SourceBinding bindVariable(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			throw new net.sf.saxon.trans.XPathException("XSLGeneralVariable.bindVariable is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.style.SourceBinding getBindingInformation(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			throw new net.sf.saxon.trans.XPathException("XSLGeneralVariable.getBindingInformation is not available in the engine stand-in");
		}
	}
}
