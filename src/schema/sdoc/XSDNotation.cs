/*
 * Builds a Notation from an xs:notation element's name, public and system attributes, and exposes
 * it through getNotation. Errors are reported, but parsing continues with placeholder values so a
 * named notation still exists.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;

namespace com.weldelia.schema.sdoc
{
	public class XSDNotation : AnnotationParent
	{
		private Notation notation;

		public XSDNotation()
		{
		}

		[Throws("net.sf.saxon.type.SchemaException")]
		public override void prepareAttributes()
		{
			notation = new Notation(getSchema().getConfiguration(), this);
			AttributeCollection attributeList = getAttributeList();
			string[] allowed = new string[4] { "id", "name", "public", "system" };
			allowAttributes(attributeList, allowed);
			processId();
			string name = attributeList.getValue("", "name");
			if (name == null)
			{
				missingAttribute("name");
				// The hash-code name only lets the name lookup below proceed after the
				// missing-attribute error.
				name = "unnamed-notation-" + GetHashCode();
			}
			int fp1;
			try
			{
				fp1 = getNameCode(name, 1);
			}
			catch (SchemaException ex)
			{
				SchemaException ex2 = ByteCodeHelper.MapException<SchemaException>(ex, ByteCodeHelper.MapFlags.NoRemap);
				error(ex2.getMessage());
				// If the name cannot be resolved, a fixed fallback name code keeps the notation
				// named.
				fp1 = 574;
			}
			notation.setNameCode(fp1);
			string pubid = attributeList.getValue("", "public");
			if (pubid != null)
			{
				notation.setNotationPublicId(pubid);
			}
			string sysid = attributeList.getValue("", "system");
			if (sysid != null)
			{
				notation.setNotationSystemId(sysid);
			}
			// Either identifier alone is enough, but at least one is required.
			if (pubid == null && sysid == null)
			{
				error("A notation must have either a public identifier or a system identifier");
			}
		}

		public virtual Notation getNotation()
		{
			return notation;
		}
	}
}
