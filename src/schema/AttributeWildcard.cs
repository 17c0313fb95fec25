/*
 * Wraps a Wildcard so that it can stand as a schema structure, forwarding function conversion and
 * validation status to the wrapped wildcard. Validation also rejects a wildcard whose union or
 * intersection with other wildcards cannot be expressed. Serialization writes only a reference to
 * the wildcard's id, not its content.
 */
using System;

using com.weldelia.config;

using net.sf.saxon;

using net.sf.saxon.om;

using net.sf.saxon.trans;

using net.sf.saxon.type;

using java.io;

using java.lang;

namespace com.weldelia.schema;

[Serializable]
public class AttributeWildcard : SchemaStructure, UserSchemaComponent
{
    private Wildcard wildcard;
    public virtual net.sf.saxon.om.FunctionItem  getComponentAsFunction()  {
        return wildcard.getComponentAsFunction();
    }

    public virtual Wildcard  getWildcard()  {
        return wildcard;
    }

    public AttributeWildcard(Wildcard  wc) {
        wildcard = wc;
        setConfiguration(wc.getConfiguration());
    }

    /// <summary>
    /// The wrapped wildcard's own validation runs first. The inexpressibility error is reported
    /// only after that validation passes.
    /// </summary>
    public virtual bool  validate(SchemaCompiler  compiler) {
        if (!wildcard.validate(compiler)) {
            return false;
        }

        if (wildcard.isInexpressible()) {
            compiler.error("The intersection or union of this wildcard with other wildcards is inexpressible", this);
            return false;
        }
        return true;
    }

    public virtual void  serialize(SchemaModelSerializer  serializer) {
        string id = serializer.getId(wildcard, false);
        serializer.startElement("attributeWildcard");
        serializer.emitAttribute("ref", id);
        serializer.endElement();
    }

    public AttributeWildcard(EnterpriseConfiguration  config) {
        wildcard = new Wildcard();
        wildcard.setConfiguration(config);
        setConfiguration(config);
    }

    public virtual void  setWildcard(Wildcard  wildcard)  {
        this.wildcard = wildcard;
    }

    /// <summary>
    /// This reports the wrapped wildcard's status rather than any status held on this object.
    /// </summary>
    public override int  getValidationStatus()  {
        return wildcard.getValidationStatus();
    }
}
