using System;
using javax.xml.transform;
using com.weldelia.config;
using com.weldelia.functions.hof;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.z;

namespace com.weldelia.schema{

	/// <summary>A resolvable reference within a schema to a component defined in the same schema.
	/// </summary>
	[Serializable]
	public class SimpleComponentReference : SchemaStructure, SourceLocator, ComponentReference
	{
		/// <summary>
		/// Starts at -1 until a constructor or setNameCode supplies a name code.
		/// </summary>
		protected internal int nameCode = - 1;
		/// <summary>
		/// Null until resolution succeeds or setTarget is called. Both isResolved and getTarget
		/// test it.
		/// </summary>
		protected internal SchemaComponent target;
		protected internal int symbolSpace;

		protected internal SimpleComponentReference() : base()
		{
		}

		public SimpleComponentReference(int symbolSpace, int fingerprint, EnterpriseConfiguration config) : base()
		{
			{
				this.symbolSpace = symbolSpace;
				this.nameCode = fingerprint;
				setConfiguration(config);
			}
		}

		public virtual void  setNameCode(int nameCode)
		{
			this.nameCode = nameCode;
		}

		public virtual int getSymbolSpace()
		{
			return symbolSpace;
		}

		public virtual void  setTarget(SchemaComponent target)
		{
			this.target = target;
		}

		/// <summary>The compile method - resolve the reference and try to determine the target</summary>
		public virtual void  tryToResolve(SchemaCompiler compiler)
		{
			// A found target is kept, so repeated calls do no further lookups. The schema being
			// compiled is searched before the configuration's super schema.
			if (target == null)
			{
                tryToResolve(compiler.getPreparedSchema());
			}
			if (target == null)
			{
				tryToResolve(compiler.getConfiguration().getSuperSchema());
			}
		}

		/// <summary>Determine whether this reference has been resolved</summary>
		public virtual bool isResolved()
		{
			return target != null;
		}

		/// <summary>Get the target of this reference</summary>
		/// <exception cref="UnresolvedReferenceException">if the reference has not been resolved yet</exception>
		public virtual SchemaComponent getTarget()
		{
			if (target == null)
			{
				throw new UnresolvedReferenceExceptionImpl(this);
			}
			return target;
		}

		/// <summary>Resolve the reference against a prepared schema, namely, the currently-compiling schema</summary>
		private void  tryToResolve(PreparedSchema schema)
		{
			// Only two symbol spaces can be resolved here. Any other value throws
			// IllegalStateException, even when called from the public tryToResolve.
			switch (symbolSpace)
			{
                case 801:
				{
					target = schema.getElementDecl(getFingerprint());
					return ;
				}

                case 802:
				{
					target = schema.getAttributeDecl(getFingerprint());
					return ;
				}
			}
			throw new java.lang.IllegalStateException();
		}

        public virtual int getNameCode() {
            return nameCode;
        }

        /// <summary>This method returns the fingerprint part of the name of the component</summary>
        public virtual int getFingerprint()
        {
            // Lookups use only the fingerprint bits, so any other bits of the name code are
            // ignored.
            return nameCode & NamePool.FP_MASK;
        }
    }



        /// <summary>The particle object in a content model.
        /// This class contains the shared characteristics of individual particles.
        /// </summary>
        [Serializable]
        public abstract class Particle : SimpleComponentReference, UserSchemaComponent
        {
            private bool vulnerable = false;
            /// <summary>
            /// Serializers write any negative maxOccurs as "unbounded".
            /// </summary>
            public const int UNBOUNDED = -1;
            /// <summary>
            /// Both bounds default to 1, the XML Schema default for occurrence.
            /// </summary>
            private int maxOccurs = 1;
            private int minOccurs = 1;



            // abstract methods


            /// <summary>Determine whether this particle consists of a particular complex term
            /// whose minOccurs and maxOccurs are inconsistent with that term as matched against the
            /// containing component or complex type.
            /// </summary>
            /// <param name="container">the complex content model in which the particle occurs</param>
            /// <returns>true if the particle is pointless in this context</returns>
            public abstract bool isPointless(ModelGroup container);
            public abstract bool isEmptiable();
            public abstract bool validate(SchemaCompiler sc);
            public abstract SchemaType getElementParticleType(int i);
            public abstract int getElementParticleCardinality(int i);
            public abstract bool containsElementWildcard();
            public abstract void gatherAllPermittedElements(IntHashSet ihs, bool b);
            public abstract void compile(SchemaCompiler sc);
            public abstract override bool fixup(SchemaCompiler sc);
            public abstract void serializeParticle(SchemaModelSerializer sms);
            public abstract Term getTerm();

            public int getMinOccurs()
            {
                return minOccurs;
            }

            public int getMaxOccurs()
            {
                return maxOccurs;
            }

            public void setVulnerable(bool vulnerable)
            {
                this.vulnerable = vulnerable;
            }

            public virtual void markVulnerableSubParticles()
            {
            }

            public void  setMinOccurs(int minOccurs)
            {
                this.minOccurs = minOccurs;
            }

            public void  setMaxOccurs(int maxOccurs)
            {
                this.maxOccurs = maxOccurs;
            }

            public Particle() : base()
            {
            }

            public bool isVulnerable()
            {
                return vulnerable;
            }

            /// <summary>
            /// Maps occurrence bounds to a cardinality. For example, (0, UNBOUNDED) gives
            /// ALLOWS_ZERO_OR_MORE, (1, 5) gives ALLOWS_ONE_OR_MORE and (0, 1) gives
            /// ALLOWS_ZERO_OR_ONE. With a repeating maximum, a minOccurs of 1 or more, including 2,
            /// gives ALLOWS_ONE_OR_MORE, and 0 gives ALLOWS_ZERO_OR_MORE.
            /// </summary>
            public static int computeParticleCardinality(int minOccurs, int maxOccurs)
            {
                // UNBOUNDED is -1, so it has to be tested separately from the "> 1" check.
                if (maxOccurs == UNBOUNDED || maxOccurs > 1)
                {
                    if (minOccurs >= 1)
                    {
                        return StaticProperty.ALLOWS_ONE_OR_MORE;
                    }
                    else
                    {
                        return StaticProperty.ALLOWS_ZERO_OR_MORE;
                    }
                }
                else if (maxOccurs == 1)
                {
                    // With maxOccurs 1, every minOccurs except 0 is treated as exactly one.
                    if (minOccurs == 0)
                    {
                        return StaticProperty.ALLOWS_ZERO_OR_ONE;
                    }
                    else
                    {
                        return StaticProperty.ALLOWS_ONE;
                    }
                }
                else
                {
                    // can't happen if the schema has been validated
                    return 0;
                }
            }

            public virtual FunctionItem getComponentAsFunction()
            {
                // The resulting function item takes one argument.
                Callable callable = new ParticleCallable(this);

                return new CallableFunctionItem(null, 1, callable, SchemaComponent.COMPONENT_FUNCTION_TYPE);
            }
        }

}
