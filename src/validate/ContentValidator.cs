using System;

namespace com.weldelia.validate
{
	using Receiver = net.sf.saxon.@event.Receiver;
	using PipelineConfiguration = net.sf.saxon.@event.PipelineConfiguration;
	using ElementDecl = com.weldelia.schema.ElementDecl;
	using ExpressionTool = net.sf.saxon.expr.parser.ExpressionTool;
	using NamePool = net.sf.saxon.om.NamePool;
	using NamespaceResolver = net.sf.saxon.om.NamespaceResolver;
	using NodeName = net.sf.saxon.om.NodeName;
	using Sequence = net.sf.saxon.om.Sequence;
	using SchemaType = net.sf.saxon.type.SchemaType;
	using AnyType = net.sf.saxon.type.AnyType;
	using ComplexType = net.sf.saxon.type.ComplexType;
	using SchemaException = net.sf.saxon.type.SchemaException;
	using SimpleType = net.sf.saxon.type.SimpleType;
	using Untyped = net.sf.saxon.type.Untyped;
	using ValidationException = net.sf.saxon.type.ValidationException;
	using ValidationParams = net.sf.saxon.type.ValidationParams;
	using XPathException = net.sf.saxon.trans.XPathException;
	using java.util;
	
	/// <summary>
	/// This class represents a type-valid element of a document: it is created when a top-level
	/// element is recognized by the ValidationElementFilter, and validates the components of the
	/// content model of the recognized element. It may create child ContentValidator objects to
	/// validate child elements of the current element.
	/// </summary>
	public abstract class ContentValidator:ValidatingFilter
	{
		/// <summary>
		/// Validator for the element currently being started inside this content; replaced for each
		/// child and set to a SkipValidator after a failed creation.
		/// </summary>
		protected internal com.weldelia.validate.ContentValidator childValidator;
		/// <summary>
		/// Minus one means the containing element is unknown, and getContainingElementName then
		/// returns a bare "element".
		/// </summary>
		private int containingElement = - 1;
		private int containingElementLocation;
		protected internal bool nil = false;
		private int nillability = 0;
		private ElementDecl elementDecl;
		/// <summary>
		/// Until makeValidator sets it, the annotation is xs:untyped.
		/// </summary>
		private SchemaType annotation = net.sf.saxon.type.Untyped.getInstance();
		protected internal java.util.List pendingMessages;
		
		public const int NIL_IGNORED = 0;
		
		public const int NIL_ALLOWED = 1;
		
		public const int NIL_DISALLOWED = 2;

		private const int STRICT_VALIDATION = 1;
		
		private const int SKIP_VALIDATION = 4;
		
		private const int BY_TYPE_VALIDATION = 8;
		
		/// <summary>
		/// Fingerprint compared against the governing type so xs:untypedAtomic can be refused; it
		/// is checked separately both here and in makeValidator.
		/// </summary>
		private const int UNTYPED_ATOMIC_FINGERPRINT = 631;

		protected internal abstract ContentValidator getChildValidator();

		/// <summary>
		/// Get the type of the actual element.
		/// </summary>
		/// <returns> the schema type of the element</returns>
		public abstract SchemaType getSchemaType();

		/// <summary>
		/// Factory method to make an element validator for a particular type annotation. This factory method
		/// is used where there is a type annotation but no element declaration in the schema (because the type
		/// annotation will be found, for example, in a source document that has previously been schema validated).
		/// A second consequence is that xsi:nil, xsi:schemaLocation, and xsi:noNamespaceSchemaLocation will not
		/// be interpreted; nor will the id attribute be handled specially.
		/// </summary>
		/// <param name="elementDecl">The declared element in the
		/// schema (may be null if there is no declaration, but no
		/// alternative typeAnnotation is provided</param>
		/// <param name="schemaType">the governing type for validation</param>
		/// <param name="pipe">the pipeline configuration</param>
		/// <param name="nextReceiver">the Receiver to receive validated events</param>
		/// <returns> a ContentValidator for validating the content of the element</returns>
		/// <exception cref="ValidationException">if the element is invalid, e.g. the type is abstract</exception>
		
