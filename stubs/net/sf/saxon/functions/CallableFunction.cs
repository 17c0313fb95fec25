// Stand-in for the base engine's CallableFunction: a function item made from a callable, with its
// arity (or its name and arity) and its type.
namespace net.sf.saxon.functions
{
	public class CallableFunction : AbstractFunction
	{
		private int arity;

		private net.sf.saxon.om.StructuredQName name;

		private net.sf.saxon.expr.Callable callable;

		private net.sf.saxon.type.FunctionItemType type;

		public CallableFunction()
		{
		}

		public CallableFunction(object arg0, net.sf.saxon.expr.Callable callable1, object arg2)
		{
			if (arg0 is net.sf.saxon.trans.SymbolicName symbolicName)
			{
				this.name = symbolicName.getComponentName();
				this.arity = symbolicName.getArity();
			}
			else
			{
				this.arity = global::System.Convert.ToInt32(arg0);
			}
			this.callable = callable1;
			this.type = (net.sf.saxon.type.FunctionItemType)arg2;
		}

		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] args)
		{
			return callable.call(context, args);
		}

		public override int getArity()
		{
			return arity;
		}

		public override net.sf.saxon.type.FunctionItemType getFunctionItemType()
		{
			return type;
		}

		public override net.sf.saxon.om.StructuredQName getFunctionName()
		{
			return name;
		}

		public override string getDescription()
		{
			return name == null ? "anonymous function" : name.getDisplayName() + "#" + arity;
		}
	}
}
