// Stand-in for the base engine's Calculator: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class Calculator : java.lang.Object
	{
		/// <summary>
		/// These codes differ from Saxon's Calculator, where PLUS is 0 and DIV is 3.
		/// </summary>
		public const int DIV = 1;

		public const int PLUS = 2;

		/// <summary>
		/// Saxon leaves compute abstract; this stub throws on every call.
		/// </summary>
		public virtual net.sf.saxon.value.AtomicValue compute(net.sf.saxon.value.AtomicValue a, net.sf.saxon.value.AtomicValue b, net.sf.saxon.expr.XPathContext c)
		{
			throw new net.sf.saxon.trans.XPathException("Calculator.compute is not available in the engine stand-in");
		}

		public class AnyDivAny : java.lang.Object
		{
		}

		public class AnyIdivAny : java.lang.Object
		{
		}

		public class AnyMinusAny : java.lang.Object
		{
		}

		public class AnyModAny : java.lang.Object
		{
		}

		public class AnyPlusAny : java.lang.Object
		{
		}

		public class AnyTimesAny : java.lang.Object
		{
		}

		public class DecimalDivDecimal : java.lang.Object
		{
		}

		public class DecimalIdivDecimal : java.lang.Object
		{
		}

		public class DecimalMinusDecimal : java.lang.Object
		{
		}

		public class DecimalModDecimal : java.lang.Object
		{
		}

		public class DecimalPlusDecimal : java.lang.Object
		{
		}

		public class DecimalTimesDecimal : java.lang.Object
		{
		}

		public class DoubleDivDouble : java.lang.Object
		{
		}

		public class DoubleMinusDouble : java.lang.Object
		{
		}

		public class DoubleModDouble : java.lang.Object
		{
		}

		public class DoublePlusDouble : java.lang.Object
		{
		}

		public class DoubleTimesDouble : java.lang.Object
		{
		}

		public class FloatDivFloat : java.lang.Object
		{
		}

		public class FloatIdivFloat : java.lang.Object
		{
		}

		public class FloatMinusFloat : java.lang.Object
		{
		}

		public class FloatModFloat : java.lang.Object
		{
		}

		public class FloatPlusFloat : java.lang.Object
		{
		}

		public class FloatTimesFloat : java.lang.Object
		{
		}

		public class IntegerDivInteger : java.lang.Object
		{
		}

		public class IntegerIdivInteger : java.lang.Object
		{
		}

		public class IntegerMinusInteger : java.lang.Object
		{
		}

		public class IntegerModInteger : java.lang.Object
		{
		}

		public class IntegerPlusInteger : java.lang.Object
		{
		}

		public class IntegerTimesInteger : java.lang.Object
		{
		}
	}
}
