/*
 * Handles saxon:stream() only at compile time. A plain call builds an Actual expression, whose
 * optimize step switches the visitor into streaming mode before normal optimization. The optimized
 * call passes its argument to the configuration's optimizer, which returns either an expression or
 * null. Dynamic calls are rejected.
 */
using net.sf.saxon;
using com.weldelia.functions.extfn;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;


namespace com.weldelia.ee.extfn
{
	public class StreamFn : SystemFunction
	{

		public override Expression makeFunctionCall(params Expression[] arguments) {
			return new Actual(this, arguments);
		}


        public override Expression makeOptimizedFunctionCall(ExpressionVisitor visitor, ContextItemStaticInfo contextInfo, params Expression[] arguments) {
            var opt = visitor.getConfiguration().obtainOptimizer();
            var optimized = opt.optimizeSaxonStreamFunction(visitor, contextInfo, arguments[0]);
            // When the optimizer returns null, implicit-streamable mode keeps the bare argument;
            // otherwise compilation fails with XTSE3430.
            if (optimized == null) {
                if (visitor.getConfiguration().getBooleanProperty(Feature.IMPLICIT_STREAMABLE_FUNCTION)) {
                    return arguments[0]; // Treat saxon:stream() as an inert wrapper if lax-streamability enabled
                } else {
                    throw new XPathException("The argument to saxon:stream() has the wrong form for streaming to be possible", "XTSE3430");
                }
            }
            // If the optimizer returns a call on this function again, only its argument is kept,
            // so no wrapper remains at run time.
            if (optimized.isCallOn(typeof(StreamFn))) {
                return ((SystemFunctionCall) optimized).getArg(0);
            } else {
                return optimized;
            }
        }

		public override Sequence call(XPathContext context, Sequence[] arguments) {
			throw new XPathException("The function saxon:stream() cannot be called dynamically");
		}


		class Actual : SystemFunctionCall {

			public Actual(StreamFn outer, Expression[] args) : base(outer, args) {
			}


			public override Expression optimize(ExpressionVisitor visitor, ContextItemStaticInfo contextInfo) {
				visitor.setOptimizeForStreaming(true);
				return base.optimize(visitor, contextInfo);
			}
		}


	}
}
