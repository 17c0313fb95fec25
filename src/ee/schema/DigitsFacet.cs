/*
 * Enforces a digit-count limit on decimal values, and also reports it. checkFacetRestriction
 * limits where the facet may be declared. testAtomicValue counts digits in a value's string form
 * and compares the count with the stored limit. getFacetAsFunctionItem exposes the facet's
 * properties through a one-argument function item. The TotalDigitsFacet subtype check decides
 * whether integer and fraction digits are summed or only fraction digits are tested.
 */
using System;
namespace com.weldelia.ee.schema{
using XPathContext = net.sf.saxon.expr.XPathContext;
using AtomicValue = net.sf.saxon.value.AtomicValue;
using SchemaException = net.sf.saxon.type.SchemaException;

public abstract class DigitsFacet:Facet
{
    /// <summary>
    /// The digit limit. It is set through setNumericValue, read by testAtomicValue, and reported by
    /// getValue as plain decimal text.
    /// </summary>
    private int requiredValue;

    public abstract void  setValue(String str);

    public override System.String getValue()
    {
        return "" + requiredValue;
    }

    public virtual int getNumericValue()
    {
        return requiredValue;
    }

    public virtual void setNumericValue(int value)
    {
        this.requiredValue = value;
    }

    public override void  checkFacetRestriction(UserSimpleType type, net.sf.saxon.type.SimpleType @base, SchemaCompiler compiler)
    {
        // Non-atomic bases are rejected before the cast below, which would otherwise fail on them.
        if (!@base.isAtomicType())
        {
            throw new SchemaException("The " + getName() + " facet is not available on the non-atomic type " + type.getDescription());
        }
        
        net.sf.saxon.type.AtomicType b = (net.sf.saxon.type.AtomicType) @base;
        int primitiveType = b.getPrimitiveType();
        // Only the two primitive type codes tested here are accepted; any other atomic base type
        // throws.
        if (primitiveType != 533)
        {
            if (primitiveType != 515)
            {
                throw new SchemaException("The " + getName() + " facet is not allowed on a type derived from the type " + @base.getDescription());
            }
        }
    }
    
    public override bool testAtomicValue(AtomicValue value)
    {
        // A value that is not a DecimalValue fails the facet instead of raising an error.
        if (!(value is net.sf.saxon.value.DecimalValue))
        {
            return false;
        }

        String str = value.getStringValue();
        // The sign is removed so that it is not counted as a digit.
        if (str[0] == '-')
        {
            str = str.Substring(1);
        }

        int totalDigits;
        int fractionDigits;
        // For example, "-0.25" becomes "0.25" with the point at 1, so totalDigits is 1 and
        // fractionDigits is 2. The leading zero then drops totalDigits to 0. "120" gives 3 and 0.
        int decimalPointPosition = str.IndexOf('.');
        if (decimalPointPosition < 0)
        {
            totalDigits = str.Length;
            if (str[0] == '0')
            {
                totalDigits--;
            }
            // allow for leading zero
            fractionDigits = 0;
        }
        else
        {
            totalDigits = decimalPointPosition;
            fractionDigits = str.Length - totalDigits - 1;
            if (str[0] == '0')
            {
                totalDigits--;
            }
            // allow for leading zero
        }

        // The total-digits variant compares integer plus fraction digits with the limit; any other
        // subclass checks fraction digits only.
        if (this is TotalDigitsFacet)
        {
            return totalDigits + fractionDigits <= requiredValue;
        }
        else
        {
            return fractionDigits <= requiredValue;
        }
    }

    public override net.sf.saxon.om.Function getFacetAsFunctionItem()
    {
        // The callable keeps this facet, so later calls read its current limit and fixed flag.
        FacetPropertyCallable c = new FacetPropertyCallable(this);
        return new net.sf.saxon.functions.CallableFunction(1, c, net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
    }

    internal class FacetPropertyCallable : net.sf.saxon.expr.Callable
    {
        internal FacetPropertyCallable(DigitsFacet enclosingInstance)
        {
            InitBlock(enclosingInstance);
        }
        private void InitBlock(DigitsFacet enclosingInstance)
        {
            this.enclosingInstance = enclosingInstance;
        }
        private DigitsFacet enclosingInstance;


        public virtual net.sf.saxon.om.Sequence call(XPathContext context, net.sf.saxon.om.Sequence[] args)
        {
            // Only the first item of the first argument is read, as the property name.
            System.String which = args[0].head().getStringValue();

            if (String.Equals(which, "class"))
            {
                return new net.sf.saxon.value.StringValue(Enclosing_Instance.getName());
            }
            else if (String.Equals(which, "implementation"))
            {
                return new net.sf.saxon.value.ObjectValue(Enclosing_Instance);
            }
            else if (String.Equals(which, "value"))
            {
                net.sf.saxon.type.BuiltInAtomicType type;
                // The limit is typed as positiveInteger for the total-digits variant and as
                // nonNegativeInteger otherwise.
                if (Enclosing_Instance is TotalDigitsFacet)
                {
                    type = net.sf.saxon.type.BuiltInAtomicType.POSITIVE_INTEGER;
                }
                else
                {
                    type = net.sf.saxon.type.BuiltInAtomicType.NON_NEGATIVE_INTEGER;
                }
                return new net.sf.saxon.value.Int64Value(Enclosing_Instance.requiredValue, type, false);
            }
            else if (String.Equals(which, "fixed"))
            {
                return net.sf.saxon.value.BooleanValue.get(Enclosing_Instance.isFixed());
            }
            else
            {
                // Any unrecognised property name yields an empty sequence rather than an error.
                return net.sf.saxon.value.EmptySequence.getInstance();
            }
        }
        internal DigitsFacet Enclosing_Instance
        {
            get
            {
                return enclosingInstance;
            }
            
        }
    }
}
}