		public static com.weldelia.validate.ContentValidator makeValidatorForType(ElementDecl elementDecl, SchemaType schemaType, PipelineConfiguration pipe, Receiver nextReceiver)
		{
			ContentValidator v;
			// Order matters: simple types and xs:anyType are settled before the cast to
			// ComplexType, and untypedAtomic must be refused before that cast. Among complex
			// types, simple content is tested before abstractness, so an abstract type with simple
			// content is still accepted here.
			if (schemaType is SimpleType)
			{
				v = new SimpleContentValidator(elementDecl, schemaType, nextReceiver);
			}
			else if (schemaType is AnyType)
			{
				v = new AnyTypeValidator(elementDecl, nextReceiver);
			}
			else if (schemaType.getFingerprint() == UNTYPED_ATOMIC_FINGERPRINT)
			{
				throw new ValidationException("Cannot use xs:untypedAtomic as governing type for validation");
			}
			else
			{
				ComplexType ctype = (ComplexType) schemaType;
				if (ctype.isSimpleContent() && !ctype.isAbstract())
				{
					v = new SimpleContentValidator(elementDecl, ctype, nextReceiver);
				}
				else if (ctype.isAbstract())
				{
					ValidationException err = new ValidationException("Cannot use an abstract type as the governing type for validation");
					err.setConstraintReference(1, "cvc-complex-type", "1");
					throw err;
				}
				else if (ctype.isEmptyContent())
				{
					// The cast assumes every complex type that is not AnyType and reaches these
					// branches is a UserComplexType.
					v = new EmptyContentValidator((com.weldelia.schema.UserComplexType) ctype, nextReceiver);
				}
				else if (ctype.isAllContent())
				{
					v = new AllElementValidator((com.weldelia.schema.UserComplexType) ctype, nextReceiver);
				}
				else
				{
					v = new ComplexContentValidator(elementDecl, (com.weldelia.schema.UserComplexType) ctype, nextReceiver);
				}
			}
			return v;
		}
		
		/// <summary>
		/// Set details of the element in which the content is to be validated (for diagnostics only)
		/// </summary>
		/// <param name="fingerprint">The nameCode of the containing element</param>
		/// <param name="locationId">Integer identifying the location of the containing element</param>
		
		public virtual void  setContainingElement(System.Int32 fingerprint, int locationId)
		{
			containingElement = fingerprint;
			containingElementLocation = locationId;
		}
		
		/// <summary>
		/// Check whether the start tag satifies any type-affecting constraints such as
		/// Conditional Type Assignment, wildcards in content models, etc.
		/// </summary>
		/// <param name="decl">the element declaration for the element in question</param>
		/// <param name="nameCode">the name code of the element in question</param>
		/// <param name="locationId">the location of the element node being validated.
		/// Identifies module, line number, and column number. If zero, no location
		/// information is available.</param>
		/// <param name="validationContext">the validation context in force</param>
		/// <param name="governingType">The type against which the element must be
		/// validated. If not supplied, a type will be determined by the validator from
		/// the available start-tag information.</param>
		/// <param name="validation">Defines how the item should be validated: STRICT, LAX, 
		/// SKIP, or DEFAULT. Values other than DEFAULT override any xsi:schemaLocation
		/// attribute that may be present in the input.</param>
		/// <param name="pipe">The pipeline configuration for the pipeline containing
		/// the validator</param>
		/// <param name="nextReceiver">the Receiver to receive validated events</param>
		/// <returns> a ContentValidator for validating the content of the element</returns>
		/// <exception cref="ValidationException">if the element is invalid, e.g. the type attribute is wrong
		/// or the type is abstract</exception>
		
