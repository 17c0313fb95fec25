using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.trans;

namespace com.weldelia.ee.stream.adjunct
{
	using ForEachGroup = net.sf.saxon.expr.instruct.ForEachGroup;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using XPathException = net.sf.saxon.trans.XPathException;
	/// <summary>
	/// Abstract superclass for group-by, group-adjacent, etc.
	/// </summary>
	public abstract class GroupBoundaryTester
	{
		private XPathContext localContext;
		private ForEachGroup controllingExpression;
 
		public GroupBoundaryTester(ForEachGroup expression, XPathContext context)
		{
			this.controllingExpression = expression;
			this.localContext = context;
		}
 
		/// <summary>
		/// The context's current item is the item being tested when notifyItem is called.
		/// </summary>
		protected internal virtual XPathContext LocalContext => this.localContext;
 
		public virtual ForEachGroup ControllingExpression
		{
			set => this.controllingExpression = value;
			get => controllingExpression;
		}
 
		/// <summary>
		/// Test whether there is a group boundary according to the particular rules
		/// of this grouping strategy. This function must only be called once per item
		/// encountered.
		/// </summary> 
		/// <returns>true if a break has been found </returns>
		/// <exception cref="XPathException"> </exception>      
		public abstract bool notifyItem();
	}
}
