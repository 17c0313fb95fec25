// Stand-in for the base engine's ComponentDeclaration: the members that the files call or override.
namespace net.sf.saxon.style
{
	public class ComponentDeclaration : java.lang.Object
	{
		private net.sf.saxon.style.StyleElement sourceElement;

		public ComponentDeclaration()
		{
		}

		public ComponentDeclaration(net.sf.saxon.style.StylesheetPackage stylesheetPackageEE0, net.sf.saxon.style.StyleElement styleElement1)
		{
			this.sourceElement = styleElement1;
			this.package = stylesheetPackageEE0;
		}

		private net.sf.saxon.style.StylesheetPackage package;

		public virtual net.sf.saxon.style.StyleElement getSourceElement()
		{
			return sourceElement;
		}
	}
}
