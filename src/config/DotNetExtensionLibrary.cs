/*
 * Binds XPath extension-function calls whose namespace URI names a .NET type to a public
 * constructor, method, property or field of that type, found by reflection. bind does the work: it
 * checks configuration switches and then gets the type, first from the explicit URI mappings and
 * otherwise by parsing a "clitype:" URI in dynamicLoad. It then gathers members that match the
 * camel-cased local name and the argument count. getBestFit ranks those candidates using
 * per-argument scores from getConversionPreferences and atomicConversionPreference, where a lower
 * score is better, and the function factory turns the winner into a call expression.
 * getFunctionItem and isAvailable both reuse bind with placeholder arguments.
 */
using System.Reflection;
using com.weldelia.expr;
using IKVM.Runtime;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.sxpath;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.config
{
    /// <summary>
    /// Implements Saxon's FunctionLibrary. Each instance holds its own URI-to-type map and its own
    /// factory, while the configuration it was built with is shared with any copies.
    /// </summary>
    public class DotNetExtensionLibrary : java.lang.Object, FunctionLibrary
    {
        /// <summary>
        /// Supplies the feature switches, the logger, the licence check and the type hierarchy used
        /// throughout binding and scoring.
        /// </summary>
        private ProfessionalConfiguration config;

        /// <summary>
        /// Builds the final call expression from the chosen member. It is created in the
        /// constructor and can be swapped with setExtensionFunctionFactory.
        /// </summary>
        private DotNetExtensionFunctionFactory functionFactory;

        /// <summary>
        /// Maps a namespace URI string to a System.Type. It is checked before any "clitype:"
        /// parsing, so a declared URI always wins over dynamic loading.
        /// </summary>
        private HashMap explicitMappings;

        /// <summary>
        /// A shared empty parameter array given to properties and fields, so that the
        /// context-parameter check and the parameter indexing in getConversionPreferences see zero
        /// parameters.
        /// </summary>
        private static ParameterInfo[] NO_PARAMS;

        /// <summary>
        /// Has an empty body; the static field is set in the static constructor instead.
        /// </summary>
        public static void __clinit()
        {
        }

        /// <summary>
        /// Registers a fixed type for a URI. Declaring the same URI again replaces the earlier
        /// type, because the HashMap keeps one value per key.
        /// </summary>
        public virtual void declareDotNetType(string uri, System.Type theClass)
        {
            explicitMappings.put(uri, theClass);
        }

        /// <summary>
        /// Builds a function item for a name and arity by binding against placeholder arguments
        /// instead of real expressions. A result is returned only when bind yields a
        /// DotNetExtensionFunctionCall; any other outcome, including a null from bind, gives null.
        /// </summary>
        public virtual Function getFunctionItem(SymbolicName.F functionName, StaticContext staticContext)
        {
            int arity = functionName.getArity();
            SuppliedParameterReference[] placeholders = new SuppliedParameterReference[arity];
            // Arrays.fill places one shared placeholder instance in every slot.
            Arrays.fill(placeholders, new SuppliedParameterReference(-1));
            Expression expression = bind(functionName, placeholders, staticContext, new ArrayList());
            if (expression is DotNetExtensionFunctionCall)
            {
                // The function item's signature does not reflect the .NET member: every argument
                // and the result are declared as exactly one item.
                SequenceType[] argTypes = new SequenceType[arity];
                Arrays.fill(argTypes, SequenceType.SINGLE_ITEM);
                SpecificFunctionType specificFunctionType = new SpecificFunctionType(argTypes, SequenceType.SINGLE_ITEM);
                // The bound call expression is itself used as the Callable, so invoking the item
                // runs the chosen .NET member.
                return new CallableFunction(functionName, (Callable)expression, specificFunctionType);
            }
            return null;
        }

        /// <summary>
        /// Reports whether a name and arity would bind. A fresh IndependentContext built from the
        /// configuration takes the place of a caller's static context, and the reasons list is
        /// thrown away.
        /// </summary>
        public virtual bool isAvailable(SymbolicName.F functionName)
        {
            SuppliedParameterReference[] placeholders = new SuppliedParameterReference[functionName.getArity()];
            Arrays.fill(placeholders, new SuppliedParameterReference(-1));
            IndependentContext independentContext = new IndependentContext((Configuration)config);
            return bind(functionName, placeholders, independentContext, new ArrayList()) != null;
        }

        /// <summary>
        /// Returns a call expression, or null when extension calls are disabled or unlicensed, the
        /// URI gives no type, no member matches, or no single best fit exists. Only a failure while
        /// loading the type adds an entry to reasons; the other failures are visible only in the
        /// trace log.
        /// </summary>
        public virtual Expression bind(SymbolicName.F functionName, Expression[] staticArgs, StaticContext env, List reasons)
        {
            bool debug = config.getBooleanProperty(Feature.TRACE_EXTERNAL_FUNCTIONS);
            Logger logger = config.getLogger();
            string uri = functionName.getComponentName().getURI();
            string localPart = functionName.getComponentName().getLocalPart();
            // Both switches are checked before any reflection, so a configuration that disallows
            // extensions or lacks the licence never loads an assembly.
            if (!config.getBooleanProperty(Feature.ALLOW_EXTERNAL_FUNCTIONS))
            {
                if (debug)
                {
                    logger.info("Calls to extension functions have been disabled");
                }
                return null;
            }
            if (!config.isLicensedFeature(Configuration.LicenseFeature.PROFESSIONAL_EDITION))
            {
                if (debug)
                {
                    logger.info("Calls to extension functions are not permitted without a Saxon license");
                }
                return null;
            }
            // ex only carries a message for the trace log. bind reports every failure by returning
            // null and never throws ex.
            XPathException ex = null;
            // Collects ConstructorInfo, MethodInfo, PropertyInfo or FieldInfo objects, which
            // getBestFit and getConversionPreferences later tell apart by runtime type.
            ArrayList candidates = new ArrayList(10);
            System.Type resultType = null;
            System.Type theType;
            try
            {
                // A URI that is neither mapped nor prefixed with "clitype:", or one whose dynamic
                // load throws XPathException, comes back as null and ends binding quietly.
                theType = getExternalDotNetType(uri, env.getStaticBaseURI(), debug);
                if (theType == null)
                {
                    return null;
                }
            }
            catch (System.Exception ex2)
            {
                // Only exceptions that map to a java.lang.Exception are turned into a logged
                // reason. When the mapping yields null, the original exception is rethrown
                // unchanged.
                java.lang.Exception exc = ByteCodeHelper.MapException<java.lang.Exception>(ex2, ByteCodeHelper.MapFlags.None);
                if (exc == null)
                {
                    throw;
                }
                if (debug)
                {
                    logger.info("Cannot load external .NET type " + uri + " (" + exc.getMessage() + ")");
                }
                reasons.add("Cannot load external .NET type " + uri);
                return null;
            }
            if (debug)
            {
                logger.info("Looking for method " + localPart + " in .NET type " + theType);
                logger.info("Number of actual arguments = " + functionName.getArity());
            }
            // numArgs counts every XPath argument. For instance members this includes the target
            // object, which is passed as the first argument.
            int numArgs = staticArgs.Length;
            // The local name "new" selects constructors; any other name is matched against
            // methods, properties and fields.
            if ("new".Equals(localPart))
            {
                if (debug)
                {
                    logger.info("Looking for a constructor");
                }
                // Types that cannot be instantiated are rejected before constructors are scanned,
                // so an abstract, interface or non-public type gives null without a candidate
                // search.
                if (theType.IsAbstract)
                {
                    ex = new XPathException("Type " + theType + " is abstract");
                }
                else if (theType.IsInterface)
                {
                    ex = new XPathException("Type " + theType + " is an interface");
                }
                else if (!theType.IsPublic)
                {
                    ex = new XPathException("Type " + theType + " is not public");
                }
                if (ex != null)
                {
                    if (debug)
                    {
                        logger.info("Cannot construct an instance: " + ex.getMessage());
                    }
                    return null;
                }
                ConstructorInfo[] constructors = theType.GetConstructors();
                for (int i = 0; i < constructors.Length; i++)
                {
                    ConstructorInfo constructorInfo = constructors[i];
                    if (debug)
                    {
                        logger.info("Found a constructor with " + constructorInfo.GetParameters().Length + " arguments");
                    }
                    // Constructors need an exact parameter count. Unlike methods, they get no
                    // XPathContext allowance and no target-object argument.
                    if (constructorInfo.GetParameters().Length == numArgs)
                    {
                        candidates.add(constructorInfo);
                    }
                }
                if (candidates.isEmpty())
                {
                    ex = new XPathException("No constructor with " + numArgs + ((numArgs != 1) ? " parameters" : " parameter") + " found in type " + theType.Name);
                    if (debug)
                    {
                        logger.info(ex.getMessage());
                    }
                    return null;
                }
            }
            else
            {
                // Members are compared against the camel-cased form of the local name with C#
                // string equality, which is exact and case-sensitive.
                string camelCase = JavaExtensionFunctionCall.toCamelCase(localPart, debug, logger);
                MethodInfo[] methods = theType.GetMethods();
                // resultType holds the type of the first name-matching member.
                // consistentReturnType turns false at the first member whose type differs and is
                // not updated after that. Both are recorded before any arity filtering.
                bool consistentReturnType = true;
                for (int i = 0; i < methods.Length; i++)
                {
                    MethodInfo methodInfo = methods[i];
                    if (debug)
                    {
                        if (methodInfo.Name == camelCase)
                        {
                            logger.info("Trying method " + methodInfo.Name + ": name matches");
                            if (!methodInfo.IsPublic)
                            {
                                logger.info(" -- but the method is not public");
                            }
                        }
                        else
                        {
                            logger.info("Trying method " + methodInfo.Name + ": name does not match");
                        }
                    }
                    // Name and public access are checked here. The arity rules below decide
                    // whether the method actually becomes a candidate.
                    if (methodInfo.Name == camelCase && methodInfo.IsPublic)
                    {
                        if (consistentReturnType)
                        {
                            if (resultType == null)
                            {
                                resultType = methodInfo.ReturnType;
                            }
                            else
                            {
                                consistentReturnType = methodInfo.ReturnType == resultType;
                            }
                        }
                        ParameterInfo[] parameters = methodInfo.GetParameters();
                        bool isStatic = methodInfo.IsStatic;
                        if (debug)
                        {
                            logger.info("Method is " + (isStatic ? "" : "not ") + "static");
                        }
                        // An instance method receives the target as the first XPath argument, so
                        // it needs one .NET parameter fewer. For example, three XPath arguments
                        // give expected = 2. With zero arguments an instance method gives -1 and
                        // is skipped.
                        int expected = isStatic ? numArgs : (numArgs - 1);
                        if (expected >= 0)
                        {
                            // A method with no parameters is usable outright. A method with
                            // parameters is usable as soon as any one of them lacks the In flag.
                            bool usable = parameters.Length == 0;
                            for (int j = 0; j < parameters.Length; j++)
                            {
                                if (!parameters[j].IsIn)
                                {
                                    usable = true;
                                }
                            }
                            if (debug)
                            {
                                logger.info("Method has " + parameters.Length + " argument" + ((parameters.Length != 1) ? "s" : "") + "; expecting " + expected);
                                if (!usable)
                                {
                                    logger.info("Method cannot be used because not all parameters are In parameters");
                                }
                            }
                            if (usable)
                            {
                                // The first parameter is detected as a Saxon XPathContext by
                                // comparing its type's full name as a string.
                                bool usesContext = parameters.Length > 0 && parameters[0].ParameterType.FullName == "net.sf.saxon.expr.XPathContext";
                                // This branch matches on exact count when there is no leading
                                // context parameter. For example, a static Foo(string, int) called
                                // with two arguments has parameters.Length 2 == expected 2.
                                if (parameters.Length == expected && (expected == 0 || !usesContext))
                                {
                                    if (debug)
                                    {
                                        logger.info("Found a candidate method:");
                                        logger.info("    " + methodInfo);
                                    }
                                    candidates.add(methodInfo);
                                }
                                // A leading XPathContext parameter adds one to the count. A static
                                // Foo(XPathContext, string, int) called with two XPath arguments
                                // qualifies, because 3 == 2 + 1. The two conditions cannot both
                                // hold, so a method is never added twice.
                                if (parameters.Length == expected + 1 && usesContext)
                                {
                                    if (debug)
                                    {
                                        logger.info("Method is a candidate because first argument is XPathContext");
                                    }
                                    candidates.add(methodInfo);
                                }
                            }
                        }
                    }
                }
                // Properties act as argument-free getters. They qualify only when no XPath
                // arguments remain after the target: a static property with zero arguments, or an
                // instance property with just the target.
                PropertyInfo[] properties = theType.GetProperties();
                for (int i = 0; i < properties.Length; i++)
                {
                    PropertyInfo propertyInfo = properties[i];
                    if (debug)
                    {
                        if (propertyInfo.Name == camelCase)
                        {
                            logger.info("Trying property " + propertyInfo.Name + ": name matches");
                            if (!propertyInfo.CanRead)
                            {
                                logger.info("-- but the property is write-only");
                            }
                            if (!propertyInfo.GetGetMethod().IsPublic)
                            {
                                logger.info(" -- but the property is not public");
                            }
                        }
                        else
                        {
                            logger.info("Trying property " + propertyInfo.Name + ": name does not match");
                        }
                    }
                    // CanRead is tested before GetGetMethod, so the getter is only asked for its
                    // access and return type on readable properties.
                    if (propertyInfo.Name == camelCase && propertyInfo.CanRead && propertyInfo.GetGetMethod().IsPublic)
                    {
                        if (consistentReturnType)
                        {
                            if (resultType == null)
                            {
                                resultType = propertyInfo.GetGetMethod().ReturnType;
                            }
                            else
                            {
                                consistentReturnType = propertyInfo.GetGetMethod().ReturnType == resultType;
                            }
                        }
                        bool isStatic = propertyInfo.GetGetMethod().IsStatic;
                        if (debug)
                        {
                            logger.info("Property is " + (isStatic ? "" : "not ") + "static");
                        }
                        int expected = isStatic ? numArgs : (numArgs - 1);
                        // Properties never take arguments, so only expected == 0 qualifies. For
                        // instance, an instance property called with two XPath arguments gives
                        // expected 1 and is passed over.
                        if (expected == 0)
                        {
                            if (debug)
                            {
                                logger.info("Found a candidate property:");
                                logger.info("    " + propertyInfo);
                            }
                            candidates.add(propertyInfo);
                        }
                    }
                }
                // Public fields follow the same zero-remaining-argument rule as properties, and
                // their declared type stands in for a return type.
                FieldInfo[] fields = theType.GetFields();
                for (int i = 0; i < fields.Length; i++)
                {
                    FieldInfo fieldInfo = fields[i];
                    if (debug)
                    {
                        if (fieldInfo.Name == camelCase)
                        {
                            logger.info("Trying field " + fieldInfo.Name + ": name matches");
                            if (!fieldInfo.IsPublic)
                            {
                                logger.info(" -- but the field is not public");
                            }
                        }
                        else
                        {
                            logger.info("Trying field " + fieldInfo.Name + ": name does not match");
                        }
                    }
                    if (fieldInfo.Name == camelCase && fieldInfo.IsPublic)
                    {
                        if (consistentReturnType)
                        {
                            if (resultType == null)
                            {
                                resultType = fieldInfo.FieldType;
                            }
                            else
                            {
                                consistentReturnType = fieldInfo.FieldType == resultType;
                            }
                        }
                        bool isStatic = fieldInfo.IsStatic;
                        if (debug)
                        {
                            logger.info("Field is " + (isStatic ? "" : "not ") + "static");
                        }
                        int expected = isStatic ? numArgs : (numArgs - 1);
                        if (expected == 0)
                        {
                            if (debug)
                            {
                                logger.info("Found a candidate field:");
                                logger.info("    " + fieldInfo);
                            }
                            candidates.add(fieldInfo);
                        }
                    }
                }
                // This message reports the camel-cased name that was searched for, not the
                // original XPath local name.
                if (candidates.isEmpty())
                {
                    ex = new XPathException("No method, property, or field matching " + camelCase + " with " + numArgs + ((numArgs != 1) ? " parameters" : " parameter") + " found in class " + theType.Name);
                    if (debug)
                    {
                        logger.info(ex.getMessage());
                    }
                    return null;
                }
            }
            // With one candidate this returns it directly. With several it returns the single
            // survivor of the pairwise elimination, or null.
            MemberInfo bestFit = getBestFit(candidates, staticArgs, theType);
            if (bestFit == null)
            {
                // Both branches return null. Several indistinguishable candidates differ from the
                // other failures only in the logged message.
                if (candidates.size() > 1)
                {
                    ex = new XPathException("More than one method, property, or field matching " + functionName.getComponentName() + " with " + numArgs + ((numArgs != 1) ? " parameters" : " parameter") + " found in class " + theType.Name + ", and there is insufficient type information to decide which to use");
                    if (debug)
                    {
                        logger.info(ex.getMessage());
                    }
                    return null;
                }
                return null;
            }
            // The factory receives the original static argument expressions together with the
            // resolved type and member, which it needs to build the runtime call.
            return functionFactory.makeExtensionFunctionCall(functionName.getComponentName(), theType, bestFit, staticArgs);
        }

        /// <summary>
        /// A hook called from the constructor; it is empty here, so a new library starts with no
        /// mappings. Because the constructor calls it, an override runs before any subclass
        /// constructor body.
        /// </summary>
        protected internal virtual void setDefaultURIMappings()
        {
        }

        /// <summary>
        /// Resolves a URI to a type. Explicit mappings come first, then "clitype:" URIs go to
        /// dynamicLoad. An XPathException from loading becomes null, while other exceptions reach
        /// bind's catch block.
        /// </summary>
        private System.Type getExternalDotNetType(string uri, string baseURI, bool debug)
        {
            System.Type type = (System.Type)explicitMappings.get(uri);
            if (type != null)
            {
                return type;
            }
            try
            {
                if (uri.StartsWith("clitype:", System.StringComparison.Ordinal))
                {
                    return dynamicLoad(uri, baseURI, debug);
                }
                return null;
            }
            catch (XPathException)
            {
                return null;
            }
        }

        /// <summary>
        /// Chooses among candidates by comparing their conversion-preference arrays position by
        /// position, where lower means a closer match. A lone candidate is returned without any
        /// scoring, so its arguments are not checked here.
        /// </summary>
        private MemberInfo getBestFit(List candidates, Expression[] args, System.Type theType)
        {
            bool debug = config.getBooleanProperty(Feature.TRACE_EXTERNAL_FUNCTIONS);
            Logger logger = config.getLogger();
            int count = candidates.size();
            if (count == 1)
            {
                return (MemberInfo)candidates.get(0);
            }
            if (debug)
            {
                logger.info("Finding best fit method with arguments:");
                try
                {
                    // Export failures only affect the diagnostic dump of the arguments and are
                    // swallowed, so tracing never stops resolution.
                    ExpressionPresenter expressionPresenter = new ExpressionPresenter((Configuration)config, ExpressionPresenter.defaultDestination(config, logger));
                    for (int i = 0; i < args.Length; i++)
                    {
                        args[i].export(expressionPresenter);
                    }
                }
                catch (XPathException)
                {
                }
            }
            bool[] eliminated = new bool[count];
            for (int i = 0; i < count; i++)
            {
                eliminated[i] = false;
            }
            // This debug pass scores every candidate purely for logging. The elimination below
            // recomputes the scores itself.
            if (debug)
            {
                for (int i = 0; i < count; i++)
                {
                    int[] preferences = getConversionPreferences(args, (MemberInfo)candidates.get(i), theType);
                    logger.info("Trying option " + i + ": " + candidates.get(i));
                    if (preferences == null)
                    {
                        logger.info("Arguments cannot be converted to required types");
                    }
                    else
                    {
                        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder("[");
                        for (int p = 0; p < preferences.Length; p++)
                        {
                            if (p != 0)
                            {
                                stringBuilder.Append(", ");
                            }
                            stringBuilder.Append(preferences[p]);
                        }
                        stringBuilder.Append("]");
                        logger.info("Conversion preferences are " + stringBuilder);
                    }
                }
            }
            // Each unremoved candidate i is compared with every later one. At any position, the
            // side with the higher score is eliminated. For example, A [50,51] and B [51,50]
            // eliminate each other (B at position 0, A at position 1), leaving no winner.
            for (int i = 0; i < count; i++)
            {
                int[] preferences = getConversionPreferences(args, (MemberInfo)candidates.get(i), theType);
                if (preferences == null)
                {
                    eliminated[i] = true;
                }
                if (!eliminated[i])
                {
                    for (int j = i + 1; j < count; j++)
                    {
                        if (!eliminated[j])
                        {
                            // The scores are recomputed for every pair instead of being cached, so
                            // getConversionPreferences runs many times for the same candidate.
                            int[] otherPreferences = getConversionPreferences(args, (MemberInfo)candidates.get(j), theType);
                            if (otherPreferences == null)
                            {
                                eliminated[j] = true;
                            }
                            else
                            {
                                for (int k = 0; k < otherPreferences.Length; k++)
                                {
                                    // The !eliminated guards only stop repeated logging. Once i is
                                    // eliminated inside this loop, it still goes on comparing with
                                    // the remaining j values and can eliminate them.
                                    if (preferences[k] > otherPreferences[k] && !eliminated[i])
                                    {
                                        eliminated[i] = true;
                                        if (debug)
                                        {
                                            logger.info("Eliminating option " + i);
                                        }
                                    }
                                    if (preferences[k] < otherPreferences[k] && !eliminated[j])
                                    {
                                        eliminated[j] = true;
                                        if (debug)
                                        {
                                            logger.info("Eliminating option " + j);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // result ends up as the last survivor, but it is returned only when exactly one
            // survives.
            int remaining = 0;
            MemberInfo result = null;
            for (int j = 0; j < count; j++)
            {
                if (!eliminated[j])
                {
                    result = (MemberInfo)candidates.get(j);
                    remaining++;
                }
            }
            if (debug)
            {
                logger.info("Number of candidates remaining: " + remaining);
            }
            if (remaining == 0)
            {
                if (debug)
                {
                    logger.info("There are " + count + " candidate .NET members matching the function name, but none is a unique best match");
                }
                return null;
            }
            if (remaining > 1)
            {
                if (debug)
                {
                    logger.info("There are several .NET methods that match the function name equally well");
                }
                return null;
            }
            return result;
        }

        /// <summary>
        /// Returns one score per XPath argument, or null as soon as any argument cannot convert.
        /// For instance members, position 0 is the target scored against theType, and the rest map
        /// to parameters shifted past any leading XPathContext.
        /// </summary>
        private int[] getConversionPreferences(Expression[] args, MemberInfo member, System.Type theType)
        {
            TypeHierarchy typeHierarchy = config.getTypeHierarchy();
            int firstArg;
            ParameterInfo[] parameters;
            if (member is ConstructorInfo)
            {
                firstArg = 0;
                parameters = ((ConstructorInfo)member).GetParameters();
            }
            else if (member is MethodInfo)
            {
                // Static members map XPath arguments to parameters from index 0. Instance methods
                // reserve argument 0 for the target object.
                firstArg = ((MethodInfo)member).IsStatic ? 0 : 1;
                parameters = ((MethodInfo)member).GetParameters();
            }
            else if (member is PropertyInfo)
            {
                firstArg = ((PropertyInfo)member).GetGetMethod().IsStatic ? 0 : 1;
                // Properties and fields get the empty parameter array. bind only admits them when
                // numArgs equals firstArg, so the loop below never indexes into it.
                parameters = NO_PARAMS;
            }
            else if (member is FieldInfo)
            {
                firstArg = ((FieldInfo)member).IsStatic ? 0 : 1;
                parameters = NO_PARAMS;
            }
            else
            {
                // Candidates are only ever built from the four member kinds above, so any other
                // kind is treated as an internal error.
                string text = "Member " + member + " is neither constructor, method, property, nor field";
                throw new java.lang.AssertionError((object)text);
            }
            int numArgs = args.Length;
            int[] preferences = new int[numArgs];
            int contextOffset = 0;
            if (parameters.Length > 0 && parameters[0].ParameterType.FullName == "net.sf.saxon.expr.XPathContext")
            {
                contextOffset = 1;
            }
            for (int i = firstArg; i < numArgs; i++)
            {
                // For example, an instance method Foo(XPathContext, int) with arguments [target,
                // x] has firstArg 1 and contextOffset 1, so i = 1 reads parameters[1 + 1 - 1],
                // which is the int.
                preferences[i] = getConversionPreference(typeHierarchy, args[i], parameters[i + contextOffset - firstArg].ParameterType);
                if (preferences[i] == -1)
                {
                    return null;
                }
            }
            if (firstArg == 1)
            {
                // The target is scored last, against the declaring type itself, and a target that
                // cannot convert drops the whole candidate.
                preferences[0] = getConversionPreference(typeHierarchy, args[0], theType);
                if (preferences[0] == -1)
                {
                    return null;
                }
            }
            return preferences;
        }

        /// <summary>
        /// Scores one argument expression against one .NET type from its static item type and
        /// cardinality. A System.Object target always scores 100. Sequences and nodes never return
        /// -1 and fall back to 80, while single atomic values can be rejected outright.
        /// </summary>
        private int getConversionPreference(TypeHierarchy typeHierarchy, Expression arg, System.Type required)
        {
            ItemType itemType = arg.getItemType();
            int cardinality = arg.getCardinality();
            if (required == DotNetExtensionFunctionCall.CLI_OBJECT)
            {
                return 100;
            }
            // Expressions that may yield more than one item prefer iterator, then Sequence, then
            // collection, then array targets. The collection check runs the other way: required
            // must itself be an ICollection type, while the two checks before it ask whether
            // required can hold the Saxon type.
            if (Cardinality.allowsMany(cardinality))
            {
                if (required.IsAssignableFrom(DotNetExtensionFunctionCall.CLI_SEQUENCEITERATOR))
                {
                    return 20;
                }
                if (required.IsAssignableFrom(DotNetExtensionFunctionCall.CLI_SEQUENCE))
                {
                    return 22;
                }
                if (DotNetExtensionFunctionCall.CLI_ICOLLECTION.IsAssignableFrom(required))
                {
                    return 23;
                }
                if (required.IsArray)
                {
                    return 24;
                }
                return 80;
            }
            // Single nodes prefer a target that can hold a NodeInfo, then one that can hold a
            // DocumentInfo.
            if (net.sf.saxon.type.Type.isNodeType(itemType))
            {
                if (required.IsAssignableFrom(DotNetExtensionFunctionCall.CLI_NODEINFO))
                {
                    return 20;
                }
                if (required.IsAssignableFrom(DotNetExtensionFunctionCall.CLI_DOCUMENTINFO))
                {
                    return 21;
                }
                return 80;
            }
            // Any other single item is scored by its primitive type code alone, so subtypes share
            // their primitive's row.
            int primitiveType = itemType.getPrimitiveType();
            return atomicConversionPreference(primitiveType, required);
        }

        /// <summary>
        /// Scores an atomic primitive type against a .NET type. 50 means required can hold the
        /// Saxon value class, which is looked up by name. 51 and above name native .NET types in
        /// falling order of preference, and -1 means no conversion. Subclasses may override this to
        /// change the table.
        /// </summary>
        protected internal virtual int atomicConversionPreference(int primitiveType, System.Type required)
        {
            if (required == DotNetExtensionFunctionCall.CLI_OBJECT)
            {
                return 100;
            }
            switch (primitiveType)
            {
                // Each case first tries the Saxon value class at 50 and then accepts specific
                // native types at rising scores. An unmatched target returns -1.
                case 513:
                    if (required.IsAssignableFrom(System.Type.GetType("net.sf.saxon.StringValue")))
                    {
                        return 50;
                    }
                    if (required == System.Type.GetType("java.lang.String"))
                    {
                        return 51;
                    }
                    if (required == DotNetExtensionFunctionCall.CLI_STRING)
                    {
                        return 51;
                    }
                    return -1;
                case 514:
                    if (required.IsAssignableFrom(System.Type.GetType("net.sf.saxon.BooleanValue")))
                    {
                        return 50;
                    }
                    if (required == DotNetExtensionFunctionCall.CLI_BOOLEAN)
                    {
                        return 51;
                    }
                    return -1;
                case 515:
                    if (required.IsAssignableFrom(System.Type.GetType("net.sf.saxon.DecimalValue")))
                    {
                        return 50;
                    }
                    if (required == DotNetExtensionFunctionCall.CLI_DECIMAL)
                    {
                        return 51;
                    }
                    if (required == DotNetExtensionFunctionCall.CLI_DOUBLE)
                    {
                        return 52;
                    }
                    if (required == DotNetExtensionFunctionCall.CLI_SINGLE)
                    {
                        return 53;
                    }
                    return -1;
                case 516:
                    if (required.IsAssignableFrom(System.Type.GetType("net.sf.saxon.FloatValue")))
                    {
                        return 50;
                    }
                    if (required == DotNetExtensionFunctionCall.CLI_SINGLE)
                    {
                        return 51;
                    }
                    if (required == DotNetExtensionFunctionCall.CLI_DOUBLE)
                    {
                        return 52;
                    }
                    return -1;
                case 517:
                    if (required.IsAssignableFrom(System.Type.GetType("net.sf.saxon.DoubleValue")))
                    {
                        return 50;
                    }
                    if (required == DotNetExtensionFunctionCall.CLI_DOUBLE)
                    {
                        return 51;
                    }
                    return -1;
                case 518:
                // These three codes share one row that only accepts the Saxon class, with no
                // native alternative.
                case 633:
                case 634:
                    if (required.IsAssignableFrom(System.Type.GetType("net.sf.saxon.DurationValue")))
                    {
                        return 50;
                    }
                    return -1;
                case 519:
                    if (required.IsAssignableFrom(System.Type.GetType("net.sf.saxon.DateTimeValue")))
                    {
                        return 50;
                    }
                    if (required == System.Type.GetType("System.DateTime"))
                    {
                        return 51;
                    }
                    return -1;
                case 520:
                    if (required.IsAssignableFrom(System.Type.GetType("net.sf.saxon.TimeValue")))
                    {
                        return 50;
                    }
                    if (required == System.Type.GetType("System.DateTime"))
                    {
                        return 51;
                    }
                    return -1;
                case 521:
                // These six codes share one row, with System.DateTime as the native fallback at
                // 51.
                case 522:
                case 523:
                case 524:
                case 525:
                case 526:
                    if (required.IsAssignableFrom(System.Type.GetType("net.sf.saxon.DateValue")))
                    {
                        return 50;
                    }
                    if (required == System.Type.GetType("System.DateTime"))
                    {
                        return 51;
                    }
                    return -1;
                case 527:
                    if (required.IsAssignableFrom(System.Type.GetType("net.sf.saxon.HexBinaryValue")))
                    {
                        return 50;
                    }
                    return -1;
                case 528:
                    if (required.IsAssignableFrom(System.Type.GetType("net.sf.saxon.Base64BinaryValue")))
                    {
                        return 50;
                    }
                    return -1;
                case 529:
                    if (required.IsAssignableFrom(System.Type.GetType("net.sf.saxon.AnyURIValue")))
                    {
                        return 50;
                    }
                    if (required == System.Type.GetType("System.Uri"))
                    {
                        return 51;
                    }
                    if (required == DotNetExtensionFunctionCall.CLI_STRING)
                    {
                        return 52;
                    }
                    return -1;
                case 530:
                    if (required.IsAssignableFrom(System.Type.GetType("net.sf.saxon.QNameValue")))
                    {
                        return 50;
                    }
                    if (required == System.Type.GetType("System.Xml.XmlQualifiedName"))
                    {
                        return 51;
                    }
                    return -1;
                case 533:
                    // The numeric ladder prefers wider exact types first, then floating point. For
                    // example, an Int32 parameter scores 53, so it loses to an Int64 overload at
                    // 52 and beats a Double overload at 55.
                    if (required.IsAssignableFrom(System.Type.GetType("net.sf.saxon.IntegerValue")))
                    {
                        return 50;
                    }
                    if (required == DotNetExtensionFunctionCall.CLI_DECIMAL)
                    {
                        return 51;
                    }
                    if (required == DotNetExtensionFunctionCall.CLI_INT64)
                    {
                        return 52;
                    }
                    if (required == DotNetExtensionFunctionCall.CLI_INT32)
                    {
                        return 53;
                    }
                    if (required == DotNetExtensionFunctionCall.CLI_INT16)
                    {
                        return 54;
                    }
                    if (required == DotNetExtensionFunctionCall.CLI_DOUBLE)
                    {
                        return 55;
                    }
                    if (required == DotNetExtensionFunctionCall.CLI_SINGLE)
                    {
                        return 56;
                    }
                    return -1;
                case 631:
                    // This code accepts any required type at 50 without further checks.
                    return 50;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Loads a type from a URI of the form "clitype:TypeName?key=value;key=value". Without a
        /// query it uses System.Type.GetType and returns null if the type is not found. With a
        /// query it loads an assembly first and throws XPathException if loading fails or the type
        /// is missing.
        /// </summary>
        public static System.Type dynamicLoad(string uri, string baseURI, bool debug)
        {
            if (uri.StartsWith("clitype:", System.StringComparison.Ordinal))
            {
                // Strips the eight-character "clitype:" prefix, leaving the type name and any
                // query.
                uri = uri.Substring(8);
            }
            else
            {
                throw new java.lang.IllegalArgumentException("Unrecognized .NET external URI: " + uri);
            }
            int question = uri.IndexOf('?');
            // A '?' as the first or last character leaves either no type name or an empty query,
            // so both are rejected.
            if (question == 0 || question == uri.Length - 1)
            {
                if (debug)
                {
                    java.lang.System.err.println("Misplaced '?' in " + uri);
                }
                throw new XPathException("Misplaced '?' in " + uri);
            }
            string typeName;
            string query;
            if (question > 0)
            {
                typeName = uri.Substring(0, question);
                query = uri.Substring(question + 1);
            }
            else
            {
                typeName = uri;
                query = "";
            }
            if (query == "")
            {
                System.Type type = System.Type.GetType(typeName);
                // A failed plain lookup is retried with throwOnError only when debugging, to print
                // the reason. Either way, the caller gets null rather than an exception.
                if (type == null && debug)
                {
                    try
                    {
                        try
                        {
                            System.Type.GetType(typeName, true);
                        }
                        catch (System.Exception ex)
                        {
                            java.lang.Exception exc = ByteCodeHelper.MapException<java.lang.Exception>(ex, ByteCodeHelper.MapFlags.None);
                            if (exc == null)
                            {
                                throw;
                            }
                            java.lang.System.err.println("Failed to load type " + typeName + ": " + exc.getMessage());
                            return null;
                        }
                    }
                    catch (System.TypeLoadException ex)
                    {
                        java.lang.System.err.println("Failed to load type " + typeName + ": " + ex.Message);
                        return null;
                    }
                    java.lang.System.err.println("Failed to load type " + typeName);
                }
                return type;
            }
            string from = null;
            string href = null;
            string partialName = null;
            string asm = null;
            string loc = null;
            string ver = null;
            string sn = null;
            // Pairs may be separated by ';' or '&'. A repeated keyword overwrites its earlier
            // value, and unknown keywords are skipped.
            StringTokenizer stringTokenizer = new StringTokenizer(query, ";&");
            while (stringTokenizer.hasMoreTokens())
            {
                string token = stringTokenizer.nextToken();
                int equals = token.IndexOf('=');
                // A token with no '=' or with '=' at index 0 has no keyword and aborts the load.
                if (equals <= 0)
                {
                    if (debug)
                    {
                        java.lang.System.err.println("Bad keyword=value pair in " + token);
                    }
                    throw new XPathException("Bad keyword=value pair in " + token);
                }
                string keyword = token.Substring(0, equals);
                string value = token.Substring(equals + 1);
                if (keyword == "asm")
                {
                    asm = value;
                }
                else if (keyword == "ver")
                {
                    ver = value;
                }
                else if (keyword == "loc")
                {
                    loc = value;
                }
                else if (keyword == "sn")
                {
                    sn = value;
                }
                else if (keyword == "from")
                {
                    from = value;
                }
                else if (keyword == "href")
                {
                    href = value;
                }
                else if (keyword == "partialname")
                {
                    partialName = value;
                }
                else if (debug)
                {
                    java.lang.System.err.println("Unrecognized keyword in URI: " + keyword + " (ignored)");
                }
            }
            Assembly assembly;
            try
            {
                // Only one loading source is used, in this order of precedence: partialname, then
                // from, then href, then asm with its qualifiers. Any other given keywords are
                // ignored.
                if (partialName != null)
                {
                    assembly = Assembly.LoadWithPartialName(partialName);
                }
                else if (from != null)
                {
                    string location = from;
                    // from is resolved against the static base URI when one is known. href is
                    // always passed to LoadFrom exactly as written.
                    if (baseURI != null)
                    {
                        location = ResolveURI.makeAbsolute(from, baseURI).toString();
                        if (debug)
                        {
                            java.lang.System.err.println("Absolute location URI: " + location);
                        }
                    }
                    assembly = Assembly.LoadFrom(location);
                }
                else if (href != null)
                {
                    assembly = Assembly.LoadFrom(href);
                }
                else
                {
                    // Builds a display name from the keywords. For example, asm=Lib;loc=neutral
                    // gives "Lib, Culture=neutral".
                    string assemblyName = asm;
                    if (ver != null)
                    {
                        assemblyName = assemblyName + ", Version=" + ver;
                    }
                    if (loc != null)
                    {
                        assemblyName = assemblyName + ", Culture=" + loc;
                    }
                    if (sn != null)
                    {
                        assemblyName = assemblyName + ", PublicKeyToken=" + sn;
                    }
                    assembly = Assembly.Load(assemblyName);
                }
                if (debug)
                {
                    java.lang.System.err.println("Assembly " + assembly.FullName + " successfully loaded");
                    java.lang.System.err.println("Assembly codebase (" + ((!assembly.GlobalAssemblyCache) ? "local" : "GAC") + "): " + assembly.CodeBase);
                }
            }
            catch (System.IO.FileNotFoundException ex)
            {
                if (debug)
                {
                    java.lang.System.err.println("Failed to load assembly " + uri + ": " + java.lang.Throwable.instancehelper_getMessage(ex) + " (FileNotFoundException)");
                }
                throw new XPathException("Failed to load assembly " + uri + ": " + java.lang.Throwable.instancehelper_getMessage(ex));
            }
            catch (System.Exception ex)
            {
                System.Exception exc = ByteCodeHelper.MapException<System.Exception>(ex, ByteCodeHelper.MapFlags.None);
                if (debug)
                {
                    java.lang.System.err.println("Failed to load assembly " + uri + ": " + java.lang.Throwable.instancehelper_getMessage(exc) + " (" + java.lang.Object.instancehelper_getClass(exc).getName() + ")");
                }
                throw new XPathException("Failed to load assembly " + uri + ": " + java.lang.Throwable.instancehelper_getMessage(exc));
            }
            // The type is looked up by the bare name from the URI inside the loaded assembly only.
            System.Type result = assembly.GetType(typeName);
            if (result == null)
            {
                if (debug)
                {
                    java.lang.System.err.println("Type " + typeName + " not found in assembly");
                }
                throw new XPathException("Type " + typeName + " not found in assembly");
            }
            return result;
        }

        /// <summary>
        /// Delegates to the interface's default behaviour and does not replace the config field set
        /// in the constructor.
        /// </summary>
        public virtual void setConfiguration(Configuration config)
        {
            FunctionLibrary.__DefaultMethods.setConfiguration(this, config);
        }

        public virtual FunctionLibrary copy()
        {
            // The copy shares the configuration but gets a new default factory from the
            // constructor, so a factory installed with setExtensionFunctionFactory is not carried
            // over.
            DotNetExtensionLibrary dotNetExtensionLibrary = new DotNetExtensionLibrary(config);
            // Replaces whatever the constructor's setDefaultURIMappings put in, so the copy holds
            // exactly the source's mappings in its own map. Later declarations on either library
            // do not affect the other.
            dotNetExtensionLibrary.explicitMappings = new HashMap(explicitMappings);
            return dotNetExtensionLibrary;
        }

        public DotNetExtensionLibrary(ProfessionalConfiguration config)
        {
            // The map is created before setDefaultURIMappings runs, so an override can add entries
            // to it.
            explicitMappings = new HashMap(10);
            this.config = config;
            // The default factory is built from the same configuration the library uses for
            // binding.
            functionFactory = new DotNetExtensionFunctionFactory((Configuration)config);
            setDefaultURIMappings();
        }

        /// <summary>
        /// Replaces the factory that bind uses for all later calls.
        /// </summary>
        public virtual void setExtensionFunctionFactory(DotNetExtensionFunctionFactory factory)
        {
            functionFactory = factory;
        }

        public virtual DotNetExtensionFunctionFactory getExtensionFunctionFactory()
        {
            return functionFactory;
        }

        static DotNetExtensionLibrary()
        {
            // Sets up the shared empty parameter array once per type, before any instance uses it.
            NO_PARAMS = new ParameterInfo[0];
        }
    }
}
