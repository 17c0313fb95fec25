// Stand-in for the base engine's StandardErrorListener: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class StandardErrorListener : java.lang.Object, net.sf.saxon.lib.UnfailingErrorListener
	{
		public virtual int getRecoveryPolicy()
		{
			return recoveryPolicy;
		}

		public static void printStackTrace(net.sf.saxon.expr.XPathContext xPathContext0, net.sf.saxon.lib.Logger standardLogger1, int arg2)
		{
		}

		private global::java.io.PrintStream errorOutput;

		public virtual void setErrorOutput(global::java.io.PrintStream printStream0)
		{
			this.errorOutput = printStream0;
		}

		private object logger;

		public virtual void setLogger(object arg0)
		{
			this.logger = arg0;
		}

		private int recoveryPolicy;

		public virtual void setRecoveryPolicy(int arg0)
		{
			this.recoveryPolicy = arg0;
		}

		public virtual void error(global::javax.xml.transform.TransformerException xPathException0)
		{
		}

		public virtual void fatalError(global::javax.xml.transform.TransformerException xPathException0)
		{
		}

		public virtual void warning(global::javax.xml.transform.TransformerException schemaException0)
		{
		}
	}
}
