using System;
using SchemaException = net.sf.saxon.type.SchemaException;
using ValidationException = net.sf.saxon.type.ValidationException;
using AtomicValue = net.sf.saxon.value.AtomicValue;
namespace com.weldelia.schema
{
	
	[Serializable]
	public class TotalDigitsFacet:DigitsFacet
	{
		
		public TotalDigitsFacet()
		{
		}
		
		public override System.String getName()
		{
			return "totalDigits";
		}
		
		/// <summary> Create the Facet object corresponding to the facet element appearing within a simpleType definition
		/// in the schema document
		/// </summary>
		/// <param name="value">the character content of the facet element, which gives the value required of the facet
		/// </param>
		/// <throws>  XPathException if the value of the facet is incorrect </throws>
		
		public override void  setValue(System.String value_Renamed)
		{
			int n;
			try
			{
				// parseInt throws on anything that is not a plain integer, including surrounding
				// whitespace.
				n = java.lang.Integer.parseInt(value_Renamed);
			}
			catch (java.lang.NumberFormatException err)
			{
				throw new SchemaException("Value of " + getName() + " facet must be an integer");
			}
			// Zero is rejected here, although fractionDigits accepts it.
			if (n <= 0)
			{
				throw new SchemaException("Value of totalDigits must be greater than zero");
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
			// The shared check runs first, so the base is known to be atomic with an integer or
			// decimal primitive.
			base.checkFacetRestriction(type, base_Renamed, compiler);
			if (base_Renamed is UserSimpleType)
			{
				UserSimpleType bUser = (UserSimpleType) base_Renamed;
				// Only a user-defined base can carry a totalDigits facet to compare with.
				DigitsFacet bFacet = (DigitsFacet) bUser.getFacet(typeof(TotalDigitsFacet));
				if (bFacet != null)
				{
					// A derived type may narrow the count but never widen it. Base 10 with derived
					// 12 is rejected.
					if (getNumericValue() > bFacet.getNumericValue())
					{
						throw new SchemaException("The totalDigits facet must not exceed the value on the base type");
					}
					else if (bFacet.isFixed() && getNumericValue() != bFacet.getNumericValue())
					{
						throw new SchemaException("The totalDigits facet is fixed in the base type and cannot be varied");
					}
				}
			}
		}
	}
}
