/*
 * Validates an element whose complex type has an empty content model, which may be mixed, and
 * passes its events on to the next receiver. The constructor takes the type's combined attribute
 * group and its mixed flag. characters either keeps text for a later default or fixed check or
 * reports it as an error, and startElement reports any child as an error. endElement applies the
 * nil, default and fixed rules before it delegates to the base class. The buffer these methods
 * share holds only the text seen since the most recent child element.
 */
using System;
using com.weldelia.schema;

namespace com.weldelia.validate {
	
//
// An element validator that validators elements defined in the schema
// to have empty content.
//

    
    /// <summary>
	/// Validator for elements whose content type is empty
	/// </summary>
	public class EmptyContentValidator : com.weldelia.validate.AttributeValidator
	{
		/// <exception cref="net.sf.saxon.type.ValidationException"></exception>
		public EmptyContentValidator(com.weldelia.schema.UserComplexType type, net.sf.saxon.@event.Receiver next) : base(next)
		{
			// The stored type is what getSchemaType returns, and every validation error raised
			// here carries it.
			schemaType = type;
			setAttributeGroup(type.getCombinedAttributeGroup());
			// Text is accepted only for a mixed type; for a non-mixed type any character data is
			// an error.
			allowTextNodes = type.isMixedContent();
			setAnnotation(type);
		}

		public override net.sf.saxon.type.SchemaType getSchemaType()
		{
			return schemaType;
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public override void characters(java.lang.CharSequence chars, int locationId, int properties)
		{
            noCharactersWhenNil(locationId);
            if (allowTextNodes)
            {
                com.weldelia.schema.ElementDecl decl = getElementDeclaration();
                if (decl != null)
                {
                    // Text is kept only when the declaration has a fixed or default value, because
                    // endElement uses it only to decide whether to insert the default or to
                    // compare with the fixed value.
                    if (decl.getFixedValue() != null || decl.getDefaultValue() != null)
                    {
                        if (buffer == null)
                        {
                            // Created on first need and sized to the first chunk; startElement
                            // sets it back to null, so it is rebuilt after each child.
                            buffer = new net.sf.saxon.tree.util.FastStringBuffer(chars.length());
                        }
                        buffer.append(chars);
                    }
                }
            }
            else
            {
                string err = new java.lang.StringBuilder().append("Character data is not allowed: ").append(getContainingElementName()).append(" has an empty content model").toString();
                net.sf.saxon.type.ValidationException err2 = new net.sf.saxon.type.ValidationException(err);
                err2.setConstraintReference(1, "cvc-complex-type", "2.1");
                err2.setSchemaType(getSchemaType());
                // The error is reported without returning, so the rejected text is still forwarded
                // below.
                reportValidationError(err2, true, locationId);
            }

            // Reached on both paths, including after an error has been reported.
            nextReceiver.characters(chars, locationId, properties);
        }

		protected internal override com.weldelia.validate.ContentValidator getChildValidator()
		{
			// Children of an empty-content element have no declared type, so their subtree is
			// checked as anyType against the underlying receiver.
			return new com.weldelia.validate.AnyTypeValidator(getUnderlyingReceiver());
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public override void startElement(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SchemaType typeCode, int locationId, int properties)
		{
			// Kept for endElement, which uses it as the location of the nil-with-fixed-value
			// error.
			this.locationId = locationId;
			string errorMessage = new java.lang.StringBuilder().append("Invalid child element ").append(net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(nameCode.getDisplayName()), 1)).append(", ").append(getContainingElementName()).append(" has an empty content model").toString();
            net.sf.saxon.type.ValidationException err = new net.sf.saxon.type.ValidationException(errorMessage);

			err.setConstraintReference(1, "cvc-complex-type", "2.1");
			err.setSchemaType(getSchemaType());
			reportValidationError(err, true, locationId);
			// Text before a child is dropped: for "ab<x/>cd" the buffer holds "ab", is cleared
			// here, and is then rebuilt holding only "cd" for endElement's checks.
			buffer = null;
			// The child is passed on annotated as anyType, and the supplied typeCode is ignored.
			base.startElement(nameCode, net.sf.saxon.type.AnyType.getInstance(), locationId, properties);
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public override void endElement()
		{
			// A nil element with a fixed value is reported here, then processing falls through to
			// the base endElement.
			if (isNil())
			{
				string errorMessage;
                com.weldelia.schema.ElementDecl decl = getElementDeclaration();
				if (decl != null && decl.getFixedValue() != null)
				{
					errorMessage = "An element with xsi:nil='true' must not have a fixed value";
                    net.sf.saxon.type.ValidationException err2 = new net.sf.saxon.type.ValidationException(errorMessage);
					err2.setConstraintReference(1, "cvc-elt", "3.2.2");
					err2.setSchemaType(getSchemaType());
					reportValidationError(err2, true, locationId);
				}

			}
			// Skipped for a nil element, which takes no default or fixed value.
			if (allowTextNodes && !isNil())
			{
				com.weldelia.schema.ElementDecl decl = getElementDeclaration();
				if (decl != null)
				{
					string @default = decl.getDefaultValue();
					string fixed2 = decl.getFixedValueLexicalRepresentation();

					// The default applies only when no text was kept; it goes through characters
					// so that it is forwarded downstream as if it had appeared in the input.
					if (@default != null && (buffer == null || buffer.length() == 0))
					{
						characters(java.lang.CharSequence.Cast(@default), 0, 0);
					}
					else if (fixed2 != null)
					{
						net.sf.saxon.tree.util.FastStringBuffer buff2 = buffer;
						// An element with no text receives the fixed value as its content.
						if (buff2 == null || buff2.length() == 0)
						{
							characters(java.lang.CharSequence.Cast(fixed2), 0, 0);
						}
						else
						{
							// Compared as exact strings: with fixed value "abc", the content "abc
							// " fails.
							if (!buff2.toString().Equals(fixed2))
							{
								string s = new java.lang.StringBuilder().append("The content ").append(net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(buffer), 4)).append(" of ").append(getContainingElementName()).append(" does not match the fixed value ").append(net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(fixed2), 4)).toString();
                                net.sf.saxon.type.ValidationException err = new net.sf.saxon.type.ValidationException(s);
								err.setConstraintReference(1, "cvc-elt", "5.2.2.2");
								err.setSchemaType(getSchemaType());
								reportValidationError(err, true, getContainingElementLocationId());
							}
						}
					}
				}
			}
			base.endElement();
		}

		private bool allowTextNodes;

		private int locationId;

		private net.sf.saxon.tree.util.FastStringBuffer buffer;

		private net.sf.saxon.type.SchemaType schemaType;
	}
}
