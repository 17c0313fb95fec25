/*
 * Represents the whiteSpace facet of a user-defined simple type. setValue parses one of three
 * keywords into an integer action, which getValue, getWhitespaceAction and the function-item
 * callable read back. checkFacetRestriction checks that action against the base type of a
 * restriction and throws SchemaException on a conflict. The facet rejects no individual atomic
 * value; its effect lies in the action it reports.
 */
namespace com.weldelia.ee.schema
{
	
	public class WhitespaceFacet:Facet
	{
		/// <summary>
		/// The three action codes are ordered by strength, so comparing them numerically tells
		/// whether one normalization is weaker than another.
		/// </summary>
		private const int PRESERVE = 0;
		private const int REPLACE = 1;
		private const int COLLAPSE = 2;
		/// <summary>
		/// Compared both with the derived type's fingerprint and with the base's primitive type in
		/// checkFacetRestriction.
		/// </summary>
		private const int XS_STRING = 513;
		
		[IKVM.Attributes.LineNumberTable(new byte[]{159, 163, 104})]
		public WhitespaceFacet()
		{
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.ThrowsAttribute(new System.Type[]{typeof(net.sf.saxon.type.SchemaException)})]
		[IKVM.Attributes.LineNumberTable(new byte[]{159, 182, 109, 105, 109, 105, 109, 137, 159, 6})]
		public virtual void  setValue(System.String value)
		{
			// Matching is exact and case-sensitive; any other string, including a differently
			// cased keyword, throws and leaves action unchanged.
			if (java.lang.String.instancehelper_equals(value, "preserve"))
			{
				action = PRESERVE;
			}
			else if (java.lang.String.instancehelper_equals(value, "replace"))
			{
				action = REPLACE;
			}
			else if (java.lang.String.instancehelper_equals(value, "collapse"))
			{
				action = COLLAPSE;
			}
			else
			{
				System.String message = new java.lang.StringBuilder().append("Invalid whiteSpace facet value: ").append(value).toString();
				throw new net.sf.saxon.type.SchemaException(message);
			}
		}
		
		public override System.String getName()
		{
			return "whiteSpace";
		}
		
		public override bool isConstraining()
		{
			return false;
		}
		
		public override System.String getValue()
		{
			// Returns null for a code outside the three constants, which setValue never stores; an
			// unset facet reads as preserve because action defaults to zero.
			switch (action)
			{
				
				case PRESERVE: 
					return "preserve";
				
				case REPLACE: 
					return "replace";
				
				case COLLAPSE: 
					return "collapse";

				default: 
					return null;

			}
		}
		
		
		public override int getWhitespaceAction()
		{
			return action;
		}

        /// <summary>
        /// Holds PRESERVE, REPLACE or COLLAPSE; internal so the nested callable can read it
        /// directly.
        /// </summary>
        internal int action;
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.ThrowsAttribute(new System.Type[]{typeof(net.sf.saxon.type.SchemaException), typeof(net.sf.saxon.type.ValidationException)})]
		[IKVM.Attributes.LineNumberTable(new byte[]{38, 104, 108, 144, 104, 112, 170, 108, 143, 104, 110, 176, 105, 240, 69})]
		public override void  checkFacetRestriction(UserSimpleType type, net.sf.saxon.type.SimpleType @base, SchemaCompiler compiler)
		{
			// List bases demand collapse, union bases reject the facet entirely, and an
			// AnySimpleType base gets no checks at all.
			if (@base.isListType())
			{
				if (action != COLLAPSE)
				{
					System.String message = "The whiteSpace facet on a list type must be {collapse}";
					throw new net.sf.saxon.type.SchemaException(message);
				}
			}
			else if (@base.isUnionType())
			{
				System.String message = "The whiteSpace facet is not applicable to a union type";
				throw new net.sf.saxon.type.SchemaException(message);
			}
			else if (!(@base is net.sf.saxon.type.AnySimpleType))
			{
				int prim = ((net.sf.saxon.type.AtomicType) @base).getPrimitiveType();
				// A type whose own fingerprint equals XS_STRING passes with any action.
				if (type.getFingerprint() == XS_STRING)
				{
				}
				else if (prim == XS_STRING)
				{
					// For example, replace (1) over a base that collapses (2) fails because 1 < 2,
					// while collapse over a replace base passes.
					if (action < @base.getWhitespaceAction())
					{
						System.String message = "The whiteSpace normalization must not be weaker than that of the base type";
						throw new net.sf.saxon.type.SchemaException(message);
					}
				}
				else if (action != COLLAPSE)
				{
					// Atomic bases whose primitive type is not XS_STRING admit only collapse.
					System.String message = "The whiteSpace facet must be {collapse} unless the type is derived from string";
					throw new net.sf.saxon.type.SchemaException(message);
				}
			}
		}
		
		/// <summary>
		/// The facet does not constrain values, in line with isConstraining returning false, so
		/// every value passes.
		/// </summary>
		public override bool testAtomicValue(net.sf.saxon.value.AtomicValue value)
		{
			return true;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTable(new byte[] { 78, 231, 89 })]
        public override net.sf.saxon.om.Function getFacetAsFunctionItem()
        {
            // Wraps the facet in a one-argument function whose argument names the property to
            // read.
            FacetPropertyCallable callable = new FacetPropertyCallable(this);
            return new net.sf.saxon.functions.CallableFunction(1, callable, net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
        }

        internal class FacetPropertyCallable : java.lang.Object, net.sf.saxon.expr.Callable
		{
			internal WhitespaceFacet facet;
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[IKVM.Attributes.LineNumberTable(128)]
			internal FacetPropertyCallable(WhitespaceFacet facet)
			{
				this.facet = facet;
			}
			
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[IKVM.Attributes.ThrowsAttribute(new System.Type[]{typeof(net.sf.saxon.trans.XPathException)})]
			[IKVM.Attributes.LineNumberTable(new byte[]{80, 110, 159, 122, 159, 9, 142, 190, 157, 157, 189, 147})]
			public virtual net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
			{
				// The first item of the first argument, as a string, selects the property.
				System.String property = arguments[0].head().getStringValue();
				switch (property)
				{
					
					case "class": 
						return new net.sf.saxon.value.StringValue(facet.getName());
					
					case "implementation": 
						return new net.sf.saxon.value.ObjectValue(facet);
					
					case "value": 
						// Unlike getValue, an unrecognized action code falls back to preserve here
						// rather than to null.
						switch (facet.action)
						{
							
							case COLLAPSE: 
								return new net.sf.saxon.value.StringValue("collapse");
							
							case REPLACE: 
								return new net.sf.saxon.value.StringValue("replace");
							
							case PRESERVE: 
							default: 
								return new net.sf.saxon.value.StringValue("preserve");
							
						}
					
					case "fixed": 
						return net.sf.saxon.value.BooleanValue.get(facet.isFixed());
					
				}
				// Any property name other than the four handled above yields an empty sequence.
				return net.sf.saxon.value.EmptySequence.getInstance();
			}
		}
	}
}
