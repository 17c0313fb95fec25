/*
 * Defines a one-argument XPath extension function for Saxon that turns any sequence into a single
 * item holding that sequence. Saxon reads the static name, arity and argument types through the
 * get methods, then asks makeCallExpression for a RefCall. The call method of that RefCall reads
 * the whole argument into a grounded value and wraps it in an ObjectValue. Because the result type
 * is declared as a single item, a sequence such as (1, 2, 3) comes back as one item rather than
 * three.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.serialize;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.functions.extfn {
    [Serializable]
    public class Ref : net.sf.saxon.lib.ExtensionFunctionDefinition {

        /// <summary>
        /// Function name with an empty prefix, built once in the static constructor and shared by
        /// every instance through getFunctionQName.
        /// </summary>
        [Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
        private static net.sf.saxon.om.StructuredQName qName;

        /// <summary>
        /// One entry because the function takes exactly one argument; ANY_SEQUENCE accepts the
        /// empty sequence as well as any number of items, so no argument value is ruled out by its
        /// type.
        /// </summary>
        [Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
        private static net.sf.saxon.value.SequenceType[] argumentTypes;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitializeRefStatics() { }

        [LineNumberTable(new byte[] { 159, 163, 230, 160, 71 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Ref() { }

        public override net.sf.saxon.om.StructuredQName getFunctionQName() {
            return Ref.qName;
        }

        /// <summary>
        /// Minimum and maximum both return 1, so calls with zero or two arguments fail the arity
        /// check rather than reaching call.
        /// </summary>
        public override int getMinimumNumberOfArguments() {
            return 1;
        }

        public override int getMaximumNumberOfArguments() {
            return 1;
        }

        public override net.sf.saxon.value.SequenceType[] getArgumentTypes() {
            return Ref.argumentTypes;
        }

        /// <summary>
        /// Ignores the supplied argument types: whatever is passed in, the result is declared as
        /// exactly one item, which matches the single ObjectValue that RefCall.call returns.
        /// </summary>
        [LineNumberTable(80)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.value.SequenceType getResultType(
            net.sf.saxon.value.SequenceType[] suppliedArgumentTypes) {
            return net.sf.saxon.value.SequenceType.SINGLE_ITEM;
        }

        [LineNumberTable(89)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.lib.ExtensionFunctionCall makeCallExpression() {
            // Returns a new RefCall on each request; the null token serves only to select the
            // internal constructor.
            return new Ref.RefCall(null);
        }

        /// <summary>
        /// Fills both static fields once, before any instance method can return them.
        /// </summary>
        [LineNumberTable(new byte[] { 159, 165, 249, 107 })]
        static Ref() {
            qName = new net.sf.saxon.om.StructuredQName("", "http://saxon.sf.net/", "ref");
            argumentTypes = new net.sf.saxon.value.SequenceType[] {
                    net.sf.saxon.value.SequenceType.ANY_SEQUENCE
                };
        }

        /// <summary>
        /// Lets .NET serialization rebuild an instance by handing the stored data to the base
        /// class.
        /// </summary>
        [HideFromJava]
        protected Ref(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        [SourceFile("Ref.java")]
        [InnerClass(null, Modifiers.Static | Modifiers.Synthetic)]
        [Modifiers(Modifiers.Super | Modifiers.Synthetic)]
        [EnclosingMethod(
            "com.weldelia.functions.extfn.Ref", null,
            null)]
        internal sealed class RefCallToken : java.lang.Object {

            internal RefCallToken() {
                throw null;
            }
        }

        [SourceFile("Ref.java")]
        [Serializable]
        [InnerClass(null, Modifiers.Private | Modifiers.Static)]
        internal sealed class RefCall : net.sf.saxon.lib.ExtensionFunctionCall {

            [LineNumberTable(92)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            [Modifiers(Modifiers.Synthetic)]
            internal RefCall(Ref.RefCallToken token)
                : this() { }

            [LineNumberTable(92)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            private RefCall() { }

            [LineNumberTable(new byte[] {
                    66, 110
                })]
            [MethodImpl(MethodImplOptions.NoInlining)]
            [Throws(new string[] {
                "net.sf.saxon.trans.XPathException"
                })]
            public override net.sf.saxon.om.Sequence call(
                net.sf.saxon.expr.XPathContext context,
                net.sf.saxon.om.Sequence[] arguments) {
                // Iterates the whole first argument and collects it into a grounded value, so a
                // lazily evaluated sequence is fully evaluated here; an empty argument gives an
                // empty grounded value.
                net.sf.saxon.om.GroundedValue groundedSequence = net.sf.saxon.value.SequenceExtent
                 .makeSequenceExtent(arguments[0].iterate());

                // Wrapping the grounded sequence as an object makes it count as one item, so
                // ref((1, 2, 3)) yields one item holding three values, and ref(()) still yields
                // one item.
                return new net.sf.saxon.value.ObjectValue(groundedSequence);
            }

            [HideFromJava]
            protected RefCall(SerializationInfo info, StreamingContext context)
                : base(info, context) { }
        }
    }
}
