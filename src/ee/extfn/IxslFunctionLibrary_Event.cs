/*
 * Defines ixsl:event, a function with no arguments that returns any item under cardinality code
 * 24576, the same as Source and Window. The definition keeps a reference to the owning library,
 * and the call object that makeCallExpression creates does the evaluation.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.ee.extfn
{
	public partial class IxslFunctionLibrary
	{
		[SourceFile("IxslFunctionLibrary.java")]
		[Modifiers(Modifiers.Super)]
		[InnerClass(null, Modifiers.Private)]
		internal sealed class Event : ExtensionFunctionDefinition
		{
			[Modifiers(Modifiers.Synthetic | Modifiers.Final)]
			internal IxslFunctionLibrary library;

			/// <summary>
			/// init passes a null token here; only the library is stored.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(205)]
			[Modifiers(Modifiers.Synthetic)]
			internal Event(IxslFunctionLibrary library, AccessToken token)
				: this(library)
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(205)]
			private Event(IxslFunctionLibrary library)
			{
				this.library = library;
			}

			/// <summary>
			/// An empty array means Saxon accepts this function only with zero arguments, since the
			/// argument counts default to this length.
			/// </summary>
			[LineNumberTable(208)]
			public override SequenceType[] getArgumentTypes()
			{
				return new SequenceType[0];
			}

			[LineNumberTable(213)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override StructuredQName getFunctionQName()
			{
				return new StructuredQName("ixsl", IxslFunctionLibrary.NAMESPACE, "event");
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(218)]
			public override SequenceType getResultType(SequenceType[] suppliedArgumentTypes)
			{
				return SequenceType.makeSequenceType(AnyItemType.getInstance(), 24576);
			}

			[LineNumberTable(223)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override ExtensionFunctionCall makeCallExpression()
			{
				return new hc(this);
			}
		}
	}
}
