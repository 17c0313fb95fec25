/*
 * Registers the extension functions of the interactive XSLT namespace with Saxon and runs a few of
 * them through the Java scripting API, reached only by reflection. A single instance, built in the
 * static constructor, fills its table in init(). Call and Eval share one lazily obtained script
 * engine, and values cross the boundary through convertToJavaScript and convertFromJavaScript.
 * ScheduleActionFn loads documents in parallel and only then evaluates a deferred action
 * expression. Every other registered name maps to Stub, which throws when called.
 */
#pragma warning disable 1591

namespace com.weldelia.ee.extfn.js {

    public partial class IXSLFunctionSet : net.sf.saxon.functions.registry.BuiltInFunctionSet
    {
        /// <summary>
        /// The one shared registry, created once in the static constructor and returned by
        /// getInstance().
        /// </summary>
        private static IXSLFunctionSet THE_INSTANCE;

        /// <summary>
        /// Script engine shared by every Call and Eval; it stays null until obtainEngine() first
        /// finds an engine.
        /// </summary>
        public static object engine = null;

        static IXSLFunctionSet()
        {
            // Base-class static setup runs first, so the inherited registration constants are
            // ready before init() uses them.
            net.sf.saxon.functions.registry.BuiltInFunctionSet.__clinit();
            THE_INSTANCE = new IXSLFunctionSet();
        }

        /// <summary>
        /// Used by ConvertingConsumer so that each item of a multi-item sequence is converted on
        /// its own before it is added to the list.
        /// </summary>
        private static void addConverted(java.util.List list, net.sf.saxon.om.Item item)
        {
            list.add(convertToJavaScript(item));
        }

