// Stand-in for the base engine's Template, the older name of its TemplateRule: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class Template : net.sf.saxon.expr.instruct.TemplateRule, javax.xml.transform.SourceLocator
	{
		/// <summary>
		/// Does nothing in this stub. Saxon evaluates the template body in the given context.
		/// </summary>
		public override void apply(net.sf.saxon.expr.XPathContextMajor xPathContextMajor0)
		{
		}

		public override net.sf.saxon.expr.Expression getBody()
		{
			return base.getBody();
		}

		public virtual net.sf.saxon.expr.instruct.Executable getExecutable()
		{
			throw new net.sf.saxon.trans.XPathException("Template.getExecutable is not available in the engine stand-in");
		}

		public override net.sf.saxon.expr.instruct.SlotManager getStackFrameMap()
		{
			throw new net.sf.saxon.trans.XPathException("Template.getStackFrameMap is not available in the engine stand-in");
		}

		public virtual string getPublicId()
		{
			return null;
		}

		public virtual int getColumnNumber()
		{
			return -1;
		}

		public virtual bool isActuallyStreamable(bool arg0, global::java.util.List list1)
		{
			throw new net.sf.saxon.trans.XPathException("Template.isActuallyStreamable is not available in the engine stand-in");
		}

		public override bool isDeclaredStreamable()
		{
			return base.isDeclaredStreamable();
		}
	}
}
