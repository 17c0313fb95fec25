/*
 * Raised when a component reference has no target, keeping that reference so the message can name
 * its symbol space, expanded name and source location.
 */
using System;

using com.weldelia.config;

using net.sf.saxon.type;

using java.lang;

namespace com.weldelia.schema;

[Serializable]
public class UnresolvedReferenceExceptionImpl : UnresolvedReferenceException
{
    private ComponentReference  reference;
    public virtual ComponentReference  getComponentReference()  {
        return reference;
    }

    /// <summary>
    /// The detailed message combines the symbol-space name, the fingerprint in Clark notation, the
    /// line number and the system id. If any exception occurs while building it, the generic text
    /// given to the constructor is returned instead.
    /// </summary>
    public override string  getMessage()  {
        try {
            string symbolSpaceName = SymbolSpace.getSymbolSpaceName(reference.getSymbolSpace());
            string display = reference.getConfiguration().getNamePool().getClarkName(reference.getFingerprint());
            return "The schema contains an unresolved reference to " + symbolSpaceName + ' ' + display
                    + " at line " + reference.getLineNumber() + " in " + reference.getSystemId();
        } catch (System.Exception) {
            // error during error reporting; ignore
        }
        return base.getMessage();
    }

    public UnresolvedReferenceExceptionImpl(ComponentReference  @ref) : base("Unresolved reference to schema component") {
        reference = @ref;
    }
}
