using IKVM.Attributes;

namespace com.weldelia.functions.extfn
{
	using ExtensionFunctionCall = net.sf.saxon.lib.ExtensionFunctionCall;
	using StructuredQName = net.sf.saxon.om.StructuredQName;

	/// <summary>
	/// This class implements the saxon:lowest extension functions that are responsible for returning the nodes
	/// in a sequence that are lowest in the document tree. Both lowest and highest are implemented using
	/// a common call, because they share a large amount of common logic.
	/// </summary>
	public class Lowest : GeneralFilterFunction
	{
		private static StructuredQName qName;

		/// <summary>
		/// Create an instance of this function to be added to the Saxon function library
		/// </summary>
		[LineNumberTable(11)]
		public Lowest()
		{
		}

		public override StructuredQName getFunctionQName()
		{
			return Lowest.qName;
		}

		/// <summary>
		/// Supply the call, which will be run when the function is executed
		/// </summary>
		/// <returns>the expression that is the run-time form of this extension function</returns>
		[LineNumberTable(32)]
		public override ExtensionFunctionCall makeCallExpression()
		{
			// Uses the same call class as Highest, so the two functions can only differ through
			// state shared with that class, not through anything chosen here.
			return new HighestOrLowest();
		}

		/// <summary>
		/// The name of the function being defined
		/// </summary>
		[LineNumberTable(13)]
		static Lowest()
		{
			// Lowest and Highest are both in the Saxon namespace and differ only in the local
			// name.
			Lowest.qName = new StructuredQName("", "http://saxon.sf.net/", "lowest");
		}
	}
}
