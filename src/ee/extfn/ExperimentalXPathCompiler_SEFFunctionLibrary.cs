/*
 * Resolves calls to the stylesheet's global user functions during XPath compilation. The function
 * map, keyed by name and arity, holds one provisional function object per declared function,
 * filled when the compiler is created. bind turns a matching call into a UserFunctionCall that
 * points at that object. A call whose name and arity match no key gets null, so this library
 * leaves it unbound.
 */
using System;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.functions;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using Object = java.lang.Object;

namespace com.weldelia.ee.extfn
{
    public partial class ExperimentalXPathCompiler
    {
        
        /// <summary>
        /// Library built by setupUserFunctionLibrary; functionMap keys are SymbolicName.F values,
        /// and its values are the provisional function objects that bind and getFunctionItem
        /// return.
        /// </summary>
        internal class SEFFunctionLibrary : Object, FunctionLibrary
        {
            internal MapItem globalFunctions;
            internal Map functionMap;
            internal ExperimentalXPathCompiler outer;

            // Determine if a function is available
            public virtual bool isAvailable(SymbolicName.F name)
            {
                // Availability is decided from functionMap alone, not from the raw globalFunctions
                // map.
                return functionMap.containsKey(name);
            }

            internal SEFFunctionLibrary(ExperimentalXPathCompiler outer, MapItem globalFunctions, Map functionMap)
            {
                this.outer = outer;
                this.globalFunctions = globalFunctions;
                this.functionMap = functionMap;
            }


            // Get function entry from maps that follow the SEF file conventions
            private NodeInfo getEntry(SymbolicName.F name)
            {
                // The key has the form EQName#arity, matching the keys of the global-functions
                // map; for example, Q{}f with arity 2 gives Q{}f#2.
                String localName = name.getComponentName().getEQName();
                int arity = name.getArity();
                String intName = localName + "#" + arity;
                return (NodeInfo) (object) globalFunctions.get(
                    new net.sf.saxon.value.StringValue(intName));
            }

            // Bind a function call
            public virtual Expression bind(SymbolicName.F name, Expression[] staticArgs, StaticContext env, List reasons)
            {
                if (isAvailable(name)) {
                    // The same function object is shared by every call to this name and arity, and
                    // its name is set again on each bind.
                    UserFunction targetFunction = (UserFunction) functionMap.get(name);
                    targetFunction.setFunctionName(name.getComponentName());
                    UserFunctionCall f = new UserFunctionCall();
                    f.setArguments(staticArgs);
                    f.setFunctionName(name.getComponentName());
                    f.setFunction(targetFunction);
                    return f;

                } else {
                    // Null tells the caller that this library does not hold the function.
                    return (Expression) null;
                }
            }

            // Make a copy of this function library. For an immutable function library, return
            // null
            public virtual FunctionLibrary copy()
            {
                return null;
            }

            // Get a function item given its name and arity
            public virtual Function getFunctionItem(SymbolicName.F name, StaticContext staticContext)
            {
                // Gives null when no function with this name and arity was declared, because the
                // map lookup yields null for an absent key.
                return (Function) (functionMap.get(name));
            }

            public virtual void setConfiguration(Configuration config)
            {
                FunctionLibrary.eff(this, config);
            }
        }
    }
}
