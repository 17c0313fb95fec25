// Stand-in for the base engine's AccumulatorFn: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class AccumulatorFn : java.lang.Object
	{
		public class AccumulatorAfter : java.lang.Object
		{
		}

		public class AccumulatorBefore : java.lang.Object
		{
		}

		public class Phase : java.lang.Object
		{
			public static net.sf.saxon.functions.AccumulatorFn.Phase FINISH;

			public static net.sf.saxon.functions.AccumulatorFn.Phase START;

			public static net.sf.saxon.functions.AccumulatorFn.Phase UNSURE;
		}
	}
}
