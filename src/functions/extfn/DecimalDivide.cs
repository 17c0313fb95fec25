/*
 * Divides the first number by the second as decimals, to the number of decimal places in the third
 * argument, and returns empty when either operand is empty.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using com.weldelia.functions.extfn;
using java.math;
using IKVM.Attributes;
using IKVM.Runtime;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.value;

namespace com.weldelia.functions.extfn
{
	public class DecimalDivide : SystemFunction
	{
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/ZeroOrOne<Lnet/sf/saxon/value/BigDecimalValue;>;")]
		[LineNumberTable(new byte[]
		{
			159,
			174,
			110,
			110,
			102,
			136,
			116,
			107,
			62
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			NumericValue left = (NumericValue)arguments[0].head();
			NumericValue numericValue = (NumericValue)arguments[1].head();
			// The scale is read only after both operands are known to be present.
			if (left == null || numericValue == null)
			{
				return ZeroOrOne.empty();
			}
			// The scale comes from an integer argument narrowed to int.
			int scale = (int)((IntegerValue)arguments[2].head()).longValue();
			// ROUND_DOWN truncates toward zero: 10 / 3 at scale 2 gives 3.33, and -10 / 3 gives
			// -3.33; a zero divisor makes BigDecimal throw.
			return new ZeroOrOne(new BigDecimalValue(left.getDecimalValue().divide(numericValue.getDecimalValue(), scale, BigDecimal.ROUND_DOWN)));
		}

		[LineNumberTable((ushort)18)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DecimalDivide()
		{
		}
	}
}
