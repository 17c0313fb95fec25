using IKVM.Attributes;
using ikvm.runtime;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.sxpath;
using net.sf.saxon.trans;
using java.lang;
using java.util;

namespace com.weldelia.ee.optim
{
	/// <summary>A RewriteContext is a StaticContext that can be used when rewriting an expression; it is created
	/// on the basis of an existing real static context, plus information about any variables that are already in scope.
	/// It is also notable for having its own methods for binding variables, independent of any XPathContext, which is
	/// important in this case because the variables are not known until after the expression has been analyzed.</summary>

	public class RewriteContext:IndependentContext
	{
        /// <summary>
        /// Slot maps that mirror those kept by CombinedChoice.
        /// </summary>
        internal HashMap bindings;
        internal HashMap global_slots;
		internal HashMap local_slots;
		public Expression[] slots;

		public RewriteContext()
		{
		}
		
		/// <summary>Create the RewriteContext</summary>
		public RewriteContext(Configuration config):base(config)
		{
			// Sets the XPath language level to 3.1 so that rewritten expressions can use 3.1
			// syntax.
			setXPathLanguageLevel(31);
        }
		
		/// <summary>Copy constructor, for use by XPath parser</summary>
		public RewriteContext(RewriteContext rc):base(rc)
		{
		}
		
		/// <summary>
		/// The copy shares its variables map with this context instead of copying it, so a later
		/// declaration in either context is seen by both. The slots array, however, is sized only
		/// for the variables present at the time of copying.
		/// </summary>
		public virtual RewriteContext copy()
		{
			RewriteContext ic2 = new RewriteContext(this);
			ic2.variables = variables;
			ic2.allocateSlots();
			return ic2;
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public override Expression bindVariable(StructuredQName qName)
		{
			// Declares the variable first so that binding it succeeds even when it was not known
			// beforehand.
			declareVariable(qName);
			return base.bindVariable(qName);
		}
		
		public virtual void  allocateSlots()
		{
			slots = new Expression[variables.size()];
		}
	}
}
