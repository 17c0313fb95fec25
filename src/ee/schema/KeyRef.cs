/*
 * Models a key reference identity constraint that names its target key or unique constraint by
 * qualified name and links to that target during schema compilation. The name comes from the
 * constructor or setTargetComponentName, and tryToResolve looks it up and stores the match in a
 * field that getTarget and isResolved read. validate runs the base checks, resolves the name and
 * reports an undeclared target, a target that is itself a key reference, or a mismatched field
 * count. fixup, guarded by the fixup status, re-checks the target and fixes it up in turn.
 */
using System;

namespace com.weldelia.ee.schema
{
	/// <summary>
	/// The target is named by a qualified name and held once found; the reference counts as unresolved
	/// while the held constraint is null.
	/// </summary>
	[Serializable]
	public class KeyRef : com.weldelia.ee.schema.IdentityConstraint, javax.xml.transform.SourceLocator, com.weldelia.ee.schema.ComponentReference
	{
		/// <summary>
		/// Throws UnresolvedReferenceExceptionImpl instead of returning null, so call isResolved
		/// first or call this only after tryToResolve or setTargetKey.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			48, 104, 140
		})]
		public virtual net.sf.saxon.type.SchemaComponent getTarget()
		{
			if (Implementation == null)
			{
				throw new UnresolvedReferenceExceptionImpl(this);
			}

			return Implementation;
		}

		/// <summary>
		/// Setting a new name does not clear a target that is already held, so isResolved can stay
		/// true until a later lookup replaces it.
		/// </summary>
		public virtual void setTargetComponentName(net.sf.saxon.om.StructuredQName targetName)
		{
			this.targetName = targetName;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			26, 119, 104, 156
		})]
		public virtual void tryToResolve(com.weldelia.ee.schema.SchemaCompiler schemaCompiler)
		{
			// The prepared schema is searched first; the configuration's super schema is used only
			// when no constraint with this name is found there.
			Implementation = schemaCompiler.getPreparedSchema().getIdentityConstraint(targetName);
			if (Implementation == null)
			{
				Implementation = schemaCompiler.getConfiguration().getSuperSchema().getIdentityConstraint(targetName);
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(30)]
		public KeyRef() : base()
		{
		}

		/// <summary>
		/// The target is known only by name here and stays unresolved until tryToResolve, validate
		/// or setTargetKey runs.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			159, 178, 104, 103
		})]
		public KeyRef(com.weldelia.config.EnterpriseConfiguration config, net.sf.saxon.om.StructuredQName refer) : base()
		{
			setConfiguration(config);
			setTargetComponentName(refer);
		}

		public virtual net.sf.saxon.om.StructuredQName getTargetComponentName()
		{
			return targetName;
		}

		/// <summary>
		/// Bypasses the name lookup; passing null makes the reference unresolved again.
		/// </summary>
		public virtual void setTargetKey(IdentityConstraint key)
		{
			Implementation = key;
		}

		public virtual bool isResolved()
		{
			return Implementation != null;
		}

		public override string getConstraintCategory()
		{
			return "keyref";
		}

		public virtual bool isDangling()
		{
			return false;
		}

		public virtual int getSymbolSpace()
		{
			return 807;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			70, 107, 103, 109,
			99, 103, 98, 104,
			191, 54, 103, 103,
			130, 168, 103
		})]
		public override bool fixup(com.weldelia.ee.schema.SchemaCompiler schemaCompiler)
		{
			// Setting VALIDATING before following the target means a re-entrant call during that
			// time skips these checks, marks the reference VALIDATED and returns true.
			if (getFixupStatus() == net.sf.saxon.type.SchemaComponent.ValidationStatus.UNVALIDATED)
			{
				setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATING);
				com.weldelia.ee.schema.IdentityConstraint identityConstraint = ((com.weldelia.ee.schema.IdentityConstraint)(object)com.weldelia.ee.schema.PreparedSchema.validateReference(this, schemaCompiler, true));
				// A null result from validateReference means no usable target, so the reference is
				// marked INVALID.
				if (identityConstraint == null)
				{
					setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
					return false;
				}
				if (identityConstraint is com.weldelia.ee.schema.KeyRef)
				{
					schemaCompiler.error("The key reference " + net.sf.saxon.trans.Err.wrap(targetName.getDisplayName()) + " refers to a key reference, not to a key or unique constraint", this);
					// Clearing the target makes isResolved false and getTarget throw for this
					// reference.
					Implementation = null;
					setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
					return false;
				}
				// The target's fixup result is not checked, and this reference is marked VALIDATED
				// whatever it returns.
				identityConstraint.fixup(schemaCompiler);
			}
			setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATED);
			return true;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(new byte[]
		{
			98, 104, 103, 104,
			191, 54, 135, 109,
			191, 54, 103, 125,
			191, 54, 162
		})]
		public override bool validate(com.weldelia.ee.schema.SchemaCompiler schemaCompiler)
		{
			// The base result is kept, so a failure in the base checks still makes the result
			// false even when the target checks pass.
			bool valid = base.validate(schemaCompiler);
			tryToResolve(schemaCompiler);
			if (Implementation == null)
			{
				schemaCompiler.error("Identity constraint " + net.sf.saxon.trans.Err.wrap(targetName.getDisplayName()) + " is referenced, but has not been declared", this);
				valid = false;
			}
			else if (Implementation is com.weldelia.ee.schema.KeyRef)
			{
				schemaCompiler.error("The key reference " + net.sf.saxon.trans.Err.wrap(targetName.getDisplayName()) + " refers to a key reference, not to a key or unique constraint", this);
				valid = false;
			}
			else if (getFields().size() != Implementation.getFields().size())
			{
				// Only the counts are compared. A key reference with fields (a, b) against a key
				// with fields (x, y, z) gives 2 against 3 and fails.
				schemaCompiler.error("The key reference " + net.sf.saxon.trans.Err.wrap(targetName.getDisplayName()) + " has a different number of fields from the identity constraint that it references", this);
				valid = false;
			}
			return valid;
		}

		private net.sf.saxon.om.StructuredQName targetName;

		/// <summary>
		/// Holds the resolved target. A null value means unresolved.
		/// </summary>
		private com.weldelia.ee.schema.IdentityConstraint Implementation;
	}
}
