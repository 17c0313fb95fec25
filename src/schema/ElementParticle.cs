/*
 * Represents a reference from a content model to an element declaration, with occurrence bounds
 * that start at one. The referenced declaration is held as the particle's target and resolved on
 * demand. Validation and fixup record progress in status fields, so repeated or re-entrant calls
 * return early instead of redoing work. Compilation runs only after validation has succeeded.
 * Lookups by fingerprint cover both the referenced element and the members of its substitution
 * group.
 */
using System;

using System.Runtime.CompilerServices;

using com.weldelia.config;

using IKVM.Attributes;

using net.sf.saxon.trans;

using net.sf.saxon.type;

using net.sf.saxon.z;



namespace com.weldelia.schema
{
	[Serializable]
	public class ElementParticle : Particle
	{
		/// <summary>
		/// Starts as exactly-once (min and max both 1) and stores the given locator and
		/// configuration; symbolSpace is fixed at 801.
		/// </summary>
		[LineNumberTable(new byte[] { 159, 177, 104, 103, 103, 103, 103, 107 }), MethodImpl(MethodImplOptions.NoInlining)]
		public ElementParticle(EnterpriseConfiguration config, javax.xml.transform.SourceLocator locator)
		{
			this.setMinOccurs(1);
			this.setMaxOccurs(1);
			this.setLocator(locator);
			this.setConfiguration(config);
			this.symbolSpace = 801;
		}

