// Stand-in for the base engine's ErrorExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class ErrorExpression : net.sf.saxon.expr.Expression
	{
		public ErrorExpression()
		{
		}

		public ErrorExpression(net.sf.saxon.trans.XPathException xPathException0)
		{
			exception = xPathException0;
		}

		private net.sf.saxon.trans.XPathException exception;

		public virtual net.sf.saxon.trans.XPathException getException()
		{
			return exception;
		}

		public virtual string getMessage()
		{
			return exception.getMessage();
		}

		public virtual string getErrorCodeLocalPart()
		{
			return exception.getErrorCodeLocalPart();
		}

		public virtual bool isTypeError()
		{
			return exception.isTypeError();
		}

		public string ErrorCodeLocalPart;

		public string Message;

		public object TypeError;
	}
}
