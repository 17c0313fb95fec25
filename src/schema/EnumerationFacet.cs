/*
 * Represents one XSD enumeration value: the raw lexical string, the namespace bindings in scope
 * for resolving QName values, and a typed value computed once and cached. Schema compilation calls
 * checkFacetRestriction to confirm the string is valid for the base type. It does this by typed
 * conversion for a user atomic base and through validateContent otherwise. Matching instance
 * values against the enumeration is not done here, since testAtomicValue accepts everything.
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
namespace com.weldelia.schema
{
	[System.Serializable]
	public class EnumerationFacet : Facet
	{
		private string value;

		/// <summary>
		/// Cached result of converting value; it stays null until getTypedValue first succeeds.
		/// </summary>
		private AtomicSequence typedValue;

		/// <summary>
		/// Namespace bindings for resolving prefixes in enumeration values; null unless
		/// setNamespaceContext is called.
		/// </summary>
		internal NamespaceResolver namespaceContext;

		[LineNumberTable(new byte[] { 159, 163, 232, 73 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public EnumerationFacet()
		{
			this.namespaceContext = null;
		}

		public virtual void setValue(string value)
		{
			this.value = value;
		}

		public virtual void setNamespaceContext(NamespaceResolver map)
		{
			namespaceContext = map;
		}

		public override string getValue()
		{
			return value;
		}

		[LineNumberTable(new byte[] { 36, 104, 167, 127, 14, 127, 2, 98 })]
		[Throws(new string[] {"net.sf.saxon.type.SchemaException", "net.sf.saxon.type.UnresolvedReferenceException"})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual AtomicSequence getTypedValue(SimpleType type, ConversionRules rules)
		{
			// Once the cache is filled, later calls return it and ignore the type and rules passed
			// in. A failed conversion leaves the cache null, so the next call tries again.
			if (typedValue != null)
			{
				return typedValue;
			}
			try
			{
				typedValue = type.getTypedValue(getValue(), namespaceContext, rules);
				return typedValue;
			}
			catch (net.sf.saxon.trans.XPathException xe)
			{
				// Conversion errors are rewrapped as SchemaException so that schema compilation
				// reports them.
				throw new SchemaException(xe);
			}
		}

		public override string getName()
		{
			return "enumeration";
		}

		public virtual NamespaceResolver getNamespaceContext()
		{
			return namespaceContext;
		}

		[LineNumberTable(new byte[] { 57, 172, 103, 172, 104, 174, 112, 144, 127, 10, 100, 223, 75 })]
		[Throws(new string[] {"net.sf.saxon.type.SchemaException", "net.sf.saxon.type.UnresolvedReferenceException"})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void checkFacetRestriction(UserSimpleType type, SimpleType @base, SchemaCompiler compiler)
		{
			ConversionRules cr = type.getConfiguration().getConversionRules();
			// Notation names must resolve against the schema being compiled, so that notation set
			// is placed on the object returned by copy() rather than on the configuration's own
			// rules object.
			cr = cr.copy();
			cr.setNotationSet(compiler.getPreparedSchema());
			if (@base is UserAtomicType)
			{
				// For a user atomic base the conversion itself is the check. Any failure surfaces
				// from getTypedValue as a SchemaException, and success also fills the cache.
				getTypedValue(@base, cr);
			}
			else
			{
				// A namespace-sensitive base such as QName cannot be checked without prefix
				// bindings, so a missing context is a schema error.
				if (namespaceContext == null && @base.isNamespaceSensitive())
				{
					string message = "No namespace context available for checking enumeration QName";
					throw new SchemaException(message);
				}
				// validateContent returns null on success, or a ValidationFailure whose message is
				// appended to the error.
				ValidationFailure valErr = @base.validateContent(getValue(), namespaceContext, cr);
				if (valErr != null)
				{
					string message = new StringBuilder().append("Enumeration value ").append(net.sf.saxon.trans.Err.wrap(this.value)).append(" is not permitted by the base type ").append(((SchemaType)@base).getDescription()).append(": ").append(valErr.getMessage()).toString();
					throw new SchemaException(message);
				}
			}
		}

		public override bool testAtomicValue(AtomicValue value)
		{
			// Membership is not checked by this facet, so any value is accepted.
			return true;
		}

		[LineNumberTable(154)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.om.FunctionItem getFacetAsFunctionItem()
		{
			throw new UnsupportedOperationException();
		}

		[HideFromJava]
	    protected EnumerationFacet(SerializationInfo info, StreamingContext context) : base(info, context)
	    {
	    }
	}
}
