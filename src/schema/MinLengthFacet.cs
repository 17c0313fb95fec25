/*
 * Implements the minLength facet: a length passes when it is at least the required length. Its
 * restriction check first compares the bound with a maxLength on the same type. It then checks the
 * facets of a user-defined base type, and for a built-in list base only rejects zero.
 */
using System;
using java.io;

namespace com.weldelia.schema
{
	[Serializable]
	public class MinLengthFacet : LengthRangeFacet
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public MinLengthFacet()
		{
		}

		public override string getName()
		{
			return "minLength";
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void checkFacetRestriction(UserSimpleType type, net.sf.saxon.type.SimpleType @base, SchemaCompiler compiler)
		{
			Facet facet = type.getFacet(ikvm.@internal.ClassLiteral<MaxLengthFacet>.Value);
			// This compares against the type's own maxLength: maxLength 3 with minLength 4 is
			// rejected, while equal values are accepted.
			if (facet != null && facet.toLong() < (long)requiredLength)
			{
				net.sf.saxon.type.SchemaException schemaException = new net.sf.saxon.type.SchemaException("The minLength facet exceeds the maxLength");
				throw schemaException;
			}

			if (@base is UserSimpleType)
			{
				UserSimpleType baseType = (UserSimpleType)@base;
				facet = baseType.getFacet(ikvm.@internal.ClassLiteral<LengthFacet>.Value);
				// With a length facet on the base, the derived minLength must not exceed it and
				// must be matched by an ancestor's minLength.
				if (facet != null)
				{
					// A minLength greater than the base type's length is rejected: base length 4
					// allows minLength 4 or less.
					if (requiredLength > facet.toLong())
					{
						net.sf.saxon.type.SchemaException schemaException2 = new net.sf.saxon.type.SchemaException("In a type derived by restriction, the minLength facet conflicts with the length of the base type");
						throw schemaException2;
					}
					object defn = @base;
					int num = 0;
					// Climbs through user-defined base types until one declares this same
					// minLength with no length facet; reaching a type that is not a UserSimpleType
					// leaves the search unmatched and the next check throws.
					for (;;)
					{
						if (!(defn is UserSimpleType))
						{
							break;
						}
						Facet f = ((UserSimpleType)defn).getFacet(ikvm.@internal.ClassLiteral<MinLengthFacet>.Value);
						if (f != null && f.toLong() == (long)requiredLength && ((UserSimpleType)defn).getFacet(ikvm.@internal.ClassLiteral<LengthFacet>.Value) == null)
						{
							num = 1;
							break;
						}
						defn = ((net.sf.saxon.type.SchemaType)defn).getBaseType();
					}
					if (num == 0)
					{
						net.sf.saxon.type.SchemaException schemaException3 = new net.sf.saxon.type.SchemaException("A type cannot have both a length and a minLength facet unless it is derived from a type having the same minLength and no length facet");
						throw schemaException3;
					}
				}

				facet = baseType.getFacet(ikvm.@internal.ClassLiteral<MinLengthFacet>.Value);
				// A derived minimum may rise but not drop below the base's: base minLength 2
				// rejects 1.
				if (facet != null && (long)requiredLength < facet.toLong())
				{
					net.sf.saxon.type.SchemaException schemaException4 = new net.sf.saxon.type.SchemaException("In a type derived by restriction, the minLength facet is shorter than the minLength of the base type");
					throw schemaException4;
				}

				facet = baseType.getFacet(ikvm.@internal.ClassLiteral<MaxLengthFacet>.Value);
				// It also may not exceed the base's maxLength: base maxLength 6 rejects minLength
				// 7.
				if (facet != null && (long)requiredLength > facet.toLong())
				{
					net.sf.saxon.type.SchemaException schemaException5 = new net.sf.saxon.type.SchemaException("In a type derived by restriction, the minLength facet is longer than the maxLength of the base type");
					throw schemaException5;
				}
			}
			else
			{
				// Only a built-in list base is checked here; other bases that are not user-defined
				// accept any minLength.
				if (@base is net.sf.saxon.type.BuiltInListType && requiredLength == 0)
				{
					net.sf.saxon.type.SchemaException schemaException6 = new net.sf.saxon.type.SchemaException("In a type derived by restriction from a built-in list type, the minLength facet cannot be zero because the base type has minLength=1");
					throw schemaException6;
				}
			}
		}

		public override bool testLength(int actualLength)
		{
			// Equality passes: minLength 2 accepts lengths 2 and 3 but rejects 1.
			return actualLength >= this.requiredLength;
		}

		protected MinLengthFacet(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
