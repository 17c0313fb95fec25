// Stand-in for the base engine's CharSlice: the members that the files call or override.
namespace net.sf.saxon.expr.number
{
	public class CharSlice : java.lang.Object
	{
		public CharSlice()
		{
		}

		public CharSlice(char[] chars0, int arg1, int arg2)
		{
			this.value = new string(chars0, arg1, arg2);
		}

		private string value;

		public override string toString()
		{
			return value;
		}
	}
}
