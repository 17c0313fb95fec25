using IKVM.Attributes;

namespace com.weldelia.functions.extfn
{
	using Configuration = net.sf.saxon.Configuration;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using Controller = net.sf.saxon.Controller;
	using ExtensionFunctionCall = net.sf.saxon.lib.ExtensionFunctionCall;
	using ExtensionFunctionDefinition = net.sf.saxon.lib.ExtensionFunctionDefinition;
	using GroundedValue = net.sf.saxon.om.GroundedValue;
	using Item = net.sf.saxon.om.Item;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using SequenceTool = net.sf.saxon.om.SequenceTool;
	using StructuredQName = net.sf.saxon.om.StructuredQName;
	using Sequence = net.sf.saxon.om.Sequence;
	using SequenceType = net.sf.saxon.value.SequenceType;
	using XPathException = net.sf.saxon.trans.XPathException;

	/// <summary>
	/// This class implements the saxon:remember() extension function, which acts as an identity function,
	/// except that it can be called repeatedly with the same arguments and it will always return the
	/// same result (subject to repeatability conditions as in fn:current-datetime()). Effectively,
	/// it returns a version of its second argument that is independent of context, in the sense of
	/// being implicitly bound to an immutable copy of the context exactly as the context was at the
	/// time the function was first evaluated.
	/// </summary>
	public class Remember : ExtensionFunctionDefinition
	{
		private static StructuredQName qName;

		private const string storeName = "remember-memo";

		private static SequenceType[] argumentTypes;

		/// <summary>
		/// Create an instance of this function to be added to the Saxon function library
		/// </summary>
		[LineNumberTable(23)]
		public Remember()
		{
		}

		/// <summary>
		/// The name of the function being defined
		/// </summary>
		public override StructuredQName getFunctionQName()
		{
			return Remember.qName;
		}

		public override int getMinimumNumberOfArguments()
		{
			// Both limits are 2, so arity is fixed: a key item followed by the value to remember.
			return 2;
		}

		public override int getMaximumNumberOfArguments()
		{
			return 2;
		}

		/// <summary>
		/// Declare the type of the arguments </summary>
		public override SequenceType[] getArgumentTypes()
		{
			return Remember.argumentTypes;
		}

		/// <summary>
		/// Declare the type of result
		/// </summary>
		[LineNumberTable(80)]
		public override SequenceType getResultType(SequenceType[] suppliedArgumentTypes)
		{
			return SequenceType.ANY_SEQUENCE;
		}

		/// <summary>
		/// Supply the call, which will be run when the function is executed
		/// </summary>
		/// <returns>the expression that is the run-time form of this extension function</returns>
		[LineNumberTable(85)]
		public override ExtensionFunctionCall makeCallExpression()
		{
			return new Remember.RememberCall();
		}

		/// <summary>
		/// Define the QName of the function
		/// </summary>
		[LineNumberTable(new byte[] {159, 168, 249, 111})]
		static Remember()
		{
			Remember.qName = new StructuredQName("", "http://saxon.sf.net/", "remember");
			// The first argument is the cache key and must be exactly one item; the second can be
			// any sequence, including an empty one.
			Remember.argumentTypes = new SequenceType[]
			{
				SequenceType.SINGLE_ITEM,
				SequenceType.ANY_SEQUENCE
			};
		}

		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		[SourceFile("Remember.java")]
		[Modifiers(Modifiers.Super)]
		private sealed class RememberCall : ExtensionFunctionCall
		{
			[LineNumberTable(87)]
			internal RememberCall()
			{
			}

			[LineNumberTable(new byte[]
			{
				41,
				137,
				103,
				99,
				114,
				195,
				162,
				110,
				99,
				173
			})]
			public override Sequence call(XPathContext context, Sequence[] arguments)
			{
				// head gives null for an empty sequence. In that case there is no key, so the
				// value is neither looked up nor stored.
				Item initialItem = arguments[0].head();
				Controller controller = context.getController();
				if (initialItem != null)
				{
					// The memo is user data on the controller, keyed by item and store name. A
					// remembered value therefore lasts for one controller, which is one
					// transformation run, not across runs.
					Sequence result = (Sequence)controller.getUserData(initialItem, "remember-memo");
					// The key alone decides a hit. A later call with the same key gets the first
					// result, whatever its second argument is now.
					if (result != null)
					{
						return result;
					}
				}
				// Fully evaluated before storing, so the cached value no longer depends on the
				// lazy iterator or on the context it was evaluated in.
				GroundedValue evaluated = SequenceTool.toGroundedValue(arguments[1].iterate());
				if (initialItem != null)
				{
					// Stored only after evaluation succeeds. If the second argument throws,
					// nothing is cached and the next call evaluates it again.
					controller.setUserData(initialItem, "remember-memo", evaluated);
				}
				return evaluated;
			}
		}
	}
}
