// Stand-in for the base engine's Mode: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class Mode : net.sf.saxon.expr.instruct.UserFunction
	{
		/// <summary>
		/// Both names are null here; Saxon defines them as fixed QName constants.
		/// </summary>
		public static net.sf.saxon.om.StructuredQName DEFAULT_MODE_NAME;

		public static readonly net.sf.saxon.trans.Mode UNNAMED_MODE_NAME;

		public virtual net.sf.saxon.expr.instruct.TailCall applyTemplates(net.sf.saxon.expr.instruct.ParameterSet parameterSet0, net.sf.saxon.expr.instruct.ParameterSet parameterSet1, object xPathContextMajor2, object arg3)
		{
			throw new net.sf.saxon.trans.XPathException("Mode.applyTemplates is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.BuiltInRuleSet getBuiltInRuleSet()
		{
			throw new net.sf.saxon.trans.XPathException("Mode.getBuiltInRuleSet is not available in the engine stand-in");
		}

		public override net.sf.saxon.expr.Component.M getDeclaringComponent()
		{
			return (net.sf.saxon.expr.Component.M)base.getDeclaringComponent();
		}

		public virtual net.sf.saxon.om.StructuredQName getModeName()
		{
			throw new net.sf.saxon.trans.XPathException("Mode.getModeName is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.rules.Rule getRule(net.sf.saxon.om.Item item0, object arg1)
		{
			throw new net.sf.saxon.trans.XPathException("Mode.getRule is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.rules.Rule getRule(net.sf.saxon.om.NodeInfo fleetingNode0, int arg1, int arg2, net.sf.saxon.expr.XPathContext xPathContext3)
		{
			throw new net.sf.saxon.trans.XPathException("Mode.getRule is not available in the engine stand-in");
		}

		public virtual bool isDeclaredStreamable()
		{
			throw new net.sf.saxon.trans.XPathException("Mode.isDeclaredStreamable is not available in the engine stand-in");
		}

		private bool streamable;

		public virtual void setStreamable(bool arg0)
		{
			this.streamable = arg0;
		}

		public interface RuleAction
		{
		}

		public class RuleFilter : java.lang.Object
		{
			public virtual bool testRule(object arg0)
			{
				throw new net.sf.saxon.trans.XPathException("RuleFilter.testRule is not available in the engine stand-in");
			}
		}

		public virtual net.sf.saxon.trans.Mode getCode()
		{
			throw new net.sf.saxon.trans.XPathException("Mode.getCode is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.rules.Rule getNextMatchRule(object pullEvent0, object arg1, object context2)
		{
			throw new net.sf.saxon.trans.XPathException("Mode.getNextMatchRule is not available in the engine stand-in");
		}

		public virtual object getStructuredQName()
		{
			throw new net.sf.saxon.trans.XPathException("Mode.getStructuredQName is not available in the engine stand-in");
		}
	}
}
