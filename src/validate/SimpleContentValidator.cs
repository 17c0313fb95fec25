/*
 * Validates an element whose type is simple, or complex with simple content, by collecting all of
 * its text and checking it once when the element ends. The constructor takes default, fixed and
 * nillability settings from the element declaration when one is given. setSchemaType resolves the
 * simple type used for checking, along with any attribute group. characters buffers and forwards
 * each chunk, and startElement reports any child element as an error. endElement takes exactly one
 * path: nil checks, default insertion, fixed-value insertion or comparison, or plain validation of
 * the buffered text.
 */
using System;
using com.weldelia.schema;

namespace com.weldelia.validate {

//
// Source file for the simple content validator
//

    
    /// <summary>
	/// Validator for schema element declarations whose content type is "simple".
	/// </summary>
	public class SimpleContentValidator : com.weldelia.validate.AttributeValidator
	{
		private net.sf.saxon.type.SchemaType schemaType;

		private net.sf.saxon.type.SimpleType simpleType;

		/// <summary>
		/// Set only when the declaration has a fixed value, together with its lexical form and
		/// comparable; all three stay null otherwise.
		/// </summary>
		private net.sf.saxon.om.AtomicSequence fixedValue;

		private java.lang.CharSequence fixedValueLexicalRepresentation;

		private System.IComparable fixedValueComparable;

		private string defaultValue;

		/// <summary>
		/// When true, a default or fixed value is rechecked against the simple type in force before
		/// it is inserted.
		/// </summary>
		private bool needToValidateConstraint;

		/// <summary>
		/// Collects all character data of the element and is never cleared, so text on both sides
		/// of a child element is joined.
		/// </summary>
		private net.sf.saxon.tree.util.FastStringBuffer buffer;

		/// <exception cref="net.sf.saxon.type.ValidationException"></exception>
		public SimpleContentValidator(com.weldelia.schema.ElementDecl declaration, net.sf.saxon.type.SchemaType type, net.sf.saxon.@event.Receiver next) : base(next)
		{
			fixedValue = null;
            fixedValueLexicalRepresentation = default(java.lang.CharSequence);
            fixedValueComparable = null;
			defaultValue = null;
			needToValidateConstraint = false;
			buffer = new net.sf.saxon.tree.util.FastStringBuffer(64);
			// Called before the declaration is read: setSchemaType sets needToValidateConstraint
			// to true, and the lines below then overwrite it.
			setSchemaType(type);
			if (declaration != null)
			{
				defaultValue = declaration.getDefaultValue();
				fixedValue = declaration.getFixedValue();
				if (fixedValue != null)
				{
					fixedValueLexicalRepresentation = java.lang.CharSequence.Cast(declaration.getFixedValueLexicalRepresentation());
					fixedValueComparable = declaration.getFixedValueComparable();
				}
				// A non-nillable declaration gives nillability 2, a nillable one gives 1.
				setNillability(!declaration.isNillable() ? 2 : 1);
				// Reference comparison: if the caller passes the declaration's own type, default
				// and fixed values are not revalidated.
				needToValidateConstraint = type != declaration.getType();
			}
			else
			{
				needToValidateConstraint = false;
			}
		}

