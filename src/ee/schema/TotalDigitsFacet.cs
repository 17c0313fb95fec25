/*
 * Parses and checks the xs:totalDigits facet: setValue turns the text into a positive integer, and
 * checkFacetRestriction, after the inherited checks, compares it with any totalDigits facet on a
 * user-defined base type.
 */
using net.sf.saxon.type;

namespace com.weldelia.ee.schema
{
    public class TotalDigitsFacet : DigitsFacet
    {
        public TotalDigitsFacet() : base() { }

        public override string getName()
        {
            return "totalDigits";
        }

        /// <exception cref="SchemaException"></exception>
        public override void setValue(string value)
        {
            int v;
            try
            {
                // A non-integer string such as "2.5" is reported as a SchemaException naming the
                // facet.
                v = java.lang.Integer.parseInt(value);
            }
            catch (java.lang.NumberFormatException)
            {
                throw new SchemaException("Value of " + getName() + " facet must be an integer");
            }
            // Zero and negative values are rejected, so any stored value is at least 1.
            if (v <= 0)
            {
                throw new SchemaException("Value of totalDigits must be greater than zero");
            }
            setNumericValue(v);
        }

        /// <exception cref="net.sf.saxon.type.SchemaException"></exception>
        /// <exception cref="net.sf.saxon.type.ValidationException"></exception>
        public override void checkFacetRestriction(UserSimpleType type, SimpleType @base, SchemaCompiler compiler)
        {
            base.checkFacetRestriction(type, @base, compiler);
            // Only user-defined base types are searched for a totalDigits facet; any other base
            // type skips these checks.
            if (@base is UserSimpleType)
            {
                UserSimpleType st = (UserSimpleType)@base;
                DigitsFacet tdom = (DigitsFacet)st.getFacet(ikvm.@internal.ClassLiteral<TotalDigitsFacet>.Value);
                if (tdom != null)
                {
                    // A derived type may narrow but not widen: base 10 with derived 12 fails; base
                    // 10 with derived 8 passes unless the base facet is fixed.
                    if (getNumericValue() > tdom.getNumericValue())
                    {
                        throw new SchemaException("The totalDigits facet must not exceed the value on the base type");
                    }
                    if (tdom.isFixed() && getNumericValue() != tdom.getNumericValue())
                    {
                        throw new SchemaException("The totalDigits facet is fixed in the base type and cannot be varied");
                    }
                }
            }
        }
    }
}
