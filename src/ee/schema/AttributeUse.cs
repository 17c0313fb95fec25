using System;


using System.Linq;


namespace com.weldelia.ee.schema
{
	using Callable = net.sf.saxon.expr.Callable;
	using StaticProperty = net.sf.saxon.expr.StaticProperty;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using CallableFunction = net.sf.saxon.functions.CallableFunction;
	using StringValue = net.sf.saxon.value.StringValue;
	using EmptySequence = net.sf.saxon.value.EmptySequence;
	using AtomicSequence = net.sf.saxon.om.AtomicSequence;
	using Function = net.sf.saxon.om.Function;
	using NamespaceResolver = net.sf.saxon.om.NamespaceResolver;
	using Sequence = net.sf.saxon.om.Sequence;
	using StandardNames = net.sf.saxon.om.StandardNames;
	using SchemaComponent = net.sf.saxon.type.SchemaComponent;
	using SimpleType = net.sf.saxon.type.SimpleType;
	using Err = net.sf.saxon.trans.Err;
	using EnterpriseConfiguration = com.weldelia.config.EnterpriseConfiguration;
	
	/// <summary> Class defining the compiled attribute use</summary>
	
	public sealed class AttributeUse:SimpleComponentReference, ComponentWithValueConstraint, UserSchemaComponent
	{
		/// <summary>
		/// The defaults give an optional use whose inheritability is taken from the attribute
		/// declaration, using the -1 encoding described on the inheritable field.
		/// </summary>
		private void  InitBlock()
		{
			useFlag = OPTIONAL;
			inheritable = - 1;
		}
		public Function getComponentAsFunction()
		{
			// The returned function takes one argument, a property name. Its first item is matched
			// exactly, and any other name yields an empty sequence.
			Callable c = new AnonymousCallable(this);
			return new CallableFunction(1, c, SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}

        private sealed class AnonymousCallable : Callable
        {
            private readonly AttributeUse _outer;

            internal AnonymousCallable(AttributeUse outer)
            {
                _outer = outer;
            }

            public Sequence call(XPathContext context, Sequence[] arguments) {
		        string propertyName = arguments[0].head().getStringValue();
		        if ("class".Equals(propertyName)) {
			        return new StringValue("Attribute Use");
		        } else if ("implementation".Equals(propertyName)) {
			        return new net.sf.saxon.value.ObjectValue(_outer);
		        } else if ("required".Equals(propertyName)) {
			        return net.sf.saxon.value.BooleanValue.get(_outer.isRequired());
		        } else if ("attribute declaration".Equals(propertyName)) {
			        // This needs a resolved reference, because getAttributeDeclaration throws
			        // MissingComponentException otherwise. The inheritable property can throw too
			        // when it defers to the declaration.
			        return _outer.getAttributeDeclaration().getComponentAsFunction();
		        } else if ("value constraint".Equals(propertyName)) {
			        return _outer.getValueConstraintAsFunction(_outer);
		        } else if ("inheritable".Equals(propertyName)) {
			        return net.sf.saxon.value.BooleanValue.get(_outer.isInheritable());
		        } else {
			        return EmptySequence.getInstance();
		        }
	        }
        }
		/// <summary>Check that the component is valid</summary>
		public bool validate(SchemaCompiler compiler)
		{
			// Order matters here: the reference must resolve and its declaration must validate
			// before the declaration's type is read for the checks below.
			tryToResolve(compiler);
			if (!isResolved())
				return false;
			AttributeDecl target = (AttributeDecl) getTarget();
			    
			bool targetValid = target.validate(compiler);
			if (!targetValid)
				return false;
			SimpleType declTypeXS = target.getType();
			
            if (compiler.getLanguageVersion() == 10) {
			    // In XSD 1.0, an attribute of type xs:ID must not have a fixed or default value
			    if (getFixedValue() != null || getDefaultValueLexicalForm() != null) {
				    // Comparing the built-in base type catches types derived from xs:ID as well as
				    // xs:ID itself.
				    if (declTypeXS.getBuiltInBaseType().getFingerprint() == StandardNames.XS_ID) {
					    compiler.error("An attribute of type xs:ID must have no fixed or default value", this);
					    return false;
				    }
			    }
			}

			if (valueConstraint != null)
			{
				// The constraint's typed value is built against the declaration's type and this
				// use's namespace resolver. A lexical form that is invalid for that type therefore
				// fails here, before any fixed values are compared.
				bool ok = valueConstraint.makeTypedValue(compiler, declTypeXS, namespaceResolver, this);
				if (!ok)
					return false;
			}
			
			// These checks apply only when the declaration has a fixed value. A use with its own
			// fixed value on a declaration without one passes.
			AtomicSequence attFixed = target.getFixedValue();
			if (attFixed != null)
			{
				// check that the attribute use has no default
				if (getDefaultValueLexicalForm() != null)
				{
					compiler.error("An attribute reference " + Err.wrap( getDisplayName(), Err.ATTRIBUTE ) + " cannot have a default value" + " if the attribute declaration has a fixed value", this);
					return false;
				}
				// and check that if the use has a fixed value, it's the same as the declaration
				AtomicSequence useFixed = getFixedValue();
				// Values are compared as schema-comparable values, not lexical forms, so for an
				// xs:integer type "1" and "01" count as the same fixed value.
				if (useFixed != null && !useFixed.getSchemaComparable().Equals(attFixed.getSchemaComparable()))
				{
					compiler.error("The attribute reference " + Err.wrap( getDisplayName(), Err.ATTRIBUTE ) + " and the corresponding" + " declaration have different fixed values", this);
					return false;
				}
			}
			return true;
		}
		
		/// <summary>Get the display name of the attribute used;
		/// used primarily for diagnostics<br/></summary>
		/// <returns>the display name<br/></returns>
		
		public string getDisplayName()
		{
			return getTargetComponentName().getDisplayName();
		}
		

		/// <summary>Get the attribute declaration to which this attribute use refers.<br/></summary>
		/// <returns>The XSAttributeDecl referenced by this attribute use<br/></returns>
		/// <exception cref="net.sf.saxon.type.MissingComponentException">when the component is not yet available<br/></exception>
		
		public AttributeDecl getAttributeDeclaration()
		{
			return (AttributeDecl) getTarget();
		}
		

		/// <summary>Is the use optional?<br/></summary>
		/// <returns>true if optional.<br/></returns>
		
		public bool isOptional()
		{
			return useFlag == OPTIONAL;
		}
		
		/// <summary>Is the use prohibited?<br/></summary>
		/// <returns>true if prohibited.<br/></returns>
		
		public bool isProhibited()
		{
			return useFlag == PROHIBITED;
		}
		
		/// <summary>Is the use required?<br/></summary>
		/// <returns>true if required<br/></returns>
		
		public bool isRequired()
		{
			return useFlag == REQUIRED;
		}

        
        /// <summary>Is this attribute inheritable? If not set on the use, the attribute declaration decides.<br/></summary>
        /// <returns>true if the attribute is inheritable<br/></returns>
        /// <exception cref="net.sf.saxon.type.MissingComponentException">if we don't yet know<br/></exception>
        
        public bool isInheritable()
        {
            // Any value other than 0 or 1 defers to the declaration, which needs the reference to
            // be resolved.
            switch (inheritable)
            {
                case 0:
                    return false;
                case 1:
                    return true;
                default:
                    return ((AttributeDecl) getTarget()).isInheritable();
            }
        }
		
		
		/// <summary>Get the fixed value of this component, if any.<br/></summary>
		/// <returns>The fixed value, or null if there is none<br/></returns>
        
		public AtomicSequence getFixedValue()
		{
            return ComponentWithValueConstraint.__DefaultMethods.getFixedValue(this);
		}
		
		/// <summary>Get the default value of the attribute use, as declared in the reference, or the underlying declaration.<br/></summary>
		/// <returns>the default value in string form, or null if there is none.<br/></returns>
        /// <exception cref="net.sf.saxon.type.MissingComponentException">if this is a reference that has not been resolved<br/></exception>
        
		public string getUnderlyingDefaultValue()
		{
			// A default on the use takes precedence over one on the declaration.
			if (getDefaultValueLexicalForm() == null)
			{
				AttributeDecl target = (AttributeDecl) getTarget();
				return (target == null)?null:target.getDefaultValueLexicalForm();
			}
			else
			{
				return getDefaultValueLexicalForm();
			}
		}
		
		/// <summary>Get the fixed value of the attribute use,
        /// as declared in the reference, or the underlying declaration.<br/></summary>
		/// <returns>the fixed value, or null if there is none.<br/></returns>
        /// <exception cref="net.sf.saxon.type.MissingComponentException">if this is a reference that has not been resolved<br/></exception>
        
		public AtomicSequence getUnderlyingFixedValue()
		{
			// A fixed value on the use takes precedence over one on the declaration.
			if (getFixedValue() == null)
			{
				AttributeDecl target = (AttributeDecl) getTarget();
				return (target == null)?null:target.getFixedValue();
			}
			else
			{
				return getFixedValue();
			}
		}
		
		/// <summary>Serialize the attribute use component for use in a client-side stylesheet component.<br/></summary>
		/// <param name="serializer">The SchemaModelSerializer object that is serializing the attribute use component<br/></param>
		/// <exception cref="net.sf.saxon.trans.XPathException">if serialization fails.<br/></exception>
		
		public void  serialize(SchemaModelSerializer serializer)
		{
			// A prohibited use writes no element at all, so a reader sees it only as absent.
			if (!isProhibited())
			{
				// if it's prohibited, there's nothing to do
				
				serializer.startElement("attributeUse");
                serializer.emitAttribute("required", (isRequired()?"true":"false"));
                // The effective value is written, so a use that defers to its declaration needs a
                // resolved reference here, as does the ref attribute below.
                serializer.emitAttribute("inheritable", (isInheritable()?"true":"false"));
				serializer.emitAttribute("ref", serializer.getId(getAttributeDeclaration(), false));
				if (getDefaultValueLexicalForm() != null)
				{
					// The lexical default is written as an attribute in addition to whatever the
					// value constraint serializes below.
					serializer.emitAttribute("default", getDefaultValueLexicalForm());
				}
				if (getValueConstraint() != null)
				{
					getValueConstraint().serialize(serializer);
				}
				serializer.endElement();
			} 
		}
		

		public AttributeGroupDecl getContainingAttributeGroupDecl()
		{
			return containingAttributeGroupDecl;
		}
		
		/// <summary>Get the default value for the attribute use in lexical form.<br/></summary>
		/// <returns>the default value in string form, or null if there is no default<br/></returns>
        
		public string getDefaultValueLexicalForm()
		{
            return ComponentWithValueConstraint.__DefaultMethods.getDefaultValueLexicalForm(this);
        }
		
		public void  setContainingAttributeGroupDecl(AttributeGroupDecl containingAttributeGroupDecl)
		{
			this.containingAttributeGroupDecl = containingAttributeGroupDecl;
		}
		
		public NamespaceResolver getNamespaceResolver()
		{
			return namespaceResolver;
		}
		
		public void  setNamespaceResolver(NamespaceResolver resolver)
		{
			namespaceResolver = resolver;
		}
		
		public void  setUse(short value)
		{
			// No range check is made. getUse and getCardinality treat any value other than
			// PROHIBITED or REQUIRED as optional.
			useFlag = value;
		}
		
		public void  setValueConstraint(ValueConstraint vc)
		{
			valueConstraint = vc;
		}
		
		public void  setInheritable(int inherit)
		{
			// The expected values are 0, 1 or -1, as described on the inheritable field. Any other
			// value behaves like -1.
			inheritable = inherit;
		}
		
		
		public override void  tryToResolve(SchemaCompiler compiler)
		{
			base.tryToResolve(compiler);
			if (isResolved())
			{
				// After each successful resolution, a local declaration is tied to this use's
				// containing attribute group. That group may be null when the use is not inside a
				// group.
				AttributeDecl ad = (AttributeDecl) target;
				if (!ad.isGlobal())
				{
					ad.setContainingAttributeGroup(getContainingAttributeGroupDecl());
				}
			}
		}
		
		/// <summary>Get the value constraint defined directly on this attribute use, if any.<br/></summary>
		/// <returns>The <code>ValueConstraint</code>, or null if there is none<br/></returns>
        
		public ValueConstraint getValueConstraint()
		{
			return valueConstraint;
		}
		
		/// <summary>Get the ValueConstraint's Function. If the ValueConstraint is null, empty sequence is returned.<br/></summary>
		/// <returns>reference to the function<br/></returns>
		
		public Sequence getValueConstraintAsFunction( ComponentWithValueConstraint vc)
		{
			return ComponentWithValueConstraint.__DefaultMethods.getValueConstraintAsFunction(this, vc);
		}
		
		/// <summary>Do validity checking on the component. This includes resolving references
		/// to other components. If an intrinsically invalid component is
		/// encountered, the component is left in an invalid state (the fixup() method
		/// returning false); but if any references remain to other components, they must
		/// remain as references (which may be dangling).<br/></summary>
		/// <param name="compiler">for accessing global schema components<br/></param>
		/// <returns>true if the fixup is successful, false if the component is in error.<br/></returns>
		public override bool fixup(SchemaCompiler compiler)
		{
			PreparedSchema.validateReference(this, compiler, false);
            setValidationStatus(SchemaComponent.ValidationStatus.VALIDATED);
			return true;
		}
		
		/// <summary>Use="prohibited".<br/></summary>
		/// <seealso cref="getUse()">Use="prohibited".</seealso> 
		public const short PROHIBITED = 4;

		public string getUse()
		{
			switch (useFlag)
			{
				case PROHIBITED:
					return "prohibited";
					
				case REQUIRED:
					return "required";
					
				default:
					return "optional";
					
			}
		}

		/// <summary>
		/// This maps the use onto occurrences of the attribute: prohibited allows none, required
		/// allows exactly one, and optional allows zero or one.
		/// </summary>
		public int getCardinality()
		{
			switch (useFlag)
			{
				case PROHIBITED:
					return StaticProperty.EMPTY;
					
				case REQUIRED:
					return StaticProperty.EXACTLY_ONE;
					
				default:
					return StaticProperty.ALLOWS_ZERO_OR_ONE;
					
			}
			
		}
		
		/// <summary>Use="required".<br/></summary>
		/// <seealso cref="getUse()">Use="required".</seealso> 
		public const short REQUIRED = 5;
		
		/// <summary>Use="optional" which means that the optional attribute can be absent, or present with any value. It may or may not
		/// have a default; that is taken care of elsewhere.<br/></summary>
		/// <seealso cref="getUse()">Use="optional".</seealso> 
		public const short OPTIONAL = 3;
		
		/// <summary>How the attribute may be used: one of OPTIONAL, REQUIRED, PROHIBITED.<br/></summary>
		
		private short useFlag;
		
		private ValueConstraint valueConstraint;
		
		private net.sf.saxon.om.NamespaceResolver namespaceResolver;
		
		/// <summary>The attribute group declaration that contains this attribute use, if it exists.<br/></summary>
		private AttributeGroupDecl containingAttributeGroupDecl;
		
		/// <summary>inheritable flag: 0 = no, 1 = yes, -1 = taken from the attribute declaration</summary>
		private int inheritable;
		
		public ValueConstraint getFixedValueConstraint()
		{
            return ComponentWithValueConstraint.__DefaultMethods.getFixedValueConstraint(this);
		}
		
		
		public ValueConstraint getDefaultValueConstraint()
		{
			return ComponentWithValueConstraint.__DefaultMethods.getDefaultValueConstraint(this);
		}
		
		public string getFixedValueLexicalForm()
		{
			return ComponentWithValueConstraint.__DefaultMethods.getFixedValueLexicalForm(this);
		}
		
		/// <summary>Get the default value of this component, if any.<br/></summary>
		/// <returns>The default value, or null if there is no default value specification.<br/></returns>
		
		public AtomicSequence getDefaultValue()
		{
            return ComponentWithValueConstraint.__DefaultMethods.getDefaultValue(this);
		}

		/// <summary>Constructor</summary>
		public AttributeUse(EnterpriseConfiguration config)
		{
			InitBlock();
			setConfiguration(config);
			symbolSpace = 802;
		}
	}
}
