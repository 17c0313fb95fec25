/*
 * Defines ixsl:query-params, a zero-argument function that returns a map type under cardinality
 * code 16384, unlike the 24576 used by the other zero-argument definitions. It keeps the owning
 * library and defers evaluation to the call object from makeCallExpression.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using net.sf.saxon.lib;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.value;

namespace com.weldelia.ee.extfn
{
	public partial class IxslFunctionLibrary
	{
		[SourceFile("IxslFunctionLibrary.java")]
		[InnerClass(null, Modifiers.Private)]
		[Modifiers(Modifiers.Super)]
		internal sealed class QueryParams : ExtensionFunctionDefinition
		{
			[Modifiers(Modifiers.Synthetic | Modifiers.Final)]
			internal IxslFunctionLibrary library;

			/// <summary>
			/// init passes null for the token; only the library is stored.
			/// </summary>
			[LineNumberTable(178)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			[Modifiers(Modifiers.Synthetic)]
			internal QueryParams(IxslFunctionLibrary library, AccessToken token)
				: this(library)
			{
			}

			[LineNumberTable(178)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			private QueryParams(IxslFunctionLibrary library)
			{
				this.library = library;
			}

			/// <summary>
			/// No entries, so the base class's default arity makes the function take no arguments.
			/// </summary>
			[LineNumberTable(181)]
			public override SequenceType[] getArgumentTypes()
			{
				return new SequenceType[0];
			}

			[LineNumberTable(186)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override StructuredQName getFunctionQName()
			{
				return new StructuredQName("ixsl", IxslFunctionLibrary.NAMESPACE, "query-params");
			}

			[LineNumberTable(191)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override SequenceType getResultType(SequenceType[] suppliedArgumentTypes)
			{
				return SequenceType.makeSequenceType(MapType.fkm, 16384);
			}

			/// <summary>
			/// A new call object is made for each request.
			/// </summary>
			[LineNumberTable(196)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override ExtensionFunctionCall makeCallExpression()
			{
				return new hf(this);
			}
		}
	}
}