		public static ContentValidator makeValidator(ElementDecl decl, int nameCode, int locationId, ValidationContext validationContext, SchemaType governingType, int validation, PipelineConfiguration pipe, Receiver nextReceiver)
		{
			net.sf.saxon.Configuration config = pipe.getConfiguration();
			int nillable = 0;
			ContentValidator cv;
			// Skip bypasses checking, even when a governing type (an xsi:type) is given.
			if (validation == SKIP_VALIDATION)
			{
				cv = new SkipValidator(nextReceiver);
			}
			else if (validation == BY_TYPE_VALIDATION)
			{
				// By-type validation ignores any declaration, so xsi:nil and the other xsi
				// attributes are not interpreted.
				cv = makeValidatorForType(null, governingType, pipe, nextReceiver);
			}
			else if (decl == null)
			{
				// With no declaration, a supplied type wins; otherwise strict validation fails
				// under cvc-elt.1 and any other mode falls back to lax.
				if (governingType != null)
				{
					// there is a known type annotation (e.g. from an input document that
					// has been validated)
					cv = makeValidatorForType(null, governingType, pipe, nextReceiver);
				}
				else if (validation == STRICT_VALIDATION)
				{
					string msg = "Cannot validate " + net.sf.saxon.trans.Err.wrap(config.getNamePool().getClarkName(nameCode), net.sf.saxon.trans.Err.ELEMENT) + ": no element declaration available";
					ValidationException dv13 = new ValidationException(msg);
					dv13.setConstraintReference(1, "cvc-elt", "1");
					throw dv13;
				}
				else
				{
					cv = new LaxValidator(nextReceiver);
					((LaxValidator) cv).setUnderlyingReceiver(nextReceiver);
				}
			}
			else
			{
				if (decl.isAbstract())
				{
					string msg = "Invalid element " + net.sf.saxon.trans.Err.wrap(config.getNamePool().getDisplayName(nameCode), net.sf.saxon.trans.Err.ELEMENT) + ": the element is declared to be abstract";
					throw new ValidationException(msg);
				}
				
				// Nillability is only set when a declaration exists; every other path keeps
				// NIL_IGNORED (zero).
				nillable = !decl.isNillable() ? NIL_DISALLOWED : NIL_ALLOWED;
				
				// get the type to be used for validation. This is either the element type
				// from the element declaration, or a type identified by xsi:type, subject to block
				// constraints. For conditional type assignment, we use whatever value is currently
				// available for xsi:schemaLocation, or in the absence of that, the default value
				// computed from the declared attributes supplied.
				
				// Discovering the specific type may recurse if there are other elements being validated.
				// So we seal the namespace at this point
				
				config.sealNamespace(decl.getTargetNamespace());
				
				if (governingType != null && governingType.getFingerprint() == UNTYPED_ATOMIC_FINGERPRINT)
				{
					throw new ValidationException("Cannot use xs:untypedAtomic as governing type for validation");
				}
				SchemaType modelType = decl.getType();
				StartTagBufferEE startTag = validationContext.getStartTagBuffer();
				// Conditional types are tried only when a start tag buffer is present, since the
				// alternatives are tested against a skeleton element built from it.
				if (startTag != null && decl.hasTypeAlternatives())
				{
					try
					{
						modelType = getConditionalType(startTag, decl);
					}
					catch (XPathException err)
					{
						XPathException toBeThrown = err;
						if (toBeThrown is ValidationException)
						{
							throw (ValidationException) toBeThrown;
						}
						else
						{
							throw new ValidationException(toBeThrown);
						}
					}
				}
				// An xsi:type has to derive from the model type under the union of the
				// declaration's and the type's block flags; when it does, it replaces the model
				// type.
				if (modelType != null && governingType != null)
				{
					int block = decl.getBlock() | modelType.getBlock();
					try
					{
						config.checkTypeDerivationIsOK(governingType, modelType, block);
					}
					catch (SchemaException e)
					{
						SchemaException toBeThrown = e;
						ValidationException ve = new ValidationException("The xsi:type is not validly derived from the declared type. " + toBeThrown.getMessage());
						ve.setConstraintReference(1, "cvc-elt", "4.3");
						throw ve;
					}
					modelType = governingType;
				}
				// A declaration with no type accepts anything unless a governing type is supplied.
				if (modelType == null)
				{
					if (governingType == null)
					{
						cv = new AnyTypeValidator(nextReceiver);
					}
					else
					{
						cv = makeValidatorForType(decl, governingType, pipe, nextReceiver);
					}
				}
				else if (modelType is com.weldelia.schema.UserComplexType && ((ComplexType) modelType).isAbstract())
				{
					if (governingType == null)
					{
						ValidationException err = new ValidationException("Cannot validate content against an abstract type");
						err.setConstraintReference(1, "cvc-complex-type", "1");
						throw err;
					}
					else
					{
						cv = makeValidatorForType(decl, governingType, pipe, nextReceiver);
					}
				}
				else
				{
					// get a validator to validate the content of the type
					governingType = modelType;
					cv = makeValidatorForType(decl, modelType, pipe, nextReceiver);
				}
			}
			
			// set where the validator is taking place (for diagnostics)
			cv.setPipelineConfiguration(pipe);
			// The name code is reduced to its fingerprint for diagnostics; minus one passes
			// through unchanged as "unknown".
			cv.setContainingElement(nameCode != - 1?(nameCode & NamePool.FP_MASK):(int) - 1, locationId);
			cv.setValidationContext(validationContext);
			cv.setNillability(nillable);
			cv.setElementDeclaration(decl);
			// annotation used for complex type elements to remember their actual type
			cv.setAnnotation((SchemaType) (governingType != null && validation != SKIP_VALIDATION?governingType:net.sf.saxon.type.Untyped.getInstance()));
			return cv;
		}
		
