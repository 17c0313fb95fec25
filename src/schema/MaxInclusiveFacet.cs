/*
 * Implements the maxInclusive value bound: a value passes when it compares less than or equal to
 * the stored bound. At schema compilation it first runs the shared ValueRangeFacet checks, which
 * convert its own bound to the base type. It then cross-checks that bound against any minExclusive
 * or minInclusive facet on the same type.
 */
using System;
using java.io;

namespace com.weldelia.schema
{
	[Serializable]
	public class MaxInclusiveFacet : ValueRangeFacet
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public MaxInclusiveFacet()
		{
		}

		public override string getName()
		{
			return "maxInclusive";
		}

		protected internal override bool testComparisonOK(int comparisonResult)
		{
			// comparisonResult is the candidate compared with the bound, so equality passes: bound
			// 10 accepts 10 but rejects 11.
			return comparisonResult <= 0;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void checkFacetRestriction(UserSimpleType type, net.sf.saxon.type.SimpleType @base, SchemaCompiler compiler)
		{
			base.checkFacetRestriction(type, @base, compiler);
			ValueRangeFacet other = (ValueRangeFacet)type.getFacet(ikvm.@internal.ClassLiteral<MinExclusiveFacet>.Value);
			if (other != null)
			{
				// The other facet may still hold its lexical string, so it is converted before its
				// value is compared.
				other.convertToTargetType(@base, type.getConfiguration());
				// maxInclusive 10 with minExclusive 10 leaves no valid value and is rejected.
				if (this.requiredValue.getSchemaComparable().CompareTo(other.requiredValue.getSchemaComparable()) <= 0)
				{
					net.sf.saxon.type.SchemaException schemaException = new net.sf.saxon.type.SchemaException("maxInclusive facet is less than or equal to minExclusive");
					throw schemaException;
				}
			}
			other = (ValueRangeFacet)type.getFacet(ikvm.@internal.ClassLiteral<MinInclusiveFacet>.Value);
			if (other != null)
			{
				other.convertToTargetType(@base, type.getConfiguration());
				// Equality is allowed here: maxInclusive 10 with minInclusive 10 admits exactly
				// 10.
				if (this.requiredValue.getSchemaComparable().CompareTo(other.requiredValue.getSchemaComparable()) < 0)
				{
					net.sf.saxon.type.SchemaException schemaException2 = new net.sf.saxon.type.SchemaException("maxInclusive facet is less than or equal to minInclusive");
					throw schemaException2;
				}
			}
		}

		protected MaxInclusiveFacet(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
