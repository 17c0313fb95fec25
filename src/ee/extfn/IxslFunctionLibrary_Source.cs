/*
 * Defines ixsl:source, a zero-argument function returning any item under cardinality code 24576,
 * matching Event and Window. It keeps the owning library and hands evaluation to the call object
 * made by makeCallExpression.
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
		[InnerClass(null, Modifiers.Private)]
		[SourceFile("IxslFunctionLibrary.java")]
		internal sealed class Source : ExtensionFunctionDefinition
		{
			[Modifiers(Modifiers.Synthetic | Modifiers.Final)]
			internal IxslFunctionLibrary library;

			/// <summary>
			/// init calls this with a null token; only the library is kept.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(123)]
			[Modifiers(Modifiers.Synthetic)]
			internal Source(IxslFunctionLibrary library, AccessToken token)
				: this(library)
			{
			}

			[LineNumberTable(123)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			private Source(IxslFunctionLibrary library)
			{
				this.library = library;
			}

			/// <summary>
			/// An empty array, so with the default arity methods the function takes no arguments.
			/// </summary>
			[LineNumberTable(126)]
			public override SequenceType[] getArgumentTypes()
			{
				return new SequenceType[0];
			}

			[LineNumberTable(131)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override StructuredQName getFunctionQName()
			{
				return new StructuredQName("ixsl", IxslFunctionLibrary.NAMESPACE, "source");
			}

			[LineNumberTable(136)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override SequenceType getResultType(SequenceType[] suppliedArgumentTypes)
			{
				return SequenceType.makeSequenceType(AnyItemType.getInstance(), 24576);
			}

			/// <summary>
			/// Each request gets a new call object bound to this definition.
			/// </summary>
			[LineNumberTable(141)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override ExtensionFunctionCall makeCallExpression()
			{
				return new hi(this);
			}
		}
	}
}
