// Stand-in for the base engine's ParameterSet: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	/// <summary>
	/// Nothing ever adds to names here, so getParameterNames always gives an empty array, unlike
	/// Saxon.
	/// </summary>
	public class ParameterSet : java.lang.Object
	{
		private readonly java.util.ArrayList names = new java.util.ArrayList();

		public ParameterSet()
		{
		}

		/// <summary>
		/// Copies nothing here. In Saxon this constructor copies the given set's parameters.
		/// </summary>
		public ParameterSet(net.sf.saxon.expr.instruct.ParameterSet parameterSet0, int arg1)
		{
		}

		public virtual net.sf.saxon.om.StructuredQName[] getParameterNames()
		{
			return (net.sf.saxon.om.StructuredQName[])names.toArray(new net.sf.saxon.om.StructuredQName[0]);
		}

		public virtual net.sf.saxon.value.Value getValue(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("ParameterSet.getValue is not available in the engine stand-in");
		}

		public virtual void materializeValues()
		{
		}

		public virtual int size()
		{
			throw new net.sf.saxon.trans.XPathException("ParameterSet.size is not available in the engine stand-in");
		}
	}
}
