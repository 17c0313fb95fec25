using System.Collections.Generic;

using System.Linq;


namespace com.weldelia.ee.schema
{
	using StructuredQName = net.sf.saxon.om.StructuredQName;
	using StandardNames = net.sf.saxon.om.StandardNames;
	using SchemaException = net.sf.saxon.type.SchemaException;
	using SchemaComponent = net.sf.saxon.type.SchemaComponent;
	using Err = net.sf.saxon.trans.Err;
	using EnterpriseConfiguration = com.weldelia.config.EnterpriseConfiguration;
	
	/// <summary>An attribute group reference.<br/></summary>
	
	public sealed class AttributeGroupReference:SchemaStructure, ComponentReference
	{
		
		/// <summary>
		/// The reference counts as resolved once a target has been stored; a dangling reference
		/// never does.
		/// </summary>
		public bool isResolved()
		{
			return target != null;
		}
		
		public bool isDangling()
		{
			return dangling;
		}
		
		/// <summary>Get the symbol space of the referenced object.<br/></summary>
		/// <returns>The symbol space for attribute groups.<br/></returns>
		
		public int getSymbolSpace()
		{
			return 805;
		}
		
		/// <summary>Get the attribute wildcard associated with this attribute group reference. If necessary,
		/// extend or restrict the wildcard defined by this attribute group definition with the wildcard associated
		/// with the referenced attribute group definition. Return null if the resulting wildcard is not satisfiable.<br/></summary>
		/// <returns>The attribute wildcard associated with this attribute group definition, taking into account any
		/// derivation from other attribute group definitions. Return null if there is no wildcard, or if the derived
		/// wildcard is not satisfiable.<br/></returns>
		/// <param name="compiler">for error reporting<br/></param>
		/// <exception cref="net.sf.saxon.type.MissingComponentException">if the target of the reference cannot be resolved<br/></exception>
		
		public AttributeWildcard getAttributeWildcard(SchemaCompiler compiler)
		{
			// Starts with an empty stack of groups in progress, so the outermost call sees no
			// cycle yet.
			return getAttributeWildcard(compiler, new java.util.Stack());
		}

        /// <summary>Get the attribute wildcard associated with this attribute group reference. If necessary,
        /// extend or restrict the wildcard defined by this attribute group definition with the wildcard associated
        /// with the referenced attribute group definition. Return null if the resulting wildcard is not satisfiable.<br/></summary>
        /// <returns>The attribute wildcard associated with this attribute group definition, taking into account any
        /// derivation from other attribute group definitions. Return null if there is no wildcard, or if the derived
        /// wildcard is not satisfiable.<br/></returns>
        /// <param name="compiler">for error reporting<br/></param>
        /// <param name="stack">the attribute group declarations already being processed<br/></param>
        /// <exception cref="net.sf.saxon.type.MissingComponentException">if the target of the reference cannot be resolved<br/></exception>
        
		protected internal AttributeWildcard getAttributeWildcard(SchemaCompiler compiler, java.util.Stack stack)
		{
			// Resolution is attempted again here. Once the reference is marked dangling,
			// tryToResolve does nothing, so this throws on every later call.
			tryToResolve(compiler);
			if (target == null)
			{
				throw new MissingComponentExceptionImpl(this);
			}
			// A target already on the stack is being processed further up this call chain.
			// Returning null here stops the recursion, which would otherwise never end for
			// circular groups.
			return (stack.contains(target)?null:target.getAttributeWildcard(compiler, stack));
		}
		
		/// <summary>Get the referenced attribute group definition. Not available until after fixup.<br/></summary>
		/// <returns>The XSAttributeGroupDecl.<br/></returns>
		/// <exception cref="net.sf.saxon.type.MissingComponentException">when the attribute group has not yet been resolved<br/></exception>
		
		public SchemaComponent getTarget()
		{
			if (target == null)
			{
				throw new MissingComponentExceptionImpl(this);
			}
			return target;
		}
		
		/// <summary>Check that the component is valid, performing fixup first if it has not yet been done.<br/></summary>
		/// <param name="compiler">for accessing global schema components<br/></param>
		/// <returns>true if the component is valid<br/></returns>
		/// <exception cref="net.sf.saxon.type.SchemaException">if schema processing failed<br/></exception>
		
		public bool validate(SchemaCompiler compiler)
		{
			// Fixup runs only on the first call. After that the stored fixup status decides the
			// result, and INVALID stays invalid.
			if (getFixupStatus() == SchemaComponent.ValidationStatus.UNVALIDATED)
			{
				// A SchemaException from fixup, such as a circular definition, propagates out of
				// here without any status being set.
				bool ok = fixup(compiler);
				if (ok)
				{
					setFixupStatus(SchemaComponent.ValidationStatus.VALIDATED);
					setValidationStatus(SchemaComponent.ValidationStatus.VALIDATED);
					return true;
				}
				setFixupStatus(SchemaComponent.ValidationStatus.INVALID);
				setValidationStatus(SchemaComponent.ValidationStatus.INVALID);
				return false;
			}
			if (getFixupStatus() == SchemaComponent.ValidationStatus.INVALID)
			{
				setValidationStatus(SchemaComponent.ValidationStatus.INVALID);
				return false;
			}
			setValidationStatus(SchemaComponent.ValidationStatus.VALIDATED);
			return true;
		}
		
