/*
 * Enforces the minLength facet: when a schema is compiled it checks a new minLength against the
 * same type's maxLength and against the base type's length, minLength and maxLength facets. When a
 * value is validated it accepts a length no smaller than the limit. Any conflict raises a
 * SchemaException, and a zero minLength is also rejected when the base is a built-in list type.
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
	public class MinLengthFacet : LengthRangeFacet
{
	[LineNumberTable(8)]
	[MethodImpl(MethodImplOptions.NoInlining)]
	public MinLengthFacet()
	{
	}

	public override string getName()
	{
		return "minLength";
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	[Throws(new string[] { "net.sf.saxon.type.SchemaException", "net.sf.saxon.type.ValidationException" })]
	[LineNumberTable(new byte[]
	{
		159, 166, 108, 114, 144, 107, 103, 108, 102, 111,
		240, 77, 98, 99, 107, 114, 127, 0, 103, 99,
		130, 122, 101, 100, 240, 70, 108, 99, 111, 208,
		108, 99, 111, 208, 138, 104, 240, 69
	})]
	public override void checkFacetRestriction(UserSimpleType type, SimpleType @base, SchemaCompiler compiler)
	{
		Facet facet = type.getFacet(ClassLiteral<MaxLengthFacet>.Value);
		// This check reads the type being defined, not the base: minLength 6 with maxLength 5 on
		// the same type can match no value.
		if (facet != null && requiredLength > facet.toLong())
		{
			throw new SchemaException("The minLength facet exceeds the maxLength");
		}
		if (@base is UserSimpleType)
		{
			UserSimpleType userSimpleType = (UserSimpleType)@base;
			Facet baseFacet = userSimpleType.getFacet(ClassLiteral<LengthFacet>.Value);
			if (baseFacet != null)
			{
				// A minLength greater than the base type's length is rejected before the walk.
				if (requiredLength > baseFacet.toLong())
				{
					throw new SchemaException("In a type derived by restriction, the minLength facet conflicts with the length of the base type");
				}
				// As in the maxLength check, the walk starts at the base, which has a length facet
				// and cannot match. It climbs through user-defined ancestors looking for one with
				// this same minLength and no length facet.
				object ancestor = @base;
				bool found = false;
				while (ancestor is UserSimpleType)
				{
					Facet ancestorFacet = ((UserSimpleType)ancestor).getFacet(ClassLiteral<MinLengthFacet>.Value);
					if (ancestorFacet != null && ancestorFacet.toLong() == requiredLength && ((UserSimpleType)ancestor).getFacet(ClassLiteral<LengthFacet>.Value) == null)
					{
						found = true;
						break;
					}
					ancestor = ((SchemaType)ancestor).getBaseType();
				}
				if (!found)
				{
					throw new SchemaException("A type cannot have both a length and a minLength facet unless it is derived from a type having the same minLength and no length facet");
				}
			}
			baseFacet = userSimpleType.getFacet(ClassLiteral<MinLengthFacet>.Value);
			// A restriction may only raise the lower bound: a base minLength of 3 allows 4 but
			// rejects 2.
			if (baseFacet != null && requiredLength < baseFacet.toLong())
			{
				throw new SchemaException("In a type derived by restriction, the minLength facet is shorter than the minLength of the base type");
			}
			baseFacet = userSimpleType.getFacet(ClassLiteral<MaxLengthFacet>.Value);
			// A minLength of 8 over a base maxLength of 5 would leave no valid length.
			if (baseFacet != null && requiredLength > baseFacet.toLong())
			{
				throw new SchemaException("In a type derived by restriction, the minLength facet is longer than the maxLength of the base type");
			}
		}
		else if (@base is BuiltInListType && requiredLength == 0)
		{
			throw new SchemaException("In a type derived by restriction from a built-in list type, the minLength facet cannot be zero because the base type has minLength=1");
		}
	}

	public override bool testLength(int actualLength)
	{
		// The bound is inclusive: minLength 3 accepts a length of 3 and rejects 2, and minLength 0
		// accepts every length.
		return actualLength >= requiredLength;
	}
}
}
