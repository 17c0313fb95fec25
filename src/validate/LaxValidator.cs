/*
 * Validates an element's content laxly: each child element is handled through whatever global
 * element declaration the configuration holds for its name, and each attribute through the
 * matching global attribute declaration. Attribute values that fail their declared type, or that
 * differ from a fixed value, are reported without throwing and still passed on. A nil flag set in
 * attribute() makes later child elements and non-whitespace text errors. That ordering relies on
 * attributes arriving before content.
 */
using com.weldelia.schema;
using java.lang;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.validate
{
    public class LaxValidator : ContentValidator
	{
		public LaxValidator(Receiver next)
			: base(next)
		{
		}
  
		public override SchemaType getSchemaType()
		{
			// No single type governs lax content.
			return null;
		}

		public override void startElement(NodeName nameCode, SchemaType typeCode, int locationId, int properties)
		{
			int code = nameCode.allocateNameCode(getNamePool());
			ElementDecl decl = (ElementDecl)getConfiguration().getElementDeclaration(code & 0xFFFFF);
			makeChildValidator(decl, code, locationId, 2);
			// nil is only ever set by attribute(), which runs before any child, so this rejects
			// the first child of a nil element.
			if (nil)
			{
				ValidationException ex = new ValidationException("No child elements are allowed when xsi:nil is true");
				ex.setConstraintReference(1, "cvc-elt", "3.2.1");
				ex.setSchemaType(getSchemaType());
				reportValidationError(ex, throwException: true, locationId);
			}
			SchemaType actual = childValidator.getAnnotation();
			base.startElement(nameCode, actual, locationId, properties);
		}

		protected internal override ContentValidator getChildValidator()
		{
			return childValidator;
		}

		public override void attribute(NodeName attName, SimpleType typeCode, CharSequence value, int locationId, int properties)
		{
			int fprint = attName.allocateNameCode(getNamePool()) & 0xFFFFF;
			if (fprint == 642)
			{
				// A nillability of 2 rejects the nil attribute outright. Any other nonzero value
				// lets a trimmed "true" or "1" set nil. A value of 0 accepts the attribute but
				// never sets nil.
				if (getNillability() == 2)
				{
					ValidationException ex = new ValidationException("The element is not nillable, so xsi:nil must not be present");
					ex.setConstraintReference(1, "cvc-elt", "3.1");
					ex.setSchemaType(getSchemaType());
					reportValidationError(ex, throwException: true, locationId);
				}
				string sv = Whitespace.trim(value);
				if (getNillability() != 0 && (sv.Equals("true") || sv.Equals("1")))
				{
					nil = true;
				}
			}
			// Undeclared attributes, and attributes whose values fail validation, keep the untyped
			// atomic annotation.
			SimpleType atType = BuiltInAtomicType.UNTYPED_ATOMIC;
			AttributeDecl decl = (AttributeDecl)getConfiguration().getAttributeDeclaration(fprint);
			if (decl != null)
			{
				SimpleType simpleType = decl.getSimpleType();
				NamespaceResolver resolver = getNamespaceResolver();
				ConversionRules rules = getConfiguration().getConversionRules();
				ValidationFailure err = simpleType.validateContent(value, resolver, rules);
				if (err != null)
				{
					err.setConstraintReference(1, "cvc-complex-type", "3");
					ValidationException ex2 = err.makeException();
					ex2.setSchemaType(simpleType);
					// Passing false means reporting is requested without throwing, so processing
					// continues to the base attribute call.
					reportValidationError(ex2, throwException: false, locationId);
				}
				else
				{
					if (simpleType is UserAtomicType)
					{
						UserAtomicType userType = (UserAtomicType)simpleType;
						// The value is swapped for the user type's shared instance before the
						// fixed-value test and forwarding.
						value = userType.getSharedInstance(value.toString());
					}
					atType = simpleType;
					NamespaceResolver res = getNamespaceResolver();
					if (!decl.testFixedValue(value, res))
					{
						AtomicSequence av = decl.getFixedValue();
                        ValidationException tex = new ValidationException("The actual value " + Err.wrap(value, 4) + " of attribute " + Err.wrap(attName.getDisplayName(), 2) + " does not match the required fixed value " + ((av is AtomicValue) ? Err.wrap(av.getStringValue(), 4) : ""));
					    tex.setConstraintReference(1, "cvc-au", "0");
						tex.setSchemaType(simpleType);
						// A fixed-value mismatch is also non-throwing, and the attribute keeps its
						// declared type.
						reportValidationError(tex, false, locationId);
					}
				}
			}
			base.attribute(attName, atType, value, locationId, properties);
		}

		public override void characters(CharSequence chars, int locationId, int properties)
		{
			// Whitespace-only text is still allowed inside a nil element.
			if (nil && !Whitespace.isWhite(chars))
			{
				string message = "No character content is allowed when xsi:nil is true";
				ValidationException ex = new ValidationException(message);
				ex.setConstraintReference(1, "cvc-elt", "3.2.1");
				ex.setSchemaType(getSchemaType());
				reportValidationError(ex, throwException: true, locationId);
			}
			base.characters(chars, locationId, properties);
		}
	}
}
