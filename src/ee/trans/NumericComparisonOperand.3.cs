/*
 * Wraps an expression whose single value is read as a number. Equality and hashing depend only on
 * the expression.
 */
using System;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;
namespace com.weldelia.ee.trans
{
	public class NumericComparisonOperand : Characteristic
	{
		public NumericComparisonOperand(Expression exp)
		{
			this.exp = exp;
		}

		public virtual NumericValue evaluate(XPathContext context)
		{
			// If evaluateItem returns null for an empty value, the cast passes that null through.
			return (NumericValue)this.exp.evaluateItem(context);
		}

		public override int hashCode()
		{
			return this.exp.GetHashCode();
		}

		public override bool equals(object obj)
		{
			return obj is NumericComparisonOperand && this.exp.Equals(((NumericComparisonOperand)obj).exp);
		}

		public override string toString()
		{
			return this.exp.toString();
		}

		public virtual object EvaluateObject(XPathContext xpc)
		{
			return this.evaluate(xpc);
		}
	}
}
