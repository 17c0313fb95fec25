/*
 * Defines the contract for map items: a map is a function item and an Iterable whose iterator
 * yields KeyValuePair entries. It exposes lookup, key iteration, size, key and value typing, and
 * removal. MapCreate treats a non-null get result as a present key and walks entries through
 * iterator. A nested enum records whether a map holds calendar values with a timezone, without
 * one, or none at all.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using ikvm.@internal;
using IKVM.Attributes;
using java.lang;
using java.util;
using net.sf.saxon.evpull;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.functions.map
{
	[Implements(new string[] { "net.sf.saxon.om.FunctionItem", "java.lang.Iterable" }), Signature("Ljava/lang/Object;Lnet/sf/saxon/om/FunctionItem;Ljava/lang/Iterable<Lcom/weldelia/functions/map/KeyValuePair;>;")]
	public interface MapItem : FunctionItem, Item, Sequence, PullEvent, Callable, GroundedValue, Iterable
	{
		Sequence @get(AtomicValue av);

		[Signature("()Ljava/util/Iterator<Lcom/weldelia/functions/map/KeyValuePair;>;")]
		Iterator iterator();

		AtomicIterator keys();

		int size();

		AtomicType getKeyType();

		bool isEmpty();

		MapItem.TimeZoneStatus getTimeZoneStatus();

		// Declared to return a MapItem and may throw XPathException.
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		MapItem @remove(AtomicValue av);

		SequenceType getValueType();

		[SourceFile("MapItem.java"), Signature("Ljava/lang/Enum<Lcom/weldelia/functions/map/MapItem$TimeZoneStatus;>;"), Modifiers(Modifiers.Public | Modifiers.Super | Modifiers.Final | Modifiers.Enum), InnerClass(null, Modifiers.Public | Modifiers.Static | Modifiers.Final | Modifiers.Enum), Serializable]
		
		public sealed class TimeZoneStatus : java.lang.Enum
		{
			[Modifiers(Modifiers.Public | Modifiers.Static | Modifiers.Final | Modifiers.Enum)]
			public static MapItem.TimeZoneStatus CONTAINS_CALENDAR_VALUES_WITH_TIMEZONE
			{
				[HideFromJava]
				get
				{
					return withTimezone;
				}
			}

			[Modifiers(Modifiers.Public | Modifiers.Static | Modifiers.Final | Modifiers.Enum)]
			public static MapItem.TimeZoneStatus CONTAINS_CALENDAR_VALUES_WITHOUT_TIMEZONE
			{
				[HideFromJava]
				get
				{
					return withoutTimezone;
				}
			}

			[Modifiers(Modifiers.Public | Modifiers.Static | Modifiers.Final | Modifiers.Enum)]
			public static MapItem.TimeZoneStatus CONTAINS_NO_CALENDAR_VALUES
			{
				[HideFromJava]
				get
				{
					return noCalendarValues;
				}
			}

			[LineNumberTable(18), Signature("()V")]
			private TimeZoneStatus(string name, int ordinal) : base(name, ordinal)
			{
			}

			[LineNumberTable(18)]
			public static MapItem.TimeZoneStatus[] values()
			{
				// Returns a clone so callers cannot reorder or overwrite the shared allValues
				// array; the elements come in ordinal order.
				return (MapItem.TimeZoneStatus[])allValues.Clone();
			}

			[LineNumberTable(18)]
			public static MapItem.TimeZoneStatus valueOf(string name)
			{
				// Finds a constant by its exact name through java.lang.Enum.valueOf, which throws
				// IllegalArgumentException when no constant has that name.
				return (MapItem.TimeZoneStatus)java.lang.Enum.valueOf(ClassLiteral<MapItem.TimeZoneStatus>.Value, name);
			}

			[LineNumberTable(new byte[] { 159, 161, 112, 112, 240, 61 })]
			static TimeZoneStatus()
			{
				// valueOf matches these string names, and they are also what toString returns, not
				// the property names.
				withTimezone = new MapItem.TimeZoneStatus("CONTAINS_CALENDAR_VALUES_WITH_TIMEZONE", 0);
				withoutTimezone = new MapItem.TimeZoneStatus("CONTAINS_CALENDAR_VALUES_WITHOUT_TIMEZONE", 1);
				noCalendarValues = new MapItem.TimeZoneStatus("CONTAINS_NO_CALENDAR_VALUES", 2);
				MapItem.TimeZoneStatus[] array = new MapItem.TimeZoneStatus[] { withTimezone, withoutTimezone, noCalendarValues };
				
				// allValues fixes the order that values() reports.
				allValues = array;
			}

			/// <summary>
			/// Backing fields for the three public properties; being internal, they can also be
			/// read directly within the assembly.
			/// </summary>
			[Modifiers(Modifiers.Public | Modifiers.Static | Modifiers.Final | Modifiers.Enum)]
			internal static MapItem.TimeZoneStatus withTimezone;

			[Modifiers(Modifiers.Public | Modifiers.Static | Modifiers.Final | Modifiers.Enum)]
			internal static MapItem.TimeZoneStatus withoutTimezone;

			[Modifiers(Modifiers.Public | Modifiers.Static | Modifiers.Final | Modifiers.Enum)]
			internal static MapItem.TimeZoneStatus noCalendarValues;

			[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final | Modifiers.Synthetic)]
			private static MapItem.TimeZoneStatus[] allValues;
		}
	}
}
