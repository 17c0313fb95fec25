using System;
using System.Collections.Generic;
using System.Linq;

using javax.xml.transform;

using com.weldelia.config;

using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.query;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.z;

namespace com.weldelia.ee.schema
{
    /**
    * This class forms the root of the "compiled" representation of a Schema.
    * It holds the location, status and configuration information common to all schema components.
    */

    public abstract class SchemaStructure : java.lang.Object, Location
    {

        private String systemId;
        private int lineNumber;
        private String generatedId;
        private String schemaDocumentURI;
        /// <summary>
        /// Fix-up and validation are tracked separately, and both start as UNVALIDATED.
        /// </summary>
        private SchemaComponent.ValidationStatus fixupStatus = SchemaComponent.ValidationStatus.UNVALIDATED;
        private SchemaComponent.ValidationStatus validationStatus = SchemaComponent.ValidationStatus.UNVALIDATED;

        private EnterpriseConfiguration config;
        /// <summary>
        /// The level is 0 unless set by setRedefinitionLevel.
        /// </summary>
        private int redefinitionLevel = 0;

        /**
        * Get the URI of the schema resource in which a schema component is located.
        */

        public virtual String getSystemId() {
            return systemId;
        }

        /**
        * Get the public ID of the resource containing the schema component
        * @return null, since this information is not held in a schema
        */

        public virtual String getPublicId() {
            return null;
        }

        /**
        * Get the line number of the schema component within a resource.
        */

        public virtual int getLineNumber() {
            return lineNumber;
        }

        /**
        * Get the column number within the resource.
        * @return -1 (we never hold this information)
        */

        public virtual int getColumnNumber() {
            // Column information is never held, so every component reports -1.
            return -1;
        }

        /// <summary>
        /// This returns the component itself, not a copy, so later setter calls change any location
        /// saved from it.
        /// </summary>
        public virtual Location saveLocation() {
            return this;
        }

        /**
        * Set the SourceLocator (setter method used by the SAX parser,for example)
        */

        public virtual void setLocator(/*@Nullable*/ SourceLocator locator) {
            // A null locator leaves the current location unchanged. The generated ID is replaced
            // only when the locator is a node; otherwise the previous value stays.
            if (locator != null) {
                systemId = locator.getSystemId();
                lineNumber = locator.getLineNumber();
                if (locator is NodeInfo) {
                    generatedId = Navigator.getPath((NodeInfo)locator);
                }
            }
        }

        public virtual void setSystemId(String systemId) {
            this.systemId = systemId;
        }

        public virtual void setLineNumber(int lineNumber) {
            this.lineNumber = lineNumber;
        }



        // THe following keeps track of schema documents as distinct from schema components. So if a single
        // schema document defines many components, and we end up with duplicates, this information helps
        // reconsile those duplicates with each other.

        public virtual void setSchemaDocumentURI(String uri) {
            schemaDocumentURI = uri;
        }

        public virtual String getSchemaDocumentURI() {
            return schemaDocumentURI;
        }

        /**
        * Set a generated ID to identify the location of this component in the XSD sources
        * @param generatedId the ID
        */

        public virtual void setGeneratedId(String generatedId) {
            this.generatedId = generatedId;
        }

        /**
        * Get a generated ID to identify the location of this component in the XSD sources
        * @return the ID, if one has been set
        */

        public virtual String getGeneratedId() {
            return generatedId;
        }


        /**
        * Get the validation status
        * @return the validation status of this component.
        * @see net.sf.saxon.type.SchemaComponent.ValidationStatus
        */

        public virtual SchemaComponent.ValidationStatus getValidationStatus() {
            return validationStatus;
        }

        /**
        * Determine whether validation (or fixup) is needed.
        *
        * @return true if the status is UNVALIDATED
        */

        public virtual bool isValidationNeeded() {
            // Any status other than UNVALIDATED returns false.
            return validationStatus == SchemaComponent.ValidationStatus.UNVALIDATED;
        }

        /**
        * Set the validation status
        * @param status the new validation status
        * @see #getValidationStatus
        * @see net.sf.saxon.type.SchemaComponent.ValidationStatus
        */

        public virtual void setValidationStatus(SchemaComponent.ValidationStatus status) {
            validationStatus = status;
        }

        /**
        * Get the fix-up status
        * @return the fix-up status of this component.
        * @see net.sf.saxon.type.SchemaComponent.ValidationStatus
        */

        public virtual SchemaComponent.ValidationStatus getFixupStatus() {
            return fixupStatus;
        }

        /**
        * Set the fix-up status
        * @param status the new fix-up status
        * @see #getFixupStatus
        * @see net.sf.saxon.type.SchemaComponent.ValidationStatus
        */

        public virtual void setFixupStatus(SchemaComponent.ValidationStatus status) {
            fixupStatus = status;
        }


        /**
        * Set the Configuration to which this schema component belongs
        * @param config the Configuration
        */

        public virtual void setConfiguration(EnterpriseConfiguration config) {
            this.config = config;
        }

        /**
        * Get the Configuration to which this schema component belongs
        * @return the configuration
        */

        public virtual EnterpriseConfiguration getConfiguration() {
            return config;
        }

        public virtual void setRedefinitionLevel(int level) {
            redefinitionLevel = level;
        }

        public virtual int getRedefinitionLevel() {
            return redefinitionLevel;
        }

