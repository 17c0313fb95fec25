using System;
using System.Collections;
using com.weldelia.schema;
using net.sf.saxon.type;
using net.sf.saxon.trans;
using net.sf.saxon.z;
using serial = System.Runtime.Serialization;


namespace com.weldelia.schema
{
	/// <summary>
	/// The model group for xs:all. After validation, elaborate builds per-slot occurrence bounds,
	/// name codes and fingerprint maps, which are used when checking whether a derived type
	/// restricts a type built on this group.
	/// </summary>
	[Serializable()]
	public class AllModelGroup : ModelGroup
	{
        /// <summary>
        /// This value is compared directly with particle maxOccurs values, so it must be tested
        /// before adding or multiplying bounds.
        /// </summary>
        private const int UNBOUNDED = -1;

        /// <summary>
        /// Get the simplified content model - for use when checking substitutability
        /// </summary>
        /// <returns>a list of particles</returns>
        public override java.util.List getSimplifiedContentModel()
        {
            // The list is built once and cached, so elaborate and later checks see the same
            // particle positions. Group particles are replaced by their group's particles without
            // applying the group's own bounds; validate requires such references to be 1..1.
            if (simplifiedContentModel == null)
            {
                java.util.List content = base.getSimplifiedContentModel();
                java.util.List result = new java.util.ArrayList();
                java.util.Iterator iter = content.iterator();
                while (iter.hasNext())
                {
                    Particle p = (Particle)iter.next();
                    if (p is ModelGroupParticle)
                    {
                        ModelGroup ksg = (ModelGroup)p.getTarget();
                        java.util.Iterator iter2 = ksg.getSimplifiedContentModel().iterator();
                        while (iter2.hasNext())
                        {
                            Particle p2 = (Particle)iter2.next();
                            result.add(p2);
                        }
                    }
                    else
                    {
                        result.add(p);
                    }
                }
                simplifiedContentModel = result;
            }

            return simplifiedContentModel;
        }

		private int[] minima;
		private int[] maxima;
		private int[] nameCode;
        private java.util.List wildcards;
        private int numberOfElementParticles = 0;
        private IntToIntMap counterMap;
        private IntHashMap declarationMap;

        public AllModelGroup()
        {
            numberOfElementParticles = 0;
        }

        /// <summary>
        /// Perform operations that are needed after the schema has been read
        /// </summary>
        /// <param name="compiler"></param>
        /// <throws>SchemaException</throws>
        public override void elaborate(SchemaCompiler compiler)
        {
            java.util.List plist = getSimplifiedContentModel();
            int size = plist.size();
            minima = new int[size];
            maxima = new int[size];
            nameCode = new int[size];
            // -1 marks a slot with no name code, and wildcard slots keep it.
            java.util.Arrays.fill(nameCode, -1);
            // Slots are laid out wildcards first. Wildcard particles take slots 0 to w-1 in
            // content order, where w is the number of wildcards added to this group. Element
            // particles take slots from w upward. With two wildcards and three elements, the
            // elements get slots 2, 3 and 4. subsumesAllOrSequence indexes its counts by this
            // layout.
            int implicitWildcardCounter = (wildcards == null ? 0 : wildcards.size());


             // Under 8 particles an array-backed map is used, otherwise a hash map. Both are sized
             // one above the particle count.
             if (plist.size() < 8) {
                counterMap = new IntToIntArrayMap(plist.size()+1);
            } else {
                counterMap = new IntToIntHashMap(plist.size()+1);
            }

            declarationMap = new IntHashMap(plist.size()+1);

            int ew = 0;
            java.util.Iterator iter = plist.iterator();
            while (iter.hasNext())
            {
                Particle part = (Particle)iter.next();
                if (part is ElementParticle)
                {
                    minima[implicitWildcardCounter] = part.getMinOccurs();
                    maxima[implicitWildcardCounter] = part.getMaxOccurs();
                    int fingerprint = part.getFingerprint();
                    nameCode[implicitWildcardCounter] = part.getNameCode();
                    counterMap.put(fingerprint, implicitWildcardCounter);
                    ElementDecl elem = ((ElementParticle)part).getDeclaration();
                    declarationMap.put(fingerprint, elem);
                    // all elements in the substitution group are also registered against
                    // this particle
                    java.util.Set members = elem.getSubstitutionGroupMembers();
                    java.util.Iterator memberIter = members.iterator();
                    while (memberIter.hasNext())
                    {
                        ElementDecl member = (ElementDecl)memberIter.next();
                        int memberFingerprint = member.getFingerprint();
                        // Members of a head's substitution group share the head's slot, so an
                        // occurrence of any member counts against the head particle's minOccurs
                        // and maxOccurs. If two heads shared a member, the later put would win;
                        // checkElements reports that case.
                        counterMap.put(memberFingerprint, implicitWildcardCounter);
                        declarationMap.put(memberFingerprint, member);
                    }
                    implicitWildcardCounter++;

                } else
                {
                    minima[ew] = part.getMinOccurs();
                    maxima[ew] = part.getMaxOccurs();
                    ew++;
                }
            }
        }

