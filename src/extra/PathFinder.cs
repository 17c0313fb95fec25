/*
 * Runs a stored path expression with a document node as the context item and returns the nodes it
 * selects. The expression is fixed at construction, and toString shows the expression's own text.
 */
namespace com.weldelia.extra
{
	using Expression = net.sf.saxon.expr.Expression;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using AxisIterator = net.sf.saxon.om.AxisIterator;
	using DocumentInfo = net.sf.saxon.om.DocumentInfo;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using SingleNodeIterator = net.sf.saxon.om.SingleNodeIterator;
	using PatternFinder = net.sf.saxon.pattern.PatternFinder;
	using XPathException = net.sf.saxon.trans.XPathException;

	/// <summary>
	/// Select the nodes in a document by evaluating a path expression with the
	/// document node as the context item.
	/// </summary>

	[System.Serializable]
	public class PathFinder : PatternFinder
	{

		private Expression path;

		public PathFinder(Expression path)
		{
			this.path = path;
		}

		public virtual Expression getSelectionExpression()
		{
			return path;
		}

		public virtual SequenceIterator selectNodes(DocumentInfo doc, XPathContext context)
		{
			// A minor context is used so that the current iterator set below affects only this
			// evaluation, not the caller's context.
			XPathContext c2 = context.newMinorContext();
			AxisIterator si = SingleNodeIterator.makeIterator(doc);
			// A fresh iterator has no current item, so it is advanced once to make the document
			// node the context item before the path is evaluated.
			si.next();
			c2.setCurrentIterator(si);
			return path.iterate(c2);
		}

		public override string ToString()
		{
			return path.ToString();
		}
	}

}
