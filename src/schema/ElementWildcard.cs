using System;
using com.weldelia.config;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.z;

namespace com.weldelia.schema{

	[Serializable]
	public class ElementWildcard:Particle
	{
		//  local representation of an element wildcard {@code <xs:any>}

		private Wildcard wildcard;
		
		public virtual Wildcard getWildcard(){
			return wildcard;
		}
		
		public virtual ElementWildcard copy() {
			ElementWildcard el = new ElementWildcard(getConfiguration());
			// The copy shares this Wildcard instance, which replaces the fresh one its constructor
			// made. Changes to the wildcard therefore affect both particles.
			el.wildcard = this.wildcard;
			el.setMinOccurs(getMinOccurs());
			el.setMaxOccurs(getMaxOccurs());
			return el;		
			
		}
		
		
		/// <summary>
		/// This constructor returns an {@link ElementWildcard} with an empty {@link Wildcard}.
		/// </summary>
		/// <param name="config">the schema configuration</param>		
		public ElementWildcard(EnterpriseConfiguration config):base(){
			{
				this.wildcard = new Wildcard();
				this.wildcard.setConfiguration(config);
				setConfiguration(config);
			}
		}
		
		/// <summary>
		/// This constructor creates an {@link ElementWildcard} with a defined {@link Wildcard}.
		/// </summary>
		/// <param name="wc">the element wildcard</param>
		public ElementWildcard(Wildcard wc):base(){
			{
				this.wildcard = wc;
			}
		}
		



		public virtual void  setWildcard(Wildcard wildcard)
		{
			this.wildcard = wildcard;
		}

		//implementations of the generic Particle methods


		public override bool isEmptiable()
		{
			// Emptiable only through minOccurs 0, since the wildcard term itself is not consulted.
			return getMinOccurs() == 0;
		}
		
		public override bool isPointless(ModelGroup container)
		{
			// A wildcard particle is never pointless, whatever its container.
			return false;
		}

		public override Term getTerm()
		{
			return wildcard;
		}
		
		///<summary>
		/// Fixup the wildcard
		/// </summary>
        public override bool fixup(SchemaCompiler compiler) {			
			// There is no reference to resolve, so fixup always succeeds.
			setFixupStatus(SchemaComponent.VALIDATED);
			return true;
		}
		
		///<summary>
		/// Compile the {@link ElementWildcard} which is a container for a {@link Wildcard}.
		/// </summary>
		/// <param name="compiler"> the schema compiler</param>
        public override void compile(SchemaCompiler compiler) {
		}

		public override SchemaType getElementParticleType(int fingerprint)
		{
			// (potential) match the wildcard against the target name
            EnterpriseConfiguration config = getConfiguration();

            // Returns null when the name does not match the wildcard. It also returns null under
            // strict processing when the super schema has no declaration for the name. Only the
            // super schema is searched for declarations.
            if (wildcard.matches(fingerprint, true, config, (UserComplexType) null))
			{
				if ("skip".Equals(wildcard.getProcessContents()))
				{
					return AnyType.getInstance();
				}
				else if ("strict".Equals(wildcard.getProcessContents()))
				{
                    ElementDecl decl = getConfiguration().getSuperSchema().getElementDecl(
                            fingerprint);
					if (decl == null)
					{
						return null;
					}
					try
					{
						return decl.getType();
					}
					catch (UnresolvedReferenceException err)
					{
						// An unresolved declaration type is rethrown as an unchecked
						// IllegalStateException.
						throw new java.lang.IllegalStateException(err.getMessage());
					}
				}
				else
				{
				    // lax
				    ElementDecl decl = getConfiguration().getSuperSchema().getElementDecl(fingerprint);
					if (decl == null)
					{
						// No actual declaration exists: behave as if processContents="skip"
						return AnyType.getInstance();
					}
					try
					{
					    return decl.getType();
					}
					catch (UnresolvedReferenceException err)
					{
					    throw new java.lang.IllegalStateException(err.getMessage());
					}
				}
			}
			else
			{
				return null;
			}
		}

		
		
		
		public override int getElementParticleCardinality(int fingerprint)
		{
			// (potential) match the wildcard against the target name
			EnterpriseConfiguration config = getConfiguration();
            if (wildcard.matches(fingerprint, true, config, (UserComplexType) null))
			{
				return Particle.computeParticleCardinality(getMinOccurs(), getMaxOccurs());
			}
			else
			{
				// A name outside the wildcard can occur zero times here.
				return StaticProperty.ALLOWS_ZERO;
			}
		}
		
		public override bool containsElementWildcard()
		{
			return true;
		}
		
		/// <exception cref="SchemaException">if an error occurs</exception>
		public override void gatherAllPermittedElements(IntHashSet result, bool ignoreWildcards)
		{
			int d = ignoreWildcards ? 1 : 0;
			if (d == 0)
			{
				// Unless wildcards are ignored, -1 is added to the set in place of any element
				// name.
				result.add(-1);
			}
		}

		public override bool validate(SchemaCompiler compiler)
		{
			return wildcard.validate(compiler);
		}

		/// <exception cref="XPathException">if an error occurs while serializing</exception>
		public override void serializeParticle(SchemaModelSerializer serializer)
		{
			string d = serializer.getId(wildcard, false);
			serializer.startElement("elementWildcard");
			serializer.emitAttribute("minOccurs", "" + getMinOccurs());
			serializer.emitAttribute("maxOccurs", getMaxOccurs() >= 0 ? "" + getMaxOccurs() : "unbounded");
			serializer.emitAttribute("ref", d);
			serializer.endElement();
		}

        public virtual FunctionItem getTermComponentAsFunction()
        {
            return wildcard.getComponentAsFunction();
        }
    }
}
