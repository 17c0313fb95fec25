// Stand-in for the base engine's FilterExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	/// <summary>
	/// Methods that throw in this stub instead report, in the engine, properties of the filter.
	/// </summary>
	public class FilterExpression : net.sf.saxon.expr.Expression
	{
		public FilterExpression()
		{
		}

		private net.sf.saxon.expr.Expression selectExpression;

		private net.sf.saxon.expr.Expression filter;

		public FilterExpression(object arg0, object arg1)
		{
			this.selectExpression = arg0 as net.sf.saxon.expr.Expression;
			this.filter = arg1 as net.sf.saxon.expr.Expression;
		}

		public static net.sf.saxon.expr.OperandRole FOCUS_CHILD_CAN_BE_REPEATED;

		public static void __clinit()
		{
		}

		public virtual net.sf.saxon.expr.Expression getActionExpression()
		{
			throw new net.sf.saxon.trans.XPathException("FilterExpression.getActionExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.AxisExpression getBase()
		{
			return @base;
		}

		public virtual net.sf.saxon.expr.Expression getControlledExpression()
		{
			return filter;
		}

		public virtual net.sf.saxon.expr.Expression getControllingExpression()
		{
			return selectExpression;
		}

		public virtual net.sf.saxon.expr.Expression getFilter()
		{
			return filter;
		}

		public virtual net.sf.saxon.expr.Expression getSelectExpression()
		{
			return selectExpression;
		}

		public virtual bool isFilterIsPositional()
		{
			throw new net.sf.saxon.trans.XPathException("FilterExpression.isFilterIsPositional is not available in the engine stand-in");
		}

		public virtual bool isIndependentFilter()
		{
			throw new net.sf.saxon.trans.XPathException("FilterExpression.isIndependentFilter is not available in the engine stand-in");
		}

		public virtual bool isPositional(net.sf.saxon.type.TypeHierarchy typeHierarchy0)
		{
			throw new net.sf.saxon.trans.XPathException("FilterExpression.isPositional is not available in the engine stand-in");
		}

		public virtual bool isSimpleBooleanFilter()
		{
			throw new net.sf.saxon.trans.XPathException("FilterExpression.isSimpleBooleanFilter is not available in the engine stand-in");
		}

		private net.sf.saxon.expr.AxisExpression @base;

		public virtual void setBase(net.sf.saxon.expr.AxisExpression axisExpression0)
		{
			this.@base = axisExpression0;
		}
	}
}
