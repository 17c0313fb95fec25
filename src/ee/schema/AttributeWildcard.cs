/*
 * Wraps a Wildcard as a schema component for attribute wildcards, passing function conversion and
 * most validation through to it. One constructor adopts an existing wildcard and takes its
 * configuration; the other creates an empty Wildcard and gives it and the wrapper the same
 * configuration. Serialization writes only a reference to the wildcard by id.
 */
using System.Runtime.CompilerServices;
using com.weldelia.config;
using com.weldelia.ee.stream;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.serialize;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.ee.schema
{
    [Implements(new[] { "com.weldelia.ee.schema.UserSchemaComponent" })]
    public class AttributeWildcard : SchemaStructure, UserSchemaComponent, SchemaComponent
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(81)]
        public virtual Function getComponentAsFunction()
        {
            return wildcard.getComponentAsFunction();
        }

        public virtual Wildcard getWildcard()
        {
            return wildcard;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 159, 164, 104, 103, 110 })]
        public AttributeWildcard(Wildcard wc)
        {
            wildcard = wc;
            // The wrapper takes its configuration from the wildcard, so wc must be non-null or
            // this call fails.
            setConfiguration(wc.getConfiguration());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new[] { "net.sf.saxon.type.SchemaException" })]
        [LineNumberTable(new byte[] { 159, 188, 110, 130, 109, 108, 130 })]
        public virtual bool validate(SchemaCompiler compiler)
        {
            // A failure in the wildcard's own checks returns false at once, so the inexpressible
            // check below runs only on a wildcard that passed.
            if (!wildcard.validate(compiler))
                return false;
            // An inexpressible wildcard is reported through the compiler with this component
            // passed as the source of the error, and validation fails.
            if (wildcard.isInexpressible())
            {
                compiler.error("The intersection or union of this wildcard with other wildcards is inexpressible",
                    this);
                return false;
            }

            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable(new byte[] { 14, 110, 107, 108, 104 })]
        public virtual void serialize(SchemaModelSerializer serializer)
        {
            // The element holds only the wildcard's id in its ref attribute, not the wildcard's
            // content.
            var str = serializer.getId(wildcard, false);
            serializer.startElement("attributeWildcard");
            serializer.emitAttribute("ref", str);
            serializer.endElement();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 159, 158, 104, 107, 108, 105 })]
        public AttributeWildcard(EnterpriseConfiguration config)
        {
            wildcard = new Wildcard();
            wildcard.setConfiguration(config);
            setConfiguration(config);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(91)]
        public override SchemaComponent.ValidationStatus getValidationStatus()
        {
            // Returns VALIDATED whether or not validate has run or succeeded.
            return SchemaComponent.ValidationStatus.VALIDATED;
        }

        public virtual void setWildcard(Wildcard wildcard)
        {
            // Only the field is replaced; the wrapper's configuration stays as set at
            // construction.
            this.wildcard = wildcard;
        }

        private Wildcard wildcard;
    }
}
