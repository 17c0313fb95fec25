/*
 * Defines a Saxon extension function named schema that returns schema information as a function
 * item. Saxon reads the name, the arity range and the argument types from the get methods, then
 * asks makeCallExpression for a SchemaFnCall. It calls supplyStaticContext on that object while
 * the call is being statically prepared, and it calls call later, at run time, so the licence
 * check comes before any evaluation. With no arguments the function returns the configuration's
 * whole schema as a function. With two arguments it looks up one component by a string and a
 * QName, and returns that component or an empty sequence.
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
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.functions.extfn {
    [Serializable]
    public class SchemaFn : net.sf.saxon.lib.ExtensionFunctionDefinition {

        [Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
        private static net.sf.saxon.om.StructuredQName qName;

        /// <summary>
        /// Zero or one item of any function type; this is the declared result, because call returns
        /// either a function item or an empty sequence.
        /// </summary>
        [Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
        private static net.sf.saxon.value.SequenceType OPTIONAL_FUNCTION;

        /// <summary>
        /// Positional types: the first argument must be a single string and the second a single
        /// QName, and these declared types are what let call cast the supplied values directly.
        /// </summary>
        private static net.sf.saxon.value.SequenceType[] argumentTypes;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitializeSchemaFnStatics() { }

        [LineNumberTable(new byte[] { 159, 173, 230, 160, 78 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SchemaFn() { }

        public override net.sf.saxon.om.StructuredQName getFunctionQName() {
            return SchemaFn.qName;
        }

        /// <summary>
        /// A range of 0 to 2 also lets a one-argument call pass the arity check, so call has to
        /// reject that case itself.
        /// </summary>
        public override int getMinimumNumberOfArguments() {
            return 0;
        }

        public override int getMaximumNumberOfArguments() {
            return 2;
        }

        public override net.sf.saxon.value.SequenceType[] getArgumentTypes() {
            return SchemaFn.argumentTypes;
        }

        /// <summary>
        /// The result type is fixed no matter which argument types are supplied.
        /// </summary>
        public override net.sf.saxon.value.SequenceType getResultType(
            net.sf.saxon.value.SequenceType[] suppliedArgumentTypes) {
            return SchemaFn.OPTIONAL_FUNCTION;
        }

        [LineNumberTable(102)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.lib.ExtensionFunctionCall makeCallExpression() {
            // Creates a new call object on each request; the null token only selects the internal
            // constructor.
            return new SchemaFn.SchemaFnCall((SchemaFn.SchemaFnCallToken)null);
        }

        /// <summary>
        /// Builds the name, the optional-function result type and the argument types once, before
        /// any getter can return them.
        /// </summary>
        [LineNumberTable(new byte[] { 159, 175, 185, 244, 106 })]
        static SchemaFn() {
            qName = new net.sf.saxon.om.StructuredQName("", "http://saxon.sf.net/", "schema");
            OPTIONAL_FUNCTION = net.sf.saxon.value.SequenceType.makeSequenceType(
                net.sf.saxon.type.AnyFunctionType.getInstance(), net.sf.saxon.expr.StaticProperty.ALLOWS_ZERO_OR_ONE);
            argumentTypes = new net.sf.saxon.value.SequenceType[] {
                    net.sf.saxon.value.SequenceType.SINGLE_STRING,
                    net.sf.saxon.value.SequenceType.SINGLE_QNAME
                };
        }

        /// <summary>
        /// Lets .NET serialization rebuild an instance by handing the stored data to the base
        /// class.
        /// </summary>
        [HideFromJava]
        protected SchemaFn(SerializationInfo info, StreamingContext context)
            : base(info, context) { }

        [SourceFile("SchemaFn.java")]
        [InnerClass(null, Modifiers.Static | Modifiers.Synthetic)]
        [Modifiers(Modifiers.Super | Modifiers.Synthetic)]
        [EnclosingMethod(
            "com.weldelia.functions.extfn.SchemaFn", null,
            null)]
        internal sealed class SchemaFnCallToken : java.lang.Object {

            internal SchemaFnCallToken() {
                throw null;
            }
        }

        [SourceFile("SchemaFn.java")]
        [Serializable]
        [InnerClass(null, Modifiers.Private | Modifiers.Static)]
        internal sealed class SchemaFnCall : net.sf.saxon.lib.ExtensionFunctionCall {

            [Modifiers(Modifiers.Synthetic)]
            [LineNumberTable(109)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal SchemaFnCall(SchemaFn.SchemaFnCallToken token)
                : this() { }

            [LineNumberTable(109)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            private SchemaFnCall() { }

            [LineNumberTable(new byte[] {
                    82, 113
                })]
            [MethodImpl(MethodImplOptions.NoInlining)]
            [Throws(new string[] {
                "net.sf.saxon.trans.XPathException"
                })]
            public override void supplyStaticContext(
                net.sf.saxon.expr.StaticContext context,
                int locationId, net.sf.saxon.expr.Expression[] arguments) {
                // Asks the configuration to check the saxon:schema licensed feature while the
                // expression is statically prepared, so any failure comes from that check before
                // run time; the static context's other contents, the location and the argument
                // expressions are not used.
                context.getConfiguration()
                 .checkLicensedFeature(1, "saxon:schema");
            }

            [LineNumberTable(new byte[] {
                    106, 100, 110, 101, 223, 2, 159, 0
                })]
            [MethodImpl(MethodImplOptions.NoInlining)]
            [Throws(new string[] {
                "net.sf.saxon.trans.XPathException"
                })]
            public override net.sf.saxon.om.Sequence call(
                net.sf.saxon.expr.XPathContext context,
                net.sf.saxon.om.Sequence[] arguments) {
                // With no arguments, the function item for the whole schema comes straight from
                // the configuration.
                if (arguments.Length == 0) {
                    return context.getConfiguration().
                     getSchemaAsFunctionItem();
                }
                if (arguments.Length == 2) {
                    // The casts rely on the declared argument types: with them, arguments[0] holds
                    // a single string and arguments[1] a single QName, and both are passed on to
                    // find one schema component.
                    net.sf.saxon.om.Function functionItem = context.getConfiguration().getSchemaComponentAsFunctionItem(
                      ((net.sf.saxon.value.StringValue)arguments[0]).getStringValue(),
                      (net.sf.saxon.value.QNameValue)arguments[1]);

                    // A null lookup result is turned into the empty sequence, which the optional
                    // result type allows, so Saxon never receives null.
                    return (functionItem != null)
                     ? (net.sf.saxon.om.Sequence)functionItem
                     : net.sf.saxon.value.EmptySequence.getInstance();
                }
                // Any argument count other than 0 or 2 ends here; with the declared range of 0 to
                // 2, that means a one-argument call, which fails with an XPathException.
                string text = "Call to saxon:schema() requires either 0 or 2 arguments";

                throw new net.sf.saxon.trans.XPathException(text);
            }

            [HideFromJava]
            protected SchemaFnCall(SerializationInfo info, StreamingContext context)
                : base(info, context) { }
        }
    }
}
