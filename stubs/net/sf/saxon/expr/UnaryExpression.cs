// Stand-in for the base engine's UnaryExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class UnaryExpression : net.sf.saxon.expr.Expression
	{
		public UnaryExpression()
		{
		}

		public UnaryExpression(net.sf.saxon.expr.Expression expression0)
		{
			this.baseExpression = expression0;
		}

		public UnaryExpression(global::System.Runtime.Serialization.SerializationInfo serializationInfo0, global::System.Runtime.Serialization.StreamingContext streamingContext1)
		{
		}

		public int ITERATE_METHOD;

		public net.sf.saxon.expr.Expression operand;

		public virtual net.sf.saxon.expr.Expression copy()
		{
			throw new net.sf.saxon.trans.XPathException("UnaryExpression.copy is not available in the engine stand-in");
		}

		public virtual void explain(net.sf.saxon.trace.ExpressionPresenter presenter)
		{
		}

		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			return baseExpression;
		}

		public override int getCardinality()
		{
			throw new net.sf.saxon.trans.XPathException("UnaryExpression.getCardinality is not available in the engine stand-in");
		}

		public override object getExpressionCompiler()
		{
			return null;
		}

		public virtual net.sf.saxon.type.ItemType getItemType(net.sf.saxon.type.TypeHierarchy th)
		{
			throw new net.sf.saxon.trans.XPathException("UnaryExpression.getItemType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.Location getLocation()
		{
			return base.getLocation();
		}

		protected internal virtual net.sf.saxon.expr.OperandRole getOperandRole()
		{
			throw new net.sf.saxon.trans.XPathException("UnaryExpression.getOperandRole is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.PackageData getPackageData()
		{
			throw new net.sf.saxon.trans.XPathException("UnaryExpression.getPackageData is not available in the engine stand-in");
		}

		public virtual bool isVacuousExpression()
		{
			throw new net.sf.saxon.trans.XPathException("UnaryExpression.isVacuousExpression is not available in the engine stand-in");
		}

		public virtual void resetLocalStaticProperties()
		{
		}

		private net.sf.saxon.expr.Expression baseExpression;

		public virtual void setBaseExpression(net.sf.saxon.expr.Expression expression0)
		{
			this.baseExpression = expression0;
		}

		public virtual net.sf.saxon.expr.Expression simplify(net.sf.saxon.expr.parser.ExpressionVisitor visitor)
		{
			throw new net.sf.saxon.trans.XPathException("UnaryExpression.simplify is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression optimize(net.sf.saxon.expr.parser.ExpressionVisitor visitor, net.sf.saxon.expr.parser.ExpressionVisitor.ContextItemType contextItemType)
		{
			throw new net.sf.saxon.trans.XPathException("UnaryExpression.optimize is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression typeCheck(net.sf.saxon.expr.parser.ExpressionVisitor visitor, net.sf.saxon.expr.parser.ExpressionVisitor.ContextItemType contextItemType)
		{
			throw new net.sf.saxon.trans.XPathException("UnaryExpression.typeCheck is not available in the engine stand-in");
		}
	}
}
