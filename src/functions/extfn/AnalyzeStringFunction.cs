/*
 * Defines the extension function saxon:analyze-string, which takes four or five arguments and is
 * never evaluated as an ordinary call. Saxon gets a fresh AnalyzeStringFunctionCall from
 * makeCallExpression, and that object's rewrite replaces the call with an AnalyzeString expression
 * built from the input, the regex, the flags and two callback expressions. The matching callback
 * gets the current match as context item plus a RegexGroupSequence, which reads the groups from
 * the regex iterator active when it is evaluated. When both the regex and the flags are string
 * literals, the regex is compiled once while rewriting.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.functions.extfn;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.query;
using net.sf.saxon.regex;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.functions.extfn
{
	/// <summary>
	/// This class implements a Saxon extension function saxon:analyze-string(). It takes the input
	/// string, a regular expression, a function applied to each matching substring (which also
	/// receives the captured groups), a function applied to each non-matching substring, and
	/// optional flags. At compile time the call is rewritten into an analyze-string expression.
	/// </summary>
	public class AnalyzeStringFunction : ExtensionFunctionDefinition
	{
		/// <summary>
		/// Qualified name the function is registered under: Saxon's namespace URI with an empty
		/// prefix and local name analyze-string, assigned in the static constructor.
		/// </summary>
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
        private static StructuredQName qName;

		/// <summary>
		/// One entry per possible argument, in call order; the four-argument form leaves the last
		/// (flags) entry unused.
		/// </summary>
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
        private static SequenceType[] argumentTypes;

		[LineNumberTable(new byte[]
		{
			159, 175, 232, 160, 167
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AnalyzeStringFunction()
		{
		}

		public override StructuredQName getFunctionQName()
		{
			return qName;
		}

		/// <summary>
		/// Four required and five allowed arguments make the flags optional; rewrite tells the two
		/// forms apart by arguments.Length.
		/// </summary>
		public override int getMinimumNumberOfArguments()
		{
			return 4;
		}

		public override int getMaximumNumberOfArguments()
		{
			return 5;
		}

		public override SequenceType[] getArgumentTypes()
		{
			return argumentTypes;
		}

		/// <summary>
		/// The declared result type is fixed and ignores the supplied argument types.
		/// </summary>
		[LineNumberTable(101)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override SequenceType getResultType(SequenceType[] suppliedArgumentTypes)
		{
			return SequenceType.hav;
		}

		[LineNumberTable(110)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override ExtensionFunctionCall makeCallExpression()
		{
			// Each call site gets its own call object; passing null as the access tag reaches the
			// private constructor.
			return new AnalyzeStringFunction.AnalyzeStringFunctionCall(null);
		}

		[LineNumberTable(new byte[]
		{
			159, 177, 249, 111
		})]
		static AnalyzeStringFunction()
		{
			qName = new StructuredQName("", "http://saxon.sf.net/", "analyze-string");
			argumentTypes = new SequenceType[]
			{
				SequenceType.hbd,
				SequenceType.hbb,
				SequenceType.haw,
				SequenceType.haw,
				SequenceType.hbb
			};
		}

		/// <summary>
		/// Marker type used only as a constructor parameter so the enclosing class can reach the
		/// private constructor; its own constructor throws, so a null tag is always passed.
		/// </summary>
		[InnerClass(null, Modifiers.Static | Modifiers.Synthetic)]
		[EnclosingMethod("com.weldelia.functions.extfn.AnalyzeStringFunction", null, null)]
		[SourceFile("AnalyzeStringFunction.java")]
		[Modifiers(Modifiers.Super | Modifiers.Synthetic)]
		internal sealed class AccessTag
		{
			[LineNumberTable(1)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal AccessTag()
			{
				throw null;
			}
		}

		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		[SourceFile("AnalyzeStringFunction.java")]
		[Modifiers(Modifiers.Super)]
		internal sealed class AnalyzeStringFunctionCall : ExtensionFunctionCall
		{
			[LineNumberTable(113)]
			[Modifiers(Modifiers.Synthetic)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal AnalyzeStringFunctionCall(AnalyzeStringFunction.AccessTag accessTag) : this()
			{
			}

			[LineNumberTable(113)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			private AnalyzeStringFunctionCall()
			{
			}

			[LineNumberTable(new byte[]
			{
				84,
				220,
				100,
				132,
				103,
				135,
				126,
				144,
				118,
				144,
				155,
				131,
				119,
				110,
				109,
				120,
				103,
				159,
				19,
				127,
				1,
				210
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			public override Expression rewrite(StaticContext context, Expression[] arguments)
			{
				// The licensed-feature check runs before any expression is built.
				context.getConfiguration().checkLicensedFeature(8, "saxon:analyze-string", context.getPackageData().getLocalLicenseId());
				Expression expression = arguments[0];
				Expression regex = arguments[1];
				Configuration configuration = context.getConfiguration();
				VendorFunctionLibrary vendorLibrary = configuration.getVendorFunctionLibrary();
				// Matching branch: calls the third argument with the matched substring (the
				// context item inside AnalyzeString) and the captured groups.
				Expression[] matchingArguments = new Expression[]
				{
					arguments[2],
					new ContextItemExpression(),
					new AnalyzeStringFunction.RegexGroupSequence()
				};
				Expression expression2 = vendorLibrary.makeSaxonFunction("call", matchingArguments, context);
				// Non-matching branch: calls the fourth argument with just the unmatched
				// substring.
				Expression[] nonMatchingArguments = new Expression[]
				{
					arguments[3],
					new ContextItemExpression()
				};
				Expression expression3 = vendorLibrary.makeSaxonFunction("call", nonMatchingArguments, context);
				Expression expression4;
				// In the four-argument form, a fixed string literal stands in for the flags, so
				// the literal check below still applies.
				if (arguments.Length == 5)
				{
					expression4 = arguments[4];
				}
				else
				{
					expression4 = new StringLiteral(StringValue.hdg);
				}
				Expression expression5 = expression4;
				RegularExpression regularExpression = null;
				// Compiling early requires both pattern and flags to be literals; if either is
				// computed, regularExpression stays null and is passed on as null.
				if (regex is StringLiteral && expression5 is StringLiteral)
				{
					string text = ((StringLiteral)expression5).getStringValue();
					string text2 = ((StringLiteral)regex).getStringValue();
					// The regex dialect follows the XPath version: for example, 20 gives "XP20",
					// while 30 or 31 gives "XP30".
					string text3 = (context.getXPathVersion() < 30) ? "XP20" : "XP30";
					java.util.ArrayList arrayList = new java.util.ArrayList();
					Platform platform = net.sf.saxon.Version.platform;
					string text4 = text2;
					string text5 = text;
					string text6 = text3;
					java.util.List warnings = arrayList;
					string languageVersion = text6;
					string flags = text5;
					string pattern = text4;
					// Compilation warnings are gathered in arrayList through the warnings alias,
					// not reported directly.
					regularExpression = platform.compileRegularExpression(java.lang.CharSequence.Cast(pattern), flags, languageVersion, warnings);
					java.util.Iterator iterator = arrayList.iterator();
					while (iterator.hasNext())
					{
						string text7 = (string)iterator.next();
						// Each warning is reported at the location of the regex argument.
						context.issueWarning(text7, arguments[1].getLocation());
					}
				}
				// Argument order: input, regex, flags, matching action, non-matching action,
				// precompiled regex (possibly null).
				return new AnalyzeString(expression, regex, expression5, expression2, expression3, regularExpression);
			}

			[LineNumberTable(189)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			public override Sequence call(XPathContext context, Sequence[] arguments)
			{
				// Reaching this means the call was not rewritten, because rewrite always replaces
				// it with an AnalyzeString expression.
				string message = "Compile-time function cannot be evaluated";
				throw new java.lang.UnsupportedOperationException(message);
			}
		}

		/// <summary>
		/// Expression passed to the matching callback as its groups argument; it reads its value
		/// from the dynamic context when evaluated, not from arguments.
		/// </summary>
		[InnerClass(null, Modifiers.Static)]
		[SourceFile("AnalyzeStringFunction.java")]
		[Modifiers(Modifiers.Super)]
		internal sealed class RegexGroupSequence : SimpleExpression
		{
			[LineNumberTable(200)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal RegexGroupSequence()
			{
			}

			public override int getImplementationMethod()
			{
				return 2;
			}

			[LineNumberTable(207)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			public override Sequence call(XPathContext context, Sequence[] arguments)
			{
				// Wraps the groups of the regex iterator current in context in a lazy sequence, so
				// it only works while a match is being processed.
				return SequenceTool.toLazySequence(context.getCurrentRegexIterator().getRegexGroupIterator());
			}

			public override int computeDependencies()
			{
				return 64;
			}
		}
	}
}
