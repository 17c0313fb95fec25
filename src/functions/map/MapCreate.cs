/*
 * Folds a sequence of maps into one map and fails on any key that two maps share. The definition
 * class gives the function its name, a single map-sequence argument and a trusted map result type.
 * It also hands each call site a MapCreateCall. At run time the call takes the maps in order,
 * turns the first into a HashTrieMap if it is not one already, and then adds each entry of every
 * later map to that accumulator.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using com.weldelia.ee.stream.adjunct;
using IKVM.Attributes;
using java.lang;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.functions.map
{
	public class MapCreate : ExtensionFunctionDefinition
	{
		[LineNumberTable(new byte[] { 159, 164, 232, 160, 70 })]
		public MapCreate()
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

		[LineNumberTable(65)]
		public override SequenceType getResultType(SequenceType[] suppliedArgumentTypes)
		{
			return HashTrieMap.dee;
		}

		/// <summary>
		/// Returning true tells the processor not to check results against getResultType, so call
		/// must keep returning HashTrieMap values.
		/// </summary>
		public override bool trustResultType()
		{
			return true;
		}

		[LineNumberTable(89)]
		public override ExtensionFunctionCall makeCallExpression()
		{
			return new MapCreate.MapCreateCall(this, null);
		}

		[LineNumberTable(new byte[] { 159, 166, 121 })]
		static MapCreate()
		{
			// Registers the name as map:create in the standard map-functions namespace; ARG_TYPES
			// has one entry, so the function takes exactly one argument.
			functionName = new StructuredQName("map", "http://www.w3.org/2005/xpath-functions/map", "create");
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

		[EnclosingMethod("com.weldelia.functions.map.MapCreate", null, null), InnerClass(null, Modifiers.Static | Modifiers.Synthetic), SourceFile("MapCreate.java"), Modifiers(Modifiers.Super | Modifiers.Synthetic)]
		
		internal sealed class ConstructorAccess : object
		{
			/// <summary>
			/// Any construction throws; makeCallExpression passes a null of this type only to pick
			/// the internal MapCreateCall constructor.
			/// </summary>
			internal ConstructorAccess()
			{
				throw new InvalidOperationException();
			}
		}

		[SourceFile("MapCreate.java"), InnerClass(null, Modifiers.Private), Modifiers(Modifiers.Super)]
		
		internal sealed class MapCreateCall : ExtensionFunctionCall
		{
			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal MapCreate definition;

			[Modifiers(Modifiers.Synthetic), LineNumberTable(92)]
			internal MapCreateCall(MapCreate definition, MapCreate.ConstructorAccess marker) : this(definition)
			{
			}

			[LineNumberTable(92)]
			private MapCreateCall(MapCreate definition)
			{
				this.definition = definition;
			}

			[LineNumberTable(new byte[] { 46, 105, 108, 104, 137, 109, 173, 114, 127, 0, 127, 7, 159, 27, 223, 5 }), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			public override Sequence call(XPathContext context, Sequence[] arguments)
			{
				SequenceIterator sequenceIterator = arguments[0].iterate();
				MapItem map = (MapItem)sequenceIterator.next();
				// An empty argument gives null from the first next() and returns a new empty
				// HashTrieMap.
				if (map == null)
				{
					return new HashTrieMap(context);
				}
				// The accumulator must be a HashTrieMap because addEntry below is reached through
				// a cast; without this copy, a first map of another kind would fail that cast on
				// the first later entry.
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
						// A key counts as present when get returns non-null, so {"a":1} then
						// {"b":2} gives {"a":1,"b":2}, while {"a":1} then {"a":2} throws
						// XPathException with code XTDE3365.
						if (map.@get(keyValuePair.key) != null)
						{
							string text = new StringBuilder().append("Duplicate key value (").append(keyValuePair.key).append(") in map").toString();
							string text2 = "XTDE3365";
							throw new XPathException(text, text2);
						}
						// addEntry's result becomes the new accumulator, so it must be reassigned
						// here.
						map = ((HashTrieMap)map).addEntry(keyValuePair.key, keyValuePair.value);
					}
				}
				return map;
			}

			[LineNumberTable(126)]
			public override object getStreamingImplementation()
			{
				return new NewMapAdjunct();
			}
		}
	}
}
