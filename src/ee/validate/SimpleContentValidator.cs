using System;
using com.weldelia.ee.schema;
using java.lang;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.tree.util;
using net.sf.saxon.trans;
using net.sf.saxon.type;
namespace com.weldelia.ee.validate
{
    /// <summary>
    /// Validates an element whose type has simple content: child elements are reported, text is
    /// buffered until endElement, and default or fixed values are applied there.
    /// </summary>
    public class SimpleContentValidator : AttributeValidator
    {
        private SchemaType schemaType;
        private SimpleType simpleType;
        private ValueConstraint fixedValue;
        private CharSequence fixedValueLexicalForm;
        private IComparable fixedValueComparable;
        private ValueConstraint defaultValue;
        private bool needToValidateConstraint;
        private FastStringBuffer buffer;

        public SimpleContentValidator(ElementDecl declaration, SchemaType type, net.sf.saxon.@event.Receiver next)
            : base(next)
        {
            fixedValue = null;
            fixedValueLexicalForm = default(CharSequence);
            fixedValueComparable = null;
            defaultValue = null;
            needToValidateConstraint = false;
            buffer = new FastStringBuffer(64);
            // setSchemaType sets needToValidateConstraint to true, so the assignments below must
            // come after this call to take effect.
            setSchemaType(type);
            if (declaration != null)
            {
                defaultValue = declaration.getDefaultValueConstraint();
                fixedValue = declaration.getFixedValueConstraint();
                if (fixedValue != null)
                {
                    fixedValueLexicalForm = CharSequence.Cast(fixedValue.getLexicalForm());
                    fixedValueComparable = fixedValue.getComparisonKey();
                }
                setNillability(declaration.isNillable() ? ContentValidator.Nillability.ALLOWED : ContentValidator.Nillability.DISALLOWED);
                // A default or fixed value is rechecked only when the type in use differs from the
                // declared type, as with xsi:type.
                needToValidateConstraint = type != declaration.getType();
            }
            else
                needToValidateConstraint = false;
        }

        public virtual void setSchemaType(SchemaType type)
        {
            schemaType = type;
            // A type that is not simple is cast to UserComplexType, so a complex type here must be
            // a user-defined type with simple content.
            if (type.isSimpleType())
            {
                simpleType = (SimpleType)type;
            }
            else
            {
                UserComplexType userComplexType = (UserComplexType)type;
                simpleType = userComplexType.getSimpleContentType();
                // Attributes are checked against the combined attribute group of the complex type.
                setAttributeGroup(userComplexType.getCombinedAttributeGroup());
            }
            setAnnotation(schemaType);
            needToValidateConstraint = true;
        }

        public override void characters(CharSequence chars, Location locationId, int properties)
        {
            checkNoCharactersWhenNil(locationId);
            // Text is collected so the whole value can be checked at endElement; it is also passed
            // on at once, so content goes downstream before the check.
            buffer.append(chars);
            if (getNillability() == ContentValidator.Nillability.ALLOWED)
                properties |= 512;
            nextReceiver.characters(chars, locationId, properties);
        }

        public override SchemaType getSchemaType()
        {
            return schemaType;
        }

        public override void startElement(NodeName nameCode, SchemaType typeCode, Location location, int properties)
        {
            // Any child element breaks simple content; the error is reported, and the child is
            // still forwarded with type AnyType so the event stream stays well formed.
            string message = new StringBuilder().append("Invalid child element ").append(Err.wrap(CharSequence.Cast(nameCode.getDisplayName()), 1)).append(", ").append(getContainingElementName()).append(" must have simple content").toString();
            ValidationFailure validationFailure = new ValidationFailure(message);
            validationFailure.setConstraintReference(1, "cvc-type", "3.1.2");
            validationFailure.setSchemaType(schemaType);
            reportValidationError(validationFailure, true, location);
            base.startElement(nameCode, AnyType.getInstance(), location, properties);
        }

        protected internal override ContentValidator getChildValidator()
        {
            // Children are handled by an AnyTypeValidator, since no simple-content rules apply
            // below this level.
            return new AnyTypeValidator(getNextReceiver());
        }

