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
