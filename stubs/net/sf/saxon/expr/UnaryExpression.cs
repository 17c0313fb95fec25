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

		public net.sf.saxon.expr.Expression operand;

		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			return baseExpression;
		}

		public override int getCardinality()
		{
			throw new net.sf.saxon.trans.XPathException("UnaryExpression.getCardinality is not available in the engine stand-in");
		}

		public override global::com.weldelia.ee.bytecode.ExpressionCompiler getExpressionCompiler()
		{
			return null;
		}

		protected internal virtual net.sf.saxon.expr.OperandRole getOperandRole()
		{
			throw new net.sf.saxon.trans.XPathException("UnaryExpression.getOperandRole is not available in the engine stand-in");
		}

		/// <summary>
		/// Does nothing here, whereas Saxon's clears the cached static properties.
		/// </summary>
		public virtual void resetLocalStaticProperties()
		{
		}

		private net.sf.saxon.expr.Expression baseExpression;

		public virtual void setBaseExpression(net.sf.saxon.expr.Expression expression0)
		{
			this.baseExpression = expression0;
		}
	}
}
