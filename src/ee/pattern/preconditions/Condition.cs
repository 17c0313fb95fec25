using IKVM.Attributes;

namespace com.weldelia.ee.pattern.preconditions
{
	/// <summary>
	/// Collects expressions. getIndexes maps each Expression to an Integer, and setIndex is given
	/// the next index as an int.
	/// </summary>
	public interface Condition
	{
		void add(net.sf.saxon.expr.Expression e);

		int setIndex(int nextIndex);

		[Signature("()Ljava/util/Map<Lnet/sf/saxon/expr/Expression;Ljava/lang/Integer;>;")]
		java.util.Map getIndexes();

		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		void export(net.sf.saxon.trace.ExpressionPresenter @out);
	}
}
