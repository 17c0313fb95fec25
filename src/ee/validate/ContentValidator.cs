using System;
using List = java.util.List;
using ArrayList = java.util.ArrayList;
using Iterator = java.util.Iterator;
using com.weldelia.ee.schema;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.trans;
using com.weldelia.ee.validate;

namespace com { namespace weldelia { namespace ee { namespace validate {

  /// <summary>
  /// This class is a filter that passes through events unchanged, performing validation of the
  /// content of elements against a specified content model.
  /// </summary>
  public abstract class ContentValidator : ValidatingFilter
  {
    protected internal ContentValidator childValidator;     // validator for the children of the current element
    private StructuredQName containingElement;       // name of the containing element for use in diagnostics
    private Location containingElementLocation;
    protected internal bool nil = false;
    private Nillability nillability = Nillability.IGNORED;
    private ElementDecl elementDecl = null;
    private SchemaType annotation = net.sf.saxon.type.Untyped.getInstance();
    protected internal List pendingMessages;

    internal static bool assertionsDisabled =
        !ikvm.runtime.Util.getClassFromTypeHandle(typeof(ContentValidator).TypeHandle).desiredAssertionStatus();

    // Static set-up hook that subclasses call from their static constructors; this class has none.
    public static void ClassInit()
    {
    }

    /// <summary>
    /// Indicates whether xsi:nil is allowed, disallowed, or ignored for the element being validated
    /// </summary>
    public enum Nillability
    {
      IGNORED,
      ALLOWED,
      DISALLOWED
    }

    protected internal abstract ContentValidator getChildValidator();

    public abstract SchemaType getSchemaType();

    /// <summary>
    /// Create a validator as a filter on a given underlying receiver
    /// </summary>
    /// <param name="next">the receiver to which events (in practice start, end, and text
    /// events) will be passed after validation</param>
    public ContentValidator(Receiver next) : base(next)
    {
    }

    /// <summary>
    /// Create a validator for the content of an element, given the type against which it is to be validated
    /// </summary>
    /// <param name="elementDecl">the parent element declaration</param>
    /// <param name="schemaType">the type against which the element being validated is
    ///                     to be validated. Must not be null (use {@link AnyType} to indicate validation against
    ///                     "any type".)</param>
    /// <param name="pipe">Pipeline configuration</param>
    /// <param name="nextReceiver">the receiver to which events (in practice start, end, and text
    /// events) will be passed after validation</param>
    /// <param name="failures">A list to which a ValidationFailure will be added in the event of failure</param>
    /// <returns>a content model validator to match the type's content model</returns>
    public static ContentValidator makeValidatorForType(ElementDecl elementDecl, SchemaType schemaType,
            PipelineConfiguration pipe, Receiver nextReceiver, List failures)
    {
      ContentValidator cv;
      if (schemaType is SimpleType)
      {
        cv = new SimpleContentValidator(elementDecl, schemaType, nextReceiver);
      }
      else if (schemaType is AnyType)
      {
        cv = new AnyTypeValidator(elementDecl, nextReceiver);
      }
      else
      {
        // xs:untypedAtomic is neither a SimpleType nor AnyType here, so it is rejected before the
        // cast to ComplexType below would be attempted.
        if (schemaType.getFingerprint() == StandardNames.XS_UNTYPED_ATOMIC)
        {
          ValidationFailure failure = new ValidationFailure("Cannot use xs:untypedAtomic as governing type for validation");
          failures.add(failure);
          return null;
        }
        ComplexType ctype = (ComplexType)schemaType;
        // A complex type with simple content gets a simple content validator unless it is abstract.
        if (ctype.isSimpleContent() && !ctype.isAbstract())
        {
          cv = new SimpleContentValidator(elementDecl, ctype, nextReceiver);
        }
        else if (ctype.isAbstract())
        {
          ValidationFailure failure = new ValidationFailure("Cannot validate content against an abstract type");
          failure.setConstraintReference(1, "cvc-complex-type", "1");
          failures.add(failure);
          return null;
        }
        else if (ctype.isEmptyContent())
        {
          // Empty, all-group and general complex content are only built from user-defined complex
          // types, which the casts require.
          cv = new EmptyContentValidator((UserComplexType)ctype, nextReceiver);
        }
        else if (ctype.isAllContent())
        {
          cv = new AllElementValidator((UserComplexType)ctype, nextReceiver);
        }
        else
        {
          cv = new ComplexContentValidator(elementDecl, (UserComplexType)ctype, nextReceiver);
        }
      }
      return cv;
    }

