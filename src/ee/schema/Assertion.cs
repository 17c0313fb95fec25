using com.weldelia.config;
using com.weldelia.ee.validate;
using java.util;
using javax.xml.transform;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.sxpath;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.ee.schema
{
    /**
     * Implements XSD 1.1 assertions on types. An assertion is an XPath expression
     * that tests the element that is being validated, and which succeeds if the XPath expression is true.
     * <blockquote><p>
     * Informal description (non-normative): Constraints defined on complex type definitions using XPath assertions.
     * Such assertions provide any number of tests on the actual instantiation of a complex type, with the type's own
     * value as a variable context.
     * </p></blockquote>
     */
    public class Assertion : SchemaStructure, SchemaComponent, SerializableSchemaComponent
    {

        private XPathExpression condition;
        private XPathVariable valueVariable;
        private Map declaredParams;
        private string conditionText;
        private string message;
        private XPathStaticContext staticContext;

        public Assertion() {
        }

        /**
         * Create an Assertion as a component of a type definition hierarchy
         * @param config the Saxon configuration
         * @param condition the XPath expression that defined the assertion
         * @param valueVariable an XPath variable to which the value of the type should be bound
         * @param params a map containing XPath variables (such as the ExtensionVariable $validation-context) that can
         *               be passed as parameters
         * @param text the original XPath expression as supplied by the user
         */

        public Assertion(EnterpriseConfiguration config,
                         XPathExpression condition,
                         XPathVariable valueVariable,
                         Map @params, string text) {
            setConfiguration(config);
            this.condition = condition;
            this.valueVariable = valueVariable;
            this.declaredParams = @params;
            this.conditionText = text;
        }

        /**
         * Static method to set the actual documents and collection to be used when evaluating a dynamic assertion
         * @param config the configuration
         * @param context the dynamic context in which the dynamic assertion is to be evaluated
         */

        public static void setDocumentsAndCollections(Configuration config, XPathDynamicContext context) {
            // Every document load resolved through the URI resolver is refused with FODC0002,
            // whatever the href, so the condition cannot read from the resolver configured on the
            // controller.
            context.setURIResolver(new DocumentRefusingResolver(config));
            // The default collection is set to the empty-collection URI so that collection() with
            // no argument resolves through EmptyCollectionFinder to an empty result; any other
            // collection URI is refused there.
            context.getXPathContextObject().getController().setDefaultCollection(
                    CollectionFn.EMPTY_COLLECTION_URI);
            context.setCollectionFinder(new EmptyCollectionFinder());
        }

        public virtual XPathExpression getCondition() {
            return condition;
        }

        public virtual XPathVariable getValueVariable() {
            return valueVariable;
        }

        public virtual void setMessage(string message) {
            this.message = message;
        }

        public virtual string getMessage() {
            return message;
        }

        public virtual void setStaticContext(XPathStaticContext staticContext) {
            this.staticContext = staticContext;
        }

        public virtual XPathStaticContext getStaticContext() {
            return staticContext;
        }

        public virtual string getConditionText() {
            return conditionText;
        }

        /**
         * Test whether an assertion succeeds for a simple type. This method is called when validating applying an
         * assertion to a type defined as a simple type. In XSD 1.1, assertions can be applied only to atomic types.
         * An example is the XSD 1.1 test suite is:
         *   <xs:simpleType name="decimal">
         *      <xs:restriction base="xs:decimal">
         *         <xs:assertion test="$value gt 0"/>
         *      </xs:restriction>
         *    </xs:simpleType>
         * @param value the simple value being tested
         * @param rules the validation rules. This must be an instance of ValidationContext - this argument is
         *              supplied by the schema validation methods which use this as an instance of   ConversionRules.
         * @return true if the value satisfies the assertion; false otherwise.
         */

        public virtual bool testSimple(AtomicSequence value, ConversionRules rules) {
            Controller controller;
            Configuration config;
            XPathDynamicContext dynamicContext;
            // Only a ValidationContext supplies a controller and validation parameters. Any other
            // ConversionRules takes the branch below, which reads the configuration from
            // staticContext, so setStaticContext must have been called first.
            if (rules is ValidationContext) {
                // This is the normal path, called during validation. The declared parameters such as
                // $validation-context are initialized in the dynamic context from the validation parameters.
                controller = ((ValidationContext)rules).getController();
                config = controller.getConfiguration();
                ValidationParams validationParams = ((ValidationContext) rules).getValidationParams();
                dynamicContext = condition.createDynamicContext(controller, null);
                try {
                    // Binds the declared parameters, such as $validation-context, from the current
                    // validation parameters. A failure here is a setup problem and is rethrown as
                    // IllegalStateException rather than counted as a failed assertion.
                    ValidationParams.setValidationParams(declaredParams, validationParams, dynamicContext);
                } catch (XPathException err) {
                    throw new java.lang.IllegalStateException(err.getMessage());
                }
            } else {
                // This path is taken only for testing assertions without validation context; there will be
                // no access to doc(), the current document, to the validation stack, or previous results.
                dynamicContext = condition.createDynamicContext();
                controller = dynamicContext.getXPathContextObject().getController();
                config = staticContext.getConfiguration();
            }
            // Applied on both branches after the dynamic context exists and before any evaluation,
            // so the condition can never load documents or non-empty collections.
            setDocumentsAndCollections(config, dynamicContext);
            try {
                // A null value is bound as the empty sequence, so $value is always bound when
                // declared. A test such as "$value gt 0" then yields an empty sequence, whose
                // effective boolean value is false.
                if (getValueVariable() != null) {
                    dynamicContext.setVariable(getValueVariable(), value == null ? (Sequence)EmptySequence.getInstance() : value);
                }
                // The result counts by its effective boolean value: for example, an empty sequence
                // or the single value 0 means failure.
                bool success = ExpressionTool.effectiveBooleanValue(condition.iterate(dynamicContext));
                return success;
            } catch (XPathException err) {
                dynamicContext.getErrorListener().warning(err);
                return false;
            }
        }

        /**
         * Apply an assertion to a complex type, returning the serialized values of all nodes that fail to satisfy the assertion
         * Returns an empty list if the assertion is satisfied.
         * @param contextItem the element being tested
         * @param value the typed value of the element
         * @param rules the validation rules
         * @return the serialized values if any components of the instance being validated are rejected by this assertion,
         * or an empty List if the instance passes the assertion.
         */

        public virtual List testComplex(NodeInfo contextItem, AtomicSequence value, ValidationContext rules) {
            Controller controller;
            Configuration config;
            ValidationParams validationParams;
            XPathDynamicContext dynamicContext;
            try {
                controller = rules.getController();
                config = controller.getConfiguration();
                validationParams = rules.getValidationParams();
                // The element under test becomes the context item, so relative paths in the
                // condition start from it.
                dynamicContext = condition.createDynamicContext(controller, contextItem);
                // Failures while binding parameters or $value surface as IllegalStateException,
                // not as offending nodes.
                ValidationParams.setValidationParams(declaredParams, validationParams, dynamicContext);

                if (getValueVariable() != null) {
                    dynamicContext.setVariable(getValueVariable(), value == null ? (Sequence)EmptySequence.getInstance() : value);
                }
            } catch (XPathException err) {
                throw new java.lang.IllegalStateException(err.getMessage());
            }
            setDocumentsAndCollections(config, dynamicContext);
            ArrayList offendingNodes = new ArrayList();
            try {
                // Each item the condition yields is collected as an offending node; an empty
                // result means the element passes.
                condition.iterate(dynamicContext)
                        .forEachOrFail(new OffendingNodeCollector(offendingNodes));
                return offendingNodes;
            } catch (XPathException err) {
                dynamicContext.getErrorListener().warning(err);
                offendingNodes.add(contextItem);
                return offendingNodes;
            }
        }

        /**
         * Give an integer that reflects the semantics of the assertion. For two assertions to have the same hashcode, they
         * must have the same test expression (same AST) but not necessarily the same declared variables (that just reflects
         * the scope they were declared in).
         */

        public override int hashCode() {
            // Must stay consistent with equals. Both use only the compiled expression, so
            // assertions with the same test but different declared parameters, message or static
            // context are equal and share a hash code.
            return condition.getInternalExpression().hashCode();
        }

        /**
         * Test whether this Assertion matches another Assertion.
        */

        public override bool equals(object other) {
            // Comparison is structural, by isEqual on the expression trees, not by identity of the
            // compiled objects.
            return other is Assertion &&
                    condition.getInternalExpression().isEqual(((Assertion)other).condition.getInternalExpression());
        }


        /**
         * Serialize the assertion as an assertion element (for diagnostic use)
         * @param serializer destination for the data
         */

        public virtual void serialize(SchemaModelSerializer serializer) {
            serializer.startElement("assertion");
            // Namespace declarations go out before the test attribute so the prefixes used in the
            // test text can be interpreted in the output.
            serializer.emitNamespaceContext(staticContext.getNamespaceResolver());
            serializer.emitAttribute("test", getConditionText());
            serializer.emitAttribute("defaultNamespace", staticContext.getDefaultElementNamespace());
            serializer.emitAttribute("xml:base", staticContext.getStaticBaseURI());
            serializer.endElement();
        }

        /**
         * Get the assertion as a function item that returns a component property selected by name.
         * Recognized property names are "class", "implementation" and "test".
         *
         * @return the function item
         */
        public virtual Function getComponentAsFunction() {
            Callable callable = new ComponentPropertyAccessor(this);
            // Arity 1: the single argument is the property name.
            return new CallableFunction(1, callable, SchemaComponent.COMPONENT_FUNCTION_TYPE);

        }

        private Sequence getComponentProperty(XPathContext context, Sequence[] arguments) {
            // Only the string value of the first item of the single argument is used; names other
            // than the three listed yield the empty sequence.
            string property = arguments[0].head().getStringValue();
            switch (property) {
                case "class":
                    return new StringValue(java.lang.CharSequence.Cast("Assertion"));
                case "implementation":
                    return new ObjectValue(this);
                case "test":
                    // The raw text is paired with the namespace resolver and base URI, since the
                    // text alone cannot be reinterpreted without them.
                    return makeXPathExpressionPropertyRecord(conditionText, staticContext.getNamespaceResolver(), staticContext.getStaticBaseURI());
                default:
                    return EmptySequence.getInstance();
            }
        }

        private sealed class DocumentRefusingResolver : StandardURIResolver {
            internal DocumentRefusingResolver(Configuration config) : base(config) {
            }

            public override Source resolve(string href, string @base) {
                throw new XPathException("Use of doc() function within an assertion is not allowed", "FODC0002");
            }
        }

        private sealed class EmptyCollectionFinder : CollectionFinder {
            public ResourceCollection findCollection(XPathContext context, string uri) {
                // Only the URI installed as the default by setDocumentsAndCollections is answered.
                if (uri.Equals(CollectionFn.EMPTY_COLLECTION_URI)) {
                    return CollectionFn.EMPTY_COLLECTION;
                } else {
                    throw new XPathException("No collections are available when processing assertions");
                }
            }
        }

        private sealed class OffendingNodeCollector : ItemConsumer {
            private readonly List offendingNodes;

            internal OffendingNodeCollector(List offendingNodes) {
                this.offendingNodes = offendingNodes;
            }

            public void accept(Item item) {
                offendingNodes.add((NodeInfo) item);
            }
        }

        private sealed class ComponentPropertyAccessor : Callable {
            private readonly Assertion assertion;

            internal ComponentPropertyAccessor(Assertion assertion) {
                this.assertion = assertion;
            }

            public Sequence call(XPathContext context, Sequence[] arguments) {
                return assertion.getComponentProperty(context, arguments);
            }
        }

    }
}
