/*
 * Defines ixsl:page, a zero-argument function whose result item type is a node-kind test and which
 * is flagged as having side effects. Like the other nested definitions, it keeps the owning
 * library and hands evaluation to the object makeCallExpression returns.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.value;

namespace com.weldelia.ee.extfn
{
	public partial class IxslFunctionLibrary
	{
		[SourceFile("IxslFunctionLibrary.java")]
		[InnerClass(null, Modifiers.Private)]
		[Modifiers(Modifiers.Super)]
		internal sealed class Page : ExtensionFunctionDefinition
		{
			[Modifiers(Modifiers.Synthetic | Modifiers.Final)]
			internal IxslFunctionLibrary library;

			/// <summary>
			/// init supplies a null token; only the library is kept.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			[Modifiers(Modifiers.Synthetic)]
			[LineNumberTable(88)]
			internal Page(IxslFunctionLibrary library, AccessToken token)
				: this(library)
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(88)]
			private Page(IxslFunctionLibrary library)
			{
				this.library = library;
			}

			/// <summary>
			/// An empty array, so the function takes exactly zero arguments.
			/// </summary>
			[LineNumberTable(91)]
			public override SequenceType[] getArgumentTypes()
			{
				return new SequenceType[0];
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(96)]
			public override StructuredQName getFunctionQName()
			{
				return new StructuredQName("ixsl", IxslFunctionLibrary.NAMESPACE, "page");
			}

			[LineNumberTable(101)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override SequenceType getResultType(SequenceType[] suppliedArgumentTypes)
			{
				return SequenceType.makeSequenceType(NodeKindTest.fop, 24576);
			}

			/// <summary>
			/// Flagging side effects tells Saxon not to treat the call as a pure function, so
			/// repeated or unused calls should not be dropped, merged or moved.
			/// </summary>
			public override bool hasSideEffects()
			{
				return true;
			}

			[LineNumberTable(112)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override ExtensionFunctionCall makeCallExpression()
			{
				return new he(this);
			}
		}
	}
}
