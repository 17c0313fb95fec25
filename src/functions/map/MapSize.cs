/*
 * Declares the size extension function in the XPath map namespace, which takes one map and
 * declares a single integer as its trusted result. Evaluation is delegated to the MapSizeCall
 * object returned by makeCallExpression.
 */
using System;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.value;

namespace com.weldelia.functions.map
{
	public class MapSize : ExtensionFunctionDefinition
	{
		/// <summary>
		/// Uses an empty prefix with the map namespace URI and the local name "size".
		/// </summary>
		private static StructuredQName name = new StructuredQName("", "http://www.w3.org/2005/xpath-functions/map", "size");

		private static SequenceType[] ARG_TYPES = new SequenceType[] { HashTrieMap.ANY_MAP_TYPE };

		/// <exception cref="System.Exception"/>
		public MapSize()
		{
		}

		public override StructuredQName getFunctionQName()
		{
			return name;
		}

		public override int getMinimumNumberOfArguments()
		{
			return 1;
		}

		public override SequenceType[] getArgumentTypes()
		{
			return ARG_TYPES;
		}

		/// <exception cref="System.Exception"/>
		public override SequenceType getResultType(SequenceType[] suppliedArgumentTypes)
		{
			// The result is declared as exactly one integer.
			return SequenceType.SINGLE_INTEGER;
		}

		/// <exception cref="System.Exception"/>
		public override bool trustResultType()
		{
			return true;
		}

		/// <exception cref="System.Exception"/>
		public override ExtensionFunctionCall makeCallExpression()
		{
			return new MapSizeCall(this);
		}
	}
}
