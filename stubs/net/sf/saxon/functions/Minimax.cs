// Stand-in for the base engine's Minimax: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class Minimax : net.sf.saxon.functions.SystemFunction
	{
		public override string getCompilerName()
		{
			return "MinimaxCompiler";
		}

		public virtual net.sf.saxon.type.ItemType getArgumentType()
		{
			throw new net.sf.saxon.trans.XPathException("Minimax.getArgumentType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.sort.AtomicComparer getAtomicComparer(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			throw new net.sf.saxon.trans.XPathException("Minimax.getAtomicComparer is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.sort.AtomicComparer getComparer()
		{
			throw new net.sf.saxon.trans.XPathException("Minimax.getComparer is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.lib.StringCollator getStringCollator()
		{
			throw new net.sf.saxon.trans.XPathException("Minimax.getStringCollator is not available in the engine stand-in");
		}

		public virtual bool isIgnoreNaN()
		{
			throw new net.sf.saxon.trans.XPathException("Minimax.isIgnoreNaN is not available in the engine stand-in");
		}

		public virtual bool isMaxFunction()
		{
			throw new net.sf.saxon.trans.XPathException("Minimax.isMaxFunction is not available in the engine stand-in");
		}

		public class Max : net.sf.saxon.functions.Minimax
		{
		}
	}
}
