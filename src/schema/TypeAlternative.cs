/*
 * Models one conditional type alternative: a compiled XPath condition and its source text, the
 * namespace bindings, base URI, default element namespace and parameters needed to interpret it,
 * and a reference to the type it selects. The constructor sets only the configuration and the
 * condition, so the setters must supply the static context and type reference afterwards. Fixup
 * resolves the type reference through the prepared schema, and serialize writes the alternative
 * back out as an alternativeType element. Static helpers give other classes in the assembly direct
 * read access to the condition text, namespace context and base URI.
 */
using System;

using com.weldelia.config;

using com.weldelia.functions.hof;

using net.sf.saxon.expr;

using net.sf.saxon.om;

using net.sf.saxon.sxpath;

using net.sf.saxon.trans;

using net.sf.saxon.type;

using javax.xml.transform;

using java.io;

using java.lang;

using java.util;

using Map = java.util.Map;

namespace com.weldelia.schema;

[Serializable]
public class TypeAlternative : SchemaStructure, SchemaComponent
{
    private XPathExpression condition;
    private string conditionText;
    private NamespaceResolver namespaceContext;
    private string baseURI;
    private string defaultNamespace;
    private Map declaredParams;
    private TypeReference typeReference;
    public virtual net.sf.saxon.om.FunctionItem  getComponentAsFunction() {
        // Wraps this alternative as a one-argument callable function item whose calls go to a
        // TypeAlternativeCallable built on this object.
        return new CallableFunctionItem(null, 1, new TypeAlternativeCallable(this), SchemaComponent.COMPONENT_FUNCTION_TYPE);
    }

    public virtual XPathExpression  getCondition()  {
        return condition;
    }

    public virtual string  getDefaultElementNamespace()  {
        return defaultNamespace;
    }

    /// <summary>Get the base URI for resolving any relative URIs within the XPath expression.</summary>
    /// <remarks>Get the base URI for resolving any relative URIs within the XPath expression.</remarks>
    /// <returns>the base URI, as an absolute URI in string form</returns>
    public virtual string  getBaseURI()  {
        return baseURI;
    }

    public virtual NamespaceResolver  getNamespaceContext()  {
        return namespaceContext;
    }

    public virtual SchemaType  getSchemaType()  {
        // The type reference must already be set and resolved, and the cast assumes that its
        // target is a SchemaType.
        return (SchemaType)typeReference.getTarget();
    }

    public virtual TypeReference  getTypeReference()  {
        return typeReference;
    }

    public virtual string  getConditionText()  {
        return conditionText;
    }

    public virtual Map  getParameters()  {
        return declaredParams;
    }

    public override bool  fixup(SchemaCompiler  compiler) {
        // When resolution fails, fixup status 4 is recorded and false is returned. Otherwise a
        // user-defined type is fixed up in turn and its result becomes this method's result, while
        // any other type counts as success at once. No status is set here on success.
        SchemaType type = (SchemaType)PreparedSchema.validateReference(typeReference, compiler);
        if (type == null) {
            setFixupStatus(4);
            return false;
        } else {
            return !(type is UserSchemaComponent && !((UserSchemaComponent)type).fixup(compiler));
        }
    }

    public virtual void  serialize(SchemaModelSerializer  serializer) {
        serializer.startElement("alternativeType");
        serializer.emitNamespaceContext(getNamespaceContext());
        // A missing condition is written as true(), so an unconditional alternative still carries
        // a test attribute.
        serializer.emitAttribute("test", conditionText != null ? conditionText : "true()");
        // The type link is built from the reference's target, so the reference must be resolved
        // before serialization.
        serializer.emitAttribute("type", serializer.getTypeLink((SchemaType)typeReference.getTarget()));
        serializer.emitAttribute("defaultNamespace", getDefaultElementNamespace());
        serializer.emitAttribute("xml:base", getBaseURI());
        serializer.endElement();
    }

    public TypeAlternative(EnterpriseConfiguration  config, XPathExpression  condition, string  text) {
        setConfiguration(config);
        this.condition = condition;
        this.conditionText = text;
    }

    public virtual void  setBaseURI(string  baseURI)  {
        this.baseURI = baseURI;
    }

    public virtual void  setDefaultElementNamespace(string  @namespace)  {
        defaultNamespace = @namespace;
    }

    public virtual void  setNamespaceContext(NamespaceResolver  resolver)  {
        namespaceContext = resolver;
    }

    public virtual void  setParameters(Map  parameters)  {
        this.declaredParams = parameters;
    }

    public virtual void  setTypeReference(TypeReference  type)  {
        this.typeReference = type;
    }

    /// <summary>
    /// These static helpers read the private fields directly, so any override of the matching
    /// virtual getters is bypassed.
    /// </summary>
    internal static string  ConditionTextOf(TypeAlternative  alternative)  {
        return alternative.conditionText;
    }

    internal static NamespaceResolver  NamespaceContextOf(TypeAlternative  alternative)  {
        return alternative.namespaceContext;
    }

    internal static string  BaseUriOf(TypeAlternative  alternative)  {
        return alternative.baseURI;
    }
}
