// Stand-in for the Java class library's java.nio.charset.CodingErrorAction.
namespace java.nio.charset
{
	public class CodingErrorAction : java.lang.Object
	{
		public static readonly CodingErrorAction IGNORE = new CodingErrorAction("IGNORE");
		public static readonly CodingErrorAction REPLACE = new CodingErrorAction("REPLACE");
		public static readonly CodingErrorAction REPORT = new CodingErrorAction("REPORT");

		private readonly string name;

		private CodingErrorAction(string name)
		{
			this.name = name;
		}

		public override string toString()
		{
			return name;
		}
	}
}
