using System;
using com.weldelia.ee.schema;
using net.sf.saxon;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using IKVM.Attributes;

namespace com.weldelia.ee
{
namespace validate
{
using Receiver = net.sf.saxon.@event.Receiver;

	/// <summary>
	/// This class validates the content of an element against a complex type where the content is declared
	/// to be empty.
	/// <p>This ContentValidator is used when all the following conditions are true:</p>
	/// <ul>
	/// <li>The content type is "EMPTY"</li>
	/// <li>There is no "open" wildcard</li>
	/// </ul>
	/// No child element events are expected. Any for which this implementation is nevertheless invoked
	/// arise because the element used xsi:type to specify "any" as the actual type, and we can't deal
	/// with that in the usual way.
	/// </summary>
	public class EmptyContentValidator : AttributeValidator {

	private bool allowTextNodes;
	private Location locationId;
	// identifies the location of the outermost element around this validator, for error reporting
	// we can't keep a Location object because the "current location" gets clobbered
	private FastStringBuffer buffer;
	private SchemaType schemaType;

	/// <summary>
	/// Create an EmptyContentValidator
	/// </summary>
	/// <param name="type">the complex type object</param>
	/// <param name="next">the next receiver in the pipeline</param>

	public EmptyContentValidator(UserComplexType type, Receiver next)
	: base(next) {
		this.schemaType = type;
		AttributeGroupDecl attGroup = type.getCombinedAttributeGroup();
		setAttributeGroup(attGroup);
		// Text is accepted only for mixed content; otherwise any character data breaks the empty
		// content model.
		allowTextNodes = type.isMixedContent();
		setAnnotation(type);
	}

	public override SchemaType getSchemaType()  {
		return schemaType;
	}

	/// <summary>
	/// Callback interface for SAX: character data
	/// </summary>

	public override void characters(java.lang.CharSequence chars, Location locationId, int properties)  {
		// The nil check runs before the mixed-content test, so text in a nil element is checked
		// whether or not text is otherwise allowed.
		checkNoCharactersWhenNil(locationId);
		if (allowTextNodes) {
			// In mixed content, accumulate character data to check fixed values against.
			ElementDecl element = getElementDeclaration();
			if (element != null) {
				if (element.getFixedValue() != null || element.getDefaultValueLexicalForm() != null) {
					// Text is buffered only when a fixed or default value exists, so a null buffer
					// later means either no text arrived or there was nothing to check.
					if (buffer == null) {
						buffer = new FastStringBuffer(chars.length());
					}
					buffer.append(chars);
				}
			}
		} else {
			string message = "Character data is not allowed: " + getContainingElementName() + " has an empty content model";
			ValidationFailure err = new ValidationFailure(message);
			err.setConstraintReference(1, "cvc-complex-type", "2.1");
			err.setSchemaType(getSchemaType());
			reportValidationError(err, true, locationId);
		}
		// Character data is forwarded even after an error is reported, so the pipeline keeps
		// running.
		nextReceiver.characters(chars, locationId, properties);
	}

	protected internal override ContentValidator getChildValidator()  {
		return new AnyTypeValidator(getNextReceiver());
	}

	/// <summary>
	/// Handle an element of content.
	/// </summary>
	/// <param name="nameCode">name code of the element</param>
	/// <param name="typeCode">type annotation of the element</param>
	/// <param name="location">provides information about the element location</param>
	public override void startElement(NodeName nameCode, SchemaType typeCode, Location location, int properties)
	{ // Reached for start element event
		// The location is saved here because the nil and fixed-value error in endElement reports
		// against it.
		this.locationId = location.saveLocation() // Record this; we can't keep a Location object because the "current location" gets clobbered
		   ;
		string message = "Invalid child element " + net.sf.saxon.trans.Err.wrap(nameCode.getDisplayName(), net.sf.saxon.trans.Err.ELEMENT) + ", " + getContainingElementName() + " has an empty content model";
		ValidationFailure err = new ValidationFailure(message);
		err.setConstraintReference(1, "cvc-complex-type", "2.1");
		err.setSchemaType(getSchemaType());
		reportValidationError(err, true, location);
		// Once a child element appears, the earlier text no longer represents the whole content,
		// so it is discarded rather than compared with a fixed or default value.
		buffer = null;                  // forget any accumulated character data
		// Do as lax validation as possible.
		SchemaType anyType = net.sf.saxon.type.AnyType.getInstance();
		// The child is passed on with the type replaced by xs:anyType, so validation can continue
		// laxly after the error has been reported.
		base.startElement(nameCode, anyType, location, properties);
	}

	/// <summary>
	/// Handle end tag events
	/// </summary>
	/// <exception cref="net.sf.saxon.trans.XPathException">if validation fails</exception>

	public override void endElement()  {
		// A nil element must not have a fixed value, and takes no default or fixed value.
		if (isNil()) {
			ElementDecl element = getElementDeclaration();
			if (element != null && element.getFixedValue() != null) {
				string message = "An element with xsi:nil='true' must not have a fixed value";
				ValidationFailure err = new ValidationFailure(message);
				err.setConstraintReference(1, "cvc-elt", "3.2.2");
				err.setSchemaType(getSchemaType());
				reportValidationError(err, true, locationId);
			}
		}
		if (allowTextNodes && !isNil()) {
			ElementDecl element = getElementDeclaration();
			if (element != null) {
				string defaultValue = element.getDefaultValueLexicalForm();
				string fixedValue = element.getFixedValueLexicalForm();
				// An absent or empty buffer means the element had no text, so the default value is
				// sent down the pipeline as if it were the content. A default takes precedence
				// over a fixed value here.
				if (defaultValue != null && (buffer == null || buffer.isEmpty())) {
					characters(defaultValue, net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION, 0);
				} else if (fixedValue != null) {
					if (buffer == null || buffer.isEmpty()) {
						characters(fixedValue, net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION, 0);
					} else if (!buffer.toString().Equals(fixedValue)) {
						string message = "The content " + net.sf.saxon.trans.Err.wrap(buffer, net.sf.saxon.trans.Err.VALUE) + " of " + getContainingElementName() + 
						        " does not match the fixed value " + net.sf.saxon.trans.Err.wrap(fixedValue, net.sf.saxon.trans.Err.VALUE);
						ValidationFailure err = new ValidationFailure(message);
						err.setConstraintReference(1, "cvc-elt", "5.2.2.2");
						err.setSchemaType(getSchemaType());
						reportValidationError(err, true, getContainingElementLocationId());
					}
				}
			}
		}
		// The base class completes its end-of-element processing only after any substituted
		// default or fixed text has been emitted.
		base.endElement();
	}

	}
}
}
