using IKVM.Attributes;

namespace com.weldelia.functions.extfn
{
	using ExtensionFunctionCall = net.sf.saxon.lib.ExtensionFunctionCall;
	using StructuredQName = net.sf.saxon.om.StructuredQName;

	/// <summary>
	/// This class implements the saxon:highest extension functions that are responsible for returning the nodes
	/// in a sequence that are highest in the document tree. Both lowest and highest are implemented using
	/// a common call, because they share a large amount of common logic.
	/// </summary>
	public class Highest : GeneralFilterFunction
	{
		/// <summary>
		/// Filled in by the static constructor and shared by all instances.
		/// </summary>
		private static StructuredQName qName;
		/// <summary>
		/// Create an instance of this function to be added to the Saxon function library </summary>
		[LineNumberTable(12)]
		public Highest()
		{
		}

		public override StructuredQName getFunctionQName()
		{
			return Highest.qName;
		}

		/// <summary>
		/// Supply the call, which will be run when the function is executed
		/// </summary>
		/// <returns>the expression that is the run-time form of this extension function</returns>
		[LineNumberTable(33)]
		public override ExtensionFunctionCall makeCallExpression()
		{
			// Uses the same call class as Lowest; only the function name differs between the two
			// definitions.
			return new HighestOrLowest();
		}

		/// <summary>
		/// The name of the function being defined </summary>
		[LineNumberTable(14)]
		static Highest()
		{
			// The name is in the Saxon namespace, so queries call it with whatever prefix they
			// bind to that URI.
			Highest.qName = new StructuredQName("", "http://saxon.sf.net/", "highest");
		}
	}
}
