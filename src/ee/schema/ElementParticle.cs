using System;
using net.sf.saxon.type;
namespace com.weldelia.ee.schema
{
	using EnterpriseConfiguration = com.weldelia.config.EnterpriseConfiguration;
	using XPathException = net.sf.saxon.trans.XPathException;
	using SchemaType = net.sf.saxon.type.SchemaType;
	using IntHashSet = net.sf.saxon.z.IntHashSet;
	using MissingComponentException = net.sf.saxon.type.MissingComponentException;

	/// <summary>
	/// An element particle within a content model schema tree
	/// </summary>
	[Serializable]
	public class ElementParticle : Particle
	{

		/// <summary>
		/// A new particle starts with minOccurs and maxOccurs both 1, so a reference with neither
		/// attribute matches exactly one element.
		/// </summary>
		public ElementParticle(EnterpriseConfiguration config, javax.xml.transform.SourceLocator locator)
		{
			setMinOccurs(1);
			setMaxOccurs(1);
			setLocator(locator);
			setConfiguration(config);
			symbolSpace = 801;
		}

		/// <summary>
		/// Method to make an empty copy of this particle.
		/// </summary>
		/// <returns>The copy of the particle</returns>
		public virtual ElementParticle copy()
		{
			// The copy has no locator, so errors reported against it carry no source position. Its
			// target must already be set, because setReference reads the declaration's name.
			ElementParticle part = new ElementParticle(getConfiguration(), null);
			part.setTargetComponentName(getTargetComponentName());
			part.setReference((ElementDecl)target);
			part.setMinOccurs(getMinOccurs());
			part.setMaxOccurs(getMaxOccurs());
			return part;
		}

		/// <summary>
		/// Set a reference to the declaration
		/// </summary>
		/// <param name="declaration">the declaration of the element referenced by this particle</param>
		public virtual void setReference(ElementDecl declaration)
		{
			setTargetComponentName(declaration.getComponentName());
			setTarget(declaration);
		}

		/// <summary>
		/// Get the name of the element for matching at run-time.
		/// Note that this will return the name even if the declaration has not yet been resolved.
		/// </summary>
		/// <returns>the local part of the name.</returns>
		public virtual string getName()
		{
			// This reads the stored component name, not the target, so it works before the
			// reference is resolved.
			return getTargetComponentName().getLocalPart();
		}

		/// <summary>
		/// Get the target of the reference. The target must have been previously resolved
		/// </summary>
		/// <returns>the target of the element particle</returns>
		/// <exception cref="MissingComponentException">if the cross-reference has not been resolved</exception>
		public virtual ElementDecl getDeclaration()
		{
			return (ElementDecl)getTarget();
		}

		public virtual string getDisplayName()
		{
			return getTargetComponentName().getDisplayName();
		}

		/// <summary>
		/// Get the URI of the target namespace of this particle
		/// </summary>
		/// <returns>for a global particle (one whose parent is a Schema), the target namespace;
		/// for a local particle, return the empty string, indicating that the name of the particle is
		/// unqualified</returns>
		public virtual string getNamespaceURI()
		{
			return getTargetComponentName().getURI();
		}

		public override bool isEmptiable()
		{
			return getMinOccurs() == 0;
		}

		/// <summary>
		/// Determine whether the particle is pointless at a consistency assessment
		/// Only model groups are relevant
		/// </summary>
		/// <param name="container">the group containing the particle</param>
		/// <returns>true if the particle makes no semantic difference to the effect of the containing
		/// group</returns>
		public override bool isPointless(ModelGroup container)
		{
			// An element particle always constrains the content, so it is never pointless in its
			// containing group.
			return false;
		}

		/// <summary>
		/// Look for part of the particle of the group that refers back to an element containing
		/// the particle (directly or indirectly)
		/// </summary>
		/// <param name="references"> the names of element declarations being fixed up at the time </param>
		public override void lookForCycles(java.util.Stack references, SchemaCompiler compiler)
		{
			// This only tries to resolve the reference. Cycle detection through the declaration's
			// own content is not done here.
			tryToResolve(compiler);
		}

