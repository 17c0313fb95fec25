// Stand-in for the base engine's One: a sequence of exactly one item.
namespace net.sf.saxon.om
{
	public class One : net.sf.saxon.om.ZeroOrOne
	{
		public One()
		{
		}

		public One(object item) : base(item)
		{
		}

		public static net.sf.saxon.om.One @bool(bool value)
		{
			return new One(net.sf.saxon.value.BooleanValue.get(value));
		}

		public static net.sf.saxon.om.One integer(long value)
		{
			return new One(net.sf.saxon.value.Int64Value.makeIntegerValue(value));
		}

		public static net.sf.saxon.om.One @string(object value)
		{
			return new One(new net.sf.saxon.value.StringValue(value));
		}
	}
}
