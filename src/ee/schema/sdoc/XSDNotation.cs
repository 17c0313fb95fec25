/*
 * Handles an xs:notation declaration by filling a Notation object from the name, public and system
 * attributes; getNotation returns it once prepareAttributes has run.
 */
using System;

namespace com.weldelia.ee.schema.sdoc {
	using IKVM.Attributes;
	using net.sf.saxon.om;
	using net.sf.saxon.type;

	public class XSDNotation : AnnotationParent
	{
		private Notation notation;

		[LineNumberTable(new byte[] { 159, 161, 104 })]
		public XSDNotation()
		{
		}

		public virtual Notation getNotation()
		{
			return this.notation;
		}

		[LineNumberTable(new byte[]
		{
			159, 173, 151, 167, 127, 8, 168, 166, 113, 99,
			107, byte.MaxValue, 1, 69, 221, 226, 61, 98, 109, 134,
			172, 114, 100, 205, 114, 100, 173, 104, 235, 70
		})]
		public override void prepareAttributes()
		{
			// The notation is created before any checks, so getNotation returns an object even
			// when attributes are missing or invalid.
			this.notation = new Notation(this.getSchema().getConfiguration(), this);
			AttributeCollection atts = this.getAttributeList();
			string[] allowed = new string[] { "id", "name", "public", "system" };
			this.allowAttributes(atts, allowed);
			this.processId();
			string name = atts.getValue("", "name");
			if (name == null)
			{
				this.missingAttribute("name");
				// A missing name is replaced by one built from this element's hash code, so
				// processing can continue after the error.
				name = "unnamed-notation-" + java.lang.Object.instancehelper_hashCode(this);
			}
			StructuredQName nameObject;
			try
			{
				nameObject = this.getComponentName(name, 1);
			}
			catch (SchemaException err)
			{
				this.error(err.getMessage());
				// An invalid name is reported and replaced by a standard placeholder name.
				nameObject = StandardNames.SQ_XS_INVALID_NAME;
			}
			this.notation.setNotationName(nameObject);
			string publicId = atts.getValue("", "public");
			if (publicId != null)
			{
				this.notation.setNotationPublicId(publicId);
			}
			string systemId = atts.getValue("", "system");
			if (systemId != null)
			{
				this.notation.setNotationSystemId(systemId);
			}
			// Either identifier alone is enough; it is an error only when both are absent.
			if (publicId == null && systemId == null)
			{
				this.error("A notation must have either a public identifier or a system identifier");
			}
		}
	}
}
