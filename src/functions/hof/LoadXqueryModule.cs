using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.query;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.functions.hof
{
	/// <summary>
	/// fn:load-xquery-module: compiles the library module with the given namespace and returns a
	/// map of its public functions (by name, then arity) and variables (by name).
	/// </summary>
	public class LoadXqueryModule : SystemFunction
	{
		public static OptionsParameter makeOptionsParameter()
		{
			OptionsParameter op = new OptionsParameter();
			op.addAllowedOption("xquery-version", SequenceType.makeSequenceType(BuiltInAtomicType.DECIMAL, StaticProperty.EXACTLY_ONE));
			op.addAllowedOption("location-hints", SequenceType.STRING_SEQUENCE);
			op.addAllowedOption("context-item", SequenceType.OPTIONAL_ITEM);
			op.addAllowedOption("variables", SequenceType.makeSequenceType(MapType.ANY_MAP_TYPE, StaticProperty.EXACTLY_ONE));
			op.addAllowedOption("vendor-options", SequenceType.makeSequenceType(MapType.ANY_MAP_TYPE, StaticProperty.EXACTLY_ONE));
			return op;
		}

		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			string moduleUri = arguments[0].head().getStringValue();
			// An empty namespace is rejected with FOQM0001 before any option or compilation work.
			if (moduleUri.Length == 0)
			{
				throw new XPathException("The target namespace of the module must not be empty", "FOQM0001");
			}
			// Options are checked against makeOptionsParameter only when a second argument is
			// present. Otherwise an empty map is used.
			java.util.Map options = arguments.Length > 1
				? makeOptionsParameter().processSuppliedOptions((MapItem)arguments[1].head(), context)
				: new java.util.HashMap();
			Configuration config = context.getConfiguration();
			StaticQueryContext sqc = config.newStaticQueryContext();
			// The query is an import followed by an empty body. For example: import module
			// namespace m='u' at 'a.xq', 'b.xq'; ().
			java.lang.StringBuilder query = new java.lang.StringBuilder("import module namespace m='" + moduleUri + "'");
			Sequence hints = (Sequence)options.get("location-hints");
			if (hints != null)
			{
				SequenceIterator iter = hints.iterate();
				Item hint;
				// The first hint follows " at " and the later ones follow ", ".
				string sep = " at ";
				while ((hint = iter.next()) != null)
				{
					query.append(sep).append("'" + hint.getStringValue() + "'");
					sep = ", ";
				}
			}
			query.append("; ()");
			XQueryExpression exp;
			try
			{
				exp = sqc.compileQuery(query.toString());
			}
			catch (XPathException e)
			{
				// Any compile failure becomes FOQM0002. Only the message of the original error is
				// kept.
				throw new XPathException("Cannot load module " + moduleUri + ": " + e.getMessage(), "FOQM0002");
			}
			MapItem functions = new HashTrieMap();
			java.util.Iterator fi = exp.getMainModule().getGlobalFunctionLibrary().getFunctionDefinitions();
			while (fi.hasNext())
			{
				XQueryFunction f = (XQueryFunction)fi.next();
				// Functions in other namespaces, including those from modules the target imports,
				// are skipped.
				if (!f.getFunctionName().hasURI(moduleUri))
				{
					continue;
				}
				QNameValue name = new QNameValue(f.getFunctionName(), BuiltInAtomicType.QNAME);
				// The map goes from name to arity to function, so same-named functions of
				// different arities share one entry. Map updates return new maps, so results are
				// reassigned.
				GroundedValue byArity = functions.get(name);
				MapItem arities = byArity == null ? new HashTrieMap() : (MapItem)byArity;
				arities = arities.addEntry(new Int64Value(f.getNumberOfArguments()), f.getUserFunction());
				functions = functions.addEntry(name, arities);
			}
			MapItem variables = new HashTrieMap();
			java.util.Iterator vi = exp.getMainModule().getModuleVariables();
			while (vi.hasNext())
			{
				GlobalVariable v = (GlobalVariable)vi.next();
				if (v.getVariableQName().hasURI(moduleUri))
				{
					// Each variable is evaluated now, in the caller's context, and fully
					// materialized.
					variables = variables.addEntry(new QNameValue(v.getVariableQName(), BuiltInAtomicType.QNAME), v.evaluateVariable(context).materialize());
				}
			}
			MapItem result = new HashTrieMap();
			result = result.addEntry(new StringValue("functions"), functions);
			result = result.addEntry(new StringValue("variables"), variables);
			return result;
		}
	}
}