		/// <summary>
		/// Get the element containing the content being validated
		/// </summary>
		/// <returns> the name code of the containing element, or -1 if unknown</returns>
		
		public virtual int getContainingElement()
		{
			return containingElement;
		}

		/// <summary>
		/// Determine whether an alternative type is to be used for validation, and
		/// return that alternative type if so, otherwise return the supplied model type.
		/// </summary>
		/// <param name="startTag">A StartTagBuffer.</param>
		/// <param name="decl">the declaration of the element in question.</param>
		/// <returns>the schema type, which may be an alternative type of the
		/// element declaration, and which may therefore only be evaluated
		/// dynamically during validation</returns>
		/// <exception cref="XPathException">if the evaluation of any XPath expression to 
		/// assess the applicability of the alternative type fails dynamically.</exception>
		
		private static SchemaType getConditionalType(StartTagBufferEE startTag, ElementDecl decl)
		{
			// This is the result when no alternative is chosen. The first alternative without a
			// condition is the default and ends the search; otherwise the first condition that is
			// true wins.
			SchemaType modelType = decl.getType();
			
			// For conditional type assignment, there's a context which is an element
			// (document?) node representing the element, with the element finally
			// assigned.
			net.sf.saxon.om.NodeInfo cachedDoc = startTag.createSkeletonElementNode();
			Iterator i = decl.getTypeAlternatives().iterator();
			while (i.hasNext())
			{
				com.weldelia.schema.TypeAlternative alt = (com.weldelia.schema.TypeAlternative) i.next();
				net.sf.saxon.sxpath.XPathExpression test = alt.getCondition();
				if (test == null)
				{
					modelType = alt.getSchemaType();
					break;
				}
				else
				{
					net.sf.saxon.Configuration config = startTag.getConfiguration();
					net.sf.saxon.sxpath.XPathDynamicContext trialcontext = test.createDynamicContext(cachedDoc);
					net.sf.saxon.Controller cont = trialcontext.getXPathContextObject().getController();
					// Each test runs with a dummy URI resolver and an empty default collection, so
					// a condition cannot pull in outside documents.
					trialcontext.setURIResolver(new DummyURIResolver(config));
					cont.setDefaultCollection(net.sf.saxon.functions.Collection.EMPTY_COLLECTION);
					ValidationParams validationParams = startTag.getPipelineConfiguration().getParseOptions().getValidationParams();
					// These variable declarations have all been vetted so a casting
					// exception would indicate a bug in Saxon itself
					java.util.Map varmap = alt.getParameters();
					Iterator vars = varmap.keySet().iterator();
					while (vars.hasNext())
					{
						net.sf.saxon.om.StructuredQName vname = (net.sf.saxon.om.StructuredQName) vars.next();
						net.sf.saxon.sxpath.XPathVariable bindingInfo = (net.sf.saxon.sxpath.XPathVariable) varmap.get(vname);
						// A validation parameter supplied by the caller takes precedence over the
						// variable's declared default.
						Sequence actual = (net.sf.saxon.om.Sequence) validationParams.get(vname);
						// If the required parameter is provided at the general evaluation
						// level pick that up.
						if (actual != null)
						{
							trialcontext.setVariable(bindingInfo, actual);
							continue;
						}
						else
						{
							trialcontext.setVariable(bindingInfo, bindingInfo.getDefaultValue());
						}
					}
					try
					{
						if (ExpressionTool.effectiveBooleanValue(test.iterate(trialcontext)))
						{
							modelType = alt.getSchemaType();
							break;
						}
					}
					catch (XPathException err)
					{
						// A dynamic error in one test is reported only as a warning, and the test
						// counts as false. If the warning listener itself throws, the whole type
						// selection fails.
						XPathException err2 = err;
						// Report the underlying error as a warning and go on with the
						// next alternative.
						net.sf.saxon.@event.PipelineConfiguration pipe = startTag.getPipelineConfiguration();
						XPathException err3;
						try
						{
							err3 = new XPathException("Dynamic error occurred during evaluation of Conditional Type Alternative test: " + err2.getMessage(), err2);
							pipe.getErrorListener().warning(err3);
						}
						catch (javax.xml.transform.TransformerException e)
						{
							javax.xml.transform.TransformerException toBeThrown = e;
							throw net.sf.saxon.trans.XPathException.makeXPathException(toBeThrown);
						}
					}
				}
			}
			return modelType;
		}
		
