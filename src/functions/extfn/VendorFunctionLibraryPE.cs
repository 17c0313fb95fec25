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

namespace com.weldelia.functions.hof
{
    /**
 * A function item representing an inline function in the stylesheet
 */
    public class InlineFunction : AbstractFunction
    {
        /**
         * A function item representing an inline function in the stylesheet
         */
        private UserFunction function;
        public InlineFunction(UserFunction function)
        {
            this.function = function;
        }
        /**
         * Get the name of the function, or null if it is anonymous
         * @return the function name, always null
         */
        public override StructuredQName getFunctionName()
        {
            return null;
        }

        /**
         * Simplify: perform context-independent optimizations
         */
        public override void simplify()
        {
            Expression body = function.getBody();
            Expression newbody = body.simplify();
            // The body is replaced only when simplification produced a different object, compared
            // by reference.
            if (!(body == newbody))
            {
                function.setBody(newbody);
            }
        }
        /**
           * Perform type checking of an expression and its subexpressions. This checks statically that
           * the operands of the expression have the correct type. If necessary it generates code to do run-time type checking or
           * type conversion. A static type error is reporting only in cases where it is known statically that
           * the expression will fail. It is possible that a further type error may be reported when the
           * code is further optimized.
           *
           * @param visitor    an expression visitor
           * @param contextItemType the static type of "." at the point where this expression is invoked.
           *                   The parameter is set to null if it is known statically that the context item will be undefined.
           *                   If the type of the context item is not known statically, the argument is set to
           *                   {@link net.sf.saxon.type.Type#ITEM_TYPE}
           *
           * @throws net.sf.saxon.trans.XPathException
           *          if the expression has a static type error
           */

        public override void typeCheck(ExpressionVisitor visitor, ContextItemStaticInfo contextItemType)
        {
            function.typeCheck(visitor);
        }

        /**
         * Get the item type of the function item
         * @return the function item type
         */

        public override FunctionItemType getFunctionItemType()
        {
            return function.getFunctionItemType();
        }

        /**
        * Get a description of this function for use in error messages
        *
        * @return the string "inline function"
        */
        public override string getDescription()
        {
            return "inline function";
        }

        public override int getArity()
        {
            return function.getArity();
        }

        public override void export(ExpressionPresenter output)
        {
            output.startElement("inlineFn");
            function.export(output);
            output.endElement();
        }

        /**
        * Call the function dynamically, passing positional arguments. This method
        * is only needed for implementing function items. It is not needed for
        * dynamic calls actually written in the XQuery code, because the XQuery
        * system can construct the XPathContextMajor object directly.
        *
        * @param context    the XPath dynamic context
        * @param args       the values of the arguments, supplied as SequenceValue objects.
        *                   The length of the array will always equal the arity of the function.
        * @throws net.sf.saxon.trans.XPathException
        *          if a dynamic error occurs in the course of executing the function
        * @return the value returned by the function
        */

        public override Sequence call(XPathContext context, Sequence[] args)
        {
            // The arity is checked before any conversion, so a call with too many or too few
            // values fails with XPTY0004 and no argument is evaluated.
            if (args.Length != function.getArity())
            {
                throw new XPathException("Dynamic function call has wrong number of arguments", "XPTY0004");
            }
            Sequence[] convertedArgs = new Sequence[function.getArity()];
            for (int i = 0; i < args.Length; i++)
            {
                // An inline function has no name, so the diagnostic role always carries an empty
                // function name and only the argument index i.
                RoleDiagnostic role = new RoleDiagnostic(
                          RoleDiagnostic.FUNCTION, (getFunctionName() != null ? getFunctionName().getDisplayName() : ""), i);
                SequenceType argType = function.getArgumentType(i);
                TypeHierarchy th = context.getConfiguration().getTypeHierarchy();
                // Each argument is converted to its declared type with the standard function
                // conversion rules, for example atomizing a node where an xs:string is declared.
                convertedArgs[i] = th.applyFunctionConversionRules(
                        args[i], argType, role, ExplicitLocation.UNKNOWN_LOCATION);
            }

            // A clean context keeps the caller's local variables out of the function body; the
            // stack frame is then sized from the function's own slot map.
            XPathContextMajor c2 = context.newCleanContext();
            c2.openStackFrame(function.getStackFrameMap());
            // The current component is carried over so that references made from the body resolve
            // against the same component as the caller.
            c2.setCurrentComponent(context.getCurrentComponent());
            return function.call(c2, convertedArgs);
        }

        public override string toString()
        {
            return "%inlineFn#" + function.getArity();
        }
    }
}

namespace com.weldelia.functions.hof
{
    /**
* sort(sequence as item()*, collation as xs:string?, key as function(item()) as xs:anyAtomicType*) as item()*
* Sort on a key computed by the supplied function, using the given collation
*/

