/*
 * Defines ixsl:call, a function taking two or more arguments whose evaluation is delegated to the
 * object that makeCallExpression returns. The definition holds the owning library and fixes the
 * name, argument types and result type Saxon sees for it.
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
		[InnerClass(null, Modifiers.Private)]
		[SourceFile("IxslFunctionLibrary.java")]
		[Modifiers(Modifiers.Super)]
		internal sealed class Call : ExtensionFunctionDefinition
		{
			[Modifiers(Modifiers.Synthetic | Modifiers.Final)]
			internal IxslFunctionLibrary library;

			/// <summary>
			/// Called from init with a null token; the token is ignored and only the library
			/// reference is kept.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			[Modifiers(Modifiers.Synthetic)]
			[LineNumberTable(262)]
			internal Call(IxslFunctionLibrary library, AccessToken token)
				: this(library)
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(262)]
			private Call(IxslFunctionLibrary library)
			{
				this.library = library;
			}

			public override int getMinimumNumberOfArguments()
			{
				return 2;
			}

			/// <summary>
			/// Gives no practical upper limit, so any number of arguments from two upward is
			/// accepted.
			/// </summary>
			public override int getMaximumNumberOfArguments()
			{
				return int.MaxValue;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(275)]
			public override SequenceType[] getArgumentTypes()
			{
				return new SequenceType[3]
				{
					SequenceType.haw,
					SequenceType.hbb,
					SequenceType.hav
				};
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(280)]
			public override StructuredQName getFunctionQName()
			{
				return new StructuredQName("ixsl", IxslFunctionLibrary.NAMESPACE, "call");
			}

			/// <summary>
			/// Same item type and cardinality code as Eval and Get.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(285)]
			public override SequenceType getResultType(SequenceType[] suppliedArgumentTypes)
			{
				return SequenceType.makeSequenceType(AnyItemType.getInstance(), 57344);
			}

			/// <summary>
			/// A new call object is built for each request and bound to this definition.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(290)]
			public override ExtensionFunctionCall makeCallExpression()
			{
				return new gz(this);
			}
		}
	}
}
