/*
 * Turns one facet element into a Facet object, choosing the facet kind from the element's local
 * name. prepareAttributes checks the permitted attributes and builds the facet from its value. It
 * also applies the optional message, flags and fixed settings and compiles patterns, reporting any
 * operator names as warnings. validate adds a language-version check, and getFacet returns the
 * built facet, which is null if construction failed.
 */
using System;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using org.xml.sax;
using Array = System.Array;
using Exception = System.Exception;
namespace com.weldelia.ee.schema.sdoc
{
    public class XSDFacet : AnnotationParent
    {
        [LineNumberTable(new byte[] { 159, 171, 232, 59, 231, 70 })]
        public XSDFacet()
        {
            facet = null;
        }

        [Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
        [LineNumberTable(new byte[]
        {
            159, 182, 167, 127, 5, 119, 104, 98, 127, 0, 168, 113, 99, 107, 198, 105,
            107, 102, 234, 61, 252, 71, 226, 61, 98, 109, 225, 69, 114, 100, 237, 69,
            112, 114, 100, 146, 135, 191, 7, 2, 98, 141, 127, 1, 104, 226, 69, 114,
            99, 100, 175, 173, 102
        })]
        public override void prepareAttributes()
        {
            AttributeCollection atts = getAttributeList();
            bool isEnumeration =
                getLocalPart().Equals("enumeration");

            // Enumeration and pattern facets do not accept fixed, so it is allowed only for the
            // other facet kinds and is otherwise reported as an unexpected attribute.
            if (isEnumeration ||
                getLocalPart().Equals("pattern"))
                allowAttributes(atts,
                    new string[] { "id", "value" });
            else
                allowAttributes(atts,
                    new string[] { "fixed", "id", "value" });

            string value =
                atts.getValue("", "value");
            if (value == null)
            {
                // The missing value is reported, but processing continues with an empty string so
                // that facet construction and the later checks still run.
                missingAttribute("value");
                value = "";
            }

            try
            {
                // If the factory rejects the name or value, the error is reported and the method
                // returns. facet then stays null, so getFacet returns null and the message, fixed
                // and id handling is skipped.
                facet = Facet.makeFacet(getLocalPart(), value, getSchema().getConfiguration(), makeNamespaceContext(), getXSDSchema().getSchemaCompiler());
            }
            catch (SchemaException x)
            {
                error(java.lang.Throwable.instancehelper_getMessage(x));
                return;
            }

            // The message and flags attributes are read from the Saxon namespace, so unqualified
            // attributes with those names are not used here.
            string message =
                atts.getValue("http://saxon.sf.net/", "message");
            if (message != null)
            {
                facet.setMessage(message);
            }

            if (facet is PatternFacet)
            {
                string flags =
                    atts.getValue("http://saxon.sf.net/", "flags");
                if (flags != null)
                {
                    ((PatternFacet)facet).setFlags(flags);
                }

                // compile fills this list with operator names, and each one becomes a warning. The
                // loop runs even when compile reported an error.
                java.util.ArrayList operatorNames = new java.util.ArrayList();
                try
                {
                    ((PatternFacet)facet).compile(operatorNames);
                }
                catch (SchemaException x)
                {
                    error(java.lang.Throwable.instancehelper_getMessage(x));
                }

                java.util.Iterator prec =
                    operatorNames.iterator();

                for (; prec.hasNext(); )
                {
                    string operatorName = (string)prec.next();
                    warning(operatorName);
                }
            }

            string fixedValue =
                atts.getValue("", "fixed");
            // Without a fixed attribute the facet is set to not fixed. For example, fixed="true"
            // gives 1 and then setFixed(true).
            int fixedVal = 0;
            if (fixedValue != null)
            {
                fixedVal =
                    parseBooleanAttribute("fixed", fixedValue)
                        ? 1
                        : 0;
            }

            facet.setFixed(fixedVal != 0);
            processId();
        }

        [Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
        [LineNumberTable(new byte[] { 65, 103, 106, 109, 173 })]
        public override void validate(SchemaCompiler compiler)
        {
            base.validate(compiler);
            // Only language version 10 combined with an explicit-timezone facet is rejected. A
            // null facet fails the type test and passes.
            if (compiler.getLanguageVersion() == 10 &&
                facet is ExplicitTimezoneFacet)
                error("Timezone facet requires XSD 1.1 to be enabled");
        }

        public virtual Facet getFacet()
        {
            return facet;
        }

        private Facet facet;
    }
}
