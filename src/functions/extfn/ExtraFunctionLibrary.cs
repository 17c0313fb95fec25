/*
 * Adds Saxon-PE's extra extension functions to a vendor function library, and binds a few saxon:
 * names straight to built-in expressions. The constructor stores the configuration and calls init,
 * which registers one instance of each extension function. At compile time, bind first asks the
 * base library, which covers the registered functions. Only when that finds nothing does it
 * compare the name with the fixed saxon: QNames. Each matching name is turned into an expression:
 * a function literal, a system function call, a result-document instruction, a read-once copy, or
 * a try/catch. Any other name gives null.
 */
using System;
using com.weldelia.expr;
using com.weldelia.functions.hof;
using java.lang;
using java.util;
using java.util.regex;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.style;
using net.sf.saxon.trans;
using net.sf.saxon.value;
using net.sf.saxon.z;

namespace com.weldelia.functions.extfn
{
    /// <summary>Provides the extra extension functions supported by Saxon-PE, registered when
    /// the library is constructed, and binds a few further saxon: functions directly
    /// (function, format-date, format-time, format-dateTime, format-number,
    /// result-document, stream and try).
    /// </summary>
    [Serializable]
    public class ExtraFunctionLibrary : VendorFunctionLibrary
    {
        public ExtraFunctionLibrary(Configuration config)
        {
            this.config = config;
            init(config);
        }

        /// <summary>
        /// This is virtual and runs from the constructor, so an override can change which functions
        /// are registered. Each call creates new function objects. Eval and ExpressionFn are the
        /// only ones given the configuration.
        /// </summary>
        protected internal virtual void init(Configuration config)
        {
            this.registerFunction(new AnalyzeStringFunction());
            this.registerFunction(new CompileQuery());
            this.registerFunction(new CompileStylesheet());
            this.registerFunction(new DeepEqual());
            this.registerFunction(new Deref());
            this.registerFunction(new DynamicErrorInfo());
            this.registerFunction(new DynamicFunctionCallDefinition());
            this.registerFunction(new Eval(config));
            this.registerFunction(new Evaluate());
            this.registerFunction(new EvaluateNode());
            this.registerFunction(new ExpressionFn(config));
            this.registerFunction(new Find());
            this.registerFunction(new Highest());
            this.registerFunction(new Index());
            this.registerFunction(new KeyMap());
            this.registerFunction(new LastModified());
            this.registerFunction(new Leading());
            this.registerFunction(new Lowest());
            this.registerFunction(new Parse());
            this.registerFunction(new ParseHtml());
            this.registerFunction(new QueryFn());
            this.registerFunction(new Ref());
            this.registerFunction(new SchemaFn());
            this.registerFunction(new SendMail());
            this.registerFunction(new com.weldelia.functions.extfn.Serialize());
            this.registerFunction(new Sort());
            this.registerFunction(new TransformFn());
            this.registerFunction(new ValidateFn());
        }

        /// <summary>
        /// These names are compared by QName equality in bind. Only the namespace URI and local
        /// name matter for a match, so the "saxon" prefix written in a query may differ.
        /// </summary>
        private static StructuredQName saxonFunction =
            new StructuredQName("saxon", "http://saxon.sf.net/", "function");

        private static StructuredQName formatDate =
            new StructuredQName("saxon", "http://saxon.sf.net/", "format-date");
        private static StructuredQName formatTime =
            new StructuredQName("saxon", "http://saxon.sf.net/", "format-time");
        private static StructuredQName formatDateTime =
            new StructuredQName("saxon", "http://saxon.sf.net/", "format-dateTime");
        private static StructuredQName formatNumber =
            new StructuredQName("saxon", "http://saxon.sf.net/", "format-number");

        private static StructuredQName resultDocument =
            new StructuredQName("saxon", "http://saxon.sf.net/", "result-document");
        private static StructuredQName tryFn =
            new StructuredQName("saxon", "http://saxon.sf.net/", "try");
        private static StructuredQName streamFn =
            new StructuredQName("saxon", "http://saxon.sf.net/", "stream");

        /// <summary>
        /// The configuration is kept so that copy can build an equal library with it.
        /// </summary>
        internal Configuration config;

        /// <summary>
        /// The copy runs init again, so it holds new registrations and no function objects are
        /// shared with this library.
        /// </summary>
        public override FunctionLibrary copy()
        {
            return new ExtraFunctionLibrary(this.config);
        }



