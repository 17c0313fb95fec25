// Stand-in for the base engine's BooleanValue: xs:boolean true or false.
namespace net.sf.saxon.value
{
	public class BooleanValue : net.sf.saxon.value.AtomicValue
	{
		private readonly bool value;

		private BooleanValue(bool value)
		{
			this.value = value;
		}

		public static net.sf.saxon.value.BooleanValue FALSE = new BooleanValue(false);

		public static readonly net.sf.saxon.value.BooleanValue TRUE = new BooleanValue(true);

		public static net.sf.saxon.value.BooleanValue get(bool value)
		{
			return value ? TRUE : FALSE;
		}

		public virtual bool getBooleanValue()
		{
			return value;
		}

		public override bool effectiveBooleanValue()
		{
			return value;
		}

		public override string getStringValue()
		{
			return value ? "true" : "false";
		}

		public override net.sf.saxon.type.BuiltInAtomicType getPrimitiveType()
		{
			return net.sf.saxon.type.BuiltInAtomicType.BOOLEAN;
		}

		public override bool equals(object other)
		{
			return other is BooleanValue && ((BooleanValue)other).value == value;
		}

		public override int hashCode()
		{
			return value ? 1 : 0;
		}
	}
}
