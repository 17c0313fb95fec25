/*
 * Defines ixsl:get, a two-argument function returning any items under the same result type as Call
 * and Eval. Its second argument type matches the one Eval and SetAttribute use. Evaluation is
 * delegated to the call object built by makeCallExpression.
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
		internal sealed class Get : ExtensionFunctionDefinition
		{
			[Modifiers(Modifiers.Synthetic | Modifiers.Final)]
			internal IxslFunctionLibrary library;

			/// <summary>
			/// Called from init with a null token; the library reference is the only state kept.
			/// </summary>
			[Modifiers(Modifiers.Synthetic)]
			[LineNumberTable(232)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal Get(IxslFunctionLibrary library, AccessToken token)
				: this(library)
			{
			}

			[LineNumberTable(232)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			private Get(IxslFunctionLibrary library)
			{
				this.library = library;
			}

			/// <summary>
			/// Two entries, so with the default arity methods the function takes exactly two
			/// arguments.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(235)]
			public override SequenceType[] getArgumentTypes()
			{
				return new SequenceType[2]
				{
					SequenceType.hax,
					SequenceType.hbb
				};
			}

			[LineNumberTable(240)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override StructuredQName getFunctionQName()
			{
				return new StructuredQName("ixsl", IxslFunctionLibrary.NAMESPACE, "get");
			}

			[LineNumberTable(245)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override SequenceType getResultType(SequenceType[] suppliedArgumentTypes)
			{
				return SequenceType.makeSequenceType(AnyItemType.getInstance(), 57344);
			}

			/// <summary>
			/// A fresh call object is made for each request and tied to this definition.
			/// </summary>
			[LineNumberTable(250)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override ExtensionFunctionCall makeCallExpression()
			{
				return new hd(this);
			}
		}
	}
}
