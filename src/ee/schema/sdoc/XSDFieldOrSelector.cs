/*
 * Compiles the xpath of an identity-constraint field or selector element into an IdentityField or
 * IdentitySelector object, choosing between them by the local name. prepareAttributes first works
 * out the default element namespace from the element's attribute, the schema-wide setting or one
 * of the special tokens. It then parses the xpath into an expression and a selection pattern,
 * using either the streaming pattern maker or the selection parser depending on the schema's
 * allowed extensions. Parse errors are reported and replaced with placeholders, so the identity
 * object is always built. getIdentityField and getIdentitySelector return it only when it is of
 * the requested kind.
 */
using System;
using com.weldelia.ee.stream;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.s9api;
using net.sf.saxon.sxpath;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using org.xml.sax;
using Array = System.Array;
using Exception = System.Exception;
namespace com.weldelia.ee.schema.sdoc
{
    public class XSDFieldOrSelector : AnnotationParent
    {
        [Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
        [LineNumberTable(new byte[]
        {
            159, 186, 113, 103, 127, 0, 168, 113, 99, 140, 99, 109, 111, 109,
            110, 109, 168, 166, 114, 100, 107, 167, 110, 200, 114, 119, 100, 103,
            113, 105, 152, 98, 103, 110, 137, 110, 255, 3, 70, 226, 59, 98,
            141, 113, 199, 166, 99, 109, 108, 109, 109, 113, 238, 69, 109, 108,
            109, 109, 113, 172
        })]
        public override void prepareAttributes()
        {
            bool isField =
                getLocalPart().Equals("field");

            AttributeCollection atts = getAttributeList();
            allowAttributes(atts,
                new string[] { "id", "xpath", "xpathDefaultNamespace" });

            // The attribute on this element takes precedence. Only when it is absent is the
            // schema-level default used.
            string xpathDefaultNamespace =
                atts.getValue("", "xpathDefaultNamespace");
            if (xpathDefaultNamespace == null)
            {
                xpathDefaultNamespace = getXSDSchema()
                    .getXPathDefaultNamespace();
            }

            if (xpathDefaultNamespace != null)
            {
                // Special tokens are mapped to real URIs: ##defaultNamespace becomes the in-scope
                // default namespace, the target token becomes the schema's target namespace, and
                // the local token becomes the empty string. Any other value is used as a literal
                // URI.
                if (xpathDefaultNamespace.Equals("##defaultNamespace"))
                {
                    xpathDefaultNamespace = getURIForPrefix("", true);
                }
                else if (xpathDefaultNamespace.Equals(
                             NAMESPACE_TARGET))
                {
                    xpathDefaultNamespace = getXSDSchema()
                        .getTargetNamespace();
                }
                else if (xpathDefaultNamespace.Equals(
                             NAMESPACE_LOCAL))
                {
                    xpathDefaultNamespace = "";
                }
            }
            else
            {
                // With no setting at any level, unprefixed element names in the path match
                // no-namespace names.
                xpathDefaultNamespace = "";
            }

            string pathString =
                atts.getValue("", "xpath");
            if (pathString == null)
            {
                missingAttribute("xpath");
                // After reporting the missing attribute, "." is used so that parsing and object
                // construction can still continue.
                pathString = ".";
            }

            XPathStaticContext env =
                new XPathStaticContext(this, getConfiguration());
            env.setDefaultElementNamespace(xpathDefaultNamespace);

            Expression selectExpression;
            Pattern selection;
            try
            {
                XPathParser schemaParser =
                    new XPathParser();
                // The path is always parsed as a general expression first. Only the streaming
                // branch keeps this result, while the other branch replaces it with the selection
                // parser's optimized expression.
                selectExpression =
                    schemaParser.parse(pathString, 0,
                        0, env);

                int allowStreamableSelectors =
                    getXSDSchema().getAllowedExtensions()
                        .contains("id-xpath-syntax")
                        ? 1
                        : 0;

                if (allowStreamableSelectors != 0)
                {
                    java.util.ArrayList failures = new java.util.ArrayList();

                    // Builds the pattern from the parsed expression and collects the reasons it
                    // cannot be made streamable. Only the first reason is raised, as an
                    // XPathException.
                    selection =
                        StreamingPatternMaker.makeStreamingPattern(selectExpression,
                            getConfiguration(), failures);
                    if (!failures.isEmpty())
                    {
                        string failure = (string)failures.get(0);
                        throw new XPathException(failure);
                    }
                }
                else
                {
                    SelectionParser parser =
                        new SelectionParser();
                    // The selection parser parses the raw path string again, and isField is passed
                    // so the parser can apply the field or selector grammar.
                    selection =
                        parser.parseSelector(pathString, env,
                            isField);
                    selectExpression = parser.getOptimizedExpression();
                }

                selection.setLocation(env.getContainingLocation());
                selection.setRetainedStaticContext(
                    env.makeRetainedStaticContext());
            }
            catch (XPathException err)
            {
                // On any parse failure a pattern over the error type and an empty-sequence literal
                // are substituted, so the identity object below still receives non-null values.
                error(java.lang.Throwable.instancehelper_getMessage(err));
                selection = new NodeTestPattern(ErrorType.getInstance());
                selectExpression = Literal.makeEmptySequence();
            }

            processId();

            // Both branches set the same six properties, differing only in which concrete class is
            // created.
            if (isField)
            {
                fieldOrSelector = new IdentityField(pathString);
                fieldOrSelector.setLocator(this);
                fieldOrSelector.setSelection(selection);
                fieldOrSelector.setSelectExpression(selectExpression);
                fieldOrSelector.setNamespaceContext(
                    makeNamespaceContext());
                fieldOrSelector.setXPathDefaultNamespace(
                    xpathDefaultNamespace);
            }
            else
            {
                fieldOrSelector = new IdentitySelector(pathString);
                fieldOrSelector.setLocator(this);
                fieldOrSelector.setSelection(selection);
                fieldOrSelector.setSelectExpression(selectExpression);
                fieldOrSelector.setNamespaceContext(
                    makeNamespaceContext());
                fieldOrSelector.setXPathDefaultNamespace(
                    xpathDefaultNamespace);
            }
        }

        [LineNumberTable(new byte[] { 75, 109, 140 })]
        public virtual IdentityField getIdentityField()
        {
            // Returns null when this element built a selector, or when prepareAttributes has not
            // run and the field is still null.
            if (fieldOrSelector is IdentityField)
            {
                return (IdentityField)
                    fieldOrSelector;
            }

            return null;
        }

        [LineNumberTable(new byte[] { 84, 109, 140 })]
        public virtual IdentitySelector getIdentitySelector()
        {
            // Returns null when this element built a field, or before prepareAttributes has run.
            if (fieldOrSelector is IdentitySelector)
            {
                return (IdentitySelector)
                    fieldOrSelector;
            }

            return null;
        }

        [LineNumberTable(new byte[] { 159, 176, 232, 59, 231, 70 })]
        public XSDFieldOrSelector()
        {
            fieldOrSelector = null;
        }

        /// <summary>
        /// Holds either an IdentityField or an IdentitySelector after prepareAttributes. The two
        /// getters cast it by type.
        /// </summary>
        private FieldOrSelector fieldOrSelector;
    }
}
