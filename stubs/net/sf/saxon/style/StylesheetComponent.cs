// Stand-in for the base engine's StylesheetComponent: the members that the files call or override.
namespace net.sf.saxon.style
{
	public class StylesheetComponent : net.sf.saxon.style.StyleElement
	{
		public virtual object getCompiledProcedure()
		{
			throw new net.sf.saxon.trans.XPathException("StylesheetComponent.getCompiledProcedure is not available in the engine stand-in");
		}
	}
}
