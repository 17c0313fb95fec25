/*
 * Defines an XPath extension function, registered under the local name "function" in the Saxon
 * namespace, that takes a function name as a string and an arity as an integer and yields one
 * function item. Saxon first reads the name, argument counts and types from the definition, then
 * calls makeCallExpression to get a call object. That call object's rewrite does all the work
 * while the expression is compiled. It checks the license, requires both arguments to be literals,
 * resolves the name and binds it through AbstractFunctionItem. The result is a constant Literal,
 * so the runtime call method only throws.
 */
using System.Linq;
namespace com.weldelia.hof
{
    
    
    [global::IKVM.Attributes.SourceFile("DynamicFunctionConstructor.java")]
    [global::System.Serializable()]
    public class DynamicFunctionConstructor : global::net.sf.saxon.functions.ExtensionFunctionDefinition
    {
        [global::IKVM.Attributes.LineNumberTable(22)]
        static DynamicFunctionConstructor()
        {
            // Built once, before any member of the class is used, so getFunctionQName never sees
            // this field as null; the empty first argument is the prefix and the second is the
            // namespace URI.
            com.weldelia.hof.DynamicFunctionConstructor.qName = new net.sf.saxon.om.StructuredQName("", "http://saxon.sf.net/", "function");
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.LineNumberTable(new byte[] {
            159, 162, 230, 160, 72})]
        public DynamicFunctionConstructor() : 
                base()
        {
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.Signature("()Lnet/sf/saxon/om/StructuredQName;")]
        public override net.sf.saxon.om.StructuredQName getFunctionQName()
        {
            // Every definition instance returns this same shared StructuredQName object.
            return com.weldelia.hof.DynamicFunctionConstructor.qName;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.Signature("()I")]
        public override int getMinimumNumberOfArguments()
        {
            // The minimum and the maximum are both 2, so the function takes exactly two arguments.
            return 2;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.Signature("()I")]
        public override int getMaximumNumberOfArguments()
        {
            return 2;
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.Signature("()[Lnet/sf/saxon/value/SequenceType;")]
        [global::IKVM.Attributes.LineNumberTable(63)]
        public override net.sf.saxon.value.SequenceType[] getArgumentTypes()
        {
            // The order here matches rewrite, which reads arguments[0] as the name string and
            // arguments[1] as the arity.
            return new net.sf.saxon.value.SequenceType[] {
                    net.sf.saxon.value.SequenceType.SINGLE_STRING, 
                    net.sf.saxon.value.SequenceType.SINGLE_INTEGER};
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.Signature("([Lnet/sf/saxon/value/SequenceType;)Lnet/sf/saxon/value/SequenceType;")]
        [global::IKVM.Attributes.LineNumberTable(79)]
        public override net.sf.saxon.value.SequenceType getResultType(net.sf.saxon.value.SequenceType[] suppliedArgumentTypes)
        {
            // The declared result is exactly one function item of any signature, because the real
            // signature depends on which function the literal arguments name.
            return net.sf.saxon.value.SequenceType.makeSequenceType(net.sf.saxon.type.AnyFunctionType.getInstance(), net.sf.saxon.expr.StaticProperty.EXACTLY_ONE);
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.Signature("()Lnet/sf/saxon/functions/ExtensionFunctionCall;")]
        [global::IKVM.Attributes.LineNumberTable(89)]
        public override net.sf.saxon.functions.ExtensionFunctionCall makeCallExpression()
        {
            // Passes null for the access parameter, which the nested constructor ignores before
            // delegating to its private no-argument constructor.
            return new global::com.weldelia.hof.DynamicFunctionConstructor.DynamicFunctionConstructorCall(null);
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::System.Runtime.CompilerServices.SpecialName]
        public static void ug()
        {
        }
        
        /// <summary>
        /// Shared by all instances and set only in the static constructor.
        /// </summary>
        [global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Private | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final)]
        private static global::net.sf.saxon.om.StructuredQName qName;
        
        /// <summary>
        /// Serialization constructor; the class adds no instance state, so it only passes the data
        /// to the base class.
        /// </summary>
        [global::IKVM.Attributes.HideFromJava()]
        protected DynamicFunctionConstructor(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                base(info, context)
        {
        }
        
        [global::IKVM.Attributes.SourceFile("DynamicFunctionConstructor.java")]
        [global::IKVM.Attributes.EnclosingMethod("com.weldelia.hof.DynamicFunctionConstructor", null, null)]
        [global::IKVM.Attributes.InnerClass(null, global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Synthetic)]
        [global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Super | global::IKVM.Attributes.Modifiers.Synthetic)]
        internal sealed class SyntheticAccess : java.lang.Object
        {
            
            /// <summary>
            /// Its constructor throws, so null is the only value ever passed where this type is
            /// expected, as in makeCallExpression.
            /// </summary>
            internal SyntheticAccess()
            {
                throw null;
            }
        }

        [global::IKVM.Attributes.SourceFile("DynamicFunctionConstructor.java")]
        [global::IKVM.Attributes.InnerClass(null, global::IKVM.Attributes.Modifiers.Private | global::IKVM.Attributes.Modifiers.Static)]
        [global::System.Serializable()]
        internal sealed class DynamicFunctionConstructorCall : net.sf.saxon.functions.ExtensionFunctionCall
        {
            /// <summary>
            /// The parameter carries no data; its type only gives this overload a signature that
            /// differs from the private constructor.
            /// </summary>
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [global::IKVM.Attributes.LineNumberTable(92)]
            [global::IKVM.Attributes.Modifiers(global::IKVM.Attributes.Modifiers.Synthetic)]
            internal DynamicFunctionConstructorCall(global::com.weldelia.hof.DynamicFunctionConstructor.SyntheticAccess access) : 
                    this()
            {
            }
            
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [global::IKVM.Attributes.LineNumberTable(92)]
            private DynamicFunctionConstructorCall() : 
                    base()
            {
            }
            
