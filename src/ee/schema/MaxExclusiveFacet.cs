/*
 * Defines the maxExclusive facet of a simple type, under which a value passes only when the
 * comparison result given to testComparisonOK is negative. During schema compilation,
 * checkFacetRestriction first runs the shared ValueRangeFacet checks. It then rejects a type that
 * newly declares both maxExclusive and maxInclusive. It also rejects a bound that leaves no room
 * above the lower bounds of the type or its base, throwing SchemaException in each case.
 */
using System.Runtime.CompilerServices;

using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.ee.schema
{
	public class MaxExclusiveFacet : ValueRangeFacet
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(16)]
		public MaxExclusiveFacet() : 
			base()
		{
		}

		public override string getName()
		{
			return "maxExclusive";
		}

		/// <summary>
		/// Passes only for a negative result, so a result of 0 (equal to the bound) fails just as a
		/// positive one does.
		/// </summary>
		protected internal override bool testComparisonOK(int comparisonResult)
		{
			bool ok;
			if (comparisonResult >= 0)
			{
				ok = false;
			}
			else
			{
				ok = true;
			}
			return ok;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159, 169, 105, 105, 108, 108, 176, 113,
			99, 109, 113, 37, 136, 176, 113, 99,
			109, 113, 37, 136, 176, 104, 118, 102,
			113, 37, 139, 208, 103, 98, 109, 117,
			105, 111, 124, 137, 99, 208
		}), Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException",
			"net.sf.saxon.type.ValidationException"
		})]
		public override void checkFacetRestriction(UserSimpleType type, net.sf.saxon.type.SimpleType @base, SchemaCompiler compiler)
		{
			// The shared ValueRangeFacet checks run before the maxExclusive-specific ones below.
			base.checkFacetRestriction(type, @base, compiler);
			Facet facet;
			// The clash with maxInclusive is reported only when both facets are new on this type
			// rather than inherited from the base.
			if (isNewlyIntroduced(@base))
			{
				facet = type.getFacet(ikvm.@internal.ClassLiteral<MaxInclusiveFacet>.Value);
				if (facet != null && facet.isNewlyIntroduced(@base))
				{
					string message = "Cannot specify both maxExclusive and maxInclusive facets on the same type";
					throw new net.sf.saxon.type.SchemaException(message);
				}
			}
			ValueRangeFacet valueRangeFacet = (ValueRangeFacet)type.getFacet(ikvm.@internal.ClassLiteral<MinExclusiveFacet>.Value);
			if (valueRangeFacet != null)
			{
				// The min facet is converted to the base type first so both sides give comparable
				// schema values.
				valueRangeFacet.convertToTargetType(@base, type.getConfiguration());
				// Equality also fails: maxExclusive 5 with minExclusive 5 leaves no value that
				// satisfies both, hence the test is <= 0.
				if (java.lang.Comparable.__Helper.compareTo(requiredValue.getSchemaComparable(), valueRangeFacet.requiredValue.getSchemaComparable()) <= 0)
				{
					string message = "maxExclusive facet is less than or equal to minExclusive";
					throw new net.sf.saxon.type.SchemaException(message);
				}
			}
			valueRangeFacet = (ValueRangeFacet)type.getFacet(ikvm.@internal.ClassLiteral<MinInclusiveFacet>.Value);
			if (valueRangeFacet != null)
			{
				valueRangeFacet.convertToTargetType(@base, type.getConfiguration());
				// Likewise for minInclusive: maxExclusive 5 with minInclusive 5 would require 5 <=
				// x < 5, an empty range.
				if (java.lang.Comparable.__Helper.compareTo(requiredValue.getSchemaComparable(), valueRangeFacet.requiredValue.getSchemaComparable()) <= 0)
				{
					string message = "maxExclusive facet is less than or equal to minInclusive";
					throw new net.sf.saxon.type.SchemaException(message);
				}
			}
			if (@base is UserSimpleType)
			{
				// Only the base type's minInclusive is checked here, and it is compared without a
				// conversion step.
				valueRangeFacet = (ValueRangeFacet)((UserSimpleType)@base).getFacet(ikvm.@internal.ClassLiteral<MinInclusiveFacet>.Value);
				if (valueRangeFacet != null && java.lang.Comparable.__Helper.compareTo(requiredValue.getSchemaComparable(), valueRangeFacet.requiredValue.getSchemaComparable()) <= 0)
				{
					string message = "The value of the maxExclusive facet is less than or equal to the minInclusive facet of the base type";
					throw new net.sf.saxon.type.SchemaException(message);
				}
			}
			else
			{
				// Any base that is not a UserSimpleType is handled as a built-in atomic type.
				net.sf.saxon.type.BuiltInAtomicType builtInAtomicType = (net.sf.saxon.type.BuiltInAtomicType)@base;
				// Stays 1 unless an integer bound fails the range check, and bounds of other value
				// kinds skip the check entirely.
				int inRange = 1;
				if (requiredValue is net.sf.saxon.value.Int64Value)
				{
					// The largest value the facet still admits is one below it, so for
					// maxExclusive 10 the value 9 must lie within the built-in type's range.
					long largestAllowed = ((net.sf.saxon.value.Int64Value)requiredValue).longValue() - 1L;
					if (!net.sf.saxon.value.IntegerValue.checkRange(largestAllowed, builtInAtomicType))
					{
						inRange = 0;
					}
				}
				else if (requiredValue is net.sf.saxon.value.BigIntegerValue)
				{
					// Does the same step for integer values held as BigIntegerValue, using
					// BigInteger arithmetic to subtract one.
					java.math.BigInteger value = ((net.sf.saxon.value.BigIntegerValue)requiredValue).asBigInteger().subtract(java.math.BigInteger.ONE);
					if (!net.sf.saxon.value.IntegerValue.checkBigRange(value, builtInAtomicType))
					{
						inRange = 0;
					}
				}
				if (inRange == 0)
				{
					string message = "The value of the maxExclusive facet is less than or equal to the minInclusive of the built-in base type";
					throw new net.sf.saxon.type.SchemaException(message);
				}
			}
		}
	}
}