        /// <summary>
        /// Each register call gives the function name, arity, implementing class, result type and
        /// result cardinality, then further numeric settings; each chained arg gives an argument
        /// index, type, cardinality and a null default. Only source, call, eval and the
        /// three-argument schedule-action have working classes here; the rest map to Stub.
        /// </summary>
        private void init()
        {
            register("page", 0, ikvm.@internal.ClassLiteral<Stub>.Value, net.sf.saxon.pattern.NodeKindTest.ezk, OPT, 0, 8704);
            register("source", 0, ikvm.@internal.ClassLiteral<Source>.Value, net.sf.saxon.type.AnyItemType.getInstance(), OPT, 0, LATE);
            register("window", 0, ikvm.@internal.ClassLiteral<Stub>.Value, net.sf.saxon.type.AnyItemType.getInstance(), OPT, 0, LATE);
            register("query-params", 0, ikvm.@internal.ClassLiteral<Stub>.Value, net.sf.saxon.ma.map.MapType.ANY_MAP_TYPE, ONE, 0, 8704);
            register("event", 0, ikvm.@internal.ClassLiteral<Stub>.Value, net.sf.saxon.type.AnyItemType.getInstance(), OPT, 0, 8704);
            register("location", 0, ikvm.@internal.ClassLiteral<Stub>.Value, net.sf.saxon.type.AnyItemType.getInstance(), OPT, 0, 8704);
            register("style", 1, ikvm.@internal.ClassLiteral<Stub>.Value, net.sf.saxon.type.AnyItemType.getInstance(), OPT, 0, 8704)
            .arg(0, net.sf.saxon.type.AnyItemType.getInstance(), OPT, null);
            register("get", 2, ikvm.@internal.ClassLiteral<Stub>.Value, net.sf.saxon.type.AnyItemType.getInstance(), STAR, 0, 8704)
            .arg(0, net.sf.saxon.type.AnyItemType.getInstance(), OPT, null)
            .arg(1, net.sf.saxon.type.BuiltInAtomicType.STRING, ONE, null);
            register("call", 3, ikvm.@internal.ClassLiteral<Call>.Value, net.sf.saxon.type.AnyItemType.getInstance(), OPT, 0, 8704)
            .arg(0, net.sf.saxon.type.AnyItemType.getInstance(), ONE, null)
            .arg(1, net.sf.saxon.type.BuiltInAtomicType.STRING, ONE, null)
            .arg(2, net.sf.saxon.type.AnyFunctionType.getInstance(), ONE, null);
            register("eval", 1, ikvm.@internal.ClassLiteral<Eval>.Value, net.sf.saxon.type.AnyItemType.getInstance(), STAR, 0, 8704)
            .arg(0, net.sf.saxon.type.BuiltInAtomicType.STRING, ONE, null);
            register("apply", 2, ikvm.@internal.ClassLiteral<Stub>.Value, net.sf.saxon.type.AnyItemType.getInstance(), OPT, 0, 8704)
            .arg(0, net.sf.saxon.type.AnyItemType.getInstance(), ONE, null)
            .arg(1, net.sf.saxon.type.AnyFunctionType.getInstance(), ONE, null);
            register("schedule-action", 3, ikvm.@internal.ClassLiteral<ScheduleActionFn>.Value, net.sf.saxon.type.AnyItemType.getInstance(), STAR, 0, 8704)
            .arg(0, net.sf.saxon.type.BuiltInAtomicType.INTEGER, ONE, null)
            .arg(1, net.sf.saxon.type.BuiltInAtomicType.STRING, OPT, null)
            .arg(2, net.sf.saxon.type.AnyItemType.getInstance(), STAR, null);
            // The four-argument form, which adds an optional map, maps to Stub, so only the
            // three-argument form can run in this set.
            register("schedule-action", 4, ikvm.@internal.ClassLiteral<Stub>.Value, net.sf.saxon.type.AnyItemType.getInstance(), STAR, 0, 8704)
            .arg(0, net.sf.saxon.type.BuiltInAtomicType.INTEGER, ONE, null)
            .arg(1, net.sf.saxon.type.BuiltInAtomicType.STRING, OPT, null)
            .arg(2, net.sf.saxon.type.AnyItemType.getInstance(), STAR, null)
            .arg(3, net.sf.saxon.ma.map.MapType.ANY_MAP_TYPE, OPT, null);
            register("set-attribute", 2, ikvm.@internal.ClassLiteral<Stub>.Value, net.sf.saxon.type.AnyItemType.getInstance(), STAR, 0, 31236)
            .arg(0, net.sf.saxon.type.BuiltInAtomicType.STRING, ONE, null)
            .arg(1, net.sf.saxon.type.BuiltInAtomicType.STRING, ONE, null);
            register("remove-attribute", 2, ikvm.@internal.ClassLiteral<Stub>.Value, net.sf.saxon.type.AnyItemType.getInstance(), OPT, 0, 31236)
            .arg(0, net.sf.saxon.type.BuiltInAtomicType.STRING, ONE, null)
            .arg(1, net.sf.saxon.type.BuiltInAtomicType.STRING, ONE, null);
            register("set-property", 3, ikvm.@internal.ClassLiteral<Stub>.Value, net.sf.saxon.type.AnyItemType.getInstance(), OPT, 0, 31236)
            .arg(0, net.sf.saxon.type.BuiltInAtomicType.STRING, ONE, null)
            .arg(1, net.sf.saxon.type.AnyItemType.getInstance(), OPT, null)
            .arg(2, net.sf.saxon.type.AnyItemType.getInstance(), ONE, null);
            register("set-style", 3, ikvm.@internal.ClassLiteral<Stub>.Value, net.sf.saxon.type.AnyItemType.getInstance(), OPT, 0, 31236)
            .arg(0, net.sf.saxon.type.BuiltInAtomicType.STRING, ONE, null)
            .arg(1, net.sf.saxon.type.BuiltInAtomicType.STRING, OPT, null)
            .arg(2, net.sf.saxon.type.AnyItemType.getInstance(), ONE, null);
        }

        /// <summary>
        /// Private so that the static instance is the only one, and the registrations happen
        /// exactly once.
        /// </summary>
        private IXSLFunctionSet()
        {
            init();
        }

        public static object obtainEngine()
        {
            // The engine is cached only after a successful lookup; if the lookup returns null, the
            // exception is thrown and the next call tries again.
            if (engine == null)
            {
                // The manager is made by reflection, so nothing from javax.script is needed at
                // compile time; if the class cannot be found, forName throws instead of returning.
                object manager = java.lang.Class.forName("javax.script.ScriptEngineManager").newInstance();
                engine = invokeScriptApi("javax.script.ScriptEngineManager", "getEngineByName",
                    new java.lang.Class[] { ikvm.@internal.ClassLiteral<string>.Value },
                    manager, "nashorn");
                if (engine == null)
                {
                    throw new net.sf.saxon.trans.XPathException("Javascript extensions not available (needs Java 8)");
                }
            }
            return engine;
        }

        /// <summary>
        /// Looks the method up by class name and parameter types, then calls it on the target with
        /// the given arguments.
        /// </summary>
        private static object invokeScriptApi(string className, string methodName, java.lang.Class[] parameterTypes, object target, params object[] args)
        {
            java.lang.reflect.Method method = java.lang.Class.forName(className).getMethod(methodName, parameterTypes);
            try
            {
                return method.invoke(target, args);
            }
            catch (java.lang.reflect.InvocationTargetException e)
            {
                // Rethrows the underlying cause, so callers catch the script API's own exceptions,
                // such as ScriptException or NoSuchMethodException, rather than the reflection
                // wrapper.
                throw e.getCause();
            }
        }

