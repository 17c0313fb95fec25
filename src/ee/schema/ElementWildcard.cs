using System;
using net.sf.saxon.type;
namespace com.weldelia.ee.schema
{
	using EnterpriseConfiguration = com.weldelia.config.EnterpriseConfiguration;
	using Function = net.sf.saxon.om.Function;
	using XPathException = net.sf.saxon.trans.XPathException;
	using SchemaType = net.sf.saxon.type.SchemaType;
	using IntHashSet = net.sf.saxon.z.IntHashSet;

	/// <summary>
	/// An element wildcard within a content model schema tree
	/// </summary>
	[Serializable]
	public class ElementWildcard : Particle
	{

		private Wildcard wildcard;

		public virtual Wildcard getWildcard()
		{
			return wildcard;
		}

		/// <summary>
		/// Method to make an empty copy of this particle.
		/// </summary>
		/// <returns>The copy of the particle</returns>
		public virtual ElementWildcard copy()
		{
			ElementWildcard part = new ElementWildcard(getConfiguration());
			// The copy gets the same wildcard reference as the original, not a new condition.
			part.wildcard = wildcard;
			part.setMinOccurs(getMinOccurs());
			part.setMaxOccurs(getMaxOccurs());
			return part;
		}

		/// <param name="config"> the configuration </param>
		public ElementWildcard(EnterpriseConfiguration config)
		{
			wildcard = new Wildcard();
			wildcard.setConfiguration(config);
			setConfiguration(config);
		}

		/// <param name="wc"> the wildcard condition </param>
		public ElementWildcard(Wildcard wc)
		{
			wildcard = wc;
		}

		/// <param name="wildcard"> </param>
		public virtual void setWildcard(Wildcard wildcard)
		{
			this.wildcard = wildcard;
		}


		/// <summary>
		/// Determine whether this particle is emptiable (that is,
		/// whether its effective minimum occurrence is zero)
		/// </summary>
		/// <returns>true if this particle can match an empty sequence of nodes</returns>
		public override bool isEmptiable()
		{
			return getMinOccurs() == 0;
		}

		public override bool isPointless(ModelGroup container)
		{
			return false;
		}

		public override Term getTerm()
		{
			return wildcard;
		}

		/// <summary>
		/// Fix up the component.
		/// </summary>
		/// <returns>true if fixup has been completed</returns>
		/// <exception cref="SchemaException"></exception>
		public override bool fixup(SchemaCompiler compiler)
		{
			// A wildcard has no reference to resolve, so fixup always succeeds at once.
			setFixupStatus(SchemaComponent.ValidationStatus.VALIDATED);
			return true;
		}

		/// <param name="compiler"> </param>
		/// <exception cref="SchemaException"> </exception>
		public override void compile(SchemaCompiler compiler)
		{
			// no action
		}

		/// <summary>
		/// Get the type associated with the particle within a content model,
		/// if the particle is concerned with matching a given element name.
		/// </summary>
		/// <param name="elementName">the fingerprint of the name of the element being tested</param>
		/// <returns>the corresponding type, if the particle can match an element node with the given
		/// name; otherwise null.</returns>
		public override SchemaType getElementParticleType(int elementName)
		{
			EnterpriseConfiguration config = getConfiguration();
			// A name the wildcard does not match gives null, just as it would for an element
			// particle.
			if (wildcard.matches(elementName, true, config, null))
			{
				if ("skip".Equals(wildcard.getProcessContents()))
				{
					// With skip, any matched element gets AnyType, whatever global declarations
					// exist.
					return AnyType.getInstance();
				}
				else if ("strict".Equals(wildcard.getProcessContents()))
				{
					// With strict, a matched name needs a global declaration in the
					// configuration's schema. Without one the result is null.
					ElementDecl decl = getConfiguration().getSuperSchema().getElementDecl(elementName);
					if (decl == null)
					{
						return null;
					}
					else
					{
						try
						{
							return decl.getType();
						}
						catch (MissingComponentException err)
						{
							// A missing component is rethrown unchecked, as in ElementParticle.
							throw new java.lang.IllegalStateException(err.getMessage());
						}
					}
				}
				else
				{ // processContents = "lax"
					ElementDecl decl = getConfiguration().getSuperSchema().getElementDecl(elementName);
					if (decl == null)
					{
						// With lax, a name that has no global declaration falls back to AnyType
						// instead of null.
						return AnyType.getInstance();
					}
					else
					{
						try
						{
							return decl.getType();
						}
						catch (MissingComponentException err)
						{
							throw new java.lang.IllegalStateException(err.getMessage());
						}
					}
				}
			}
			else
			{
				return null;
			}
		}

		public override int getElementParticleCardinality(int elementName)
		{
			EnterpriseConfiguration config = getConfiguration();
			if (wildcard.matches(elementName, true, config, null))
			{
				// Every matched name gets the wildcard particle's own cardinality.
				return computeParticleCardinality(getMinOccurs(), getMaxOccurs());
			}
			else
			{
				// This value is returned for names the wildcard does not match, the same as in
				// ElementParticle.
				return 8192;
			}
		}

		/// <summary>
		/// Returns <code>true</code> if this particle contains an element wildcard whose
		/// processContents value is other than skip. If so, the content model is very liberal
		/// in its treatment of permitted child elements, and there is no deterministic way of
		/// determining the required element declaration for these elements.
		/// </summary>
		public override bool containsElementWildcard()
		{
			return true;
		}

		/// <summary>
		/// Gather all permitted elements of this content model, including those
		/// that are permitted by a wildcard
		/// </summary>
		/// <param name="result"> The set of element names that is to be augmented with
		/// those element names that satisfy this term (either explicitly or implicitly
		/// as a result of a wildcard) </param>
		/// <param name="ignoreWildcards"> If true, wildcards are ignored completely </param>
		/// <exception cref="SchemaException"> if the particle has not been compiled </exception>
		public override void gatherAllPermittedElements(IntHashSet result, bool ignoreWildcards)
		{
			bool ignore = ignoreWildcards;
			if (!ignore)
			{
				// Unless wildcards are ignored, the wildcard adds only the value -1 and never any
				// element names.
				result.add(-1);
			}
		}

		/// <param name="compiler"> </param>
		/// <exception cref="SchemaException"> </exception>
		public override bool validate(SchemaCompiler compiler)
		{
			return wildcard.validate(compiler);
		}

		/// <exception cref="XPathException"> </exception>
		public override void serializeParticle(SchemaModelSerializer serializer)
		{
			string wcUid = serializer.getId(wildcard, false);
			serializer.startElement("elementWildcard");
			serializer.emitAttribute("minOccurs", "" + getMinOccurs());
			serializer.emitAttribute("maxOccurs", getMaxOccurs() >= 0 ? "" + getMaxOccurs() : "unbounded");
			serializer.emitAttribute("ref", wcUid);
			serializer.endElement();
		}

		/// <summary>
		/// This delegates to the underlying wildcard's own function form.
		/// </summary>
		public virtual Function getTermComponentAsFunction()
		{
			return wildcard.getComponentAsFunction();
		}
	}




} // end of namespace com.weldelia.ee.schema
