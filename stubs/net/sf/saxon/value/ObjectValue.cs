// Stand-in for the base engine's ObjectValue: an external object holding the object it is given.
namespace net.sf.saxon.value
{
	public class ObjectValue : net.sf.saxon.value.ExternalObject
	{
		private readonly object value;

		public ObjectValue()
		{
		}

		public ObjectValue(object value)
		{
			this.value = value;
		}

		public override object getObject()
		{
			return value;
		}

		public override bool equals(object other)
		{
			return other is ObjectValue && global::java.util.Objects.equals(value, ((ObjectValue)other).value);
		}

		public override int hashCode()
		{
			return value == null ? 0 : value.GetHashCode();
		}
	}
}
