/*
 * Derives preconditions for a comparison by matching a node-context-optimized copy of it against
 * each precondition definition the optimizer holds.
 */
namespace com.weldelia.ee.expr
{
	using Expression = net.sf.saxon.expr.Expression;
	using ExpressionVisitor = net.sf.saxon.expr.parser.ExpressionVisitor;
	using PatternOptimizationEE = com.weldelia.ee.pattern.PatternOptimizationEE;
	using PreconditionDefn = com.weldelia.ee.pattern.preconditions.PreconditionDefn;
	using UnifyingDefn = com.weldelia.ee.pattern.preconditions.UnifyingDefn;
	using XPathException = net.sf.saxon.trans.XPathException;
	
	public class ComparisonADJ:BinaryExpressionADJ
	{
		
		public ComparisonADJ(Expression e):base(e)
		{
		}
		
		public override java.util.Set getPreconditions(PatternOptimizationEE patternOptimization)
		{
			java.util.HashSet set = new java.util.HashSet();
			java.util.List list1 = patternOptimization.preconditionDefnList;
			// With no definitions, the empty set is returned without optimizing.
			if (list1.size() > 0)
			{
				// The copy has both operands optimized for the shared node context ci, and every
				// definition is unified against this copy rather than the original.
				Expression e0 = this.optimizeForContextType(ci);
				ExpressionADJ a0 = getExpressionAdjunct(e0);
				java.util.Iterator itr = list1.iterator();
				while (itr.hasNext())
				{
					PreconditionDefn d = (PreconditionDefn) itr.next();
					Expression p = d.unify(a0);
					// Each match is type-checked under the definition's own static context and
					// then added to the set, even if type checking throws.
					if (p != null)
					{
						ExpressionVisitor ev = ExpressionVisitor.make(d.context);
						try
						{
							p.typeCheck(ev, com.weldelia.ee.expr.ExpressionADJ.ci);
						}
						catch (XPathException e)
						{
							e.printStackTrace();
						}
						set.add(p);
					}
				
				}
				if (set.size() > 0)
				{
					return set;
				}
			}
			return set;
		}
	}
}
