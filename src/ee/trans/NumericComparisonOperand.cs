/*
 * Wraps an expression whose single result is read as a numeric value. Two operands are equal
 * exactly when their expressions are equal, and the hash code comes from the expression as well.
 */
using IKVM.Attributes;
using net.sf.saxon.expr;
using net.sf.saxon.trans;
using net.sf.saxon.value;
using NumericValue = net.sf.saxon.value.NumericValue;

namespace com.weldelia.ee.trans
{
	[Signature("Lcom/weldelia/ee/trans/Characteristic<Lnet/sf/saxon/value/NumericValue;>;")]
	public class NumericComparisonOperand : Characteristic
	{
		public NumericComparisonOperand(Expression exp)
		{
			this.exp = exp;
		}

		/// <exception cref="XPathException"/>
		public override net.sf.saxon.value.NumericValue evaluate(XPathContext context)
		{
			// The cast throws if the item is not a NumericValue, while a null item from an empty
			// result passes through as null.
			return (net.sf.saxon.value.NumericValue)exp.evaluateItem(context);
		}

		public override int hashCode()
		{
			return exp.hashCode();
		}

		public override bool equals(object obj)
		{
			return obj is NumericComparisonOperand && exp.isEqual(((NumericComparisonOperand
				) obj).exp);
		}

		public override string toString()
		{
			return exp.toString();
		}

		/// <exception cref="XPathException"/>
		/// <internal>For internal use only</internal>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public virtual object evaluateBridge(XPathContext xpc)
		{
			return evaluate(xpc);
		}
	}
}