    /// <summary>
    /// Set the name of the containing element, for diagnostics
    /// </summary>
    /// <param name="name">the structured name of the containing element</param>
    /// <param name="locationId">the location of the containing element</param>
    public virtual void setContainingElement(StructuredQName name, Location locationId)
    {
      containingElement = name;
      containingElementLocation = locationId;
    }

    public static ContentValidator makeValidator(ElementDecl decl, StructuredQName elementName,
                                                 Location locationId,
                                                 ValidationContext validationContext, SchemaType governingType, int validation,
                                                 PipelineConfiguration pipe, Receiver nextReceiver, List failures)
    {
      Configuration config = pipe.getConfiguration();
      Nillability nillability = Nillability.IGNORED;
      ContentValidator validator;
      // Skip mode bypasses checking, even when an xsi:type is present.
      if (validation==Validation.SKIP)
      {
        validator = new SkipValidator(nextReceiver);
      }
      else if (validation==Validation.BY_TYPE)
      {
        validator = makeValidatorForType(null, governingType, pipe, nextReceiver, failures);
        // Any failure here means makeValidatorForType returned null, so the caller must see null
        // rather than a half-built validator.
        if (!failures.isEmpty())
        {
          return null;
        }
      }
      else
      {
        // With no declaration, an xsi:type alone governs; failing that, strict mode is an error
        // and lax mode falls back to a validator that checks only what it can find declarations
        // for.
        if (decl==null)
        {
          if (governingType!=null)
          {
            validator = makeValidatorForType(null, governingType, pipe, nextReceiver, failures);
            if (!failures.isEmpty())
            {
              return null;
            }
          }
          else if (validation==Validation.STRICT)
          {
            String msg = "Cannot validate " + Err.wrap(elementName.getStructuredQName().getEQName(), Err.ELEMENT) + ": no element declaration available";
            ValidationFailure failure = new ValidationFailure(msg);
            failure.setConstraintReference(1, "cvc-elt", "1");
            // The error code depends on the host language, so the same failure is reported in XSLT
            // or XQuery terms.
            failure.setErrorCode(pipe.getHostLanguage() == Configuration.XSLT ? "XTTE1512" : "XQDY0084");
            failures.add(failure);
            return null;
          }
          else
          {
            validator = new LaxValidator(nextReceiver);
            ((LaxValidator)validator).setUnderlyingReceiver(nextReceiver);
          }
        }
        else
        {
          if (decl.isAbstract())
          {
            String msg = "Invalid element " + Err.wrap(elementName.getDisplayName(), Err.ELEMENT) + ": the element is declared to be abstract";
            ValidationFailure failure = new ValidationFailure(msg);
            failures.add(failure);
            return null;
          }
          // Nillability is only decided from a declaration; every other path leaves it IGNORED.
          nillability = decl.isNillable() ? Nillability.ALLOWED : Nillability.DISALLOWED;
          config.sealNamespace(decl.getTargetNamespace());
          if (governingType != null && governingType.getFingerprint() == StandardNames.XS_UNTYPED_ATOMIC)
          {
            ValidationFailure failure = new ValidationFailure("Cannot use xs:untypedAtomic as governing type for validation");
            failures.add(failure);
            return null;
          }
          SchemaType schemaType = decl.getType();
          // Conditional type assignment, defined in XSD 1.1
          StartTagBufferEE sis = validationContext.getStartTagBuffer();
          // Type alternatives are only evaluated when a start tag buffer exists, because the tests
          // run against a skeleton node built from the buffered start tag.
          if (sis != null && decl.hasTypeAlternatives())
          {
            try
            {
              schemaType = getConditionalType(validationContext, decl);
            }
            catch (XPathException e)
            {
              ValidationFailure failure = new ValidationFailure("Failure during conditional type assignment: " + e.getMessage());
              failures.add(failure);
              return null;
            }
          }
          if (schemaType != null && governingType != null)
          {
            // The block set is the union of the element's and the declared type's block flags, so
            // a derivation method blocked by either one rejects the xsi:type.
            int block = decl.getBlock() | schemaType.getBlock();
            try
            {
              config.checkTypeDerivationIsOK(governingType, schemaType, block);
            }
            catch (SchemaException err)
            {
              ValidationFailure failure = new ValidationFailure("The xsi:type is not validly derived from the declared type. " + err.getMessage());
              failure.setConstraintReference(1, "cvc-elt", "4.3");
              failures.add(failure);
              return null;
            }
            // Once the xsi:type has passed the derivation check it replaces the declared or
            // conditional type as the type actually used for validation.
            schemaType = governingType;
          }
          // A null type here means neither the declaration nor a type alternative assigned one, so
          // content is accepted as any type unless an xsi:type supplies it.
          if (schemaType == null)
          {
            if (governingType == null)
            {
              validator = new AnyTypeValidator(nextReceiver);
            }
            else
            {
              validator = makeValidatorForType(decl, governingType, pipe, nextReceiver, failures);
              if (!failures.isEmpty())
              {
                return null;
              }
            }
          }
          else if (schemaType is UserComplexType && ((ComplexType)schemaType).isAbstract())
          {
            if (governingType == null)
            {
              ValidationFailure failure = new ValidationFailure("Cannot validate content against an abstract type");
              failure.setConstraintReference(1, "cvc-complex-type", "1");
              failures.add(failure);
              return null;
            }
            else
            {
              validator = makeValidatorForType(decl, governingType, pipe, nextReceiver, failures);
              if (!failures.isEmpty())
              {
                return null;
              }
            }
          }
          else
          {
            // Recording the chosen type as governingType makes it the annotation set on the
            // validator below.
            governingType = schemaType;
            validator = makeValidatorForType(decl, schemaType, pipe, nextReceiver, failures);
            if (!failures.isEmpty())
            {
              return null;
            }
          }
        }
      }

      // Every branch above either assigns a validator or returns, so a null here means a branch
      // was added without setting one.
      if (!assertionsDisabled && validator == null)
      {
        throw new java.lang.AssertionError();
      }

      validator.setPipelineConfiguration(pipe);
      validator.setContainingElement(elementName.getStructuredQName(), locationId);
      validator.setValidationContext(validationContext);
      validator.setNillability(nillability);
      validator.setElementDeclaration(decl);
      // Elements skipped or validated without any governing type are annotated as untyped.
      validator.setAnnotation(governingType != null && validation != Validation.SKIP ? governingType : Untyped.getInstance());
      return validator;
    }

