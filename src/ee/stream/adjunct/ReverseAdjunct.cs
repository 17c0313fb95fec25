/*
 * Gives fn:reverse no streaming pattern, and reports a climbing argument's streamability unchanged
 * while leaving every other case to the inherited analysis.
 */
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.pattern;
using java.util;

namespace com.weldelia.ee.stream.adjunct
{
	public class ReverseAdjunct : StreamingAdjunct
	{
			
		public ReverseAdjunct() : base()
		{
		}

		public override  Pattern toStreamingPattern(net.sf.saxon.Configuration config)
		{
			return null;
		}

		public override  PostureAndSweep computeStreamability(bool allowExtensions, ContextItemStaticInfo contextInfo, List reasons)
		{
			SystemFunctionCall sfc = (SystemFunctionCall) getExpression();
			Expression arg = sfc.getArg(0);
			PostureAndSweep childPAS = arg.getStreamability(allowExtensions, contextInfo, reasons);
			// Only a climbing argument is passed through as is; any other posture falls back to
			// the base class.
			if (childPAS.getPosture() == Posture.CLIMBING)
			{
				return childPAS;
			}
			else
			{
				return base.computeStreamability(allowExtensions, contextInfo, reasons);
			}
		}
	}
}
