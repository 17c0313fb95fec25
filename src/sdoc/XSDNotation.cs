/*
 * Reads a notation declaration into a Notation object, which is created first so each attribute
 * can be stored as soon as it is read. The name, public and system attributes are copied in, with
 * fallbacks when the name is missing or cannot be turned into a name code. getNotation returns the
 * result.
 */
using com.weldelia.schema;
using IKVM.Attributes;
using net.sf.saxon.om;
using net.sf.saxon.type;
using Object = java.lang.Object;
using Throwable = java.lang.Throwable;
using StringBuilder = java.lang.StringBuilder;

namespace com.weldelia.sdoc
{
    public class XSDNotation : AnnotationParent
    {
        private Notation notation;

        public XSDNotation()
        {
        }

        [Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
        public override void prepareAttributes()
        {
            notation = new Notation(((PreparedSchema)getSchema()).getConfiguration(), this);
            AttributeCollection attributeCollection = getAttributeList();
            allowAttributes(attributeCollection, new string[4]
                {
                    "id",
                    "name",
                    "public",
                    "system"
                });
            processId();
            string text = attributeCollection.getValue("", "name");
            if (text == null)
            {
                missingAttribute("name");
                // If reporting returns, a name built from this object's hash code still names the
                // notation; for example, hash code 12345 gives 'unnamed-notation-12345'.
                text = new StringBuilder().append("unnamed-notation-").append(Object.instancehelper_hashCode(this)).toString();
            }
            int nameCode;
            if (text != null)
            {
                try
                {
                    nameCode = getNameCode(text, true);
                }
                catch (SchemaException ex2)
                {
                    error(Throwable.instancehelper_getMessage(ex2));
                    // A name that cannot be converted is reported, and the fixed code 574 is used
                    // in its place.
                    nameCode = 574;
                }
                notation.setNameCode(nameCode);
            }
            string text2 = attributeCollection.getValue("", "public");
            if (text2 != null)
            {
                notation.setNotationPublicId(text2);
            }
            string text3 = attributeCollection.getValue("", "system");
            if (text3 != null)
            {
                notation.setNotationSystemId(text3);
            }
            // At least one identifier is required, and having both only warns. In every case the
            // identifiers that were read are already stored.
            if (text2 == null && text3 == null)
            {
                error("A notation must have either a public identifier or a system identifier");
            }
            if (text2 != null && text3 != null)
            {
                warning("For compatibility, a notation should not have both a public identifier and a system identifier");
            }
        }

        public virtual Notation getNotation()
        {
            return notation;
        }
    }
}
