/*
 * Turns a node-set pattern into a boolean pattern that checks whether the context item belongs to
 * the selected nodes.
 */
namespace com.weldelia.ee.pattern
{
	using global::net.sf.saxon.expr;
	using global::net.sf.saxon.expr.parser;
	using global::net.sf.saxon.pattern;
	using global::System;
	public class NodeSetPatternADJ:global::com.weldelia.ee.pattern.PatternADJ
	{
		internal global::net.sf.saxon.expr.Expression expression;

		public NodeSetPatternADJ(global::net.sf.saxon.pattern.Pattern p) : base(p)
		{
			var pattern = (NodeSetPattern)p;
			this.expression = pattern.getSelectionExpression();
		}

		public override global::net.sf.saxon.pattern.Pattern optimizePattern()
		{
			// The intersection is non-empty exactly when the context node is one of the selected
			// nodes.
			return new BooleanExpressionPattern(new VennExpression(new ContextItemExpression(), Token.INTERSECT, this.expression));
		}
	}
}
