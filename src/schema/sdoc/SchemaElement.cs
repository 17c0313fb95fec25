using System;
using System.Diagnostics;
using System.Text;
using com.weldelia.schema.trans;
using javax.xml.transform;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.sxpath;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.linked;
using net.sf.saxon.tree.util;
using net.sf.saxon.tree.wrapper;
using net.sf.saxon.type;
using net.sf.saxon.value;
using Err=net.sf.saxon.trans.Err;
using Type=net.sf.saxon.type.Type;

namespace com.weldelia.schema.sdoc
{
/// <summary>This class corresponds to a schema element in the stylesheet, that is, an element in the
/// XSD namespace. It is never instantiated: a SchemaElement is built as an ElementImpl, and then
/// hopefully handshakes itself into a more type-specific class. </summary>

public abstract class SchemaElement : ElementImpl {
    private SchemaNodeFactory factory;

    /// <summary>Option for getNameCode(): no targetNamespace: use the target NS of the schema in scope</summary>

    public const int USE_DEFAULT_NS = 0;

    /// <summary>Option for getNameCode(): targetNamespace required on name</summary>

    public const int REQUIRE_TARGET_NS = 1;

    /// <summary>Option for getNameCode(): no targetNamespace: use the null namespace</summary>

    public const int REQUIRE_NULL_NS = 2;

    /// <summary>Option for getNameCode(): no targetNamespace: use the target NS of the schema in scope,
    /// without searching imported schemas. Used specifically for the schemaLocation attribute</summary>

    public const int USE_DEFAULT_NS_WITHOUT_IMPORT = 3;

    /// <summary>("##any") </summary>

    protected internal const String NAMESPACE_ANY = "##any";

    /// <summary>("##local") </summary>

    protected internal const String NAMESPACE_LOCAL = "##local";

    /// <summary>("##other") </summary>

    protected internal const String NAMESPACE_OTHER = "##other";

    /// <summary>("##targetNamespace") </summary>

    protected internal const String NAMESPACE_TARGET = "##targetNamespace";
    /// <summary>Perform the first phase of validation on an element in the schema document. This method
    /// is primarily concerned with verifying the attributes on the element. This method is overridden
    /// for all element types that may legitimately appear in the schema document.</summary>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>
    public abstract void prepareAttributes();//throws SchemaException;

    /// <summary>
    /// Get the Schema object to which this schema element belongs.
    /// </summary>
    /// <returns>the Schema aggregating this element</returns>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>
    
    /* @Nullable */
    protected internal virtual SingleNamespaceSchema getSchema() {
        return getXSDSchema().getSchema();
    }

    /// <summary>
    /// Get the xsd:schema element containing this element
    /// </summary>
    /// <returns>The containing element that is an xsd:schema element</returns>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    public virtual XSDSchema getXSDSchema() {
        // Walks up from this node itself, so an XSDSchema instance returns itself. Reaching the
        // root without finding xs:schema is an error rather than a null result.
        NodeInfo node = this;
        do {
            if (node is XSDSchema) {
                return (XSDSchema)node;
            }
            node = node.getParent();
        } while (node != null);
        throw new SchemaException("Node does not have an xs:schema ancestor");
    }

