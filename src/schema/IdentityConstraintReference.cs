/*
 * Holds a by-name reference to an identity constraint as a fingerprint together with the expected
 * kind of constraint, and resolves it to an IdentityConstraint target. Resolution tries the schema
 * being compiled and then the configuration's super-schema. Alternatively, setTarget binds the
 * target directly and derives the fingerprint and expected kind from it.
 */
using System;

using com.weldelia.config;

using net.sf.saxon;

using net.sf.saxon.type;

using javax.xml.transform;

using java.io;

using java.lang;

namespace com.weldelia.schema;

[Serializable]
public class IdentityConstraintReference : SchemaStructure, ComponentReference
{
    private int  fingerprint;
    private IdentityConstraint  target;
    private int  expectedKind;
    public virtual IdentityConstraint  getTarget()  {
        if (target == null) {
            throw new UnresolvedReferenceExceptionImpl(this);
        }
        return target;
    }

    /// <summary>
    /// The compiler must be non-null whenever no target is set yet, because its prepared schema is
    /// read without a null check.
    /// </summary>
    public virtual void  tryToResolve(SchemaCompiler  compiler)  {
        if (target == null) {
            target = compiler.getPreparedSchema().getIdentityConstraint(getFingerprint());
        }
        if (target == null) {
            target = getConfiguration().getSuperSchema().getIdentityConstraint(getFingerprint());
        }
    }

    public virtual bool  isResolved()  {
        return target != null;
    }

    public virtual int  getFingerprint()  {
        return fingerprint;
    }

    public virtual int  getExpectedKindOfConstraint()  {
        return expectedKind;
    }

    public IdentityConstraintReference() {
    }

    public IdentityConstraintReference(int  fingerprint, int  kind, EnterpriseConfiguration  config, SourceLocator  locator) {
        this.fingerprint = fingerprint;
        this.expectedKind = kind;
        // The locator is optional, and a null locator skips setting one.
        if (locator != null) {
            setLocator(locator);
        }
        setConfiguration(config);
    }

    public virtual void  setTarget(IdentityConstraint  target)  {
        this.target = target;
        fingerprint = target.getFingerprint();
        // The kind code is chosen by the target's subclass. A target of any other
        // IdentityConstraint subclass leaves expectedKind unchanged.
        if (target is Key) {
            expectedKind = 599;

        } else if (target is Unique) {
            expectedKind = 625;

        } else if (target is KeyRef) {
            expectedKind = 600;

        }
    }

    public virtual int  getSymbolSpace()  {
        return 807;
    }

    /// <exception cref="net.sf.saxon.type.UnresolvedReferenceException"/>
    public virtual SchemaComponent  GetTargetComponent() {
        return getTarget();
    }

    /// <summary>
    /// This explicit interface implementation lets the interface's getTarget, which returns
    /// SchemaComponent, coexist with the public getTarget that returns the narrower
    /// IdentityConstraint.
    /// </summary>
    SchemaComponent ComponentReference.getTarget() {
        return GetTargetComponent();
    }
}
