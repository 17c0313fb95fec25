/*
 * Implements the minInclusive value bound: a value passes when it is greater than or equal to the
 * bound, using only the restriction checks inherited from ValueRangeFacet.
 */
using System;
using java.io;

namespace com.weldelia.schema
{
	[Serializable]
	public class MinInclusiveFacet : ValueRangeFacet
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public MinInclusiveFacet()
		{
		}

		public override string getName()
		{
			return "minInclusive";
		}

		protected internal override bool testComparisonOK(int comparisonResult)
		{
			return comparisonResult >= 0;
		}

		protected MinInclusiveFacet(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
