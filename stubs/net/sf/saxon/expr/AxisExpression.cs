// Stand-in for the base engine's AxisExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class AxisExpression : net.sf.saxon.expr.Expression
	{
		public AxisExpression()
		{
		}

		private byte axis;

		private net.sf.saxon.pattern.NodeTest nodeTest;

		public AxisExpression(int arg0, object arg1)
		{
			this.axis = (byte)arg0;
			this.nodeTest = arg1 as net.sf.saxon.pattern.NodeTest;
		}

		/// <summary>
		/// Throws in this stub. Saxon returns a copy of the axis step.
		/// </summary>
		public virtual object copy(net.sf.saxon.expr.parser.RebindingMap rebindingMap0)
		{
			throw new net.sf.saxon.trans.XPathException("AxisExpression.copy is not available in the engine stand-in");
		}

		public virtual byte getAxis()
		{
			return axis;
		}

		public virtual net.sf.saxon.pattern.NodeTest getNodeTest()
		{
			return nodeTest;
		}

		public virtual void setLocation(object arg0)
		{
			base.setLocation((net.sf.saxon.expr.parser.Location)arg0);
		}

		public byte Axis;

		public net.sf.saxon.pattern.NodeTest NodeTest;

		public virtual net.sf.saxon.type.ItemType getContextItemType()
		{
			throw new net.sf.saxon.trans.XPathException("AxisExpression.getContextItemType is not available in the engine stand-in");
		}

		public virtual bool isContextPossiblyUndefined()
		{
			throw new net.sf.saxon.trans.XPathException("AxisExpression.isContextPossiblyUndefined is not available in the engine stand-in");
		}
	}
}
