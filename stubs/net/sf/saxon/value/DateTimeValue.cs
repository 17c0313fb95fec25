// Stand-in for the base engine's DateTimeValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class DateTimeValue : net.sf.saxon.value.StringValue
	{
		public DateTimeValue()
		{
		}

		public DateTimeValue(object arg0, bool arg1) : base(arg0)
		{
		}

		// 1970-01-01T00:00:00Z.
		public static net.sf.saxon.value.DateTimeValue EPOCH = new net.sf.saxon.value.DateTimeValue("1970-01-01T00:00:00Z", true);

		public virtual net.sf.saxon.value.DateTimeValue add(net.sf.saxon.value.DurationValue duration)
		{
			throw new net.sf.saxon.trans.XPathException("DateTimeValue.add is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.value.DateTimeValue adjustTimezone(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("DateTimeValue.adjustTimezone is not available in the engine stand-in");
		}

		public static net.sf.saxon.om.Item fromJavaTime(long arg0)
		{
			throw new net.sf.saxon.trans.XPathException("DateTimeValue.fromJavaTime is not available in the engine stand-in");
		}

		public static net.sf.saxon.om.Item getCurrentDateTime(object arg0)
		{
			// Ignores the context and reads the clock on each call; Saxon gives one stable value
			// per execution.
			return now();
		}

		public virtual bool hasTimezone()
		{
			throw new net.sf.saxon.trans.XPathException("DateTimeValue.hasTimezone is not available in the engine stand-in");
		}

		// The clock's date and time, with its timezone.
		public static net.sf.saxon.value.DateTimeValue now()
		{
			string lexical = global::System.DateTimeOffset.Now.ToString("yyyy-MM-dd'T'HH:mm:ss.fffzzz", global::System.Globalization.CultureInfo.InvariantCulture);
			return new net.sf.saxon.value.DateTimeValue(lexical, true);
		}

		public override net.sf.saxon.type.BuiltInAtomicType getPrimitiveType()
		{
			return net.sf.saxon.type.BuiltInAtomicType.DATE_TIME;
		}

		public virtual object getStringValue()
		{
			return base.getStringValue();
		}
	}
}
