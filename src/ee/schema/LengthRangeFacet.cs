/*
 * Holds the state and behaviour shared by the length-family facets: a non-negative requiredLength,
 * set from schema text or directly, and the measuring of an atomic value before the subclass's
 * testLength judges it. Strings are measured in characters, hexBinary and base64Binary values in
 * octets, and QName-family values pass without being measured. The nested callable lets the facet
 * be queried as a function item by property name.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using com.weldelia.functions.hof;
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using ikvm.runtime;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using Exception = System.Exception;
namespace com.weldelia.ee.schema
{
	[System.Serializable]
	public abstract class LengthRangeFacet : Facet
	{
		/// <summary>
		/// The facet's bound; both setters reject negative values.
		/// </summary>
		internal int requiredLength;

		public abstract override bool testLength(int actualLength);

		[LineNumberTable(new byte[] { 1, 215, 226, 61, 97, 191, 61, 105, 191, 61 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] {"net.sf.saxon.type.SchemaException"})]
		public virtual void setValue(string value)
		{
			// Parses the lexical facet value, so "12" gives 12. Text such as "abc", or a number
			// outside int range, raises NumberFormatException and is reported as a SchemaException
			// naming the facet.
			try
			{
				requiredLength = Integer.parseInt(value);
			}
			catch (NumberFormatException)
			{
				string message = new StringBuilder().append("Value of ").append(this.getName()).append(" facet ").append(net.sf.saxon.trans.Err.wrap(value, 4)).append(" is not an integer").toString();
				throw new SchemaException(message);
			}
			// The sign test comes after parsing, so text such as "-1" parses and is then rejected
			// here.
			if (requiredLength < 0)
			{
				string message = new StringBuilder().append("Value of ").append(this.getName()).append(" facet ").append(net.sf.saxon.trans.Err.wrap(value, 4)).append(" must be a positive integer").toString();
				throw new SchemaException(message);
			}
		}

		[LineNumberTable(19)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LengthRangeFacet()
		{
		}

		[LineNumberTable(24)]
        [MethodImpl(MethodImplOptions.NoInlining)]
		public override string getValue()
		{
			// Renders the bound as decimal text, so 7 becomes "7".
			return new StringBuilder().append("").append(requiredLength).toString();
		}

		public override long toLong()
		{
			return (long)requiredLength;
		}

		[LineNumberTable(new byte[] { 159, 179, 100, 144, 103 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void setNumericValue(int value)
		{
			// Unlike setValue, a negative value here raises IllegalArgumentException rather than
			// SchemaException, and requiredLength is left unchanged.
			if (value >= 0)
			{
				requiredLength = value;
				return;
			}
			string message = "length facet < 0";
			throw new IllegalArgumentException(message);
		}

		[LineNumberTable(new byte[] { 23, 104, 116, 104, 116, 104, 116, 104, 130 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
		public override bool testAtomicValue(AtomicValue value)
		{
			if (value is StringValue)
			{
				// String values are measured with getStringLength, so the length counts
				// characters.
				return testLength(((StringValue)value).getStringLength());
			}
			if (value is HexBinaryValue)
			{
				return testLength(((HexBinaryValue)value).getLengthInOctets());
			}
			if (value is Base64BinaryValue)
			{
				return testLength(((Base64BinaryValue)value).getLengthInOctets());
			}
			// QName-family values always satisfy the facet without being measured.
			if (value is QualifiedNameValue)
			{
				return true;
			}
			// Any other atomic class reaching a length facet is treated as an internal error, not
			// a validation failure.
			string message = "Length facet found on unexpected type";
			throw new AssertionError(message);
		}

		[LineNumberTable(new byte[] { 45, 231, 80 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.om.Function getFacetAsFunctionItem()
		{
			LengthRangeFacetCallable anonymousFunction = new LengthRangeFacetCallable(this);
			return new net.sf.saxon.functions.CallableFunction(1, anonymousFunction, net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}

		internal sealed class LengthRangeFacetCallable : Callable
		{
			private readonly LengthRangeFacet facet;

			internal LengthRangeFacetCallable(LengthRangeFacet facet)
			{
				this.facet = facet;
			}

			public Sequence call(XPathContext context, Sequence[] args)
			{
				// The one argument names the property wanted.
				switch (args[0].head().getStringValue())
				{
				// "class" gives the facet name, "implementation" wraps the facet object itself,
				// "value" gives requiredLength as a nonNegativeInteger, and any other name yields
				// the empty sequence.
				case "class":
					return new StringValue(facet.getName());
				case "implementation":
					return new ObjectValue(facet);
				case "value":
					return new Int64Value(facet.requiredLength, BuiltInAtomicType.NON_NEGATIVE_INTEGER, false);
				default:
					return EmptySequence.getInstance();
				}
			}
		}
	}
}
