/*
 * Declares the remove extension function in the XPath map namespace, with two arguments, a map and
 * an atomic key, and a trusted result type of any map. The work at run time is done by the
 * MapRemoveCall object that makeCallExpression creates.
 */
using System;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.value;

namespace com.weldelia.functions.map
{
	public class MapRemove : ExtensionFunctionDefinition
	{
		/// <summary>
		/// Uses an empty prefix with the map namespace URI and the local name "remove".
		/// </summary>
		private static StructuredQName name = new StructuredQName("", "http://www.w3.org/2005/xpath-functions/map", "remove");

		private static SequenceType[] ARG_TYPES = new SequenceType[] { HashTrieMap.ANY_MAP_TYPE, SequenceType.ANY_ATOMIC_VALUE };

		/// <exception cref="System.Exception"/>
		public MapRemove()
		{
		}

		public override StructuredQName getFunctionQName()
		{
			return name;
		}

		public override int getMinimumNumberOfArguments()
		{
			// Both the map and the key are required.
			return 2;
		}

		public override SequenceType[] getArgumentTypes()
		{
			return ARG_TYPES;
		}

		/// <exception cref="System.Exception"/>
		public override SequenceType getResultType(SequenceType[] suppliedArgumentTypes)
		{
			return HashTrieMap.ANY_MAP_TYPE;
		}

		/// <exception cref="System.Exception"/>
		public override bool trustResultType()
		{
			return true;
		}

		/// <exception cref="System.Exception"/>
		public override ExtensionFunctionCall makeCallExpression()
		{
			return new MapRemoveCall(this);
		}
	}
}
