/*
 * Provides the saxon:dynamic-error-info extension function, which reports details of the error
 * currently being handled, selected by a string key. The definition declares one string argument
 * and a result of any sequence, and marks the call as focus-dependent and side-effecting. At
 * rewrite time the call class checks that the try/catch feature is licensed. At run time it reads
 * context.getCurrentException() and maps the keys code, description, value, module, line-number
 * and column-number to parts of that exception. Every case with nothing to report, including no
 * current exception and an unknown key, returns the empty sequence.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using j = global::java;

namespace com.weldelia.functions.extfn
{

    [Serializable]
    public class DynamicErrorInfo : net.sf.saxon.lib.ExtensionFunctionDefinition
    {
        /// <summary>
        /// Set once by the static constructor and shared by all instances.
        /// </summary>
        [Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
        private static net.sf.saxon.om.StructuredQName qName;

        /// <summary>
        /// Empty. Calling it forces the static constructor to run if it hasn't already.
        /// </summary>
        [SpecialName, MethodImpl(MethodImplOptions.NoInlining)]
        public static void TypeInitializerTrigger()
        {
        }

        [LineNumberTable(new byte[]
        {
            159, 170, 230, 160, 94
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DynamicErrorInfo() : base()
        {
        }
        public override net.sf.saxon.om.StructuredQName getFunctionQName()
        {
            return DynamicErrorInfo.qName;
        }

        public override int getMinimumNumberOfArguments()
        {
            return 1;
        }

        public override int getMaximumNumberOfArguments()
        {
            return 1;
        }

        [LineNumberTable(71)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.value.SequenceType[] getArgumentTypes()
        {
            // Builds a new one-element array on each call, so no caller can change what another
            // receives. The single SINGLE_STRING entry matches the argument count of exactly 1.
            return new net.sf.saxon.value.SequenceType[]
            {
                net.sf.saxon.value.SequenceType.SINGLE_STRING
            };
        }

        [LineNumberTable(84)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.value.SequenceType getResultType(net.sf.saxon.value.SequenceType[] suppliedArgumentTypes)
        {
            // Any sequence, because the type depends on the key: a QName for code, a string for
            // description or module, an integer for line-number and column-number, and whatever
            // the error carried for value.
            return net.sf.saxon.value.SequenceType.ANY_SEQUENCE;
        }

        /// <summary>
        /// The answer comes from the current exception in the dynamic context, not from the
        /// argument alone. Declaring both a focus dependency and side effects tells Saxon not to
        /// treat the call as a pure function of its argument.
        /// </summary>
        public override bool dependsOnFocus()
        {
            return true;
        }

        public override bool hasSideEffects()
        {
            return true;
        }

        [LineNumberTable(119)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.lib.ExtensionFunctionCall makeCallExpression()
        {
            // Each call site gets a fresh call object. The null only selects the internal
            // constructor.
            return new DynamicErrorInfo.DynamicErrorInfoCall(null);
        }

        [LineNumberTable(30)]
        static DynamicErrorInfo()
        {
            // Uses an empty prefix; the namespace URI and local name identify the function.
            DynamicErrorInfo.qName =
                new net.sf.saxon.om.StructuredQName("", "http://saxon.sf.net/", "dynamic-error-info");
        }

        /// <summary>
        /// Used by .NET serialization to rebuild an instance, with all restoring left to the base
        /// class.
        /// </summary>
        [HideFromJava]
        protected DynamicErrorInfo(System.Runtime.Serialization.SerializationInfo info,
                                   System.Runtime.Serialization.StreamingContext context) : base(info, context)
        {
        }

        /// <summary>
        /// Its constructor is private, and the type serves only as the parameter type of the call
        /// class's internal constructor.
        /// </summary>
        [InnerClass(null, Modifiers.Static | Modifiers.Synthetic)]
        [SourceFile("DynamicErrorInfo.java")]
        [EnclosingMethod("com.weldelia.functions.extfn.DynamicErrorInfo", null, null)]
        [Modifiers(Modifiers.Super | Modifiers.Synthetic)]
        internal sealed class DynamicErrorInfoMarker
        {
            private DynamicErrorInfoMarker()
            {
            }
        }

        [Serializable]
        [SourceFile("DynamicErrorInfo.java")]
        [InnerClass(null, Modifiers.Private | Modifiers.Static)]
        internal sealed class DynamicErrorInfoCall : net.sf.saxon.lib.ExtensionFunctionCall
        {
            [Modifiers(Modifiers.Synthetic)]
            [LineNumberTable((ushort)122)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            internal DynamicErrorInfoCall(DynamicErrorInfo.DynamicErrorInfoMarker marker)
                : this()
            {
            }

            [LineNumberTable((ushort)122)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            private DynamicErrorInfoCall()
            {
            }

            [LineNumberTable(new byte[]
            {
                96, 113
            })]
            [ThrowsAttribute(new string[]
            {
                "net.sf.saxon.trans.XPathException"
            })]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override net.sf.saxon.expr.Expression rewrite(net.sf.saxon.expr.StaticContext visitor,
                                                                 net.sf.saxon.expr.Expression[] arguments)
            {
                // The license check happens once, when the call is rewritten during compilation,
                // not on every evaluation. The rewrite itself is then left to the base class.
                visitor.getConfiguration().checkLicensedFeature(8, "try/catch");
                return base.rewrite(visitor, arguments);
            }

            [LineNumberTable(new byte[]
            {
                121, 110, 103, 99, 136, 103, 109, 103,
                99, 136, 142, 109, 127, 6, 109, 104,
                100, 136, 131, 109, 110, 100, 136, 156,
                109, 110, 101, 136, 139, 109, 110, 101,
                136, 171
            })]
            [ThrowsAttribute(new string[]
            {
                "net.sf.saxon.trans.XPathException"
            })]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
            {
                // The key is compared below by exact, case-sensitive equality, so 'Code' matches
                // none of the branches.
                string stringValue = arguments[0].head().getStringValue();
                net.sf.saxon.trans.XPathException currentException = context.getCurrentException();
                // Outside error handling there is no current exception, so every key yields the
                // empty sequence.
                if (currentException == null)
                {
                    return net.sf.saxon.value.EmptySequence.getInstance();
                }
                // Fetched once and shared by the module, line-number and column-number branches.
                // Each of them treats a null locator as missing data.
                javax.xml.transform.SourceLocator locator = currentException.getLocator();
                bool isCode = j.lang.String.instancehelper_equals(stringValue, "code");
                net.sf.saxon.om.StructuredQName errorCodeQName;
                if (isCode)
                {
                    // An error without a code gives the empty sequence rather than a null QName.
                    errorCodeQName = currentException.getErrorCodeQName();
                    if (errorCodeQName == null)
                    {
                        return net.sf.saxon.value.EmptySequence.getInstance();
                    }
                    return new net.sf.saxon.value.QNameValue(errorCodeQName,
                                                             net.sf.saxon.type.BuiltInAtomicType.QNAME);
                }
                bool isDescription = j.lang.String.instancehelper_equals(stringValue, "description");
                if (isDescription)
                {
                    net.sf.saxon.value.StringValue.__clinit();
                    // The exception's message text becomes the string result.
                    string message = j.lang.Throwable.instancehelper_getMessage(currentException);
                    return new net.sf.saxon.value.StringValue(j.lang.CharSequence.Cast(message));
                }
                bool isValue = j.lang.String.instancehelper_equals(stringValue, "value");
                if (isValue)
                {
                    // The value attached to the error is returned unchanged. If no error object
                    // was attached, the result is the empty sequence.
                    net.sf.saxon.om.Sequence errorObject = currentException.getErrorObject();
                    if (errorObject == null)
                    {
                        return net.sf.saxon.value.EmptySequence.getInstance();
                    }
                    return errorObject;
                }
                bool isModule = j.lang.String.instancehelper_equals(stringValue, "module");
                if (isModule)
                {
                    // Returns the locator's system identifier. A null locator and a null
                    // identifier both give the empty sequence.
                    string text = locator == null ? null : locator.getSystemId();
                    if (text == null)
                    {
                        return net.sf.saxon.value.EmptySequence.getInstance();
                    }

                    return new net.sf.saxon.value.StringValue(j.lang.CharSequence.Cast(text));
                }
                bool isLineNumber = j.lang.String.instancehelper_equals(stringValue, "line-number");
                if (isLineNumber)
                {
                    // -1 means unknown, and a null locator is mapped to -1 as well. For example, a
                    // locator reporting 42 gives the integer 42, while one reporting -1 gives the
                    // empty sequence.
                    int lineNumber = locator == null ? -1 : locator.getLineNumber();
                    if (lineNumber == -1)
                    {
                        return net.sf.saxon.value.EmptySequence.getInstance();
                    }
                    return new net.sf.saxon.value.Int64Value((long) lineNumber);
                }
                bool isColumnNumber = j.lang.String.instancehelper_equals(stringValue, "column-number");
                if (isColumnNumber)
                {
                    // Follows the same rule as line-number, applied to the column.
                    int columnNumber = locator == null ? -1 : locator.getColumnNumber();
                    if (columnNumber == -1)
                    {
                        return net.sf.saxon.value.EmptySequence.getInstance();
                    }
                    return new net.sf.saxon.value.Int64Value((long) columnNumber);
                }
                // Any other key, such as 'message', falls through to the empty sequence rather
                // than raising an error.
                return net.sf.saxon.value.EmptySequence.getInstance();
            }

            [HideFromJava]
            protected DynamicErrorInfoCall(System.Runtime.Serialization.SerializationInfo info,
                                           System.Runtime.Serialization.StreamingContext context)
                : base(info, context)
            {
            }
        }
    }
}
