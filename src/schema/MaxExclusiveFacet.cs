using System;
using FunctionItem = net.sf.saxon.om.FunctionItem;
using SchemaException = net.sf.saxon.type.SchemaException;
using ValidationException = net.sf.saxon.type.ValidationException;
using AtomicValue = net.sf.saxon.value.AtomicValue;
namespace com.weldelia.schema
{
	
	/// <summary>
	/// Upper bound that a value must stay strictly below. The shared range logic lives in
	/// ValueRangeFacet.
	/// </summary>
	[Serializable]
	public class MaxExclusiveFacet:ValueRangeFacet
	{
		
		public MaxExclusiveFacet()
		{
		}
		
		public override System.String getName()
		{
			return "maxExclusive";
		}
		
		/// <summary>
		/// Only a result below zero passes, so a value that compares equal to the bound is
		/// rejected. That is what makes this bound exclusive.
		/// </summary>
		protected internal override bool testComparisonOK(int comparisonResult)
		{
			return comparisonResult < 0;
		}
		
		/// <summary> Check whether this (pre-compiled) facet is compatible with a given primitive base type</summary>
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
			
			// check that we don't have both maxInclusive and maxExclusive
			
			if (isNewlyIntroduced(base_Renamed))
			{
				// Only a clash where both facets are new on this type is an error. A maxInclusive
				// inherited from the base may sit alongside a newly added maxExclusive.
				Facet otherFacet = type.getFacet(typeof(MaxInclusiveFacet));
				if (otherFacet != null && ((MaxInclusiveFacet) otherFacet).isNewlyIntroduced(base_Renamed))
				{
					throw new SchemaException("Cannot specify both maxExclusive and maxInclusive facets on the same type");
				}
			}
			
			ValueRangeFacet other = (ValueRangeFacet) type.getFacet(typeof(MinExclusiveFacet));
			if (other != null)
			{
				// The min facet's value is converted to the base type first, so that both schema
				// comparables are of one type before compareTo.
				other.convertToTargetType(base_Renamed, type.getConfiguration());
				// Equal counts as a clash. minExclusive 5 with maxExclusive 5 leaves no value that
				// passes both.
				if (requiredValue.getSchemaComparable().compareTo(other.requiredValue.getSchemaComparable()) <= 0)
				{
					throw new SchemaException("maxExclusive facet is less than or equal to minExclusive");
				}
			}
			
			other = (ValueRangeFacet) type.getFacet(typeof(MinInclusiveFacet));
			if (other != null)
			{
				other.convertToTargetType(base_Renamed, type.getConfiguration());
				// minInclusive 5 with maxExclusive 5 also admits nothing, because 5 itself is
				// excluded.
				if (requiredValue.getSchemaComparable().compareTo(other.requiredValue.getSchemaComparable()) <= 0)
				{
					throw new SchemaException("maxExclusive facet is less than or equal to minInclusive");
				}
			}
			
			if (base_Renamed is UserSimpleType)
			{
				other = (ValueRangeFacet) ((UserSimpleType) base_Renamed).getFacet(typeof(MinInclusiveFacet));
				if (other != null)
				{
					if (requiredValue.getSchemaComparable().compareTo(other.requiredValue.getSchemaComparable()) <= 0)
					{
						throw new SchemaException("The value of the maxExclusive facet is less than or equal to the minInclusive facet of the base type");
					}
				}
			}
			else
			{
				// test against the limits explicitly defined in the schema for built-in types defined in the schema
				net.sf.saxon.type.BuiltInAtomicType b = (net.sf.saxon.type.BuiltInAtomicType) base_Renamed;
				// Stays true for non-integer bound values, so those skip the built-in range check.
				bool valueOK = true;
				if (requiredValue is net.sf.saxon.value.Int64Value)
				{
					// The largest value allowed is one below the bound. For example, maxExclusive
					// 0 gives -1, which checkRange can reject for a base type that has no negative
					// values.
					long val = ((net.sf.saxon.value.Int64Value) requiredValue).longValue() - 1;
					// Check the value against limits defined in the XSD schema for these types.
					valueOK = ((net.sf.saxon.value.IntegerValue.checkRange(val, b)) ? true : false);
				}
				else if (requiredValue is net.sf.saxon.value.BigIntegerValue)
				{
					java.math.BigInteger val = ((net.sf.saxon.value.BigIntegerValue) requiredValue).asBigInteger().subtract(java.math.BigInteger.ONE);
					valueOK = ((net.sf.saxon.value.IntegerValue.checkBigRange(val, b)) ? true : false);
				}
				if (!valueOK)
				{
					throw new SchemaException("The value of the maxExclusive facet is less than or equal to the minInclusive of the built-in base type");
				}
			}
		}
	}
}
