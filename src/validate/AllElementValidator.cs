/*
 * Validates the children and text of an element whose complex type has an xs:all compositor,
 * counting how often each particle is matched. startElement looks the child up among the group's
 * declared elements and falls back to the group's element wildcards, then to the type's
 * open-content wildcard. It picks a child validator and passes the resulting annotation
 * downstream. characters enforces the mixed or element-only rule for text. endElement checks every
 * particle's count against its minimum before forwarding the end event. The counters and the empty
 * and inOpenSuffix flags are kept across these calls for one element's content.
 */
using com.weldelia.schema;
using java.lang;
using java.util;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.z;

namespace com.weldelia.validate
{
    public class AllElementValidator : AttributeValidator
	{
		private UserComplexType type;

		private AllModelGroup allGroup;

		internal bool mixed = false;

		/// <summary>
		/// Cleared by any child element and by text in mixed content; whitespace alone in
		/// element-only content leaves it true.
		/// </summary>
		internal bool empty = true;

		/// <summary>
		/// When the compositor allows empty content and nothing was seen, endElement skips all
		/// minOccurs checks.
		/// </summary>
		internal bool emptiable = false;

		/// <summary>
		/// One slot per particle: wildcards use indices 0 up to the wildcard count, and declared
		/// elements follow. A slot set to int.MinValue has already had an excess reported, so it is
		/// skipped by later checks.
		/// </summary>
		internal int[] counters;

		/// <summary>
		/// Set in setPipelineConfiguration, so whitespace handling in characters depends on that
		/// call coming first.
		/// </summary>
		internal bool ignoreIgnorable = false;

		/// <summary>
		/// Once set, every later child that is matched by a declaration or a group wildcard is
		/// reported as misplaced.
		/// </summary>
		internal bool inOpenSuffix = false;

		protected internal AllElementValidator(UserComplexType type, Receiver next)
			: base(next)
		{

		    empty = true;
		    try
		    {
		        this.type = type;
		        mixed = type.isMixedContent();
		        setAnnotation((SchemaType)type);
		        setAttributeGroup(type.getCombinedAttributeGroup());
		        var allgroup = type.getAllCompositor();
		        // Only an xs:all compositor can drive this validator; a missing one is an internal
		        // inconsistency rather than a document error.
		        if (allgroup == null)
		        {
		            var error = "Calling xs:all validator, cannot find xs:all compositor";
		            throw new IllegalStateException(error);
		        }
		        allGroup = (AllModelGroup) allgroup.getGroup();
		        emptiable = allgroup.isEmptiable();
		        // Sized from the minima array, which covers wildcard and declared particles alike.
		        counters = new int[allGroup.getMinima().Length];
		    }
		    catch (UnresolvedReferenceException e)
		    {
		        throw new ValidationException(e);
		    }

		}

		private void reportNotAllowedInSuffix(int nameCode, int locationId)
		{
			ValidationException ex = new ValidationException(new StringBuilder().append("Element ").append(Err.wrap(getNamePool().getDisplayName(nameCode), 1)).append(" cannot appear in the content of the xs:all group after an element that matches open content with mode=suffix")
				.toString());
			ex.setConstraintReference(1, "cvc-complex-content", "2");
			ex.setSchemaType(type);
			reportValidationError(ex, throwException: true, locationId);
		}

		private void reportExcess(NamePool pool, int nameCode, int locationId, int max)
		{
			ValidationException ex = new ValidationException(new StringBuilder().append("Element ").append(Err.wrap(pool.getDisplayName(nameCode), 1)).append(" exceeds limits defined in xs:all group: maxOccurs is ")
				.append(max)
				.toString());
			ex.setConstraintReference(1, "cvc-model-group", "1");
			ex.setSchemaType(type);
			reportValidationError(ex, throwException: true, locationId);
		}

		private void reportNotAllowed(NamePool pool, int nameCode, int locationId, string extraInfo)
		{
			ValidationException ex = new ValidationException(new StringBuilder().append("Element ").append(Err.wrap(pool.getDisplayName(nameCode), 1)).append(" is not allowed in the content of the xs:all group").append(extraInfo)
				.toString());
			ex.setConstraintReference(1, "cvc-complex-content", "1");
			ex.setSchemaType(type);
			reportValidationError(ex, throwException: true, locationId);
		}