        /// <summary>
        /// Test whether every element particle in the subsumed particle is represented by a
        /// corresponding element particle in the subsuming particle. Note that compatibility
        /// of the associated elements, in terms of name and type, is checked later, because
        /// validity constraint checking is required by the 1.1 spec but not by the 1.0 spec.
        /// </summary>
		/// <param name="a">the subsuming particle</param>
		/// <param name="b">the subsumed particle</param>
		/// <param name="compiler">the SchemaCompiler: used for message reporting etc</param>
        /// <returns>a non-null string indicating the reason for the mismatch, if the restriction is invalid, or null
        /// if it is valid</returns>
		private static System.String subsumesParticle(ModelGroupParticle a, Particle b, SchemaCompiler compiler)
        {
            // First, strip any particles (<xs:all>) rendered redundant by minOccurs==1==maxOccurs
            while (b is ModelGroupParticle && b.getMinOccurs() == 1 && b.getMaxOccurs() == 1 &&
                ((ModelGroupParticle)b).getGroup().getSimplifiedContentModel().size() == 1)
            {
                // Single-particle groups with minOccurs = maxOccurs = 1 are unwrapped repeatedly,
                // so that a lone element or wildcard reaches the branch below.
                b = (Particle)((ModelGroupParticle)b).getGroup().getSimplifiedContentModel().get(0);
            }

            if (b is ElementParticle || b is ElementWildcard)
            {
                // See test typeR017
                SequenceModelGroup smg = new SequenceModelGroup();
                // A lone element or wildcard is wrapped in a one-particle sequence so it goes
                // through the same all/sequence comparison as a full group.
                smg.addParticle(b);
                return ((AllModelGroup)a.getGroup()).subsumesAllOrSequence(smg, compiler);

            }
            else if (b is ModelGroupParticle)
            {
                ModelGroup bModelGrp = ((ModelGroupParticle)b).getGroup();

                if (a.getMinOccurs() > b.getMinOccurs())
                {
                    return "The derived type has a lower minOccurs (" + b.getMinOccurs() + ") than the base type (" + a.getMinOccurs() + ")";
                }
                // UNBOUNDED is -1, so the comparison is skipped when the base maximum is unbounded
                // (it is also skipped when the base maximum is 0). Example: base 1..3 and derived
                // 1..5 fails.
                if (a.getMaxOccurs() > 0 && (b.getMaxOccurs() == -1 || a.getMaxOccurs() < b.getMaxOccurs()))
                {
                    return "The derived type has a greater maxOccurs (" + b.getMaxOccurs() + ") than the base type (" + a.getMaxOccurs() + ")";
                }
                 
                if (bModelGrp is AllModelGroup ||
                     bModelGrp is SequenceModelGroup ||
                    bModelGrp is ModelGroupDefinition)
                {
                    // A referenced group definition is compared through the same all/sequence path
                    // as a direct all or sequence.
                    return ((AllModelGroup)a.getGroup()).subsumesAllOrSequence(bModelGrp, compiler);

                }
                else if (bModelGrp is ChoiceModelGroup)
                {
                    // there must be a valid match with each branch of the choice in the derived type
                    ChoiceModelGroup cmg = (ChoiceModelGroup)bModelGrp;
                    // Branches are numbered from 1 for the message, and the first failing branch
                    // stops the check.
                    int branch = 1;
                    java.util.List branches = cmg.getParticles();
                    java.util.Iterator iter = branches.iterator();
                    while (iter.hasNext())
                    {
                        Particle p = (Particle)iter.next();
                        String s = subsumesParticle(a, p, compiler);
                        if (s != null)
                        {
                            return (branch == 1 ? "The first branch" : "Branch " + branch) +
                                " of the choice is not a valid restriction of the content model of the base type. " +
                                s;
                        }
                        branch++;
                    }
                    return null;
                }
                else
                {
                    String mess = "Unknown class of ModelGroup " + ikvm.runtime.Util.getClassFromObject(bModelGrp).getName();
                    throw new java.lang.AssertionError(mess);
                }
            }
            else
            {
                String mess = "Unknown class of particle " + ikvm.runtime.Util.getClassFromObject(b).getName();
                throw new java.lang.AssertionError(mess);
            }
		}

