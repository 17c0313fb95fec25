using System;
using System.Runtime.CompilerServices;
using com.weldelia.config;
using com.weldelia.schema;
using IKVM.Attributes;
using IKVM.Internal;
using IKVM.Runtime;
using net.sf.saxon.pattern;
using net.sf.saxon.type;
using net.sf.saxon.tree.tiny;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.z;
using net.sf.saxon;
namespace com.weldelia.validate
{
	/// <summary>
	/// Matches attribute nodes whose name equals the declaration's name and whose type annotation
	/// is accepted against the declared type. Equality and hashing follow the declaration object.
	/// </summary>
	[Serializable]
    [ImplementsAttribute(new string[]{"net.sf.saxon.pattern.SchemaNodeTest"})]
    public class SchemaAttributeTest : NodeTest, SchemaNodeTest
    {
        
        private net.sf.saxon.Configuration config;
        
        private AttributeDecl declaration;
        
        /// <summary> Constructor</summary>
        /// <param name="element">the attribute declaration against which to match
        /// </param>
        [LineNumberTable(new byte[]{159, 181, 104, 108, 103})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SchemaAttributeTest(AttributeDecl element):base()
        {
            this.config = element.getConfiguration();
            declaration = element;
        }
        
        /// <summary>Test whether this node test is satisfied by a given node. </summary>
        /// <param name="nodeKind">node kind, for example <see cref="T:net.sf.saxon.type.Type.ELEMENT" /></param>
        /// <param name="name">identifies the expanded name of the node</param>
        /// <param name="annotation">the schema annotation type of the node</param>
        [LineNumberTable(new byte[]{12, 100, 130, 104, 115, 162, 127, 12, 162})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool matches(int nodeKind, NodeName name, int annotation)
        {
            if (nodeKind != net.sf.saxon.type.Type.ATTRIBUTE)
            {
                return false;
            }
            // When the name carries a fingerprint, only the fingerprints are compared. Otherwise
            // the namespace and local part are compared against the declaration's target namespace
            // and name.
            if (name.hasFingerprint())
            {
                if (name.getFingerprint() != declaration.getFingerprint())
                {
                    return false;
                }
            }
            else if (!name.isInNamespace(declaration.getTargetNamespace()) || !((System.String) name.getLocalPart()).Equals(declaration.getName()))
            {
                return false;
            }
            // The annotation arrives as an integer type code and is mapped to a schema type
            // through the configuration captured at construction.
            return SchemaElementTest.matchesAnnotation(declaration.getType(), this.config.getSchemaType(annotation));
        }
        
        [LineNumberTable(91)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool matches(TinyTree tree, int nodeNr)
        {
            if (tree.getNodeKind(nodeNr) != net.sf.saxon.type.Type.ATTRIBUTE)
            {
                return false;
            }
            // Masking with FP_MASK removes the bits outside the fingerprint, so only the name
            // fingerprint takes part in the comparison.
            if ((tree.getNameCode(nodeNr) & NamePool.FP_MASK) != declaration.getFingerprint())
            {
                return false;
            }
            return SchemaElementTest.matchesAnnotation(declaration.getType(), this.config.getSchemaType(tree.getTypeAnnotation(nodeNr)));
        }
        
        [LineNumberTable(104)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override bool matches(NodeInfo node)
        {
            if (node.getNodeKind() != net.sf.saxon.type.Type.ATTRIBUTE)
            {
                return false;
            }
            if ((node.getNameCode() & NamePool.FP_MASK) != declaration.getFingerprint())
            {
                return false;
            }
            // The node supplies its schema type directly, so no lookup through the configuration
            // is needed.
            return SchemaElementTest.matchesAnnotation(declaration.getType(), node.getSchemaType());
        }
        
        /// <summary> Get The default priority of this node-test when used on its own as a Pattern</summary>
        /// <returns> the default priority for the pattern
        /// </returns>
        public sealed override double getDefaultPriority()
        {
            // The priority is 0.0 whatever the declaration is.
            return 0.0;
        }
        
        /// <summary>Returns the kind of nodes that this NodeTest matches: always attribute nodes. </summary>
        public override int getPrimitiveType()
        {
            return net.sf.saxon.type.Type.ATTRIBUTE;
        }
        
        /// <summary>Returns the type of nodes matched by this nodetest. This
        /// will always be Type.ATTRIBUTE</summary>
        public override int getNodeKindMask()
        {
            // The mask has only the attribute node-kind bit set.
            return 1 << net.sf.saxon.type.Type.ATTRIBUTE;
        }
        
        /// <summary>Get the set of node names that can be matched by this node test.</summary>
        /// <returns> a set holding the fingerprint of the declared attribute name</returns>
        [LineNumberTable(144)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override IntSet getRequiredNodeNames()
        {
            return new IntSingletonSet(declaration.getFingerprint());
        }
        
        /// <summary>Get the schema type of the nodes that this NodeTest matches. This may be used
        /// to infer the effect of a path expression: for example if the match type is element() the
        /// child axis is likely to return element nodes with the inferred schema type.</summary>
        /// <returns> the schema type of the nodes matched by this node test</returns>
        [LineNumberTable(153)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override SchemaType getContentType()
        {
            return declaration.getType();
        }
        
        /// <summary>Visit the component schema components referenced in this SchemaNodeTest (including ancestors)</summary>
        /// <param name="visitor">the component visitor to be invoked
        /// </param>
        /// <throws>XPathException if the visitor throws an exception </throws>
        [LineNumberTable(new byte[]{112, 108})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void  visitNamedSchemaComponents(SchemaComponentVisitor visitor)
        {
            visitor.visitSchemaComponent(declaration);
        }
        
        /// <summary>Returns a string representation of this nodetest
        /// 
        /// </summary>
        [LineNumberTable(166)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override System.String toString()
        {
            return new System.Text.StringBuilder().Append("schema-attribute(").Append(declaration.getDisplayName()).Append(')').ToString();
        }
        
        /// <summary>Returns a hash code for this node test, based on the declared attribute name</summary>
        /// <returns> the fingerprint of the attribute declaration</returns>
        [LineNumberTable(174)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int hashCode()
        {
            // This is consistent with equals, because equal tests share one declaration and
            // therefore one fingerprint.
            return declaration.getFingerprint();
        }
        
        [LineNumberTable(178)]
        public override bool equals(System.Object other)
        {
            // The declarations are compared by reference. Two tests built from distinct
            // declaration objects with the same name are not equal.
            return other is SchemaAttributeTest && ((SchemaAttributeTest) other).declaration == declaration;
        }
        
        [HideFromJava]
        protected SchemaAttributeTest(System.Runtime.Serialization.SerializationInfo A_0, System.Runtime.Serialization.StreamingContext A_1):base(A_0, A_1)
        {
        }
    }
}
