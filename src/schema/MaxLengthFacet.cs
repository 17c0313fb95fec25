/*
 * Implements the maxLength facet: a length passes when it does not exceed the required length. Its
 * restriction check compares the new bound with the facets of a user-defined base type. For a
 * built-in list base it only rejects zero, and other bases are not checked here.
 */
using System;
using java.io;

namespace com.weldelia.schema
{
	[Serializable]
	public class MaxLengthFacet : LengthRangeFacet
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public MaxLengthFacet()
		{
		}

		public override string getName()
		{
			return "maxLength";
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void checkFacetRestriction(UserSimpleType type, net.sf.saxon.type.SimpleType @base, SchemaCompiler compiler)
		{
			if (@base is UserSimpleType)
			{
				UserSimpleType baseType = (UserSimpleType)@base;
				Facet facet = baseType.getFacet(ikvm.@internal.ClassLiteral<LengthFacet>.Value);
				if (facet != null)
				{
					// When the base has a length facet, maxLength must equal it exactly: base
					// length 5 allows only maxLength 5.
					if (requiredLength != facet.toLong())
					{
						net.sf.saxon.type.SchemaException schemaException = new net.sf.saxon.type.SchemaException("In a type derived by restriction, the maxLength facet conflicts with the length of the base type");
						throw schemaException;
					}
					object defn = @base;
					int num = 0;
					// Walks up the base chain through user-defined types, looking for an ancestor
					// that declares this same maxLength without a length facet; reaching a type
					// that is not a UserSimpleType ends the search unmatched.
					for (;;)
					{
						if (!(defn is UserSimpleType))
						{
							break;
						}
						Facet f = ((UserSimpleType)defn).getFacet(ikvm.@internal.ClassLiteral<MaxLengthFacet>.Value);
						if (f != null && f.toLong() == (long)requiredLength && ((UserSimpleType)defn).getFacet(ikvm.@internal.ClassLiteral<LengthFacet>.Value) == null)
						{
							num = 1;
							break;
						}
						defn = ((net.sf.saxon.type.SchemaType)defn).getBaseType();
					}
					if (num == 0)
					{
						net.sf.saxon.type.SchemaException schemaException2 = new net.sf.saxon.type.SchemaException("A type cannot have both a length and a maxLength facet unless it is derived from a type having the same maxLength and no length facet");
						throw schemaException2;
					}
				}

				facet = baseType.getFacet(ikvm.@internal.ClassLiteral<MinLengthFacet>.Value);
				// The bound may narrow the range but not fall below the base's minimum: base
				// minLength 3 rejects maxLength 2.
				if (facet != null && (long)requiredLength < facet.toLong())
				{
					net.sf.saxon.type.SchemaException schemaException3 = new net.sf.saxon.type.SchemaException("In a type derived by restriction, the maxLength facet is shorter than the minLength of the base type");
					throw schemaException3;
				}

				facet = baseType.getFacet(ikvm.@internal.ClassLiteral<MaxLengthFacet>.Value);
				// Nor may it widen the base's maximum: base maxLength 8 rejects 9 but accepts 8.
				if (facet != null && (long)requiredLength > facet.toLong())
				{
					net.sf.saxon.type.SchemaException schemaException4 = new net.sf.saxon.type.SchemaException("In a type derived by restriction, the maxLength facet is longer than the maxLength of the base type");
					throw schemaException4;
				}
			}
			else
			{
				// For a built-in list base only zero is rejected; any positive maxLength passes
				// here.
				if (@base is net.sf.saxon.type.BuiltInListType && requiredLength == 0)
				{
					net.sf.saxon.type.SchemaException schemaException5 = new net.sf.saxon.type.SchemaException("In a type derived by restriction from a built-in list type, the maxLength facet cannot be zero because the base type has minLength=1");
					throw schemaException5;
				}
			}
		}

		public override bool testLength(int actualLength)
		{
			// Equality passes: maxLength 4 accepts lengths 0 to 4.
			return actualLength <= this.requiredLength;
		}

		protected MaxLengthFacet(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
