// Stand-in for the base engine's SimpleMode: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class SimpleMode : net.sf.saxon.trans.Mode
	{
		protected internal virtual void exportUseAccumulators(global::net.sf.saxon.trace.ExpressionPresenter presenter)
		{
		}

		/// <summary>
		/// Saxon tests the rule's pattern against the item; this stub always throws.
		/// </summary>
		protected internal virtual bool ruleMatches(global::net.sf.saxon.trans.rules.Rule r, global::net.sf.saxon.om.Item item, global::net.sf.saxon.expr.XPathContextMajor context, global::net.sf.saxon.trans.rules.RuleSearchState ruleSearchState)
		{
			throw new net.sf.saxon.trans.XPathException("SimpleMode.ruleMatches is not available in the engine stand-in");
		}

		public virtual void computeStreamability()
		{
		}

		public virtual void invertStreamableTemplates()
		{
		}

		public virtual void optimizeRules()
		{
		}

		public virtual void explainTemplateRules(global::net.sf.saxon.trace.ExpressionPresenter @out)
		{
		}

		protected internal virtual void reportAmbiguity(global::net.sf.saxon.om.Item item, global::net.sf.saxon.trans.rules.Rule r1, global::net.sf.saxon.trans.rules.Rule r2, global::net.sf.saxon.expr.XPathContext c)
		{
		}

		public SimpleMode()
		{
		}

		private net.sf.saxon.om.StructuredQName modeQName;

		public SimpleMode(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			this.modeQName = structuredQName0;
		}

		public net.sf.saxon.trans.rules.RuleChain atomicValueRuleChain;

		public net.sf.saxon.trans.rules.RuleChain commentRuleChain;

		public net.sf.saxon.trans.rules.RuleChain documentRuleChain;

		public net.sf.saxon.trans.rules.RuleChain functionItemRuleChain;

		public net.sf.saxon.trans.rules.RuleChain genericRuleChain;

		public string modeName;

		public net.sf.saxon.z.IntHashMap namedAttributeRuleChains;

		public net.sf.saxon.z.IntHashMap namedElementRuleChains;

		public net.sf.saxon.trans.rules.RuleChain namespaceRuleChain;

		public net.sf.saxon.pattern.PatternOptimization patternOptimization;

		public net.sf.saxon.trans.rules.RuleChain processingInstructionRuleChain;

		public net.sf.saxon.trans.rules.RuleChain textRuleChain;

		public net.sf.saxon.trans.rules.RuleChain unnamedAttributeRuleChain;

		public net.sf.saxon.trans.rules.RuleChain unnamedElementRuleChain;

		public virtual void computePreconditions()
		{
		}

		public virtual object deduplicateRules(global::java.util.List list0)
		{
			throw new net.sf.saxon.trans.XPathException("SimpleMode.deduplicateRules is not available in the engine stand-in");
		}

		public virtual void explain(net.sf.saxon.trace.ExpressionPresenter @out)
		{
		}

		public virtual global::java.util.Set getAccumulators()
		{
			throw new net.sf.saxon.trans.XPathException("SimpleMode.getAccumulators is not available in the engine stand-in");
		}

		public override net.sf.saxon.om.StructuredQName getModeName()
		{
			return modeQName;
		}

		public virtual net.sf.saxon.trans.rules.RuleChain getNamedRuleChain(net.sf.saxon.expr.XPathContext xPathContext0, object arg1, object arg2, object arg3)
		{
			throw new net.sf.saxon.trans.XPathException("SimpleMode.getNamedRuleChain is not available in the engine stand-in");
		}

		/// <summary>
		/// Saxon returns the best matching rule, or null if none matches; every getRule here
		/// throws.
		/// </summary>
		public virtual net.sf.saxon.trans.rules.Rule getRule(net.sf.saxon.om.Item item0, net.sf.saxon.expr.XPathContext xPathContext1, object arg2)
		{
			throw new net.sf.saxon.trans.XPathException("SimpleMode.getRule is not available in the engine stand-in");
		}

		public static void __clinit()
		{
		}

		public virtual net.sf.saxon.expr.XPathContext makeNewContextIfNeeded(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			throw new net.sf.saxon.trans.XPathException("SimpleMode.makeNewContextIfNeeded is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.rules.Rule makeRule(net.sf.saxon.pattern.Pattern pattern, net.sf.saxon.trans.rules.RuleTarget action, int precedence, int minImportPrecedence, double priority, int sequence, int part)
		{
			throw new net.sf.saxon.trans.XPathException("SimpleMode.makeRule is not available in the engine stand-in");
		}

		public virtual void prepareStreamability()
		{
		}

		/// <summary>
		/// Saxon applies the action to every rule of the mode; this empty body visits none.
		/// </summary>
		public virtual void processRules(net.sf.saxon.trans.Mode.RuleAction action0)
		{
		}

		public virtual object searchRuleChain(net.sf.saxon.om.NodeInfo nodeInfo0, net.sf.saxon.expr.XPathContext xPathContext1, object arg2, object arg3, object arg4, object arg5)
		{
			throw new net.sf.saxon.trans.XPathException("SimpleMode.searchRuleChain is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.SimpleMode.RuleGroupAction setGroup(object arg0, string arg1)
		{
			throw new net.sf.saxon.trans.XPathException("SimpleMode.setGroup is not available in the engine stand-in");
		}

		public class RuleGroupAction : java.lang.Object
		{
			public virtual void end()
			{
			}

			public virtual void start()
			{
			}

			public virtual void start(int arg0)
			{
			}
		}

		public virtual global::net.sf.saxon.trans.rules.Rule getRule(global::net.sf.saxon.om.Item item, global::net.sf.saxon.expr.XPathContext context, global::net.sf.saxon.trans.Mode.RuleFilter filter)
		{
			throw new net.sf.saxon.trans.XPathException("SimpleMode.getRule is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.trans.rules.Rule getRule(global::net.sf.saxon.om.Item item, global::net.sf.saxon.expr.XPathContext context)
		{
			throw new net.sf.saxon.trans.XPathException("SimpleMode.getRule is not available in the engine stand-in");
		}

		protected internal virtual global::net.sf.saxon.trans.rules.RuleSearchState makeRuleSearchState(global::net.sf.saxon.trans.rules.RuleChain chain, global::net.sf.saxon.expr.XPathContext context)
		{
			throw new net.sf.saxon.trans.XPathException("SimpleMode.makeRuleSearchState is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.trans.rules.Rule getRule(global::net.sf.saxon.om.Item item, int min, int max, global::net.sf.saxon.expr.XPathContext context)
		{
			throw new net.sf.saxon.trans.XPathException("SimpleMode.getRule is not available in the engine stand-in");
		}

		public virtual void optimizeRules(net.sf.saxon.trans.rules.RuleChain ruleChain0, int arg1)
		{
		}

		public virtual void optimizeRules(net.sf.saxon.z.IntHashMap intHashMap0)
		{
		}
	}
}
