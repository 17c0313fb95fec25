/*
 * Validates the attributes of one element's start tag against a compiled attribute group and its
 * attribute wildcard, then passes each attribute on to the next receiver with the type it
 * validated against. setAttributeGroup must come first: it loads the declared attribute uses, the
 * slot map and the found flags that attribute() marks and startContent() reads. startElement
 * resets the ID attribute count, each attribute() call checks one attribute and marks its slot,
 * and startContent reports any required attribute that is missing and can add defaulted attributes
 * before forwarding. processWildcardTerm chooses the child validator for an element matched by an
 * element wildcard, based on its processContents value.
 */
using System;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr.accum;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree;
using net.sf.saxon.value;
using ValueConstraint = com.weldelia.ee.schema.ValueConstraint;
using java.lang;
using Receiver = net.sf.saxon.@event.Receiver;
using net.sf.saxon.type;
using net.sf.saxon.z;
namespace com.weldelia.ee.validate
{
	using AttributeDecl = com.weldelia.ee.schema.AttributeDecl;
	using AttributeGroupDecl = com.weldelia.ee.schema.AttributeGroupDecl;
	using AttributeUse = com.weldelia.ee.schema.AttributeUse;
	using AttributeWildcard = com.weldelia.ee.schema.AttributeWildcard;
	using ElementDecl = com.weldelia.ee.schema.ElementDecl;
	using SchemaCompiler = com.weldelia.ee.schema.SchemaCompiler;
	using UserAtomicType = com.weldelia.ee.schema.UserAtomicType;
	using UserComplexType = com.weldelia.ee.schema.UserComplexType;
	using Wildcard = com.weldelia.ee.schema.Wildcard;

	/// <summary>
	/// Base class for content validators that also check attributes; it keeps per-element attribute
	/// state next to the content checks inherited from ContentValidator.
	/// </summary>
	public abstract class AttributeValidator : ContentValidator
	{
		/// <summary>
		/// Maps an attribute fingerprint to its AttributeUse; this stays null until
		/// setAttributeGroup receives a non-null group.
		/// </summary>
		private IntHashMap declaredAttributes;
		/// <summary>
		/// Maps an attribute fingerprint to its index in found; get returns getDefaultValue() for a
		/// fingerprint that has no slot.
		/// </summary>
		private IntToIntMap attributeCounterMap;
		/// <summary>
		/// One flag per slot in attributeCounterMap, set when a declared attribute is seen, so
		/// startContent can find required attributes that were never supplied.
		/// </summary>
		private bool[] found;

		private AttributeWildcard attributeWildcard = null;

		/// <summary>
		/// Counts attributes of ID-derived type; startElement resets it, so the count covers one
		/// start tag.
		/// </summary>
		private int idAttributes = 0;

		/// <summary>
		/// Holds the declared simple type of the last attribute that had a declaration, read back
		/// through getMostRecentAttributeType.
		/// </summary>
		internal SimpleType latestAttributeType = null;

		/// <summary>
		/// Builds an error location that names both the containing element and the attribute.
		/// </summary>
		private AttributeLocation makeAttributeLocation(NodeName attName, Location location)
		{
			return new AttributeLocation(getContainingElement(), attName.getStructuredQName(), location);
		}

		public AttributeValidator(Receiver next) : base(next)
		{
		}

		/// <summary>
		/// A null group leaves every field unchanged, so attributes are then judged only against
		/// the checks that need no declarations.
		/// </summary>
		public virtual void setAttributeGroup(AttributeGroupDecl attributeGroup)
		{
			if (attributeGroup != null)
			{
				attributeWildcard = attributeGroup.getAttributeWildcard(null);
				declaredAttributes = attributeGroup.getDeclaredAttributes();
				attributeCounterMap = attributeGroup.getCounterMap();
				// The array is sized to the counter map, so every slot that map returns is a valid
				// index.
				found = new bool[attributeCounterMap.size()];
			}
		}

