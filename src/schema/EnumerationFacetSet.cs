/*
 * Holds the permitted values of an enumeration facet in three collections: typed values, their
 * schema-comparable keys in a hash set, and the lexical strings. Each addEnumerationValue call
 * appends to all three, so the two lists stay aligned by index. Validation via testAtomicValue and
 * testListValue consults only the key set, while getValue and serializeFacet walk the typed list
 * in insertion order. getFacetAsFunctionItem wraps the facet in a one-argument function item
 * backed by EnumerationFacetCallable.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using com.weldelia.functions.hof;
using IKVM.Attributes;
using IKVM.Runtime;
using java.io;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.util;
using StackTraceElement = java.lang.StackTraceElement;
namespace com.weldelia.schema
{
	[Serializable]
	public class EnumerationFacetSet : Facet
	{
		/// <summary>
		/// Keys compared by schema equality; duplicates collapse here, while both lists keep every
		/// added entry, so a list can be longer than this set.
		/// </summary>
		[Signature("Ljava/util/HashSet<Ljava/lang/Comparable;>;")]
		internal java.util.HashSet allowedValues;

		/// <summary>
		/// One entry per addEnumerationValue call in call order, at the same index as the matching
		/// string in stringValues.
		/// </summary>
		[Signature("Ljava/util/List<Lnet/sf/saxon/om/AtomicSequence;>;")]
		internal java.util.List allowedTypedValues;

		[Signature("Ljava/util/List<Ljava/lang/String;>;")]
		internal java.util.List stringValues;

		/// <summary>Return the name of the facet, in this case "enumeration"</summary>
		public override string getName()
		{
			return "enumeration";
		}

		[LineNumberTable(new byte[] { 159, 167, 232, 71, 237, 69, 237, 70 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public EnumerationFacetSet()
		{
			this.allowedValues = new java.util.HashSet(20);
			this.allowedTypedValues = new java.util.ArrayList(20);
			this.stringValues = new java.util.ArrayList(20);
		}

		[LineNumberTable(new byte[] { 13, 109, 114, 141 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void addEnumerationValue(AtomicSequence val, string stringValue)
		{
			this.allowedTypedValues.add((object)val);
			java.util.HashSet obj = this.allowedValues;
			// The schema-comparable key, not the lexical string, is what testAtomicValue and
			// testListValue later look up, so a value matches when its key equals a stored key
			// even if its spelling differs.
			java.lang.Comparable schemaComparable = val.getSchemaComparable();
			obj.add((object)schemaComparable);
			this.stringValues.add((object)stringValue);
		}

		[LineNumberTable(new byte[] { 24, 104, 127, 1, 108, 107, 98, 110 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string getValue()
		{
			FastStringBuffer fastStringBuffer = new FastStringBuffer(64);
			java.util.Iterator iterator = this.allowedTypedValues.iterator();
			while (true)
			{
				if (!iterator.hasNext())
				{
					break;
				}
				AtomicSequence atomicSequence = (AtomicSequence)iterator.next();
				fastStringBuffer.append(atomicSequence.getStringValue());
				fastStringBuffer.append(", ");
			}
			// Drops the separator appended after the last value, e.g. values a and b build "a, b,
			// " and return "a, b".
			fastStringBuffer.setLength(fastStringBuffer.length() - 2);
			return fastStringBuffer.toString();
		}

		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public override void checkFacetRestriction(UserSimpleType type, SimpleType @base, SchemaCompiler compiler)
		{
		}

		[LineNumberTable((ushort)103)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool testAtomicValue(AtomicValue value)
		{
			java.util.HashSet hashSet = this.allowedValues;
			java.lang.Comparable schemaComparable = value.getSchemaComparable();
			return hashSet.contains((object)schemaComparable);
		}

		[LineNumberTable((ushort)114)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool testListValue(AtomicSequence value)
		{
			// A list value is matched as one whole sequence key, so the enumeration entry must be
			// a sequence with an equal key, not merely contain each item.
			java.util.HashSet obj = this.allowedValues;
			java.lang.Comparable schemaComparable = value.getSchemaComparable();
			return obj.contains((object)schemaComparable);
		}

		[LineNumberTable(new byte[] { 75, 127, 1, 105, 130, 98 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string getSharedInstance(string value)
		{
			// Linear scan over the stored strings; when one is equal, that stored instance is
			// returned instead of the argument, otherwise the argument itself comes back.
			java.util.Iterator iterator = this.stringValues.iterator();
			while (true)
			{
				if (!iterator.hasNext())
				{
					break;
				}
				string text = (string)iterator.next();
				if (java.lang.String.instancehelper_equals(text, (object)value))
				{
					return text;
				}
			}
			return value;
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(new byte[]
		{
			88, 127, 4, 107, 98, 135, 109, 100, 130, 105,
			110, 110, 106, 130, 98, 113, 99, 144, 102, 101
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void serializeFacet(SchemaModelSerializer serializer)
		{
			java.util.Iterator iterator = this.allowedTypedValues.iterator();
			while (true)
			{
				if (!iterator.hasNext())
				{
					break;
				}
				AtomicSequence sequence = (AtomicSequence)iterator.next();
				serializer.startElement("enumeration");
				// Flag set to 1 once any item in this enumeration value is a qualified name.
				int num = 0;
				SequenceIterator sequenceIterator = sequence.iterate();
				AtomicValue atomicValue;
				while (true)
				{
					atomicValue = (AtomicValue)sequenceIterator.next();
					if (atomicValue == null)
					{
						break;
					}
					// Only qualified-name items carry a prefix and namespace URI, which are
					// declared on the element so the prefixed lexical value can be resolved when
					// read back.
					if (!(atomicValue is QualifiedNameValue))
					{
						continue;
					}
					string prefix = ((QualifiedNameValue)atomicValue).getPrefix();
					string namespaceURI = ((QualifiedNameValue)atomicValue).getNamespaceURI();
					serializer.declareNamespace(prefix, namespaceURI);
					num = 1;
				}
				serializer.emitAttribute("value", sequence.getStringValue());
				if (num != 0)
				{
					// Marks values whose lexical form depends on the namespace declarations
					// emitted above.
					serializer.emitAttribute("namespaceSensitive", "true");
				}
				serializer.endElement();
			}
		}

		[LineNumberTable(new byte[] { 114, 231, 84 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override FunctionItem getFacetAsFunctionItem()
		{
			EnumerationFacetCallable callable = new EnumerationFacetCallable(this);
			// No function name, arity 1, with the generic schema-component function type.
			return new CallableFunctionItem((StructuredQName)null, 1, (Callable)callable, SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}

		[HideFromJava]
		protected EnumerationFacetSet(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