    /// <summary>Prepare and validate the attribute list and all child elements</summary>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    public virtual void processAllAttributes() {
        // Attributes of this element are prepared before any child is visited, so children can
        // rely on the parent's attributes already being checked. The recursion only enters
        // children that are SchemaElements.
        prepareAttributes();
        AxisIterator kids = iterateAxis(AxisInfo.CHILD);
        while (true) {
            NodeInfo n = kids.next();
            if (n == null) {
                return;
            }
            if (n is SchemaElement) {
                ((SchemaElement)n).processAllAttributes();
            }
        }
    }

    /// <summary>Issue an error message</summary>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    protected internal virtual void error(String err) {
        var se = new SchemaException(err, this);
        error(se);
    }

    /// <summary>Issue an error message to indicate that a mandatory attribute is missing</summary>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    public virtual void missingAttribute(String name) {
        var message = "The required attribute " + Err.wrap(name, Err.ATTRIBUTE) +
                          " is missing from the " + Err.wrap(getDisplayName(), Err.ELEMENT) + " element";
        error(message);
    }

    /// <summary>Check that there are no text nodes among the children of this element</summary>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    private void checkNoTextNodes() {
        var kids = iterateAxis(AxisInfo.CHILD);
        // n tracks the most recent preceding SchemaElement sibling, so a text-node error is
        // attributed to that element's location. If no element precedes the text, the error is
        // reported against this element.
        SchemaElement n = this;
        while (true) {
            var child = kids.next();
            if (child == null) {
                return;
            }
            if (child is SchemaElement) {
                n = (SchemaElement)child;
            }
            // Only the node kind is tested. Whether a text node holding only whitespace can reach
            // this point depends on how the tree was built.
            if (child.getNodeKind() == Type.TEXT) {
                n.error("Character data is not allowed as a child of " + Err.wrap(getDisplayName()));
            }
        }
    }

    /// <summary>Perform second phase validation on an element in the schema document</summary>
    /// <param name="compiler">the schema compiler compiling the schema document</param>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    public virtual void validate(SchemaCompiler compiler) {
    }

    /// <summary>Validate the subtree (this method is provided mainly for validating newly-constructed
    /// SchemaComponents, e.g. built-in types)</summary>
    /// <param name="compiler">the schema compiler compiling the schema document</param>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    protected internal virtual void validateChildren(SchemaCompiler compiler) {
        var kids = iterateAxis(AxisInfo.CHILD);
        while (true) {
            var child = kids.next();
            if (child == null) {
                break;
            }
            if (child is SchemaElement) {
                ((SchemaElement)child).validateSubtree(compiler);
            }
        }
    }

    /// <summary>Perform post-validation on an element</summary>
    /// <param name="compiler">the schema compiler compiling the schema document</param>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    public virtual void postValidate(SchemaCompiler compiler) {
    }

    /// <summary>Perform the second phase of validation on an element in the schema document</summary>
    /// <param name="compiler">the schema compiler compiling the schema document</param>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    public virtual void validateSubtree(SchemaCompiler compiler) {
        // check there are no text nodes as children of this element
        checkNoTextNodes();
        // do validation appropriate to this element
        validate(compiler);
        // validate the child elements
        validateChildren(compiler);
        // do any post-validation tasks
        postValidate(compiler);
    }

    /// <summary>Issue a warning message</summary>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    protected internal virtual void warning(String err) {
        // A warning never interrupts compilation: any TransformerException the listener raises is
        // swallowed.
        var se = new SchemaException(err, this);
        var el = getSchemaNodeFactory().getPipelineConfiguration().getErrorListener();
        try {
            el.warning(se);
        } catch (TransformerException err2) {
        }
    }

    /// <summary>Report an invalid attribute value</summary>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    public virtual void invalidAttributeValue(String name, String value, String message) {
        var err = new StringBuilder();
        err.Append("The value " + Err.wrap(value, Err.VALUE) + " is not valid for the " +
                       Err.wrap(name, Err.ATTRIBUTE) + " attribute of " + Err.wrap(getDisplayName(), Err.ELEMENT));
        if (message != null) {
            err.Append(". " + message);
        }
        error(err.ToString());
    }
    /// <summary>Issue an error message (or invoke the ErrorListener if one exists)</summary>
    /// <param name="exception">the encapsulated error information</param>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    protected internal virtual void error(SchemaException exception) {
        // The error count is raised before the listener sees the error, so it counts recoverable
        // errors too. An element with no xs:schema ancestor cannot be counted, and that is turned
        // into an IllegalStateException rather than a SchemaException.
        var el = getSchemaNodeFactory().getPipelineConfiguration().getErrorListener();
        try {
            getXSDSchema().incrementErrorCount();
        } catch (SchemaException err) {
            throw new java.lang.IllegalStateException("Schema document contains no xs:schema element. " +
                                                    "Problem occurred while reporting error: " + exception.getMessage());
        }
        // With a listener, fatalError may return normally, and the caller then carries on to
        // recover and report further errors. Without a listener, the first error always aborts.
        if (el != null) {
            TransformerException err;
            try {
                el.fatalError(exception);
            } catch (TransformerException err2) {
                err = err2;
                // Exceptions thrown by the listener are rethrown as SchemaException, reusing the
                // same object when it already is one.
                if (err is SchemaException) {
                    throw(SchemaException)err;
                }
                throw new SchemaException(err);
            }
        } else {
            throw exception;
        }
    }

    public virtual SchemaNodeFactory getSchemaNodeFactory() {
        return factory;
    }

    public virtual void setSchemaNodeFactory(SchemaNodeFactory factory) {
        this.factory = factory;
    }

    /// <summary>Identify an element by its name (within a given namespace)</summary>
    /// <param name="name">the name of the element</param>
    /// <param name="option">one of {@link #USE_DEFAULT_NS}, {@link #REQUIRE_TARGET_NS}, {@link #REQUIRE_NULL_NS}, {@link #USE_DEFAULT_NS_WITHOUT_IMPORT}</param>
    /// <returns>the fingerprint of the name</returns>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    protected internal virtual int getNameCode(String name, int option) {
        try {
            var schema = getXSDSchema();
            var checker = getConfiguration().getNameChecker();
            var parts = checker.getQNameParts(Whitespace.trimWhitespace(name));
            String uri = null;
            // parts[0] is the prefix and parts[1] the local name. An empty prefix means the name
            // was unprefixed, and the option decides which namespace applies.
            if (parts[0].Length == 0) {
                if (option == USE_DEFAULT_NS || option == USE_DEFAULT_NS_WITHOUT_IMPORT) {
                    // The default namespace in scope is used for an unprefixed reference. In a
                    // chameleon include, a reference in no namespace is taken into the including
                    // schema's target namespace.
                    uri = getURIForPrefix("", true);
                    if ("".Equals(uri) && schema.isChameleon()) {
                        uri = schema.getTargetNamespace();
                    }
                } else if (option == REQUIRE_TARGET_NS) {
                    // A local targetNamespace attribute on this element overrides the schema's
                    // target namespace for the declared name.
                    uri = getAttributeValue("", "targetNamespace");
                    if (uri == null) {
                        uri = schema.getTargetNamespace();
                    }
                } else if (option == REQUIRE_NULL_NS) {
                    uri = "";
                }
            } else {
                // Names being declared (as opposed to references) must be unprefixed. For example,
                // name="p:foo" with REQUIRE_TARGET_NS is rejected.
                if (option == REQUIRE_TARGET_NS || option == REQUIRE_NULL_NS) {
                    throw new SchemaException("No namespace prefix is allowed in this name " + Err.wrap(name));
                }
                uri = getURIForPrefix(parts[0], true);
            }
            // A null uri here means the prefix had no in-scope binding.
            if (uri == null) {
                throw new SchemaException("Undeclared namespace prefix in " + Err.wrap(name));
            }
            // Only USE_DEFAULT_NS enforces the import rule: a reference must be to the target
            // namespace, an imported namespace, or the XSD or XSI namespace.
            // USE_DEFAULT_NS_WITHOUT_IMPORT skips this check, which is why it is used for names
            // that need not resolve to imported components.
            if (option == USE_DEFAULT_NS && !schema.getTargetNamespace().Equals(uri)
                && !schema.isImportedNamespace(uri)
                && !uri.Equals("http://www.w3.org/2001/XMLSchema")
                && !uri.Equals("http://www.w3.org/2001/XMLSchema-instance")) {
                throw new SchemaException("Cannot reference schema components in " +
                                              ("".Equals(uri)
                                                   ? "the null namespace"
                                                   : "namespace " + uri) + " as it has not been imported");
            }
            // The prefix is kept in the allocated name code. getFingerprint masks it off when only
            // the expanded name matters.
            return getNamePool().allocate(parts[0], uri, parts[1]);
        } catch (QNameException err) {
            throw new SchemaException(err.getMessage());
        }
    }

    /// <summary>Report a duplicate element is not allowed</summary>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    protected internal virtual void duplicateElement(String name) {
        error("Only one " + Err.wrap(name, Err.ELEMENT) + " is allowed as a child of " +
                  Err.wrap(getDisplayName(), Err.ELEMENT));
    }

    /// <summary>Check that an element is permitted as a child of this element</summary>
    /// <param name="child">the element in question.</param>
    /// <exception cref="SchemaException">if the element is illegal at this point.</exception>

    protected internal virtual void illegalElement(NodeInfo child) {
        // Text children are ignored here; checkNoTextNodes reports them separately.
        if (child.getNodeKind() == Type.TEXT) {
            return;
        }
        // An XSDSchema child reports through this element, so the message is located at the
        // parent. Any other SchemaElement child reports at its own location.
        if (child is XSDSchema) {
            error("Element " + Err.wrap(child.getDisplayName(), Err.ELEMENT) +
                      " is not allowed as a child of " + Err.wrap(getDisplayName(), Err.ELEMENT));
        } else if (child is SchemaElement) {
            ((SchemaElement)child).error("Element " + Err.wrap(child.getDisplayName(), Err.ELEMENT) +
                                             " is not allowed as a child of " +
                                             Err.wrap(getDisplayName(), Err.ELEMENT));
        } else {
            error("Element " + Err.wrap(child.getDisplayName(), Err.ELEMENT) +
                      " is not allowed as a child of " + Err.wrap(getDisplayName(), Err.ELEMENT));
        }
    }

    /// <summary>Return the appropriate indefinite article (a/an) depending on the initial letter of the following
    /// word</summary>
    /// <param name="word">the word that is about to follow the article. This is assumed to be lower-case (or to
    /// begin with a lower-case letter): the only requirement is that the case of the first letter agrees with
    /// the supplied variant</param>
    /// <param name="start">Whether to return a capitalized or uncapitalized article. "start" is the
    /// result if "word" starts with a consonant. Otherwise "n" is inserted to produce the correct variant.
    /// </param>
    /// <returns>"a" or "an"</returns>

    protected internal virtual String indefiniteArticle(String word, String start) {
        var result = start;
        // word[0] requires a non-empty word. Names starting "xs" or "xml" also take "an": for
        // example, "xs:element" gives "an" and "xml:lang" gives "an".
        if ("aeiouAEIOU".IndexOf(word[0]) >= 0) {
            result += "n";
        } else if (word.StartsWith("xs") || word.StartsWith("xml")) {
            result += "n";
        }
        return result;
    }

    /// <summary>Report a conflict between two mutually-exclusive attributes</summary>
    /// <param name="name1">one attribute</param>
    /// <param name="name2">another attribute</param>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    protected internal virtual void mutuallyExclusiveAttributes(String name1, String name2) {
        error("The " + Err.wrap(name1, Err.ATTRIBUTE) + " and " + Err.wrap(name2, Err.ATTRIBUTE) + " attributes " +
                  "must not both appear on the same " + Err.wrap(getDisplayName(), Err.ELEMENT) + " element");
    }

    /// <summary>
    /// Determine whether this element is a top-level element
    /// </summary>
    /// <returns>true if this is a top-level schema component (that is, its parent is xs:schema)</returns>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    protected internal virtual bool isTopLevel() {
        var parent = getParent();
        // xs:redefine and xs:override children count as top-level, as well as direct children of
        // xs:schema.
        return parent is XSDSchema || parent is XSDRedefine || parent is XSDOverride;
    }

    /// <summary>
    /// Method to identify final states in a content model
    /// </summary>
    /// <param name="state">the state in question</param>
    /// <returns>true if this state is a final state</returns>

    protected internal virtual bool isFinalState(int state) {
        // The base class has no final states, so checkContentModel fails unless a subclass
        // overrides this method.
        return false;
    }

    /// <summary>Checks that all the attributes of an element are allowed</summary>
    /// <param name="atts">the list of actual attributes</param>
    /// <param name="allowed">the list of permitted attribute names. This must be in alphabetical order
    /// (use a binary chop to search it).</param>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    public virtual void allowAttributes(AttributeCollection atts, String[] allowed) {
        // Only unprefixed attributes are checked against the list. Attributes in other foreign
        // namespaces are always accepted, and any attribute in the XSD namespace is rejected.
        for (var i = 0; i < atts.getLength(); i++) {
            if ("".Equals(atts.getURI(i))) {
                // BinarySearch uses ordinal comparison, so "allowed" must be sorted ordinally.
                // Otherwise a permitted attribute may not be found and would be reported wrongly.
                if (Array.BinarySearch(allowed, atts.getLocalName(i), StringComparer.Ordinal) < 0) {
                    error("Attribute " + Err.wrap(atts.getLocalName(i), Err.ATTRIBUTE) + " is not allowed on element " +
                              Err.wrap(getDisplayName(), Err.ELEMENT));
                }
            } else if ("http://www.w3.org/2001/XMLSchema".Equals(atts.getURI(i))) {
                error("Attributes in the XML Schema namespace are not allowed");
            }
        }
    }

    /// <summary>Check that an attribute is present in the attribute list</summary>
    /// <param name="atts">the list of attributes to be checked</param>
    /// <param name="required">the attribute required (namespace is always "")</param>
    /// <exception cref="SchemaException">if the required attribute is missing</exception>

    public virtual void requireAttribute(AttributeCollection atts, String required) {
        if (atts.getValue("", required) == null) {
            missingAttribute(required);
        }
    }

    /// <summary>Get the containing complextype definition (searching up the tree)</summary>
    /// <returns>the containing complex type</returns>
    /// <exception cref="SchemaException">if the type is not found</exception>

    protected internal virtual UserComplexType getContainingComplexType() {
        // The search starts at the parent, so it finds the nearest enclosing xs:complexType, not
        // this element.
        var node = (Object)getParent();
        while (true) {
            if (node is XSDComplexType) {
                return ((XSDComplexType)node).getComplexType();
            }
            if (node == null) {
                throw new SchemaException("Found " + Err.wrap(this.getDisplayName(), Err.ELEMENT) +
                                              " with no xs:complexType ancestor");
            }
            node = ((NodeInfo)node).getParent();
        }
    }

    /// <summary>Get the containing simpletype definition (searching up the tree)</summary>
    /// <returns>the containing simple type</returns>
    /// <exception cref="SchemaException">if the type is not found</exception>

    protected internal virtual SimpleTypeDefinition getContainingSimpleType() {
        var node = (Object)getParent();
        while (true) {
            if (node is XSDSimpleType) {
                return ((XSDSimpleType)node).getSimpleTypeDefinition();
            }
            if (node == null) {
                throw new SchemaException("Found " + Err.wrap(getDisplayName()) +
                                              " with no xs:simpleType ancestor");
            }
            node = ((NodeInfo)node).getParent();
        }
    }

    /// <summary>Return an object containing this element's in-scope namespaces.</summary>
    /// <returns>an Object representing the in-scope namespaces</returns>

    protected internal virtual SavedNamespaceContext makeNamespaceContext() {
        return new SavedNamespaceContext(NamespaceIterator.iterateNamespaces(this));
    }

    /// <summary>Ask whether a particular type fingerprint is permitted</summary>
    /// <param name="fp">the fingerprint of the type to be tested</param>
    /// <param name="name">a string representation of the type name, for use in diagnostics</param>
    /// <param name="role">indicates the role in which the type is being used, e.g. item type, return type;
    /// again for use in diagnostics</param>
    /// <exception cref="SchemaException">if the type is not permitted in this context</exception>

    public virtual void checkPermittedType(int fp, String name, String role) {
        // The duration subtypes only draw a warning under XSD 1.0. xs:dateTimeStamp and
        // xs:anyAtomicType are errors under XSD 1.0, and the untyped types are errors in every
        // version.
        if (fp == StandardNames.XS_DAY_TIME_DURATION || fp == StandardNames.XS_YEAR_MONTH_DURATION) {
            if (getConfiguration().getXsdVersion() == Configuration.XSD10) {
                warning("Type " + name + " is recognized by Saxon but is not interoperable");
            }
        } else if (fp == StandardNames.XS_DATE_TIME_STAMP) {
            if (getConfiguration().getXsdVersion() == Configuration.XSD10) {
                error("Type xs:dateTimeStamp requires XSD 1.1 support to be enabled");
            }
        } else if (fp == StandardNames.XS_UNTYPED_ATOMIC || fp == StandardNames.XS_UNTYPED) {
            error("Type " + name + " cannot be used as " + role);
        } else if (fp == StandardNames.XS_ANY_ATOMIC_TYPE && getConfiguration().getXsdVersion() == Configuration.XSD10) {
            error("Type xs:anyAtomicType requires XSD 1.1 support to be enabled");
        }
    }

    /// <summary>Parse a boolean attribute value with diagnostics</summary>
    /// <param name="name">The attribute name to be displayed in diagnostics</param>
    /// <param name="value">The value that was provided for the attribute</param>
    /// <returns>true or false, according to the value. Also returns false to recover after an error.</returns>
    /// <exception cref="SchemaException">if the value is not a valid boolean (that is, 'true' or 'false)</exception>

    public virtual bool parseBooleanAttribute(String name, String value) {
        // Besides true/false, "1" and "0" are accepted, matching the xs:boolean lexical space
        // after trimming.
        value = Whitespace.trim(value);
        if ("true".Equals(value) || "1".Equals(value)) {
            return true;
        }
        if ("false".Equals(value) || "0".Equals(value)) {
            return false;
        }
        invalidAttributeValue(name, value, "Must be true(1) or false(0)");
        // Returning false lets processing continue when the error listener does not throw.
        return false;
    }

    /// <summary>Convert a QName, with the support of the in-scope namespaces, to a fingerprint, which encodes
    /// the prefix as well as the URI and local name of the name</summary>
    /// <param name="name">the name whose fingerprint is required</param>
    /// <param name="option">one of {@link #USE_DEFAULT_NS}, {@link #REQUIRE_TARGET_NS}, {@link #REQUIRE_NULL_NS}, {@link #USE_DEFAULT_NS_WITHOUT_IMPORT}</param>
    /// <returns>the fingerprint of the name</returns>
    /// <exception cref="SchemaException">if the name is invalid</exception>

    protected internal virtual int getFingerprint(String name, int option) {
        // For example, a name code carrying prefix bits becomes a fingerprint that compares equal
        // for any prefix bound to the same URI.
        return getNameCode(name, option) & NamePool.FP_MASK;
    }

    /// <summary>Check that no child elements appear except annotation</summary>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    protected internal virtual void checkOnlyChildIsAnnotation() {
        // At most one xs:annotation is accepted, in any position. Every other child, including
        // text, is passed to illegalElement, which ignores text.
        var seenAnnotation = false;
        var children = iterateAxis(AxisInfo.CHILD);
        while (true) {
            var child = children.next();
            if (child == null) {
                break;
            }
            var childFP = child.getFingerprint();
            if (childFP == StandardNames.XS_ANNOTATION) {
                if (seenAnnotation) {
                    duplicateElement("annotation");
                }
                seenAnnotation = true;
            } else {
                illegalElement(child);
            }
        }
    }

    /// <summary>Report a duplicate declaration</summary>
    /// <param name="category">the kind of component that is duplicated, e.g. type, element</param>
    /// <param name="name">the name of the component that is duplicated</param>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    protected internal virtual void duplicate(String category, String name) {
        error("The schema already contains " + indefiniteArticle(category, "a") + " " + category +
                  " named " + Err.wrap(name));
    }

    /// <summary>Check that not more than one of a pair of mutually exclusive elements is specified</summary>
    /// <param name="name1">the first element name</param>
    /// <param name="name2">the second element name (which may be the same as the first element name)</param>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    protected internal virtual void mutuallyExclusive(String name1, String name2) {
        // Passing the same name twice reports a duplicate child rather than a mutual-exclusion
        // message.
        if (name1.Equals(name2)) {
            duplicateElement(name1);
        } else {
            error("The " + Err.wrap(name1, Err.ELEMENT) + " and " +
                      Err.wrap(name2, Err.ELEMENT) + " elements " +
                      "must not both appear as children of the same " + Err.wrap(getDisplayName(), Err.ELEMENT));
        }
    }

    /// <summary>Check that not both of a pair of mutually exclusive attributes are specified</summary>
    /// <param name="elem">the first element name</param>
    /// <param name="att">the second element name (which may be the same as the first element name)</param>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    protected internal virtual void mutuallyExclusiveElementAndAttribute(String elem, String att) {
        error(indefiniteArticle(elem, "A") + " " + Err.wrap(elem, Err.ELEMENT) +
                  " element must not appear as a child of " + indefiniteArticle(getDisplayName(), "a") + " " +
                  Err.wrap(getDisplayName(), Err.ELEMENT) + " with " + indefiniteArticle(att, "a") + " " +
                  Err.wrap(att, Err.ATTRIBUTE) + " attribute");
    }

    /// <summary>Check the combination of two attributes that are mutually exclusive (where the presence of either
    /// one precludes the presence of the other)</summary>
    /// <param name="name1">the name of one attribute</param>
    /// <param name="name2">the name of another attribute</param>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    protected internal virtual void checkMutuallyExclusiveAttributes(String name1, String name2) {
        var atts = getAttributeList();
        if (atts.getValue("", name1) != null && atts.getValue("", name2) != null) {
            mutuallyExclusiveAttributes(name1, name2);
        }
    }

    /// <summary>Check that a child element required to occur at an earlier point in the sequence of element
    /// occurs before other elements</summary>
    /// <param name="name1">the name of the element that must occur earlier</param>
    /// <param name="name2">the name of the element that must not occur later</param>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    protected internal virtual void mustPrecede(String name1, String name2) {
        error("The " + Err.wrap(name1, Err.ELEMENT) + " must come before the " + Err.wrap(name2, Err.ELEMENT) +
                  " element");
    }

    /// <summary>Report the illegal appearance of an element that can only appear as the first child element</summary>
    /// <param name="name">the name of the element that must come first</param>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    protected internal virtual void mustBeFirstElement(String name) {
        error(indefiniteArticle(name, "A") + " " + Err.wrap(name, Err.ELEMENT) +
                  " element is allowed only as the first child of " + Err.wrap(getDisplayName(), Err.ELEMENT));
    }

    /// <summary>Report the illegal appearance of an element that can only appear as the last child element</summary>
    /// <param name="name">the name of the element that must come last</param>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    public virtual void mustBeLastElement(String name) {
        error(indefiniteArticle(name, "A") + " " + Err.wrap(name, Err.ELEMENT) +
                  " is allowed only as the last child of " + Err.wrap(getDisplayName(), Err.ELEMENT));
    }

    /// <summary>Report a missing required child element</summary>
    /// <param name="name">the name of the element that appeared missing</param>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    public virtual void missingChildElement(String name) {
        var message = "The " + Err.wrap(getDisplayName(), Err.ELEMENT) + " element must have a child " +
                          Err.wrap(name, Err.ELEMENT) + " element";
        error(message);
    }

    /// <summary>Parse an attribute consisting of space-separated tokens drawn from a fixed list</summary>
    /// <param name="attrName">the name of the attribute</param>
    /// <param name="finalValue">the attribute value</param>
    /// <param name="allowed">blocking/preventing flags indicating which items in the list are valid</param>
    /// <returns>a bit-significant value indicating the items present in the attribute that are valid.
    /// If an item is found in the attribute that is not in the allowed list, an error is reported and zero is returned.</returns>
    /// <exception cref="SchemaException">if an error is found</exception>

    public virtual int parseFinalOrBlock(String attrName, String finalValue, int allowed) {
        // "#all" yields exactly the allowed mask, so only the flags permitted in this context are
        // set.
        if ("#all".Equals(Whitespace.trim(finalValue))) {
            return allowed;
        }
        var result = 0;
        // Bits: restriction=1, extension=2, union=4, list=8, substitution=16. For example,
        // "restriction extension" gives 3. An empty or whitespace-only value gives 0.
        var st = new java.util.StringTokenizer(finalValue, " \t\r\n");
        while (st.hasMoreTokens()) {
            var token = st.nextToken();
            int flag;
            if ("union".Equals(token)) {
                flag = 4;
            } else if ("list".Equals(token)) {
                flag = 8;
            } else if ("restriction".Equals(token)) {
                flag = 1;
            } else if ("extension".Equals(token)) {
                flag = 2;
            } else if ("substitution".Equals(token)) {
                flag = 16;
            } else {
                // The first invalid token stops parsing and yields 0, discarding flags already
                // collected.
                error("Invalid " + Err.wrap(attrName, Err.ATTRIBUTE) + " value " + Err.wrap(token, Err.VALUE));
                return 0;
            }
            // A token that is known but not in the allowed mask is rejected. For example, "union"
            // (4) with allowed=3 fails.
            if ((flag & ~allowed) != 0) {
                error("The " + Err.wrap(attrName, Err.ATTRIBUTE) + " value " + Err.wrap(token, Err.VALUE) +
                          " is not allowed here");
                return 0;
            }
            result |= flag;
        }
        return result;
    }

    /// <summary>Get and validate the value of the "id" attribute</summary>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    public virtual void processId() {
        var id = getAttributeList().getValue("", "id");
        if (id != null) {
            // registerId returns an error when the id is already registered, and the error is
            // reported at this element's location.
            var err = getSchemaNodeFactory().registerId(id, this);
            if (err != null) {
                err.setLocator(this);
                error(err);
            }
        }
    }

    /// <summary>Generate an anonymous type name to identify an anonymous type definition</summary>
    /// <returns>an identifier for the type uniquely identifying this element within a given schema. The name is
    /// unambiguous only if the element is top-level, though it will still be unique within an element.</returns>

    protected internal virtual int allocateAnonymousTypeCode() {
        // Preceding and ancestor elements are walked in reverse document order. n counts how many
        // are passed before the nearest top-level ancestor is reached, plus one, so it
        // distinguishes anonymous types within the same top-level definition.
        var ancestors = iterateAxis(AxisInfo.PRECEDING_OR_ANCESTOR, NodeKindTest.ELEMENT);
        var module = getSystemId();
        // Reduces the system id to its last path segment, dropping a trailing slash first. For
        // example, "file:/a/b/x.xsd" becomes "a/b/x.xsd", then "b/x.xsd", then "x.xsd". The loop
        // stops when no slash remains or the slash is the first character.
        while (true) {
            var slash = module.IndexOf('/');
            if (slash <= 0) {
                break;
            } else if (slash == module.Length - 1) {
                module = module.Substring(0, slash);
            } else {
                module = module.Substring(slash + 1);
            }
        }
        // The segment becomes part of a local name, so anything that is not a valid NMTOKEN is
        // replaced by "module" followed by its hash code.
        if (!Name10Checker.getInstance().isValidNmtoken(module)) {
            module = "module" + java.lang.String.instancehelper_hashCode(module);
        }
        var n = 0;
        var containingDefinitionName = "";
        while (true) {
            var node = ancestors.next();
            n++;
            if (node == null) {
                break;
            }
            var anc = (SchemaElement)node;
            if (anc.isTopLevel()) {
                var atts = anc.getAttributeList();
                // An unnamed top-level ancestor contributes an empty prefix.
                containingDefinitionName = atts.getValue("", "name");
                if (containingDefinitionName == null) {
                    containingDefinitionName = "";
                }
                break;
            }
        }
        var suffix = 0;
        var pool = getNamePool();
        // For example, "item_anonymous_type_3_at_line_42_of_x.xsd". Line number and module keep
        // names apart across documents.
        var baseName = containingDefinitionName + "_anonymous_type_" + n + "_at_line_" + getLineNumber() + "_of_" + module;
        var local = baseName;
        // If the name is already in the pool, for instance from compiling the same schema again,
        // "_1", "_2" and so on are appended until an unused name is found.
        while (pool.getFingerprint("http://ns.weldelia.com/anonymous-type", local) != -1) {
            suffix++;
            local = baseName + "_" + suffix;
        }
        return getNamePool().allocate("anon",
                                      "http://ns.weldelia.com/anonymous-type",
                                      local);
    }

    /// <summary>Get and validate the value of the "maxOccurs" attribute</summary>
    /// <param name="attValue">the raw attribute value</param>
    /// <returns>the processed value, allowing for the possibility of an "unbounded" value</returns>
    /// <exception cref="SchemaException">if the value is not valid</exception>

    public virtual int processMaxOccurs(String attValue) {
        attValue = Whitespace.trim(attValue);
        if (attValue.Equals("unbounded")) {
            // -1 is the sentinel for unbounded.
            return -1;
        }
        try {
            var value = IntegerValue.stringToInteger(attValue);
            if (value is ValidationFailure) {
                invalidAttributeValue("maxOccurs", attValue, "Must be numeric or 'unbounded'");
            } else if (((IntegerValue)value).compareTo(Int32.MaxValue) > 0) {
                warning("maxOccurs value exceeds Saxon limits: taken as unbounded");
            } else if (((IntegerValue)value).compareTo(0) < 0) {
                invalidAttributeValue("maxOccurs", attValue, "The value is negative");
            } else {
                return (int)((IntegerValue)value).longValue();
            }
        } catch (XPathException err) {
            invalidAttributeValue("maxOccurs", attValue, "Must be numeric or 'unbounded'");
        }
        // After a reported error the result is also -1, so recovery treats the value as unbounded.
        return -1;
    }

    /// <summary>Get and validate the value of the "minOccurs" attribute</summary>
    /// <param name="attValue">the raw attribute value</param>
    /// <returns>the processed value</returns>
    /// <exception cref="SchemaException">if the value is not valid</exception>

    public virtual int processMinOccurs(String attValue) {
        attValue = Whitespace.trim(attValue);
        try {
            var value = IntegerValue.stringToInteger(attValue);
            if (value is ValidationFailure) {
                invalidAttributeValue("minOccurs", attValue, "Must be numeric");
            } else if (((IntegerValue)value).compareTo(Int32.MaxValue) > 0) {
                // Too-large minOccurs is clamped to 2147483647 rather than treated as unbounded.
                warning("minOccurs value exceeds Saxon limits: taken as 2147483647");
                return Int32.MaxValue;
            } else if (((IntegerValue)value).compareTo(0) < 0) {
                invalidAttributeValue("minOccurs", attValue, "The value is negative");
            } else {
                return (int)((IntegerValue)value).longValue();
            }
        } catch (XPathException err) {
            invalidAttributeValue("minOccurs", attValue, "Must be numeric");
        }
        // -1 is returned only after an error has been reported. Callers that continue must not
        // treat it as a valid count.
        return -1;
    }

    /// <summary>Check that the content model of the element is valid</summary>
    /// <param name="stateTerms">Two-dimensional matrix. First subscript is the state; second subscript is the
    /// transition index, which ranges over possible children of a given state. For each possible transition,
    /// the array contains a fingerprint, identifying the child element allowed by this transition. A value of
    /// -1 represents a wildcard transition (xs:any).</param>
    /// <param name="stateTargets">Two-dimensional matrix of the same shape as stateTerms. For each transition,
    /// the new state resulting from that transition.</param>
    /// <param name="allowWildcards">true if XSD wildcards are allowed, false if not allowed</param>
    /// <exception cref="SchemaException">if any error is found during validation of a schema document</exception>

    protected internal virtual void checkContentModel(int[][] stateTerms, int[][] stateTargets, Boolean allowWildcards) {
        // Children are matched against a finite state machine. state indexes both matrices,
        // starting at 0, and each matching child moves to targets[transition].
        var relaxed = allowWildcards ? 1 : 0;
        var pool = getNamePool();
        var state = 0;
        var children = iterateAxis(AxisInfo.CHILD);
        while (true) {
            var child = children.next();
            if (child == null) {
                break;
            }
            var childFP = child.getFingerprint();
            var terms = stateTerms[state];
            var targets = stateTargets[state];
            var transition = -1;
            // An exact fingerprint match takes precedence over a wildcard transition in the same
            // state.
            for (var t = 0; t < terms.Length; t++) {
                if (childFP == terms[t]) {
                    transition = t;
                    break;
                }
            }
            // A wildcard term (-1) matches only elements outside the XSD namespace. Foreign
            // elements may satisfy xs:any, but a misplaced xs: element is never absorbed by a
            // wildcard.
            if (transition < 0 && relaxed != 0) {
                var nsTest = pool.getURI(childFP);
                if (!"http://www.w3.org/2001/XMLSchema".Equals(nsTest)) {
                    for (var t = 0; t < terms.Length; t++) {
                        if (terms[t] == -1) {     // allow xs:any
                            transition = t;
                            break;
                        }
                    }
                }
            }
            if (transition >= 0) {
                // Text children have no matching fingerprint in practice, so they are normally
                // expected to be reported before this check runs.
                state = targets[transition];
                continue;
            }
            // if this point is reached, no transition is valid
            var sb = new FastStringBuffer(64);
            // An unmatched child is reported and the state is left unchanged, so following
            // children are checked against the same state.
            sb.append("Element " + child.getDisplayName() + " cannot appear here: expected ");
            if (terms.Length == 0) {
                sb.append("no more child elements");
            } else if (terms.Length == 1) {
                sb.append(terms[0] != -1 ? pool.getDisplayName(terms[0]) : "*");
            } else {
                sb.append("one of {");
                for (var i = 0; i < terms.Length; i++) {
                    sb.append(terms[i] != -1 ? pool.getDisplayName(terms[i]) : "*");
                    sb.append(i != terms.Length - 1 ? ", " : "}");
                }
            }
            // " or nothing" is added only when the state is final and still has transitions.
            if (isFinalState(state) && terms.Length > 0) {
                sb.append(" or nothing");
            }
            if (child is SchemaElement) {
                ((SchemaElement)child).error(sb.ToString());
            } else {
                error(sb.ToString());
            }
        }
        // An incomplete model is always thrown rather than passed to the error listener.
        if (!isFinalState(state)) {
            throw new SchemaException("Content of element is incomplete");
        }
    }

    /// <summary>Process the list of allowed namespaces in a wildcard (##local, ##other, etc)</summary>
    /// <param name="attValue">the formal value of the attribute to be processed</param>
    /// <param name="wildcard">the wildcard into which the results are to be placed</param>
    /// <exception cref="SchemaException">if the namespaces are invalid</exception>

    protected internal virtual void processAllowedNamespaces(String attValue, Wildcard wildcard) {
        var st = new java.util.StringTokenizer(attValue, " \t\r\n", false);
        var numberOfTokens = st.countTokens();
        // An empty or whitespace-only value means the wildcard allows no namespace at all.
        if (numberOfTokens == 0) {
            wildcard.setNoNamespacesAllowed();
            return;
        }
        while (st.hasMoreTokens()) {
            var s = st.nextToken();
            // ##any and ##other must stand alone. The first such token in a list reports an error
            // and abandons the rest of the list.
            if (numberOfTokens > 1) {
                if (NAMESPACE_ANY.Equals(s) || NAMESPACE_OTHER.Equals(s)) {
                    error(s + " is not valid when multiple namespaces are listed.");
                    return;
                }
            }
            if (NAMESPACE_TARGET.Equals(s)) {
                // ##targetNamespace uses the enclosing schema's target namespace, where "" stands
                // for no namespace.
                wildcard.addAllowedNamespace(getXSDSchema().getTargetNamespace());
            } else if (NAMESPACE_LOCAL.Equals(s)) {
                wildcard.addAllowedNamespace("");
            } else if (NAMESPACE_OTHER.Equals(s)) {
                // ##other excludes both the null namespace and the target namespace.
                wildcard.addDisallowedNamespace("");
                wildcard.addDisallowedNamespace(getXSDSchema().getTargetNamespace());
            } else if (NAMESPACE_ANY.Equals(s)) {
                // no action
            } else if (s.IndexOf("##") >= 0) {
                error("Invalid namespace URI " + Err.wrap(s));
            } else {
                wildcard.addAllowedNamespace(s);
            }
        }
    }

    /// <summary>Process the list of disallowed namespaces in a wildcard (##local, ##other, etc)</summary>
    /// <param name="attValue">the formal value of the attribute to be processed</param>
    /// <param name="wildcard">the wildcard into which the results are placed</param>
    /// <exception cref="SchemaException">if the namespaces are invalid</exception>

    protected internal virtual void processDisallowedNamespaces(String attValue, Wildcard wildcard) {
        var st = new java.util.StringTokenizer(attValue, " \t\r\n", false);
        while (st.hasMoreTokens()) {
            var s = st.nextToken();
            if (NAMESPACE_TARGET.Equals(s)) {
                wildcard.addDisallowedNamespace(getXSDSchema().getTargetNamespace());
            } else if (NAMESPACE_LOCAL.Equals(s)) {
                wildcard.addDisallowedNamespace("");
            } else if (s.IndexOf("##") >= 0) {
                error("Invalid namespace URI " + Err.wrap(s));
            } else {
                wildcard.addDisallowedNamespace(s);
            }
        }
    }

    /// <summary>Process the list of disallowed qnames in a wildcard</summary>
    /// <param name="attValue">the formal value of the attribute to be processed</param>
    /// <param name="wildcard">the wildcard into which the results are to be placed</param>
    /// <exception cref="SchemaException">if the list is invalid</exception>

    protected internal virtual void processDisallowedQNames(String attValue, Wildcard wildcard) {
        var st = new java.util.StringTokenizer(attValue, " \t\r\n", false);
        while (st.hasMoreTokens()) {
            var s = st.nextToken();
            // ##defined and ##definedSibling are flags rather than names, so they are not resolved
            // through getNameCode.
            if ("##defined".Equals(s)) {
                wildcard.setDisallowDefinedNames(true);
            } else if ("##definedSibling".Equals(s)) {
                wildcard.setDisallowDefinedSiblings(true);
            } else {
                int disallowedName;
                try {
                    // USE_DEFAULT_NS_WITHOUT_IMPORT lets a disallowed QName name a namespace that
                    // is not imported. A name that cannot be resolved is reported and skipped.
                    disallowedName = getNameCode(s, USE_DEFAULT_NS_WITHOUT_IMPORT) & NamePool.FP_MASK;
                } catch (SchemaException err) {
                    error(err.getMessage());
                    continue;
                }
                var uri = getNamePool().getURI(disallowedName);
                // A name outside the wildcard's namespaces is reported but still added, so
                // processing can recover.
                if (!wildcard.matches(uri)) {
                    error("QName " + Err.wrap(s, Err.GENERAL) + " is in a namespace that is not allowed by the wildcard");
                }
                wildcard.addDisallowedQName(disallowedName);
            }
        }
    }

    /// <summary>Standard code for handling the targetNamespace attribute of xs:element and xs:attribute: check that
    /// the attempt to use it is valid, and fill in the default value.</summary>
    /// <param name="elementOrAttribute">the word "element" or "attribute", used in error messages</param>
    /// <exception cref="SchemaException">if the targetNamespace attribute is not valid</exception>

    public virtual void checkLocalTargetNamespace(String elementOrAttribute) {
        // Check that a local targetNamespace is only present within a restriction in a complex type
        var ancestors = iterateAxis(AxisInfo.ANCESTOR, new NameTest(Type.ELEMENT, StandardNames.XS_RESTRICTION, getNamePool()));
        // The first check only needs some xs:restriction ancestor. The second finds the nearest
        // xs:complexType ancestor, whichever restriction it contains.
        var elem = ancestors.next();
        if (elem == null) {
            error("A local targetNamespace is allowed only for an " + elementOrAttribute + " declared within an xs:restriction");
        } else {
            // We are within a restriction: check that this restriction is within a complex type
            ancestors = iterateAxis(AxisInfo.ANCESTOR, new NameTest(Type.ELEMENT, StandardNames.XS_COMPLEX_TYPE, getNamePool()));
            var ct = ancestors.next();
            if (ct == null) {
                error("A local targetNamespace is allowed only within a complex type restriction");
            } else {
                var t = ((XSDComplexType)ct).getComplexType();
                // A type that is not yet built (null) passes this check.
                if (t != null && t.getBaseTypeFingerprint() == StandardNames.XS_ANY_TYPE) {
                    error("A local targetNamespace is not allowed on an " + elementOrAttribute + " within a restriction of xs:anyType");
                }
            }
        }
    }

    /// <summary>
    /// Subclass of DedicatedStaticContext used when compiling constraints for a schema-aware
    /// transformation. Differences: knows how to get hold of an Executable, which is used
    /// to access information about the host language version and namespace bindings;
    /// supports in-scope namespaces.
    /// </summary>
    [Serializable]
    public class XPathStaticContext : DedicatedStaticContext {
        internal readonly SchemaElement schemaElement;

        public XPathStaticContext(SchemaElement se, Configuration config)
            : base(config) {
            schemaElement = se;
        }

        /// <summary>
        /// Get the Executable object associated with this query or expression
        /// </summary>

        public override Executable getExecutable() {
            try {
                // Returns null when the element has no xs:schema ancestor, instead of throwing.
                return schemaElement.getXSDSchema().getExecutable();
            } catch (SchemaException err) {
                return null;
            }
        }

        /// <summary>
        /// Get the URI for a prefix, using this schema element's in-scope namespaces.
        /// </summary>

        public override String getURIForPrefix(String prefix) {
            // Prefixes resolve against the in-scope namespaces of the schema element, including
            // the default namespace. An unbound prefix raises the XPath static error XPST0081.
            var uri = schemaElement.getURIForPrefix(prefix, true);
            if (uri == null) {
                throw new XPathException("Prefix " + prefix + " has not been declared", "XPST0081");
            }
            return uri;
        }

        /// <summary>
        /// Get a namespace resolver to resolve the namespaces used in the expression.
        /// </summary>
        /// <returns>
        /// a namespace resolver to resolve the namespaces present in the xs:schema element.
        /// </returns>

        public override NamespaceResolver getNamespaceResolver() {
            return new InscopeNamespaceResolver(schemaElement);
        }

        public override bool isSchemaAware() {
            return true;
        }
    }
}
}
