/*
 * Defines ixsl:set-attribute, a public two-argument function that holds no library reference and
 * declares a dependency on the focus. Both arguments share one type, and evaluation is delegated
 * to the call object from makeCallExpression.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.value;

namespace com.weldelia.ee.extfn
{
	public partial class IxslFunctionLibrary
	{
		[InnerClass(null, Modifiers.Public | Modifiers.Static)]
		[SourceFile("IxslFunctionLibrary.java")]
		public class SetAttribute : ExtensionFunctionDefinition
		{
			[LineNumberTable(400)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public SetAttribute()
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(403)]
			public override SequenceType[] getArgumentTypes()
			{
				return new SequenceType[2]
				{
					SequenceType.hbb,
					SequenceType.hbb
				};
			}

			[LineNumberTable(408)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override StructuredQName getFunctionQName()
			{
				return new StructuredQName("ixsl", IxslFunctionLibrary.NAMESPACE, "set-attribute");
			}

			[LineNumberTable(413)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override SequenceType getResultType(SequenceType[] suppliedArgumentTypes)
			{
				return SequenceType.hav;
			}

			/// <summary>
			/// Declares that the call reads the context item, so Saxon must evaluate it where the
			/// focus is available rather than lifting it out of that context.
			/// </summary>
			public override bool dependsOnFocus()
			{
				return true;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(423)]
			public override ExtensionFunctionCall makeCallExpression()
			{
				return new hh(this);
			}
		}
	}
}
