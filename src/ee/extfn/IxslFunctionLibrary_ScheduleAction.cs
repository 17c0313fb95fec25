/*
 * Defines ixsl:schedule-action, a two-argument function. Unlike the private definitions, it is
 * public, holds no library reference and can be built with its no-argument constructor. Its result
 * type is the same one it uses for its second argument, and evaluation is delegated to the call
 * object from makeCallExpression.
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
		public class ScheduleAction : ExtensionFunctionDefinition
		{
			[LineNumberTable(373)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public ScheduleAction()
			{
			}

			/// <summary>
			/// Two entries, so exactly two arguments are accepted.
			/// </summary>
			[LineNumberTable(376)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override SequenceType[] getArgumentTypes()
			{
				return new SequenceType[2]
				{
					SequenceType.hbg,
					SequenceType.hav
				};
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(381)]
			public override StructuredQName getFunctionQName()
			{
				return new StructuredQName("ixsl", IxslFunctionLibrary.NAMESPACE, "schedule-action");
			}

			[LineNumberTable(386)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override SequenceType getResultType(SequenceType[] suppliedArgumentTypes)
			{
				return SequenceType.hav;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(391)]
			public override ExtensionFunctionCall makeCallExpression()
			{
				return new hg(this);
			}
		}
	}
}
