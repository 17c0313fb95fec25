// Stand-in for the base engine's XQueryExpression: the members that the files call or override.
namespace net.sf.saxon.query
{
	public class XQueryExpression : java.lang.Object
	{
		public virtual bool isUpdateQuery()
		{
			throw new net.sf.saxon.trans.XPathException("XQueryExpression.isUpdateQuery is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.Controller newController(global::net.sf.saxon.query.DynamicQueryContext env)
		{
			throw new net.sf.saxon.trans.XPathException("XQueryExpression.newController is not available in the engine stand-in");
		}

		private bool allowDocumentProjection;

		public virtual void setAllowDocumentProjection(bool allowed)
		{
			this.allowDocumentProjection = allowed;
		}

		public virtual bool isDocumentProjectionAllowed()
		{
			return allowDocumentProjection;
		}

		public virtual global::java.util.Set runUpdate(global::net.sf.saxon.query.DynamicQueryContext dynamicEnv)
		{
			throw new net.sf.saxon.trans.XPathException("XQueryExpression.runUpdate is not available in the engine stand-in");
		}

		/// <summary>
		/// This runs nothing and writes nothing to the result, unlike Saxon, which evaluates the
		/// query and serializes its output.
		/// </summary>
		public virtual void runStreamed(global::net.sf.saxon.query.DynamicQueryContext dynamicEnv, global::javax.xml.transform.Source source, global::javax.xml.transform.Result result, global::java.util.Properties outputProperties)
		{
		}

		public virtual void explainPathMap()
		{
		}

		public net.sf.saxon.expr.instruct.Executable executable;

		public net.sf.saxon.expr.Expression expression;

		public net.sf.saxon.query.QueryModule mainModule;

		public object stackFrameMap;

		public virtual void closeStreamIfNecessary(object arg0, bool arg1)
		{
		}

		public virtual net.sf.saxon.expr.instruct.Executable getExecutable()
		{
			return executable;
		}

		public virtual net.sf.saxon.query.QueryModule getMainModule()
		{
			return mainModule;
		}

		public virtual net.sf.saxon.expr.XPathContextMajor initialContext(net.sf.saxon.query.DynamicQueryContext dynamicQueryContext0, net.sf.saxon.Controller controller1)
		{
			throw new net.sf.saxon.trans.XPathException("XQueryExpression.initialContext is not available in the engine stand-in");
		}

		public virtual object iterator(net.sf.saxon.query.DynamicQueryContext dynamicQueryContext0)
		{
			throw new net.sf.saxon.trans.XPathException("XQueryExpression.iterator is not available in the engine stand-in");
		}

		public virtual global::java.util.Properties validateOutputProperties(net.sf.saxon.Controller controller0, global::java.util.Properties properties1)
		{
			throw new net.sf.saxon.trans.XPathException("XQueryExpression.validateOutputProperties is not available in the engine stand-in");
		}

		public virtual void runUpdate(net.sf.saxon.query.DynamicQueryContext dynamicEnv, net.sf.saxon.query.UpdateAgent agent)
		{
		}

		/// <summary>
		/// The streaming flag is ignored and no executable is set here.
		/// </summary>
		public XQueryExpression(net.sf.saxon.expr.Expression exp, net.sf.saxon.query.QueryModule mainModule, bool streaming)
		{
			this.expression = exp;
			this.mainModule = mainModule;
		}

		public XQueryExpression()
		{
		}
	}
}
