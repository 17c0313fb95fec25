/*
 * Defines ixsl:window, a zero-argument function returning any item under the same result type as
 * Event and Source. The definition keeps a reference to the owning library, and evaluation happens
 * in the call object that makeCallExpression builds.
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
		[Modifiers(Modifiers.Super)]
		[SourceFile("IxslFunctionLibrary.java")]
		[InnerClass(null, Modifiers.Private)]
		internal sealed class Window : ExtensionFunctionDefinition
		{
			[Modifiers(Modifiers.Synthetic | Modifiers.Final)]
			internal IxslFunctionLibrary library;

			/// <summary>
			/// Invoked by init with a null token; the library is the only state stored.
			/// </summary>
			[LineNumberTable(151)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			[Modifiers(Modifiers.Synthetic)]
			internal Window(IxslFunctionLibrary library, AccessToken token)
				: this(library)
			{
			}

			[LineNumberTable(151)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			private Window(IxslFunctionLibrary library)
			{
				this.library = library;
			}

			/// <summary>
			/// An empty array means zero arguments, since Saxon derives the argument counts from
			/// its length.
			/// </summary>
			[LineNumberTable(154)]
			public override SequenceType[] getArgumentTypes()
			{
				return new SequenceType[0];
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(159)]
			public override StructuredQName getFunctionQName()
			{
				return new StructuredQName("ixsl", IxslFunctionLibrary.NAMESPACE, "window");
			}

			[LineNumberTable(164)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override SequenceType getResultType(SequenceType[] suppliedArgumentTypes)
			{
				return SequenceType.makeSequenceType(AnyItemType.getInstance(), 24576);
			}

			/// <summary>
			/// A fresh call object is made for each request.
			/// </summary>
			[LineNumberTable(169)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override ExtensionFunctionCall makeCallExpression()
			{
				return new hj(this);
			}
		}
	}
}