        public override void setPipelineConfiguration(PipelineConfiguration pipe)
		{
            base.setPipelineConfiguration(pipe);
			// Any nonzero strip setting makes whitespace-only text in element-only content get
			// dropped instead of forwarded.
			ignoreIgnorable = getConfiguration().getStripsWhiteSpace() != 0;
		}

		public override SchemaType getSchemaType()
		{
			return type;
		}

		public override void startElement(NodeName elemName, SchemaType typeCode, int locationId, int properties)
		{
			Configuration config = getConfiguration();
			NamePool pool = config.getNamePool();
			SchemaType actualType = null;
			int nameCode = elemName.allocateNameCode(pool);
			int fp = nameCode & 0xFFFFF;
			empty = false;
			IntToIntMap map = allGroup.getCounterMap();
			int j = map.get(fp);
			// The map answers its default value for names that have no declaration in the group.
			bool isDeclared = j != map.getDefaultValue();
			bool tryWildcard = !isDeclared;
			if (isDeclared)
			{
				int occs = ++counters[j];
				int max = allGroup.getMaxima()[j];
				// A declared element only falls through to wildcard matching once it exceeds its
				// maximum. For example, with maxOccurs 2 the third occurrence gives occs 3 > 2. A
				// maximum of -1 means no upper limit.
				tryWildcard = max != -1 && occs > max;
			}
			if (tryWildcard)
			{
				List wildcards = allGroup.getWildcards();
				int wcType = 0;
				Iterator iterator = wildcards.iterator();
				while (iterator.hasNext())
				{
					ElementWildcard term = (ElementWildcard)iterator.next();
					if (term.getWildcard().matches(nameCode & 0xFFFFF, true, config, type))
					{
						if (inOpenSuffix)
						{
							reportNotAllowedInSuffix(nameCode, locationId);
						}
						// wcType is the wildcard's position in the list, and that position doubles
						// as its counter index.
						int occs2 = ++counters[wcType];
						int max2 = term.getMaxOccurs();
						if (max2 != -1 && occs2 > max2)
						{
							reportExcess(pool, nameCode, locationId, max2);
							// Pinning the counter far below zero stops repeated excess reports,
							// because later increments stay negative and never exceed max2. It
							// also makes endElement skip this slot.
							counters[wcType] = int.MinValue;
						}
						actualType = processWildcardTerm(term.getWildcard(), nameCode, locationId);
						break;
					}
					wcType++;
				}
				if (actualType == null)
				{
					Wildcard wild = type.getOpenContentWildcard();
					if (wild != null && wild.matches(nameCode & 0xFFFFF, true, config, type))
					{
						actualType = processWildcardTerm(wild, nameCode, locationId);
						// Only open-content mode 3 starts the restricted tail.
						inOpenSuffix = type.getOpenContentMode() == 3;
					}
				}
				if (actualType == null)
				{
					if (isDeclared)
					{
						reportExcess(pool, nameCode, locationId, allGroup.getMaxima()[j]);
						// Nothing absorbed the extra occurrence, so the declared element's own
						// limit is reported and its counter is retired as above.
						counters[j] = int.MinValue;
					}
					else
					{
						string extraInfo = "";
						// A reason is only added when exactly one wildcard exists, so the message
						// cannot name the wrong one.
						if (wildcards.size() == 1)
						{
							Iterator iterator2 = wildcards.iterator();
							ElementWildcard ew = (ElementWildcard)iterator2.next();
							extraInfo = new StringBuilder().append(". ").append(ew.getWildcard().reasonForNonMatch(nameCode & 0xFFFFF, true, config, type))
								.toString();
						}
						reportNotAllowed(pool, nameCode, locationId, extraInfo);
					}
					// If error reporting returns, the child's content is still passed through,
					// annotated as xs:anyType.
					childValidator = new AnyTypeValidator(getUnderlyingReceiver());
					actualType = AnyType.getInstance();
				}
			}
			else
			{
				if (inOpenSuffix)
				{
					reportNotAllowedInSuffix(nameCode, locationId);
				}
				ElementDecl decl = (ElementDecl)allGroup.getDeclarationMap().get(fp);
				makeChildValidator(decl, nameCode, locationId, 0);
				actualType = childValidator.getAnnotation();
			}
			base.startElement(elemName, actualType, locationId, properties);
		}

