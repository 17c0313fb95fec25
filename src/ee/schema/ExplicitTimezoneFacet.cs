/*
 * Models the explicitTimezone facet, which states whether date and time values must, may or must
 * not carry a timezone. setValue turns the lexical keyword into one of three integer codes and
 * getValue turns it back; testAtomicValue and checkFacetRestriction compare against that code.
 * checkFacetRestriction makes a derived type keep a fixed, required or prohibited setting from its
 * base. As in the other facets, getFacetAsFunctionItem exposes the properties through a
 * one-argument callable.
 */
using System;
using System.Runtime.CompilerServices;
using com.weldelia.config;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using ikvm.lang;

namespace com.weldelia.ee.schema
{
    ///
    /// Represents an xs:explicitTimezone facet of a simple type.
    /// 
    public class ExplicitTimezoneFacet : Facet
    {
        /// <summary>
        /// Codes stored in facetValue; OPTIONAL is 0, which is also the field's default before
        /// setValue is called.
        /// </summary>
        public const int OPTIONAL = 0;
        public const int REQUIRED = 1;
        public const int PROHIBITED = 2;
        /// <summary>
        /// Holds one of the three codes; getValue and the tests compare it directly with 0, 1 and
        /// 2.
        /// </summary>
        internal int facetValue;

        [LineNumberTable(new byte[] { 159, 170, 104 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ExplicitTimezoneFacet()
        {
        }

        /// <summary>
        /// Maps the lexical keyword to its code; matching is case-sensitive, so "Required" is
        /// rejected.
        /// </summary>
        [LineNumberTable(new byte[] { 159, 190, 159, 84, 103, 130, 103, 130, 103, 130, 144 })]
        [Throws(new String[] { "net.sf.saxon.type.SchemaException" })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void setValue(string value)
        {
            switch (value)
            {
                case "required":
                    this.facetValue = 1;
                    break;
                case "optional":
                    this.facetValue = 0;
                    break;
                case "prohibited":
                    this.facetValue = 2;
                    break;
                default:
                    throw new SchemaException("Value of explicitTimezone facet must be required, optional, or prohibited");
            }
        }

        public override String getName()
        {
            return "explicitTimezone";
        }

        /// <summary>
        /// Any code other than 0 or 1 is reported as "prohibited".
        /// </summary>
        public override String getValue()
        {
            switch (this.facetValue)
            {
                case 0:
                    return "optional";
                case 1:
                    return "required";
                default:
                    return "prohibited";
            }
        }

        /// <summary>
        /// Answers a property query: the first item of the first argument names the property;
        /// unknown names give an empty sequence.
        /// </summary>
        [LineNumberTable(new byte[] { 73, 110, 159, 119, 159, 4, 137, 159, 4, 142 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new String[] { "net.sf.saxon.trans.XPathException" })]
        [Modifiers(Modifiers.Private | Modifiers.Synthetic)]
        private Sequence getFacetProperty(XPathContext xPathContext, Sequence[] @params)
        {
            string property = @params[0].head().getStringValue();
            switch (property)
            {
                case "class":
                    return new StringValue(java.lang.CharSequence.Cast(this.getName()));
                case "implementation":
                    return new ObjectValue(this);
                case "value":
                    return new StringValue(java.lang.CharSequence.Cast(this.getValue()));
                // Reports the inherited fixed flag as a boolean item.
                case "fixed":
                    return BooleanValue.get(this.isFixed());
                default:
                    return EmptySequence.getInstance();
            }
        }

        /// <summary>
        /// Validates this facet against the base type's explicitTimezone facet when a derived type
        /// is compiled.
        /// </summary>
        [LineNumberTable(new byte[] { 24, 107, 135, 113, 102, 118, 176, 114, 176, 114, 208, 111, 105, 208 })]
        [Throws(new String[] { "net.sf.saxon.type.SchemaException" })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void checkFacetRestriction(UserSimpleType type, SimpleType @base, SchemaCompiler compiler)
        {
            // For a user-defined atomic base, the base's own facet decides; if it has none, every
            // setting is accepted.
            if (@base is UserAtomicType)
            {
                UserAtomicType userAtomicType = (UserAtomicType)@base;
                ExplicitTimezoneFacet timezoneFacet = (ExplicitTimezoneFacet)userAtomicType.getFacet(ikvm.@internal.ClassLiteral<ExplicitTimezoneFacet>.Value);
                if (timezoneFacet != null)
                {
                    // A fixed base facet allows only the same code; for example, a fixed
                    // "optional" base rejects a derived "required".
                    if (timezoneFacet.isFixed() && this.facetValue != timezoneFacet.facetValue)
                        throw new SchemaException("The explicitTimezone facet is fixed in the base type and cannot be varied");
                    // Prohibited and required cannot be loosened; an optional base allows any of
                    // the three.
                    if (timezoneFacet.facetValue == 2 && this.facetValue != 2)
                        throw new SchemaException("The explicitTimezone is prohibited in the base type so it must be prohibited in the derived type");
                    if (timezoneFacet.facetValue == 1 && this.facetValue != 1)
                        throw new SchemaException("The explicitTimezone is required in the base type so it must be required in the derived type");
                }
            }
            else if (@base.getFingerprint() == StandardNames.XS_DATE_TIME_STAMP && this.facetValue != 1)
                throw new SchemaException("The explicitTimezone is required in the base type so it must be required in the derived type");
        }

        /// <summary>
        /// Optional accepts every value; otherwise the value must be a calendar value whose
        /// hasTimezone() equals (facetValue == 1).
        /// </summary>
        [LineNumberTable(new byte[] { 59, 104, 104, 151, 162 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool testAtomicValue(AtomicValue value)
        {
            // Example: under required (1), a value without a timezone compares true against false,
            // the two differ, and it fails; under prohibited (2), a value with a timezone compares
            // false against true and fails. A value that is not a calendar value fails under both.
            if (this.facetValue != 0 && (!(value is CalendarValue) || this.facetValue == 1 != ((CalendarValue)value).hasTimezone()))
                return false;
            return true;
        }

        /// <summary>
        /// Exposes the facet as a one-argument function item whose calls go to getFacetProperty.
        /// </summary>
        [LineNumberTable(new byte[] { 72, 236, 79 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Function getFacetAsFunctionItem()
        {
            Callable c = new FacetPropertyCallable(this);
            return new CallableFunction(1, c, SchemaComponent.COMPONENT_FUNCTION_TYPE);
        }

        /// <summary>
        /// Forwards calls to the private property lookup of the facet it was built for.
        /// </summary>
        [SpecialName]
        private sealed class FacetPropertyCallable : Callable
        {
            private readonly ExplicitTimezoneFacet facet;

            internal FacetPropertyCallable(ExplicitTimezoneFacet facet)
            {
                this.facet = facet;
            }

            public Sequence call(XPathContext xpathContext, Sequence[] arguments)
            {
                return this.facet.getFacetProperty(xpathContext, arguments);
            }
        }
    }
}
