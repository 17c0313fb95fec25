/*
 * Validates the children and text of an element whose complex type has an xs:all compositor, then
 * passes the events on with a type annotation for each child. The constructor reads the group from
 * the type and sizes one counter array. For each child, startElement looks up the child's counter
 * slot, counts the occurrence and checks it against the maximum. If the child is undeclared or
 * over its maximum, it tries the group's element wildcards and then the open-content wildcard.
 * endElement checks every counter against its minimum. setPipelineConfiguration must run before
 * characters, because it sets the whitespace flag that characters reads.
 */
using System.Runtime.CompilerServices;
using com.weldelia.ee.schema;
using IKVM.Attributes;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.z;
using java.lang;
using java.util;
namespace com.weldelia.ee.validate
{
	public class AllElementValidator : AttributeValidator
	{
		/// <summary>
		/// Throws IllegalStateException if the type has no xs:all compositor. The counter array has
		/// one slot per entry in the group's minima, and the counter map indexes into it.
		/// endElement treats slots below the wildcard count as wildcard counters and the rest as
		/// declared-element counters.
		/// </summary>
		[LineNumberTable(new byte[] { 17, 233, 37, 231, 92, 103, 108, 103, 108, 103, 99, 144, 113, 108, 119 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.type.MissingComponentException" })]
		protected internal AllElementValidator(UserComplexType type, Receiver next)
			: base(next)
		{
			this.empty = true;
			this.type = type;
			this.mixed = type.isMixedContent();
			this.setAnnotation(type);
			this.setAttributeGroup(type.getCombinedAttributeGroup());
			ModelGroupParticle allCompositor = type.getAllCompositor();
			if (allCompositor == null)
			{
				string message = "Calling xs:all validator, cannot find xs:all compositor";
				throw new IllegalStateException(message);
			}
			this.allGroup = (AllModelGroup)allCompositor.getGroup();
			this.emptiable = allCompositor.isEmptiable();
			this.counters = new int[this.allGroup.getMinima().Length];
		}

		[LineNumberTable(new byte[] { 32, 103, 127, 1 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void setPipelineConfiguration(PipelineConfiguration pipe)
		{
			base.setPipelineConfiguration(pipe);
			// The flag is true unless whitespace stripping is the NoElements rule. When it is
			// true, whitespace-only text in element-only content is dropped rather than forwarded.
			this.ignoreIgnorable = !object.ReferenceEquals(this.getConfiguration().getParseOptions().getSpaceStrippingRule(), NoElementsSpaceStrippingRule.getInstance());
		}

		public override SchemaType getSchemaType()
		{
			return this.type;
		}

		[LineNumberTable(new byte[] { 160, 93, 112, 159, 24, 113, 108, 107 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		private void reportNotAllowedInSuffix(NodeName elementName, Location elementLocationId)
		{
			// All three reporters build a ValidationFailure tied to this type and report it with
			// the child's location. Validation goes on after the report, so several errors can
			// come from one parent.
			ValidationFailure exception = new ValidationFailure(new StringBuilder().append("Element ").append(Err.wrap((CharSequence)elementName.getDisplayName(), 1)).append(" cannot appear in the content of the xs:all group after an element that matches open content with mode=suffix").toString());
			exception.setConstraintReference(1, "cvc-complex-content", "2");
			exception.setSchemaType(this.type);
            reportValidationError(exception, true, elementLocationId);
		}

		[LineNumberTable(new byte[] { 160, 75, 112, 159, 30, 113, 108, 107 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		private void reportExcess(NodeName elementName, Location elementLocationId, int max)
		{
			ValidationFailure exception = new ValidationFailure(new StringBuilder().append("Element ").append(Err.wrap((CharSequence)elementName.getDisplayName(), 1)).append(" exceeds limits defined in xs:all group: maxOccurs is ").append(max).toString());
			exception.setConstraintReference(1, "cvc-model-group", "1");
			exception.setSchemaType(this.type);
            reportValidationError(exception, true, elementLocationId);
		}

		[LineNumberTable(new byte[] { 160, 84, 112, 159, 30, 113, 108, 107 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		private void reportNotAllowed(NodeName elementName, Location elementLocationId, string reason)
		{
			ValidationFailure exception = new ValidationFailure(new StringBuilder().append("Element ").append(Err.wrap((CharSequence)elementName.getDisplayName(), 1)).append(" is not allowed in the content of the xs:all group").append(reason).toString());
			exception.setConstraintReference(1, "cvc-complex-content", "1");
			exception.setSchemaType(this.type);
            reportValidationError(exception, true, elementLocationId);
		}

		/// <summary>
		/// Looks up the child's fingerprint in the group's counter map; the map's default value
		/// means the child is not declared in the group. A declared child is counted at once. It
		/// becomes unexpected only when its maximum is not -1 (unbounded) and the new count exceeds
		/// it. For example, with maxOccurs 2, the third occurrence gives count 3 &gt; 2. Unexpected
		/// children go through wildcard matching, and the first wildcard that matches wins. A child
		/// that matches nothing is still forwarded, annotated as xs:anyType, after an error is
		/// reported.
		/// </summary>
		[LineNumberTable(new byte[] { 53, 103, 103, 98, 136, 135, 109, 106, 176, 106, 100, 127, 9, 112, 145, 135, 109, 99, 127, 4, 122, 104, 136, 127, 9, 105, 107, 106, 142, 112, 130, 102, 101, 136, 109, 100, 114, 107, 212, 107, 100, 118, 144, 103, 106, 105, 110, 159, 17, 138, 118, 134, 130, 104, 136, 120, 240, 74, 140, 127, 9 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void startElement(NodeName elemName, SchemaType typeCode, Location location, int properties)
		{
			Configuration config = this.getConfiguration();
			NamePool pool = config.getNamePool();
			SchemaType actualType = null;
			int fprint = elemName.obtainFingerprint(pool);
			this.empty = false;
			IntToIntMap indexMap = this.allGroup.getCounterMap();
			int counterSlot = indexMap.get(fprint);
			bool declared = counterSlot != indexMap.getDefaultValue();
			bool unexpected = !declared;
			if (declared)
			{
				int count = ++this.counters[counterSlot];
				int max = this.allGroup.getMaxima()[counterSlot];
				unexpected = max != -1 && count > max;
			}
			if (unexpected)
			{
				List list = this.allGroup.getWildcards();
				int i = 0;
				Iterator iterator = list.iterator();
				while (iterator.hasNext())
				{
					ElementWildcard elementWildcard = (ElementWildcard)iterator.next();
					if (elementWildcard.getWildcard().matches(elemName, true, config, this.type))
					{
						if (this.inOpenSuffix)
						{
							this.reportNotAllowedInSuffix(elemName, location);
						}
						// The wildcard counter uses index i, the wildcard's position in the list,
						// which matches the slots below the wildcard count that endElement checks.
						int wildcardCount = ++this.counters[i];
						int maxOccurs = elementWildcard.getMaxOccurs();
						if (maxOccurs != -1 && wildcardCount > maxOccurs)
						{
							this.reportExcess(elemName, location, maxOccurs);
							// Setting the counter to int.MinValue marks it as already reported.
							// Later increments stay negative, so neither this check nor the
							// minimum check in endElement (which needs a count of 0 or more)
							// reports it again.
							this.counters[i] = int.MinValue;
						}
						actualType = this.processWildcardTerm(elementWildcard.getWildcard(), elemName, location);
						break;
					}
					i++;
				}
				if (actualType == null)
				{
					Wildcard openContentWildcard = this.type.getOpenContentWildcard();
					if (openContentWildcard != null && openContentWildcard.matches(elemName, true, config, this.type))
					{
						actualType = this.processWildcardTerm(openContentWildcard, elemName, location);
						// Only open content whose mode equals 3 sets the suffix flag. After that,
						// any declared child, or any child matched by a group wildcard, is
						// reported through reportNotAllowedInSuffix.
						this.inOpenSuffix = this.type.getOpenContentMode() == 3;
					}
				}
				if (actualType == null)
				{
					if (declared)
					{
						this.reportExcess(elemName, location, this.allGroup.getMaxima()[counterSlot]);
						// This is the same marker as for wildcard slots: the excess is reported
						// once, and endElement skips this element's minOccurs check.
						this.counters[counterSlot] = int.MinValue;
					}
					else
					{
						string text = "";
						// A reason for the mismatch is added only when the group has exactly one
						// wildcard. With zero or several wildcards, the message has no suffix.
						if (list.size() == 1)
						{
							ElementWildcard elementWildcard = (ElementWildcard)list.iterator().next();
							text = new StringBuilder().append(". ").append(elementWildcard.getWildcard().reasonForNonMatch(elemName, true, config, this.type)).toString();
						}
						this.reportNotAllowed(elemName, location, text);
					}
					this.childValidator = new AnyTypeValidator(this.getNextReceiver());
					actualType = AnyType.getInstance();
				}
			}
			else
			{
				if (this.inOpenSuffix)
				{
					this.reportNotAllowedInSuffix(elemName, location);
				}
				ElementDecl elementDecl = (ElementDecl)this.allGroup.getDeclarationMap().get(fprint);
				// makeChildValidator sets childValidator, whose annotation becomes the type passed
				// down with this child.
				this.makeChildValidator(elementDecl, elemName.getStructuredQName(), location, 0);
				actualType = this.childValidator.getAnnotation();
			}
			base.startElement(elemName, actualType, location, properties);
		}

		protected internal override ContentValidator getChildValidator()
		{
			return this.childValidator;
		}

		[LineNumberTable(new byte[] { 159, 84, 138, 103, 104, 127, 5, 108, 122, 107, 191, 7, 117, 127, 1, 114, 109, 140 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void characters(CharSequence chars, Location locationId, int properties)
		{
			// The nil check comes first, so text inside a nil element is caught whatever the
			// content kind.
			checkNoCharactersWhenNil(locationId);
			if (this.mixed)
			{
                this.nextReceiver.characters(chars, locationId, properties);
                // Only text in mixed content makes the element non-empty. Whitespace in
                // element-only content leaves empty as it was.
                this.empty = false;
			}
			else if (!net.sf.saxon.value.Whitespace.isWhite(chars))
			{
				ValidationFailure exception = new ValidationFailure(new StringBuilder().append("The content model for the type ").append(this.type.getDescription()).append(" does not allow character content").toString());
				exception.setConstraintReference(1, "cvc-complex-type", "2.3");
				exception.setSchemaType(this.type);
                reportValidationError(exception, true, locationId);
			}
			else if (!this.ignoreIgnorable)
			{
                this.nextReceiver.characters(chars, locationId, properties);
            }
		}

		[LineNumberTable(new byte[] { 160, 144, 191, 1, 108, 108, 116, 105, 112, 148, 104, 109, 109, 127, 3, 98, 191, 9, 136, 159, 4, 191, 79, 125, 105, 114, 109, 239, 40, 233, 92, 98, 127, 3, 110, 105, 113, 112, 223, 121, 105, 114, 109, 143, 133, 109 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void endElement()
		{
			// The minimum checks are skipped when no child or mixed text was seen and the
			// compositor is emptiable. They are also skipped when the element is nil.
			if (!this.empty || !this.emptiable)
			{
				if (!this.isNil())
				{
					List list = this.allGroup.getWildcards();
					int[] minima = this.allGroup.getMinima();
					int index = list.size();
					while (index < this.counters.Length)
					{
						int i = this.counters[index];
						if (i < minima[index] && i >= 0)
						{
							string displayName = this.allGroup.getNameCodes()[index].getDisplayName();
							// The message names the containing element when there is one.
							// Otherwise it names the declaration that holds the anonymous type, or
							// it describes the named type.
							string text = ((getContainingElement() == null) ? (this.type.isAnonymousType() ? new StringBuilder().append("element ").append(this.type.getContainingDeclarationName().getDisplayName()).toString() : new StringBuilder().append("element of type ").append(this.type.getDescription()).toString()) : getContainingElementName());
							// For example, a count of 1 against a minimum of 2 gives "has 1
							// occurrence but minOccurs is 2". A count of 0 gives "is not present".
							ValidationFailure exception = new ValidationFailure(new StringBuilder().append("In content of ").append(text).append(": element ").append(Err.wrap((CharSequence)displayName, 1)).append((i != 0) ? new StringBuilder().append(" has ").append(i).append(" occurrence").append((i != 1) ? "s" : "").append(" but minOccurs is ").append(this.allGroup.getMinima()[index]).toString() : " is not present")
								.toString());
							exception.setConstraintReference(1, "cvc-model-group", "3");
							exception.setSchemaType(this.type);
                            reportValidationError(exception, true, getContainingElementLocationId());
						}
						index++;
					}
					index = 0;
					Iterator iterator = list.iterator();
					while (iterator.hasNext())
					{
						ElementWildcard elementWildcard = (ElementWildcard)iterator.next();
						// The index is advanced in step with the iterator, so the nth wildcard is
						// checked against counter n.
						int j = this.counters[index];
						index++;
						int minOccurs = elementWildcard.getMinOccurs();
						if (j < minOccurs && j >= 0)
						{
							string text = new StringBuilder().append("In content of ").append(Err.wrap((CharSequence)getContainingElement().getDisplayName(), 1)).append(": ").append((j != 0) ? new StringBuilder().append("Only ").append(j).toString() : "No")
								.append(" child element")
								.append((j != 1) ? "s" : "")
								.append(" found to match element wildcard with minOccurs=")
								.append(minOccurs)
								.toString();
							ValidationFailure exception = new ValidationFailure(text);
							exception.setConstraintReference(1, "cvc-model-group", "3");
							exception.setSchemaType(this.type);
                            reportValidationError(exception, true, getContainingElementLocationId());
						}
					}
				}
			}
			// endElement is forwarded whether or not errors were reported.
			this.nextReceiver.endElement();
		}


		private UserComplexType type;

		private AllModelGroup allGroup;

		/// <summary>
		/// Copied from the type in the constructor. When set, all text is forwarded unchecked.
		/// </summary>
		internal bool mixed;

		/// <summary>
		/// Starts true and is cleared by any child element or by mixed-content text. endElement
		/// reads it together with emptiable.
		/// </summary>
		internal bool empty;

		internal bool emptiable;

		/// <summary>
		/// Holds wildcard counters first, then declared-element counters. A value of int.MinValue
		/// marks a slot whose excess was already reported.
		/// </summary>
		internal int[] counters;

		internal bool ignoreIgnorable;

		/// <summary>
		/// Once set, it stays set for the rest of this element's content.
		/// </summary>
		internal bool inOpenSuffix;
	}
}
