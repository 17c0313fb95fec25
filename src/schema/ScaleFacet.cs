using System;
namespace com.weldelia.schema
{
	
	/**
	* The ScaleFacet element defines a numeric value that reflects the minScale
	* or maxScale of a PrecisionDecimalValue.
	*/
	
	[Serializable]
	public abstract class ScaleFacet:Facet
	{
		private int requiredValue;
		
		public virtual void  setValue(string value)
		{
			// Non-integer or out-of-range text makes parseInt throw, and the stored limit stays as
			// it was.
			requiredValue = java.lang.Integer.parseInt(value);
		}
		public ScaleFacet()
		{
		}
		override public string getValue()
		{
            // Renders the limit as decimal text, so a stored 3 yields "3".
            string sb = new java.lang.StringBuilder().append(requiredValue).append("").toString();
			return sb.ToString();
		}
		public virtual int getNumericValue()
		{
			return requiredValue;
		}
		public virtual void  setNumericValue(int value)
		{
			requiredValue = value;
		}
		/** Method that checks legality of the facet in relation to the base type
		* Part of checkRestrictions
		*/
		public override void  checkFacetRestriction(UserSimpleType type, net.sf.saxon.type.SimpleType @base, SchemaCompiler compiler)
		{
			// Must run before the cast below, which needs an AtomicType.
			if (!@base.isAtomicType())
			{
				string msg = new java.lang.StringBuilder().append("The ").append(getName()).append(" facet is not available on the non-atomic type ").append(type.getDescription()).toString();
				throw new net.sf.saxon.type.SchemaException(msg);
			}

            int bt = ((net.sf.saxon.type.AtomicType)@base).getPrimitiveType();
			// Only primitive type 532 is accepted as the base.
			if (bt != 532)
			{
				string msg = "The " + getName() + " facet is not allowed on a type derived from the type " + ((net.sf.saxon.type.SchemaType)@base).getDescription();
				throw new net.sf.saxon.type.SchemaException(msg);
			}
		}
		
		protected ScaleFacet(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context):base(info, context)
		{
		}
	}
}
