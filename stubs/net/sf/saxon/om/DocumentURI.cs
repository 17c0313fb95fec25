// Stand-in for the base engine's DocumentURI: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class DocumentURI : java.lang.Object
	{
		public DocumentURI()
		{
		}

		public DocumentURI(string arg0)
		{
			this.value = arg0;
		}

		private string value;

		public override bool equals(object obj)
		{
			return obj is DocumentURI && ((DocumentURI)obj).value == value;
		}

		public override int hashCode()
		{
			return value == null ? 0 : value.GetHashCode();
		}

		public override string toString()
		{
			return value;
		}
	}
}
