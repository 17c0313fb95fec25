// Stand-in for the base engine's DocumentInstr: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class DocumentInstr : ParentNodeConstructor
	{
		public virtual global::java.lang.CharSequence getConstantText()
		{
			throw new net.sf.saxon.trans.XPathException("DocumentInstr.getConstantText is not available in the engine stand-in");
		}

		public override net.sf.saxon.expr.Expression getContentExpression()
		{
			throw new net.sf.saxon.trans.XPathException("DocumentInstr.getContentExpression is not available in the engine stand-in");
		}

		public override int getImplementationMethod()
		{
			throw new net.sf.saxon.trans.XPathException("DocumentInstr.getImplementationMethod is not available in the engine stand-in");
		}

		public override net.sf.saxon.expr.parser.Location getLocation()
		{
			return base.getLocation();
		}

		public override net.sf.saxon.expr.PackageData getPackageData()
		{
			throw new net.sf.saxon.trans.XPathException("DocumentInstr.getPackageData is not available in the engine stand-in");
		}

		public override string getStaticBaseURIString()
		{
			throw new net.sf.saxon.trans.XPathException("DocumentInstr.getStaticBaseURIString is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.lib.ParseOptions getValidationOptions()
		{
			throw new net.sf.saxon.trans.XPathException("DocumentInstr.getValidationOptions is not available in the engine stand-in");
		}

		public virtual bool isPreservingTypes()
		{
			throw new net.sf.saxon.trans.XPathException("DocumentInstr.isPreservingTypes is not available in the engine stand-in");
		}

		public virtual bool isTextOnly()
		{
			throw new net.sf.saxon.trans.XPathException("DocumentInstr.isTextOnly is not available in the engine stand-in");
		}
	}
}
