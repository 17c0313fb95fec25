/*
 * Validates the child elements and text of one element whose type is a user-defined complex type,
 * acting as a pipeline receiver that checks each event and passes it on to the next receiver.
 * Child start events drive a finite-state automaton over the content model. An accepted child
 * advances the state and gets a child validator from its element declaration or wildcard, while a
 * rejected child gets a diagnostic built from the current state's outgoing edges and is then
 * handled by recovery. Text passes through in mixed content, and only whitespace is allowed
 * otherwise. At the end tag, fixed or default values are checked or supplied and a non-final state
 * is reported as incomplete content.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using com.weldelia.ee.schema;
using com.weldelia.ee.schema.fsa;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.om;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.@event;
using net.sf.saxon.value;
using net.sf.saxon.lib;


using net.sf.saxon.tree.util;

namespace com.weldelia.ee.validate
{
	/// <summary>
	/// Attribute checking comes from the base class; setSchemaType installs the type's combined
	/// attribute group, so attributes and content are checked against the same type.
	/// </summary>
	public class ComplexContentValidator : AttributeValidator
	{

		/// <summary>
		/// The declaration may be null, in which case no fixed or default value applies.
		/// previousElement starts at -1, meaning no child has been accepted yet.
		/// </summary>
		public ComplexContentValidator(ElementDecl declaration, UserComplexType type, Receiver next)
			: base(next)
		{
			fixedValue = null;
			defaultValue = null;
			previousElement = -1;
			foundChildren = false;
			setSchemaType(type);
			if (declaration != null)
			{
				defaultValue = declaration.getDefaultValueLexicalForm();
				// This local shadows the field. Only the string form of the fixed value is kept,
				// and endElement compares it as text with the accumulated content.
				AtomicSequence fixedValue = declaration.getFixedValue();
				if (fixedValue != null)
				{
					this.fixedValue = fixedValue.getStringValue();
				}
			}
		}

		/// <summary>
		/// Resets the automaton to the type's initial state, so this must run before any child
		/// events. Calling it part-way through an element would restart content-model matching from
		/// the beginning.
		/// </summary>
		public virtual void setSchemaType(UserComplexType type)
		{
			this.type = type;
			mixed = type.isMixedContent();
			state = type.getInitialState();
			setAnnotation(type);
			setAttributeGroup(type.getCombinedAttributeGroup());
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		private void recover(NodeName nodeName, Location loc, int properties)
		{
			// Runs after an error, or for every child once the parent is locally invalid, and
			// still forwards the start event so the output stream stays balanced. It first tries a
			// context-determined type for the name, skipping abstract complex types. Failures from
			// building that validator are reported as non-fatal. Otherwise it falls back to
			// AnyType with an AnyTypeValidator.
			childValidator = null;
			object contextType = type.getContextDeterminedTypeForElement(nodeName.getStructuredQName());
			if (contextType != null)
			{
				if (!((SchemaType)contextType).isComplexType() || !((ComplexType)(SchemaType)contextType).isAbstract())
				{
					java.util.ArrayList failures = new java.util.ArrayList(1);
					childValidator = ContentValidator.makeValidator(null, nodeName.getStructuredQName(), loc, getValidationContext(), (SchemaType)contextType, 8, getPipelineConfiguration(), nextReceiver, failures);
					for (java.util.Iterator iter = failures.iterator(); iter.hasNext(); )
					{
						ValidationFailure v = (ValidationFailure)iter.next();
						reportValidationError(v, false, loc);
					}
				}
			}
			if (childValidator == null)
			{
				contextType = AnyType.getInstance();
				childValidator = new AnyTypeValidator(nextReceiver);
			}
			nextReceiver.startElement(nodeName, (SchemaType)contextType, loc, properties);
		}

		private string supplyReasonForNonMatch(NodeName nodeName)
		{
			// A null nodeName means the call came from endElement because the content ended too
			// early; -1 then never equals a real fingerprint.
			int fingerprint = nodeName == null ? -1 : nodeName.obtainFingerprint(getNamePool());
			net.sf.saxon.tree.util.FastStringBuffer message = new net.sf.saxon.tree.util.FastStringBuffer(64);
			if (getContainingElement() != null)
			{
				message.append("In content of " + getContainingElementName() + ": ");
			}
			// Acts as a flag: once a specific explanation has been appended, each later and more
			// generic explanation is skipped.
			int messageProduced = 0;
			if (nodeName == null)
			{
				if (previousElement == -1)
				{
					message.append("Empty content is not allowed. ");
				}
				else
				{
					message.append("The content is incomplete. ");
				}
			}
			else
			{
				// After the suffix open content wildcard has matched, no declared element may
				// follow, so that is the whole explanation.
				if (state is SuffixState)
				{
					message.append("The content model does not allow element " + Err.wrap(nodeName.getStructuredQName().getEQName(), 1) + " to appear after an element that matches the suffix open content wildcard. ");
					messageProduced = 1;
				}
				else
				{
					message.append("The content model does not allow element ").append(Err.wrap(nodeName.getStructuredQName().getEQName(), 1));
					if (previousElement == -1)
					{
						message.append(" to appear as the first child. ");
					}
					else
					{
						// The same element as the last accepted child was repeated. Its particle
						// cardinality picks the wording. If the component is missing, the message
						// falls back to "more than once".
						if (previousElement == fingerprint)
						{
							try
							{
								if (Cardinality.allowsMany(type.getElementParticleCardinality(fingerprint, false)))
								{
									message.append(" to appear this many times. ");
								}
								else
								{
									message.append(" to appear more than once. ");
								}
							}
							catch (MissingComponentException e)
							{
								message.append(" to appear more than once. ");
							}
							messageProduced = 1;
						}
						else
						{
							message.append(" to appear immediately after element ");
							message.append(Err.wrap(getNamePool().getClarkName(previousElement), 1));
							message.append(". ");
						}
					}
				}
				// Searches for elements that could be inserted before this one. For each element
				// edge leaving the current state, it follows that edge and tests whether the
				// resulting state has a transition on the rejected fingerprint. Example: with
				// content model (a, b, c) and input a then c, the state after a has an edge on b,
				// and the state after b accepts c. The message then says c must be preceded by b.
				if (messageProduced == 0)
				{
					try
					{
						SchemaType particle = type.getElementParticleType(fingerprint, false);
						if (particle != null)
						{
							java.util.HashSet previousTransitionTargetNames = new java.util.HashSet();
							StructuredQName firstPreviousElementName = null;
							for (java.util.Iterator edges = state.getEdges(); edges.hasNext(); )
							{
								Edge t = (Edge)edges.next();
								if (t.getParticle() is ElementParticle)
								{
									ElementParticle ep = (ElementParticle)t.getParticle();
									StructuredQName name = t.getParticle().getTargetComponentName();
									int targetFingerprint = ep.getDeclaration().getFingerprint();
									AutomatonState targetState = state.getTransition(targetFingerprint, type).getTargetState();
									Edge nested = targetState.getTransition(fingerprint, type);
									if (nested != null)
									{
										previousTransitionTargetNames.add(name);
										if (firstPreviousElementName == null)
										{
											firstPreviousElementName = name;
										}
									}
								}
							}
							// One candidate is named directly. Two to five are listed, showing the
							// local name when the candidate is in the rejected element's
							// namespace. More than five gives only the first candidate found, as
							// an example.
							if (!previousTransitionTargetNames.isEmpty())
							{
								if (previousTransitionTargetNames.size() == 1)
								{
									message.append("It must be preceded by " + Err.wrap(firstPreviousElementName.getEQName(), 1) + ". ");
								}
								else
								{
									if (previousTransitionTargetNames.size() > 5)
									{
										message.append("It must be preceded by another element, for example " + Err.wrap(firstPreviousElementName.getEQName(), 1) + ". ");
									}
									else
									{
										message.append("It must be preceded by one of: ");
										int hadPrevious = 1;
										for (java.util.Iterator names = previousTransitionTargetNames.iterator(); names.hasNext(); )
										{
											StructuredQName targetName = (StructuredQName)names.next();
											if (hadPrevious == 0)
											{
												message.append(", ");
											}
											if (targetName.getURI().Equals(nodeName.getURI()))
											{
												message.append(Err.wrap(targetName.getLocalPart(), 1));
											}
											else
											{
												message.append(Err.wrap(targetName.getEQName(), 1));
											}
											hadPrevious = 0;
										}
										message.append(". ");
									}
								}
								messageProduced = 1;
							}
						}
					}
					catch (MissingComponentException e)
					{
					}
				}
				// Looks for an element edge with the same local name as the rejected element. If
				// one exists, it reports the namespace mismatch, using the empty-string URI as no
				// namespace. The first such edge wins.
				if (messageProduced == 0)
				{
					for (java.util.Iterator edges = state.getEdges(); edges.hasNext(); )
					{
						string localName = nodeName.getLocalPart();
						string uri = nodeName.getURI();
						Edge t = (Edge)edges.next();
						if (t.getParticle() is ElementParticle)
						{
							string targetName = ((ElementParticle)t.getParticle()).getName();
							if (targetName.Equals(localName))
							{
								string actualNS = ((ElementParticle)t.getParticle()).getNamespaceURI();
								message.append("The element is in " + (!"".Equals(uri) ? "namespace " + uri : "no namespace") + " but it should be in " + (!"".Equals(actualNS) ? "namespace " + actualNS : "no namespace") + ". ");
								messageProduced = 1;
								break;
							}
						}
					}
				}
				// Only when nothing more specific was said does the open content wildcard's own
				// reason get appended, and only if that wildcard returns one.
				if (messageProduced == 0)
				{
					Wildcard openContent = type.getOpenContentWildcard();
					if (openContent != null)
					{
						string reason = openContent.reasonForNonMatch(nodeName, true, getConfiguration(), type);
						if (reason != null)
						{
							message.append("It does not match the open content wildcard: ");
							message.append(reason);
						}
					}
				}
			}
			// Generic fallback: describes what the current state would accept. Element edges are
			// collected by display name and namespace, and wildcard edges by wildcard.
			// firstExpected and firstNamespace hold the values from the last element edge visited.
			if (messageProduced == 0)
			{
				java.util.HashSet expected = new java.util.HashSet();
				StructuredQName firstExpected = null;
				java.util.HashSet namespaces = new java.util.HashSet();
				string firstNamespace = null;
				for (java.util.Iterator edges = state.getEdges(); edges.hasNext(); )
				{
					Edge t = (Edge)edges.next();
					if (t.getParticle() is ElementParticle)
					{
						firstExpected = t.getParticle().getTargetComponentName();
						expected.add(((ElementParticle)t.getParticle()).getDisplayName());
						firstNamespace = ((ElementParticle)t.getParticle()).getNamespaceURI();
						namespaces.add(firstNamespace);
					}
				}
				java.util.HashSet wildcardMatches = new java.util.HashSet();
				for (java.util.Iterator edges = state.getEdges(); edges.hasNext(); )
				{
					Edge t = (Edge)edges.next();
					if (t.getParticle() is ElementWildcard)
					{
						wildcardMatches.add(((ElementWildcard)t.getParticle()).getWildcard());
					}
				}
				// With no outgoing edges, the message distinguishes a type that allows nothing at
				// all from a sequence that is already complete.
				if (expected.isEmpty() && wildcardMatches.isEmpty())
				{
					if (previousElement == -1)
					{
						message.append("In fact, nothing is allowed: the type has no valid instances. ");
					}
					else
					{
						message.append("No further elements are allowed at this point. ");
					}
				}
				else
				{
					if (!expected.isEmpty())
					{
						if (expected.size() == 1)
						{
							message.append("Expected ");
							message.append(Err.wrap(firstExpected.getEQName(), 1));
							if (state.isFinalState())
							{
								message.append(" or nothing");
							}
							message.append(". ");
						}
						else
						{
							// When all expected names share one namespace, the namespace is stated
							// once and each name is shown without its prefix. At most ten names
							// are listed: with 13 expected, ten are printed followed by ", and 3
							// others".
							bool all = namespaces.size() == 1;
							message.append("The following elements would be valid here");
							if (all)
							{
								message.append(", all in ");
								message.append("".Equals(firstNamespace) ? "no namespace" : "namespace " + firstNamespace);
							}
							message.append(": ");
							int done = 0;
							for (java.util.Iterator names = expected.iterator(); names.hasNext(); )
							{
								string displayName = (string)names.next();
								if (done >= 10)
								{
									message.append(", and " + (expected.size() - 10) + " others");
									break;
								}
								if (done++ > 0)
								{
									message.append(", ");
								}
								if (all)
								{
									int colon = displayName.IndexOf(':');
									if (colon < 0)
									{
										message.append(displayName);
									}
									else
									{
										message.append(displayName.Substring(colon + 1));
									}
								}
								else
								{
									message.append(displayName);
								}
							}
							if (state.isFinalState())
							{
								message.append(" (or nothing)");
							}
							message.append(". ");
						}
					}
					// At end of content, wildcards are only mentioned. For a rejected element, a
					// single wildcard gives its own non-match reason, and several wildcards get a
					// summary sentence.
					if (nodeName == null)
					{
						if (!wildcardMatches.isEmpty())
						{
							if (!expected.isEmpty())
							{
								message.append("Alternatively, an element that matches ");
							}
							else
							{
								message.append("Expected an element that matches ");
							}
							if (wildcardMatches.size() == 1)
							{
								message.append("the");
							}
							else
							{
								message.append("an");
							}
							message.append(" <xs:any> wildcard. ");
						}
					}
					else
					{
						if (wildcardMatches.size() == 1)
						{
							for (java.util.Iterator wildcards = wildcardMatches.iterator(); wildcards.hasNext(); )
							{
								Wildcard wild = (Wildcard)wildcards.next();
								message.append("There is an <xs:any> wildcard, but it does not match: ");
								message.append(wild.reasonForNonMatch(nodeName, true, getConfiguration(), type));
							}
						}
						else
						{
							if (wildcardMatches.size() > 1)
							{
								message.append("There are several <xs:any> wildcards, but none of them match. ");
							}
						}
					}
				}
			}
			return message.ToString();
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override void characters(java.lang.CharSequence chars, Location locationId, int properties)
		{
			// In mixed content, text is forwarded, and it is buffered only when a fixed or default
			// value must be checked at the end tag. In element-only content, whitespace is
			// forwarded unless it is ignorable. Any other text is reported as a cvc-complex-type
			// 2.3 error and is not forwarded.
			checkNoCharactersWhenNil(locationId);
			if (mixed)
			{
				if (fixedValue != null || defaultValue != null)
				{
					if (buffer == null)
					{
						buffer = new net.sf.saxon.tree.util.FastStringBuffer(chars.length());
					}
					buffer.append(chars);
				}
				nextReceiver.characters(chars, locationId, properties);
			}
			else
			{
				if (Whitespace.isWhite(chars))
				{
					if (!ignoreIgnorable)
					{
						nextReceiver.characters(chars, locationId, properties);
					}
				}
				else
				{
					string message = "The content model for " + getContainingElementName() + " does not allow character content";
					ValidationFailure err = new ValidationFailure(message);
					err.setSchemaType(type);
					err.setConstraintReference(1, "cvc-complex-type", "2.3");
					reportValidationError(err, true, locationId);
				}
			}
		}

		/// <summary>
		/// Set the Configuration.
		/// </summary>
		/// <param name="pipe">Pipeline configuration</param>
		public override void setPipelineConfiguration(PipelineConfiguration pipe)
		{
			base.setPipelineConfiguration(pipe);
			// Whitespace counts as ignorable whenever the configured space-stripping rule is
			// anything other than the no-elements rule.
			ignoreIgnorable = !(getConfiguration().getParseOptions().getSpaceStrippingRule() == NoElementsSpaceStrippingRule.getInstance());
		}

		public override SchemaType getSchemaType()
		{
			return type;
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override void startElement(NodeName elemName, SchemaType typeCode, Location location, int properties)
		{
			// Once this element is locally invalid, the automaton is no longer consulted. Every
			// later child goes straight to recovery, so a single content error is not reported
			// again for each following sibling.
			if (locallyInvalid)
			{
				recover(elemName, location, properties);
				return;
			}
			if (fixedValue != null)
			{
				string message = "Element " + Err.wrap(elemName.getDisplayName(), 1) + " cannot appear here, because the containing " + getContainingElementName() + " element has fixed content";
				ValidationFailure reason = new ValidationFailure(message);
				reason.setConstraintReference(1, "cvc-elt", "5.2.2.1");
				reason.setSchemaType(type);
				reportValidationError(reason, true, location);
				locallyInvalid = true;
				recover(elemName, location, properties);
				return;
			}
			// Indicate that the parent element has child element content,
			// and therefore if empty, will not contain the default value
			foundChildren = true;
			int fingerprint = elemName.obtainFingerprint(getNamePool());
			// Looks up the transition on the child's fingerprint from the current state. A null
			// edge means the content model does not accept the child here.
			Edge edge = state.getTransition(fingerprint, type);
			if (edge == null)
			{
				// See if the target value is in the open content wildcard
				FiniteStateMachine fsa = type.getFiniteStateMachine();
				Wildcard w = fsa.getOpenContentWildcard();
				// Interleaved open content accepts a matching element anywhere and leaves the
				// state unchanged. Suffix open content accepts it only in a final state and then
				// moves to SuffixState, so no declared element can follow. Either way, the child
				// is validated laxly.
				if (w != null && w.matches(elemName, true, getConfiguration(), type))
				{
					if (fsa.isOpenContentInterleaved())
					{
						childValidator = new LaxValidator(getNextReceiver());
						SchemaType type = processWildcardTerm(w, elemName, location);
						base.startElement(elemName, type, location, properties);
						return;
					}
					else
					{
						// not interleaved
						if (state.isFinalState())
						{
							state = SuffixState.getInstance();
							childValidator = new LaxValidator(getNextReceiver());
							SchemaType type = processWildcardTerm(w, elemName, location);
							base.startElement(elemName, type, location, properties);
							return;
						}
					}
				}
				// the target element is not accepted
				string message = supplyReasonForNonMatch(elemName);
				ValidationFailure invalid = new ValidationFailure(message);
				invalid.setConstraintReference(1, "cvc-complex-type", "2.4");
				invalid.setSchemaType(type);
				reportValidationError(invalid, true, location);
				locallyInvalid = true;
				recover(elemName, location, properties);
				return;
			}
			try
			{
				// previousElement is assigned before makeTransition, so it already names this
				// child if the transition throws a ValidationException.
				previousElement = fingerprint;
				state = edge.makeTransition(state);
			}
			catch (ValidationException err)
			{
				string message = err.getMessage();
				if (getContainingElement() != null)
				{
					message = "In content of " + getContainingElementName() + ": " + message;
				}
				ValidationFailure invalid = err.getValidationFailure();
				invalid.setSchemaType(type);
				reportValidationError(invalid, true, location);
				locallyInvalid = true;
				recover(elemName, location, properties);
				return;
			}
			// The edge's term decides how the child is validated. An element declaration gets a
			// validator from makeChildValidator, whose annotation becomes the child's type. A
			// wildcard is resolved by processWildcardTerm, with a LaxValidator as fallback if no
			// child validator was set.
			Term term = edge.getTerm();
			SchemaType typeToApply;
			if (term is ElementDecl)
			{
				// Create a child element validator for the new element
				ElementDecl decl = (ElementDecl)term;
				makeChildValidator(decl, elemName.getStructuredQName(), location, 0);
				this.childValidator.setContainingElement(decl.getComponentName(), location);
				typeToApply = this.childValidator.getAnnotation();
			}
			else
			{
				Wildcard w = (Wildcard)term;
				typeToApply = processWildcardTerm(w, elemName, location);
				if (childValidator == null)
				{
					childValidator = new LaxValidator(getNextReceiver());
				}
			}
			base.startElement(elemName, typeToApply, location, properties);
		}

		protected internal override ContentValidator getChildValidator()
		{
			return childValidator;
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override void endElement()
		{
			if (fixedValue != null)
			{
				if (isNil())
				{
					string message = "The " + getContainingElementName() + " has a fixed value so it must not be nil";
					ValidationFailure err = new ValidationFailure(message);
					err.setConstraintReference(1, "cvc-elt", "3.2.2");
					err.setSchemaType(type);
					reportValidationError(err, true, getContainingElementLocationId());
					nextReceiver.endElement();
					return;
				}
				else
				{
					if (buffer == null || buffer.isEmpty())
					{
						characters(fixedValue, ExplicitLocation.UNKNOWN_LOCATION, 0);
					}
					else
					{
						if (!buffer.ToString().Equals(fixedValue))
						{
							string message = "The content of " + getContainingElementName() + " differs from the fixed value defined in the schema. Fixed value is " + Err.wrap(fixedValue, 4) + ", actual value is " + Err.wrap(buffer, 4);
							ValidationFailure err = new ValidationFailure(message);
							err.setSchemaType(type);
							err.setConstraintReference(1, "cvc-elt", "5.2.2.2");
							reportValidationError(err, true, getContainingElementLocationId());
						}
					}
				}
			}
			//
			// If we need to apply a default value, and there is no content, then
			// simulate the presence of textual content
			//
			if (defaultValue != null && !foundChildren && !isNil())
			{
				// The default value applies only when there were no child elements and no text,
				// and the element is not nil; it is supplied the same way the fixed value is.
				if (buffer == null || buffer.isEmpty())
				{
					characters(defaultValue, ExplicitLocation.UNKNOWN_LOCATION, 0);
				}
			}
			// The incomplete-content check is skipped for nil elements and for elements already
			// marked locally invalid, so an earlier error is not followed by a second report at
			// the end tag.
			if (!state.isFinalState() && !isNil() && !locallyInvalid)
			{
				string message = supplyReasonForNonMatch(null);
				ValidationFailure suggestions = new ValidationFailure(message);
				suggestions.setSchemaType(type);
				suggestions.setConstraintReference(1, "cvc-complex-type", "2.4");
				reportValidationError(suggestions, true, getContainingElementLocationId());
			}
			nextReceiver.endElement();
		}







		/// <summary>
		/// The complex type being validated, assigned by setSchemaType.
		/// </summary>
		internal com.weldelia.ee.schema.UserComplexType type;

		/// <summary>
		/// Copied from the type; decides whether text is allowed and forwarded.
		/// </summary>
		internal bool mixed;

		/// <summary>
		/// String form of the declaration's fixed value, or null when there is none.
		/// </summary>
		internal string fixedValue;

		internal string defaultValue;

		/// <summary>
		/// Current automaton state, replaced on each accepted child and by SuffixState after suffix
		/// open content.
		/// </summary>
		internal com.weldelia.ee.schema.fsa.State state;

		/// <summary>
		/// Fingerprint of the last child accepted by the automaton, or -1 before any; used only to
		/// word error messages.
		/// </summary>
		internal int previousElement;

		/// <summary>
		/// Set in setPipelineConfiguration; when true, whitespace-only text in element-only content
		/// is dropped.
		/// </summary>
		internal bool ignoreIgnorable;

		// Used to accumulate text content if element has fixed value
		internal net.sf.saxon.tree.util.FastStringBuffer buffer;

		/// <summary>
		/// Set by startElement only after the locally-invalid and fixed-value early returns; while
		/// it stays false, endElement may supply the default value.
		/// </summary>
		internal bool foundChildren;
	}
}