		/// <summary>
		/// Checks one attribute, then forwards it. The attribute is first resolved to a
		/// declaration, either through a declared use or through the wildcard, and only then is its
		/// value checked. Every failure is reported, and the attribute is still passed downstream,
		/// typed with its declared simple type only when its value validated.
		/// </summary>
		public override void attribute(NodeName attName, SimpleType typeCode, java.lang.CharSequence value, Location location, int properties)
		{
			int fingerprint = attName.obtainFingerprint(this.getNamePool());
			string text;
			// For fingerprint 642, nillability is checked and the nil flag may be set, and the
			// attribute then still goes through the normal declaration lookup below.
			if (fingerprint == 642)
			{
				if (getNillability() == ContentValidator.Nillability.DISALLOWED)
				{
					text = "The element is not nillable, so xsi:nil must not be present";
					ValidationFailure validationFailure = new ValidationFailure(text);
					validationFailure.setConstraintReference(1, "cvc-elt", "3.1");
					validationFailure.setSchemaType(getSchemaType());
					reportValidationError(validationFailure, true, makeAttributeLocation(attName, location));
				}
				text = Whitespace.trim(java.lang.CharSequence.Cast(value.toString()));
				// Only the trimmed literals "true" and "1" set nil; for example " 1 " trims to "1"
				// and sets it, while "yes" does not.
				if (getNillability() != ContentValidator.Nillability.IGNORED && (text == "true" || text == "1"))
				{
					nil = true;
				}
			}
			// Starts as the incoming type and is replaced only once the value has validated
			// against a declared simple type.
			SimpleType downstreamType = typeCode;
			AttributeUse attributeUse = ((declaredAttributes != null) ? ((AttributeUse)declaredAttributes.get(fingerprint)) : null);
			AttributeDecl attributeDecl = null;
			// A prohibited use is handled like an undeclared attribute, so it goes on to the
			// wildcard check.
			if (attributeUse != null && !attributeUse.isProhibited())
			{
				attributeDecl = (AttributeDecl)attributeUse.getTarget();
				int slot = attributeCounterMap.get(fingerprint);
				// Fingerprints with no slot in the counter map return the default value and are
				// not marked as found.
				if (slot != attributeCounterMap.getDefaultValue())
				{
					found[slot] = true;
				}
			}
			else
			{
				bool isXsiAttribute = false;
				string uRI = attName.getURI();
				// Four fingerprints in the XML Schema instance namespace are exempt from the
				// not-allowed checks below.
				if (uRI == "http://www.w3.org/2001/XMLSchema-instance" && (fingerprint == 641 || fingerprint == 642 || fingerprint == 643 || fingerprint == 644))
				{
					isXsiAttribute = true;
				}
				if (!isXsiAttribute)
				{
					if (attributeWildcard != null)
					{
						// A wildcard mismatch is reported, but processing continues, so
						// processContents is still applied to the attribute.
						if (!attributeWildcard.getWildcard().matches(attName, false, this.getConfiguration(), null))
						{
							text = attributeWildcard.getWildcard().reasonForNonMatch(attName, false, this.getConfiguration(), null);
							string message = "Attribute " + Err.wrap(java.lang.CharSequence.Cast(attName.getDisplayName()), 2) + " is not allowed on " + getContainingElementName() + ". " + text;
							ValidationFailure validationFailure = new ValidationFailure(message);
							validationFailure.setConstraintReference(1, "cvc-complex-type", "3.2.1");
							validationFailure.setSchemaType(getSchemaType());
							reportValidationError(validationFailure, false, makeAttributeLocation(attName, location));
						}
						// Under "skip", attributeDecl stays null, so the value is neither checked
						// nor retyped. Under "lax" or "strict", a global attribute declaration is
						// looked up, and only "strict" reports its absence.
						text = attributeWildcard.getWildcard().getProcessContents();
						if (text != "skip")
						{
							attributeDecl = (AttributeDecl)this.getConfiguration().getAttributeDeclaration(attName.getStructuredQName());
							if (attributeDecl == null && text == "strict")
							{
								string message = "The <xs:anyAttribute> that matches attribute " + Err.wrap(java.lang.CharSequence.Cast(attName.getDisplayName()), 2) + " requires strict validation, but no attribute declaration is available";
								ValidationFailure validationFailure = new ValidationFailure(message);
								validationFailure.setConstraintReference(1, "cvc-wildcard", "2");
								validationFailure.setSchemaType(getSchemaType());
								reportValidationError(validationFailure, false, makeAttributeLocation(attName, location));
							}
						}
					}
					else
					{
						// With no wildcard, any undeclared attribute is an error. The loop finds a
						// declared use with the same local name so the message can suggest the
						// namespace that would have been accepted.
						text = "";
						if (declaredAttributes != null)
						{
							java.util.Iterator iterator = declaredAttributes.valueIterator();
							while (iterator.hasNext())
							{
								AttributeUse candidate = (AttributeUse)iterator.next();
								if (candidate.getTargetComponentName().getLocalPart() == attName.getLocalPart())
								{
									string uri = candidate.getTargetComponentName().getURI();
									if (uri.Length == 0)
									{
										text = " (it would be allowed in no namespace)";
										break;
									}
									text = " (it would be allowed in namespace " + uri + ")";
									break;
								}
							}
						}
						string message = "Attribute " + Err.wrap(java.lang.CharSequence.Cast(attName.getDisplayName()), 2) + " is not allowed on " + getContainingElementName() + text;
						ValidationFailure validationFailure = new ValidationFailure(message);
						validationFailure.setConstraintReference(1, "cvc-complex-type", "3");
						validationFailure.setSchemaType(getSchemaType());
						reportValidationError(validationFailure, true, makeAttributeLocation(attName, location));
					}
				}
			}
			// From here the value is checked against the declaration found by either path above.
			if (attributeDecl != null)
			{
				SimpleType simpleType = attributeDecl.getSimpleType();
				latestAttributeType = simpleType;
				if (simpleType.getBuiltInBaseType().getFingerprint() == StandardNames.XS_ID)
				{
					idAttributes++;
					// Only the second ID attribute reports, and only when getXsdVersion() returns
					// 10. For example, three ID attributes give counts 1, 2 and 3, and only the
					// count of 2 raises the error.
					if (idAttributes == 2 && this.getConfiguration().getXsdVersion() == 10)
					{
						string message = "Element has more than one ID attribute";
						ValidationFailure validationFailure = new ValidationFailure(message);
						validationFailure.setConstraintReference(1, "cvc-complex-type", "5");
						validationFailure.setSchemaType(getSchemaType());
						reportValidationError(validationFailure, false, makeAttributeLocation(attName, location));
					}
				}
				// Fingerprint 531 is rejected outright, before the value itself is validated.
				if (simpleType.getFingerprint() == 531)
				{
					string message = "Cannot validate against type xs:NOTATION (only against a subtype defining an enumeration of values)";
					ValidationFailure validationFailure = new ValidationFailure(message);
					validationFailure.setConstraintReference(1, "enumeration-required-notation", "0");
					validationFailure.setSchemaType(getSchemaType());
					reportValidationError(validationFailure, false, location);
				}
				NamespaceResolver namespaceResolver = getNamespaceResolver();
				ConversionRules conversionRules = this.getConfiguration().getConversionRules();
				// Namespace-sensitive values are resolved against the element's in-scope
				// namespaces.
				ValidationFailure contentFailure = simpleType.validateContent(value, namespaceResolver, conversionRules);
				if (contentFailure != null)
				{
					contentFailure.setConstraintReference(2, "cvc-complex-type", "3");
					AttributeLocation attributeLocation = makeAttributeLocation(attName, location);
					reportValidationError(contentFailure, false, attributeLocation);
				}
				else
				{
					if (simpleType is UserAtomicType)
					{
						UserAtomicType userAtomicType = (UserAtomicType)simpleType;
						// A valid value for a user atomic type is replaced by that type's shared
						// instance before it is forwarded.
						value = java.lang.CharSequence.Cast(userAtomicType.getSharedInstance(value.toString()));
					}
					downstreamType = simpleType;
					// The fixed constraint on the use is checked first. The declaration's own
					// fixed constraint is then checked only while the value still matches, so at
					// most one mismatch is reported.
					bool fixedValueMatches = true;
					if (attributeUse != null && attributeUse.getFixedValueConstraint() != null)
					{
						ValueConstraint fixedValueConstraint = attributeUse.getFixedValueConstraint();
						Configuration configuration = this.getConfiguration();
						namespaceResolver = getNamespaceResolver();
						fixedValueMatches = fixedValueConstraint.testFixedValue(configuration, value, simpleType, namespaceResolver);
					}
					if (attributeDecl.getFixedValueConstraint() != null && fixedValueMatches)
					{
						ValueConstraint fixedValueConstraint = attributeDecl.getFixedValueConstraint();
						Configuration configuration = this.getConfiguration();
						namespaceResolver = getNamespaceResolver();
						fixedValueMatches = fixedValueConstraint.testFixedValue(configuration, value, simpleType, namespaceResolver);
					}
					if (!fixedValueMatches)
					{
						AtomicSequence fixedValue;
						// The required value shown in the message comes from the use whenever a
						// use exists, even when the failing constraint was the declaration's. It
						// is left empty when that value is not a single AtomicValue.
						if (attributeUse != null)
						{
							fixedValue = attributeUse.getUnderlyingFixedValue();
						}
						else
						{
							fixedValue = attributeDecl.getFixedValue();
						}
						string requiredValue;
						if (fixedValue is AtomicValue)
						{
							requiredValue = Err.wrap(java.lang.CharSequence.Cast(fixedValue.getStringValue()), 4);
						}
						else
						{
							requiredValue = "";
						}
						text = "The actual value " + Err.wrap(value, 4) + " of attribute " + Err.wrap(java.lang.CharSequence.Cast(attName.getDisplayName()), 2) + " does not match the required fixed value " + requiredValue;
						ValidationFailure validationFailure = new ValidationFailure(text);
						validationFailure.setConstraintReference(1, "cvc-au", "0");
						validationFailure.setSchemaType(getSchemaType());
						reportValidationError(validationFailure, false, makeAttributeLocation(attName, location));
					}
				}
			}
			// The use's inheritable setting takes precedence; the declaration's setting counts
			// only when the attribute came in through the wildcard with no use.
			if (attributeUse != null && attributeUse.isInheritable() || (attributeUse == null && attributeDecl != null && attributeDecl.isInheritable()))
			{
				StartTagBufferEE startTagBuffer = getStartTagBuffer();
				startTagBuffer.notifyInheritableAttribute(attName, value.toString(), location, properties);
			}
			// Every attribute is forwarded, valid or not, so the downstream tree still receives
			// it.
			nextReceiver.attribute(attName, downstreamType, value, location, properties);
		}

