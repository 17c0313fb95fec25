/*
 * Defines a put extension function in the XPath map namespace that takes a map, an atomic key and
 * a value of any sequence, and returns a map with that entry added. The definition reports a
 * trusted result type of any map, and evaluation is delegated to a private call class. At run time
 * the call takes the first item of the map argument, rejects an empty one with XPTY0004, converts
 * other map implementations to HashTrieMap, and adds the key and value through addEntry.
 */
using System;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.value;

namespace com.weldelia.functions.map
{
	/// <summary>
	/// Extension functions defining map:put function
	/// </summary>
	/// <remarks>
	/// Extension functions defining map:put function
	/// </remarks>
	public class MapPut : ExtensionFunctionDefinition
	{
		public static readonly StructuredQName FUNCTION_NAME = new StructuredQName("map", "http://www.w3.org/2005/xpath-functions/map", "put");

		/// <summary>
		/// The first argument type allows zero or more maps, so an empty map argument passes type
		/// checking and is rejected inside call instead.
		/// </summary>
		private static SequenceType[] ARG_TYPES = new SequenceType[] { SequenceType.makeSequenceType(MapType.ANY_MAP_TYPE, StaticProperty.ALLOWS_ZERO_OR_MORE), SequenceType.ANY_ATOMIC_VALUE, SequenceType.ANY_SEQUENCE };

		/// <exception cref="System.Exception"/>
		public MapPut()
		{
		}

		public override StructuredQName getFunctionQName()
		{
			return FUNCTION_NAME;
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
			return new MapPut.MapMergeCall(this);
		}

		private class MapMergeCall : ExtensionFunctionCall
		{
			internal bool selfContained = false;

			/// <exception cref="System.Exception"/>
			internal MapMergeCall(MapPut _this)
			{
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"/>
			public override void supplyStaticContext(StaticContext context, int locationId, Expression[] arguments)
			{
				// Reads arguments[0] without a length check, so it relies on the processor
				// supplying the map argument.
				selfContained = (!ExpressionTool.refersToVariableOrFunction(arguments[0]) ? true : false);
			}

			public override void copyLocalData(ExtensionFunctionCall destination)
			{
				((MapPut.MapMergeCall)destination).selfContained = selfContained;
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"/>
			public override Sequence call(XPathContext context, Sequence[] arguments)
			{
				// head() gives the first item or null; any further maps in the first argument are
				// ignored.
				MapItem baseMap = (MapItem)arguments[0].head();
				if (baseMap == null)
				{
					// Raised with the standard type error code XPTY0004.
					throw new net.sf.saxon.trans.XPathException("The map argument of map:put must not be an empty sequence", "XPTY0004");
				}
				if (!(baseMap is HashTrieMap))
				{
					// Copied so that addEntry, defined on HashTrieMap, can be used.
					baseMap = HashTrieMap.copy(baseMap, context);
				}
				// Only the first atomic value of the key argument is used.
				AtomicValue key = (AtomicValue)arguments[1].head();
				// The value is kept as a whole sequence, so an empty or multi-item value is stored
				// as is.
				Sequence value = arguments[2];
				KeyValuePair entry = new KeyValuePair(key, value);
				return ((HashTrieMap)baseMap).addEntry(entry.key, entry.value);
			}
		}
	}
}
