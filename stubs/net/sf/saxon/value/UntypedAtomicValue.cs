// Stand-in for the base engine's UntypedAtomicValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class UntypedAtomicValue : net.sf.saxon.value.StringValue
	{
		public UntypedAtomicValue()
		{
		}

		public UntypedAtomicValue(global::java.lang.CharSequence charSequence0) : base(charSequence0, null)
		{
		}

		public override net.sf.saxon.type.BuiltInAtomicType getPrimitiveType()
		{
			return net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC;
		}
	}
}