        public override void endElement()
        {
            // A nil element takes no default and is never checked against its type, but it must be
            // empty and must not have a fixed value.
            if (isNil())
            {
                if (!buffer.isEmpty())
                {
                    string message = new StringBuilder().append("The ").append(getContainingElementName()).append(" has xsi:nil='true' so it cannot have character content").toString();
                    ValidationFailure validationFailure = new ValidationFailure(message);
                    validationFailure.setSchemaType(schemaType);
                    validationFailure.setConstraintReference(1, "cvc-elt", "3.2.1");
                    reportValidationError(validationFailure, true, getContainingElementLocationId());
                    base.endElement();
                    return;
                }
                if (fixedValue != null)
                {
                    string message = new StringBuilder().append("The ").append(getContainingElementName()).append(" has a fixed value so it must not be nil").toString();
                    ValidationFailure validationFailure = new ValidationFailure(message);
                    validationFailure.setConstraintReference(1, "cvc-elt", "3.2.2");
                    validationFailure.setSchemaType(schemaType);
                    reportValidationError(validationFailure, true, getContainingElementLocationId());
                    base.endElement();
                    return;
                }
            }
            else if (defaultValue != null && buffer.isEmpty())
            {
                if (needToValidateConstraint)
                {
                    ValidationFailure validationFailure = simpleType.validateContent(CharSequence.Cast(defaultValue.getLexicalForm()), getNamespaceResolver(), getConfiguration().getConversionRules());
                    if (validationFailure != null)
                    {
                        string message = new StringBuilder().append("The default value ").append(Err.wrap(CharSequence.Cast(defaultValue.getLexicalForm()), 4)).append(" for ").append(getContainingElementName()).append(" does not match the type ").append(simpleType.getDescription()).append(": ").append(validationFailure.getMessage()).toString();
                        validationFailure.setMessage(message);
                        validationFailure.setSchemaType(simpleType);
                        validationFailure.setConstraintReference(2, "cvc-datatype-valid", "1");
                        reportValidationError(validationFailure, true, getContainingElementLocationId());
                        base.endElement();
                        return;
                    }
                }
                // The default is sent through characters so it reaches the buffer and the next
                // receiver like real content, with properties 8.
                characters(CharSequence.Cast(defaultValue.getLexicalForm()), ExplicitLocation.UNKNOWN_LOCATION, 8);
            }
            else if (fixedValue != null)
            {
                if (buffer.isEmpty())
                {
                    if (needToValidateConstraint)
                    {
                        // The fixed value is checked against the type in use only when that type
                        // differs from the declared type, as for defaults.
                        ValidationFailure validationFailure = simpleType.validateContent(fixedValueLexicalForm, getNamespaceResolver(), getConfiguration().getConversionRules());
                        if (validationFailure != null)
                        {
                            string message = new StringBuilder().append("The fixed value ").append(Err.wrap(fixedValueLexicalForm, 4)).append(" for ").append(getContainingElementName()).append(" does not match the type ").append(simpleType.getDescription()).append(": ").append(validationFailure.getMessage()).toString();
                            ValidationFailure error = new ValidationFailure(message);
                            error.setSchemaType(simpleType);
                            error.setConstraintReference(2, "cvc-datatype-valid", "1");
                            reportValidationError(error, true, getContainingElementLocationId());
                            base.endElement();
                            return;
                        }
                    }
                    // An empty element takes the fixed value as its content, sent with properties
                    // 0 unlike the default's 8.
                    characters(fixedValueLexicalForm, ExplicitLocation.UNKNOWN_LOCATION, 0);
                }
                else
                {
                    // Present content is compared with the fixed value by value, not by text: both
                    // sides go through the type's comparison key, so lexically different forms of
                    // one value match.
                    AtomicSequence atomicSequence = simpleType.getTypedValue(CharSequence.Cast(buffer), getNamespaceResolver(), getConfiguration().getConversionRules());
                    if (!java.lang.Object.instancehelper_equals(atomicSequence.getSchemaComparable(), fixedValueComparable))
                    {
                        string message = new StringBuilder().append("The content ").append(Err.wrap(CharSequence.Cast(buffer), 4)).append(" of ").append(getContainingElementName()).append(" does not match the fixed value ").append(Err.wrap(fixedValueLexicalForm, 4)).toString();
                        ValidationFailure validationFailure = new ValidationFailure(message);
                        validationFailure.setSchemaType(simpleType);
                        validationFailure.setConstraintReference(1, "cvc-elt", "5.2.2.2");
                        // This error does not return early; the shared endElement call below
                        // closes the element.
                        reportValidationError(validationFailure, true, getContainingElementLocationId());
                    }
                }
            }
            else
            {
                ValidationContext validationContext = getValidationContext();
                // Ordinary content is checked using the full validation context, where default and
                // fixed values use only conversion rules.
                ValidationFailure validationFailure = simpleType.validateContent(CharSequence.Cast(buffer), getNamespaceResolver(), validationContext);
                if (validationFailure != null)
                {
                    string message = new StringBuilder().append("The content ").append(Err.wrap(CharSequence.Cast(buffer), 4)).append(" of ").append(getContainingElementName()).append(" does not match the required simple type. ").append(validationFailure.getMessage()).toString();
                    ValidationFailure error = new ValidationFailure(message);
                    error.setSchemaType(simpleType);
                    error.setConstraintReference(2, "cvc-datatype-valid", "1");
                    reportValidationError(error, true, getContainingElementLocationId());
                    base.endElement();
                    return;
                }
            }
            base.endElement();
        }
    }
}
