/*
 * Rewrites a Saxon receiver event stream so that elements in the XHTML, SVG and MathML namespaces
 * come out unprefixed, in the default namespace. startElement strips such an element's prefix and
 * then issues a default namespace binding for its URI. The namespace override drops incoming
 * bindings for those three URIs, so only the reissued default binding reaches the next receiver.
 * Other elements and bindings pass through unchanged.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.lang;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.serialize {
    public class XHTMLPrefixRemover : ProxyReceiver {
        
        [LineNumberTable(new byte[] {
            159, 166, 105
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public XHTMLPrefixRemover(Receiver next)
            : base(next) {
        }
        
        [LineNumberTable(new byte[] {
            159, 174, 115, 109, 11
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool isSpecial(string uri) {
            // Exact, case-sensitive string match against the XHTML, SVG and MathML namespace URIs;
            // any other URI, including the empty one, is not special.
            return uri.Equals("http://www.w3.org/1999/xhtml") || uri.Equals("http://www.w3.org/2000/svg") || uri.Equals("http://www.w3.org/1998/Math/MathML");
        }
        
        [LineNumberTable(new byte[] {
            159, 130, 66, 118, 114, 159, 2, 127, 
            5, 159, 19, 146
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] {
            "net.sf.saxon.trans.XPathException"
        })]
        public override void startElement(NodeName elemName, SchemaType typeCode, Location location, int properties) {
            NodeName elemName1 = elemName;
            // Example: svg:rect in the SVG namespace is re-emitted as rect with an empty prefix,
            // followed by a binding of "" to the SVG URI.
            if (this.isSpecial(elemName1.getURI())) {
                // An element that already has an empty prefix keeps its original name object.
                if (elemName1.getPrefix().Length != 0)
                    elemName1 = new FingerprintedQName("", elemName1.getURI(), elemName1.getLocalPart());
                base.startElement(elemName1, typeCode, location, properties);
                // The binding is sent after startElement, as the receiver protocol expects
                // namespaces to follow their element start. It goes through base, so the filter in
                // the namespace override does not drop it.
                base.@namespace(new NamespaceBinding("", elemName1.getURI()), properties);
            }
            else
                base.startElement(elemName, typeCode, location, properties);
        }
        
        [LineNumberTable(new byte[] {
            26, 110, 138
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] {
            "net.sf.saxon.trans.XPathException"
        })]
        public override void @namespace(NamespaceBindingSet namespaceBindings, int properties) {
            // A binding for any of the three URIs is dropped whatever its prefix, including a
            // default one. startElement supplies the replacement default binding.
            java.util.Iterator iter = namespaceBindings.iterator();
            while (iter.hasNext()) {
                NamespaceBinding namespaceBinding = (NamespaceBinding)iter.next();
                if (!this.isSpecial(namespaceBinding.getURI()))
                    base.@namespace(namespaceBinding, properties);
            }
        }
        
        [LineNumberTable(new byte[] {
            32, 103, 115, 109, 103, 151, 106
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] {
            "net.sf.saxon.trans.XPathException"
        })]
        public virtual void namespaceOLD(NamespaceBinding namespaceBinding, int properties) {
            // Unlike the override above, a binding for the three URIs is rewritten to the empty
            // prefix rather than dropped, and is then forwarded.
            string uri = namespaceBinding.getURI();
            if (uri.Equals("http://www.w3.org/1999/xhtml") || uri.Equals("http://www.w3.org/2000/svg") || uri.Equals("http://www.w3.org/1998/Math/MathML")) {
                namespaceBinding = new NamespaceBinding("", (string)namespaceBinding.getURI());
            }
            base.@namespace(namespaceBinding, properties);
        }
        
        [LineNumberTable(new byte[] {
            159, 115, 74, 110, 142, 127, 6
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] {
            "net.sf.saxon.trans.XPathException"
        })]
        public override void attribute(NodeName nameCode, SimpleType typeCode, CharSequence value, Location locationId, int properties) {
            // A prefixed attribute in one of the three namespaces would lose its declaration to
            // the filter, so its own binding is re-sent through base before the attribute itself.
            if (this.isSpecial(nameCode.getURI())) {
                NamespaceBinding namespaceBinding = nameCode.getNamespaceBinding();
                base.@namespace(namespaceBinding, properties);
            }
            base.attribute(nameCode, typeCode, value, locationId, properties);
        }
    }
}
