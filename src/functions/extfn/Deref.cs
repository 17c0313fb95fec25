using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using j = global::java;

namespace com.weldelia.functions.extfn
{

    [Serializable]
    public class Deref : net.sf.saxon.lib.ExtensionFunctionDefinition
    {
        /// <summary>
        /// Set once in the static constructor with an empty prefix. The namespace URI and local
        /// name identify the function.
        /// </summary>
        [Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
        private static net.sf.saxon.om.StructuredQName qName;

        /// <summary>
        /// Holds one entry, SINGLE_ITEM, which matches the minimum and maximum argument counts of
        /// 1. getArgumentTypes returns this same array object on every call.
        /// </summary>
        [Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
        private static net.sf.saxon.value.SequenceType[] argumentTypes;

        /// <summary>
        /// Empty. Calling it makes the static constructor run first, because any access to a static
        /// member of a type with an explicit static constructor triggers it.
        /// </summary>
        [SpecialName, MethodImpl(MethodImplOptions.NoInlining)]
        public static void TypeInitializerTrigger()
        {
        }

        [LineNumberTable(new byte[]
        {
            159, 164, 230, 160, 71
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Deref() : base()
        {
        }

        public override net.sf.saxon.om.StructuredQName getFunctionQName()
        {
            return Deref.qName;
        }

        public override int getMinimumNumberOfArguments()
        {
            return 1;
        }

        public override int getMaximumNumberOfArguments()
        {
            return 1;
        }

        public override net.sf.saxon.value.SequenceType[] getArgumentTypes()
        {
            return Deref.argumentTypes;
        }

        [LineNumberTable(81)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.value.SequenceType getResultType(net.sf.saxon.value.SequenceType[] suppliedArgumentTypes)
        {
            // Declared as any sequence because the result is whatever sequence was wrapped, so its
            // type can't be known from the argument types.
            return net.sf.saxon.value.SequenceType.ANY_SEQUENCE;
        }

        [LineNumberTable(90)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.lib.ExtensionFunctionCall makeCallExpression()
        {
            // Each call site gets a fresh DerefCall. The null only selects the internal
            // constructor, which forwards to the private one.
            return new Deref.DerefCall(null);
        }

        [LineNumberTable(new byte[]
        {
            159, 166, 249, 107
        })]
        static Deref()
        {
            Deref.qName = new net.sf.saxon.om.StructuredQName("", "http://saxon.sf.net/", "deref");
            // Must have one entry per allowed argument, and exactly one is allowed.
            Deref.argumentTypes = new net.sf.saxon.value.SequenceType[]
            {
                net.sf.saxon.value.SequenceType.SINGLE_ITEM
            };
        }

        /// <summary>
        /// Used by .NET serialization to rebuild an instance. All restoring is left to the base
        /// class.
        /// </summary>
        [HideFromJava]
        protected Deref(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Its constructor is private, and the type serves only as the parameter type of
        /// DerefCall's internal constructor.
        /// </summary>
        [EnclosingMethod("com.weldelia.functions.extfn.Deref", null, null)]
        [Modifiers(Modifiers.Super | Modifiers.Synthetic)]
        [SourceFile("Deref.java")]
        [InnerClass(null, Modifiers.Static | Modifiers.Synthetic)]
        internal sealed class DerefMarker
        {
            private DerefMarker()
            {
            }
        }

        [Serializable]
        [InnerClass(null, Modifiers.Private | Modifiers.Static)]
        [SourceFile("Deref.java")]
        internal sealed class DerefCall : net.sf.saxon.lib.ExtensionFunctionCall
        {
            [Modifiers(Modifiers.Synthetic)]
            [LineNumberTable((ushort)93)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal DerefCall(Deref.DerefMarker marker)
                : this()
            {
            }

            [LineNumberTable((ushort)93)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            private DerefCall()
            {
            }

            [LineNumberTable(new byte[]
            {
                67, 105, 99, 136, 122, 145
            })]
            [ThrowsAttribute(new string[]
            {
                "net.sf.saxon.trans.XPathException"
            })]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
            {
                // head() gives the first item, or null when the argument is the empty sequence. In
                // that case the result is empty rather than an error.
                net.sf.saxon.om.Item item = arguments[0].head();
                if (item == null)
                {
                    return net.sf.saxon.value.EmptySequence.getInstance();
                }
                // Both checks are needed. An ObjectValue may wrap any object, and only a wrapped
                // Sequence can be returned as the result.
                bool isReference = item is net.sf.saxon.value.ObjectValue
                    && ((net.sf.saxon.value.ObjectValue) item).getObject() is net.sf.saxon.om.Sequence;
                if (isReference)
                {
                    // Returns the same object that was wrapped, cast back to Sequence.
                    return (net.sf.saxon.om.Sequence) ((net.sf.saxon.value.ObjectValue) item).getObject();
                }
                // Any other item, such as a plain string or a node, fails here as a type error
                // with local code XPTY0004; for example, saxon:deref('x') throws.
                string description = "Argument of saxon:deref() was not created using saxon:ref()";
                string errorCodeLocalPart = "XPTY0004";
                throw new net.sf.saxon.trans.XPathException(description, errorCodeLocalPart);
            }

            [HideFromJava]
            protected DerefCall(System.Runtime.Serialization.SerializationInfo info,
                                System.Runtime.Serialization.StreamingContext context)
                : base(info, context)
            {
            }
        }
    }
}
