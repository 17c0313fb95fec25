/*
 * Wraps an XSD assertion as a facet of a simple type. Its value is the assertion's condition text,
 * and testing delegates to Assertion.test, which takes conversion rules. For that reason the
 * one-argument overrides of testAtomicValue and testListValue throw, and callers must use the
 * two-argument versions. The facet can also be written back out as an assert element or exposed as
 * a function item.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using com.weldelia.functions.hof;
using com.weldelia.schema;
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using ikvm.runtime;
using java.io;
using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;
using Exception = System.Exception;
namespace com.weldelia.schema
{
	[System.Serializable]
	public class AssertionFacet : Facet
	{
		/// <summary>
		/// The assertion that each test evaluates and serializeFacet writes out.
		/// </summary>
		internal Assertion assertion;

		public override string getName()
		{
			return "assertion";
		}

		[LineNumberTable(new byte[] { 159, 174, 104, 103 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AssertionFacet(Assertion assertion)
		{
			this.assertion = assertion;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(41)]
		public override string getValue()
		{
			return assertion.getConditionText();
		}

		[Throws(new string[] {"net.sf.saxon.type.SchemaException"})]
		public override void checkFacetRestriction(UserSimpleType type, SimpleType @base, SchemaCompiler compiler)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(68)]
		public override bool testAtomicValue(AtomicValue value)
		{
			// Evaluating the assertion needs ConversionRules, so this overload always throws;
			// callers must use the two-argument form.
			string message = "Validation context required";
			throw new UnsupportedOperationException(message);
		}

		[LineNumberTable(81)]
        [MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool testAtomicValue(AtomicValue value, ConversionRules validationContext)
		{
			// Passes only when Assertion.test returns null; any non-null result counts as failure.
			// The first argument is passed as null.
			return assertion.test(null, value, validationContext) == null;
		}

		[LineNumberTable(94)]
        [MethodImpl(MethodImplOptions.NoInlining)]
		public override bool testListValue(AtomicSequence value)
		{
			string message = "Validation context required";
			throw new UnsupportedOperationException(message);
		}

		[LineNumberTable(107)]
        [MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool testListValue(AtomicSequence value, ConversionRules rules)
		{
			// Applies the same null-means-pass rule to the whole list value at once.
			return assertion.test(null, value, rules) == null;
		}

		[LineNumberTable(new byte[] { 68, 107, 104, 144, 108, 102 })]
		[Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void serializeFacet(SchemaModelSerializer serializer)
		{
			// Writes an assert element, adding fixed="true" only when the facet is fixed, then
			// lets the assertion serialize its content inside before the element is closed.
			serializer.startElement("assert");
			if (isFixed())
			{
				serializer.emitAttribute("fixed", "true");
			}
			assertion.serialize(serializer);
			serializer.endElement();
		}

		[LineNumberTable(new byte[] { 79, 231, 78 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.om.FunctionItem getFacetAsFunctionItem()
		{
			AssertionFacetCallable anonymousFunction = new AssertionFacetCallable(this);
			// The function item is unnamed and takes one argument, which AssertionFacetCallable
			// answers.
			return new CallableFunctionItem((StructuredQName)null, 1, anonymousFunction, net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}

		[HideFromJava]
	    protected AssertionFacet(SerializationInfo info, StreamingContext context) : base(info, context)
	    {
	    }
	}
}
