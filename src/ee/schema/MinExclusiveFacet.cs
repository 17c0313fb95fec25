/*
 * Enforces the minExclusive facet, where a value must lie strictly above the facet's
 * requiredValue. testComparisonOK accepts only a positive comparison result. checkFacetRestriction
 * first runs the shared ValueRangeFacet checks. It then rejects a minExclusive and a minInclusive
 * that are both newly introduced on one type. Finally it tests the bound against the base type's
 * upper limit: a maxInclusive facet on a user-defined base, or the range of a built-in atomic
 * base.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using StringBuilder = System.Text.StringBuilder;
using net.sf.saxon.type;
using net.sf.saxon.om;
using net.sf.saxon.regex;
using net.sf.saxon.value;
using net.sf.saxon.s9api;
using java.math;

using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using ikvm.runtime;
using Array = ikvm.runtime.Array;
using com.weldelia.xsltextn;
using com.weldelia.ee.schema;

#pragma warning disable 1591

namespace com.weldelia.ee.schema
{
	public class MinExclusiveFacet : ValueRangeFacet
{
	[LineNumberTable(16)]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public MinExclusiveFacet()
	{
	}

	public override string getName()
	{
		return "minExclusive";
	}

	protected internal override bool testComparisonOK(int comparisonResult)
	{
		// A result of zero, meaning equal to the bound, fails here, unlike with minInclusive.
		return comparisonResult > 0;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[Throws(new string[] { "net.sf.saxon.type.SchemaException", "net.sf.saxon.type.ValidationException" })]
	[LineNumberTable(new byte[]
	{
		159, 169, 105, 105, 108, 108, 208, 104, 118, 99,
		113, 37, 136, 176, 101, 103, 98, 109, 117, 105,
		111, 124, 137, 99, 176
	})]
	public override void checkFacetRestriction(UserSimpleType type, SimpleType @base, SchemaCompiler compiler)
	{
		base.checkFacetRestriction(type, @base, compiler);
		// A clash with minInclusive is only checked when this facet is new relative to the base;
		// an inherited minExclusive skips this check.
		if (isNewlyIntroduced(@base))
		{
			Facet facet = type.getFacet(ClassLiteral<MinInclusiveFacet>.Value);
			if (facet != null && facet.isNewlyIntroduced(@base))
			{
				throw new SchemaException("Cannot specify both minExclusive and minInclusive facets on the same type");
			}
		}
		if (@base is UserSimpleType)
		{
			ValueRangeFacet valueRangeFacet = (ValueRangeFacet)((UserSimpleType)@base).getFacet(ClassLiteral<MaxInclusiveFacet>.Value);
			// A result of zero or more throws: minExclusive 10 over a base maxInclusive of 10
			// leaves no value that is both above 10 and at most 10.
			if (valueRangeFacet != null && requiredValue.getSchemaComparable().CompareTo(valueRangeFacet.requiredValue.getSchemaComparable()) >= 0)
			{
				throw new SchemaException("The value of the minExclusive facet is greater than or equal to the maxInclusive facet of the base type");
			}
			// With a user-defined base, the built-in range check below is skipped.
			return;
		}
		BuiltInAtomicType builtInAtomicType = (BuiltInAtomicType)@base;
		bool inRange = true;
		// Against a built-in base, the smallest value this facet allows is one above
		// requiredValue, so that value must still lie in the base type's range. Example:
		// minExclusive 127 on a byte-range type needs 128, which is out of range. Only integer
		// values are checked; any other kind leaves inRange true.
		if (requiredValue is Int64Value)
		{
			long smallestAllowed = ((Int64Value)requiredValue).longValue() + 1L;
			inRange = IntegerValue.checkRange(smallestAllowed, builtInAtomicType);
		}
		else if (requiredValue is BigIntegerValue)
		{
			BigInteger bigInteger = ((BigIntegerValue)requiredValue).asBigInteger().add(BigInteger.ONE);
			inRange = IntegerValue.checkBigRange(bigInteger, builtInAtomicType);
		}
		if (!inRange)
		{
			throw new SchemaException("The value of the minExclusive facet is greater than or equal to the maxInclusive of the built-in base type");
		}
	}
}
}
