/*
 * Defines the maxInclusive facet, under which a value passes unless the comparison result given to
 * testComparisonOK is positive, so a value equal to the bound is accepted. checkFacetRestriction
 * runs the shared ValueRangeFacet checks first. It then converts any minExclusive or minInclusive
 * facet on the same type to the base type and throws SchemaException if the maximum falls below
 * that minimum.
 */
using System.Runtime.CompilerServices;

using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.ee.schema
{
	public class MaxInclusiveFacet : ValueRangeFacet
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(10)]
		public MaxInclusiveFacet() : 
			base()
		{
		}

		public override string getName()
		{
			return "maxInclusive";
		}

		/// <summary>
		/// Zero passes here, unlike in maxExclusive, which makes the bound itself an allowed value.
		/// </summary>
		protected internal override bool testComparisonOK(int comparisonResult)
		{
			bool ok;
			if (comparisonResult > 0)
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
			159, 163, 105, 113, 99, 109, 113, 37,
			136, 176, 113, 99, 109, 113, 37, 136,
			176
		}), Throws(new string[]
		{
			"net.sf.saxon.type.SchemaException",
			"net.sf.saxon.type.ValidationException"
		})]
		public override void checkFacetRestriction(UserSimpleType type, net.sf.saxon.type.SimpleType @base, SchemaCompiler compiler)
		{
			base.checkFacetRestriction(type, @base, compiler);
			ValueRangeFacet valueRangeFacet = (ValueRangeFacet)type.getFacet(ikvm.@internal.ClassLiteral<MinExclusiveFacet>.Value);
			if (valueRangeFacet != null)
			{
				valueRangeFacet.convertToTargetType(@base, type.getConfiguration());
				// Equal bounds fail against minExclusive: maxInclusive 5 with minExclusive 5 means
				// 5 < x <= 5, which no value meets.
				if (java.lang.Comparable.__Helper.compareTo(requiredValue.getSchemaComparable(), valueRangeFacet.requiredValue.getSchemaComparable()) <= 0)
				{
					string message = "maxInclusive facet is less than or equal to minExclusive";
					throw new net.sf.saxon.type.SchemaException(message);
				}
			}
			valueRangeFacet = (ValueRangeFacet)type.getFacet(ikvm.@internal.ClassLiteral<MinInclusiveFacet>.Value);
			if (valueRangeFacet != null)
			{
				valueRangeFacet.convertToTargetType(@base, type.getConfiguration());
				// Only a strictly smaller maximum fails here, since maxInclusive 5 with
				// minInclusive 5 still admits the single value 5.
				if (java.lang.Comparable.__Helper.compareTo(requiredValue.getSchemaComparable(), valueRangeFacet.requiredValue.getSchemaComparable()) < 0)
				{
					string message = "maxInclusive facet is less than or equal to minInclusive";
					throw new net.sf.saxon.type.SchemaException(message);
				}
			}
		}
	}
}
