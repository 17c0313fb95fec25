/*
 * Maps the local name of a Saxon extension element to the class used for that element, covering
 * the update, assignment, array and other names tested in getExtensionClass. The caller gets a
 * Java class literal for a matching name, or null when the name is not recognised.
 */
using System.Runtime.CompilerServices;
using com.weldelia.ee.xtupdate;
using com.weldelia.xsltextn.style;
using ikvm.@internal;

namespace com.weldelia.ee.trans
{
	public class SaxonElementFactoryEE : SaxonElementFactory
	{
		public SaxonElementFactoryEE()
		{
		}

		/// <summary>
		/// Names are matched exactly and case-sensitively by string equality, so "Array" returns
		/// null; localname must not be null because Equals is called on it. The order of the tests
		/// does not matter, since each name appears once.
		/// </summary>
		public override java.lang.Class getExtensionClass(string localname)
		{
			if (localname.Equals("array"))
			{
				return ClassLiteral<SaxonArray>.Value;
			}
			if (localname.Equals("array-member"))
			{
				return ClassLiteral<SaxonArrayMemberInst>.Value;
			}
			if (localname.Equals("assign"))
			{
				return ClassLiteral<SaxonAssign>.Value;
			}
			if (localname.Equals("change"))
			{
				return ClassLiteral<SaxonChange>.Value;
			}
			if (localname.Equals("deep-update"))
			{
				return ClassLiteral<SaxonDeepUpdate>.Value;
			}
			if (localname.Equals("delete"))
			{
				return ClassLiteral<SaxonDelete>.Value;
			}
			if (localname.Equals("do"))
			{
				return ClassLiteral<SaxonDo>.Value;
			}
			if (localname.Equals("doctype"))
			{
				return ClassLiteral<SaxonDoctype>.Value;
			}
			if (localname.Equals("entity-ref"))
			{
				return ClassLiteral<SaxonEntityRef>.Value;
			}
			if (localname.Equals("import-query"))
			{
				return ClassLiteral<SaxonImportQuery>.Value;
			}
			if (localname.Equals("insert"))
			{
				return ClassLiteral<SaxonInsert>.Value;
			}
			if (localname.Equals("rename"))
			{
				return ClassLiteral<SaxonRename>.Value;
			}
			if (localname.Equals("replace"))
			{
				return ClassLiteral<SaxonReplace>.Value;
			}
			if (localname.Equals("tabulate-maps"))
			{
				return ClassLiteral<SaxonTabulateMaps>.Value;
			}
			if (localname.Equals("type-alias"))
			{
				return ClassLiteral<SaxonTypeAlias>.Value;
			}
			if (localname.Equals("update"))
			{
				return ClassLiteral<SaxonUpdate>.Value;
			}
			if (localname.Equals("while"))
			{
				return ClassLiteral<SaxonWhile>.Value;
			}
			return null;
		}
	}
}