    /// <summary>
    /// Get the name of the containing element, for diagnostics
    /// </summary>
    /// <returns>the structured name of the containing element</returns>
    public virtual StructuredQName getContainingElement()
    {
      return containingElement;
    }

    protected internal virtual ElementDecl getElementDeclaration()
    {
      return elementDecl;
    }

    /// <summary>
    /// Determine the type of an element from the start tag, using the conditional type
    /// assignment rules defined in XSD 1.1
    /// </summary>
    /// <returns>the assigned type</returns>
    private static SchemaType getConditionalType(ValidationContext context, ElementDecl decl)
    {
      StartTagBufferEE sis = context.getStartTagBuffer();
      SchemaType schemaType = decl.getType();
      NodeInfo node = sis.createSkeletonElementNode();
      Iterator iter = decl.getTypeAlternatives().iterator();
      while (iter.hasNext())
      {

        // Alternatives are tried in declaration order and the first whose test is true wins; an
        // alternative with no test is the default and ends the search.
        TypeAlternative alt = (TypeAlternative)iter.next();
        net.sf.saxon.sxpath.XPathExpression test = alt.getCondition();
        if (test == null)
        {
          // This is the default alternative
          schemaType = alt.getSchemaType();
          break;
        }
        else
        {
          net.sf.saxon.Controller controller = context.getController();
          net.sf.saxon.sxpath.XPathDynamicContext dynamicContext = test.createDynamicContext(controller, node);
          Assertion.setDocumentsAndCollections(controller.getConfiguration(), dynamicContext);
          ValidationParams validationParams = sis.getPipelineConfiguration().getParseOptions().getValidationParams();
          java.util.Map parameters = alt.getParameters();
          net.sf.saxon.type.ValidationParams.setValidationParams(parameters, validationParams, dynamicContext);
          try
          {
            if (ExpressionTool.effectiveBooleanValue(test.iterate(dynamicContext)))
            {
              schemaType = alt.getSchemaType();
              break;
            }
          }
          catch (XPathException e)
          {
            PipelineConfiguration pipe = sis.getPipelineConfiguration();
            XPathException err = new XPathException("Dynamic error occurred during evaluation of Conditional Type Alternative test: " + e.getMessage(), e);
            pipe.getErrorListener().warning(err);
          }
        }
      }
      // If no alternative matches and there is no default, the declared type of the element is
      // kept.
      return schemaType;
    }

    /// <summary>
    /// Say whether the element being validated is nillable, that is, whether it permits
    /// an xsi:nil attribute to be used to nullify the element content
    /// </summary>
    /// <param name="nillability">ALLOWED,DISALLOWED,or IGNORED</param>
    public virtual void setNillability(Nillability nillability)
    {
      this.nillability = nillability;
    }

    /// <summary>
    /// Set the element declaration corresponding to the current element
    /// </summary>
    /// <param name="decl">the containing element declaration. May be null</param>
    protected internal virtual void setElementDeclaration(ElementDecl decl)
    {
      elementDecl = decl;
    }

