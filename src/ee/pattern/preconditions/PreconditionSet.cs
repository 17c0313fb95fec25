using IKVM.Attributes;

namespace com.weldelia.ee.pattern.preconditions
{
	/// <summary>
	/// A set of condition expressions. getSortedConditions returns them as a List, and getIndexes
	/// maps each Expression to an Integer.
	/// </summary>
	public interface PreconditionSet
	{
		void addAll(java.util.Collection expressions);

		[Signature("()Ljava/util/List<Lnet/sf/saxon/expr/Expression;>;")]
		java.util.List getSortedConditions();

		[Signature("()Ljava/util/Map<Lnet/sf/saxon/expr/Expression;Ljava/lang/Integer;>;")]
		java.util.Map getIndexes();

		Matcher makeRuleSearchState(net.sf.saxon.trans.SimpleMode mode);

		void process();

		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		void export(net.sf.saxon.trace.ExpressionPresenter @out);
	}
}
