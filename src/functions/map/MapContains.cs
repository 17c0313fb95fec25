/*
 * Defines the Saxon extension function map:contains, which takes one map and one atomic value and
 * returns one boolean. Evaluation is done by the call object from makeCallExpression; this class
 * only supplies the name and signature, read from static fields set once in the static
 * constructor.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.value;

namespace com.weldelia.functions.map
{
	public partial class MapContains : ExtensionFunctionDefinition
	{
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static StructuredQName name;

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static SequenceType[] ARG_TYPES;

		[LineNumberTable(17)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MapContains()
		{
		}

		public override StructuredQName getFunctionQName()
		{
			return name;
		}

		public override int getMinimumNumberOfArguments()
		{
			// Both arguments are required, so a call with only the map is rejected.
			return 2;
		}

		public override SequenceType[] getArgumentTypes()
		{
			return ARG_TYPES;
		}

		[LineNumberTable(71)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override SequenceType getResultType(SequenceType[] suppliedArgumentTypes)
		{
			return SequenceType.SINGLE_BOOLEAN;
		}

		public override bool trustResultType()
		{
			// Saxon trusts the call to return exactly one boolean and skips checking the result.
			return true;
		}

		[LineNumberTable(96)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override ExtensionFunctionCall makeCallExpression()
		{
			return new nz(this);
		}

		[LineNumberTable(new byte[] { 159, 161, 153 })]
		static MapContains()
		{
			name = new StructuredQName("map", "http://www.w3.org/2005/xpath-functions/map", "contains");
			// Argument order matters: the map comes first and the atomic key second.
			ARG_TYPES = new SequenceType[2] { HashTrieMap.SINGLE_MAP, SequenceType.SINGLE_ATOMIC };
		}
	}
}