		public virtual SimpleType getMostRecentAttributeType()
		{
			return latestAttributeType;
		}

		/// <summary>
		/// Clears the ID count and checks the nil state before the base class handles the new
		/// element.
		/// </summary>
		public override void startElement(NodeName nameCode, SchemaType typeCode, Location location, int properties)
		{
			idAttributes = 0;
			checkNoChildrenWhenNil(location);
			base.startElement(nameCode, typeCode, location, properties);
		}

		/// <summary>
		/// Runs after all attributes of the start tag have been seen. Missing required attributes
		/// are reported here, and when the parse options expand attribute defaults, any absent
		/// optional attribute that has a default or fixed value is emitted before content starts.
		/// </summary>
		public sealed override void startContent()
		{
			PipelineConfiguration pipelineConfiguration = getPipelineConfiguration();
			if (declaredAttributes != null)
			{
				IntIterator intIterator = declaredAttributes.keyIterator();
				// Precondition: every key of declaredAttributes must have a slot in
				// attributeCounterMap. Otherwise slot may fall outside found.
				while (intIterator.hasNext())
				{
					int next = intIterator.next();
					int slot = attributeCounterMap.get(next);
					// An unset slot means the declared attribute was absent from the start tag.
					if (!found[slot])
					{
						AttributeUse attributeUse = (AttributeUse)declaredAttributes.get(next);
						string text;
						if (attributeUse.isRequired())
						{
							text = attributeUse.getTargetComponentName().getEQName();
							string message = "Required attribute " + Err.wrap(java.lang.CharSequence.Cast(text), 2) + " is missing on " + getContainingElementName();
							ValidationFailure validationFailure = new ValidationFailure(message);
							validationFailure.setConstraintReference(1, "cvc-complex-type", "4");
							validationFailure.setSchemaType(getSchemaType());
							reportValidationError(validationFailure, true, getContainingElementLocationId());
						}
						else if (pipelineConfiguration.getParseOptions().isExpandAttributeDefaults())
						{
							// A default value takes precedence over a fixed value; with neither,
							// nothing is emitted.
							text = attributeUse.getUnderlyingDefaultValue();
							if (text == null)
							{
								AtomicSequence underlyingFixedValue = attributeUse.getUnderlyingFixedValue();
								text = ((underlyingFixedValue == null) ? null : underlyingFixedValue.getStringValue());
							}
							if (text != null)
							{
								// A namespace-sensitive default is checked against the namespace
								// context of this element, since its prefixes resolve there and
								// not where the schema defined them.
								if (attributeUse.getAttributeDeclaration().getSimpleType().isNamespaceSensitive())
								{
									SimpleType simpleType = attributeUse.getAttributeDeclaration().getSimpleType();
									NamespaceResolver namespaceResolver = getNamespaceResolver();
									ConversionRules conversionRules = this.getConfiguration().getConversionRules();
									ValidationFailure validationFailure = simpleType.validateContent(java.lang.CharSequence.Cast(text), namespaceResolver, conversionRules);
									if (validationFailure != null)
									{
										string message = "The namespace-sensitive default value is invalid in the namespace context where it is being used";
										ValidationFailure error = new ValidationFailure(message);
										error.setSchemaType(getSchemaType());
										reportValidationError(error, true, getContainingElementLocationId());
									}
								}
								NamePool namePool = this.getNamePool();
								string uri = attributeUse.getTargetComponentName().getURI();
								string prefix = null;
								// No-namespace attributes use the empty prefix. Otherwise an
								// existing non-empty prefix already bound to the URI is reused.
								if (uri.Length == 0)
								{
									prefix = "";
								}
								else
								{
									NamespaceResolver resolver = getNamespaceResolver();
									java.util.Iterator iterator = resolver.iteratePrefixes();
									while (iterator.hasNext())
									{
										string candidate = (string)iterator.next();
										if (candidate.Length != 0 && uri == resolver.getURIForPrefix(candidate, false))
										{
											prefix = candidate;
											break;
										}
									}
									// With no bound prefix, the declared prefix is tried first,
									// then a prefix the name pool suggests for the URI, then "ns".
									if (prefix == null)
									{
										prefix = attributeUse.getTargetComponentName().getPrefix();
										if (prefix.Length == 0)
										{
											prefix = namePool.suggestPrefixForURI(uri);
										}
										if (prefix == null)
										{
											prefix = "ns";
										}
										// Appends "1" until the prefix is unbound or already bound
										// to this URI; for example, with "ns" and "ns1" bound
										// elsewhere, the result is "ns11".
										while (true)
										{
											string uRIForPrefix = getNamespaceResolver().getURIForPrefix(prefix, false);
											if (uRIForPrefix == null)
											{
												break;
											}
											if (uRIForPrefix == uri)
											{
												break;
											}
											prefix = prefix + "1";
										}
										// Declares the chosen binding downstream so the emitted
										// attribute name can be resolved.
										nextReceiver.@namespace(new NamespaceBinding(prefix, uri), 0);
									}
								}
								// The fingerprint key from the iterator, paired with the chosen
								// prefix, names the attribute that is emitted.
								CodedName nameCode = new CodedName(next, prefix, this.getNamePool());
								SimpleType attributeType = attributeUse.getAttributeDeclaration().getSimpleType();
								nextReceiver.attribute(nameCode, attributeType, java.lang.CharSequence.Cast(text), ExplicitLocation.UNKNOWN_LOCATION, 8);
							}
						}
					}
				}
			}
			// Queued messages are written as comments only after the start tag is closed, and only
			// when the element was found locally invalid.
			nextReceiver.startContent();
			if (locallyInvalid && pendingMessages != null)
			{
				java.util.Iterator iterator = pendingMessages.iterator();
				while (iterator.hasNext())
				{
					string message = (string)iterator.next();
					nextReceiver.comment(java.lang.CharSequence.Cast(message), ExplicitLocation.UNKNOWN_LOCATION, 0);
				}
			}
		}