        private static bool isScriptException(System.Exception e)
        {
            // Compares by runtime class loaded by name, because ScriptException cannot be named in
            // a catch clause without a compile-time reference.
            return java.lang.Class.forName("javax.script.ScriptException").isInstance(e);
        }

        /// <summary>
        /// Turns a Saxon value into a plain Java value for the script engine. A numeric value gives
        /// a Double, a boolean gives a Boolean, any other atomic value gives its string, and a node
        /// or other single item is passed as it is. An empty sequence gives null. A longer sequence
        /// gives an ArrayList of converted members; for example, (3, 'a') gives [3.0, "a"].
        /// </summary>
        private static object convertToJavaScript(net.sf.saxon.om.Sequence value)
        {
            // Numeric and boolean checks must come before the general AtomicValue check, since
            // both are atomic; otherwise the integer 3 would reach the script as the string "3".
            if (value is net.sf.saxon.value.NumericValue)
            {
                return java.lang.Double.valueOf(((net.sf.saxon.value.NumericValue)value).getDoubleValue());
            }
            if (value is net.sf.saxon.value.BooleanValue)
            {
                return java.lang.Boolean.valueOf(((net.sf.saxon.value.BooleanValue)value).getBooleanValue());
            }
            if (value is net.sf.saxon.value.AtomicValue)
            {
                return ((net.sf.saxon.value.AtomicValue)value).getStringValue();
            }
            if (value is net.sf.saxon.om.Item)
            {
                return value;
            }
            java.util.ArrayList arrayList = new java.util.ArrayList();
            // Only sequences that are not a single item reach this point; each member goes through
            // addConverted.
            value.iterate().forEachOrFail(new ConvertingConsumer(arrayList));
            if (((java.util.List)arrayList).isEmpty())
            {
                return null;
            }
            if (((java.util.List)arrayList).size() > 1)
            {
                return arrayList;
            }
            // A sequence of exactly one member is unwrapped, so the script sees the value itself
            // and not a one-element list.
            return ((java.util.List)arrayList).get(0);
        }

        // The reverse of convertToJavaScript: null gives the empty sequence, a number a double, a
        // boolean a boolean, a string a string, a list its converted members, and any other
        // object is wrapped as an external object.
        private static net.sf.saxon.om.Sequence convertFromJavaScript(object result)
        {
            if (result == null)
            {
                return net.sf.saxon.value.EmptySequence.getInstance();
            }
            if (result is java.lang.Number)
            {
                return new net.sf.saxon.value.DoubleValue(((java.lang.Number)result).doubleValue());
            }
            if (result is java.lang.Boolean)
            {
                return net.sf.saxon.value.BooleanValue.get(((java.lang.Boolean)result).booleanValue());
            }
            if (result is string)
            {
                return new net.sf.saxon.value.StringValue((string)result);
            }
            // Nested lists are flattened and null members add nothing; for example, [1, null, "x"]
            // becomes (1.0e0, "x").
            if (result is java.util.List)
            {
                java.util.ArrayList items = new java.util.ArrayList();
                java.util.Iterator iter = ((java.util.List)result).iterator();
                while (iter.hasNext())
                {
                    net.sf.saxon.om.SequenceIterator member = convertFromJavaScript(iter.next()).iterate();
                    net.sf.saxon.om.Item item;
                    while ((item = member.next()) != null)
                    {
                        items.add(item);
                    }
                }
                return new net.sf.saxon.value.SequenceExtent(items);
            }
            return new net.sf.saxon.value.ObjectValue(result);
        }

        public static IXSLFunctionSet getInstance() => THE_INSTANCE;

        public override string getNamespace() => "http://weldelia.com/ns/interactiveXSLT";

        public override string getConventionalPrefix() => "ixsl";

        public class Call : net.sf.saxon.functions.SystemFunction
        {
            public Call()
            {
            }

