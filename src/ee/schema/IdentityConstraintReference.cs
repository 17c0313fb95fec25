namespace com.weldelia.ee.schema
{
	using ImplementsAttribute = IKVM.Attributes.ImplementsAttribute;
	using MethodImplAttribute = System.Runtime.CompilerServices.MethodImplAttribute;
	using MethodImplOptions = System.Runtime.CompilerServices.MethodImplOptions;
	using ThrowsAttribute = IKVM.Attributes.ThrowsAttribute;
	using EnterpriseConfiguration = com.weldelia.config.EnterpriseConfiguration;
	using StructuredQName = net.sf.saxon.om.StructuredQName;
	using SchemaComponent = net.sf.saxon.type.SchemaComponent;

	/// <summary>
	/// A reference to an IdentityConstraint. This may be resolved to the appropriate target, or it may be
	/// a dangling reference. This is an internal implementation class.
	/// </summary>
	[ImplementsAttribute(new string[] {"com.weldelia.ee.schema.ComponentReference"})]
	public class IdentityConstraintReference : SchemaStructure, ComponentReference
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void tryToResolve(SchemaCompiler compiler)
		{
			if (!dangling)
			{
				if (target == null)
				{
					target = compiler.getPreparedSchema().getIdentityConstraint(getTargetComponentName());
				}
				if (target == null)
				{
					target = getConfiguration().getSuperSchema().getIdentityConstraint(getTargetComponentName());
				}
				if (target == null)
				{
					// A failed lookup marks the reference dangling instead of throwing; getTarget
					// will then throw MissingComponentException.
					dangling = true;
				}
			}
		}

		public virtual bool isResolved()
		{
			return target != null;
		}

		/// <summary>
		/// Get the name of the targeted component
		/// </summary>
		/// <returns> the name of the targeted component of the reference </returns>
		public virtual StructuredQName getTargetComponentName()
		{
			return targetQName;
		}

		/// <summary>
		/// Get the item that is the target of this reference </summary>
		/// <returns> an IdentityConstraint </returns>
		/// <exception cref="MissingComponentException"> if called while the reference is unresolved or dangling
		/// </exception>
		[MethodImpl(MethodImplOptions.NoInlining), ThrowsAttribute(new string[] {"net.sf.saxon.type.MissingComponentException"})]
		public virtual IdentityConstraint getTarget()
		{
			// This covers both a reference that has not been resolved yet and a dangling one.
			if (target == null)
			{
				throw new MissingComponentExceptionImpl(this);
			}
			return target;
		}

		public virtual int getExpectedKindOfConstraint()
		{
			return expectedKind;
		}

		/// <summary>
		/// The name of the target component
		/// </summary>
		private StructuredQName targetQName;

		/// <summary>
		/// A flag to indicate that the component could not be resolved. We don't immediately
		/// throw an exception. because the reference might be
		/// a forward reference.
		/// </summary>
		private bool dangling = false;

		/// <summary>
		/// The referenced IdentityConstraint
		/// </summary>
		private IdentityConstraint target;

		/// <summary>
		/// The expected kind. This is an integer to support both xs:key and xs:unique
		/// </summary>
		private int expectedKind;


		[MethodImpl(MethodImplOptions.NoInlining)]
		public IdentityConstraintReference() : base()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public IdentityConstraintReference(StructuredQName targetQName, int kind, EnterpriseConfiguration config, javax.xml.transform.SourceLocator locator) : this()
		{
			setConfiguration(config);
			this.targetQName = targetQName;
			this.expectedKind = kind;
			// The locator is optional; a null locator leaves the inherited location unset.
			if (locator != null)
			{
				setLocator(locator);
			}
		}

		public virtual bool isDangling()
		{
			return dangling;
		}

		/// <summary>
		/// Set the resolved identity constraint
		/// </summary>
		/// <param name="target"> the IdentityConstraint referenced by this reference </param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void setTarget(IdentityConstraint target)
		{
			// The target must be non-null. Its name and kind replace the values given at
			// construction, and a target of any other class leaves expectedKind unchanged.
			this.target = target;
			this.targetQName = target.getConstraintName();
			if (target is Key)
			{
				this.expectedKind = 599;
			}
			else if (target is Unique)
			{
				this.expectedKind = 625;
			}
			else if (target is KeyRef)
			{
				this.expectedKind = 600;
			}
		}

		public virtual int getSymbolSpace()
		{
			return 807;
		}

		SchemaComponent ComponentReference.getTarget()
		{
			return getTarget();
		}
	}

}
