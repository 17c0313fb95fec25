/*
 * Defines ixsl:eval, a one-argument function whose result may be any items; its result type is
 * shared with Call and Get. With no arity overrides, Saxon's base class takes the argument count
 * from the single-entry type array.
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
		internal sealed class Eval : ExtensionFunctionDefinition
		{
			[Modifiers(Modifiers.Synthetic | Modifiers.Final)]
			internal IxslFunctionLibrary library;

			/// <summary>
			/// Reached from init with a null token; only the library reference is stored.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			[Modifiers(Modifiers.Synthetic)]
			[LineNumberTable(314)]
			internal Eval(IxslFunctionLibrary library, AccessToken token)
				: this(library)
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(314)]
			private Eval(IxslFunctionLibrary library)
			{
				this.library = library;
			}

			/// <summary>
			/// One entry, of the same type that Call uses for its second argument.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(317)]
			public override SequenceType[] getArgumentTypes()
			{
				return new SequenceType[1] { SequenceType.hbb };
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(322)]
			public override StructuredQName getFunctionQName()
			{
				return new StructuredQName("ixsl", IxslFunctionLibrary.NAMESPACE, "eval");
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(327)]
			public override SequenceType getResultType(SequenceType[] suppliedArgumentTypes)
			{
				return SequenceType.makeSequenceType(AnyItemType.getInstance(), 57344);
			}

			/// <summary>
			/// Each call gets a new evaluator object bound to this definition.
			/// </summary>
			[LineNumberTable(332)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override ExtensionFunctionCall makeCallExpression()
			{
				return new ha(this);
			}
		}
	}
}
