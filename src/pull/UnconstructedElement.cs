using System.Runtime.CompilerServices;
using IKVM.Attributes;
using ikvm.@internal;
using ikvm.runtime;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.pull
{
    /// <summary>
    /// An element node whose tree is built only on demand. setElementName must be called before any
    /// name method, because those methods dereference elementName with no null check.
    /// </summary>
    public class UnconstructedElement : UnconstructedParent
    {
        private NodeName elementName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] {159, 166, 106})]
        public UnconstructedElement(ElementCreator instruction, XPathContext context)
            : base(instruction, context)
        {
        }

        public virtual void setElementName(NodeName nameCode)
        {
            this.elementName = nameCode;
        }

        public virtual NodeName getNodeName()
        {
            return this.elementName;
        }

        public virtual NodeName getElementName()
        {
            return this.elementName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(54)]
        public virtual int getFingerprint()
        {
            return this.elementName.getFingerprint();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(65)]
        public override string getLocalPart()
        {
            return this.elementName.getLocalPart();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(78)]
        public override string getURI()
        {
            return this.elementName.getURI();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(91)]
        public override string getDisplayName()
        {
            return this.elementName.getDisplayName();
        }

        [LineNumberTable(102)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string getPrefix()
        {
            return this.elementName.getPrefix();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(128)]
        private int getNameCode()
        {
            // The name code is allocated in this node's name pool on every call.
            return this.elementName.allocateNameCode(this.getNamePool());
        }

        public override int getNodeKind()
        {
            return net.sf.saxon.type.Type.ELEMENT;
        }

        [LineNumberTable(new byte[] {93, 136, 134})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string getBaseURI()
        {
            // The base URI needs the built tree, so build it first if node is still null.
            if (this.node == null)
                this.tryToConstruct();
            return this.node.getBaseURI();
        }
    }
}
