// Stand-in for the base engine's FloatValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class FloatValue : net.sf.saxon.value.AtomicValue
	{
		public static net.sf.saxon.value.AtomicValue NaN;

		public override net.sf.saxon.type.BuiltInAtomicType getPrimitiveType()
		{
			return net.sf.saxon.type.BuiltInAtomicType.FLOAT;
		}

		public virtual float getFloatValue()
		{
			throw new net.sf.saxon.trans.XPathException("FloatValue.getFloatValue is not available in the engine stand-in");
		}
	}
}
