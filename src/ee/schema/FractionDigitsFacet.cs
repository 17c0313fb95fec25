/*
 * Parses the fractionDigits facet value into a non-negative integer. When the restriction is
 * checked against its base type, the value must be zero on an integer primitive, must not exceed a
 * totalDigits facet on the same type, and must not exceed the base type's own fractionDigits. If
 * the base facet is fixed, the value must equal it exactly. These checks read the number stored by
 * setValue.
 */
namespace com.weldelia.ee.schema
{
	using MethodImplAttribute = System.Runtime.CompilerServices.MethodImplAttribute;
	using MethodImplOptions = System.Runtime.CompilerServices.MethodImplOptions;
	using ThrowsAttribute = IKVM.Attributes.ThrowsAttribute;
	using Integer = java.lang.Integer;
	using NumberFormatException = java.lang.NumberFormatException;
	using StandardNames = net.sf.saxon.om.StandardNames;
	using SchemaException = net.sf.saxon.type.SchemaException;
	using AtomicType = net.sf.saxon.type.AtomicType;
	using SimpleType = net.sf.saxon.type.SimpleType;

	public class FractionDigitsFacet : DigitsFacet
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public FractionDigitsFacet() : base()
		{
		}

		public override string getName()
		{
			return "fractionDigits";
		}

		[MethodImpl(MethodImplOptions.NoInlining), ThrowsAttribute(new string[] {"net.sf.saxon.type.SchemaException"})]
		public override void setValue(string value)
		{
			int i;
			try
			{
				// Input such as "2.0", an empty string or a value outside int range raises
				// NumberFormatException, which is reported as a SchemaException.
				i = Integer.parseInt(value);
			}
			catch (NumberFormatException)
			{
				throw new SchemaException("Value of fractionDigits must be an integer");
			}
			// Zero is accepted; "-1" parses but is rejected here.
			if (i < 0)
			{
				throw new SchemaException("Value of fractionDigits must not be negative");
			}
			setNumericValue(i);
		}

		[MethodImpl(MethodImplOptions.NoInlining), ThrowsAttribute(new string[] {"net.sf.saxon.type.SchemaException", "net.sf.saxon.type.ValidationException"})]
		public override void checkFacetRestriction(UserSimpleType type, SimpleType @base, SchemaCompiler compiler)
		{
			base.checkFacetRestriction(type, @base, compiler);
			int primitiveType = ((AtomicType)@base).getPrimitiveType();
			if (primitiveType == StandardNames.XS_INTEGER && getNumericValue() != 0)
			{
				throw new SchemaException("The fractionDigits facet on an integer type must be zero");
			}
			TotalDigitsFacet totalDigits = (TotalDigitsFacet) type.getFacet(ikvm.@internal.ClassLiteral<TotalDigitsFacet>.Value);
			// For example, totalDigits 5 with fractionDigits 6 fails, while equal values pass.
			if (totalDigits != null && totalDigits.getNumericValue() < getNumericValue())
			{
				throw new SchemaException("The fractionDigits facet exceeds the totalDigits");
			}
			// Only a user-defined base can hold a fractionDigits facet to compare against;
			// built-in bases skip these checks.
			if (@base is UserSimpleType)
			{
				UserSimpleType ust = (UserSimpleType)@base;
				DigitsFacet baseFacet = (DigitsFacet) ust.getFacet(ikvm.@internal.ClassLiteral<FractionDigitsFacet>.Value);
				if (baseFacet != null)
				{
					// A restriction may only narrow: a base value of 4 allows 0 to 4.
					if (getNumericValue() > baseFacet.getNumericValue())
					{
						throw new SchemaException("The fractionDigits facet must not exceed the value on the base type");
					}
					// A fixed base facet demands equality, so even a smaller value such as 3 under
					// a fixed 4 fails.
					if (baseFacet.isFixed() && getNumericValue() != baseFacet.getNumericValue())
					{
						throw new SchemaException("The fractionDigits facet is fixed in the base type and cannot be varied");
					}
				}
			}
		}
	}

}
