// Stand-in for the base engine's PJConverter: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class PJConverter : java.lang.Object
	{
		public static net.sf.saxon.expr.PJConverter allocate(net.sf.saxon.Configuration configuration0, object arg1, int arg2, global::java.lang.Class class3)
		{
			throw new net.sf.saxon.trans.XPathException("PJConverter.allocate is not available in the engine stand-in");
		}

		public virtual object convert(object arg0, global::java.lang.Class class1, net.sf.saxon.expr.XPathContext xPathContext2)
		{
			throw new net.sf.saxon.trans.XPathException("PJConverter.convert is not available in the engine stand-in");
		}

		public static net.sf.saxon.value.SequenceType getEquivalentItemType(global::java.lang.Class class0)
		{
			throw new net.sf.saxon.trans.XPathException("PJConverter.getEquivalentItemType is not available in the engine stand-in");
		}

		public static net.sf.saxon.value.SequenceType getEquivalentSequenceType(global::java.lang.Class class0)
		{
			throw new net.sf.saxon.trans.XPathException("PJConverter.getEquivalentSequenceType is not available in the engine stand-in");
		}

		public static net.sf.saxon.value.SequenceType getParameterizedSequenceType(global::java.lang.reflect.Type type0)
		{
			throw new net.sf.saxon.trans.XPathException("PJConverter.getParameterizedSequenceType is not available in the engine stand-in");
		}

		public class Identity : java.lang.Object
		{
		}

		public class UnwrapExternalObject : java.lang.Object
		{
			public static net.sf.saxon.expr.PJConverter instance;
		}
	}
}