		protected internal override ContentValidator getChildValidator()
		{
			return childValidator;
		}

		public override void characters(CharSequence chars, int locationId, int properties)
		{
			noCharactersWhenNil(locationId);
			if (mixed)
			{
				nextReceiver.characters(chars, locationId, properties);
				// Only mixed-content text counts as content for the emptiable check.
				empty = false;
			}
			else if (Whitespace.isWhite(chars))
			{
				if (!ignoreIgnorable)
				{
					nextReceiver.characters(chars, locationId, properties);
				}
			}
			else
			{
				ValidationException ex = new ValidationException(new StringBuilder().append("The content model for the type ").append(type.getDescription()).append(" does not allow character content")
					.toString());
				ex.setConstraintReference(1, "cvc-complex-type", "2.3");
				ex.setSchemaType(type);
				reportValidationError(ex, throwException: true, locationId);
			}
		}

		public override void endElement()
		{
			// Content that is empty and allowed to be empty, or content of a nil element, needs no
			// minimum checks.
			if (!empty || !emptiable)
			{
				if (!isNil())
				{
					List wildcards = allGroup.getWildcards();
					int[] array = allGroup.getMinima();
					int i = wildcards.size();
					int num;
					while (i < counters.Length)
					{
						num = counters[i];
						// For example, minOccurs 2 with one occurrence gives "has 1 occurrence but
						// minOccurs is 2", while a count of 0 gives "is not present".
						if (num < array[i] && num >= 0)
						{
							string displayName = getConfiguration().getNamePool().getDisplayName(allGroup.getNameCodes()[i]);
							string message;
							// A value of -1 means there is no containing element to name, so the
							// message describes the type or its declaring element instead.
							if (getContainingElement() == -1)
							{
								if (type.isAnonymousType())
								{
									int declarationName = type.getContainingDeclarationName();
									message = new StringBuilder().append("element ").append(getNamePool().getDisplayName(declarationName))
										.toString();
								}
								else
								{
									message = new StringBuilder().append("element of type ").append(type.getDescription()).toString();
								}
							}
							else
							{
								message = getContainingElementName();
							}
							ValidationException ex = new ValidationException(new StringBuilder().append("In content of ").append(message).append(": ")
								.append("element ")
								.append(Err.wrap(displayName, 1))
								.append((num != 0) ? new StringBuilder().append(" has ").append(num).append(" occurrence")
									.append((num == 1) ? "" : "s")
									.append(" but minOccurs is ")
									.append(allGroup.getMinima()[i])
									.toString() : " is not present")
								.toString());
							ex.setConstraintReference(1, "cvc-model-group", "3");
							ex.setSchemaType(type);
							reportValidationError(ex, throwException: true, getContainingElementLocationId());
						}
						i++;
					}
					List list = wildcards;
					// The wildcard counters occupy the low indices, in list order, so num walks
					// them in step with the iterator.
					num = 0;
					Iterator iterator = list.iterator();
					while (iterator.hasNext())
					{
						ElementWildcard ew = (ElementWildcard)iterator.next();
						int actual;
						int expected;
						if ((actual = counters[num++]) < (expected = ew.getMinOccurs()) && actual >= 0)
						{
							ValidationException ex2 = new ValidationException(new StringBuilder().append("In content of ").append(Err.wrap(getNamePool().getDisplayName(getContainingElement()), 1)).append(": ")
								.append((actual == 0) ? "No" : new StringBuilder().append("Only ").append(actual).toString())
								.append(" child element")
								.append((actual == 1) ? "" : "s")
								.append(" found to match element wildcard with minOccurs=")
								.append(expected)
								.toString());
							ex2.setConstraintReference(1, "cvc-model-group", "3");
							ex2.setSchemaType(type);
							reportValidationError(ex2, throwException: true, getContainingElementLocationId());
						}
					}
				}
			}
			// The end event is forwarded even after minimum checks have reported errors.
			nextReceiver.endElement();
		}
	}
}
