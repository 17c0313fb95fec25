/*
 * Defines four extension functions in the Saxon namespace that share one signature: a sequence of
 * any items, and a one-argument function item that returns a single boolean. The abstract base
 * supplies the arity, the argument and result types and the call expression. Each nested subclass
 * only fixes its function name and builds its result in compute, by wrapping the input iterator in
 * an ItemMappingIterator with its own mapper. The static matches helper applies the test function
 * to one item and reduces the reply to its effective boolean value.
 */
using System;
using System.Runtime.Serialization;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.value;
using com.weldelia.functions.hof;

namespace com.weldelia.functions.extfn
{
	/// <summary>This class defines the extension functions saxon:subsequence-before(), saxon:subsequence-after(),
	/// saxon:subsequence-from(), and saxon:subsequence-until().<p/>
	/// These four functions are of a similar pattern, and are best implemented with a single
	/// Java extension function definition class, supporting four separate extension functions.
	///
	/// </summary>
	[Serializable]
	public abstract class SubsequenceTestFn : ExtensionFunctionDefinition
	{		
		/// <summary>
		/// Qualified names for the four functions. They are set once in the static constructor and
		/// handed out through the Get...Name accessors, so each subclass reports its own name.
		/// </summary>
		private static StructuredQName BEFORE;			
		private static StructuredQName AFTER;			
		private static StructuredQName UNTIL;			
		private static StructuredQName FROM;						


		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		protected internal abstract SequenceIterator compute(SequenceIterator si, FunctionItem fi, XPathContext xpc);

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		internal static bool MatchesItem(Item a, FunctionItem b, XPathContext c)
		{
			// Package-level entry point to the private test, so code elsewhere in the assembly can
			// run the test without reaching matches directly.
			return matches(a, b, c);
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		private static bool matches(Item a, FunctionItem b, XPathContext c)
		{
			// The test function is called with a one-element argument array that holds the item
			// itself.
			Sequence d = b.call(c, new Sequence[]
			{
				a
			});
			// The reply is reduced to its effective boolean value. So an empty sequence counts as
			// false and a sequence starting with a node counts as true.
			return ExpressionTool.effectiveBooleanValue(d.iterate());
		}

		/// <summary>
		/// The minimum and maximum are both 2, so each function takes exactly the input sequence
		/// and the test function.
		/// </summary>
		public override int getMinimumNumberOfArguments()
		{
			return 2;
		}

		public override int getMaximumNumberOfArguments()
		{
			return 2;
		}

		/// <summary>
		/// Returning true tells Saxon to accept the computed result without checking it against
		/// getResultType.
		/// </summary>
		public override bool trustResultType()
		{
			return true;
		}

		public override SequenceType[] getArgumentTypes()
		{
			// Argument 0 accepts any sequence. Argument 1 must be a function item that takes one
			// item and returns a single boolean.
			SequenceType[] array = new SequenceType[2];
			array[0] = SequenceType.ANY_SEQUENCE;
			SequenceType[] array2 = array;
			int num = 1;
			array2[num] = SequenceType.makeSequenceType(new SpecificFunctionType(new SequenceType[]
			{
				SequenceType.SINGLE_ITEM
			}, SequenceType.SINGLE_BOOLEAN), 16384);
			return array;
		}

		public override SequenceType getResultType(SequenceType[] suppliedArgumentTypes)
		{
			// The declared result reuses the primary item type of the supplied first argument. For
			// example, an input statically typed as elements yields a result typed as elements.
			return SequenceType.makeSequenceType(suppliedArgumentTypes[0].getPrimaryType(), 57344);
		}

		public override ExtensionFunctionCall makeCallExpression()
		{
			// Each call site gets a new SubsequenceTestCall bound to this definition object.
			return new SubsequenceTestCall(this);
		}

		internal static StructuredQName GetBeforeName()
		{
			return BEFORE;
		}

		internal static StructuredQName GetUntilName()
		{
			return UNTIL;
		}

		internal static StructuredQName GetFromName()
		{
			return FROM;
		}

		internal static StructuredQName GetAfterName()
		{
			return AFTER;
		}

		[Serializable]
		public class SubsequenceAfterFn : SubsequenceTestFn
		{
			public SubsequenceAfterFn()
			{
			}

			protected SubsequenceAfterFn(SerializationInfo A_1, StreamingContext A_2)
				: base(A_1, A_2)
			{
			}

			public override StructuredQName getFunctionQName()
			{
				return SubsequenceTestFn.GetAfterName();
			}

			protected internal override SequenceIterator compute(SequenceIterator input, FunctionItem test, XPathContext context)
			{
				// The mapper gets this function, the test and the dynamic context. The
				// ItemMappingIterator pulls items from the input on demand and passes each one
				// through the mapper.
				AfterItemMapper itemMappingFunction = new AfterItemMapper(this, test, context);
				return new ItemMappingIterator(input, itemMappingFunction);
			}
		}

		[Serializable]
		public class SubsequenceFromFn : SubsequenceTestFn
		{
			public SubsequenceFromFn()
			{
			}

			protected SubsequenceFromFn(SerializationInfo A_1, StreamingContext A_2)
				: base(A_1, A_2)
			{
			}

			public override StructuredQName getFunctionQName()
			{
				return SubsequenceTestFn.GetFromName();
			}

			protected internal override SequenceIterator compute(SequenceIterator input, FunctionItem test, XPathContext context)
			{
				// Built the same way as the subsequence-after result; only the mapper class
				// differs.
				FromItemMapper itemMappingFunction = new FromItemMapper(this, test, context);
				return new ItemMappingIterator(input, itemMappingFunction);
			}
		}

		[Serializable]
		public class SubsequenceUntilFn : SubsequenceTestFn
		{
			public SubsequenceUntilFn()
			{
			}

			protected SubsequenceUntilFn(SerializationInfo A_1, StreamingContext A_2)
				: base(A_1, A_2)
			{
			}

			public override StructuredQName getFunctionQName()
			{
				return SubsequenceTestFn.GetUntilName();
			}

			protected internal override SequenceIterator compute(SequenceIterator input, FunctionItem test, XPathContext context)
			{
				// Unlike the after and from variants, this mapper also receives the input iterator
				// itself, the same one the ItemMappingIterator reads from.
				UntilItemMapper itemMappingFunction = new UntilItemMapper(this, test, context, input);
				return new ItemMappingIterator(input, itemMappingFunction);
			}
		}

		[Serializable]
		public class SubsequenceBeforeFn : SubsequenceTestFn
		{
			public SubsequenceBeforeFn()
			{
			}

			protected SubsequenceBeforeFn(SerializationInfo A_1, StreamingContext A_2)
				: base(A_1, A_2)
			{
			}

			public override StructuredQName getFunctionQName()
			{
				return SubsequenceTestFn.GetBeforeName();
			}

			protected internal override SequenceIterator compute(SequenceIterator input, FunctionItem test, XPathContext context)
			{
				// Like subsequence-until, this mapper is also given the input iterator along with
				// the test and context.
				BeforeItemMapper itemMappingFunction = new BeforeItemMapper(this, test, context, input);
				return new ItemMappingIterator(input, itemMappingFunction);
			}
		}

		static SubsequenceTestFn()
		{
			// All four names share the saxon prefix and the Saxon namespace URI, and differ only
			// in the local part.
			BEFORE = new StructuredQName("saxon", NamespaceConstant.SAXON, "subsequence-before");
			AFTER = new StructuredQName("saxon", NamespaceConstant.SAXON, "subsequence-after");
			UNTIL = new StructuredQName("saxon", NamespaceConstant.SAXON, "subsequence-until");
			FROM = new StructuredQName("saxon", NamespaceConstant.SAXON, "subsequence-from");
		}

		public SubsequenceTestFn()
		{
		}

		/// <summary>
		/// Deserialization constructor that passes the serialized state straight to the base class.
		/// </summary>
		protected SubsequenceTestFn(SerializationInfo A_1, StreamingContext A_2)
			: base(A_1, A_2)
		{
		}
	}
}
