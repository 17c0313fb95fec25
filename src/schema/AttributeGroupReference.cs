/*
 * Represents a named reference to an attribute group declaration, held as a name-pool fingerprint
 * until it is resolved to an AttributeGroupDecl target. Resolution looks first in the schema being
 * compiled and then in the configuration's super-schema. The validate method runs fixup only once
 * and records the outcome in the fixup and validation statuses, so later calls reuse it. Wildcard
 * lookup and cycle detection both walk from this reference into the target group, carrying a stack
 * of components already on the current path, so a circular chain of groups stops instead of
 * recursing forever.
 */
using System;

using com.weldelia.config;

using net.sf.saxon;

using net.sf.saxon.@event;

using net.sf.saxon.trans;

using net.sf.saxon.type;

using javax.xml.transform;

using java.io;

using java.lang;

using java.util;

namespace com.weldelia.schema;

[Serializable]
public sealed class AttributeGroupReference : SchemaStructure, ComponentReference
{
    private int  fingerprint;
    private AttributeGroupDecl  target;
    /// <summary>
    /// The target is filled by tryToResolve. If it has not been found, an exception is raised
    /// rather than null being returned.
    /// </summary>
    public SchemaComponent  getTarget()  {
        if (target == null) {
            throw new UnresolvedReferenceExceptionImpl(this);
        }
        return target;
    }

    /// <summary>
    /// Fixup runs here only when the fixup status is 0. Status 4 repeats the earlier failure
    /// without retrying, and any other status is treated as success.
    /// </summary>
    public bool  validate(SchemaCompiler  compiler) {
        if (getFixupStatus() == 0) {
            bool OK = fixup(compiler);
            if (OK) {
                setFixupStatus(3);
                setValidationStatus(3);
                return true;
            } else {
                setFixupStatus(4);
                setValidationStatus(4);
                return false;
            }
        } else if (getFixupStatus() == 4) {
            setValidationStatus(4);
            return false;
        } else {
            setValidationStatus(3);
            return true;
        }
    }

    ///// Methods specific to this class
    protected internal AttributeWildcard  getAttributeWildcard(SchemaCompiler  compiler, Stack  stack) {
        tryToResolve(compiler);
        if (target == null) {
            throw new UnresolvedReferenceExceptionImpl(this);
        }
        // The stack holds groups already being visited on this path, so finding the target there
        // means the walk has looped back to it.
        if (stack.contains(target)) {
            // indicates circular definition, reported elsewhere
            return null;
        }
        return target.getAttributeWildcard(compiler, stack);
    }

    public void  setFingerprint(int  fingerprint)  {
        this.fingerprint = fingerprint;
    }

    /// <summary>
    /// The schema under compilation takes priority. The super-schema is consulted only when the
    /// compiler is null or the name was not found there. A target that is already set is kept, and
    /// no lookup happens.
    /// </summary>
    public void  tryToResolve(SchemaCompiler  compiler)  {
        if (compiler != null) {
            PreparedSchema schema = compiler.getPreparedSchema();
            if (target == null) {
                target = schema.getAttributeGroup(getFingerprint());
            }
        }
        if (target == null) {
            target = getConfiguration().getSuperSchema().getAttributeGroup(getFingerprint());
        }
    }

    public override void  lookForCycles(Stack  references, SchemaCompiler  compiler) {
        if (compiler.getLanguageVersion() == 11) {
            return; // attributeGroup can be circular in XSD 1.1
        }
        try {
            // The stack holds the references on the current path, so meeting this one again means
            // the chain of groups leads back to it.
            if (references.contains(this)) {
                throw new SchemaException("The definition of attribute group " + Err.wrap(compiler.getNamePool().getDisplayName(getFingerprint())) + " is circular");
            }
            int fp = getFingerprint();
            if (fp == -1) {
                // name used where no attributeGroup was declared; error already reported
            } else {
                AttributeGroupDecl group = compiler.getPreparedSchema().getAttributeGroup(fp);
                if (group != null) {
                    // Pushing before the recursion and popping after it keeps the stack limited to
                    // the current path. A group reached by two separate branches is therefore not
                    // mistaken for a cycle.
                    references.push(this);
                    group.lookForCycles(references, compiler);
                    references.pop();
                }
            }
        } catch (SchemaException) {
            // Setting the fingerprint to -1 means a later cycle walk through this reference takes
            // the branch above and skips the group lookup.
            setFingerprint(-1);
            throw;
        }
    }

    public override bool  fixup(SchemaCompiler  compiler) {
        AttributeGroupDecl target = (AttributeGroupDecl)PreparedSchema.validateReference(this, compiler);
        if (target == null) {
            setFixupStatus(4);
            return false;
        }
        // Cycle checking starts with an empty stack and runs only once the target has been found.
        // Any SchemaException it raises propagates to the caller.
        lookForCycles(new Stack(), compiler);
        setFixupStatus(3);
        setValidationStatus(3);
        return true;
    }

    public int  getFingerprint()  {
        return fingerprint;
    }

    public AttributeGroupReference(EnterpriseConfiguration  config, int  fingerprint) {
        setConfiguration(config);
        setFingerprint(fingerprint);
    }

    public bool  isResolved()  {
        return target != null;
    }

    public int  getSymbolSpace()  {
        // This fixed symbol-space code is what UnresolvedReferenceExceptionImpl uses to name the
        // kind of component in its message.
        return 805;
    }

    public AttributeWildcard  getAttributeWildcard(SchemaCompiler  compiler) {
        // The top-level call starts with a fresh, empty visited stack.
        return getAttributeWildcard(compiler, new Stack());
    }

    public override void  elaborate(SchemaCompiler  compiler) {
    }
}
