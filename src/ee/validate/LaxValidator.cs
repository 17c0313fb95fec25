/*
 * Checks element, attribute and text events laxly against global declarations found through the
 * configuration, then passes each event on with the type the check produced. startElement builds a
 * child validator from the element's declaration and forwards the annotation that validator
 * supplies instead of the incoming one. attribute validates a value against a declared simple type
 * when a declaration exists. Otherwise it forwards the value as untyped atomic. attribute also
 * handles nillability and may set the nil flag, and startElement and characters call the base
 * class's nil checks before they forward anything.
 */
#pragma warning disable 109, 1591

namespace com.weldelia.ee.validate
{
  public partial class LaxValidator : global::com.weldelia.ee.validate.ContentValidator
  {
    /// <summary>
    /// Empty hook; the static constructor at the end of the class runs the base class's ClassInit
    /// instead.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [global::System.Runtime.CompilerServices.SpecialName]
    public static new void ClassInit()
    {
    }
    
    /// <summary>
    /// Only hands the next receiver to the base constructor.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [global::IKVM.Attributes.LineNumberTable(new byte[] { 159, 174, 105 })]
    public LaxValidator(global::net.sf.saxon.@event.Receiver next) : 
        base(next)
    {
    }
    
    /// <summary>
    /// Returns null, so the nillability error built in attribute carries a null schema type.
    /// </summary>
    public override global::net.sf.saxon.type.SchemaType getSchemaType()
    {
      return null;
    }
    
    /// <summary>
    /// Finds the global element declaration by the name's fingerprint in the name pool, builds a
    /// child validator from it, and forwards the element with that validator's annotation; the
    /// supplied typeCode is never used.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [global::IKVM.Attributes.Throws(@"net.sf.saxon.trans.XPathException")]
    [global::IKVM.Attributes.LineNumberTable(new byte[] { 0, 109, 114, 111, 103, 108, 109 })]
    public override void startElement(global::net.sf.saxon.om.NodeName nodeName, global::net.sf.saxon.type.SchemaType typeCode, global::net.sf.saxon.expr.parser.Location location, int properties)
    {
      int fingerprint = nodeName.obtainFingerprint(getNamePool());
      global::com.weldelia.ee.schema.ElementDecl elementDecl = (global::com.weldelia.ee.schema.ElementDecl)getConfiguration().getElementDeclaration(fingerprint);
      // Has to run before the annotation is read two lines below, because that annotation comes
      // from childValidator, which this call prepares.
      makeChildValidator(elementDecl, nodeName.getStructuredQName(), location, 2);
      // The nil check sits before forwarding, so if it throws an XPathException the element never
      // reaches the next receiver.
      checkNoChildrenWhenNil(location);
      global::net.sf.saxon.type.SchemaType annotation = childValidator.getAnnotation();
      base.startElement(nodeName, annotation, location, properties);
    }
    
    /// <summary>
    /// Returns the childValidator field as last prepared by startElement.
    /// </summary>
    protected internal override global::com.weldelia.ee.validate.ContentValidator getChildValidator()
    {
      return childValidator;
    }
    
