namespace com.weldelia.ee.schema
{
	using SchemaException = net.sf.saxon.type.SchemaException;
	using ValidationFailure = net.sf.saxon.type.ValidationFailure;
	using Err = net.sf.saxon.trans.Err;
	using XPathException = net.sf.saxon.trans.XPathException;
	
	
	
	
	/// <summary>
	/// Holds one enumeration value as written, plus the namespace context needed to interpret it.
	/// </summary>
	public class EnumerationFacet:Facet
	{
		private string value;
		private net.sf.saxon.om.AtomicSequence typedValue = null;
        internal net.sf.saxon.om.NamespaceResolver namespaceContext;
		
		public EnumerationFacet():base()
		{
			namespaceContext = null;
		}
		
		public virtual void  setValue(string value)
		{
			this.value = value;
		}
		
		public virtual void  setNamespaceContext(net.sf.saxon.om.NamespaceResolver map)
		{
			namespaceContext = map;
		}
		
		public override System.String getValue()
		{
			return value;
		}
		
		/// <summary> Get the typed value corresponding to a given string form of the value</summary>
		/// <param name="type">the simple type
		/// </param>
		/// <param name="rules">ConversionRules for this schema
		/// </param>
		/// <returns> the typed value (or if it's namespace-sensitive, the prototype of the typed value)
		/// </returns>
		/// <exception cref="net.sf.saxon.type.SchemaException">if the value is not valid for the given type
		/// </exception>
		public virtual net.sf.saxon.om.AtomicSequence getTypedValue(net.sf.saxon.type.SimpleType type, net.sf.saxon.lib.ConversionRules rules)
		{
			// The typed value is cached on first success and returned for any later type or rules
			// passed in, so the first call decides it; a failed conversion caches nothing.
			if (typedValue != null)
			{
				return typedValue;
			}
			
			try
			{
				typedValue = type.getTypedValue(getValue(), namespaceContext, rules);
				return typedValue;
			}
			catch (XPathException err)
			{
				// Conversion errors surface as schema errors, so callers handle a single exception
				// type.
				throw new SchemaException(err);
			}
		}
		
		/// <summary> Get the name of the restriction</summary>
		/// <returns> the facet name
		/// </returns>
		public override System.String getName()
		{
			return "enumeration";
		}
		
		/// <summary> Get the namespace context for the facet</summary>
		/// <returns> the namespace context. This is needed for facets such as enumeration
		/// whose values may be QNames
		/// </returns>
		public virtual net.sf.saxon.om.NamespaceResolver getNamespaceContext()
		{
			return namespaceContext;
		}
		
		/// <summary> Check that the facet is a valid restriction of the base type</summary>
		/// <param name="type">the built-in type being restricted (only used for diagnostics)
		/// </param>
		/// <param name="base">the base being restricted
		/// </param>
		/// <param name="compiler">provides access to contextual information such as the NamePool
		/// </param>
		/// <exception cref="net.sf.saxon.type.SchemaException"> if the facet is not a valid restriction of the
		/// base type
		/// </exception>
		public override void  checkFacetRestriction(UserSimpleType type, net.sf.saxon.type.SimpleType @base, SchemaCompiler compiler)
		{
			net.sf.saxon.lib.ConversionRules rules = type.getConfiguration().getConversionRules();
			// The rules are copied before the notation set is attached, so the configuration's
			// shared conversion rules are left unchanged by this schema's notations.
			rules = rules.copy();
			rules.setNotationSet(compiler.getPreparedSchema());
			// User atomic bases go through getTypedValue, which also fills the cache; other bases
			// are only validated and leave the cache empty.
			if (@base is UserAtomicType)
			{
				getTypedValue(@base, rules);
			}
			else
			{
				// A QName or NOTATION value cannot be resolved without prefix bindings, so this
				// fails early with a clear message rather than inside validateContent.
				if (namespaceContext == null && @base.isNamespaceSensitive())
				{
					const string msg = "No namespace context available for checking enumeration QName";
					throw new SchemaException(msg);
				}
				// validateContent signals failure by returning a ValidationFailure, not by
				// throwing, hence the null check.
				ValidationFailure err = @base.validateContent(getValue(), namespaceContext, rules);
				if (err != null)
				{
					string msg = "Enumeration value " + Err.wrap(value) + " is not permitted by the base type " + 
						@base.getDescription() + ": " + err.getMessage();
					throw new SchemaException(msg);
				}
			}
		}
		
		/// <summary>
		/// Always true; this override performs no per-value check.
		/// </summary>
		public override bool testAtomicValue(net.sf.saxon.value.AtomicValue value)
		{
			return true;
		}

        public override net.sf.saxon.om.Function getFacetAsFunctionItem()
        {
            throw new java.lang.UnsupportedOperationException();
        }
    }
}
