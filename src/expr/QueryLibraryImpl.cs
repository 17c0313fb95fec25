/*
 * Copies a library module's contents into the module that imports it. Each function definition is
 * declared in the importer's top-level function library. Each global variable or parameter is
 * rebuilt under the importer's package data with the same name, type, select expression and
 * location, and is linked back to the variable it came from.
 */
using net.sf.saxon.expr;
using net.sf.saxon.expr.sort;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.query;
namespace com.weldelia.expr
{
	public class QueryLibraryImpl:QueryLibrary
	{
		public QueryLibraryImpl(StaticQueryContext sqc):base(sqc)
		{
		}
		
		/// <summary>
		/// Load a library module
		/// </summary>
		public override void  link(QueryModule importer)
		{
			java.util.Iterator functions = getGlobalFunctionLibrary().getFunctionDefinitions();
			while (functions.hasNext())
			{
				XQueryFunction function = (XQueryFunction) functions.next();
				importer.getTopLevelModule().getGlobalFunctionLibrary().declareFunction(function);
			}
			java.util.Iterator variables = getGlobalVariables().iterator();
			while (variables.hasNext())
			{
				GlobalVariable gv = (GlobalVariable) variables.next();
				// The copy is a GlobalParam exactly when the source is one, so parameters stay
				// parameters in the importing module.
				GlobalVariable gv2 = (!(gv is GlobalParam)? new GlobalVariable(): new GlobalParam());
				gv2.setPackageData(importer.getPackageData());
				gv2.setVariableQName(gv.getVariableQName());
				gv2.setRequiredType(gv.getRequiredType());
				gv2.setSelectExpression(gv.getSelectExpression());
				gv2.setLineNumber(gv.getLineNumber());
				gv2.setSystemId(gv.getSystemId());
				gv2.setOriginalVariable(gv);
				importer.declareVariable(gv2);
			}
		}
	}
}
