// Stand-in for the base engine's DeepEqual: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class DeepEqual : net.sf.saxon.functions.SystemFunction
	{
		/// <summary>
		/// Always throws in this stub, where Saxon's static method compares two sequences for deep
		/// equality.
		/// </summary>
		public static bool deepEqual(object arg0, object arg1, object arg2, net.sf.saxon.expr.XPathContext xPathContext3, int arg4)
		{
			throw new net.sf.saxon.trans.XPathException("DeepEqual.deepEqual is not available in the engine stand-in");
		}

		public static bool deepEquals(object arg0, object arg1, object arg2, net.sf.saxon.expr.XPathContext xPathContext3, int arg4)
		{
			throw new net.sf.saxon.trans.XPathException("DeepEqual.deepEquals is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression[] getArguments()
		{
			throw new net.sf.saxon.trans.XPathException("DeepEqual.getArguments is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.sort.AtomicComparer getAtomicComparer(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			throw new net.sf.saxon.trans.XPathException("DeepEqual.getAtomicComparer is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.sort.AtomicComparer getAtomicComparer(object arg0, net.sf.saxon.expr.XPathContext xPathContext1)
		{
			throw new net.sf.saxon.trans.XPathException("DeepEqual.getAtomicComparer is not available in the engine stand-in");
		}

		public virtual object getCollator(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			throw new net.sf.saxon.trans.XPathException("DeepEqual.getCollator is not available in the engine stand-in");
		}
	}
}