        /// <summary>
        /// Test whether all elements permitted by one all/sequence compositor are permitted by another
        /// </summary> 
        /// <param name="subsumingGroup">the subsuming model group</param>
        /// <param name="compiler">the SchemaCompiler: used for message reporting etc</param>
        /// <returns>null if subsumption holds; otherwise a message (for debugging) describing the
        /// reason why it doesn't hold.</returns>
        private String subsumesAllOrSequence(ModelGroup subsumingGroup, SchemaCompiler compiler) {

            // For correct detection of errors, we need to maintain a count of the total number of
            // occurrences in the subsumed model of each child (for xs:all, a child is an element particle
            // or substitution group; for xs:sequence, a child is a particle in the sequence). While we
            // are at it, we do some other subsumption tests, for example that the minOccurs and maxOccurs
            // permit the restriction to be valid.

            java.util.List subsumedContent = getSimplifiedContentModel();
            IntHashMap subsumedParticlesByFP = new IntHashMap(subsumedContent.size());
            // The count arrays have one entry per slot, wildcards first and then elements, as laid
            // out by elaborate.
            int[] subsumedParticleCount = new int[getMinima().Length];
            int[] subsumingParticleCount = new int[getMaxima().Length];
            ElementParticle[] subsumedParticleForCount = new ElementParticle[getMinima().Length];

            java.util.Iterator iter = subsumedContent.iterator();
            while (iter.hasNext()) {
                Particle particle = (Particle)iter.next();
                if (particle is ElementParticle) {
                    int fingerprint = particle.getFingerprint();
                    subsumedParticlesByFP.put(fingerprint, (ElementParticle)particle);
                    // The base particle is recorded per slot, so a derived element, including a
                    // substitution-group member, is compared with the base declaration that owns
                    // its slot.
                    subsumedParticleForCount[counterMap.get(fingerprint)] = (ElementParticle)particle;
                }
            }

            java.util.List subsumingParticles = subsumingGroup.getSimplifiedContentModel();
            // Nested groups in the derived model are flattened with their occurrence bounds
            // multiplied in. Every remaining particle is then an element or a wildcard, and the
            // counts below see its effective bounds.
            subsumingParticles = flattenParticleList(subsumingParticles, 1, 1);
            for(int c = 0; c < subsumingParticles.size(); c++) {

                if (subsumingParticles.get(c) is ElementParticle) {
                    ElementParticle particle0 = (ElementParticle) subsumingParticles.get(c);
                    int fingerprint = particle0.getFingerprint();

                    // A missing fingerprint yields the map's default value rather than an
                    // exception, hence the comparison with getDefaultValue.
                    int counter = counterMap.get(fingerprint);
                    if (counter == counterMap.getDefaultValue()) {
                        String name = compiler.getNamePool().getDisplayName(particle0.getFingerprint());
                        return ("The derived type allows element " + Err.wrap(name, Err.ELEMENT) +
                                " but the base type does not");
                    } else {
                        // Per base slot, subsumedParticleCount sums the derived minOccurs and
                        // subsumingParticleCount sums the derived bounded maxOccurs. Example:
                        // derived particles a{1,2} and a{1,1} against base a{0,4} give a minimum
                        // total of 2 and a maximum total of 3, within 4. If base a had maxOccurs
                        // 2, the second particle would push the total to 3 and fail.
                        subsumedParticleCount[counter] += particle0.getMinOccurs();

                        if(particle0.getMaxOccurs() == UNBOUNDED) {
                            if(getMaxima()[counter] != UNBOUNDED) {
                                String name = compiler.getNamePool().getDisplayName(particle0.getFingerprint());
                                return ("The derived type allows unlimited occurrences of element " +
                                        Err.wrap(name, Err.ELEMENT) + " but the base type does not");
                            }
                        } else {
                            subsumingParticleCount[counter] += particle0.getMaxOccurs();
                            int maxOccurBase = getMaxima()[counter];
                            if (maxOccurBase != UNBOUNDED && subsumingParticleCount[counter] > maxOccurBase) {
                                String displayName = compiler.getNamePool().getDisplayName(fingerprint);
                                return ("The derived type allows more occurrences (" + subsumingParticleCount[counter] + ") of element " +
                                        Err.wrap(displayName, Err.ELEMENT) + " than the base type allows (" + maxOccurBase + ")");
                            }
                        }

                        ElementParticle subsumedParticle = subsumedParticleForCount[counter];
                        ElementDecl subsumedDecl = subsumedParticle.getDeclaration();
                        String errorString = UserComplexType.elementParticleMatches(subsumedDecl, particle0.getDeclaration(), compiler);
                        if (errorString != null) {
                            return errorString;
                        } else {
                            try {
                                particle0.getDeclaration().getType().checkTypeDerivationIsOK(subsumedDecl.getType(), subsumedDecl.getType().getBlock());
                            } catch (SchemaException) {
                                String name = compiler.getNamePool().getDisplayName(particle0.getFingerprint());
                                return ("The type of element " + Err.wrap(name, Err.ELEMENT) +
                                        " in the derived type is not validly derived from the type of the corresponding element in the base type");
                            }
                        }
                    }
                } else if (subsumingParticles.get(c) is ElementWildcard) {  /* The particle in the subsuming type is a wildcard */
                    ElementWildcard subsumingWildcard = (ElementWildcard) subsumingParticles.get(c);

                    // rule 3 of 3.8.6
                    Wildcard subsumingWild = subsumingWildcard.getWildcard();
                    int elementParticleCounter = 0;
                    Wildcard unionOfMatchingSubsumedWildcards = null;
                    int totalMaxOccurs = 0;

                    java.util.Iterator iter0 = subsumedContent.iterator();
                    while (iter0.hasNext()) {
                        Particle p = (Particle) iter0.next();

                        if (p is ElementWildcard) {
                            ElementWildcard subsumedWildcard = (ElementWildcard) p;
                            Wildcard subsumedWild = subsumedWildcard.getWildcard();

                            // Only base wildcards that overlap the derived wildcard contribute to
                            // the union and to the total. After the loop, the derived wildcard
                            // must be a subset of their union.
                            if (subsumedWild.overlaps(subsumingWild)) {
                                if(unionOfMatchingSubsumedWildcards == null) {
                                    unionOfMatchingSubsumedWildcards = subsumedWild;
                                } else {
                                    unionOfMatchingSubsumedWildcards = Wildcard.makeUnion(unionOfMatchingSubsumedWildcards, subsumedWild, compiler.getNamePool());
                                }
                                if (unionOfMatchingSubsumedWildcards.isInexpressible()) {
                                    return ("The union of the wildcards in the base type " +
                                            "that match a wildcard in the derived type is inexpressible");
                                }

                                // rule 3.3.6
                                if (subsumedWildcard.getMaxOccurs() == UNBOUNDED || totalMaxOccurs == UNBOUNDED) {
                                    totalMaxOccurs = UNBOUNDED;
                                } else {
                                    totalMaxOccurs += subsumedWildcard.getMaxOccurs();
                                }

                                if (subsumingWildcard.getMaxOccurs() != UNBOUNDED) {
                                    // elementParticleCounter counts base wildcards in content
                                    // order, so it matches the slots 0 to w-1 that elaborate gives
                                    // to wildcards.
                                    subsumingParticleCount[elementParticleCounter] += subsumingWildcard.getMaxOccurs();
                                    int maxOccursBase = subsumedWildcard.getMaxOccurs();
                                    if (maxOccursBase != UNBOUNDED && subsumingParticleCount[elementParticleCounter] > maxOccursBase) {
                                        return "The derived type allows more occurrences (" + subsumingParticleCount[elementParticleCounter] + ") of a wildcard " +
                                                "than the base type allows (" + maxOccursBase + ")";
                                    }
                                }

                                if (subsumedWild.compareStrength(subsumingWild) > 0) {
                                    return("A wildcard in the derived type has a less strict processContents " +
                                            "than the corresponding wildcard in the base type");
                                }
                            }

                            // A derived wildcard's minOccurs is credited to a base wildcard only
                            // when every name the derived wildcard accepts is also accepted by
                            // that base wildcard.
                            if(subsumingWild.isSubset(subsumedWild, getConfiguration().getNamePool())) {
                                subsumedParticleCount[elementParticleCounter] += subsumingWildcard.getMinOccurs();
                            }

                            elementParticleCounter++;
                        } else if (p is ElementParticle) {
                            // rule 3.3.3
                            ElementParticle ep = (ElementParticle)p;
                            // A derived wildcard may match a base element's name only when the
                            // derived type also has an element particle with that name, or when
                            // the base element's type is anyType. Otherwise the wildcard could
                            // admit content that the base declaration does not allow.
                            if (subsumingWildcard.getWildcard().matches(ep.getFingerprint(), true, (net.sf.saxon.Configuration) getConfiguration(), null)) {
                                // check if the wildcard is allowed to match this one, if it is defined as local
                                bool match = false;
                                java.util.Iterator iter1 = subsumingParticles.iterator();
                                while (iter1.hasNext()) {
                                    Particle c0 = (Particle) iter1.next();
                                    if (c0 is ElementParticle) {
                                        if(c0.getFingerprint() == ep.getFingerprint()) {
                                            match = true;
                                        }
                                    }
                                }
                                if (!match && (object)ep.getDeclaration().getType() != (object)AnyType.getInstance()) {
                                    return ("The derived type contains a wildcard " +
                                            "which matches elements named " +
                                            Err.wrap(ep.getDisplayName(), Err.ELEMENT) + " but which allows element content " +
                                            "that the element particle for " + Err.wrap(ep.getDisplayName(), Err.ELEMENT) +
                                            " in the base type does not allow");
                                }
                            }
                        }
                    }

                    // See Wadl055: we need to check that the number of occurrences of child particles matching
                    // the subsuming wildcard doesn't exceed the numbers permitted by the subsumed wildcard. With
                    // choice in the Base content model, this is an OR relationship, not an AND relationship.
                    if(totalMaxOccurs != UNBOUNDED) {
                        // A zero total means no base wildcard overlaps the derived one, or those
                        // that do allow no occurrences. Returning here also ensures that the union
                        // tested below is non-null.
                        if(totalMaxOccurs == 0) {
                            return "A wildcard in the derived type allows elements that are not permitted by the base type";
                        }
                        if (subsumingWildcard.getMaxOccurs() == UNBOUNDED) {
                            return ("A wildcard in the derived type allows unlimited occurrences, but the base type imposes a limit");
                        }
                        if (subsumingWildcard.getMaxOccurs() > totalMaxOccurs) {
                            return ("A wildcard in the derived type allows more occurrences (" +
                                    subsumingWildcard.getMaxOccurs() + ") than the maximum allowed by the base type (" + totalMaxOccurs + ")");
                        }
                    }

                    if(!subsumingWild.isSubset(unionOfMatchingSubsumedWildcards, compiler.getNamePool())) {
                        return "A wildcard in the derived type allows elements that do not match any wildcard in the base type";
                    }

                } else {
                    return "?A type derived by restriction from <xs:all> must only contain element particles and wildcard particles in its content model";
                }
            }

            for (int i = 0; i < subsumedContent.size(); i++) {
                Particle subsumedParticle = (Particle) subsumedContent.get(i);
                if (subsumedParticle is ElementParticle) {  /* The particle in the subsumed type is an element */
                    int counter = counterMap.get(subsumedParticle.getFingerprint());
                    // Each base element's minOccurs must be met by the summed derived minOccurs
                    // for its slot. Derived particles inside a choice contribute 0 after
                    // flattening.
                    if (subsumedParticleCount[counter] < subsumedParticle.getMinOccurs()) {
                        String name = compiler.getNamePool().getDisplayName(subsumedParticle.getFingerprint());
                        // A zero maximum total is reported as "not permitted"; otherwise the
                        // element is present in the derived type but optional.
                        if(subsumedParticleCount[counter] == 0) {
                            if(subsumingParticleCount[counter] == 0) {
                                return ("Element " + Err.wrap(name, Err.ELEMENT) + " is mandatory in the base type, but is not permitted in the derived type");
                            } else {
                                return ("Element " + Err.wrap(name, Err.ELEMENT) + " is mandatory in the base type, but is not mandatory in the derived type");
                            }
                        } else {
                            return ("Element " + Err.wrap(name, Err.ELEMENT) +
                                    " allows a smaller number of occurrences (" + subsumedParticleCount[counter] +
                                    ") in the derived type than the minimum required by the base type (" + subsumedParticle.getMinOccurs() + ")");
                        }
                    }
                }
            }

            if (wildcards != null) {
                for (int i = 0; i < wildcards.size(); i++) {
                    // Base wildcard i occupies slot i, so its minimum is compared with the derived
                    // minOccurs credited to it in the wildcard branch above.
                    if(subsumedParticleCount[i] < ((ElementWildcard)wildcards.get(i)).getMinOccurs()) {
                        if(subsumedParticleCount[i] == 0) {
                            return "A wildcard is mandatory in the base type, but is not permitted in the derived type";
                        } else {
                            return ("A wildcard in the base type allows a smaller number of occurrences (" +
                                    subsumedParticleCount[i] + ") in the derived type than the minimum required by the base type (" +
                                    ((ElementWildcard)wildcards.get(i)).getMinOccurs() + ")");
                        }
                    }
                }
            }
            return null;
        }

