// Stand-in for the base engine's XSLTemplate: the members that the files call or override.
namespace net.sf.saxon.style
{
	public class XSLTemplate : net.sf.saxon.style.StyleElement
	{
		public virtual object getContextItemTypeForTemplateRule()
		{
			throw new net.sf.saxon.trans.XPathException("XSLTemplate.getContextItemTypeForTemplateRule is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.pattern.Pattern getMatch()
		{
			throw new net.sf.saxon.trans.XPathException("XSLTemplate.getMatch is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.style.StylesheetPackage getPackageData()
		{
			throw new net.sf.saxon.trans.XPathException("XSLTemplate.getPackageData is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.StaticContext getStaticContext()
		{
			throw new net.sf.saxon.trans.XPathException("XSLTemplate.getStaticContext is not available in the engine stand-in");
		}

		public virtual java.util.Map getTemplateRulesByMode()
		{
			throw new net.sf.saxon.trans.XPathException("XSLTemplate.getTemplateRulesByMode is not available in the engine stand-in");
		}

		/// <summary>
		/// Compiles nothing here; the engine compiles the template body on first use.
		/// </summary>
		public virtual void jitCompile(net.sf.saxon.style.Compilation compilation0, net.sf.saxon.style.ComponentDeclaration componentDeclaration1)
		{
		}

		public virtual object getTemplateName()
		{
			throw new net.sf.saxon.trans.XPathException("XSLTemplate.getTemplateName is not available in the engine stand-in");
		}
	}
}
