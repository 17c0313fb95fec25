// Stand-in for the base engine's FunctionLibraryList: function libraries searched in order, the
// first that knows a function winning.
namespace net.sf.saxon.functions
{
	public class FunctionLibraryList : java.lang.Object, net.sf.saxon.functions.FunctionLibrary
	{
		private readonly global::java.util.List libraryList = new global::java.util.ArrayList();

		public virtual void addFunctionLibrary(object library)
		{
			libraryList.add(library);
		}

		public virtual global::java.lang.Iterable getLibraryList()
		{
			return libraryList;
		}

		public virtual bool isAvailable(net.sf.saxon.trans.SymbolicName.F functionName)
		{
			global::java.util.Iterator iter = libraryList.iterator();
			while (iter.hasNext())
			{
				if (((net.sf.saxon.functions.FunctionLibrary)iter.next()).isAvailable(functionName))
				{
					return true;
				}
			}
			return false;
		}

		public virtual net.sf.saxon.expr.Expression bind(net.sf.saxon.trans.SymbolicName.F functionName, net.sf.saxon.expr.Expression[] staticArgs, net.sf.saxon.expr.StaticContext env, global::java.util.List reasons)
		{
			global::java.util.Iterator iter = libraryList.iterator();
			while (iter.hasNext())
			{
				net.sf.saxon.expr.Expression call = ((net.sf.saxon.functions.FunctionLibrary)iter.next()).bind(functionName, staticArgs, env, reasons);
				if (call != null)
				{
					return call;
				}
			}
			return null;
		}

		public virtual net.sf.saxon.functions.FunctionLibrary copy()
		{
			FunctionLibraryList list = new FunctionLibraryList();
			global::java.util.Iterator iter = libraryList.iterator();
			while (iter.hasNext())
			{
				list.addFunctionLibrary(((net.sf.saxon.functions.FunctionLibrary)iter.next()).copy());
			}
			return list;
		}

		public virtual net.sf.saxon.om.Function getFunctionItem(net.sf.saxon.trans.SymbolicName.F functionName, net.sf.saxon.expr.StaticContext staticContext)
		{
			global::java.util.Iterator iter = libraryList.iterator();
			while (iter.hasNext())
			{
				net.sf.saxon.om.Function f = ((net.sf.saxon.functions.FunctionLibrary)iter.next()).getFunctionItem(functionName, staticContext);
				if (f != null)
				{
					return f;
				}
			}
			return null;
		}

		public virtual net.sf.saxon.om.Function getFunctionItem(net.sf.saxon.trans.SymbolicName.F functionName, net.sf.saxon.sxpath.IndependentContext staticContext)
		{
			return getFunctionItem(functionName, (net.sf.saxon.expr.StaticContext)staticContext);
		}
	}
}
