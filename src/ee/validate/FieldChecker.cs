/*
 * Converts the content of each node selected by an identity-constraint field into a typed atomic
 * value and passes it to the parent watch, which stores it at a fixed column of a shared row
 * array. Attributes arrive through notifySelectedAttribute and are converted at once. Elements
 * arrive as streamed events: startElement arms a text buffer, characters appends the element's own
 * text, and endElement converts that text using the element's type annotation. A depth counter
 * shared by these event methods pairs each end with its start and rejects a matched element that
 * has child elements.
 */
using System;
using System.Diagnostics;
using IKVM.Attributes;
using System.Runtime.CompilerServices;

namespace com.weldelia.ee.validate
{
	using Configuration = net.sf.saxon.Configuration;
	using Pattern = net.sf.saxon.pattern.Pattern;
	using Location = net.sf.saxon.expr.parser.Location;
	using NamespaceResolver = net.sf.saxon.om.NamespaceResolver;
	using NodeName = net.sf.saxon.om.NodeName;
	using AtomicSequence = net.sf.saxon.om.AtomicSequence;
	using ConversionRules = net.sf.saxon.lib.ConversionRules;
	using XPathException = net.sf.saxon.trans.XPathException;
	using StringConverter = net.sf.saxon.type.StringConverter;
	using AtomicType = net.sf.saxon.type.AtomicType;
	using AnySimpleType = net.sf.saxon.type.AnySimpleType;
	using BuiltInAtomicType = net.sf.saxon.type.BuiltInAtomicType;
	using ComplexType = net.sf.saxon.type.ComplexType;
	using SchemaType = net.sf.saxon.type.SchemaType;
	using SimpleType = net.sf.saxon.type.SimpleType;
	using UType = net.sf.saxon.type.UType;
	using ValidationException = net.sf.saxon.type.ValidationException;
	using ValidationFailure = net.sf.saxon.type.ValidationFailure;
	using FastStringBuffer = net.sf.saxon.tree.util.FastStringBuffer;
	using StringValue = net.sf.saxon.value.StringValue;
	using UntypedAtomicValue = net.sf.saxon.value.UntypedAtomicValue;
	using FleetingNode = com.weldelia.ee.stream.om.FleetingNode;
	using UserAtomicType = com.weldelia.ee.schema.UserAtomicType;
	using EnumerationFacetSet = com.weldelia.ee.schema.EnumerationFacetSet;
	using CharSequence = java.lang.CharSequence;

	/*
	 * This class (FieldChecker) checks a field value against a specific xs:field of an identity-constraint. Each
	 * time a qualifying element or attribute is found, it notifies its typed value to the SelectorWatch
	 * that is looking for identity-constraint matches.
	 */


	public class FieldChecker : Checker
	{
		// Static set-up hook that callers invoke before the first use of the class; this class has none.
		public static void ClassInit()
		{
		}

		/// <summary>
		/// Receives every computed value, together with currentRow and column, through
		/// addFieldValue.
		/// </summary>
		private SelectorWatch parentWatch;
		/// <summary>
		/// Stays null until setNamespaceResolver is called, and is passed as is to getTypedValue
		/// for namespace-sensitive and non-atomic simple types.
		/// </summary>
		private NamespaceResolver namespaceResolver;
		private AtomicSequence[] currentRow;
		private int column;
		/// <summary>
		/// When false, element events only move depth and never produce a value.
		/// </summary>
		private bool matchElements;
		/// <summary>
		/// Set by a matching startElement and cleared only by close.
		/// </summary>
		private bool active = false;
		private bool nillableElement = false;
		private NodeName elementName;
		private SchemaType elementType;
		/// <summary>
		/// Collects the text of the matched element and is emptied at each matching startElement.
		/// </summary>
		private FastStringBuffer buffer = new FastStringBuffer(64);
		private Location textLocationId = null;

		/// <summary>
		/// Counts open elements since this checker started: it is 1 while inside the matched
		/// element and 2 or more inside any child.
		/// </summary>
		internal int depth = 0;

		[LineNumberTable(new byte[] { 7, 232, 40, 103, 167, 109, 103, 231, 83, 103, 103, 104, 118 })]
		public FieldChecker(SelectorWatch parentWatch, Pattern selection, AtomicSequence[] currentRow, int column)
		{
			this.parentWatch = parentWatch;
			this.currentRow = currentRow;
			this.column = column;
			// True only when the selection pattern's item types can include elements.
			this.matchElements = selection.getUType().overlaps(UType.ELEMENT);
		}

		public virtual void setNamespaceResolver(NamespaceResolver resolver)
		{
			namespaceResolver = resolver;
		}

