// Stand-in for the base engine's ParentNodeConstructor: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class ParentNodeConstructor : Instruction
	{
		public virtual net.sf.saxon.expr.Expression getContentExpression()
		{
			throw new net.sf.saxon.trans.XPathException("ParentNodeConstructor.getContentExpression is not available in the engine stand-in");
		}

		public override int getDependencies()
		{
			throw new net.sf.saxon.trans.XPathException("ParentNodeConstructor.getDependencies is not available in the engine stand-in");
		}

		public override net.sf.saxon.expr.parser.Location getLocation()
		{
			return base.getLocation();
		}

		public virtual string getStaticBaseURIString()
		{
			throw new net.sf.saxon.trans.XPathException("ParentNodeConstructor.getStaticBaseURIString is not available in the engine stand-in");
		}

		public override string getSystemId()
		{
			throw new net.sf.saxon.trans.XPathException("ParentNodeConstructor.getSystemId is not available in the engine stand-in");
		}

		public virtual int getValidationAction()
		{
			throw new net.sf.saxon.trans.XPathException("ParentNodeConstructor.getValidationAction is not available in the engine stand-in");
		}
	}
}