		/// <summary>
		/// Set the nillability of the element being validated
		/// </summary>
		/// <param name="nillability">the nillability: NIL_IGNORED, NIL_ALLOWED or NIL_DISALLOWED</param>
		
		public virtual void  setNillability(int nillability)
		{
			this.nillability = nillability;
		}
		
		protected internal virtual void  setElementDeclaration(ElementDecl decl)
		{
			elementDecl = decl;
		}
		protected internal virtual ElementDecl getElementDeclaration()
		{
			return elementDecl;
		}

		
		/// <summary>
		/// Set the derived type annotation to be used for an element node, based on prior processing.
		/// </summary>
		/// <param name="annotation">the schema type annotation</param>
		
		protected internal void  setAnnotation(SchemaType annotation)
		{
			this.annotation = annotation;
		}
		
		protected internal SchemaType getAnnotation()
		{
			return annotation;
		}
		
		
		/// <summary>
		/// Get a string describing the containing element, for diagnostics
		/// </summary>
		/// <returns> a string in the form element element-name</returns>
		
		protected internal virtual string getContainingElementName()
		{
			System.Int32 code = getContainingElement();
			if (code == - 1)
			{
				return "element";
			}
			else
			{
				return "element " + net.sf.saxon.trans.Err.wrap(getNamePool().getDisplayName(code), net.sf.saxon.trans.Err.ELEMENT);
			}
		}
		
