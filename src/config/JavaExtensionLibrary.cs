using java.lang.reflect;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.sxpath;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using com.weldelia.expr;

namespace com.weldelia.config
{
    /// <summary>
    /// This function library binds calls in "java:" or explicitly declared namespaces to the
    /// constructors and methods of Java classes. A call that several methods of the same arity
    /// match stays unresolved until its argument types are known.
    /// </summary>
    public class JavaExtensionLibrary : java.lang.Object, FunctionLibrary
    {
        /// <summary>
        /// The configuration supplies the licence check, the logger, the name pool and the trace
        /// and allow-external-functions settings.
        /// </summary>
        private ProfessionalConfiguration config;

        /// <summary>
        /// Maps a namespace URI to a java.lang.Class. It is checked before any "java:" parsing, so
        /// a declared class wins even for a "java:" URI.
        /// </summary>
        private HashMap explicitMappings;

        private bool strictJavaUriFormat;

        public static void __clinit()
        {
        }

        public static void ensureLoaded()
        {
        }

        public JavaExtensionLibrary(ProfessionalConfiguration config)
        {
            this.config = config;
            explicitMappings = new HashMap(10);
        }

        public virtual void declareJavaClass(string uri, java.lang.Class theClass)
        {
            explicitMappings.put(uri, theClass);
        }

        public virtual void setStrictJavaUriFormat(bool strict)
        {
            strictJavaUriFormat = strict;
        }

        /// <summary>
        /// A function counts as available when bind finds at least one candidate of this arity,
        /// even if the call is still ambiguous. The reasons list is discarded.
        /// </summary>
        public virtual bool isAvailable(SymbolicName.F functionName)
        {
            SuppliedParameterReference[] args = new SuppliedParameterReference[functionName.getArity()];
            // The same placeholder instance fills every slot. Only the count matters here.
            Arrays.fill(args, new SuppliedParameterReference(-1));
            return bind(functionName, args, new IndependentContext(config), new ArrayList()) != null;
        }

        /// <summary>
        /// Returns null when no candidate exists. An ambiguous call is first resolved as if every
        /// argument were a single item.
        /// </summary>
        public virtual Function getFunctionItem(SymbolicName.F functionName, StaticContext staticContext)
        {
            int arity = functionName.getArity();
            SuppliedParameterReference[] args = new SuppliedParameterReference[arity];
            Arrays.fill(args, new SuppliedParameterReference(-1));
            Expression call = bind(functionName, args, staticContext, new ArrayList());
            if (call is UnresolvedExtensionFunctionCall)
            {
                SequenceType[] argTypes = new SequenceType[arity];
                Arrays.fill(argTypes, SequenceType.SINGLE_ITEM);
                call = ((UnresolvedExtensionFunctionCall)call).resolve(argTypes);
            }
            if (call is JavaExtensionFunctionCall)
            {
                ((JavaExtensionFunctionCall)call).prepareForDynamicCall(config);
                SequenceType[] argTypes = new SequenceType[arity];
                Arrays.fill(argTypes, SequenceType.SINGLE_ITEM);
                // The result type is always any sequence, whatever the Java return type.
                SpecificFunctionType type = new SpecificFunctionType(argTypes, SequenceType.ANY_SEQUENCE);
                return new CallableFunction(functionName, (Callable)call, type);
            }
            return null;
        }