        public virtual int[] getMinima()
        {
            return this.minima;
        }

        public virtual int[] getMaxima()
        {
            return this.maxima;
        }

        /**
        * Semi-flatten a nested sequence group. This takes a list of particles as input and returns a (possibly shorter) list
        * of particles that allow for nested repetitions and choices, but any xs:sequence groups are eliminated.
        *
        * @param plist the content model of the subsuming particle
        * @return a list of element wildcards and element particles
        */
        private java.util.List flattenParticleList(java.util.List plist, int parentMin, int parentMax) {

            // OK, this is a simple model group, we can just return the particle list in its original form
            if(parentMin == 1 && parentMax == 1) {
                bool simple = true;
                java.util.Iterator iterator = plist.iterator();
                while (iterator.hasNext()) {
                    Particle particle = (Particle) iterator.next();
                    if (particle is ModelGroupParticle) {
                        simple = false;
                        break;
                    }
                }
                
                if(simple) {
                    return plist;
                }
            }

            java.util.ArrayList plist2 = new java.util.ArrayList();
            java.util.Iterator iter = plist.iterator();
            while (iter.hasNext()) {
                Particle p = (Particle) iter.next();
                if (p is ModelGroupParticle) {
                    ModelGroup group = (ModelGroup) p.getTarget();

                    // The bounds multiply down the nesting. A group {2,3} containing an element
                    // {1,2} yields the element {2,6}, and any unbounded factor makes the maximum
                    // unbounded.
                    int newMinOccurs = parentMin * p.getMinOccurs();
                    if (group is ChoiceModelGroup) {
                        // A choice can skip any branch, so its particles get minOccurs 0 whatever
                        // the group's own minOccurs.
                        newMinOccurs = 0;
                    }

                    int newMaxOccurs;
                    if (parentMax == UNBOUNDED || p.getMaxOccurs() == UNBOUNDED) {
                        newMaxOccurs = UNBOUNDED;
                    } else {
                        newMaxOccurs = parentMax * p.getMaxOccurs();
                    }

                    java.util.List list = flattenParticleList(group.getSimplifiedContentModel(), newMinOccurs, newMaxOccurs);
                    plist2.addAll(list);
                } else {
                    if(parentMin == 1 && parentMax == 1) {
                        plist2.add(p);
                    } else {
                        if (p is ElementParticle) {
                            // Copies carry the multiplied bounds, so the original particles keep
                            // their own bounds.
                            ElementParticle newPart = (ElementParticle)((ElementParticle)p).copy();
                            newPart.setMinOccurs(p.getMinOccurs() * parentMin);
                            newPart.setMaxOccurs(parentMax == UNBOUNDED || p.getMaxOccurs() == UNBOUNDED ? UNBOUNDED : p.getMaxOccurs() * parentMax);
                            plist2.add(newPart);
                        } else if (p is ElementWildcard) {
                            ElementWildcard newPart = (ElementWildcard)((ElementWildcard)p).copy();
                            newPart.setMinOccurs(p.getMinOccurs() * parentMin);
                            newPart.setMaxOccurs(parentMax == UNBOUNDED || p.getMaxOccurs() == UNBOUNDED ? UNBOUNDED : p.getMaxOccurs() * parentMax);
                            plist2.add(newPart);
                        } 
                    }
                }
            }

            return plist2;
        }



