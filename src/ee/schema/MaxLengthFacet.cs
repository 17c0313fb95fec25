/*
 * Enforces the maxLength facet: when a schema is compiled it checks a new maxLength against the
 * base type's facets, and when a value is validated it accepts a length no greater than the limit.
 * checkFacetRestriction reads requiredLength, inherited from LengthRangeFacet. For a user-defined
 * base it compares that value with the base's length, minLength and maxLength facets. For a
 * built-in list base it rejects zero. Any conflict ends in a SchemaException.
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
	public class MaxLengthFacet : LengthRangeFacet
{
	[LineNumberTable(9)]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public MaxLengthFacet()
	{
	}

	public override string getName()
	{
		return "maxLength";
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[Throws(new string[] { "net.sf.saxon.type.SchemaException", "net.sf.saxon.type.ValidationException" })]
	[LineNumberTable(new byte[]
	{
		159, 167, 107, 103, 108, 102, 111, 240, 77, 98,
		98, 107, 114, 127, 0, 103, 98, 130, 122, 101,
		99, 208, 108, 99, 111, 208, 108, 99, 111, 208,
		138, 104, 240, 69
	})]
	public override void checkFacetRestriction(UserSimpleType type, SimpleType @base, SchemaCompiler compiler)
	{
		if (@base is UserSimpleType)
		{
			UserSimpleType userSimpleType = (UserSimpleType)@base;
			Facet facet = userSimpleType.getFacet(ClassLiteral<LengthFacet>.Value);
			if (facet != null)
			{
				// When the base has a length facet, maxLength must equal it exactly: a base length
				// of 5 allows maxLength 5 but rejects 4 or 6.
				if (requiredLength != facet.toLong())
				{
					throw new SchemaException("In a type derived by restriction, the maxLength facet conflicts with the length of the base type");
				}
				// The walk starts at the base itself, which has the length facet and so cannot
				// match. It climbs through getBaseType until an ancestor is not a UserSimpleType,
				// looking for one with this same maxLength and no length facet.
				object ancestor = @base;
				bool found = false;
				while (ancestor is UserSimpleType)
				{
					Facet ancestorFacet = ((UserSimpleType)ancestor).getFacet(ClassLiteral<MaxLengthFacet>.Value);
					if (ancestorFacet != null && ancestorFacet.toLong() == requiredLength && ((UserSimpleType)ancestor).getFacet(ClassLiteral<LengthFacet>.Value) == null)
					{
						found = true;
						break;
					}
					ancestor = ((SchemaType)ancestor).getBaseType();
				}
				if (!found)
				{
					throw new SchemaException("A type cannot have both a length and a maxLength facet unless it is derived from a type having the same maxLength and no length facet");
				}
			}
			facet = userSimpleType.getFacet(ClassLiteral<MinLengthFacet>.Value);
			if (facet != null && requiredLength < facet.toLong())
			{
				throw new SchemaException("In a type derived by restriction, the maxLength facet is shorter than the minLength of the base type");
			}
			facet = userSimpleType.getFacet(ClassLiteral<MaxLengthFacet>.Value);
			// A restriction may only narrow the base limit: a base maxLength of 10 allows 8 but
			// rejects 12.
			if (facet != null && requiredLength > facet.toLong())
			{
				throw new SchemaException("In a type derived by restriction, the maxLength facet is longer than the maxLength of the base type");
			}
		}
		else if (@base is BuiltInListType && requiredLength == 0)
		{
			throw new SchemaException("In a type derived by restriction from a built-in list type, the maxLength facet cannot be zero because the base type has minLength=1");
		}
	}

	public override bool testLength(int actualLength)
	{
		// The limit is inclusive: maxLength 5 accepts a length of 5 and rejects 6.
		return actualLength <= requiredLength;
	}
}
}
