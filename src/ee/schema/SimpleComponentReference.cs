using System;
using com.weldelia.config;
using net.sf.saxon.om;
using net.sf.saxon.type;

namespace com.weldelia.ee.schema
{
    /// <summary>An implementation of the SchemaComponentReference interface which points to a specific
    /// schema component, identified by its name. Used for references to elements, types, model groups,
    /// attributes, attribute groups.
    /// </summary>

    public class SimpleComponentReference : SchemaStructure, ComponentReference
    {
        private StructuredQName targetComponentName;

        private int targetFingerprint;

        protected internal SchemaComponent target;

        protected internal int symbolSpace;

        private bool dangling;

        /// <exception cref="SchemaException"></exception>
        public virtual void tryToResolve(SchemaCompiler compiler)
        {
            // Once marked dangling, later calls do nothing, so a failed lookup is never retried.
            if (!dangling)
            {
                if (target == null)
                {
                    // The schema being compiled is searched first, and the configuration's
                    // super-schema only if that finds nothing.
                    tryToResolve(compiler.getPreparedSchema());
                }
                if (target == null)
                {
                    tryToResolve(compiler.getConfiguration().getSuperSchema());
                }
                if (target == null)
                {
                    // Neither schema held the name, so the reference is recorded as unresolvable
                    // rather than left to be searched again.
                    dangling = true;
                }
            }
        }

        /// <summary>Ask whether the component reference is resolved</summary>
        public virtual bool isResolved()
        {
            return target != null;
        }

        /// <summary>Get the name of the target component</summary>
        public virtual StructuredQName getTargetComponentName()
        {
            return targetComponentName;
        }

        /// <summary>Get the target component of the reference (for example, a type or global element)</summary>
        /// <exception cref="net.sf.saxon.type.MissingComponentException"></exception>
        public virtual SchemaComponent getTarget()
        {
            // Unresolved and dangling references both fail here, so callers should check
            // isResolved first when a missing target is acceptable.
            if (target == null)
            {
                throw new MissingComponentExceptionImpl(this);
            }
            return target;
        }

        /// <summary>
        /// Only element and attribute references can be resolved this way; any other symbol space
        /// throws InvalidOperationException.
        /// </summary>
        private void tryToResolve(PreparedSchema p)
        {
            switch (symbolSpace)
            {
                case SymbolSpace.ELEMENT:
                    {
                        target = p.getElementDecl(getTargetComponentName());
                        break;
                    }

                case SymbolSpace.ATTRIBUTE:
                    {
                        target = p.getAttributeDecl(getTargetComponentName());
                        break;
                    }

                default:
                    throw new InvalidOperationException();
            }
        }

        protected internal SimpleComponentReference()
        {
            targetComponentName = null;
            // -1 marks the fingerprint as not yet allocated; getTargetFingerprint fills it in on
            // first use.
            targetFingerprint = -1;
            dangling = false;
        }

        public SimpleComponentReference(int symbolSpace, StructuredQName name, EnterpriseConfiguration config)
        {
            targetComponentName = null;
            targetFingerprint = -1;
            dangling = false;
            setConfiguration(config);
            this.symbolSpace = symbolSpace;
            setTargetComponentName(name);
        }

        /// <summary>Get the fingerprint of the name of the target component</summary>
        public virtual int getTargetFingerprint()
        {
            // The fingerprint is allocated from the name pool once and cached, so a later change
            // of target name does not update it.
            if (targetFingerprint == -1)
            {
                targetFingerprint = getConfiguration().getNamePool().allocateFingerprint(targetComponentName.getURI(), targetComponentName.getLocalPart());
            }
            return targetFingerprint;
        }

        /// <summary>Get the symbol space of the target component</summary>
        public virtual int getSymbolSpace()
        {
            return symbolSpace;
        }


        public virtual void setTarget(SchemaComponent target)
        {
            this.target = target;
        }

        /// <summary>
        /// Does not reset the cached fingerprint or the resolved target.
        /// </summary>
        public virtual void setTargetComponentName(StructuredQName name)
        {
            targetComponentName = name;
        }

        public virtual bool isDangling()
        {
            return dangling;
        }
    }
}