		[LineNumberTable(new byte[] { 34, 103, 104, 105, 139, 113, 140, 103, 103, 103, 140, 110 }), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void startElement(NodeName nameCode, SchemaType typeCode, Location location, int properties)
		{
			nillableElement = false;
			if (matchElements) {
				// Example: the first startElement sees depth 0, arms the buffer and leaves depth
				// at 1. A child startElement then sees depth 1 and raises the failure.
				if (depth > 0) {
					ValidationFailure e = new ValidationFailure(
						"An element participating as a field in a constraint cannot have child elements");
					e.setConstraintReference(1, "cvc-identity-constraint", "3");
					throw e.makeException();
				}

				elementType = typeCode;
				elementName = nameCode;
				active = true;
				// Clears text left over from an earlier match so it does not leak into this value.
				buffer.setLength(0);
			}

			depth++;
		}

		[LineNumberTable(new byte[] {
			63, 103, 103, 108, 103, 242, 71, 104, 127, 16, 171, 109, 116, 127, 2, 136, 119, 100,
			176, 98, 223, 31, 2, 98, 141, 159, 23
		}), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public virtual void notifySelectedAttribute(FleetingNode attribute, Location locationId)
		{
			Configuration config = getConfiguration();
			ConversionRules rules = config.getConversionRules();
			SimpleType simpleType = (SimpleType) attribute.getSchemaType();
			string actualValue = attribute.getStringValue();

			// A plain xs:string type skips conversion entirely.
			if (simpleType.Equals(BuiltInAtomicType.STRING)) {
				parentWatch.addFieldValue(currentRow, column, StringValue.makeStringValue(actualValue), false, locationId);
			} else {
				AtomicSequence value;
				// Conversion errors are rethrown as ValidationException, so they surface as
				// validation failures.
				try {
					if (simpleType.isNamespaceSensitive()) {
						value = simpleType.getTypedValue(actualValue, namespaceResolver, rules);
					} else {
						if (simpleType.isAtomicType()) {
							AtomicType from = ((AtomicType) simpleType).getPrimitiveItemType();
							StringConverter converter = from.getStringConverter(getConfiguration().getConversionRules());
							value = converter.convertString(actualValue).asAtomic();
							// For a user atomic type with an enumeration facet, the converted
							// value is replaced by the facet's shared instance of that value.
							if (simpleType is UserAtomicType) {
								EnumerationFacetSet facet = (EnumerationFacetSet) ((UserAtomicType) simpleType).getFacet(typeof(EnumerationFacetSet));
								if (facet != null) {
									value = facet.getSharedInstance(value);
								}
							}
						} else {
							value = simpleType.getTypedValue(actualValue, namespaceResolver, rules);
						}
					}
				} catch (XPathException e) {
					throw new ValidationException(e);
				}

				// Attribute values always report the nil flag as false.
				parentWatch.addFieldValue(currentRow, column, value, false, locationId);
			}
		}

		[LineNumberTable(new byte[] { 159, 101, 106, 121, 156, 115, 103 }), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void characters(CharSequence chars, Location locationId, int properties)
		{
			CharSequence content = chars;
			// Only text that sits directly inside the matched element is kept; depth 2 or more
			// belongs to a child, and startElement has already rejected that case.
			if (active && matchElements && depth == 1) {
				buffer.append(content);
			}

			// Both fields are overwritten by each text event, so the last event before endElement
			// decides the flag and the location that are reported.
			nillableElement = (properties & 512) != 0;
			textLocationId = locationId;
		}

		// Test whether the field value results in a constraint violation.
		[LineNumberTable(new byte[] {
			123, 159, 3, 135, 107, 159, 12, 99, 107, 205, 143, 181, 127, 12, 114, 173, 118, 159,
			2, 127, 7, 110, 116, 42, 159, 4, 191, 0, 110, 116, 127, 4, 137, 120, 100, 174, 130,
			116, 42, 222, 159, 32, 110
		}), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void endElement()
		{
			if (active && matchElements && depth == 1) {
				SchemaType eType = elementType;

				AtomicSequence value;
				// With no annotation, or an anySimpleType annotation, the raw text is reported as
				// untypedAtomic.
				if (eType == null || eType is AnySimpleType) {
					value = new UntypedAtomicValue(buffer.ToString());
				} else {
					// A complex type with simple content is unwrapped to its content type. Any
					// other complex type is rejected, because a field must hold a simple value.
					if (eType is ComplexType) {
						if (((ComplexType) eType).isSimpleContent()) {
							eType = ((ComplexType) eType).getSimpleContentType();
						} else {
							ValidationFailure inappType = new ValidationFailure("The value of a field participating in an identity constraint must have a simple type, or a complex type with simple content. Element " + elementName.getDisplayName() + " has type " + eType.getDescription());
							inappType.setConstraintReference(1, "cvc-identity-constraint", "3");
							throw inappType.makeException();
						}
					}

					Debug.Assert(eType != null);

					// Types are compared by fingerprint, so only xs:string itself takes this
					// shortcut.
					if (eType.getFingerprint() == net.sf.saxon.om.StandardNames.XS_STRING) {
						value = StringValue.makeStringValue(buffer.ToString());
					} else if (((SimpleType) eType).isNamespaceSensitive()) {
						value = ((SimpleType) eType).getTypedValue(buffer, namespaceResolver, getConfiguration().getConversionRules());
					} else if (eType.isAtomicType()) {
						AtomicType from = ((AtomicType) eType).getPrimitiveItemType();
						StringConverter converter = from.getStringConverter(getConfiguration().getConversionRules());
						value = converter.convertString(buffer).asAtomic();
						if (eType is UserAtomicType) {
							EnumerationFacetSet facet = (EnumerationFacetSet) ((UserAtomicType) eType).getFacet(typeof(EnumerationFacetSet));
							if (facet != null) {
								value = facet.getSharedInstance(value);
							}
						}
					} else {
						value = ((SimpleType) eType).getTypedValue(buffer, namespaceResolver, getConfiguration().getConversionRules());
					}
				}

				// The flag and location come from the last characters call for this element.
				parentWatch.addFieldValue(currentRow, column, value, nillableElement, textLocationId);
			}

			// Runs on every endElement, matched or not, so depth stays paired with startElement.
			depth--;
		}

		public override void close()
		{
			// After close, endElement no longer reports values, although depth is still tracked.
			active = false;
		}

		public override bool usesTypeAnnotations()
		{
			// Returning true requests type annotations, because startElement reads the element's
			// type from typeCode.
			return true;
		}
	}
}