		/// <summary>
		/// Takes the name code from the declaration before storing it as the target, so name
		/// lookups and target agree.
		/// </summary>
		[LineNumberTable(new byte[] { 56, 108, 103 }), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void setReference(ElementDecl declaration)
		{
			this.setNameCode(declaration.getNameCode());
			this.setTarget(declaration);
		}

		/// <summary>
		/// Uses only nameCode and the name pool, so it works before the target is resolved;
		/// validate relies on the display form for its unresolved-reference error.
		/// </summary>
		[LineNumberTable(85), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string getName()
		{
			return this.getConfiguration().getNamePool().getLocalName(nameCode);
		}

		[LineNumberTable(65), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string getDisplayName()
		{
			return this.getConfiguration().getNamePool().getDisplayName(nameCode);
		}

		/// <summary>
		/// Unlike getName, this goes through the target declaration, so it needs the reference to
		/// be resolved.
		/// </summary>
		[LineNumberTable(75), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string getNamespaceURI()
		{
			return this.getDeclaration().getTargetNamespace();
		}

		[LineNumberTable(96), MethodImpl(MethodImplOptions.NoInlining), Throws(new string[] { "net.sf.saxon.type.UnresolvedReferenceException" })]
		public virtual ElementDecl getDeclaration()
		{
			return (ElementDecl)getTarget();
		}

		/// <summary>
		/// Only minOccurs decides this; a particle with minOccurs 0 can match nothing.
		/// </summary>
		[LineNumberTable(118), MethodImpl(MethodImplOptions.NoInlining)]
		public override bool isEmptiable()
		{
			return getMinOccurs() == 0;
		}

		public override bool isPointless(ModelGroup container)
		{
			return false;
		}

		[LineNumberTable(new byte[] { 0, 109, 108, 113, 108, 108 }), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual ElementParticle copy()
		{
			// The copy has no locator; setReference then replaces the assigned nameCode with the
			// target's own name code.
			ElementParticle elementParticle = new ElementParticle(getConfiguration(), (javax.xml.transform.SourceLocator)null);
			elementParticle.nameCode = nameCode;
			elementParticle.setReference((ElementDecl)getTarget());
			elementParticle.setMinOccurs(getMinOccurs());
			elementParticle.setMaxOccurs(getMaxOccurs());
			return elementParticle;
		}

		[LineNumberTable(new byte[] { 82, 103 }), MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.type.SchemaException", "net.sf.saxon.type.UnresolvedReferenceException" })]
		public override void lookForCycles(java.util.Stack references, SchemaCompiler compiler)
		{
			// Only attempts resolution; nothing is pushed onto the references stack here.
			tryToResolve(compiler);
		}

		[LineNumberTable(new byte[] { 120, 191, 0, 162, 130, 226, 72, 104, 103, 104, 127, 32, 104, 103, 162, 103, 109, 109 }), MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public override bool validate(SchemaCompiler compiler)
		{
			// Status 3 is what a successful run leaves and returns true; 4 and 5 are the failure
			// states and return false; 2 means a run is already in progress.
			switch (getValidationStatus())
			{
			case 3:
				return true;
			case 4:
			case 5:
				return false;
			case 2:
				return true;
			default:
				// An unresolved reference gets one resolution attempt; if it still fails, an error
				// is reported at this particle and status 5 is recorded.
				if (!isResolved())
				{
					tryToResolve(compiler);
					if (!isResolved())
					{
						java.lang.StringBuilder stringBuilder = new java.lang.StringBuilder().append("Element ");
						string errorMessage = stringBuilder.append(Err.wrap(java.lang.CharSequence.Cast(getDisplayName()))).append(" is referenced, but has not been declared").toString();

						compiler.error(errorMessage, (javax.xml.transform.SourceLocator)this);
						setValidationStatus(5);
						return false;
					}
				}
				// Status 2 is set before the declaration is validated, so a recursive path that
				// reaches this particle again returns true instead of looping.
				setValidationStatus(2);
				if (!getDeclaration().validate(compiler))
				{
					setValidationStatus(4);
					return false;
				}
				setValidationStatus(3);
				return true;
			}
		}

		[LineNumberTable(new byte[] { 95, 98, 104, 103, 109, 99, 103, 130, 136, 103 }), MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.type.SchemaException", "net.sf.saxon.type.UnresolvedReferenceException" })]
		public override bool fixup(SchemaCompiler compiler)
		{
			bool result = true;
			// Only a particle whose fixup status is 0 resolves and fixes up its declaration; later
			// calls skip to status 3 and return true.
			if (getFixupStatus() == 0)
			{
				setFixupStatus(2);
				ElementDecl elementDecl = (ElementDecl)PreparedSchema.validateReference(this, compiler);
				if (elementDecl == null)
				{
					setFixupStatus(4);
					return false;
				}
				result = elementDecl.fixup(compiler);
			}
			setFixupStatus(3);
			return result;
		}

		[LineNumberTable(new byte[] { 160, 95, 105, 129, 108, 104, 103, 135 }), MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public override void compile(SchemaCompiler compiler)
		{
			// Only particles that passed validation (status 3) compile; if the declared type is a
			// user complex type, that type is compiled as well.
			if (getValidationStatus() != 3)
			{
				return;
			}
			SchemaType type = getDeclaration().getType();
			if (type is UserComplexType)
			{
				UserComplexType complexType = (UserComplexType)type;
				complexType.compile(compiler);
			}
		}

		[LineNumberTable(225), MethodImpl(MethodImplOptions.NoInlining)]
		public override Term getTerm()
		{
			return getDeclaration();
		}

		[LineNumberTable(new byte[] { 160, 126, 108, 111, 159, 4, 103, 127, 23, 106, 159, 11, 197, 2, 98, 146 }), MethodImpl(MethodImplOptions.NoInlining)]
		public override SchemaType getElementParticleType(int fingerprint)
		{
			try
			{
				ElementDecl elementDecl = (ElementDecl)getTarget();
				// The fingerprint is compared with nameCode masked by 1048575. If it matches, the
				// declared type is returned; otherwise the substitution group members are searched
				// for the same fingerprint, and null means no match. An unresolved target surfaces
				// as IllegalStateException.
				if (fingerprint == (nameCode & 1048575))
				{
					return elementDecl.getType();
				}
				java.util.Set substitutionGroupMembers = elementDecl.getSubstitutionGroupMembers();
				java.util.Iterator iterator = substitutionGroupMembers.iterator();
				while (true)
				{
					if (!iterator.hasNext())
					{
						break;
					}
					ElementDecl elementDecl2 = (ElementDecl)iterator.next();
					if (elementDecl2.getFingerprint() == fingerprint)
					{
						return elementDecl2.getType();
					}
				}
				return null;
			}
			catch (UnresolvedReferenceException ex)
			{
				throw new java.lang.IllegalStateException(ex.getMessage());
			}
		}

		[LineNumberTable(new byte[] { 160, 155, 111, 148, 108, 103, 123, 105, 148, 98 }), MethodImpl(MethodImplOptions.NoInlining)]
		public override int getElementParticleCardinality(int fingerprint)
		{
			// The referenced element and any substitution group member share this particle's min
			// and max bounds. For example, min 0 and max 1 give the same cardinality for either; a
			// fingerprint that matches neither returns 8192.
			if (fingerprint == (nameCode & 1048575))
			{
				return Particle.computeParticleCardinality(getMinOccurs(), getMaxOccurs());
			}
			ElementDecl elementDecl = (ElementDecl)getTarget();
			java.util.Set substitutionGroupMembers = elementDecl.getSubstitutionGroupMembers();
			java.util.Iterator iterator = substitutionGroupMembers.iterator();
			while (true)
			{
				if (!iterator.hasNext())
				{
					break;
				}
				ElementDecl elementDecl2 = (ElementDecl)iterator.next();
				if (elementDecl2.getFingerprint() == fingerprint)
				{
					return Particle.computeParticleCardinality(getMinOccurs(), getMaxOccurs());
				}
			}
			return 8192;
		}

		public override bool containsElementWildcard()
		{
			return false;
		}

		[LineNumberTable(new byte[] { 160, 188, 108, 115, 103, 123, 115, 180, 2, 98, 146 }), MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public override void gatherAllPermittedElements(IntHashSet result, bool ignoreWildcards)
		{
			try
			{
				ElementDecl elementDecl = (ElementDecl)getTarget();
				// Adds the masked fingerprint of the referenced element and of each substitution
				// group member to the shared set; ignoreWildcards has no effect here.
				result.add(nameCode & 1048575);
				java.util.Set substitutionGroupMembers = elementDecl.getSubstitutionGroupMembers();
				java.util.Iterator iterator = substitutionGroupMembers.iterator();
				while (iterator.hasNext())
				{
					ElementDecl elementDecl2 = (ElementDecl)iterator.next();
					result.add(elementDecl2.getNameCode() & 1048575);
				}
			}
			catch (UnresolvedReferenceException ex)
			{
				throw new java.lang.IllegalStateException(ex.getMessage());
			}
		}

		[LineNumberTable(315), MethodImpl(MethodImplOptions.NoInlining)]
		public override string toString()
		{
			return new java.lang.StringBuilder().append("ElementParticle ").append(getName()).toString();
		}

		[LineNumberTable(new byte[] { 160, 209, 107, 127, 11, 127, 27, 120, 102 }), MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void serializeParticle(SchemaModelSerializer serializer)
		{
			serializer.startElement("elementParticle");
			serializer.emitAttribute("minOccurs", new java.lang.StringBuilder().append("").append(getMinOccurs()).toString());
			// A negative maxOccurs is written as "unbounded"; any other value is written as its
			// decimal number.
			serializer.emitAttribute("maxOccurs", (getMaxOccurs() >= 0) ? new java.lang.StringBuilder().append("").append(getMaxOccurs()).toString() : "unbounded");
			// The ref attribute holds the serializer's id for the target declaration rather than
			// its name.
			serializer.emitAttribute("ref", serializer.getId(this.getTarget(), false));
			serializer.endElement();
		}

		[HideFromJava]
		protected ElementParticle(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}
	}
}
