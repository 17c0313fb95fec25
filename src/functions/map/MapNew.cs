/*
 * Defines a map-building extension function in the XPath map namespace that takes zero or one
 * argument, a sequence of zero or more maps, and merges them into one result. The definition
 * declares the name, arity and argument types, reports a trusted result type of any map, and hands
 * evaluation to a private call class. That call class records at compile time whether the argument
 * refers to any variable or function, and at run time it starts from the first supplied map and
 * adds the entries of each later map in order through addEntry.
 */
using System;
using com.weldelia.ee.stream.adjunct;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.value;

namespace com.weldelia.functions.map
{
	/// <summary>
	/// Simple extension functions implementing the map type of higher-order functions
	/// </summary>
	/// <remarks>
	/// Simple extension functions implementing the map type of higher-order functions
	/// </remarks>
	public class MapNew : ExtensionFunctionDefinition
	{
		/// <summary>
		/// Prefix "map" with the XPath map namespace URI; the local part "new" is what a stylesheet
		/// calls.
		/// </summary>
		public static readonly StructuredQName FUNCTION_NAME = new StructuredQName("map", "http://www.w3.org/2005/xpath-functions/map", "new");

		/// <summary>
		/// A single argument that may hold any number of maps, including none; with the 0..1 arity
		/// below the function can also be called with no argument at all.
		/// </summary>
		private static SequenceType[] ARG_TYPES = new SequenceType[] { SequenceType.makeSequenceType(MapType.ANY_MAP_TYPE, StaticProperty.ALLOWS_ZERO_OR_MORE) };

		/// <exception cref="System.Exception"/>
		public MapNew()
		{
		}

		public override StructuredQName getFunctionQName()
		{
			return FUNCTION_NAME;
		}

		public override int getMinimumNumberOfArguments()
		{
			return 0;
		}

		public override int getMaximumNumberOfArguments()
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
			return HashTrieMap.ANY_MAP_TYPE;
		}

		/// <exception cref="System.Exception"/>
		public override bool trustResultType()
		{
			// Returning true tells the processor it need not check the returned value against the
			// declared map type at run time.
			return true;
		}

		/// <exception cref="System.Exception"/>
		public override ExtensionFunctionCall makeCallExpression()
		{
			return new MapNew.MapNewCall(this);
		}

		private class MapNewCall : ExtensionFunctionCall
		{
			internal bool selfContained = false;

			/// <exception cref="System.Exception"/>
			internal MapNewCall(MapNew _this)
			{
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"/>
			public override void supplyStaticContext(StaticContext context, int locationId, Expression[] arguments)
			{
				// True when the call has no argument, or its argument refers to no variable or
				// function.
				selfContained = (arguments.Length == 0 || !ExpressionTool.refersToVariableOrFunction(arguments[0]) ? true : false);
			}

			/// <summary>
			/// Keeps the compile-time flag when the processor copies this call object.
			/// </summary>
			public override void copyLocalData(ExtensionFunctionCall destination)
			{
				((MapNew.MapNewCall)destination).selfContained = selfContained;
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"/>
			public override Sequence call(XPathContext context, Sequence[] arguments)
			{
				// Called with no argument: the result is an empty map.
				if (arguments.Length == 0)
				{
					return new HashTrieMap(context);
				}
				SequenceIterator input = arguments[0].iterate();
				// First item of the argument, or null when the argument is an empty sequence,
				// which also yields an empty map.
				MapItem baseMap = (MapItem)input.next();
				if (baseMap == null)
				{
					return new HashTrieMap(context);
				}
				// addEntry is only available on HashTrieMap, so any other map implementation is
				// copied into one first.
				if (!(baseMap is HashTrieMap))
				{
					baseMap = HashTrieMap.copy(baseMap, context);
				}
				MapItem next;
				// Walks the remaining maps in sequence order, adding every entry of each to the
				// growing result.
				while ((next = (MapItem)input.next()) != null)
				{
					java.util.Iterator entries = next.iterator();
					while (entries.hasNext())
					{
						KeyValuePair entry = (KeyValuePair)entries.next();
						// addEntry returns a map, so the result is reassigned on each entry.
						baseMap = ((HashTrieMap)baseMap).addEntry(entry.key, entry.value);
					}
				}
				return (Sequence)baseMap;
			}

			/// <exception cref="System.Exception"/>
			public override object getStreamingImplementation()
			{
				// Supplies a separate adjunct object that the processor uses when the call is
				// evaluated in streaming mode.
				return new NewMapAdjunct();
			}
		}
	}
}
