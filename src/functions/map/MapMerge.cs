/*
 * Combines a sequence of maps into one HashTrieMap, like map:create but without rejecting keys
 * that repeat. The definition supplies the name, a single map-sequence argument and a trusted map
 * result type, and it creates a MapMergeCall for each call site. During static analysis the call
 * records whether its argument refers to any variable or function. copyLocalData carries that flag
 * into copies of the call. At run time the maps are folded in order into one accumulator.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using com.weldelia.ee.stream.adjunct;
using IKVM.Attributes;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.functions.map
{
	public class MapMerge : ExtensionFunctionDefinition
	{
		[LineNumberTable(new byte[] { 159, 165, 232, 160, 70 })]
		public MapMerge()
		{
		}

		public override StructuredQName getFunctionQName()
		{
			return functionName;
		}

		public override SequenceType[] getArgumentTypes()
		{
			return ARG_TYPES;
		}

		[LineNumberTable(66)]
		public override SequenceType getResultType(SequenceType[] suppliedArgumentTypes)
		{
			return HashTrieMap.dee;
		}

		public override bool trustResultType()
		{
			return true;
		}

		[LineNumberTable(90)]
		public override ExtensionFunctionCall makeCallExpression()
		{
			return new MapMerge.MapMergeCall(this, null);
		}

		[LineNumberTable(new byte[] { 159, 167, 121 })]
		static MapMerge()
		{
			functionName = new StructuredQName("map", "http://www.w3.org/2005/xpath-functions/map", "merge");
			SequenceType[] array = new SequenceType[] { SequenceType.makeSequenceType(MapType.dgc, 57344) };
			
			ARG_TYPES = array;
		}

		[Modifiers(Modifiers.Public | Modifiers.Static | Modifiers.Final)]
		public static StructuredQName FUNCTION_NAME
		{
			[HideFromJava]
			get
			{
				return functionName;
			}
		}

		internal static StructuredQName functionName;

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static SequenceType[] ARG_TYPES;

		[EnclosingMethod("com.weldelia.functions.map.MapMerge", null, null), InnerClass(null, Modifiers.Static | Modifiers.Synthetic), SourceFile("MapMerge.java"), Modifiers(Modifiers.Super | Modifiers.Synthetic)]
		
		internal sealed class ConstructorAccess : object
		{
			internal ConstructorAccess()
			{
				throw new InvalidOperationException();
			}
		}

		[SourceFile("MapMerge.java"), InnerClass(null, Modifiers.Private), Modifiers(Modifiers.Super)]
		
		internal sealed class MapMergeCall : ExtensionFunctionCall
		{
			/// <summary>
			/// False from construction until supplyStaticContext runs; after that it is true only
			/// when the argument expression refers to no variable or function.
			/// </summary>
			internal bool selfContained;

			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal MapMerge definition;

			[Modifiers(Modifiers.Synthetic), LineNumberTable(93)]
			internal MapMergeCall(MapMerge definition, MapMerge.ConstructorAccess marker) : this(definition)
			{
			}

			[LineNumberTable(new byte[] { 43, 111 })]
			private MapMergeCall(MapMerge definition)
			{
				this.definition = definition;
				this.selfContained = false;
			}

			[LineNumberTable(new byte[] { 49, 116 }), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			public override void supplyStaticContext(StaticContext context, int locationId, Expression[] arguments)
			{
				// Only arguments[0] is inspected, which matches the single declared argument.
				this.selfContained = !ExpressionTool.refersToVariableOrFunction(arguments[0]);
			}

			/// <summary>
			/// The destination must be a MapMergeCall, or the cast throws InvalidCastException.
			/// </summary>
			[LineNumberTable(new byte[] { 53, 113 })]
			public override void copyLocalData(ExtensionFunctionCall destination)
			{
				((MapMerge.MapMergeCall)destination).selfContained = this.selfContained;
			}

			[Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(new byte[] { 58, 105, 108, 104, 137, 109, 173, 111, 124, 190 })]
			public override Sequence call(XPathContext context, Sequence[] arguments)
			{
				// Same start as MapCreateCall.call: an empty sequence returns a new empty
				// HashTrieMap, and a first map that is not a HashTrieMap is copied so the addEntry
				// cast below succeeds.
				SequenceIterator sequenceIterator = arguments[0].iterate();
				MapItem map = (MapItem)sequenceIterator.next();
				if (map == null)
				{
					return new HashTrieMap(context);
				}
				if (!(map is HashTrieMap))
				{
					map = HashTrieMap.copy(map, context);
				}
				MapItem mapItem;
				while ((mapItem = (MapItem)sequenceIterator.next()) != null)
				{
					Iterator iterator = mapItem.iterator();
					while (iterator.hasNext())
					{
						KeyValuePair keyValuePair = (KeyValuePair)iterator.next();
						// Keys are not checked first, so for a key found in several maps the
						// result is whatever addEntry produces for a key already in the
						// accumulator; its return value replaces the accumulator.
						map = ((HashTrieMap)map).addEntry(keyValuePair.key, keyValuePair.value);
					}
				}
				return map;
			}

			[LineNumberTable(134)]
			public override object getStreamingImplementation()
			{
				// Builds a fresh NewMapAdjunct on each request, as MapCreate does.
				return new NewMapAdjunct();
			}
		}
	}
}