		public ContentValidator(Receiver next):base(next)
		{
		}

		/// <summary>
		/// Get the containingElementLocation
		/// </summary>
		/// <returns> the id of the source code location of the containing element</returns>
		
		public virtual int getContainingElementLocationId()
		{
			return containingElementLocation;
		}
		
		
		/// <summary>
		///If the element being validated is capable of containing namespace
		/// declarations [for example, in XMLSchema, an element of type xs:QName, or in
		/// XSLT an xsl:stylesheet element], return a NamespaceResolver that can
		/// resolve the in-scope namespace declarations. By default this is the
		/// start tag buffer.
		/// </summary>
		/// <returns> the namespace resolver</returns>

		public virtual NamespaceResolver getNamespaceResolver()
		{
			return getStartTagBuffer();
		}
		
		/// <summary>
		/// Get the nillability of the element being validated
		/// </summary>
		/// <returns> the nillability of the element, which may be NIL_ALLOWED, NIL_DISALLOWED, or
		/// NIL_IGNORED.
		/// </returns>
		
		public virtual int getNillability()
		{
			return nillability;
		}
		
		public virtual bool isNil()
		{
			return nil;
		}
		
		public override void  startElement(NodeName nameCode, SchemaType typeCode, int locationId, int properties)
		{
			if (getConstraintChecker() != null)
			{
				// The constraint checker is given the declaration of the most recent child
				// validator. This assumes a child validator exists whenever a checker is set.
				ElementDecl lastChildDecl = getChildValidator().getElementDeclaration();
				if (lastChildDecl != null)
				{
					getConstraintChecker().setElementDeclaration(lastChildDecl);
				}
			}
			try
			{
				nextReceiver.startElement(nameCode, typeCode, locationId, properties);
			}
			catch (ValidationException e)
			{
				ValidationException toBeThrown = e;
				// A validation failure downstream is reported, with a comment where enabled,
				// rather than thrown, so the element events keep flowing.
				reportValidationError(toBeThrown, true, locationId);
			}
		}
		
		public override void  endDocument()
		{
			// Errors accumulated during the document are checked before endDocument goes
			// downstream.
			reportIfInvalid();
			nextReceiver.endDocument();
		}
		
		/// <summary>
		/// Create the validator, if it has not already been created.
		/// </summary>
		/// <param name="decl">the element declaration of the element being validated</param>
		/// <param name="nameCode">the name code of the element being validated</param>
		/// <param name="locationId"> location of the element in the source (line and column location within system ID)</param>
		/// <param name="process">the validation type to use, e.g. Validation.STRICT or
		/// Validation.LAX</param>
		
		protected internal virtual void  makeChildValidator(ElementDecl decl, int nameCode, int locationId, int process)
		{
			try
			{
				// Any xsi:type recorded in the context is passed on as the governing type of the
				// child.
				childValidator = makeValidator(decl, nameCode, locationId, getValidationContext(), getValidationContext().getXSIType(), process, getPipelineConfiguration(), getUnderlyingReceiver());
				childValidator.setConstraintChecker(getConstraintChecker());
			}
			catch (ValidationException e)
			{
				ValidationException err = e;
				string msg = err.getMessage();
				if (getContainingElement() != - 1)
				{
					// The message is prefixed with the containing element's name only when that
					// name is known. The locator and constraint reference are copied across to the
					// new exception.
					msg = "In content of " + getContainingElementName() + ": " + msg;
				}
				ValidationException ve = new ValidationException(msg);
				ve.setSourceLocator(err.getLocator());
				ve.setConstraintReference(err.getConstraintSchemaPart(), err.getConstraintName(), err.getConstraintClauseNumber());
				reportValidationError(ve, true, locationId);
				// Make a SkipValidator the active child validator to stop
				// further validation of the element that failed to validate.
				childValidator = new SkipValidator(getUnderlyingReceiver());
			}
		}
	}
}