		/// <summary>Find cycles in the definition of the attribute group. Strictly, this is only necessary
        /// for a version 1.0 schema, because version 1.1 recognizes the concept of "prohibitions"</summary>
        /// <param name="references">the stack of attribute groups containing references to this one<br/></param>
        /// <param name="compiler">for reporting errors<br/></param>
        /// <exception cref="net.sf.saxon.type.SchemaException">if a cycle is found<br/></exception>
        
		public override void  lookForCycles(java.util.Stack references, SchemaCompiler compiler)
		{
			if (compiler.getLanguageVersion() == 11)
			{
				// Cycles in attribute group definitions are allowed in 1.1
				return;
			}
			try {
				// This check comes before the push, so finding this reference on the stack means
				// the chain of groups has led back to it.
				if ( references.contains( this ) ) {
					throw new SchemaException("The definition of attribute group " + Err.wrap( getTargetComponentName().getDisplayName() ) + " is circular");
				}
				StructuredQName name = getTargetComponentName();
				if (name != null)
				{
					AttributeGroupDecl ag = compiler.getPreparedSchema().getAttributeGroup( name );
					if (ag != null) {
						// The reference is pushed for the length of the descent, so the referenced
						// group and the groups it refers to can detect a return to it. It is
						// popped on normal return.
						references.push( this );
						ag.lookForCycles( references, compiler );
						references.pop();
					}
				}
			} catch(SchemaException) {
				// On any SchemaException, including one raised deeper in the chain, the target
				// name is replaced by the empty structured name before the exception is rethrown.
				setTargetComponentName(StandardNames.EMPTY_STRUCTURED_QNAME);
				throw;
			}
		}

        public void setTargetComponentName(StructuredQName target)
        {
            this.qName = target;
        }
		
		/// <summary>Try to resolve the target of this reference in a given schema. One reason for failure is that
		/// the referenced object has not yet been loaded, in which case the caller should load it and then retry.
		/// It can also fail if the referenced object is not present.<br/></summary>
		/// <param name="compiler">the schema compiler<br/></param>
		
		public void  tryToResolve(SchemaCompiler compiler)
		{
			// A dangling reference is never looked up again, even if the component becomes
			// available later.
			if (!dangling)
			{
				if (compiler != null)
				{
					// The user's prepared schema is searched first, and only while no target is
					// held. Without a compiler this step is skipped.
					PreparedSchema schema = compiler.getPreparedSchema();
					if (target == null)
					{
						target = schema.getAttributeGroup(getTargetComponentName());
					}
				}
				if (target == null)
				{
                    // As a special case, the target could be in the built-in schema
					target = getConfiguration().getSuperSchema().getAttributeGroup(getTargetComponentName());
				}
				if (target == null)
				{
					// if the target wasn't found, we won't try again
					dangling = true;
				}
			}
		}

        /// <summary>Do validity checking on the component. This includes resolving references
        /// to other components. If an intrinsically invalid component is
        /// encountered, the component is left in an invalid state (the fixup() method
        /// returning false); but if any references remain to other components, they must
        /// remain as references (which may be dangling).<br/></summary>
        /// <param name="compiler">for accessing global schema components<br/></param>
        /// <returns>true if the fixup is successful, false if the component is in error.<br/></returns>
        /// <exception cref="net.sf.saxon.type.SchemaException">when circularity is found<br/></exception>
		public override bool fixup(SchemaCompiler compiler)
		{
			// A null result marks the reference invalid and skips the cycle check, since there is
			// no group to descend into.
			AttributeGroupDecl master = (AttributeGroupDecl) PreparedSchema.validateReference( this, compiler, false );
			if (master == null) {
				setFixupStatus(SchemaComponent.ValidationStatus.INVALID);
				return false;
			}
			// The cycle check runs only after the target is known to exist. In a 1.0 schema it
			// throws for a circular group rather than returning false.
			lookForCycles(new java.util.Stack(), compiler);
			setFixupStatus(SchemaComponent.ValidationStatus.VALIDATED);
			setValidationStatus(SchemaComponent.ValidationStatus.VALIDATED);
			return true;
		}

        public override void elaborate(SchemaCompiler compiler)
        {
        }

        /// <summary>Get the name of the component referenced. May return null if the referenced component does not have a name.<br/></summary>
        /// <returns>the name of the component referenced<br/></returns>
        
		public StructuredQName getTargetComponentName()
		{
			return qName;
		}
		private StructuredQName qName;
		
		/// <summary>The referenced component. May be null if dangling, or if the owner has
		/// not yet been fixed up.<br/></summary>
		private AttributeGroupDecl target;
		
		/// <summary>If the referenced component could not be found, this variable is set to true and
		/// retrieval is not attempted again.<br/></summary>
		private bool dangling;
		
		/// <summary>Construct a reference to an attribute group definition<br/></summary>
		/// <param name="config">the schema context<br/></param>
		/// <param name="target">the name of the attribute group definition being referenced<br/></param>
		
		public AttributeGroupReference(EnterpriseConfiguration config, StructuredQName target)
		{
			dangling = false;
			setConfiguration(config);
			setTargetComponentName(target);
		}
	}
}
