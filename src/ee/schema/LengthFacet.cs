/*
 * Implements the XSD length facet, which requires a value's length to equal the single count held
 * in the inherited requiredLength. During schema compilation, checkFacetRestriction compares that
 * count with the length, minLength and maxLength facets of a user-defined base type. It also
 * compares it with minLength and maxLength facets declared on the type itself, and throws
 * SchemaException on any conflict. At validation time the inherited testAtomicValue measures the
 * value and passes the measurement to testLength, which here demands an exact match.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using com.weldelia.functions.hof;
using IKVM.Attributes;
using ikvm.@internal;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using Exception = System.Exception;
namespace com.weldelia.ee.schema
{
	[System.Serializable]
	public class LengthFacet : LengthRangeFacet
	{
		[LineNumberTable(15)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LengthFacet()
		{
		}

		public override string getName()
		{
			return "length";
		}

		[LineNumberTable(new byte[] { 159, 173, 107, 103, 108, 99, 115, 208, 108, 99, 111, 176, 119, 208, 108, 99, 111, 176, 119, 240, 80, 108, 102, 111, 144, 103, 99, 99, 108, 115, 159, 2, 99, 130, 127, 0, 101, 174, 131, 100, 208, 108, 102, 111, 144, 104, 99, 99, 108, 115, 159, 3, 99, 130, 127, 0, 101, 100, 240, 69 })]
		[Throws(new string[] {"net.sf.saxon.type.SchemaException", "net.sf.saxon.type.ValidationException"})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void checkFacetRestriction(UserSimpleType type, SimpleType @base, SchemaCompiler compiler)
		{
			// Base-type comparisons are made only when the base is a UserSimpleType; any other
			// base goes straight to the checks against this type's own facets.
			if (@base is UserSimpleType)
			{
				UserSimpleType baseAsUserType = (UserSimpleType)@base;
				Facet lengthFacetInBase = baseAsUserType.getFacet(ikvm.@internal.ClassLiteral<LengthFacet>.Value);
				if (lengthFacetInBase != null)
				{
					// A restriction may restate the base's length but not change it: a base length
					// of 5 allows 5 here, and 6 throws.
					if (requiredLength != ((LengthFacet)lengthFacetInBase).requiredLength)
					{
						string message = "In a type derived by restriction, the length facet must not be changed";
						throw new SchemaException(message);
					}
				}
				lengthFacetInBase = baseAsUserType.getFacet(ikvm.@internal.ClassLiteral<MinLengthFacet>.Value);
				if (lengthFacetInBase != null)
				{
					// With a base minLength of 3, a length of 2 fails here. A length of 3 or more
					// passes unless that minLength is fixed, in which case the next test demands
					// exactly 3.
					if ((long)requiredLength < lengthFacetInBase.toLong())
					{
						string message = "In a type derived by restriction, the length facet is shorter than the minLength of the base type";
						throw new SchemaException(message);
					}
					if (lengthFacetInBase.isFixed() && (long)requiredLength != lengthFacetInBase.toLong())
					{
						string message = "The minLength facet is fixed in the base type and cannot be varied";
						throw new SchemaException(message);
					}
				}
				lengthFacetInBase = baseAsUserType.getFacet(ikvm.@internal.ClassLiteral<MaxLengthFacet>.Value);
				if (lengthFacetInBase != null)
				{
					// Mirrors the minLength test: a base maxLength of 10 rejects a length of 11,
					// and a fixed maxLength of 10 allows only 10.
					if ((long)requiredLength > lengthFacetInBase.toLong())
					{
						string message = "In a type derived by restriction, the length facet is longer than the maxLength of the base type";
						throw new SchemaException(message);
					}
					if (lengthFacetInBase.isFixed() && (long)requiredLength != lengthFacetInBase.toLong())
					{
						string message = "The maxLength facet is fixed in the base type and cannot be varied";
						throw new SchemaException(message);
					}
				}
			}

			// From here the checks concern facets declared on the type being built, alongside this
			// length facet.
			Facet minLength = type.getFacet(ikvm.@internal.ClassLiteral<MinLengthFacet>.Value);
			if (minLength != null)
			{
				if (minLength.toLong() > (long)requiredLength)
				{
					string message = "The minLength facet is longer than the length facet";
					throw new SchemaException(message);
				}
				long minLengthVal = minLength.toLong();
				bool proceed = false;
				// Walks the chain of user-defined ancestors, starting at the base, for one that
				// declares the same minLength and has no length facet; the first such ancestor
				// permits the combination. The loop stops at the first ancestor that is not a
				// UserSimpleType and leaves it in an.
				SchemaType an = @base;
				while (an is UserSimpleType)
				{
					Facet minLengthInBase = ((UserSimpleType)an).getFacet(ikvm.@internal.ClassLiteral<MinLengthFacet>.Value);
					if (minLengthInBase != null && minLengthInBase.toLong() == minLengthVal && ((UserSimpleType)an).getFacet(ikvm.@internal.ClassLiteral<LengthFacet>.Value) == null)
					{
						proceed = true;
						break;
					}
					an = an.getBaseType();
				}
				// After a walk that finds no match, an holds the first non-user ancestor. A
				// minLength of 1 is also accepted when that ancestor is a built-in list type.
				if (minLengthVal == 1L && an is BuiltInListType)
				{
					proceed = true;
				}
				if (!proceed)
				{
					string message = "A type cannot have both a length and a minLength facet unless it is derived from a type having the same minLength and no length facet";
					throw new SchemaException(message);
				}
			}

            Facet maxLength = type.getFacet(ikvm.@internal.ClassLiteral<MaxLengthFacet>.Value);
			if (maxLength != null)
			{
				if (maxLength.toLong() < (long)requiredLength)
				{
					string message = "The maxLength facet is shorter than the length facet";
					throw new SchemaException(message);
				}
				long maxLengthVal = maxLength.toLong();
				bool proceed = false;
				// Runs the same ancestor search as for minLength, with no list-type exception
				// afterwards.
				SchemaType an = @base;
				while (an is UserSimpleType)
				{
					Facet maxLengthInBase = ((UserSimpleType)an).getFacet(ikvm.@internal.ClassLiteral<MaxLengthFacet>.Value);
					if (maxLengthInBase != null && maxLengthInBase.toLong() == maxLengthVal && ((UserSimpleType)an).getFacet(ikvm.@internal.ClassLiteral<LengthFacet>.Value) == null)
					{
						proceed = true;
						break;
					}
					an = an.getBaseType();
				}
				if (!proceed)
				{
					string message = "A type cannot have both a length and a maxLength facet unless it is derived from a type having the same maxLength and no length facet";
					throw new SchemaException(message);
				}
			}
		}

		public override bool testLength(int actualLength)
		{
			// Uses exact equality: with requiredLength 4, only a measured length of 4 passes.
			return actualLength == requiredLength;
		}

		[LineNumberTable(new byte[] { 86, 231, 80 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.om.Function getFacetAsFunctionItem()
		{
			// Exposes the facet as a one-argument function item backed by the callable nested in
			// LengthRangeFacet.
			LengthRangeFacetCallable anonymousFunction = new LengthRangeFacetCallable(this);
			return new net.sf.saxon.functions.CallableFunction(1, anonymousFunction, net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}
	}
}
