/*
 * Implements the maxScale schema facet on top of ScaleFacet. At schema compilation,
 * checkFacetRestriction compares this facet's value with the minScale on the same type. For a
 * user-defined base type, it also compares it with that base's maxScale and minScale, and throws
 * SchemaException on any conflict. At validation, testAtomicValue passes the scale test to the
 * precision decimal value.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using ikvm.@internal;
using IKVM.Attributes;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.schema
{

using SchemaException = net.sf.saxon.type.SchemaException;
using PrecisionDecimalValue = net.sf.saxon.value.PrecisionDecimalValue;

[Serializable]
public class MaxScaleFacet : ScaleFacet
{
	[LineNumberTable(12)]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public MaxScaleFacet()
	{
	}

	public override string getName()
	{
		return "maxScale";
	}

	[LineNumberTable(new byte[]
	{
		159, 168, 108, 120, 144, 107, 167, 108, 102,
		114, 208, 108, 102, 114, 240, 69
	})]
	[MethodImpl(MethodImplOptions.NoInlining)]
	[Throws(new string[]
	{
		"net.sf.saxon.type.SchemaException",
		"net.sf.saxon.type.ValidationException"
	})]
	public override void checkFacetRestriction(UserSimpleType type, net.sf.saxon.type.SimpleType @base, SchemaCompiler compiler)
	{
		Facet facet = type.getFacet(ClassLiteral<MinScaleFacet>.Value);
		// Equal values pass, and only a minScale above this value fails; for example, minScale 4
		// with maxScale 2 throws.
		if (facet != null && facet.toLong() > (long)getNumericValue())
		{
			string message = "The maxScale facet is less than the minScale";
			throw new SchemaException(message);
		}
		// Only user-defined bases are compared, and any other base skips these checks.
		if (@base is UserSimpleType)
		{
			UserSimpleType userSimpleType = (UserSimpleType)@base;
			Facet facet2 = userSimpleType.getFacet(ClassLiteral<MaxScaleFacet>.Value);
			// A restriction may only tighten the limit, so a base maxScale of 3 with this facet at
			// 5 is rejected.
			if (facet2 != null && (long)getNumericValue() > facet2.toLong())
			{
				string message2 = "In a type derived by restriction, the maxScale facet is less than the maxScale of the base type";
				throw new SchemaException(message2);
			}
			facet2 = userSimpleType.getFacet(ClassLiteral<MinScaleFacet>.Value);
			// This value must also stay at or above the base type's minScale.
			if (facet2 != null && (long)getNumericValue() < facet2.toLong())
			{
				string message3 = "In a type derived by restriction, the maxLength facet is less than the minScale of the base type";
				throw new SchemaException(message3);
			}
		}
	}

	[LineNumberTable(52)]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public override bool testAtomicValue(AtomicValue value)
	{
		// The value must be a PrecisionDecimalValue, because any other atomic value makes the cast
		// throw.
		return ((PrecisionDecimalValue)value).checkMaxScale(getNumericValue());
	}

	[HideFromJava]
	protected MaxScaleFacet(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
}