		/// <summary>
		/// Fix up the component.
		/// </summary>
		/// <param name="compiler">compiler.</param>
		/// <returns>true if fixup has been completed</returns>
		/// <exception cref="SchemaException">if fixup fails.</exception>
		public override bool fixup(SchemaCompiler compiler)
		{
			bool ok = true;
			// Fixup runs once. A re-entrant call, such as one made through a recursive content
			// model, finds VALIDATING, skips resolution and returns true, so the recursion ends.
			if (getFixupStatus() == SchemaComponent.ValidationStatus.UNVALIDATED)
			{
				setFixupStatus(SchemaComponent.ValidationStatus.VALIDATING);
				ElementDecl decl = (ElementDecl)PreparedSchema.validateReference(this, compiler, false);
				// If the reference cannot be resolved, the particle is marked INVALID and later
				// fixup calls skip the lookup.
				if (decl == null)
				{
					setFixupStatus(SchemaComponent.ValidationStatus.INVALID);
					return false;
				}
				ok = decl.fixup(compiler);
			}
			setFixupStatus(SchemaComponent.ValidationStatus.VALIDATED);
			return ok;
		}

		/// <param name="compiler"> </param>
		/// <exception cref="SchemaException"> </exception>
		public override bool validate(SchemaCompiler compiler)
		{
			SchemaComponent.ValidationStatus status = getValidationStatus();
			// VALIDATING counts as success, so validation that comes back to this particle through
			// a recursive content model ends instead of looping.
			if (status == SchemaComponent.ValidationStatus.VALIDATED || status == SchemaComponent.ValidationStatus.VALIDATING)
			{
				return true;
			}
			if (status == SchemaComponent.ValidationStatus.INVALID || status == SchemaComponent.ValidationStatus.INCOMPLETE)
			{
				return false;
			}

			// If the decl has not already been resolved,
			// try to resolve it now.

			if (!isResolved())
			{
				tryToResolve(compiler);
				// If the reference still cannot be resolved, the particle is marked INCOMPLETE.
				// Later calls then return false without trying again.
				if (!isResolved())
				{ // cycle?
					setValidationStatus(SchemaComponent.ValidationStatus.INCOMPLETE);
					return false;
				}
			}
			setValidationStatus(SchemaComponent.ValidationStatus.VALIDATING);
			bool ok = getDeclaration().validate(compiler);
			setValidationStatus(ok ? SchemaComponent.ValidationStatus.VALIDATED : SchemaComponent.ValidationStatus.INVALID);
			return ok;
		}

		/// <param name="compiler"> </param>
		/// <exception cref="SchemaException"> </exception>
		public override void compile(SchemaCompiler compiler)
		{
			// Only a validated particle is compiled. Declarations with a simple type need no
			// compilation here.
			if (getValidationStatus() != SchemaComponent.ValidationStatus.VALIDATED)
			{
				return;
			}
			SchemaType decType = getDeclaration().getType();
			if (decType is UserComplexType)
			{
				UserComplexType type = (UserComplexType)decType;
				type.compile(compiler);
			}
		}

		/// <summary>
		/// Get the Term associated with this particle (an ElementDecl or Wildcard)
		/// </summary>
		/// <exception cref="MissingComponentException">if this is a reference to an element declaration that
		/// has not yet been fully resolved.</exception>
		public override Term getTerm()
		{
			return getDeclaration();
		}

		/// <summary>
		/// Get the type of node matched by this element particle within the content model.
		/// </summary>
		/// <param name="elementFingerprint">the fingerprint of the name of the element being tested</param>
		/// <returns>the type associated with the element within the content model</returns>
		/// <exception cref="MissingComponentException">if this is a reference to an element declaration that
		/// has not yet been fully resolved.</exception>
		public override SchemaType getElementParticleType(int elementFingerprint)
		{
			// Callers expect a resolved reference, so a missing component is rethrown as an
			// unchecked IllegalStateException.
			try
			{
				ElementDecl target = (ElementDecl)getTarget();
				if (elementFingerprint == getTargetFingerprint())
				{
					return target.getType();
				}
				else
				{
					// A name that is not the head's may belong to a member of its substitution
					// group, and then that member's own type applies. If no name matches, the
					// result is null.
					java.util.Collection subs = target.getSubstitutionGroupMembers();
					foreach (ElementDecl sub in subs)
					{
						if (sub.getFingerprint() == elementFingerprint)
						{
							return sub.getType();
						}
					}
					return null;
				}
			}
			catch (MissingComponentException err)
			{
				throw new java.lang.IllegalStateException(err.getMessage());
			}
		}