    public class SortThree : SortOne
    {
        /**
         * sort(sequence as item()*, collation as xs:string?, key as function(item()) as xs:anyAtomicType*) as item()*
         * Sort on a key computed by the supplied function, using the given collation
         */
        public override Sequence call(XPathContext context, Sequence[] arguments)
        {
            Sequence sequence = arguments[0];
            java.util.ArrayList data = new java.util.ArrayList();
            int pos = 0;
            // Only the first item of the third argument is taken as the key function; an empty
            // sequence here makes comparator null and the first call fails.
            Function comparator = (Function)arguments[2].head();

            // Form a list of the items to be sorted, together with the sort keys
            // which are the result of applying the comparator in a singleton sequence

            SequenceIterator iter = sequence.iterate();
            Item value;
            while ((value = iter.next()) != null)
            {
                ItemToBeSorted itbs = new ItemToBeSorted();
                itbs.value = value;
                // The original position is recorded so that doSort can keep items with equal keys
                // in input order.
                itbs.originalPosition = pos++;
                // The key function is called once per item and its result grounded, so a lazy key
                // is evaluated fully before sorting and the key function runs exactly n times for
                // n items.
                itbs.sortKey = SequenceTool.toGroundedValue(comparator.call(context, new Sequence[] { value }));
                data.add(itbs);
            }
            // Get the collation
            StringValue collationName = (StringValue)arguments[1].head();
            StringCollator collation;
            // An empty collation argument falls back to the default collation of the static
            // context; a supplied name is resolved relative to the static base URI.
            if (collationName == null)
            {
                collation = context.getConfiguration().getCollation(
                        getRetainedStaticContext().getDefaultCollationName());
            }
            else
            {
                collation = context.getConfiguration().getCollation(
                         collationName.getStringValue(), getStaticBaseUriString());
            }

            // sort the data
            return doSort(data, collation, context);
        }
    }
}

namespace com.weldelia.functions.hof
{

    /**
 * The sort(sequence as item()*, ignored as xs:string?, key as function(item()) as xs:anyAtomicType?) as item()*
 * higher-order function - implements the old Saxon extension function signature, before sort-with-function was
 * added to the XPath 3.0 specification.
 */

    public class SortTwo : SortOne
    {
        /**
         * sort(sequence as item()*, ignored as xs:string?, key as function(item()) as xs:anyAtomicType?) as item()*
         * higher-order function - implements the old Saxon extension function signature, before sort-with-function was
         * added to the XPath 3.0 specification.
         */

        public override Sequence call(XPathContext context, Sequence[] arguments)
        {
            Sequence sequence = arguments[0];
            java.util.ArrayList data = new java.util.ArrayList();
            int pos = 0;

            // Extract the arguments passed by the user; apply any necessary defaulting rules

            Item key = arguments[1].head();
            Function keyFn;
            StringCollator collation;
            // An empty second argument means the items are sorted by their atomized value under
            // the default collation.
            if (key == null)
            {
                   keyFn = net.sf.saxon.functions.SystemFunction.makeFunction("data", getRetainedStaticContext(), 1);
                   collation = context.getConfiguration().getCollation(
                    getRetainedStaticContext().getDefaultCollationName());
            }
            else if (key is StringValue)
            {
                keyFn = net.sf.saxon.functions.SystemFunction.makeFunction("data", getRetainedStaticContext(), 1);
                collation = context.getConfiguration().getCollation(
                         key.getStringValue(), getStaticBaseUriString());
            }
            else if (key is Function)
            {
                // The warning about the obsolete signature is best effort; any failure to report
                // it is ignored so the sort still proceeds.
                try
                {
                    context.getController().getErrorListener().warning(new XPathException("Using obsolete function signature of fn:sort()"));
                }
                catch (Exception)
                {
                    // no action

                }
                keyFn = (Function)key;
                collation = context.getConfiguration().getCollation(
                    getRetainedStaticContext().getDefaultCollationName());
            }
            else
            {
                // Any other kind of item, for example a number, is a type error XPTY0004.
                throw new XPathException("Second argument to fn:sort must be either a collation or a comparison function",
                        "XPTY0004");
            }

            // form the list of items to be sorted, with their sort keys
            SequenceIterator iter = sequence.iterate();
            Item value;
            while ((value = iter.next()) != null)
            {
                ItemToBeSorted itbs = new ItemToBeSorted();
                itbs.value = value;
                itbs.originalPosition = pos++;
                itbs.sortKey = SequenceTool.toGroundedValue(keyFn.call(context, new Sequence[]{value}));
                data.add(itbs);
            }

            return doSort(data, collation, context);
        }
    }
}

namespace com.weldelia.functions.hof
{
    /**
    * Subclass of SystemFunctionLibrary to hold functions that expose Saxon extensions
    * to the end user.
    */
    public class SystemFunctionLibraryPE : SystemFunctionLibrary
    {
        /**
        * Create the system function library
        *
        * @param featureSet identifies the set of features available
        */

        public SystemFunctionLibraryPE(int featureSet) : base(featureSet)
        {
            
        }
    }

}