    /// <summary>
    /// Handles nillability first, then looks up a global attribute declaration by qualified name;
    /// the value is forwarded typed by the declared simple type only when it validates, and as
    /// untypedAtomic otherwise, including when no declaration exists.
    /// </summary>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [global::IKVM.Attributes.Throws(@"net.sf.saxon.trans.XPathException")]
    [global::IKVM.Attributes.LineNumberTable(new byte[] { 159, 123, 138, 109, 107, 109, 102, 104, 114, 
109, 139, 127, 1, 127, 8, 167, 167, 120, 
103, 105, 107, 48, 159, 2, 100, 114, 105, 208, 
105, 191, 8, 196, 105, 106, 46, 159, 5, 105, 
127, 29, 159, 28, 127, 21, 105, 114, 105, 203, 
127, 34 })]
    public override void attribute(global::net.sf.saxon.om.NodeName attName, global::net.sf.saxon.type.SimpleType typeCode, global::java.lang.CharSequence value, global::net.sf.saxon.expr.parser.Location locationId, int properties)
    {
      int fingerprint = attName.obtainFingerprint(getNamePool());
      // The branch for fingerprint 642 is where nillability is checked and nil is set; afterwards
      // the attribute still goes through the lookup and forwarding below like any other.
      if (fingerprint == 642)
      {
        // If reportValidationError returns here, processing goes on, and since DISALLOWED is not
        // IGNORED the nil flag below can still be set.
        if (getNillability() == global::com.weldelia.ee.validate.ContentValidator.Nillability.DISALLOWED)
        {
          string message = "The element is not nillable, so xsi:nil must not be present";
          global::net.sf.saxon.type.ValidationFailure validationFailure = new global::net.sf.saxon.type.ValidationFailure(message);
          validationFailure.setConstraintReference(1, "cvc-elt", "3.1");
          validationFailure.setSchemaType(getSchemaType());
          reportValidationError(validationFailure, true, locationId);
        }
        // The value is trimmed first, so " true " and "1" both set nil, while "false" or "0" leave
        // nil as it was rather than clearing it.
        string text = global::net.sf.saxon.value.Whitespace.trim(value);
        if (getNillability() != global::com.weldelia.ee.validate.ContentValidator.Nillability.IGNORED && ((global::java.lang.@String.instancehelper_equals(text, "true")) || (global::java.lang.@String.instancehelper_equals(text, "1"))))
        {
          nil = true;
        }
      }
      // Default annotation, replaced only on the success path below.
      global::net.sf.saxon.type.SimpleType type = global::net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC;
      global::com.weldelia.ee.schema.AttributeDecl attributeDecl = (global::com.weldelia.ee.schema.AttributeDecl)getConfiguration().getAttributeDeclaration(attName.getStructuredQName());
      if (attributeDecl != null)
      {
        global::net.sf.saxon.type.SimpleType simpleType = attributeDecl.getSimpleType();
        global::net.sf.saxon.om.NamespaceResolver namespaceResolver = getNamespaceResolver();
        global::net.sf.saxon.lib.ConversionRules conversionRules = getConfiguration().getConversionRules();
        // A non-null result means the value failed its declared simple type.
        global::net.sf.saxon.type.ValidationFailure validationFailure = simpleType.validateContent(value, namespaceResolver, conversionRules);
        if (validationFailure != null)
        {
          validationFailure.setConstraintReference(1, "cvc-complex-type", "3");
          validationFailure.setSchemaType(simpleType);
          // On this path type stays UNTYPED_ATOMIC, so if reporting returns, the attribute is
          // still forwarded, untyped.
          reportValidationError(validationFailure, false, locationId);
        }
        else
        {
          if (simpleType is global::com.weldelia.ee.schema.UserAtomicType)
          {
            global::com.weldelia.ee.schema.UserAtomicType userAtomicType = (global::com.weldelia.ee.schema.UserAtomicType)simpleType;
            // For a user-defined atomic type the value is replaced by the instance
            // getSharedInstance returns for its string form, and that replacement is what gets
            // fixed-value tested and forwarded.
            value = userAtomicType.getSharedInstance(value.toString());
          }
          type = simpleType;
          global::com.weldelia.ee.schema.ValueConstraint fixedValueConstraint = attributeDecl.getFixedValueConstraint();
          // The fixed-value test runs only after the value has passed type validation.
          if (fixedValueConstraint != null)
          {
            global::net.sf.saxon.Configuration configuration = getConfiguration();
            namespaceResolver = getNamespaceResolver();
            if (!fixedValueConstraint.testFixedValue(configuration, value, simpleType, namespaceResolver))
            {
              global::net.sf.saxon.om.AtomicSequence fixedValue = attributeDecl.getFixedValue();
              string message = "The actual value " + global::net.sf.saxon.trans.Err.wrap(value, 4) + " of attribute " + global::net.sf.saxon.trans.Err.wrap(attName.getDisplayName(), 2);
              // The required value is quoted only when the fixed value is an AtomicValue;
              // otherwise the message ends right after "fixed value ".
              string requiredValue = (fixedValue is global::net.sf.saxon.value.AtomicValue) ? global::net.sf.saxon.trans.Err.wrap(fixedValue.getStringValue(), 4) : "";
              string message2 = message + " does not match the required fixed value " + requiredValue;
              global::net.sf.saxon.type.ValidationFailure validationFailure2 = new global::net.sf.saxon.type.ValidationFailure(message2);
              validationFailure2.setConstraintReference(1, "cvc-au", "0");
              validationFailure2.setSchemaType(simpleType);
              reportValidationError(validationFailure2, false, locationId);
            }
          }
        }
      }
      // Reached for every attribute unless an error report throws, forwarding the possibly
      // replaced value with the type chosen above.
      base.attribute(attName, type, value, locationId, properties);
    }
    
    [global::System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [global::IKVM.Attributes.Throws(@"net.sf.saxon.trans.XPathException")]
    [global::IKVM.Attributes.LineNumberTable(new byte[] { 159, 108, 138, 103, 127, 2 })]
    public override void characters(global::java.lang.CharSequence chars, global::net.sf.saxon.expr.parser.Location locationId, int properties)
    {
      // The base nil check runs before the text is forwarded unchanged.
      checkNoCharactersWhenNil(locationId);
      base.characters(chars, locationId, properties);
    }
    
    /// <summary>
    /// Runs the base class's ClassInit when this class is first initialised.
    /// </summary>
    [global::IKVM.Attributes.HideFromJava]
    static LaxValidator()
    {
      global::com.weldelia.ee.validate.ContentValidator.ClassInit();
    }
  }
}
