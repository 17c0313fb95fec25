// Stand-in for the base engine's SlashExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class SlashExpression : net.sf.saxon.expr.Expression, net.sf.saxon.expr.ContextSwitchingExpression
	{
		public SlashExpression()
		{
		}

		public SlashExpression(object arg0, object arg1)
		{
			SelectExpression = arg0 as net.sf.saxon.expr.Expression;
			ActionExpression = arg1 as net.sf.saxon.expr.Expression;
		}

		public virtual net.sf.saxon.expr.Expression getSelectExpression()
		{
			return SelectExpression;
		}

		public virtual net.sf.saxon.expr.Expression getActionExpression()
		{
			return ActionExpression;
		}

		public net.sf.saxon.Configuration Configuration;

		public net.sf.saxon.expr.Expression LastStep;

		public net.sf.saxon.expr.Expression LeadingSteps;

		/// <summary>
		/// This and getRemainingSteps throw in this stub; in Saxon they split the path into its
		/// first step and the rest.
		/// </summary>
		public virtual net.sf.saxon.expr.Expression getFirstStep()
		{
			throw new net.sf.saxon.trans.XPathException("SlashExpression.getFirstStep is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getRemainingSteps()
		{
			throw new net.sf.saxon.trans.XPathException("SlashExpression.getRemainingSteps is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.AxisExpression getStart()
		{
			return start;
		}

		public virtual net.sf.saxon.expr.AxisExpression getStep()
		{
			return step;
		}

		public static bool isInheritedAttributePath(net.sf.saxon.expr.Expression expression0)
		{
			throw new net.sf.saxon.trans.XPathException("SlashExpression.isInheritedAttributePath is not available in the engine stand-in");
		}

		private net.sf.saxon.expr.AxisExpression start;

		public virtual void setStart(net.sf.saxon.expr.AxisExpression axisExpression0)
		{
			this.start = axisExpression0;
		}

		private net.sf.saxon.expr.AxisExpression step;

		public virtual void setStep(net.sf.saxon.expr.AxisExpression axisExpression0)
		{
			this.step = axisExpression0;
		}

		public virtual net.sf.saxon.expr.SlashExpression tryToMakeAbsolute(net.sf.saxon.type.TypeHierarchy typeHierarchy0)
		{
			throw new net.sf.saxon.trans.XPathException("SlashExpression.tryToMakeAbsolute is not available in the engine stand-in");
		}

		public net.sf.saxon.expr.Expression ActionExpression;

		public net.sf.saxon.expr.Expression SelectExpression;

		public virtual net.sf.saxon.expr.Expression getControlledExpression()
		{
			return ActionExpression;
		}

		public virtual net.sf.saxon.expr.Expression getControllingExpression()
		{
			return SelectExpression;
		}

		public virtual bool isContextFree()
		{
			throw new net.sf.saxon.trans.XPathException("SlashExpression.isContextFree is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.pattern.Pattern toPattern(net.sf.saxon.Configuration configuration0)
		{
			throw new net.sf.saxon.trans.XPathException("SlashExpression.toPattern is not available in the engine stand-in");
		}
	}
}
