using System;
using SchemaException = net.sf.saxon.type.SchemaException;
using Type = net.sf.saxon.type.Type;
using ValidationException = net.sf.saxon.type.ValidationException;
using AtomicValue = net.sf.saxon.value.AtomicValue;
namespace com.weldelia.schema
{
	
	[Serializable]
	public class FractionDigitsFacet:DigitsFacet
	{
		
		public FractionDigitsFacet()
		{
		}
		
		public override System.String getName()
		{
			return "fractionDigits";
		}
		
		/// <summary> Create the Facet object corresponding to the facet element appearing within a simpleType definition
		/// in the schema document
		/// </summary>
		/// <param name="value">the character content of the facet element, which gives the value required of the facet
		/// </param>
		/// <throws>  SchemaException if the value of the facet is incorrect </throws>
		
		public override void  setValue(System.String value_Renamed)
		{
			int n;
			try
			{
				n = java.lang.Integer.parseInt(value_Renamed);
			}
			catch (java.lang.NumberFormatException err)
			{
				throw new SchemaException("Value of fractionDigits must be an integer");
			}
			// Zero is allowed, and it is the only value an integer-based type can take.
			if (n < 0)
			{
				throw new SchemaException("Value of fractionDigits must not be negative");
			}
			
			setNumericValue(n);
		}
		
		/// <summary> Check that this facet is compatible with the facets of the base type.</summary>
		/// <param name="type">the user-defined type being validated
		/// </param>
		/// <param name="base">the base type, which must be atomic
		/// </param>
		/// <param name="">compiler if not null, causes a warning message to be output if two
		/// facets are inconsistent (for example if maxInclusive is less than minInclusive)
		/// </param>
		
		public override void  checkFacetRestriction(UserSimpleType type, net.sf.saxon.type.SimpleType base_Renamed, SchemaCompiler compiler)
		{
			base.checkFacetRestriction(type, base_Renamed, compiler);
			// The cast is valid because the shared check has already rejected non-atomic bases.
			if (((net.sf.saxon.type.AtomicType) base_Renamed).getPrimitiveType() == net.sf.saxon.om.StandardNames.XS_INTEGER && getNumericValue() != 0)
			{
				throw new SchemaException("The fractionDigits facet on an integer type must be zero");
			}
			// Compared with totalDigits on the same type. fractionDigits 4 with totalDigits 3 is
			// rejected, while equal values pass.
			TotalDigitsFacet totalDigits = (TotalDigitsFacet) type.getFacet(typeof(TotalDigitsFacet));
			if (totalDigits != null && totalDigits.getNumericValue() < getNumericValue())
			{
				throw new SchemaException("The fractionDigits facet exceeds the totalDigits");
			}
			
			if (base_Renamed is UserSimpleType)
			{
				UserSimpleType bUser = (UserSimpleType) base_Renamed;
				DigitsFacet bFacet = (DigitsFacet) bUser.getFacet(typeof(FractionDigitsFacet));
				if (bFacet != null)
				{
					// As with totalDigits, a derived type may lower the count against its base but
					// not raise it.
					if (getNumericValue() > bFacet.getNumericValue())
					{
						throw new SchemaException("The fractionDigits facet must not exceed the value on the base type");
					}
					else if (bFacet.isFixed() && getNumericValue() != bFacet.getNumericValue())
					{
						throw new SchemaException("The fractionDigits facet is fixed in the base type and cannot be varied");
					}
				}
			}
		}
	}
}
