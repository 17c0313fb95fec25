using System;
using FunctionItem = net.sf.saxon.om.FunctionItem;
using Item = net.sf.saxon.om.Item;
using StructuredQName = net.sf.saxon.om.StructuredQName;
using AtomicType = net.sf.saxon.type.AtomicType;
using ItemType = net.sf.saxon.type.ItemType;
using SchemaComponent = net.sf.saxon.type.SchemaComponent;
using SchemaException = net.sf.saxon.type.SchemaException;
using SimpleType = net.sf.saxon.type.SimpleType;
using Type = net.sf.saxon.type.Type;
using ValidationException = net.sf.saxon.type.ValidationException;
using AtomicValue = net.sf.saxon.value.AtomicValue;
using SequenceType = net.sf.saxon.value.SequenceType;
namespace com.weldelia.schema
{
	
	/// <summary>
	/// Common base for totalDigits and fractionDigits. requiredValue holds the digit count that
	/// testAtomicValue checks against.
	/// </summary>
	[Serializable]
	public abstract class DigitsFacet:Facet
	{
		private int requiredValue;
		
		/// <summary> Set the value of the facet from the character content of the facet element</summary>
		/// <throws>  SchemaException if the value of the facet is incorrect </throws>
		
		public abstract void  setValue(System.String value_Renamed);
		
		internal static int NumericValueOf(DigitsFacet facet)
		{
			return facet.requiredValue;
		}
		
		/// <summary> Default constructor
		/// </summary>
		
		public DigitsFacet()
		{
		}
		
		public override string getValue()
		{
			return requiredValue.ToString();
		}
		
		/// <summary> Get the value of the Facet as an integer, for example the length or the number of digits</summary>
		
		public virtual int getNumericValue()
		{
			return requiredValue;
		}
		
		/// <summary> Set the value of the Facet as an integer</summary>
		
		public virtual void  setNumericValue(int value_Renamed)
		{
			requiredValue = value_Renamed;
		}
		
		/// <summary> Check whether this (pre-compiled) facet is compatible with a given primitive base type</summary>
		/// <param name="type">the user-defined type being validated
		/// </param>
		/// <param name="base">the base type, which must be atomic
		/// </param>
		/// <param name="">compiler if not null, causes a warning message to be output if two
		/// facets are inconsistent (for example if maxInclusive is less than minInclusive)
		/// </param>
		
		public override void  checkFacetRestriction(UserSimpleType type, net.sf.saxon.type.SimpleType base_Renamed, SchemaCompiler compiler)
		{
			// List and union bases are rejected before the primitive type is read.
			if (!base_Renamed.isAtomicType())
			{
				throw new SchemaException("The " + getName() + " facet is not available on the non-atomic type " + type.getDescription());
			}
			// Only types whose primitive is xs:integer or xs:decimal may carry a digits facet.
			// Every other primitive reaches the default branch and throws.
			switch (((net.sf.saxon.type.AtomicType) base_Renamed).getPrimitiveType())
			{
				
				default:
					throw new SchemaException("The " + getName() + " facet is not allowed on a type derived from the type " + base_Renamed.getDescription());
				
				case net.sf.saxon.om.StandardNames.XS_INTEGER: 
				case net.sf.saxon.om.StandardNames.XS_DECIMAL:
					break;
				}
		}
		
		/// <summary> Test whether the facet is satisfied for a particular value.</summary>
		/// <param name="value">the value to be tested against the facet
		/// </param>
		/// <returns> true if the value satisfies the facet
		/// </returns>
		
		public override bool testAtomicValue(AtomicValue value)
		{
			// A value of any other kind fails the test instead of throwing.
			if (!(value is net.sf.saxon.value.DecimalValue) && !(value is net.sf.saxon.value.IntegerValue))
			{
				return false;
			}
			System.String s = value.getStringValue();
			// The minus sign is not a digit, so it is removed before counting.
			if (s[0] == '-')
			{
				s = s.Substring(1);
			}
			int point = s.IndexOf((System.Char) '.');
			int intDigits;
			int fracDigits;
			if (point < 0)
			{
				intDigits = s.Length;
				// A leading zero is not counted as an integer digit. "0" gives 0 integer digits
				// and "-0.25" gives 0 integer and 2 fraction digits.
				if (s[0] == '0')
				{
					intDigits--;
				}
				fracDigits = 0;
			}
			else
			{
				intDigits = point;
				// Everything after the point is a fraction digit. "123.45" gives point 3, so 3
				// integer digits and 5 - 3 - 1 = 2 fraction digits.
				fracDigits = (s.Length - intDigits) - 1;
				if (s[0] == '0')
				{
					intDigits--;
				}
			}
			// One test serves both subclasses. totalDigits limits the sum of integer and fraction
			// digits, while fractionDigits limits only the fraction digits.
			if (this is TotalDigitsFacet)
			{
				return intDigits + fracDigits <= requiredValue;
			}
			else
			{
				return fracDigits <= requiredValue;
			}
		}
		
		
		public override FunctionItem getFacetAsFunctionItem()
		{
			DigitsFacetCallable callable = new DigitsFacetCallable(this);
			// Unnamed function item of arity 1 that applies this facet to its argument.
			return new com.weldelia.functions.hof.CallableFunctionItem((StructuredQName) null, 1, callable, SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}
	}
}
