/*
 * Maps the local name of an extension element to the style element class that handles it. The
 * stylesheet compiler can then create the matching class for each element it meets in this
 * extension namespace.
 */
using java.lang;
using net.sf.saxon.style;

namespace com.weldelia.xsltextn.style
{
	public class SaxonElementFactory : Object, ExtensionElementFactory
	{
		public SaxonElementFactory()
		{
		}

		/// <summary>
		/// Names are compared exactly and case-sensitively against eleven fixed names, each mapped
		/// to one class. For example, "do" gives SaxonDo, while "Do" matches nothing.
		/// </summary>
		public virtual Class getExtensionClass(string localname)
		{
			if (String.instancehelper_equals(localname, "array"))
			{
				return ikvm.@internal.ClassLiteral<SaxonArray>.Value;
			}
			if (String.instancehelper_equals(localname, "array-member"))
			{
				return ikvm.@internal.ClassLiteral<SaxonArrayMemberInst>.Value;
			}
			if (String.instancehelper_equals(localname, "assign"))
			{
				return ikvm.@internal.ClassLiteral<SaxonAssign>.Value;
			}
			if (String.instancehelper_equals(localname, "deep-update"))
			{
				return ikvm.@internal.ClassLiteral<SaxonDeepUpdate>.Value;
			}
			if (String.instancehelper_equals(localname, "do"))
			{
				return ikvm.@internal.ClassLiteral<SaxonDo>.Value;
			}
			if (String.instancehelper_equals(localname, "doctype"))
			{
				return ikvm.@internal.ClassLiteral<SaxonDoctype>.Value;
			}
			if (String.instancehelper_equals(localname, "entity-ref"))
			{
				return ikvm.@internal.ClassLiteral<SaxonEntityRef>.Value;
			}
			if (String.instancehelper_equals(localname, "import-query"))
			{
				return ikvm.@internal.ClassLiteral<SaxonImportQuery>.Value;
			}
			if (String.instancehelper_equals(localname, "tabulate-maps"))
			{
				return ikvm.@internal.ClassLiteral<SaxonTabulateMaps>.Value;
			}
			if (String.instancehelper_equals(localname, "type-alias"))
			{
				return ikvm.@internal.ClassLiteral<SaxonTypeAlias>.Value;
			}
			if (String.instancehelper_equals(localname, "while"))
			{
				return ikvm.@internal.ClassLiteral<SaxonWhile>.Value;
			}
			// Null tells the caller that this factory has no handler class for the local name.
			return null;
		}
	}
}
