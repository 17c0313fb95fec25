using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using ikvm.@internal;
using ikvm.runtime;
using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.tiny;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.pull
{
    /// <summary>
    /// A document node whose tree is built only when a method needs it. Name and kind queries
    /// answer without building the tree.
    /// </summary>
    public class UnconstructedDocument : UnconstructedParent
    {
        [Signature("Ljava/util/HashMap<Ljava/lang/String;Ljava/lang/Object;>;")]
        private HashMap userData;

        [LineNumberTable(new byte[] {159, 173, 106})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnconstructedDocument(DocumentInstr instruction, XPathContext context)
            : base(instruction, context)
        {
        }

        public virtual NodeInfo getRootNode()
        {
            return this;
        }

        private int getNameCode()
        {
            return -1;
        }

        public override int getNodeKind()
        {
            return net.sf.saxon.type.Type.DOCUMENT;
        }

        public virtual bool isTyped()
        {
            return false;
        }

        /// <summary>
        /// A document has no name, so the fingerprint is -1 and every name part below is the empty
        /// string.
        /// </summary>
        public virtual int getFingerprint()
        {
            return -1;
        }

        public override string getLocalPart()
        {
            return "";
        }

        public override string getURI()
        {
            return "";
        }

        public override string getDisplayName()
        {
            return "";
        }

        public override string getPrefix()
        {
            return "";
        }

        [LineNumberTable(new byte[] {98, 104, 134})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual NodeInfo selectID(string id, bool getParent)
        {
            // node stays null until the tree has been built, so build it before delegating to it.
            if (this.node == null)
                this.tryToConstruct();
            return ((TreeInfo) (object) this.node).selectID(id, getParent);
        }

        [LineNumberTable((ushort) 163)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Signature("()Ljava/util/Iterator<Ljava/lang/String;>;")]
        public virtual Iterator getUnparsedEntityNames()
        {
            // No unparsed entities are reported, even once the tree is built.
            return Collections.EMPTY_LIST.iterator();
        }

        public virtual string[] getUnparsedEntity(string name)
        {
            return null;
        }

        [LineNumberTable(new byte[] {160, 81, 104, 140, 99, 143, 142})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void setUserData(string key, object value)
        {
            // The map is created on the first set. A null value removes the key instead of storing
            // null, so getUserData then gives null.
            if (this.userData == null)
                this.userData = new HashMap(4);
            if (value == null)
                this.userData.remove(key);
            else
                this.userData.put(key, value);
        }

        [LineNumberTable(new byte[] {160, 101, 104, 130})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual object getUserData(string key)
        {
            // No value has been set yet, so there is no map to look in.
            if (this.userData == null)
                return null;
            return this.userData.get(key);
        }
    }
}
