using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.expr.sort;
using com.weldelia.ee.trans;

namespace com.weldelia.ee.stream.adjunct
{
	public class SortExpressionAdjunct : StreamingAdjunct
	{
		public SortExpressionAdjunct()
		{
			{
			}
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public override PostureAndSweep computeStreamability(com.weldelia.ee.trans.ContextItemStaticInfoEE contextInfo, java.util.List reasons)
		{
			net.sf.saxon.expr.sort.SortExpression expr = (net.sf.saxon.expr.sort.SortExpression)getExpression();
			net.sf.saxon.expr.Expression baseExpression = expr.getBaseExpression();
			// A fresh reasons list is used here, so reasons from the base expression alone are not
			// reported; only the grounded message below is.
			PostureAndSweep sweep = Streamability.getStreamability(baseExpression, contextInfo, new java.util.ArrayList());
			// Sorting needs the whole input at once, so any posture other than grounded is
			// rejected as not streamable.
			if (sweep.getPosture() != Posture.GROUNDED)
			{
				reasons.add("A sort expression is not streamable unless the input sequence is grounded");
				return PostureAndSweep.ROAMING_AND_FREE_RANGING;
			}
			// The base operand and every sort key operand are checked together under the general
			// rules.
			java.util.List allSubs = new java.util.ArrayList();
			allSubs.add(expr.getBaseOperand());
			net.sf.saxon.expr.sort.SortKeyDefinitionList skdef = expr.getSortKeyDefinitionList();
			java.util.Iterator defs = skdef.iterator();
			while (defs.hasNext())
			{
				net.sf.saxon.expr.sort.SortKeyDefinition def = (net.sf.saxon.expr.sort.SortKeyDefinition)defs.next();
				java.util.Iterator ops = def.operands().iterator();
				while (ops.hasNext())
				{
					net.sf.saxon.expr.Operand op = (net.sf.saxon.expr.Operand)ops.next();
					allSubs.add(op);
				}
			}
			PostureAndSweep streamability = Streamability.generalStreamabilityRules(getExpression(), allSubs, contextInfo, reasons);
			// For a consuming or motionless sweep, the key list and each sort key are marked grounded and
			// motionless, because keys are evaluated against items that are already grounded.
			if (streamability.getSweep() == Sweep.CONSUMING || streamability.getSweep() == Sweep.MOTIONLESS)
			{
				Streamability.setPostureAndSweep(skdef, PostureAndSweep.GROUNDED_AND_MOTIONLESS);
				java.util.Iterator keys = skdef.iterator();
				while (keys.hasNext())
				{
					Streamability.setPostureAndSweep((net.sf.saxon.expr.sort.SortKeyDefinition)keys.next(), PostureAndSweep.GROUNDED_AND_MOTIONLESS);
				}
			}
			return streamability;
		}
	}
}
