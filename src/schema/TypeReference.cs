using System;
using System.Runtime.CompilerServices;
using com.weldelia.config;
using IKVM.Attributes;
using IKVM.Internal;
using IKVM.Runtime;
using net.sf.saxon.lib;
using net.sf.saxon.type;
using javax.xml.transform;
namespace com.weldelia.schema
{
	
	/// <summary>
	/// A reference to a type by name fingerprint. It is resolved against the schema being compiled
	/// first and then against the configuration's super schema. Until it is resolved, getTarget
	/// throws rather than returning null.
	/// </summary>
	[Serializable]
    [ImplementsAttribute(new string[]{"com.weldelia.schema.ComponentReference"})]
    public class TypeReference : SchemaStructure, SourceLocator, ComponentReference
    {
        
        private int fingerprint;
        
        private SchemaType target;
        
        /// <exception cref="UnresolvedReferenceException"></exception>
        /// <returns> the value of the target property
        /// </returns>
        [LineNumberTable(new byte[]{43, 104, 140, 109, 113, 99, 167})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual SchemaComponent getTarget()
        {
            // Callers that can run before resolution should check isResolved first, because an
            // unresolved reference throws here.
            if (target == null)
            {
                throw new UnresolvedReferenceExceptionImpl(this);
            }
            // A simple type definition from the schema document is replaced by its compiled
            // UserSimpleType once one exists. The cached target is overwritten, so later calls
            // return the compiled type directly. Until then, the definition itself is returned.
            if (target is com.weldelia.schema.sdoc.SimpleTypeDefinition)
            {
                UserSimpleType st = ((com.weldelia.schema.sdoc.SimpleTypeDefinition) target).getSimpleType();
                if (st != null)
                {
                    target = st;
                }
            }
            return target;
        }
        
        /// <summary> Set the referenced definition</summary>
        /// <param name="target">the target to set
        /// </param>
        public virtual void  setTarget(SchemaType target)
        {
            this.target = target;
        }
        
        /// <summary> Create a type reference</summary>
        /// <param name="fingerprint">the name fingerprint of the type name (in its
        /// namespace)
        /// </param>
        /// <param name="config">the Configuration
        /// </param>
        /// <param name="locator">the location in the source documet (if any); may be null
        /// </param>
        [LineNumberTable(new byte[]{159, 180, 104, 103, 99, 135, 104, 140, 103})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public TypeReference(int fingerprint, EnterpriseConfiguration config, SourceLocator locator):base()
        {
            this.fingerprint = fingerprint;
            if (locator != null)
            {
                setLocator(locator);
            }
            // Fingerprints below 1024 are looked up as built-in types and resolved here at
            // construction, so tryToResolve has nothing left to do for them.
            if (fingerprint < 1024)
            {
                setTarget(net.sf.saxon.type.BuiltInType.getSchemaType(fingerprint));
            }
            setConfiguration(config);
        }
        
        /// <summary> Get name fingerprint</summary>
        /// <returns> the name fingerprint (in the target namespace)
        /// </returns>
        public virtual int getFingerprint()
        {
            return fingerprint;
        }
        
        /// <summary> Try to resolve the reference</summary>
        /// <param name="compiler">schema compiler
        /// </param>
        [LineNumberTable(new byte[]{61, 104, 151, 104, 156})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void  tryToResolve(SchemaCompiler compiler)
        {
            if (target == null)
            {
                // The schema under compilation takes precedence. The super schema is consulted
                // only when that schema has no type with this fingerprint. Once a target is set,
                // both lookups are skipped.
                target = compiler.getPreparedSchema().getType(getFingerprint());
            }
            if (target == null)
            {
                target = getConfiguration().getSuperSchema().getType(getFingerprint());
            }
        }
        
        /// <summary> Ask whether the reference is resolved to its target
        /// 
        /// </summary>
        /// <returns> true if the target has been resolved, else false
        /// </returns>
        public virtual bool isResolved()
        {
            return target == null ? false : true;
        }
        
        /// <summary>Test whether the reference is to an anonymous type</summary>
        /// <returns>true if the reference is recognized as being a reference to an anonymous type</returns>
        [LineNumberTable(new byte[]{29, 103})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual bool isAnonymousType()
        {
            int fp = getFingerprint();
            // Fingerprints of 1023 and below never count as anonymous, and for them the name pool
            // is not consulted.
            return (fp > 1023) && getConfiguration().getNamePool().getURI(fp).Equals(NamespaceConstant.ANONYMOUS);
        }
        
        /// <summary> The symbol space used for looking up this component, as an integer code.
        /// This is used during error recovery: if the reference can be resolved in some
        /// other symbol space, then it's probably a misplaced reference. The resulting
        /// error message is then constructed accordingly.
        /// </summary>
        /// <returns> the symbol space for types.
        /// </returns>
        public virtual int getSymbolSpace()
        {
            return 803;
        }
        
        [HideFromJava]
        protected TypeReference(System.Runtime.Serialization.SerializationInfo A_0, System.Runtime.Serialization.StreamingContext A_1):base(A_0, A_1)
        {
        }
    }
}
