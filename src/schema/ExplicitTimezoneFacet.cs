using System;
using FunctionItem = net.sf.saxon.om.FunctionItem;
using StructuredQName = net.sf.saxon.om.StructuredQName;
using SchemaComponent = net.sf.saxon.type.SchemaComponent;
using SchemaException = net.sf.saxon.type.SchemaException;
using BuiltInAtomicType = net.sf.saxon.type.BuiltInAtomicType;
using SimpleType = net.sf.saxon.type.SimpleType;
using ValidationException = net.sf.saxon.type.ValidationException;
using AtomicValue = net.sf.saxon.value.AtomicValue;
using BooleanValue = net.sf.saxon.value.BooleanValue;
using CalendarValue = net.sf.saxon.value.CalendarValue;
using SequenceType = net.sf.saxon.value.SequenceType;
namespace com.weldelia.schema
{
	
	/// <summary>
	/// Controls whether date and time values must have, may have or must not have a time zone.
	/// </summary>
	[Serializable]
	public class ExplicitTimezoneFacet:Facet
	{
		
		public const int OPTIONAL = 0;
		public const int REQUIRED = 1;
		public const int PROHIBITED = 2;
		
		/// <summary>
		/// Holds one of the three constants. It starts at 0, which is OPTIONAL, until setValue
		/// runs.
		/// </summary>
		internal int facetValue;
		
		public ExplicitTimezoneFacet()
		{
		}
		
		/// <summary> Create the Facet object corresponding to the facet element appearing within a simpleType definition
		/// in the schema document
		/// </summary>
		/// <param name="value">the character content of the facet element, which gives the value required of the facet
		/// </param>
		/// <throws>  XPathException if the value of the facet is incorrect </throws>
		
		public virtual void  setValue(System.String value_Renamed)
		{
			// The match is exact and case-sensitive, so "Required" is rejected.
			if ("required".Equals(value_Renamed))
			{
				facetValue = REQUIRED;
			}
			else if ("optional".Equals(value_Renamed))
			{
				facetValue = OPTIONAL;
			}
			else if ("prohibited".Equals(value_Renamed))
			{
				facetValue = PROHIBITED;
			}
			else
			{
				throw new SchemaException("Value of explicitTimezone facet must be required, optional, or prohibited");
			}
		}
		
		public override System.String getName()
		{
			return "explicitTimezone";
		}
		
		public override System.String getValue()
		{
			switch (facetValue)
			{
				
				case REQUIRED: 
					return "required";
				
				case OPTIONAL: 
					return "optional";
				
				case PROHIBITED: 
				
				// Any unrecognised stored value is reported as "prohibited".
				default: 
					return "prohibited";
				
			}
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
			// Only a user-defined atomic base has an explicitTimezone facet to compare with.
			if (base_Renamed is UserAtomicType)
			{
				UserAtomicType bUser = (UserAtomicType) base_Renamed;
				ExplicitTimezoneFacet bFacet = (ExplicitTimezoneFacet) bUser.getFacet(typeof(ExplicitTimezoneFacet));
				if (bFacet != null)
				{
					// The fixed check comes first, so a changed fixed value reports the fixed
					// error rather than the required or prohibited one.
					if (bFacet.isFixed() && facetValue != bFacet.facetValue)
					{
						throw new SchemaException("The explicitTimezone facet is fixed in the base type and cannot be varied");
					}
					else if (bFacet.facetValue == PROHIBITED && facetValue != PROHIBITED)
					{
						throw new SchemaException("The explicitTimezone is prohibited in the base type so it must be prohibited in the derived type");
					}
					else if (bFacet.facetValue == REQUIRED && facetValue != REQUIRED)
					{
						throw new SchemaException("The explicitTimezone is required in the base type so it must be required in the derived type");
					}
				}
			}
			// 565 is the fingerprint of xs:dateTimeStamp
			else if (((net.sf.saxon.type.SchemaType) base_Renamed).getFingerprint() == 565)
			{
				// This built-in base needs a time zone, so a derived facet may only be required.
				if (facetValue != REQUIRED)
				{
					throw new SchemaException("The explicitTimezone is required in the base type so it must be required in the derived type");
				}
			}
		}
		
		/// <summary> Test whether the facet is satisfied for a particular value.</summary>
		/// <param name="value">the value to be tested against the facet
		/// </param>
		/// <returns> true if the value satisfies the facet
		/// </returns>
		
		public override bool testAtomicValue(AtomicValue value)
		{
			// The optional setting accepts every value, including values that are not calendar
			// values.
			if (facetValue != OPTIONAL)
			{
				if (value is CalendarValue)
				{
					// The flag is 1 when the value has a time zone. Required needs 1 and
					// prohibited needs 0.
					int timezoneFlag = (((CalendarValue) value).hasTimezone()?1:0);
					return facetValue == REQUIRED?timezoneFlag != 0:timezoneFlag == 0;
				}
				// When a time zone is required or prohibited, a value that is not a calendar value
				// fails.
				return false;
			}
			return true;
		}
		
		public override FunctionItem getFacetAsFunctionItem()
		{
			ExplicitTimezoneFacetCallable callable = new ExplicitTimezoneFacetCallable(this);
			return new com.weldelia.functions.hof.CallableFunctionItem((StructuredQName) null, 1, callable, SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}
	}
}
