/*
 * Defines the minScale facet of a user-defined simple type. At schema compile time it checks that
 * its value does not exceed the type's own maxScale and stays within the base type's minScale and
 * maxScale. At validation time it tests each precision decimal value against that value.
 */
using System;
namespace com.weldelia.schema
{
	
	/**
	* The minScale element defines the integer value of the minScale.
	*/
	[Serializable]
	public class MinScaleFacet:ScaleFacet
	{
		public MinScaleFacet()
		{
		}
		public override string getName()
		{
			return "minScale";
		}
		/** Method that checks legality of the facet in relation to the base type
		* Part of checkRestrictions
		*/
		public override void  checkFacetRestriction(UserSimpleType type, net.sf.saxon.type.SimpleType @base, SchemaCompiler compiler)
		{
			Facet maxScale = type.getFacet(ikvm.@internal.ClassLiteral<MaxScaleFacet>.Value);
			// Equal values pass: minScale 3 with maxScale 3 is accepted, but minScale 4 with
			// maxScale 3 throws.
			if (maxScale != null && maxScale.toLong() < getNumericValue())
			{
				string msg = "The minScale facet exceeds the maxScale";
				throw new net.sf.saxon.type.SchemaException(msg);
			}
			if (@base is UserSimpleType)
			{
				UserSimpleType s = (UserSimpleType) @base;
				Facet min = s.getFacet(ikvm.@internal.ClassLiteral<MinScaleFacet>.Value);
				// A restriction may only narrow the base range, so with a base minScale of 2, a
				// value of 1 is rejected.
				if (min != null && getNumericValue() < min.toLong())
				{
					string msg = "In a type derived by restriction, the minScale facet is shorter than the minScale of the base type";
					throw new net.sf.saxon.type.SchemaException(msg);
				}
				// The variable min is reused here to hold the base type's maxScale.
				min = s.getFacet(ikvm.@internal.ClassLiteral<MaxScaleFacet>.Value);
				if (min != null && getNumericValue() > min.toLong())
				{
					string msg = "In a type derived by restriction, the minScale facet is longer than the maxScale of the base type";
					throw new net.sf.saxon.type.SchemaException(msg);
				}
			}
		}
		public override bool testAtomicValue(net.sf.saxon.value.AtomicValue value)
		{
            // The cast fails with InvalidCastException for any atomic value that is not a
            // PrecisionDecimalValue.
            return ((net.sf.saxon.value.PrecisionDecimalValue)value).checkMinScale(getNumericValue());
		}
		
		protected MinScaleFacet(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context):base(info, context)
		{
		}
	}
}
