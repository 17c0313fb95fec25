using IKVM.Attributes;

namespace com.weldelia.functions.extfn
{
	using Expression = net.sf.saxon.expr.Expression;
	using StaticContext = net.sf.saxon.expr.StaticContext;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using ExtensionFunctionCall = net.sf.saxon.lib.ExtensionFunctionCall;
	using ExtensionFunctionDefinition = net.sf.saxon.lib.ExtensionFunctionDefinition;
	using StructuredQName = net.sf.saxon.om.StructuredQName;
	using Sequence = net.sf.saxon.om.Sequence;
	using SequenceType = net.sf.saxon.value.SequenceType;
	using StringValue = net.sf.saxon.value.StringValue;
	using XPathException = net.sf.saxon.trans.XPathException;
	using EmptySequence = net.sf.saxon.value.EmptySequence;

	/// <summary>
	/// Implementation of the EXPath file:base-dir() function, which returns the parent directory
	/// of the static base URI
	/// </summary>
	public class EXPathFileBaseDir : ExtensionFunctionDefinition
	{
		/// <summary>
		/// Set once by the static constructor and shared by every instance.
		/// </summary>
		internal static StructuredQName functionName;
		/// <summary>
		/// The name of the function
		/// </summary>
		/// <returns>the function name</returns>
		public static new StructuredQName qName
		{
			[HideFromJava]
			get
			{
				return functionName;
			}
		}

		/*
		 * Declare the result type (may be an empty sequence)
		 */
		[LineNumberTable(34)]
		public override SequenceType getResultType(SequenceType[] suppliedArgumentTypes)
		{
			// Optional string, because the call returns an empty sequence when there is no static
			// base URI.
			return SequenceType.OPTIONAL_STRING;
		}

		/*
		 * Supply the call, which will be run when the function is executed
		 */
		[LineNumberTable(39)]
		public override ExtensionFunctionCall makeCallExpression()
		{
			return new EXPathFileBaseDir.BaseDirCall(this);
		}

		/// <summary>
		/// Defines the parameter types for the function. The function has no arguments,
		/// so an empty array is returned.
		/// </summary>
		/// <returns>the array of argument types</returns>
		[LineNumberTable(29)]
		public override SequenceType[] getArgumentTypes()
		{
			// A zero-length array declares arity zero; returning null here would not mean the same
			// thing.
			return new SequenceType[0];
		}

		/// <returns>the function name</returns>
		public override StructuredQName getFunctionQName()
		{
			return EXPathFileBaseDir.qName;
		}

		/*
		 * Define the QName of the function
		 */
		[LineNumberTable(19)]
		static EXPathFileBaseDir()
		{
			// An empty prefix is used; the namespace URI alone identifies the function, so the
			// prefix a query binds does not matter.
			EXPathFileBaseDir.functionName = new StructuredQName("", "http://expath.org/ns/file", "base-dir");
		}

		/*
		 * The class that represents the function call
		 */
		[InnerClass(null, Modifiers.Public)]
		[SourceFile("EXPathFileBaseDir.java")]
		public class BaseDirCall : ExtensionFunctionCall
		{
			/// <summary>
			/// Captured at compile time by supplyStaticContext and read at run time. It must
			/// therefore be set before call runs.
			/// </summary>
			internal StaticContext staticContext;

			internal EXPathFileBaseDir outer;

			[LineNumberTable(42)]
			public BaseDirCall(EXPathFileBaseDir outer)
			{
				this.outer = outer;
			}

			/// <param name="context">The XPath dynamic evaluation context</param>
			/// <param name="arguments">The values of the arguments. These will conform to the declared
			/// types of the arguments given in the function signature. The results will be
			/// undefined if the actual arguments do not conform to the declared (formal)
			/// argument types.</param>
			/// <returns>a sequence which is the value returned by the function. The returned
			/// value should conform to the declared result type given in the function signature.</returns>
			[LineNumberTable(new byte[] {159, 189, 108, 99, 136})]
			public override Sequence call(XPathContext context, Sequence[] arguments)
			{
				// Get the base URI from the static context
				string baseURI = this.staticContext.getStaticBaseURI();
				// A query or stylesheet compiled without a base location has no directory to
				// report.
				if (baseURI == null)
				{
					// An empty sequence rather than an error, matching the optional result type.
					return EmptySequence.getInstance();
				}
				// Use parent because base-dir is supposed to be the parent directory
				return EXPathFile.parent(baseURI);
			}

			/// <summary>
			/// Supply the static context. Somewhat tedious to do this, but it does give an extension function
			/// the chance to manage optimization by getting early access to information about the calling
			/// context. The definition of the method in the ExtensionFunctionCall interface is deliberately
			/// empty, so no action is needed if the function doesn't need access to this information.
			/// </summary>
			/// <param name="context">The static context</param>
			/// <param name="locationId">an integer which can be passed to env.getLocator() to get information about
			/// the location of the function call in the source query or stylesheet. This is for error
			/// reporting at run-time.</param>
			/// <param name="arguments">the expressions supplied as actual arguments in this function call (which have
			/// themselves been simplified by the preliminary static analysis).</param>
			public override void supplyStaticContext(StaticContext context, int locationId, Expression[] arguments)
			{
				// Only the static context is kept; the location and argument expressions are not
				// needed by this function.
				this.staticContext = context;
			}
		}
	}
}
