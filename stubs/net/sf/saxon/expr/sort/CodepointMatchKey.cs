// Stand-in for the base engine's CodepointMatchKey: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class CodepointMatchKey : java.lang.Object
	{
		public CodepointMatchKey()
		{
		}

		public CodepointMatchKey(string arg0)
		{
			this.value = arg0;
		}

		private string value;

		public virtual int compareTo(net.sf.saxon.expr.sort.CodepointMatchKey codepointMatchKey0)
		{
			return string.CompareOrdinal(value, codepointMatchKey0.value);
		}

		public override bool equals(object obj)
		{
			return obj is CodepointMatchKey && ((CodepointMatchKey)obj).value == value;
		}

		public override int hashCode()
		{
			return value == null ? 0 : value.GetHashCode();
		}
	}
}
