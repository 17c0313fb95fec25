/*
 * Implements a boolean function that reports whether a node has child nodes. The node comes from
 * the first argument, or from the context node when `call` gets no arguments. An empty argument
 * yields FALSE instead of an error. `call` works on argument sequences that are already evaluated.
 * `evaluateItem` evaluates `argument[0]` itself, so it relies on `simplify` having supplied the
 * context item as the default argument.
 */
using System.ComponentModel;
using System;
using System.Runtime.CompilerServices;

namespace com.weldelia.functions.xpath3 {
    [Serializable]
    public class HasChildren : net.sf.saxon.functions.SystemFunctionCall {
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void InitializeDefaults() {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.LineNumberTable(new byte[] { 159, 188, 123, 99, 134 })]
        public virtual net.sf.saxon.value.BooleanValue call(net.sf.saxon.expr.XPathContext
         context, net.sf.saxon.om.Sequence[] arguments) {
            // With no arguments the context node is used. Otherwise `head()` takes the first item,
            // which is null for an empty sequence, such as `()`. The cast means any item that is
            // not a node throws here.
            net.sf.saxon.om.NodeInfo nodeInfo = arguments.Length != 0 ? ((net.sf.saxon.om.NodeInfo
        )arguments[0].head()) : getContextNode(context);
            // An empty sequence, or a missing context node, gives FALSE rather than raising an
            // error.
            if (nodeInfo == null) {
                return net.sf.saxon.value.BooleanValue.FALSE;
            }
            // `BooleanValue.get` turns the plain bool into the library's boolean value.
            return net.sf.saxon.value.BooleanValue.get(nodeInfo.hasChildNodes());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.LineNumberTable(new byte[] { 159, 171, 116, 99, 134 })]
        public virtual net.sf.saxon.value.BooleanValue evaluateItem(net.sf.saxon.expr.XPathContext
         context) {
            // This path always reads `argument[0]`, even when no argument was written, because
            // `simplify` has already added the context item as that argument.
            net.sf.saxon.om.NodeInfo nodeInfo = (net.sf.saxon.om.NodeInfo)argument[0].evaluateItem(
                context);
            if (nodeInfo == null) {
                return net.sf.saxon.value.BooleanValue.FALSE;
            }
            return net.sf.saxon.value.BooleanValue.get(nodeInfo.hasChildNodes());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTable(16)]
        public HasChildren() {}

        [MethodImpl(MethodImplOptions.NoInlining)]
        [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.LineNumberTable(new byte[] { 159, 166, 103 })]
        public override net.sf.saxon.expr.Expression simplify(net.sf.saxon.expr.parser.ExpressionVisitor
         visitor) {
            // The context-item default must be in place before `simplifyArguments`, so the added
            // argument is simplified along with the others.
            useContextItemAsDefault(visitor);
            return simplifyArguments(visitor);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [IKVM.Attributes.NameSig("call", "(Lnet.sf.saxon.expr.XPathContext;[Lnet.sf.saxon.om.Sequence;)Lnet.sf.saxon.om.Sequence;")]
        [IKVM.Attributes.Modifiers(IKVM.Attributes.Modifiers.Public | IKVM.Attributes.Modifiers.Bridge | IKVM.Attributes.Modifiers.Synthetic)]
        [IKVM.Attributes.LineNumberTable(16)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public virtual net.sf.saxon.om.Sequence InvokeCall(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments) {
            // Returns the `BooleanValue` from `call` under the base `Sequence` return type, so
            // calls made through the base signature reach the typed method.
            return call(context, arguments);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.LineNumberTable(16)]
        [IKVM.Attributes.Modifiers(IKVM.Attributes.Modifiers.Public | IKVM.Attributes.Modifiers.Bridge | IKVM.Attributes.Modifiers.Synthetic)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [IKVM.Attributes.NameSig("evaluateItem", "(Lnet.sf.saxon.expr.XPathContext;)Lnet.sf.saxon.om.Item;")]
        public virtual net.sf.saxon.om.Item InvokeEvaluateItem(net.sf.saxon.expr.XPathContext context) {
            // Same widening for `evaluateItem`, which exposes the `BooleanValue` as an `Item`.
            return evaluateItem(context);
        }

        [IKVM.Attributes.HideFromJava]
        static HasChildren() {
            // Runs once, the first time the type is used.
            net.sf.saxon.functions.SystemFunctionCall.afr();
        }

        /// <summary>
        /// Lets serialization rebuild the object through the base class's state.
        /// </summary>
        [IKVM.Attributes.HideFromJava]
        protected HasChildren(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) {}
    }
}
