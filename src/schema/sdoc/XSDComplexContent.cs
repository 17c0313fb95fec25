/*
 * Compiles an xs:complexContent element. prepareAttributes accepts only id and mixed and records
 * mixed, and validate checks the children against the static state tables, where state 1 is the
 * only final state. getMixedAttribute exposes the recorded mixed value to callers.
 */
using System;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using IO = java.io;
using JU = java.util;
using System.Runtime.CompilerServices;
namespace com.weldelia.schema.sdoc
{
	public class XSDComplexContent : SchemaElement
	{
		/// <summary>
		/// Stays null when mixed is absent, so callers can tell a missing attribute from an
		/// explicit false.
		/// </summary>
		private java.lang.Boolean mixed;
		private static readonly int[] states0terms;
		private static readonly int[] states0targets;
		private static readonly int[] states1terms;
		private static readonly int[] states1targets;
		private static readonly int[] states2terms;
		private static readonly int[] states2targets;
		private static readonly int[][] stateTerms;
		private static readonly int[][] stateTargets;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public static void EmptyContentHook()
		{
		}

		[LineNumberTable(new byte[] { 159, 168, 232, 59, 231, 70 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public XSDComplexContent()
		{
			this.mixed = null;
		}

		[LineNumberTable(new byte[] { 159, 179, 103, 119, 168, 166, 113, 163, 183 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void prepareAttributes()
		{
			net.sf.saxon.om.AttributeCollection attributes = getAttributeList();
			string[] attributes1 = new string[2]
			{
				"id",
				"mixed"
			};
			allowAttributes(attributes, attributes1);
			processId();
			string val = attributes.getValue("", "mixed");
			if (val != null)
			{
				mixed = java.lang.Boolean.valueOf(parseBooleanAttribute("mixed", val));
			}
		}

		[LineNumberTable(new byte[] { 13, 113 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void validate(SchemaCompiler compiler)
		{
			checkContentModel(stateTerms, stateTargets, false);
		}

		protected internal override bool isFinalState(int state)
		{
			// Only state 1 counts as final; states 0 and 2 do not.
			return (state == 1);
		}

		public virtual java.lang.Boolean getMixedAttribute()
		{
			return this.mixed;
		}

		[LineNumberTable(new byte[] { 159, 125, 133, 159, 4, 151, 107, 139, 155, 147, 159, 4 })]
		static XSDComplexContent()
		{
			// From state 0, terms 616 and 593 lead to state 1 and term 578 leads to state 2; from
			// state 2, 616 or 593 lead to state 1. State 1 has empty tables, so reaching it ends
			// the transitions; for example, 578 followed by 616 ends in final state 1.
			SchemaElement.NoOperation();
			states0terms = new int[3]
			{
				616,
				593,
				578
			};
			states0targets = new int[3]
			{
				1,
				1,
				2
			};
			states1terms = new int[0];
			states1targets = new int[0];
			states2terms = new int[2]
			{
				616,
				593
			};
			states2targets = new int[2]
			{
				1,
				1
			};
			stateTerms = new int[3][]
			{
				states0terms,
				states1terms,
				states2terms
			};
			stateTargets = new int[3][]
			{
				states0targets,
				states1targets,
				states2targets
			};
		}
	}
}
