/*
 * Implements the minExclusive value bound: a value passes only when it is strictly greater than
 * the stored bound. After the shared ValueRangeFacet checks, it forbids pairing with a
 * minInclusive that is also newly introduced on this type. It then makes sure at least one value
 * above the bound remains within the base type.
 */
using System;
using java.io;

namespace com.weldelia.schema
{
	[Serializable]
	public class MinExclusiveFacet : ValueRangeFacet
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public MinExclusiveFacet()
		{
		}

		public override string getName()
		{
			return "minExclusive";
		}

		protected internal override bool testComparisonOK(int comparisonResult)
		{
			// Equality fails: bound 5 rejects 5 and accepts 6.
			return comparisonResult > 0;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public override void checkFacetRestriction(UserSimpleType type, net.sf.saxon.type.SimpleType @base, SchemaCompiler compiler)
		{
			base.checkFacetRestriction(type, @base, compiler);
			// The error is raised only when this facet and the minInclusive both report
			// isNewlyIntroduced against the base.
			if (isNewlyIntroduced(@base))
			{
				Facet facet = type.getFacet(ikvm.@internal.ClassLiteral<MinInclusiveFacet>.Value);
				if (facet != null && facet.isNewlyIntroduced(@base))
				{
					net.sf.saxon.type.SchemaException schemaException = new net.sf.saxon.type.SchemaException("Cannot specify both minExclusive and minInclusive facets on the same type");
					throw schemaException;
				}
			}
			if (@base is UserSimpleType)
			{
				ValueRangeFacet valueRangeFacet = (ValueRangeFacet)((UserSimpleType)@base).getFacet(ikvm.@internal.ClassLiteral<MaxInclusiveFacet>.Value);
				// An equal or higher bound than the base's maxInclusive leaves nothing valid: base
				// maxInclusive 10 rejects minExclusive 10 and accepts 9.
				if (valueRangeFacet != null && this.requiredValue.getSchemaComparable().CompareTo(valueRangeFacet.requiredValue.getSchemaComparable()) >= 0)
				{
					net.sf.saxon.type.SchemaException schemaException2 = new net.sf.saxon.type.SchemaException("The value of the minExclusive facet is greater than or equal to the maxInclusive facet of the base type");
					throw schemaException2;
				}
			}
			else
			{
				net.sf.saxon.type.BuiltInAtomicType builtInAtomicType = (net.sf.saxon.type.BuiltInAtomicType)@base;
				// For a built-in base the smallest allowed integer is the bound plus one, so that
				// value must lie in the base's range; if the base's top value were 127,
				// minExclusive 127 fails because 128 is out of range. Non-integer bounds skip this
				// check and pass.
				int num = 1;
				if (this.requiredValue is net.sf.saxon.value.Int64Value)
				{
					long num2 = ((net.sf.saxon.value.Int64Value)this.requiredValue).longValue();
					num = (net.sf.saxon.value.IntegerValue.checkRange(num2 + 1L, builtInAtomicType) ? 1 : 0);
				}
				else if (this.requiredValue is net.sf.saxon.value.BigIntegerValue)
				{
					java.math.BigInteger bigInteger = ((net.sf.saxon.value.BigIntegerValue)this.requiredValue).asBigInteger();
					java.math.BigInteger bigInteger2 = bigInteger.add(java.math.BigInteger.ONE);
					num = (net.sf.saxon.value.IntegerValue.checkBigRange(bigInteger2, builtInAtomicType) ? 1 : 0);
				}
				if (num == 0)
				{
					net.sf.saxon.type.SchemaException schemaException3 = new net.sf.saxon.type.SchemaException("The value of the minExclusive facet is greater than or equal to the maxInclusive of the built-in base type");
					throw schemaException3;
				}
			}
		}

		protected MinExclusiveFacet(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
