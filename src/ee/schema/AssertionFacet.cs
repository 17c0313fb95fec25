using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.ee.schema
{
    /**
     * Definition of the assertion as facet, used by type definitions defined in XSD 1.1
     */
    public class AssertionFacet : Facet
    {

        internal Assertion assertion;

        /**
         * Create the assertion facet
         * @param assertion the assertion itself
         */

        public AssertionFacet(Assertion assertion) {
            this.assertion = assertion;
        }

        public override string getName() {
            return "assertion";
        }

        /**
         * Get the standardized constraint name associated with this facet in the schema test suite
         * @return the standard constraint id
         */
        public override string getConstraintName() {
            return "cvc-assertions-valid";
        }

        /**
         * Get the value of the assertion facet that was present in the source schema.
         * @return the expression for the Assertion.
         */

        public override string getValue() {
            // Returns the test as written in the schema, not the compiled form.
            return assertion.getConditionText();
        }

        /**
         * Check the legality of a facet applying to a type, against the facets of the base type
         * @param type        the type whose facets are being checked
         * @param base        the base type from which this type is derived
         * @throws XPathException if the facet is not valid in the context of the base type
         */

        public override void checkFacetRestriction(UserSimpleType type, SimpleType @base, SchemaCompiler compiler) {
            // for now, it's too much effort to check whether one boolean expression is a restriction of another
        }

        /**
         * Test whether a value conforms to this constraint
         *
         * @param value the value to be tested
         * @return true if the value conforms, false if it doesn't conform
         */
        public override bool testAtomicValue(AtomicValue value) {
            // An assertion cannot be evaluated without validation rules, so this form always
            // throws; callers must use the overload that takes ConversionRules.
            throw new java.lang.UnsupportedOperationException("Validation context required");
        }

        /**
         * Test whether an atomic value satisfies the constraint
         * @param value the value to be tested
         * @param validationContext the current validation context
         * @return  true if the value conforms to the constraint
         * @throws ValidationException if a validation error occurs
         */

        public virtual bool testAtomicValue(AtomicValue value, ConversionRules validationContext) {
            // Delegates to testSimple. A ValidationContext passed as the rules gives the test
            // access to the validation parameters; any other ConversionRules evaluates without
            // them.
            return assertion.testSimple(value, validationContext);
        }

        /**
         * Test whether a typed value conforms to this constraint
         * @param value the value to be tested
         * @return true if the value conforms, false if it doesn't conform
         */

        public override bool testListValue(AtomicSequence value) {
            // Same rule as the atomic case: the list form without rules always throws.
            throw new java.lang.UnsupportedOperationException("Validation context required");
        }

        /**
         * Test whether a typed value conforms to this constraint
         *
         * @param value the value to be tested
         * @return true if the value conforms, false if it doesn't conform
         */
        public virtual bool testListValue(AtomicSequence value, ConversionRules rules) {
            // The whole list is bound to $value at once, so the test sees the full sequence rather
            // than each item in turn.
            return assertion.testSimple(value, rules);
        }

        /**
         * Serialize the facet, for diagnostics
         *
         * @param serializer serializer to be used for the output
         * @throws XPathException if a serialization error occurs
         */

        public override void serializeFacet(SchemaModelSerializer serializer) {
            serializer.startElement("assert");
            // fixed is written only when set; its absence means not fixed.
            if (isFixed()) {
                serializer.emitAttribute("fixed", "true");
            }
            // The assertion element is nested inside assert, giving assert/assertion in the
            // output.
            assertion.serialize(serializer);
            serializer.endElement();
        }

        /**
         * Get the facet as a function item that returns a facet property selected by name.
         * Recognized property names are "class", "implementation" and "value".
         *
         * @return the function item
         */
        public override Function getFacetAsFunctionItem() {
            Callable callable = new FacetPropertyAccessor(this);
            // Arity 1: the single argument is the property name; unrecognized names yield the
            // empty sequence.
            return new CallableFunction(1, callable, SchemaComponent.COMPONENT_FUNCTION_TYPE);
        }

        private Sequence getFacetProperty(XPathContext context, Sequence[] arguments) {
            string property = arguments[0].head().getStringValue();
            switch (property) {
                case "class":
                    return new StringValue(java.lang.CharSequence.Cast(getName()));
                case "implementation":
                    return new ObjectValue(this);
                case "value":
                    // "value" returns the assertion's own property function rather than a string,
                    // so a caller asks that second function for "test" to reach the expression
                    // text.
                    return assertion.getComponentAsFunction();
                default:
                    return EmptySequence.getInstance();
            }
        }

        private sealed class FacetPropertyAccessor : Callable {
            private readonly AssertionFacet facet;

            internal FacetPropertyAccessor(AssertionFacet facet) {
                this.facet = facet;
            }

            public Sequence call(XPathContext context, Sequence[] arguments) {
                return facet.getFacetProperty(context, arguments);
            }
        }
    }
}
