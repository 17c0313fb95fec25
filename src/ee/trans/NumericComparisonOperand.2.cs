/*
 * Wraps an expression whose value is read as a single number and gives it value-based equality, so
 * operands built on equal expressions are equal and hash alike.
 */
using ikvm.@internal;
using IKVM.Attributes;
using java.io;
using java.lang;
using java.util;
using javax.xml.transform;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.value;
using net.sf.saxon.z;

namespace com.weldelia.ee.trans
{
	[Signature("Lcom/weldelia/ee/trans/Characteristic<Lnet/sf/saxon/value/NumericValue;>;")]
	public partial class NumericComparisonOperand : Characteristic
	{
		[LineNumberTable(new byte[]
		{
			159, 158, 104, 103
		})]
		public NumericComparisonOperand(Expression exp)
		{
			this.exp = exp;
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(21)]
		public virtual NumericValue evaluate(XPathContext context)
		{
			// An empty result gives null, and an item of any other type makes the cast throw.
			return (NumericValue)this.exp.evaluateItem(context);
		}

		[LineNumberTable(26)]
		public override int hashCode()
		{
			return this.exp.hashCode();
		}

		[LineNumberTable(new byte[]
		{
			159, 173, 121, 43
		})]
		public override bool equals(object obj)
		{
			// Only the expression is compared, which matches hashCode.
			return obj is NumericComparisonOperand && this.exp.Equals(((NumericComparisonOperand)obj).exp);
		}

		[LineNumberTable(37)]
		public override string toString()
		{
			return this.exp.toString();
		}
	}
}
