/*
 * Rewrites a pattern that matches the node at a fixed position among nodes passing a node test,
 * turning it into a boolean test built from that position and node test.
 */
using System;
using net.sf.saxon.expr;
using net.sf.saxon.pattern;
using net.sf.saxon.value;

namespace com.weldelia.ee.pattern
{
	public class SimplePositionalPatternADJ : PatternADJ
	{
		public SimplePositionalPatternADJ(Pattern p) : base(p)
		{
			SimplePositionalPattern simplePositionalPattern = (SimplePositionalPattern)p;
			nodeTest = simplePositionalPattern.getNodeTest();
			position = simplePositionalPattern.getPosition();
			nodeTestADJ = Adjunct.getNodeTestAdjunct(nodeTest);
		}

		private Pattern optimizePosition()
		{
			// Position 3, for example, becomes the integer literal 3, which is passed with the
			// node test to the position builder.
			Expression expression = GeneralPositionalPatternADJ.makePosition(Literal.makeLiteral(new Int64Value(position)), nodeTest);
			return copyLocationInfo(new BooleanExpressionPattern(expression));
		}

		public override Pattern optimizeForName(int fingerprint)
		{
			Object optimized = nodeTestADJ.optimizeForName(fingerprint);
			// Null means the node test cannot match, so neither can the pattern; otherwise the
			// result is built from the original node test, not the optimized one.
			if (optimized == null)
			{
				return null;
			}
			return optimizePosition();
		}

		public override Pattern optimizeForType(int type)
		{
			Object optimized = nodeTestADJ.optimizeForType(type);
			if (optimized == null)
			{
				return null;
			}
			return optimizePosition();
		}

		public override Pattern applyAxis(byte axis)
		{
			Expression expression = GeneralPositionalPatternADJ.makePosition(Literal.makeLiteral(new Int64Value(position)), nodeTest);
			// Filters the axis step by the position test, giving the form
			// axis::nodetest[position].
			FilterExpression filterExpression = new FilterExpression(new AxisExpression(axis, nodeTest), expression);
			return copyLocationInfo(new BooleanExpressionPattern(filterExpression));
		}

		internal int position;
		internal net.sf.saxon.pattern.NodeTest nodeTest;
		internal NodeTestADJ nodeTestADJ;
	}
}
