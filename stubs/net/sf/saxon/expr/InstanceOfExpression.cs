// Stand-in for the base engine's InstanceOfExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class InstanceOfExpression : net.sf.saxon.expr.Expression
	{
		public InstanceOfExpression()
		{
		}

		private net.sf.saxon.expr.Expression baseExpression;

		private net.sf.saxon.value.SequenceType targetType;

		/// <summary>
		/// Takes only a context item in this stub, unlike the engine.
		/// </summary>
		public InstanceOfExpression(net.sf.saxon.expr.ContextItemExpression contextItemExpression0, object arg1)
		{
			this.baseExpression = contextItemExpression0;
			this.targetType = arg1 as net.sf.saxon.value.SequenceType;
		}

		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			return baseExpression;
		}

		public virtual int getRequiredCardinality()
		{
			return targetType.getCardinality();
		}

		public virtual net.sf.saxon.type.ItemType getRequiredItemType()
		{
			return targetType.getPrimaryType();
		}
	}
}