		/// <summary>
		/// Get the cardinality of the element particle.
		/// </summary>
		/// <param name="elementName">the name of the element being tested</param>
		/// <returns>the cardinality of the element particle</returns>
		/// <exception cref="MissingComponentException">if this is a reference to an element declaration that
		/// has not yet been fully resolved.</exception>
		public override int getElementParticleCardinality(int elementName)
		{
			// The head name is compared before the target is read, so a lookup for the head name
			// does not need the reference resolved.
			if (elementName == getTargetFingerprint())
			{
				return computeParticleCardinality(getMinOccurs(), getMaxOccurs());
			}
			ElementDecl target = (ElementDecl)getTarget();
			java.util.Collection subs = target.getSubstitutionGroupMembers();
			foreach (ElementDecl sub in subs)
			{
				if (sub.getFingerprint() == elementName)
				{
					// A substitution group member gets the same cardinality as the head, taken
					// from this particle's minOccurs and maxOccurs.
					return computeParticleCardinality(getMinOccurs(), getMaxOccurs());
				}
			}
			// This value is returned for any name that is neither the head nor a member of its
			// substitution group.
			return 8192;
		}

		/// <summary>
		/// Returns <code>true</code> if this particle contains an element wildcard whose
		/// processContents value is other than skip. If so, the content model is very liberal
		/// in its treatment of permitted child elements, and there is no deterministic way of
		/// determining the required element declaration for these elements.
		/// </summary>
		public override bool containsElementWildcard()
		{
			return false;
		}

		/// <summary>
		/// Gather all permitted elements of this content model, including those
		/// that are permitted by a wildcard
		/// </summary>
		/// <param name="result"> The set of element names that is to be augmented with
		/// those element names that satisfy this term (either explicitly or implicitly
		/// as a result of a wildcard) </param>
		/// <param name="ignoreWildcards"> If true, wildcards are ignored completely </param>
		/// <exception cref="MissingComponentException">if this is a reference to an element declaration that
		/// has not yet been fully resolved.</exception>
		public override void gatherAllPermittedElements(IntHashSet result, bool ignoreWildcards)
		{
			ElementDecl target = (ElementDecl)getTarget();
			// The result is a set, so a name that several particles add is stored only once.
			result.add(target.getFingerprint());
			// substitution groups may be defined after the content model referring to them is declared,
			// so don't cache these
			java.util.Collection subs = target.getSubstitutionGroupMembers();
			foreach (ElementDecl sub in subs)
			{
				result.add(sub.getFingerprint());
			}
		}

		/// <summary>
		/// Returns a string containing the element name
		/// </summary>
		/// <returns> a string representation of this element particle </returns>
		public override string toString()
		{
			return "ElementParticle " + getName();
		}

		/// <exception cref="XPathException"> </exception>
		public override void serializeParticle(SchemaModelSerializer serializer)
		{
			serializer.startElement("elementParticle");
			serializer.emitAttribute("minOccurs", "" + getMinOccurs());
			// A negative maxOccurs is written as "unbounded". For example, minOccurs 0 with
			// maxOccurs -1 gives minOccurs="0" maxOccurs="unbounded".
			serializer.emitAttribute("maxOccurs", getMaxOccurs() >= 0 ? "" + getMaxOccurs() : "unbounded");
			serializer.emitAttribute("ref", serializer.getId(getTarget(), false));
			serializer.endElement();
		}
	}




} // end of namespace com.weldelia.ee.schema
