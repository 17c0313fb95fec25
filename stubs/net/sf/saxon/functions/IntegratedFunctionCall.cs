// Stand-in for the base engine's IntegratedFunctionCall: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class IntegratedFunctionCall : net.sf.saxon.expr.Expression
	{
		private net.sf.saxon.lib.ExtensionFunctionCall function;

		public IntegratedFunctionCall()
		{
		}

		public IntegratedFunctionCall(net.sf.saxon.lib.ExtensionFunctionCall dynamicFunctionCall0)
		{
			this.function = dynamicFunctionCall0;
		}

		public virtual net.sf.saxon.expr.Expression getArg(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("IntegratedFunctionCall.getArg is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.lib.ExtensionFunctionCall getFunction()
		{
			return function;
		}

		private net.sf.saxon.expr.Expression[] arguments;

		public virtual void setArguments(net.sf.saxon.expr.Expression[] expressions0)
		{
			this.arguments = expressions0;
		}

		private net.sf.saxon.om.StructuredQName functionName;

		public virtual void setFunctionName(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			this.functionName = structuredQName0;
		}

		public class ConfigurationCheckingFunction : java.lang.Object, net.sf.saxon.expr.ItemMappingFunction
		{
			public ConfigurationCheckingFunction()
			{
			}

			public ConfigurationCheckingFunction(net.sf.saxon.Configuration configuration0)
			{
			}

			/// <summary>
			/// Returns every item unchanged and never looks at the configuration, where Saxon
			/// rejects nodes that belong to an incompatible configuration.
			/// </summary>
			public virtual net.sf.saxon.om.Item mapItem(net.sf.saxon.om.Item item)
			{
				return item;
			}
		}

		public virtual net.sf.saxon.expr.Expression[] getArguments()
		{
			return arguments;
		}

		public virtual string getFunctionName()
		{
			throw new net.sf.saxon.trans.XPathException("IntegratedFunctionCall.getFunctionName is not available in the engine stand-in");
		}
	}
}