            /// <summary>
            /// Converts the target and method name, converts the remaining arguments in order,
            /// calls the method through Invocable.invokeMethod on the shared engine, and converts
            /// the result back.
            /// </summary>
            public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
            {
                object scriptEngine = IXSLFunctionSet.obtainEngine();
                object target = IXSLFunctionSet.convertToJavaScript(arguments[0]);
                // The method name goes through the same conversion as other arguments and is then
                // turned into text with toString.
                string methodName = java.lang.Object.instancehelper_toString(IXSLFunctionSet.convertToJavaScript(arguments[1]));
                // With the three registered arguments this array holds one element, the converted
                // third argument.
                object[] scriptArguments = new object[arguments.Length - 2];
                int i;
                for (i = 2; i < arguments.Length; i++)
                {
                    scriptArguments[i - 2] = IXSLFunctionSet.convertToJavaScript(arguments[i]);
                }
                try
                {
                    object result = IXSLFunctionSet.invokeScriptApi("javax.script.Invocable", "invokeMethod",
                        new java.lang.Class[]
                        {
                            ikvm.@internal.ClassLiteral<object>.Value,
                            ikvm.@internal.ClassLiteral<string>.Value,
                            ikvm.@internal.ClassLiteral<object[]>.Value
                        },
                        scriptEngine, target, methodName, scriptArguments);
                    return IXSLFunctionSet.convertFromJavaScript(result);
                }
                catch (java.lang.NoSuchMethodException e)
                {
                    string message = $"Failure in ixsl:call(): method {methodName} is not defined";
                    throw new net.sf.saxon.trans.XPathException(message, e);
                }
                catch (System.Exception e) when (IXSLFunctionSet.isScriptException(e))
                {
                    string message = "Failure in ixsl:call(): ";
                    throw new net.sf.saxon.trans.XPathException(message, e);
                }
            }
        }

        /// <summary>
        /// Runs an action only after documents named by a whitespace-separated list of URIs have
        /// been loaded. The action argument is captured unevaluated at compile time so that it is
        /// evaluated after the loads.
        /// </summary>
        public class ScheduleActionFn : net.sf.saxon.functions.SystemFunction
        {
            /// <summary>
            /// Set by makeFunctionCall from the first argument and used by loadDocument to report
            /// where a document load was requested.
            /// </summary>
            internal net.sf.saxon.expr.parser.Location location;

            private net.sf.saxon.om.NodeInfo loadDocument(string baseUri, net.sf.saxon.expr.PackageData packageData, net.sf.saxon.lib.ParseOptions parseOptions, net.sf.saxon.expr.XPathContext context, net.sf.saxon.value.StringValue href)
            {
                return net.sf.saxon.functions.DocumentFn.makeDoc(href.getStringValue(), baseUri, packageData, parseOptions, context, this.location, false);
            }

            public ScheduleActionFn()
            {
            }

            public override net.sf.saxon.expr.Expression makeFunctionCall(params net.sf.saxon.expr.Expression[] arguments)
            {
                // Works on a copy so the caller's argument array is not changed.
                net.sf.saxon.expr.Expression[] newArguments = (net.sf.saxon.expr.Expression[])java.util.Arrays.copyOf((object[])arguments, arguments.Length);
                // Wraps the action expression itself in a literal, so at run time call() receives
                // the expression as an object instead of its value and can choose when to evaluate
                // it.
                newArguments[2] = (net.sf.saxon.expr.Expression)net.sf.saxon.expr.Literal.makeLiteral(new net.sf.saxon.value.ObjectValue(arguments[2]));
                // Carries the source location over to the literal that replaces the action
                // expression.
                net.sf.saxon.expr.parser.ExpressionTool.copyLocationInfo(arguments[2], newArguments[2]);
                this.location = arguments[0].getLocation();
                return base.makeFunctionCall(newArguments);
            }

            public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
            {
                // Only the URI list and the wrapped action are used below.
                net.sf.saxon.value.IntegerValue integerValue = (net.sf.saxon.value.IntegerValue)arguments[0].head();
                net.sf.saxon.value.StringValue stringValue = (net.sf.saxon.value.StringValue)arguments[1].head();
                net.sf.saxon.value.ObjectValue objectValue = (net.sf.saxon.value.ObjectValue)arguments[2].head();
                net.sf.saxon.expr.Expression action = (net.sf.saxon.expr.Expression)objectValue.getObject();
                // With no URI list, the action is not evaluated at all and the result is empty.
                if (stringValue != null)
                {
                    java.lang.CharSequence stringValueCS = stringValue.getStringValueCS();
                    // Splits the URI list on whitespace; for example, "a.xml  b.xml" gives two
                    // tokens, each loaded by a DocumentLoader.
                    net.sf.saxon.value.Whitespace.Tokenizer tokenizer = new net.sf.saxon.value.Whitespace.Tokenizer(stringValueCS);
                    string baseUri = getRetainedStaticContext().getStaticBaseUriString();
                    net.sf.saxon.expr.PackageData packageData = getRetainedStaticContext().getPackageData();
                    net.sf.saxon.lib.ParseOptions parseOptions = context.getConfiguration().getParseOptions();
                    // The configuration's multithreaded mapping iterator may load the documents in
                    // parallel.
                    net.sf.saxon.om.SequenceIterator parseIter = context.getConfiguration().getMultithreadedItemMappingIterator(tokenizer,
                        new DocumentLoader(this,
                            baseUri,
                            packageData,
                            parseOptions,
                            context));
                    // Forces every document load to finish, so the documents are already parsed
                    // when the action runs.
                    parseIter.materialize();
                    // The action is evaluated against the caller's context, and the result is
                    // wrapped in a lazy sequence.
                    return new net.sf.saxon.om.LazySequence(action.iterate(context));
                }
                return net.sf.saxon.value.EmptySequence.getInstance();
            }

