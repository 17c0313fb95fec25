/*
 * Declares the map:for-each extension function by name and signature only: a map argument and a
 * function argument, with the result typed the same as that function's return type.
 * makeCallExpression supplies the call object and constructs it with this definition.
 */
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using com.weldelia.functions.hof;
using IKVM.Attributes;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.functions.map
{
	public class MapForEach : ExtensionFunctionDefinition
	{
		[LineNumberTable(20)]
		public MapForEach()
		{
		}

		public override StructuredQName getFunctionQName()
		{
			return name;
		}

		public override SequenceType[] getArgumentTypes()
		{
			return ARG_TYPES;
		}

		[LineNumberTable(68)]
		public override SequenceType getResultType(SequenceType[] suppliedArgumentTypes)
		{
			return SequenceType.fwz;
		}

		public override bool trustResultType()
		{
			return true;
		}

		[LineNumberTable(92)]
		public override ExtensionFunctionCall makeCallExpression()
		{
			return new oc(this);
		}

		[LineNumberTable(new byte[] { 159, 164, 121 })]
		static MapForEach()
		{
			// The name uses the same namespace as map:create and map:merge but has an empty
			// prefix.
			name = new StructuredQName("", "http://www.w3.org/2005/xpath-functions/map", "for-each");
			SequenceType[] array = new SequenceType[] { HashTrieMap.dee, null };
			// SpecificFunctionType.ddm is invoked before the function type below is constructed.
			SpecificFunctionType.ddm();
			// The second argument is a function of two arguments typed fxc and fwz that returns
			// fwz, which is also what getResultType declares.
			array[1] = SequenceType.makeSequenceType(new SpecificFunctionType(new SequenceType[] { SequenceType.fxc, SequenceType.fwz }, SequenceType.fwz), 16384);
			
			ARG_TYPES = array;
		}

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static StructuredQName name;

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static SequenceType[] ARG_TYPES;
	}
}