        /// <summary>
		/// Add a particle to the model group, registering it as an element wildcard
		/// or counting it as an element particle
		/// </summary>
		/// <param name="particle">the particle to be added</param>
		public override void  addParticle(Particle particle)
		{
			base.addParticle(particle);
            // Wildcards are kept in the order they are added, and that order fixes their slots in
            // elaborate. Every other particle, group references included, is counted as an element
            // particle.
            if (particle is ElementWildcard)
            {
                if (wildcards == null)
                {
                    wildcards = new java.util.ArrayList(4);
                }
                wildcards.add((ElementWildcard)particle);
            } else
            {
                numberOfElementParticles++;
            }
		}

        public virtual int getNumberOfElementParticles()
        {
            return numberOfElementParticles;
        }

        /// <summary>
        /// Determine whether the all particle permits all permitted particles of the base content model
        /// </summary>
        /// <param name="simplified">true if the simplified content model is to be tested</param>
        /// <returns>true if the all particle contains all the particles of the base content model</returns>
		public override bool containsAll(bool simplified){
			// This always returns true for an all group, whatever the argument.
			return true;
		}

		
		/// <summary> Test whether the content model is emptiable, that is, whether every
		/// particle in the group is emptiable
		/// </summary>
		/// <returns> true if every particle in the group is emptiable
		/// </returns>
        /// <throws>UnresolvedReferenceException if model groups have not all been fixed up </throws>
		public override bool isEmptiable()
		{
            // This uses the raw content model rather than the simplified one, and an empty group
            // is emptiable.
            java.util.Iterator iter = contentModel.iterator();
            while (iter.hasNext())
            {
                Particle p = (Particle)iter.next();
                if (!p.isEmptiable())
                {
                    return false;
                }
			}
			return true;
		}