        /**
        * Create a function item that exposes the properties of a schema extension expression:
        * the expression text, its namespace bindings, its default namespace and its base URI.
        * @param conditionText the XPath expression
        * @param nsResolver the namespace binding context for the expression
        * @param baseURI the base URI of the element containing the information
        * @return a function that takes a property name and returns the value of that property
        */

        protected internal /*@NotNull*/ static net.sf.saxon.om.Function makeXPathExpressionPropertyRecord(String conditionText,
                                                             /*@Nullable*/ NamespaceResolver nsResolver,
                                                             /*@Nullable*/ String baseURI) {
            // The resolver, base URI and expression text are captured in the function item. It
            // takes a property name and answers from these captured values.
            Callable resolverCreator = new ArgResolver(nsResolver, baseURI, conditionText);
            return new CallableFunction(1, resolverCreator, SchemaComponent.COMPONENT_FUNCTION_TYPE);
        }

        private static Sequence artifactProperty(/*@Nullable*/ NamespaceResolver nsResolver,
                                                 /*@Nullable*/ String baseURI,
                                                 /*@Nullable*/ String conditionText,
                                                 XPathContext context, Sequence[] args) {
            // The property name is the string value of the first item of the single argument.
            String propertyName = args[0].head().getStringValue();
            // An unrecognised property name yields an empty sequence rather than an error.
            switch (propertyName) {
                case "namespace bindings":
                    java.util.ArrayList records = new java.util.ArrayList();
                    // One record of arity 1 is made per prefix, in the resolver's iteration order.
                    // Each record answers "prefix" and "namespace".
                    java.util.Iterator iter = nsResolver.iteratePrefixes();
                    while (iter.hasNext()) {
                        String prefix = (String)iter.next();
                        Callable resolverCreator = new ArgResolver1(prefix, nsResolver);
                        records.add(new CallableFunction(1, resolverCreator, SchemaComponent.COMPONENT_FUNCTION_TYPE));
                    }
                    return SequenceExtent.makeSequenceExtent(records);
                case "default namespace":
                    // Passing true applies the default namespace to the empty prefix; contrast the
                    // false passed in prefixProperty.
                    return new AnyURIValue(nsResolver.getURIForPrefix("", true));
                case "base URI":
                    return new AnyURIValue(baseURI);
                case "expression":
                    return new StringValue(conditionText);
                default:
                    return EmptySequence.getInstance();
            }
        }

        private sealed class ArgResolver : Callable
        {
            private readonly NamespaceResolver nsResolver;
            private readonly string baseURI;
            private readonly string conditionText;

            internal ArgResolver(NamespaceResolver nsResolver, string baseURI, string conditionText)
            {
                this.nsResolver = nsResolver;
                this.baseURI = baseURI;
                this.conditionText = conditionText;
            }

            public Sequence call(XPathContext context, Sequence[] args) {
                return SchemaStructure.artifactProperty(nsResolver, baseURI, conditionText, context, args);
            }
        }


        private static Sequence prefixProperty(String prefix, NamespaceResolver scope, XPathContext context, Sequence[] args) {
            String propertyName = args[0].head().getStringValue();
            switch (propertyName) {
                case "prefix":
                    return new StringValue(prefix);
                case "namespace":
                    // With false, the empty prefix is resolved without applying the default
                    // namespace.
                    return new AnyURIValue(scope.getURIForPrefix(prefix, false));
                default:
                    return EmptySequence.getInstance();
            }
        }

        private sealed class ArgResolver1 : Callable
        {
            private readonly string prefix;
            private readonly NamespaceResolver scope;

            internal ArgResolver1(string prefix, NamespaceResolver scope)
            {
                this.prefix = prefix;
                this.scope = scope;
            }

            public Sequence call(XPathContext context, Sequence[] args) {
                return SchemaStructure.prefixProperty(prefix, scope, context, args);
            }
        }

        /// <summary>
        /// This does nothing here; subclasses that hold references to other components override it.
        /// </summary>
        public virtual void lookForCycles(/*@NotNull*/ java.util.Stack references, /*@NotNull*/ SchemaCompiler compiler) {
        }

        /**
        * Process cross-references.
        *
        * @param compiler the compiler used to compile the schema
        * @return true if the component has been fully linked to its references
        * @throws SchemaException if it fails
        */

        public virtual bool fixup(/*@NotNull*/ SchemaCompiler compiler) {
            // A component with no cross-references counts as fully linked. Subclasses that hold
            // references override this.
            return true;
        }

        public virtual void elaborate(/*@NotNull*/ SchemaCompiler compiler) {
            // override if necessary
        }

        /**
        * Determine whether two schema components (within the same schema) have the
        * same location
        */

        public virtual bool hasSameLocation(SchemaStructure other) {
            // Components in different resources never share a location, whatever their line
            // numbers.
            if (!UserDefinedType.isSameURI(getSystemId(), other.getSystemId())) {
                return false;
            }
            // When both line numbers are known, line and column are compared. Because
            // getColumnNumber here always returns -1, this is effectively a line comparison unless
            // overridden. Otherwise both generated IDs must be present and equal; a missing one
            // gives false.
            if (getLineNumber() >= 0 && other.getLineNumber() >= 0) {
                return getLineNumber() == other.getLineNumber() && getColumnNumber() == other.getColumnNumber();
            } else {
                return generatedId != null && other.generatedId != null && generatedId.Equals(other.generatedId);
            }
        }
    }
}
