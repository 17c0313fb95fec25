/*
 * Resolves extension element local names: "output" maps to XSLResultDocument, and every other name
 * gets null.
 */
using java.lang;
using ikvm.@internal;
using net.sf.saxon.style;

namespace com.weldelia.xsltextn.style
{
	public class Saxon6ElementFactory : Object, ExtensionElementFactory
	{
		public Saxon6ElementFactory()
		{
		}

		public virtual Class getExtensionClass(string localname)
		{
			if (localname.Equals("output"))
			{
				return ClassLiteral<XSLResultDocument>.Value;
			}
			return null;
		}
	}
}