		/// <summary>
		/// Rejects text content in an element marked nil, then forwards the characters unchanged.
		/// </summary>
		public override void characters(java.lang.CharSequence chars, Location locationId, int properties)
		{
			checkNoCharactersWhenNil(locationId);
			nextReceiver.characters(chars, locationId, properties);
		}

		/// <summary>
		/// Sets childValidator for an element matched by wildcard card and returns the type
		/// annotation for that element. For "strict", a declaration or an xsi:type is required; for
		/// "lax", either one is used when present; any other value skips validation. For a type
		/// whose language version is not 10, the chosen type must also derive from the
		/// context-determined type.
		/// </summary>
		protected internal virtual SchemaType processWildcardTerm(Wildcard card, NodeName elementName, Location locationId)
		{
			StructuredQName structuredQName = elementName.getStructuredQName();
			int fingerprint = elementName.getFingerprint();
			Configuration configuration = getConfiguration();
			PipelineConfiguration pipelineConfiguration = getPipelineConfiguration();
			string processContents = card.getProcessContents();
			SchemaType xSIType = getValidationContext().getXSIType();
			object annotation;
			if (processContents == "strict")
			{
				ElementDecl elementDecl = (ElementDecl)getConfiguration().getElementDeclaration(fingerprint);
				// With neither a declaration nor an xsi:type, the error is reported and AnyType is
				// returned at once, so childValidator is not replaced and the derivation check
				// below is skipped.
				if (elementDecl == null)
				{
					if (xSIType == null)
					{
						string message = "No element declaration found for element " + Err.wrap(java.lang.CharSequence.Cast(elementName.getDisplayName()), 1);
						if (getContainingElement() != null)
						{
							message = "In content of " + getContainingElementName() + ": " + message;
						}
						ValidationFailure validationFailure = new ValidationFailure(message);
						validationFailure.setConstraintReference(1, "cvc-wildcard", "2");
						validationFailure.setSchemaType(getSchemaType());
						reportValidationError(validationFailure, true, locationId);
						return AnyType.getInstance();
					}
					// A null declaration lets the child validator be built from the xsi:type held
					// in the validation context.
					makeChildValidator(null, structuredQName, locationId, 0);
				}
				else
				{
					makeChildValidator(elementDecl, structuredQName, locationId, 0);
				}
				childValidator.setContainingElement(elementName.getStructuredQName(), locationId);
				annotation = childValidator.getAnnotation();
			}
			else if (processContents == "lax")
			{
				ElementDecl elementDecl = (ElementDecl)getConfiguration().getElementDeclaration(fingerprint);
				if (elementDecl == null)
				{
					if (xSIType != null)
					{
						java.util.ArrayList arrayList = new java.util.ArrayList(1);
						childValidator = ContentValidator.makeValidator(null, structuredQName, locationId, getValidationContext(), xSIType, 0, pipelineConfiguration, getNextReceiver(), arrayList);
						// Errors from building the validator are collected in the list rather than
						// raised. Only the first is reported, and the element's content is then
						// skipped.
						if (!arrayList.isEmpty())
						{
							reportValidationError((ValidationFailure)arrayList.get(0), true, locationId);
							this.childValidator = new SkipValidator(getNextReceiver());
							annotation = AnyType.getInstance();
						}
						else
						{
							annotation = childValidator.getAnnotation();
						}
					}
					else
					{
						// With no declaration and no xsi:type, lax processing moves to a
						// LaxValidator.
						this.childValidator = new LaxValidator(getNextReceiver());
						childValidator.setContainingElement(structuredQName, locationId);
						annotation = AnyType.getInstance();
					}
				}
				else
				{
					makeChildValidator(elementDecl, structuredQName, locationId, 0);
					childValidator.setContainingElement(structuredQName, locationId);
					annotation = childValidator.getAnnotation();
				}
			}
			else
			{
				// Any other processContents value skips validation of the element's content.
				annotation = AnyType.getInstance();
				this.childValidator = new SkipValidator(getNextReceiver());
				childValidator.setValidationContext(getValidationContext());
			}
			// A validator not created by this method is never a SkipValidator and gets this check
			// as well.
			if (!(childValidator is SkipValidator))
			{
				UserComplexType userComplexType = (UserComplexType)getSchemaType();
				// The cast assumes that an element wildcard belongs to a user complex type.
				if (userComplexType.getLanguageVersion() != 10)
				{
					SchemaType contextDeterminedTypeForElement = userComplexType.getContextDeterminedTypeForElement(structuredQName);
					SchemaType schemaType = childValidator.getSchemaType();
					if (contextDeterminedTypeForElement != null && schemaType != null)
					{
						try
						{
							// A failed derivation is reported, and the annotation chosen above is
							// still returned.
							configuration.checkTypeDerivationIsOK(schemaType, contextDeterminedTypeForElement, 0);
						}
						catch (SchemaException ex)
						{
							string message = "The governing type (" + schemaType.getDescription() + ") of the " + Err.wrap(java.lang.CharSequence.Cast(elementName.getDisplayName()), 1)
								+ " element which matches against a wildcard is not substitutable for the context-determined type of the element particle named " + elementName.getDisplayName()
								+ " within the content model of type " + userComplexType.getDescription()
								+ ". " + ex.getMessage();
							ValidationFailure validationFailure = new ValidationFailure(message);
							validationFailure.setConstraintReference(1, "cvc-complex-type", "5");
							validationFailure.setSchemaType(getSchemaType());
							reportValidationError(validationFailure, true, locationId);
						}
					}
				}
			}
			return (SchemaType)annotation;
		}
	}
}