    protected internal void setAnnotation(SchemaType annotation)
    {
      this.annotation = annotation;
    }

    /// <summary>
    /// Content inside a nilled element breaks cvc-elt 3.2.1; the failure is reported with the
    /// current schema type.
    /// </summary>
    private void reportContentWhenNil(String message, Location location)
    {
      ValidationFailure failure = new ValidationFailure(message);
      failure.setConstraintReference(1, "cvc-elt", "3.2.1");
      failure.setSchemaType(getSchemaType());
      reportValidationError(failure, true, location);
    }

    /// <summary>
    /// Get the location of the containing element
    /// </summary>
    /// <returns>the location of the containing element</returns>
    public virtual Location getContainingElementLocationId()
    {
      return containingElementLocation;
    }

    protected internal virtual string getContainingElementName()
    {
      StructuredQName ce = getContainingElement();
      // Diagnostics fall back to the bare word "element" when no containing element name has been
      // set.
      return (ce == null ? "element" : "element " + Err.wrap(ce.getDisplayName(), Err.ELEMENT));
    }

    protected internal SchemaType getAnnotation()
    {
      return annotation;
    }

    public virtual NamespaceResolver getNamespaceResolver()
    {
      return getStartTagBuffer();
    }

    /// <summary>
    /// Ask whether xsi:nil is allowed in the current context
    /// </summary>
    /// <returns>true if xsi:nil is allowed</returns>
    public virtual Nillability getNillability()
    {
      return nillability;
    }

    /// <summary>
    /// Return true if the element being validated has xsi:nill=true
    /// </summary>
    /// <returns>true if the element has been validated as nilled</returns>
    public virtual bool isNil()
    {
      return nil;
    }

    /// <summary>
    /// Before passing the start tag on, the constraint checker is told the declaration of the
    /// child, so identity constraints attached to it can be tracked.
    /// </summary>
    public override void startElement(NodeName nameCode, SchemaType typeCode, Location location, int properties)
    {
      if (getConstraintChecker() != null)
      {
        ElementDecl cvde = getChildValidator().getElementDeclaration();
        if (cvde != null)
        {
          getConstraintChecker().setElementDeclaration(cvde);
        }
      }
      try
      {
        nextReceiver.startElement(nameCode, typeCode, location, properties);
      }
      catch (ValidationException err)
      {
        reportValidationError(err.getValidationFailure(), true, location);
      }
    }

    public override void endDocument()
    {
      // Outstanding validity is reported before the end of the document is passed downstream.
      reportIfInvalid();
      nextReceiver.endDocument();
    }

    /// <summary>
    /// Create a validator for the children of an element, and report any errors. This method
    /// is overridden in subclasses
    /// </summary>
    /// <param name="decl">the declaration of the containing element</param>
    /// <param name="elementName">the name of the element whose content is to be validated</param>
    /// <param name="locationId">locationId of the new element</param>
    /// <param name="process">specifies the schema validation mode (strict/lax/preserve)</param>
    protected internal virtual void makeChildValidator(ElementDecl decl, StructuredQName elementName, Location locationId, int process)
    {
      // Failures from building the child validator are reported one by one; after the first, a
      // skip validator stands in so that the child's events are still passed through.
      List failures = new ArrayList();
      childValidator = makeValidator(decl, elementName, locationId, getValidationContext(),
                                     getValidationContext().getXSIType(),
                                     process, getPipelineConfiguration(), getNextReceiver(), failures);
      Iterator iter = failures.iterator();
      while (iter.hasNext())
      {
        ValidationFailure failure = (ValidationFailure)iter.next();
        reportValidationError(failure, false, locationId);
        if (childValidator == null)
        {
          childValidator = new SkipValidator(getNextReceiver());
          childValidator.setValidationContext(getValidationContext());
        }
      }
      // The child shares this validator's constraint checker so identity constraints span the
      // whole subtree.
      if (childValidator != null)
      {
        childValidator.setConstraintChecker(getConstraintChecker());
      }
    }

    /// <summary>
    /// Verify that xsi:nil is not carrying a non-empty element or a character value using the
    /// nillability and fixed attributes
    /// </summary>
    /// <param name="location">the location of the data being checked</param>
    /// <exception cref="XPathException">if any error occurs</exception>
    protected internal virtual void checkNoChildrenWhenNil(Location location)
    {
      if (nil)
      {
        reportContentWhenNil("No child elements are allowed when xsi:nil is true", location);
      }
    }

    protected internal virtual void checkNoCharactersWhenNil(Location location)
    {
      if (nil)
      {
        reportContentWhenNil("No character content is allowed when xsi:nil is true", location);
      }
    }
  }
}}}}
