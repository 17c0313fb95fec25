/*
 * Resolves every function in the GlobalJsNamespace namespace by rewriting it as a call of the
 * "call" function on window(), naming the function by its local part. The match is made on the
 * namespace URI alone, so any local name and any arity bind. copy returns the same instance,
 * getFunctionItem always returns null and setConfiguration does nothing.
 */
using System;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.ma.arrays;
using net.sf.saxon.om;
using net.sf.saxon.trans;

namespace com.weldelia.ee.extfn.js
{
    public class JSFunctionLibrary : FunctionLibrary
    {
        private const string GlobalJsNamespace = "http://weldelia.com/ns/globalJS";

        public virtual bool isAvailable(SymbolicName.F functionName)
        {
            // Only the namespace URI is compared; local name and arity play no part.
            return GlobalJsNamespace.Equals(functionName.getComponentName().getURI());
        }

        public virtual Expression bind(SymbolicName.F functionName, Expression[] staticArgs, StaticContext env, List reasons)
        {
            StructuredQName qn = functionName.getComponentName();
            if (GlobalJsNamespace.Equals(qn.getURI()))
            {
                try
                {
                    Expression window = IXSLFunctionSet.getInstance().makeFunction("window", 0).makeFunctionCall();
                    // For example foo(1, 2) in this namespace becomes call(window(), "foo", [1,
                    // 2]): the arguments are packed into one array, so call always gets three
                    // arguments.
                    Expression fnCallFn = IXSLFunctionSet.getInstance().makeFunction("call", 3).makeFunctionCall(window,
                            new StringLiteral(qn.getLocalPart()),
                            new SquareArrayConstructor(Arrays.asList(staticArgs))
                        );
                    fnCallFn.setRetainedStaticContext(env.makeRetainedStaticContext());
                    return fnCallFn;
                }
                catch (XPathException e)
                {
                    // On failure the message is added to reasons and null is returned.
                    reasons.add(e.Message);
                    return null;
                }
            }
            // Functions in any other namespace are not bound here.
            return null;
        }

        public virtual FunctionLibrary copy()
        {
            // No state is kept, so the same instance serves as its own copy.
            return this;
        }


        public virtual Function getFunctionItem(SymbolicName.F functionName, StaticContext staticContext)
        {
            return null;
        }

        public virtual void setConfiguration(Configuration config)
        {

        }
    }
}