        /// <summary>
        /// Returns null and appends one reason when extension calls are disabled, when no licence
        /// is present, when no class is bound, or when no candidate has the right arity. The
        /// disabled check runs first, so it is the reason reported when both apply.
        /// </summary>
        public virtual Expression bind(SymbolicName.F functionName, Expression[] staticArgs, StaticContext env, List reasons)
        {
            bool debug = config.getBooleanProperty(Feature.TRACE_EXTERNAL_FUNCTIONS);
            Logger logger = config.getLogger();
            if (!config.getBooleanProperty(Feature.ALLOW_EXTERNAL_FUNCTIONS))
            {
                reasons.add("Calls to extension functions have been disabled");
                return null;
            }
            if (!config.isLicensedFeature(Configuration.LicenseFeature.PROFESSIONAL_EDITION))
            {
                reasons.add("Calls to Java extension functions are not permitted without a license");
                return null;
            }
            StructuredQName qName = functionName.getComponentName();
            java.lang.Class theClass = getExternalJavaClass(qName.getURI());
            if (theClass == null)
            {
                reasons.add("No Java class is bound to namespace " + qName.getURI());
                return null;
            }
            string localName = qName.getLocalPart();
            int numArgs = staticArgs.Length;
            ArrayList candidates = new ArrayList();
            // "new" selects public constructors whose parameter count equals the argument count
            // exactly.
            if (localName == "new")
            {
                Constructor[] constructors = theClass.getConstructors();
                for (int i = 0; i < constructors.Length; i++)
                {
                    if (constructors[i].getParameterTypes().Length == numArgs)
                    {
                        candidates.add(constructors[i]);
                    }
                }
            }
            else
            {
                // The local name is converted to camel case before it is matched against Java
                // method names.
                string name = JavaExtensionFunctionCall.toCamelCase(localName, debug, logger);
                Method[] methods = theClass.getMethods();
                for (int i = 0; i < methods.Length; i++)
                {
                    Method method = methods[i];
                    if (method.getName() != name)
                    {
                        continue;
                    }
                    // An instance method takes the target object as an extra first argument, and
                    // a leading XPathContext parameter is supplied by the call, not by the caller.
                    java.lang.Class[] parameterTypes = method.getParameterTypes();
                    // For example, an instance method m(XPathContext, int) counts 2 - 1 + 1 = 2:
                    // the target object plus the int.
                    int significant = parameterTypes.Length;
                    if (significant > 0 && parameterTypes[0] == ikvm.@internal.ClassLiteral<XPathContext>.Value)
                    {
                        significant--;
                    }
                    if (!java.lang.reflect.Modifier.isStatic(method.getModifiers()))
                    {
                        significant++;
                    }
                    if (significant == numArgs)
                    {
                        candidates.add(method);
                    }
                }
            }
            if (candidates.isEmpty())
            {
                reasons.add("No method or constructor " + localName + " with " + numArgs + " arguments found in class " + theClass.getName());
                return null;
            }
            if (debug)
            {
                logger.info(candidates.size() + " candidate(s) for " + localName + " in class " + theClass.getName());
            }
            UnresolvedExtensionFunctionCall call = new UnresolvedExtensionFunctionCall(this, qName, theClass, candidates, staticArgs);
            // A single candidate is bound at once. Several candidates stay unresolved until
            // argument types are known.
            return candidates.size() == 1 ? call.resolve(null) : call;
        }

        /// <summary>
        /// An explicit mapping comes first, then the URI prefix, and any query part is stripped. An
        /// unknown class name gives null rather than an exception.
        /// </summary>
        private java.lang.Class getExternalJavaClass(string uri)
        {
            java.lang.Class declared = (java.lang.Class)explicitMappings.get(uri);
            if (declared != null)
            {
                return declared;
            }
            string className;
            if (uri.StartsWith("java:"))
            {
                // 5 is the length of "java:". For example, "java:java.util.Date" gives
                // "java.util.Date".
                className = uri.Substring(5);
            }
            else if (!strictJavaUriFormat && uri.StartsWith("http://saxon.sf.net/java-type/"))
            {
                className = uri.Substring(30);
            }
            else
            {
                return null;
            }
            // Everything from '?' onwards is dropped. For example, "java:a.B?x=1" loads "a.B".
            int query = className.IndexOf('?');
            if (query >= 0)
            {
                className = className.Substring(0, query);
            }
            try
            {
                return java.lang.Class.forName(className);
            }
            catch (java.lang.ClassNotFoundException)
            {
                return null;
            }
        }

        public virtual FunctionLibrary copy()
        {
            // The copy gets its own map, so later declarations on either library do not affect the
            // other. The Class objects are shared.
            JavaExtensionLibrary javaExtensionLibrary = new JavaExtensionLibrary(config);
            javaExtensionLibrary.explicitMappings = new HashMap(explicitMappings);
            javaExtensionLibrary.strictJavaUriFormat = strictJavaUriFormat;
            return javaExtensionLibrary;
        }

        /// <summary>
        /// A call that more than one method matches by name and arity; resolve picks one once the
        /// argument types are known.
        /// </summary>
        public class UnresolvedExtensionFunctionCall : ErrorExpression
        {
            private JavaExtensionLibrary library;

            private StructuredQName qName;

            private java.lang.Class theClass;

            private ArrayList candidates;

            private Expression[] arguments;

            /// <summary>
            /// The base error expression carries the ambiguity message and is reported if the call
            /// is never resolved.
            /// </summary>
            public UnresolvedExtensionFunctionCall(JavaExtensionLibrary library, StructuredQName qName, java.lang.Class theClass, ArrayList candidates, Expression[] arguments)
                : base(new XPathException("Extension function " + qName.getDisplayName() + " is ambiguous"))
            {
                this.library = library;
                this.qName = qName;
                this.theClass = theClass;
                this.candidates = candidates;
                this.arguments = arguments;
            }

            /// <summary>
            /// Picks the candidate declared first: the argument types do not narrow the choice
            /// further here.
            /// </summary>
            public virtual Expression resolve(SequenceType[] argTypes)
            {
                // bind passes null for argTypes, so the method must accept null.
                JavaExtensionFunctionCall call = new JavaExtensionFunctionCall();
                call.init(qName, theClass, (AccessibleObject)candidates.get(0), library.config);
                // The original static argument expressions are passed through unchanged.
                call.setArguments(arguments);
                return call;
            }
        }
    }
}