        /// <summary>
        /// Indicate whether this type is pointless. The type is considered
        /// pointless if it, and any contained particles, have minOccurs=1, maxOccurs=1,
        /// and it has only one contained particle.
        /// </summary>
        /// <returns> true if this ModelGroup is deemed pointless.
        /// </returns>
		public override bool isPointless(ModelGroup container)
		{
			// An all group is never reported as pointless, whatever its particles or container.
			return false;
		}



        /// <summary>
        /// Check elements are unique, and build a map of their content models
        /// </summary>
        protected internal override bool checkElements(IntHashMap map, SchemaCompiler compiler)
        {
            // A non-empty map means an enclosing compositor has already registered elements, so
            // this all group is nested.
            if (map.size() > 0)
            {
                compiler.error("<xs:all> cannot appear within the content model of another compositor", this);
                return false;
            }
            java.util.Iterator iter = getSimplifiedContentModel().iterator();
            while (iter.hasNext())
            {
                Particle part = (Particle)iter.next();
                if (part is ElementParticle)
                {
                    ElementParticle part0 = (ElementParticle)part;
                    int fp = part0.getFingerprint();
                    // Fingerprints must be unique among the element particles of the group.
                    ElementDecl other = (ElementDecl)map.get(fp);
                    if (other == null)
                    {
                        map.put(fp, part0.getDeclaration());
                    }
                    else
                    {
                        String name = part0.getName();
                        compiler.error("Two elements with the same name " + Err.wrap(name, Err.ELEMENT) + " appear in the content model of <xs:all>. This violates the Unique Particle Attribution constraint.", this);
                        return false;
                    }
                }
            }

            // Check that no element in the expansion of a substitution group appears more than once.

            IntHashMap elementsInSubstGroups = new IntHashMap(20); // maps each element that appears implicitly to its equivalence head
            java.util.Iterator particles = map.valueIterator();
            while (particles.hasNext())
            {
                ElementDecl head = (ElementDecl) particles.next();
                // Only global declarations are checked for substitution group members.
                if (head.isGlobal()) {
                    java.util.Iterator iterator0 = head.getSubstitutionGroupMembers().iterator();
                    while (iterator0.hasNext()) {
                        ElementDecl member = (ElementDecl) iterator0.next();
                        // put returns the head previously stored for this member. A non-null
                        // result means two heads claim the same member, which elaborate would
                        // assign to two slots.
                        ElementDecl previousHead = (ElementDecl) elementsInSubstGroups.put(member.getFingerprint(), head);
                        if (previousHead != null) {
                            String name = member.getDisplayName();
                            compiler.error("An element " + Err.wrap(name, Err.ELEMENT) + " appears implicitly in the expansion of more than one particle of the xs:all group, " +
                                    "because it is a member of the substitution groups of both element " + Err.wrap(previousHead.getDisplayName(), Err.ELEMENT) +
                                    " and element " + Err.wrap(head.getDisplayName(), Err.ELEMENT) +". This violates the Unique Particle Attribution constraint.", this);
                            setValidationStatus(INVALID);
                            return false;
                        }
                    }
                }
            }

            if (wildcards != null) {
                for (int i = 0; i < wildcards.size(); i++) {
                    // Each unordered pair of wildcards is compared once.
                    for (int j = 0; j < i; j++) {
                        if (((ElementWildcard) wildcards.get(j)).getWildcard().overlaps((Wildcard) ((ElementWildcard) wildcards.get(i)).getWildcard())) {
                            String message = "The <xs:all> content model contains two <xs:any> wildcards that overlap each other (there are elements that could match either wildcard). " +
                                    "This violates the Unique Particle Attribution Constraint.";
                            compiler.error(message, this);
                            setValidationStatus(INVALID);
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Get the name of the compositor (all, choice, or sequence)
        /// </summary>
        /// <returns></returns>
        public override String getCompositorName()
        {
            return "all";
        }

        /// <summary>
		/// Check a type definition or model group for internal consistency. The default
		/// implementation of this method checks that the maxOccurs is equal to 1; subclasses
		/// must override the method if they wish to change this rule.
		/// </summary>
		/// <param name="compiler">the schema compiler</param>
		/// <returns>true if everything checks out OK</returns>
		/// <throws>SchemaException if a problem is found</throws>
		public override bool validate(SchemaCompiler compiler)
		{
            if (!base.validate(compiler)){
                return false;
            }
			java.util.Iterator iter = getParticles().iterator();
			while (iter.hasNext())
			{
				Particle particle = (Particle) iter.next();
				if (particle is ModelGroupParticle)
				{
					ModelGroupParticle gp = (ModelGroupParticle)particle;
                    // Unresolved references are not checked here.
                    if (gp.isResolved())
                    {

                        // A model group referenced from an xs:all group must itself immediately contain an xs:all group with minOccurs=maxOccurs=1

                        bool ok = false;
                        // A referenced group must occur exactly once and consist of a single
                        // xs:all particle that also occurs exactly once.
                        if (gp.getMinOccurs() == 1 && gp.getMaxOccurs() == 1)
                        {
                            ModelGroupDefinition groupDef = (ModelGroupDefinition)gp.getGroup();
                            java.util.List partList = groupDef.getParticles();
                            if (partList.size() == 1 && partList.get(0) is ModelGroupParticle)
                            {
                                ModelGroupParticle child = (ModelGroupParticle)partList.get(0);
                                if (child.getMinOccurs() == 1 && child.getMaxOccurs() == 1 && child.getTarget() is AllModelGroup)
                                {
                                    ok = true;
                                }
                            }
                        }
                        if (!ok)
                        {
                            String message = "Group " + compiler.getNamePool().getDisplayName(gp.getFingerprint()) + " is referenced in an xs:all group, so it must itself "
                             + "contain an xs:all group with minOccurs = maxOccurs = 1";
                            compiler.error(message, gp);
                            setValidationStatus(INVALID);
                            return false;
                        }
                    }
				}
                else
                {
                    particle.validate(compiler);
				}
			}

            // The occurrence tables and maps are built only after all checks have passed, and
            // subsumesAllOrSequence reads them.
            this.elaborate(compiler);
			return true;
		}

        /// <summary>
        /// Get the array of name codes for each particle
        /// </summary>
        /// <returns>the array of name codes</returns>
        public virtual int[] getNameCodes()
        {
            return nameCode;
        }

        /// <summary>
        /// Get the counter map
        /// </summary>
        /// <returns></returns>
        public virtual IntToIntMap getCounterMap()
        {
            return counterMap;
        }

        /// <summary>
        /// Get the declaration map
        /// </summary>
        /// <returns></returns>
        public virtual IntHashMap getDeclarationMap()
        {
            return declarationMap;
        }


        /// <summary>
        /// Get the list of element wildcards in this group
        /// </summary>
        /// <returns></returns>
        public virtual java.util.List getWildcards()
        {
            if (wildcards == null)
            {
                // An empty list is returned rather than null when no wildcard was added.
                return java.util.Collections.emptyList();
            }
            else
            {
                return wildcards;
            }
        }

        protected internal static String allSubsumes(UserComplexType baseType, net.sf.saxon.type.ComplexType subsumedType, SchemaCompiler compiler)
        {

            ModelGroupParticle allParticle = baseType.getAllCompositor();

            // Only a UserComplexType can be compared here; any other type is rejected with a
            // message.
            if (subsumedType is UserComplexType)
            {
                Particle subparticle = ((UserComplexType) subsumedType).makeExtendedParticle(compiler);
                return subsumesParticle(allParticle, subparticle, compiler);
            }

            return ("Type " + subsumedType.getDescription() + " is not a valid restriction of a type defined using <xs:all>");
        }
        #region Serialization
        /// <summary>
        /// Constructor used for deserializing
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected AllModelGroup(serial.SerializationInfo info, serial.StreamingContext context) 
            : base(info, context) {

        }
        #endregion
	}
}