        /// <summary>
        /// Binds a call to one of the saxon: functions handled directly by this library
        /// </summary>
        /// <exception cref="net.sf.saxon.trans.XPathException"></exception>
        public override Expression bind(StructuredQName functionName, int arity, Expression[] staticArgs, StaticContext env, Container container)
        {

            // Registered functions are tried before the special names, so a registered function
            // with one of these names would take precedence.
            Expression bound = base.bind(functionName, arity, staticArgs, env, container);
            if (bound != null)
            {
                return bound;
            }
            if (functionName.equals(saxonFunction))
            {
                // saxon:function(name, arity)
                checkArgumentCount(functionName, staticArgs, 2, 2);
                // Both arguments must be literals, because the function item is looked up while
                // the expression is compiled, not while it runs.
                Expression enc = staticArgs[0];
                if (!(enc is StringLiteral))
                {
                    string message = "The first argument to saxon:function must be supplied as a string literal";
                    throw new XPathException(message);
                }
                Expression arity1 = staticArgs[1];
                if (!(arity1 is Literal) || !(((Literal)arity1).getValue() is IntegerValue))
                {
                    string message = "The second argument to saxon:function must be supplied as an integer literal";
                    throw new XPathException(message);
                }
                // The arity literal is read as a long and then narrowed to int.
                int arityValue = (int)((IntegerValue)((Literal)arity1).getValue()).longValue();
                string fname = ((StringLiteral)enc).getStringValue();
                StructuredQName qname;
                // The name is resolved as a prefixed QName only when the colon comes after the
                // first character. For example, "f:foo" resolves prefix f through the static
                // namespace resolver. A name such as "concat", or one with a leading colon, is put
                // in the default function namespace.
                if (fname.IndexOf(':') > 0)
                {
                    CharSequence lexicalQName = fname;
                    bool useDefault = false, allowVariable = false;
                    NameChecker checker = env.getConfiguration().getNameChecker();
                    NamespaceResolver resolver = env.getNamespaceResolver();
                    qname = StructuredQName.fromLexicalQName(lexicalQName, useDefault, allowVariable, checker, resolver);
                }
                else
                {
                    qname = new StructuredQName("", env.getDefaultFunctionNamespace(), fname);
                }

                // The lookup uses the whole function library of the static context, not just this
                // library. The function item found is returned as a constant literal.
                FunctionItem f = env.getFunctionLibrary().getFunctionItem(qname, arityValue, env);
                if (f == null)
                {
                    string message = "Function " + qname.getClarkName() + '#' + arityValue + " not found";
                    throw new XPathException(message, "XPST0017");
                }
                return Literal.makeLiteral(f);

            }
            else if (functionName.equals(formatDate))
            {
                return SystemFunctionCall.makeSystemFunction("format-date", staticArgs);
            }
            else if (functionName.equals(formatTime))
            {
                return SystemFunctionCall.makeSystemFunction("format-time", staticArgs);
            }
            else if (functionName.equals(formatDateTime))
            {
                return SystemFunctionCall.makeSystemFunction("format-dateTime", staticArgs);
            }
            else if (functionName.equals(formatNumber))
            {
                // Unlike the date and time formats, format-number also needs the static context,
                // which is passed in before the call is returned.
                FormatNumber fn = (FormatNumber)SystemFunctionCall.makeSystemFunction("format-number", staticArgs);
                fn.bindStaticContext(env);
                return fn;
            }
            else if (functionName.equals(resultDocument))
            {
                // saxon:result-document(href, content, output-element)
                checkArgumentCount(functionName, staticArgs, 3, 3);
                Expression href = staticArgs[0];
                Expression block = staticArgs[1];
                Expression dynamicElement = staticArgs[2];

                // The output and serialization properties start empty. Validation is STRIP, and
                // the href expression and static base URI come from the call. The output element
                // expression given as the third argument supplies the serialization settings when
                // the stylesheet runs.
                ResultDocument r = new ResultDocument(new Properties(), new Properties(),
                        href, null, env.getBaseURI(), Validation.STRIP, null, new IntHashMap(), env.getNamespaceResolver());
                r.setContentExpression(block);
                r.setDynamicOutputElement(dynamicElement);
                // The result document is written synchronously, as part of evaluating the call.
                r.setAsynchronous(false);
                return r;
            }
            else if (functionName.equals(streamFn))
            {
                checkArgumentCount(functionName, staticArgs, 1, 1);
                // The single argument is copied with the read-once flag set. This lets the source
                // document be processed as it is read instead of being built whole.
                CopyOf result = new CopyOf(staticArgs[0], true, Validation.PRESERVE, null, true);
                result.setReadOnce(true);
                return result;
            }
            else if (functionName.equals(tryFn))
            {
                checkArgumentCount(functionName, staticArgs, 2, 2);
                // The first argument is evaluated under a try. The second argument is registered
                // as the catch expression with a test that accepts any node name, so it serves as
                // the fallback for errors.
                TryCatch trycatch = new TryCatch(staticArgs[0]);
                trycatch.addCatchExpression(AnyNodeTest.getInstance(), staticArgs[1]);
                return trycatch;
            }
            else
            {
                // A null result means this library has no binding for the name or arity.
                return null;
            }
        }

        /// <summary>
        /// Throws an XPathException when the number of arguments is below min or above max. All
        /// callers pass equal bounds, so an exact count is required.
        /// </summary>
        private void checkArgumentCount(StructuredQName functionName, Expression[] args, int min, int max)
        {
            if (args.Length < min)
            {
                string message = "Call to " + functionName.getDisplayName() + " must have at least " + min + " " +
                      plural("argument", min);
                throw new XPathException(message);
            }
            if (args.Length > max)
            {
                string message = "Call to " + functionName.getDisplayName() + " must have at most " + min + " " +
                      plural("argument", max);
                throw new XPathException(message);
            }
        }

        /// <summary>
        /// For example, a count of 1 gives "argument" and a count of 2 gives "arguments".
        /// </summary>
        private string plural(string word, int count)
        {
            return count == 1 ? word : word + "s";
        }
    }
}