            /// <summary>
            /// Maps each token of the URI list to a loaded document node, using the static base
            /// URI, package data and parse options captured when the call began.
            /// </summary>
            internal sealed class DocumentLoader : net.sf.saxon.expr.ItemMappingFunction
            {
                private readonly ScheduleActionFn function;
                private readonly string baseUri;
                private readonly net.sf.saxon.expr.PackageData packageData;
                private readonly net.sf.saxon.lib.ParseOptions parseOptions;
                private readonly net.sf.saxon.expr.XPathContext context;

                internal DocumentLoader(ScheduleActionFn function, string baseUri, net.sf.saxon.expr.PackageData packageData, net.sf.saxon.lib.ParseOptions parseOptions, net.sf.saxon.expr.XPathContext context)
                {
                    this.function = function;
                    this.baseUri = baseUri;
                    this.packageData = packageData;
                    this.parseOptions = parseOptions;
                    this.context = context;
                }

                public net.sf.saxon.om.Item mapItem(net.sf.saxon.om.Item item)
                {
                    // Each item from the whitespace tokenizer is expected to be a string value
                    // holding one URI.
                    return function.loadDocument(baseUri, packageData, parseOptions, context, (net.sf.saxon.value.StringValue)item);
                }
            }
        }

        public class Source : net.sf.saxon.functions.SystemFunction
        {
            public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
            {
                // Returns the transformation's global context item, or the empty sequence when
                // there is none.
                return new net.sf.saxon.om.ZeroOrOne(context.getController().getGlobalContextItem());
            }

            public Source()
            {
            }
        }

        public class Eval : net.sf.saxon.functions.SystemFunction
        {
            public Eval()
            {
            }

            /// <summary>
            /// Evaluates the argument's string as a script on the shared engine and always returns
            /// the empty sequence; the script's own result is dropped.
            /// </summary>
            public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
            {
                object scriptEngine = IXSLFunctionSet.obtainEngine();
                try
                {
                    string stringValue = arguments[0].head().getStringValue();
                    IXSLFunctionSet.invokeScriptApi("javax.script.ScriptEngine", "eval",
                        new java.lang.Class[] { ikvm.@internal.ClassLiteral<string>.Value },
                        scriptEngine, stringValue);
                }
                catch (System.Exception ex) when (IXSLFunctionSet.isScriptException(ex))
                {
                    string message = "Failure in ixsl:eval(): ";
                    throw new net.sf.saxon.trans.XPathException(message, ex);
                }
                return net.sf.saxon.value.EmptySequence.getInstance();
            }
        }

        public class Stub : net.sf.saxon.functions.SystemFunction
        {
            public Stub()
            {
            }

            /// <summary>
            /// Every function mapped here fails at run time with a message naming its local part,
            /// for example "ixsl:page is available only in Saxon-JS".
            /// </summary>
            public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] args)
            {
                string message = "ixsl:" + getDetails().name.getLocalPart() + " is available only in Saxon-JS";
                throw new net.sf.saxon.trans.XPathException(message);
            }
        }

        /// <summary>
        /// Collects converted items into the list passed in; convertToJavaScript creates one per
        /// multi-item sequence.
        /// </summary>
        private sealed class ConvertingConsumer : net.sf.saxon.om.ItemConsumer
        {
            private readonly java.util.List list;

            internal ConvertingConsumer(java.util.List list)
            {
                this.list = list;
            }

            public void accept(net.sf.saxon.om.Item item)
            {
                IXSLFunctionSet.addConverted(list, item);
            }
        }
    }
}
