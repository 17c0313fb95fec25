// Stand-in for the base engine's ResultDocument: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class ResultDocument : net.sf.saxon.expr.Expression
	{
		private net.sf.saxon.expr.Expression hrefExpression;

		public ResultDocument()
		{
		}

		/// <summary>
		/// Only the href expression is kept. In Saxon the constructor also stores the output
		/// properties and the other arguments.
		/// </summary>
		public ResultDocument(global::java.util.Properties properties0, global::java.util.Properties properties1, net.sf.saxon.expr.Expression expression2, object arg3, object arg4, object arg5, object arg6, net.sf.saxon.z.IntHashMap intHashMap7, object arg8)
		{
			this.hrefExpression = expression2;
		}

		public virtual global::java.util.Properties gatherOutputProperties(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			throw new net.sf.saxon.trans.XPathException("ResultDocument.gatherOutputProperties is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getContentExpression()
		{
			return contentExpression;
		}

		public virtual net.sf.saxon.expr.Expression getHrefExpression()
		{
			return hrefExpression;
		}

		public static global::javax.xml.transform.Result getResult(net.sf.saxon.expr.Expression expression0, object arg1, net.sf.saxon.expr.XPathContext xPathContext2, object arg3, object arg4)
		{
			throw new net.sf.saxon.trans.XPathException("ResultDocument.getResult is not available in the engine stand-in");
		}

		public virtual string getStaticBaseURI()
		{
			throw new net.sf.saxon.trans.XPathException("ResultDocument.getStaticBaseURI is not available in the engine stand-in");
		}

		public virtual object getValidationOptions()
		{
			throw new net.sf.saxon.trans.XPathException("ResultDocument.getValidationOptions is not available in the engine stand-in");
		}

		public virtual bool isResolveAgainstStaticBase()
		{
			throw new net.sf.saxon.trans.XPathException("ResultDocument.isResolveAgainstStaticBase is not available in the engine stand-in");
		}

		/// <summary>
		/// Empty in this stub. Saxon evaluates the href, opens the result destination and writes
		/// the content to it.
		/// </summary>
		public virtual void processInstruction(net.sf.saxon.expr.Expression expression0, net.sf.saxon.expr.XPathContextMajor xPathContextMajor1)
		{
		}

		public virtual net.sf.saxon.@event.Receiver processLeft(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			throw new net.sf.saxon.trans.XPathException("ResultDocument.processLeft is not available in the engine stand-in");
		}

		public static void processXslOutputElement(net.sf.saxon.om.NodeInfo nodeInfo0, global::java.util.Properties properties1, net.sf.saxon.expr.XPathContext xPathContext2)
		{
		}

		private bool asynchronous;

		public virtual void setAsynchronous(bool arg0)
		{
			this.asynchronous = arg0;
		}

		private net.sf.saxon.expr.Expression contentExpression;

		public virtual void setContentExpression(net.sf.saxon.expr.Expression expression0)
		{
			this.contentExpression = expression0;
		}

		private net.sf.saxon.expr.Expression dynamicOutputElement;

		public virtual void setDynamicOutputElement(net.sf.saxon.expr.Expression expression0)
		{
			this.dynamicOutputElement = expression0;
		}

		/// <summary>
		/// Empty here. Saxon checks the value and sets the property, raising an error for an
		/// invalid value.
		/// </summary>
		public static void setSerializationProperty(global::java.util.Properties properties0, string arg1, string arg2, string arg3, object arg4, bool arg5, object arg6)
		{
		}
	}
}
