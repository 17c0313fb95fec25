using System;
using FunctionItem = net.sf.saxon.om.FunctionItem;
using StructuredQName = net.sf.saxon.om.StructuredQName;
using AnySimpleType = net.sf.saxon.type.AnySimpleType;
using AtomicType = net.sf.saxon.type.AtomicType;
using ItemType = net.sf.saxon.type.ItemType;
using SchemaComponent = net.sf.saxon.type.SchemaComponent;
using SchemaException = net.sf.saxon.type.SchemaException;
using SimpleType = net.sf.saxon.type.SimpleType;
using ValidationException = net.sf.saxon.type.ValidationException;
using AtomicValue = net.sf.saxon.value.AtomicValue;
using BooleanValue = net.sf.saxon.value.BooleanValue;
using SequenceType = net.sf.saxon.value.SequenceType;
using StringValue = net.sf.saxon.value.StringValue;
namespace com.weldelia.schema
{
	
	/// <summary>
	/// Records how whitespace is normalized. It does not test values.
	/// </summary>
	[Serializable]
	public class WhitespaceFacet:Facet
	{
		
		internal int action;
		
		public WhitespaceFacet()
		{
		}
		
		/// <summary> Create the Facet object corresponding to the facet element appearing within a simpleType definition
		/// in the schema document
		/// </summary>
		/// <param name="value">the character content of the facet element, which gives the value required of the facet
		/// </param>
		/// <throws>  XPathException if the value of the facet is incorrect </throws>
		
		public virtual void  setValue(System.String value_Renamed)
		{
			if ("preserve".Equals(value_Renamed))
			{
				action = net.sf.saxon.value.Whitespace.PRESERVE;
			}
			else if ("replace".Equals(value_Renamed))
			{
				action = net.sf.saxon.value.Whitespace.REPLACE;
			}
			else if ("collapse".Equals(value_Renamed))
			{
				action = net.sf.saxon.value.Whitespace.COLLAPSE;
			}
			else
			{
				throw new SchemaException("Invalid whiteSpace facet value: " + value_Renamed);
			}
		}
		
		public override System.String getName()
		{
			return "whiteSpace";
		}
		
		/// <summary>
		/// Unlike the other facets here, whiteSpace reports itself as not constraining.
		/// </summary>
		public override bool isConstraining()
		{
			return false;
		}
		
		public override System.String getValue()
		{
			switch (action)
			{
				
				case net.sf.saxon.value.Whitespace.PRESERVE: 
					return "preserve";
				
				case net.sf.saxon.value.Whitespace.REPLACE: 
					return "replace";
				
				case net.sf.saxon.value.Whitespace.COLLAPSE: 
					return "collapse";
				
				default: 
					// Returns null when action holds none of the three Whitespace constants.
					return null;
				
			}
		}
		
		public override int getWhitespaceAction()
		{
			return action;
		}
		
		
		/// <summary> Check that this facet is compatible with the facets of the base type.</summary>
		/// <param name="type">the user-defined type being validated
		/// </param>
		/// <param name="base">the base type, which must be atomic
		/// </param>
		/// <param name="">compiler if not null, causes a warning message to be output if two
		/// facets are inconsistent (for example if maxInclusive is less than minInclusive)
		/// </param>
		
		public override void  checkFacetRestriction(UserSimpleType type, net.sf.saxon.type.SimpleType base_Renamed, SchemaCompiler compiler)
		{
			// A list base allows only collapse, and the method returns before any primitive type
			// is read.
			if (base_Renamed.isListType())
			{
				if (action != net.sf.saxon.value.Whitespace.COLLAPSE)
				{
					throw new SchemaException("The whiteSpace facet on a list type must be {collapse}");
				}
				return ;
			}
			else if (base_Renamed.isUnionType())
			{
				throw new SchemaException("The whiteSpace facet is not applicable to a union type");
			}
			else if (base_Renamed is AnySimpleType)
			{
				// No rule applies when the base is anySimpleType.
				return ;
			}
			// This cast is reached only for atomic bases, because list, union and anySimpleType
			// bases have already returned or thrown.
			int basePrim = ((net.sf.saxon.type.AtomicType) base_Renamed).getPrimitiveType();
			// The built-in xs:string type itself is exempt from the checks below.
			if (type.getFingerprint() == net.sf.saxon.om.StandardNames.XS_STRING)
			{
				return ;
			}
			if (basePrim == net.sf.saxon.om.StandardNames.XS_STRING)
			{
				// A larger action constant counts as stronger normalization, so the constants must
				// be ordered preserve, replace, collapse. A base using replace with a derived type
				// using preserve is rejected.
				if (action < base_Renamed.getWhitespaceAction())
				{
					throw new SchemaException("The whiteSpace normalization must not be weaker than that of the base type");
				}
			}
			else
			{
				// Types not derived from string accept only collapse.
				if (action != net.sf.saxon.value.Whitespace.COLLAPSE)
				{
					throw new SchemaException("The whiteSpace facet must be {collapse} unless the type is derived from string");
				}
			}
		}

		/// <summary>
		/// Whitespace is applied to values rather than checked, so every value passes.
		/// </summary>
		public override bool testAtomicValue(AtomicValue value)
		{
			return true;
		}

		/// <summary>
		/// Get the value of this constraining facet in the form of a function item.
		/// </summary>
		/// <returns>
		/// a FunctionItem with arity=1 that tests a given atomic value and returns
		/// true if the value satisfies the constraint.
		/// </returns>
		
		public override FunctionItem getFacetAsFunctionItem()
		{
			// The function item has arity 1 and no name, built from this facet.
			WhitespaceFacetCallable callable = new WhitespaceFacetCallable(this);
			return new com.weldelia.functions.hof.CallableFunctionItem((StructuredQName)null, 1, callable, SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}
	}
}