            /// <summary>
            /// Keeps nothing from the static context, because rewrite receives the context
            /// directly.
            /// </summary>
            [global::IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
            [global::IKVM.Attributes.Signature("(Lnet/sf/saxon/expr/StaticContext;I[Lnet/sf/saxon/expr/Expression;)V")]
            public override void supplyStaticContext(net.sf.saxon.expr.StaticContext context, int locationId, net.sf.saxon.expr.Expression[] arguments)
            {
            }
            
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [global::IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
            [global::IKVM.Attributes.Signature("(Lnet/sf/saxon/expr/StaticContext;[Lnet/sf/saxon/expr/Expression;)Lnet/sf/saxon/expr/Expression;")]
            [global::IKVM.Attributes.LineNumberTable(new byte[] {
                91, 112, 144, 191, 18, 110, 146, 223, 16, 122, 
                140, 148})]
            public override net.sf.saxon.expr.Expression rewrite(net.sf.saxon.expr.StaticContext context, net.sf.saxon.expr.Expression[] arguments)
            {
                // The license is checked before the arguments are inspected, so an unlicensed
                // configuration fails even when both arguments are valid literals.
                if (!context.getConfiguration().isLicensed())
                {
                    throw new net.sf.saxon.trans.XPathException(@"saxon:function() requires a Saxon-PE or Saxon-EE license");
                }
                
                // All three tests must pass. For example, saxon:function('concat', 3) is accepted,
                // but an arity held in a variable, or a name built by an expression, skips this
                // block and reaches the exception at 151.
                if (arguments[0] is net.sf.saxon.expr.StringLiteral && arguments[1] is net.sf.saxon.expr.Literal && ((net.sf.saxon.expr.Literal)arguments[1]).getValue() is net.sf.saxon.value.Int64Value)
                {
                    string lexicalQName = ((net.sf.saxon.expr.StringLiteral)arguments[0]).getStringValue();
                    // Wraps the static namespace resolver so that an unprefixed name such as
                    // 'concat' resolves to the context's default function namespace rather than to
                    // no namespace.
                    net.sf.saxon.om.NamespaceResolverWithDefault resolver = new net.sf.saxon.om.NamespaceResolverWithDefault(context.getNamespaceResolver(), context.getDefaultFunctionNamespace());
                    net.sf.saxon.om.StructuredQName qName = net.sf.saxon.om.StructuredQName.fromLexicalQName(java.lang.CharSequence.Cast(lexicalQName), true, context.getConfiguration().getNameChecker(), (net.sf.saxon.om.NamespaceResolver)resolver);
                    // The literal holds a long, and the cast narrows it to int. Values outside the
                    // int range wrap, so 4294967298 becomes 2.
                    int arity = ((int)((net.sf.saxon.value.Int64Value)((net.sf.saxon.expr.Literal)arguments[1]).getValue()).longValue());
                    // The name and arity are resolved here, at compile time, against the same
                    // static context. No null check follows, so the returned item is wrapped as it
                    // stands.
                    global::com.weldelia.hof.AbstractFunctionItem fun = com.weldelia.hof.AbstractFunctionItem.bind(qName, arity, context);
                    net.sf.saxon.value.SingletonItem.wi();
                    // Wrapping the function item as a singleton value inside a Literal turns the
                    // whole call into a constant in the expression tree.
                    net.sf.saxon.expr.Literal result = new net.sf.saxon.expr.Literal((net.sf.saxon.value.Value)new net.sf.saxon.value.SingletonItem((net.sf.saxon.om.Item)fun));
                    // Returning a new expression replaces the saxon:function() call, so evaluation
                    // only ever sees the constant.
                    return result;
                }
                
                throw new net.sf.saxon.trans.XPathException(@"Arguments to saxon:function() must be literals");
            }
            
            /// <summary>
            /// The call object holds no per-call fields, so nothing needs to be copied to the
            /// destination.
            /// </summary>
            public override void copyLocalData(net.sf.saxon.functions.ExtensionFunctionCall destination)
            {
            }
            
            [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [global::IKVM.Attributes.Signature("([Lnet/sf/saxon/om/SequenceIterator;Lnet/sf/saxon/expr/XPathContext;)Lnet/sf/saxon/om/SequenceIterator;")]
            [global::IKVM.Attributes.LineNumberTable(194)]
            [global::IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
            public override net.sf.saxon.om.SequenceIterator call(net.sf.saxon.om.SequenceIterator[] arguments, net.sf.saxon.expr.XPathContext context)
            {
                // Rewrite either returns a Literal or throws, so compiled expressions do not
                // evaluate this method. If it is reached anyway, it fails at once instead of
                // computing a value.
                throw new java.lang.UnsupportedOperationException(@"saxon:function must be evaluated at compile time");
            }
            
            /// <summary>
            /// Serialization constructor that only forwards the data to the base call class.
            /// </summary>
            [global::IKVM.Attributes.HideFromJava()]
            protected DynamicFunctionConstructorCall(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context)
            {
            }
        }
    }
}
