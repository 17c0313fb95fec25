using System;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.functions.extfn
{
    /// <summary>
    /// This library supports both EE and PE functionality
    /// </summary>
    public class VendorFunctionLibraryPE : VendorFunctionLibrary
    {

        protected internal net.sf.saxon.Configuration config;
        private static StructuredQName saxonFunction = new StructuredQName("saxon",
                                                           NamespaceConstant.SAXON, "function");

        /**
        * saxon:result-document, an XSLT-instruction-as-a-function.
        */
        private static StructuredQName resultDocument = new StructuredQName("saxon",
                NamespaceConstant.SAXON, "result-document");

        /**
        * saxon:try, a higher-order function for trapping dynamic errors
        */
        private static StructuredQName tryFn = new StructuredQName("saxon",
                                                    NamespaceConstant.SAXON, "try");

        /**
        * Create the vendor function library (for example saxon:)
        * @param config the Saxon configuration
        */
        public VendorFunctionLibraryPE(net.sf.saxon.Configuration config)
        {
            // Assigned before init because init passes this field to functions it constructs.
            this.config = config;
            init();
        }

        /**
        * Initialise saxon:
        */
        protected internal override void init()
        {
            // The base functions are registered first; anything registered below with an existing
            // name and arity may replace or conflict with them depending on registerFunction.
            base.init();

            registerFunction(new CompileQuery());
            registerFunction(new CompileStylesheet());
            registerFunction(new DeepEqual());
            // Eval and ExpressionFn are given the configuration, so config must be assigned before
            // init runs, as the constructor does.
            registerFunction(new com.weldelia.functions.hof.Eval(this.config));
            registerFunction(new com.weldelia.functions.extfn.Evaluate());
            registerFunction(new EvaluateNode());
            registerFunction(new ExpressionFn(this.config));
            registerFunction(new KeyMap());
            registerFunction(new LastModified());
            registerFunction(new Parse());
            registerFunction(new ParseHtml());
            registerFunction(new QueryFn());
            registerFunction(new SendMail());
            registerFunction(new Serialize());
            registerFunction(new TransformFn());


            registerFunction(new Highest());
            registerFunction(new Index());
            registerFunction(new Leading());
            registerFunction(new Lowest());
            registerFunction(new Sort());
            registerFunction(new Remember());

            registerFunction(new EXPathFileBaseDir());
            registerFunction(new ParseXPath());
            registerFunction(new CompileXPath());
        }

        /**
        * Check function arity of saxon:function() and saxon:try()
        *
        * @param functionName the name of the function
        * @param arity the number of arguments in the actual call
        * @param min the minimum value for arity
        * @param max the maximum value for arity
        * @throws XPathException if the number of arguments is not
        * valid.
        */
        protected internal virtual void checkArgumentCount(StructuredQName functionName,
                                          int arity, int min, int max)
                                       
        {
            // Both bounds are inclusive; for min equal to max, as with saxon:function, exactly
            // that count is accepted.
            if (arity < min)
            {
                throw new XPathException(
                   "Call to " + functionName.getDisplayName() + " must have at least " +
                   min + " " + plural("argument", min));
            }
            if (arity > max)
            {
                throw new XPathException(
                    "Call to " + functionName.getDisplayName() + " must have at most " + max +
                    " " + plural("argument", max));
            }
        }

        /**
        * Return "s" for plural, "" for singular
        *
        * @param word the word to be pluralized
        * @param i the number which determines whether the word is plural or singular
        * @return the correct plural form of the word
        */

        private string plural(string word, int i)
        {
            // Only a count of exactly 1 is singular, so 0 gives "arguments".
            return (i == 1 ? word : word + "s");
        }

        /**
        * Copy the function library. This is needed because VendorFunctionLibrary is
        * stateful (it holds a reference to a Configuration, and extension functions
        * registered with the library are constructed with a reference to the library
        * and can therefore retrieve this configuration. This causes problems when
        * two configurations share the same function library.
        */

        public override FunctionLibrary copy()
        {
            // The copy shares the same configuration reference and runs init again, so it gets
            // fresh instances of every registered function bound to the new library.
            return new VendorFunctionLibraryPE(this.config);
        }

        /**
        * Bind a function, given the URI and local parts of the function name, and a list of
        * expressions supplied as arguments. This method is called at compile time.
        *
        * @param symbolicName identifies the function name and arity
        * @param staticArgs The expressions supplied statically in the function call. The intention
        * is that the static type of the arguments (obtainable via getItemType() and getCardinality())
        * may be used as part of the binding algorithm.
        * @return An object representing the extension function to be called, if one is found;
        * null if no extension function was found matching the required name/arity.
        * @throws net.sf.saxon.trans.XPathException if a function with this name and arity is known,
        * but the function cannot be successfully bound.
        */

        public override Expression bind(SymbolicName symbolicName, Expression[] staticArgs, StaticContext env)
        {
            // Registered functions take priority; saxon:function and saxon:try are only considered
            // when the base library binds nothing for this name and arity.
            Expression e = base.bind(symbolicName, staticArgs, env);
            if (e != null)
            {
                // This one function needs the static context of its call site, so the context is
                // pushed into the bound function after binding; the cast assumes the base library
                // returned an integrated call.
                if (symbolicName.getComponentName().equals(EXPathFileBaseDir.XML_CALABASH_FILE_BASE_URI))
                {
                    var call = (IntegratedFunctionCall)e;
                    var f = call.getFunction();
                    f.supplyStaticContext(env, 0, null);
                }
                return e;
            }
            StructuredQName functionName = symbolicName.getComponentName();
            if (functionName.equals(saxonFunction))
            {
                checkArgumentCount(functionName, symbolicName.getArity(), 2, 2);
                Expression arg0 = staticArgs[0];
                if (!(arg0 is StringLiteral))
                {
                    throw new XPathException("The first argument to saxon:function must be supplied as a string literal");
                }
                Expression arg1 = staticArgs[1];
                // The second argument must be an integer literal known at compile time, because
                // the arity is needed now to look up the function; a computed value is rejected
                // here rather than at run time.
                if (!(arg1 is Literal && ((Literal)arg1).getValue() is IntegerValue))
                {
                    throw new XPathException("The second argument to saxon:function must be supplied as an integer literal");
                }
                // The literal's long value is narrowed to int, so an arity outside the int range
                // wraps rather than failing; a small value such as 2 passes through unchanged.
                int arity = (int)((IntegerValue)((Literal)arg1).getValue()).longValue();
                string lexicalName = ((StringLiteral)arg0).getStringValue();
                StructuredQName qName;
                // A colon after the first character marks a prefixed name, resolved through the
                // in-scope namespaces; ":x" and plain "x" both fall to the default function
                // namespace.
                if (lexicalName.IndexOf(':') > 0)
                {
                    NamespaceResolver resolver = env.getNamespaceResolver();
                    qName = StructuredQName.fromLexicalQName(lexicalName, false, false, resolver);
                }
                else
                {
                    qName = new StructuredQName("", env.getDefaultFunctionNamespace(), lexicalName);
                }

                // The lookup runs against the whole function library of the static context, not
                // just this library, so user-declared and system functions can be named too.
                Function fi = env.getFunctionLibrary().getFunctionItem(
                        new SymbolicName(158, qName, arity), env);

                // An unknown name or arity is a static error, XPST0017, raised while compiling, so
                // a bad reference never reaches run time.
                if (fi == null)
                {
                    string msg = "Function " + qName.getClarkName() + "#" + arity + " not found";
                    throw new XPathException(msg, "XPST0017");
                }
                // The resolved function item becomes a constant, so no lookup by name happens at
                // run time.
                return Literal.makeLiteral(fi);
            } else if (functionName.equals(tryFn)) {
                // saxon:try takes exactly two arguments: the expression to guard and the fallback
                // expression.
                checkArgumentCount(functionName, symbolicName.getArity(), 2, 2);
                TryCatch tryCatch = new TryCatch(staticArgs[0]);
                // The catch clause is built with the any-node test as its error-name matcher, and
                // the second argument becomes the value returned when the first fails.
                tryCatch.addCatchExpression(AnyNodeTest.getInstance(), staticArgs[1]);
                return tryCatch;
            } else {
                // Null means "not found here", letting other libraries try to bind the name.
                return null;
            }
        }
    }
}