		/// <exception cref="net.sf.saxon.type.ValidationException"></exception>
		public virtual void setSchemaType(net.sf.saxon.type.SchemaType type)
		{
			schemaType = type;
			if (type.isSimpleType())
			{
				simpleType = (net.sf.saxon.type.SimpleType) type;
			}
			else
			{
				// Any type that is not simple is cast to a user complex type, and its simple
				// content type is used for checking.
				com.weldelia.schema.UserComplexType utype = (com.weldelia.schema.UserComplexType) type;
				simpleType = utype.getSimpleContentType();
				setAttributeGroup(utype.getCombinedAttributeGroup());
			}
			// The annotation is the simple type even when a complex type was supplied.
			setAnnotation(simpleType);
			needToValidateConstraint = true;
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public override void characters(java.lang.CharSequence chars, int locationId, int properties)
		{
            noCharactersWhenNil(locationId);
            buffer.append(chars);
            if (getNillability() == 1)
            {
                // Bit 512 is added to the forwarded properties only when the nillability is 1.
                properties |= 512;
            }
            base.characters(chars, locationId, properties);
        }

		public override net.sf.saxon.type.SchemaType getSchemaType()
		{
			return schemaType;
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public override void startElement(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SchemaType typeCode, int locationId, int properties)
		{
			string errorMessage = new java.lang.StringBuilder().append("Invalid child element ").append(net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(nameCode.getDisplayName()), 1)).append(", ").append(getContainingElementName()).append(" must have simple content").toString();
			net.sf.saxon.type.ValidationException err = new net.sf.saxon.type.ValidationException(errorMessage);

			err.setConstraintReference(1, "cvc-type", "3.1.2");
			err.setSchemaType(schemaType);
			reportValidationError(err, true, locationId);
			// The child is forwarded annotated as anyType, and getChildValidator checks its
			// subtree as anyType too.
			base.startElement(nameCode, net.sf.saxon.type.AnyType.getInstance(), locationId, properties);
		}

		protected internal override com.weldelia.validate.ContentValidator getChildValidator()
		{
			return new com.weldelia.validate.AnyTypeValidator(getUnderlyingReceiver());
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public override void endElement()
		{

            string errorMessage;
            net.sf.saxon.type.ValidationException err;
            if (isNil())
			{
				// A nil element with character content is reported and returns early, so the fixed
				// and default checks are skipped.
				if (buffer.length() != 0)
				{
					errorMessage = new java.lang.StringBuilder().append("The ").append(getContainingElementName()).append(" has xsi:nil='true' so it cannot have character content").toString();
					err = new net.sf.saxon.type.ValidationException(errorMessage);
					err.setSchemaType(schemaType);
					err.setConstraintReference(1, "cvc-elt", "3.2.1");
					reportValidationError(err, true, getContainingElementLocationId());
					base.endElement();
					return;
				}
				// Reached only for a nil element with no text; a fixed value makes nil an error.
				if (fixedValue != null)
				{
					errorMessage = new java.lang.StringBuilder().append("The ").append(getContainingElementName()).append(" has a fixed value so it must not be nil").toString();
					err = new net.sf.saxon.type.ValidationException(errorMessage);
					err.setConstraintReference(1, "cvc-elt", "3.2.2");
					err.setSchemaType(schemaType);
					reportValidationError(err, true, getContainingElementLocationId());
					base.endElement();
					return;
				}
			}
			else if (defaultValue != null && buffer.length() == 0)
			{
				if (needToValidateConstraint)
				{
					// Runs only when the type in force differs from the declaration's type; on
					// failure nothing is inserted.
					net.sf.saxon.type.ValidationFailure errx = simpleType.validateContent(java.lang.CharSequence.Cast(defaultValue), getNamespaceResolver(), getConfiguration().getConversionRules());
					if (errx != null)
					{
						string s = new java.lang.StringBuilder().append("The default value ").append(net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(defaultValue), 4)).append(" for ").append(getContainingElementName()).append(" does not match the type ").append(simpleType.getDescription()).append(": ").append(errx.getMessage()).toString();
                        net.sf.saxon.type.ValidationException err2 = new net.sf.saxon.type.ValidationException(s);
						err2.setSchemaType(simpleType);
						err2.setConstraintReference(2, "cvc-datatype-valid", "1");
						reportValidationError(err2, true, getContainingElementLocationId());
						base.endElement();
						return;
					}
				}
				// Sent through characters, so the default is both buffered and forwarded
				// downstream as element content.
				characters(java.lang.CharSequence.Cast(defaultValue), 0, 0);
			}
			else if (fixedValue != null)
			{
				if (buffer.length() == 0)
				{
					if (needToValidateConstraint)
					{
						net.sf.saxon.type.ValidationFailure errx = simpleType.validateContent(fixedValueLexicalRepresentation, getNamespaceResolver(), getConfiguration().getConversionRules());
						if (errx != null)
						{
							string s = new java.lang.StringBuilder().append("The fixed value ").append(net.sf.saxon.trans.Err.wrap(fixedValueLexicalRepresentation, 4)).append(" for ").append(getContainingElementName()).append(" does not match the type ").append(simpleType.getDescription()).append(": ").append(errx.getMessage()).toString();
                            net.sf.saxon.type.ValidationException err2 = new net.sf.saxon.type.ValidationException(s);
							err2.setSchemaType(simpleType);
							err2.setConstraintReference(2, "cvc-datatype-valid", "1");
							reportValidationError(err2, true, getContainingElementLocationId());
							base.endElement();
							return;
						}
					}
					// The canonical lexical form is inserted, not the lexical form written in the
					// schema.
					characters(fixedValue.getCanonicalLexicalRepresentation(), 0, 0);
				}
				else
				{
					// Non-empty content is compared as a typed value through its schema comparable
					// rather than as a string, so differing lexical forms of an equal value pass.
					net.sf.saxon.om.AtomicSequence atomicVal = simpleType.getTypedValue(java.lang.CharSequence.Cast(buffer), getNamespaceResolver(), getConfiguration().getConversionRules());

					if (!atomicVal.getSchemaComparable().Equals(fixedValueComparable))
					{
						string s = new java.lang.StringBuilder().append("The content ").append(net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(buffer), 4)).append(" of ").append(getContainingElementName()).append(" does not match the fixed value ").append(net.sf.saxon.trans.Err.wrap(fixedValueLexicalRepresentation, 4)).toString();
                        net.sf.saxon.type.ValidationException err2 = new net.sf.saxon.type.ValidationException(s);
						err2.setSchemaType(simpleType);
						err2.setConstraintReference(1, "cvc-elt", "5.2.2.2");
						// This error does not return early; it falls through to the base
						// endElement call below.
						reportValidationError(err2, true, getContainingElementLocationId());
					}
				}
			}
			else
			{
				// Reached when the element is not nil and neither a default nor a fixed value
				// applies; the buffered text, which may be empty, is validated against the simple
				// type.
				net.sf.saxon.type.ValidationFailure errx = simpleType.validateContent(java.lang.CharSequence.Cast(buffer), getNamespaceResolver(), getValidationContext());
				if (errx != null)
				{
					string s = new java.lang.StringBuilder().append("The content ").append(net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(buffer), 4)).append(" of ").append(getContainingElementName()).append(" does not match the required simple type. ").append(errx.getMessage()).toString();
                    net.sf.saxon.type.ValidationException err2 = new net.sf.saxon.type.ValidationException(s);
					err2.setSchemaType(simpleType);
					err2.setConstraintReference(2, "cvc-datatype-valid", "1");
					reportValidationError(err2, true, getContainingElementLocationId());
					base.endElement();
					return;
				}
			}
			base.endElement();
		}
	}
}
