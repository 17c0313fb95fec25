/*
 * Models an xs:all compositor: as particles are added it keeps the wildcard particles in their own
 * list, and once validated it builds occurrence limits and fingerprint lookup tables for its
 * particles. validate checks the group references and child particles, then calls elaborate, which
 * fills the minima and maxima arrays, the element-name array and the counter and declaration maps
 * from the simplified content model. checkElements enforces Unique Particle Attribution: no
 * duplicate element names, no element reachable through two substitution groups, and no
 * overlapping wildcards. allSubsumes and its private helpers decide whether another complex type
 * is a valid restriction of one defined with xs:all. They return null on success or a message
 * naming the first failure. They read the counter map and the minima and maxima arrays, so
 * elaborate must have run first.
 */
using System;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.z;
using com.weldelia.ee.schema;
namespace com.weldelia.ee.schema
{
    
    /// <summary>
    /// Each particle of the group gets a counter position. Wildcards counted in the wildcards list
    /// take the first positions, and element particles follow, so the same index reaches the
    /// occurrence limits, the element names and the occurrence tallies used when checking a
    /// restriction.
    /// </summary>
    public class AllModelGroup : ModelGroup
    {
        /// <summary>
        /// Smallest allowed occurrence count for each counter position, filled by elaborate.
        /// </summary>
        private int[] minima;
        /// <summary>
        /// Largest allowed occurrence count for each counter position, where -1 means unbounded;
        /// filled by elaborate.
        /// </summary>
        private int[] maxima;
        /// <summary>
        /// Element name at each element counter position. Wildcard positions are left null.
        /// </summary>
        private StructuredQName[] elementNames;
        /// <summary>
        /// Incremented by addParticle for every particle that is not an ElementWildcard.
        /// </summary>
        private int numberOfElementParticles;
        /// <summary>
        /// Maps an element fingerprint to its counter position. Members of the element's
        /// substitution group are mapped to the same position as the head.
        /// </summary>
        private IntToIntMap counterMap;
        /// <summary>
        /// Maps an element fingerprint, including substitution-group member fingerprints, to the
        /// matching element declaration.
        /// </summary>
        private IntHashMap declarationMap;
        /// <summary>
        /// Created lazily by addParticle on the first wildcard, so null means no wildcard particle
        /// has been added; getWildcards hides the null from callers.
        /// </summary>
        private java.util.List wildcards = null;
        
        
        /// <exception cref="net.sf.saxon.type.MissingComponentException"/>
        public override java.util.List getSimplifiedContentModel()
        {
            // The result is computed once and cached in the inherited field; later calls return
            // the same list.
            if (simplifiedContentModel == null) {
                java.util.List baseModel = base.getSimplifiedContentModel();
                java.util.ArrayList simp = new java.util.ArrayList();
                java.util.Iterator iter = baseModel.iterator();
                
                while (true) {
                    
                    if (!iter.hasNext()) {
                        break;
                    }
                    
                    Particle p = (Particle)iter.next();
                    // A nested group particle is replaced by the particles of its own simplified
                    // content model. The group particle's minOccurs and maxOccurs are not applied
                    // to those inner particles.
                    if (p is ModelGroupParticle) {
                        ModelGroup group = (ModelGroup)p.getTarget();
                        java.util.Iterator innerIter = group.getSimplifiedContentModel().iterator();
                        
                        while (true) {
                            
                            if (!innerIter.hasNext()) {
                                break;
                            }
                            
                            Particle pi = (Particle)innerIter.next();
                            simp.add(pi);
                        }
                    }
                    else {
                        // Element and wildcard particles are kept as they are, in their original
                        // order.
                        simp.add(p);
                    }
                }
                simplifiedContentModel = simp;
            }
            return simplifiedContentModel;
        }
        
        /// <summary>Compute the occurrence limits, element names and lookup maps for the particles of the group</summary>
        /// <param name="compiler">the schema compiler</param>
        /// <exception cref="SchemaException"/>
        public override void  elaborate(SchemaCompiler compiler)
        {
            java.util.List simp = getSimplifiedContentModel();
            int size = simp.size();
            minima = new int[size];
            maxima = new int[size];
            elementNames = new StructuredQName[size];
            // For fewer than 8 particles an array-backed map is used, otherwise a hash map. Either
            // way capacity is the particle count plus one.
            if (simp.size() < 8) {
                counterMap = new IntToIntArrayMap(simp.size() + 1);
            }
            else {
                counterMap = new IntToIntHashMap(simp.size() + 1);
            }
            declarationMap = new IntHashMap(simp.size() + 1);
            // ewc is the next position for a non-element particle, counting from 0. wc is the next
            // position for an element particle, starting after the wildcards. With 2 wildcards and
            // 3 elements, the wildcards take positions 0 and 1 and the elements take 2, 3 and 4.
            int ewc = 0;
            int wc = (wildcards == null ? 0 : wildcards.size());
            java.util.Iterator iter = simp.iterator();
            
            while (true) {
                
                if (!iter.hasNext()) {
                    break;
                }
                
                Particle p = (Particle)iter.next();
                if (p is ElementParticle) {
                    minima[wc] = p.getMinOccurs();
                    maxima[wc] = p.getMaxOccurs();
                    ElementDecl e = ((ElementParticle)p).getDeclaration();
                    int fingerprint = e.getFingerprint();
                    elementNames[wc] = p.getTargetComponentName();
                    // Head and substitution-group members share one counter position, so an
                    // occurrence of any member is counted against the head's particle limits.
                    counterMap.put(fingerprint, wc);
                    declarationMap.put(fingerprint, e);
                    java.util.Collection subs = e.getSubstitutionGroupMembers();
                    java.util.Iterator ssIter = subs.iterator();
                    
                    while (true) {
                        
                        if (!ssIter.hasNext()) {
                            break;
                        }
                        
                        ElementDecl sub = (ElementDecl)ssIter.next();
                        int subFingerprint = sub.getFingerprint();
                        counterMap.put(subFingerprint, wc);
                        declarationMap.put(subFingerprint, sub);
                    }
                    wc++;
                }
                else {
                    // A non-element particle gets the next low position and only records
                    // occurrence limits; it gets no name and no map entries.
                    minima[ewc] = p.getMinOccurs();
                    maxima[ewc] = p.getMaxOccurs();
                    ewc++;
                }
            }
        }
        
        /// <exception cref="net.sf.saxon.type.MissingComponentException"/>
        private static System.String subsumesParticle(ModelGroupParticle baseParticle, Particle derivedParticle, SchemaCompiler compiler)
        {
            // Peels away single-particle groups that occur exactly once, so a derived group of the
            // form (a) is compared as the particle a itself. The loop stops once the particle is
            // not such a wrapper.
            while (derivedParticle is ModelGroupParticle && derivedParticle.getMinOccurs() == 1 && derivedParticle.getMaxOccurs() == 1 && ((ModelGroupParticle)derivedParticle).getGroup().getSimplifiedContentModel().size() == 1) {                
                derivedParticle = (Particle)((ModelGroupParticle)derivedParticle).getGroup().getSimplifiedContentModel().get(0);
            }
            
            // A lone element or wildcard is wrapped in a new one-particle sequence so it can be
            // checked by the same code as a whole sequence.
            if ((derivedParticle is ElementParticle) || (derivedParticle is ElementWildcard)) {
                SequenceModelGroup seq = new SequenceModelGroup();
                seq.addParticle(derivedParticle);
                return ((AllModelGroup)baseParticle.getGroup()).subsumesAllOrSequence(seq, compiler);
            }
            else if (derivedParticle is ModelGroupParticle) {
                ModelGroup derivedGroup = ((ModelGroupParticle)derivedParticle).getGroup();
                // The occurrence range of the derived group must fit inside the base xs:all
                // particle's range before its contents are compared.
                if (baseParticle.getMinOccurs() > derivedParticle.getMinOccurs()) {
                    return "The derived type has a lower minOccurs (" + derivedParticle.getMinOccurs() + ") than the base type (" + baseParticle.getMinOccurs() + ")";
                }
                // maxOccurs of -1 means unbounded. An unbounded base accepts any derived maximum,
                // while an unbounded derived particle fails against a bounded base. For example,
                // base maxOccurs 1 against derived 2 fails.
                if (baseParticle.getMaxOccurs() > 0 && (derivedParticle.getMaxOccurs() == -1 || baseParticle.getMaxOccurs() < derivedParticle.getMaxOccurs())) {
                    return "The derived type has a greater maxOccurs (" + derivedParticle.getMaxOccurs() + ") than the base type (" + baseParticle.getMaxOccurs() + ")";
                }
                if (derivedGroup is AllModelGroup || derivedGroup is SequenceModelGroup || derivedGroup is ModelGroupDefinition) {
                    return ((AllModelGroup)baseParticle.getGroup()).subsumesAllOrSequence(derivedGroup, compiler);
                }
                // Each branch of a derived choice must on its own be a valid restriction of the
                // base, since content matching any one branch must be allowed. Branches are
                // numbered from 1 in the message.
                if (derivedGroup is ChoiceModelGroup) {
                    ChoiceModelGroup choiceGroup = (ChoiceModelGroup)derivedGroup;
                    int b = 1;
                    java.util.Iterator iter = choiceGroup.getParticles().iterator();
                    
                    while (true) {
                        
                        if (!iter.hasNext()) {
                            break;
                        }
                        
                        Particle p = (Particle)iter.next();
                        System.String reason = subsumesParticle(baseParticle, p, compiler);
                        if (reason != null) {
                            return (b == 1 ? "The first branch" : ("Branch " + b)) + " of the choice is not a valid restriction of the content model of the base type. " + reason;
                        }
                        b++;
                    }
                    return null;
                }
                // Only all, sequence, group-definition and choice groups are handled; any other
                // group class raises an AssertionError.
                throw new java.lang.AssertionError((object)("Unknown class of ModelGroup " + java.lang.Object.instancehelper_getClass(derivedGroup).getName()));
            }
            else {
                // A particle that is neither an element, a wildcard nor a group particle raises an
                // AssertionError.
                throw new java.lang.AssertionError((object)("Unknown class of particle " + java.lang.Object.instancehelper_getClass(derivedParticle).getName()));
            }
        }
        
        /// <exception cref="net.sf.saxon.type.MissingComponentException"/>
        private System.String subsumesAllOrSequence(ModelGroup sourceGroup, SchemaCompiler compiler)
        {
            // Compares the flattened derived particles with this group's particles. Derived
            // occurrences are tallied per base counter position, each derived particle is checked
            // against the base particle it maps to, and the base minimums are checked last.
            java.util.List ourList = getSimplifiedContentModel();
            IntHashMap ourMap = new IntHashMap(ourList.size());
            // Tallies indexed by this group's counter positions: the summed minOccurs and
            // maxOccurs of derived particles mapped to each base particle.
            int[] foundMins = new int[getMinima().Length];
            int[] foundMaxs = new int[getMaxima().Length];
            // Base element particle at each counter position, so a derived particle found through
            // counterMap can be compared with its base declaration.
            ElementParticle[] ourParticles = new ElementParticle[getMinima().Length];
            java.util.Iterator iter = ourList.iterator();
            
            while (true) {
                
                if (!iter.hasNext()) {
                    break;
                }
                
                Particle p = (Particle)iter.next();
                if (p is ElementParticle) {
                    int fingerprint = ((ElementParticle)p).getDeclaration().getFingerprint();
                    ourMap.put(fingerprint, (ElementParticle)p);
                    // Indexing through counterMap puts each base element particle at the same
                    // position elaborate gave it.
                    ourParticles[counterMap.get(fingerprint)] = (ElementParticle)p;
                }
            }
            
            // For each child particle, find a corresponding particle in this xs:all group, and check
            // that it allowed because this xs:all group has a higher maxOccurs. And check that the
            // type and the default and fixed values are consistent.
            java.util.List theirList = sourceGroup.getSimplifiedContentModel();
            // Group particles inside the derived content are expanded with their occurrence limits
            // multiplied in, leaving only element and wildcard particles to compare.
            theirList = flattenParticleList(theirList, 1, 1);
            
            for (int t = 0; t < theirList.size(); t++) {
                
                if (theirList.get(t) is ElementParticle) {
                    ElementParticle ep = (ElementParticle)theirList.get(t);
                    int theirname = ep.getDeclaration().getFingerprint();
                    // The lookup also succeeds for a derived element named after a
                    // substitution-group member of a base element, because elaborate mapped
                    // members to their head's position.
                    int ourIndex = counterMap.get(theirname);
                    // counterMap returns its default value when the fingerprint is absent, meaning
                    // the base group has no particle for this element.
                    if (ourIndex == counterMap.getDefaultValue()) {
                        System.String displayName = ep.getDisplayName();
                        return ("The derived type allows element " + net.sf.saxon.trans.Err.wrap(displayName, net.sf.saxon.trans.Err.ELEMENT) + " but the base type does not");
                    }
                    // Minimums add up across derived particles that map to the same base particle.
                    // Two derived particles with minOccurs 1 mapping to one base particle give a
                    // tally of 2.
                    foundMins[ourIndex] += ep.getMinOccurs();
                    
                    if (ep.getMaxOccurs() == -1) {
                        // An unbounded derived particle is allowed only when the base maximum for
                        // that position is also unbounded (-1).
                        if (getMaxima()[ourIndex] != -1) {
                            System.String displayName = ep.getDisplayName();
                            return ("The derived type allows unlimited occurrences of element " + net.sf.saxon.trans.Err.wrap(displayName, net.sf.saxon.trans.Err.ELEMENT) + " but the base type does not");
                        }
                    }
                    else {
                        foundMaxs[ourIndex] += ep.getMaxOccurs();
                        int ourMax = getMaxima()[ourIndex];
                        // The summed derived maximum must not exceed a bounded base maximum. For
                        // example, derived maxima 2 and 2 on one base element with maxOccurs 3
                        // give 4 and fail.
                        if (ourMax != -1 && foundMaxs[ourIndex] > ourMax) {
                            System.String displayName = ep.getDisplayName();
                            return ("The derived type allows more occurrences (" + foundMaxs[ourIndex] + ") of element " + net.sf.saxon.trans.Err.wrap(displayName, net.sf.saxon.trans.Err.ELEMENT) + " than the base type allows (" + ourMax + ")");
                        }
                    }
                    ElementParticle bep = ourParticles[ourIndex];
                    ElementDecl bed = bep.getDeclaration();
                    
                    // UserComplexType.elementParticleMatches returns a message when the derived
                    // declaration does not correspond to the base declaration; that message is
                    // returned as is.
                    System.String reason = UserComplexType.elementParticleMatches(bed, ep.getDeclaration(), compiler);
                    if (reason != null) {
                        return reason;
                    }
                    
                    try {
                        // The derived element's type must be derivable from the base element's
                        // type under the base type's block setting. A SchemaException from that
                        // check becomes a failure message.
                        ep.getDeclaration().getType().checkTypeDerivationIsOK(bed.getType(), bed.getType().getBlock());
                    }
                    catch (net.sf.saxon.type.SchemaException) {
                        System.String displayName = ep.getDisplayName();
                        return ("The type of element " + net.sf.saxon.trans.Err.wrap(displayName, net.sf.saxon.trans.Err.ELEMENT) + " in the derived type is not validly derived from the type of the corresponding element in the base type");
                    }
                }
                else if (theirList.get(t) is ElementWildcard) {
                    ElementWildcard ewc = (ElementWildcard)theirList.get(t);
                    Wildcard wc = ewc.getWildcard();
                    // bwc counts base wildcards in content-model order, matching the positions
                    // elaborate gave them, so foundMins and foundMaxs can be indexed by it.
                    int bwc = 0;
                    Wildcard combinedWild = null;
                    // Summed maxOccurs of all base wildcards that overlap the derived wildcard. It
                    // becomes -1 once any of them is unbounded and stays -1 after that.
                    int maxPosBaseAllows = 0;
                    java.util.Iterator particle = ourList.iterator();
                    
                    while (true) {
                        
                        if (!particle.hasNext()) {
                            break;
                        }
                        
                        Particle p = (Particle)particle.next();
                        if (p is ElementWildcard) {
                            ElementWildcard bewc = (ElementWildcard)p;
                            Wildcard bwild = bewc.getWildcard();
                            if (bwild.overlaps(wc)) {
                                if (combinedWild == null) {
                                    combinedWild = bwild;
                                }
                                else {
                                    // The base wildcards overlapping the derived wildcard are
                                    // combined into one union, which the derived wildcard must fit
                                    // inside at the end.
                                    combinedWild = Wildcard.makeUnion(combinedWild, bwild, compiler.getNamePool());
                                }
                                if (combinedWild.isInexpressible()) {
                                    return ("The union of the wildcards in the base type that match a wildcard in the derived type is inexpressible");
                                }
                                if (bewc.getMaxOccurs() == -1 || maxPosBaseAllows == -1) {
                                    maxPosBaseAllows = -1;
                                }
                                else {
                                    maxPosBaseAllows = maxPosBaseAllows + bewc.getMaxOccurs();
                                }
                                
                                // A bounded derived wildcard's maximum is added to each
                                // overlapping base wildcard's tally and checked against that base
                                // wildcard's own limit.
                                if (ewc.getMaxOccurs() != -1) {
                                    foundMaxs[bwc] += ewc.getMaxOccurs();
                                    int ourMax = bewc.getMaxOccurs();
                                    if (ourMax != -1 && foundMaxs[bwc] > ourMax) {
                                        return "The derived type allows more occurrences (" + foundMaxs[bwc] + ") of a wildcard than the base type allows (" + ourMax + ")";
                                    }
                                }
                                // compareStrength is positive when the base wildcard's
                                // processContents is stricter than the derived one's, which is a
                                // failure.
                                if (bwild.compareStrength(wc) > 0) {
                                    return ("A wildcard in the derived type has a less strict processContents than the corresponding wildcard in the base type");
                                }
                            }
                            // The derived minimum counts toward a base wildcard's required minimum
                            // only when the derived wildcard is wholly contained in it; mere
                            // overlap is not enough.
                            if (wc.isSubset(bwild, getConfiguration().getNamePool())) {
                                foundMins[bwc] += ewc.getMinOccurs();
                            }
                            bwc++;
                        }
                        else if (p is ElementParticle) {
                            ElementParticle bew = (ElementParticle)p;
                            // A base element particle whose name the derived wildcard matches is
                            // checked next. If the derived content has no explicit element
                            // particle of that name, the base element's type must be anyType,
                            // since the wildcard places no limit on that element's content.
                            if (ewc.getWildcard().matches(bew.getTargetComponentName(), true, getConfiguration(), null)) {
                                int found = 0;
                                java.util.Iterator theirParticles = theirList.iterator();
                                
                                while (true) {
                                    
                                    if (!theirParticles.hasNext()) {
                                        break;
                                    }
                                    
                                    Particle j = (Particle)theirParticles.next();
                                    if (j is ElementParticle && j.getTargetComponentName().equals(bew.getTargetComponentName())) {
                                        found = 1;
                                    }
                                }
                                if (found == 0 && bew.getDeclaration().getType() != net.sf.saxon.type.AnyType.getInstance()) {
                                    System.String displayName = bew.getDisplayName();
                                    return ("The derived type contains a wildcard which matches elements named " + net.sf.saxon.trans.Err.wrap(displayName, net.sf.saxon.trans.Err.ELEMENT) + " but which allows element content that the element particle for " + net.sf.saxon.trans.Err.wrap(displayName, net.sf.saxon.trans.Err.ELEMENT) + " in the base type does not allow");
                                }
                            }
                        }
                    }
                    // These limits apply only when the overlapping base wildcards are all bounded.
                    // A total of 0 means no base wildcard overlaps the derived one. For example,
                    // base limits 2 and 3 give 5, so a derived maxOccurs of 6 fails.
                    if (maxPosBaseAllows != -1) {
                        if (maxPosBaseAllows == 0) {
                            return ("A wildcard in the derived type allows elements that are not permitted by the base type");
                        }
                        if (ewc.getMaxOccurs() == -1) {
                            return ("A wildcard in the derived type allows unlimited occurrences, but the base type imposes a limit");
                        }
                        if (ewc.getMaxOccurs() > maxPosBaseAllows) {
                            return "A wildcard in the derived type allows more occurrences (" + ewc.getMaxOccurs() + ") than the maximum allowed by the base type (" + maxPosBaseAllows + ")";
                        }
                    }
                    // The derived wildcard must be a subset of the union of the overlapping base
                    // wildcards. This point is reached only when at least one base wildcard
                    // overlapped.
                    if (!wc.isSubset(combinedWild, compiler.getNamePool())) {
                        return ("A wildcard in the derived type allows elements that do not match any wildcard in the base type");
                    }
                }
                else {
                    return "?A type derived by restriction from <xs:all> must only contain element particles and wildcard particles in its content model";
                }
            }
            
            // Each base element particle's minimum must be met by the summed derived minimums at
            // its position. For example, base minOccurs 2 against a derived total of 1 fails.
            for (int i = 0; i < ourList.size(); i++) {
                Particle p = (Particle)ourList.get(i);
                if (p is ElementParticle) {
                    int j = counterMap.get(((ElementParticle)p).getDeclaration().getFingerprint());
                    if (foundMins[j] < p.getMinOccurs()) {
                        System.String displayName = p.getTargetComponentName().getDisplayName();
                        // A zero minimum tally is reported in one of two ways: the element is
                        // absent from the derived type when its maximum tally is also 0, and
                        // merely optional when its maximum tally is above 0.
                        if (foundMins[j] == 0) {
                            if (foundMaxs[j] == 0) {
                                return ("Element " + net.sf.saxon.trans.Err.wrap(displayName, net.sf.saxon.trans.Err.ELEMENT) + " is mandatory in the base type, but is not permitted in the derived type");
                            }
                            else {
                                return ("Element " + net.sf.saxon.trans.Err.wrap(displayName, net.sf.saxon.trans.Err.ELEMENT) + " is mandatory in the base type, but is not mandatory in the derived type");
                            }
                        }
                        
                        return "Element " + net.sf.saxon.trans.Err.wrap(displayName, net.sf.saxon.trans.Err.ELEMENT) + " allows a smaller number of occurrences (" + foundMins[j] + ") in the derived type than the minimum required by the base type (" + p.getMinOccurs() + ")";
                    }
                }
            }
            
            // Base wildcards are checked by their position in the wildcards list, which matches
            // the bwc positions counted above.
            if (wildcards != null) {
                for (int i = 0; i < wildcards.size(); i++) {
                    if (foundMins[i] < ((ElementWildcard)wildcards.get(i)).getMinOccurs()) {
                        if (foundMins[i] == 0) {
                            return ("A wildcard is mandatory in the base type, but is not permitted in the derived type");
                        }
                        else {
                            return "A wildcard in the base type allows a smaller number of occurrences (" + foundMins[i] + ") in the derived type than the minimum required by the base type (" + ((ElementWildcard) wildcards.get(i)).getMinOccurs() + ")";
                        }
                    }
                }
            }
            return null;
        }

        public virtual int[] getMinima()
        {
            return minima;
        }

        public virtual int[] getMaxima()
        {
            return maxima;
        }

        /// <exception cref="net.sf.saxon.type.MissingComponentException"/>
        private java.util.List flattenParticleList(java.util.List input, int multMin, int multMax)
        {
            // At a multiplier of 1..1, a list with no nested group particles is returned unchanged
            // without copying.
            if (multMin == 1 && multMax == 1) {
                int onlyElements = 1;
                java.util.Iterator iter = input.iterator();
                
                while (true) {
                    
                    if (!iter.hasNext()) {
                        break;
                    }
                    
                    Particle p = (Particle)iter.next();
                    if (p is ModelGroupParticle) {
                        onlyElements = 0;
                        break;
                    }
                }
                if (onlyElements == 1) {
                    return input;
                }
            }
            java.util.ArrayList output = new java.util.ArrayList();
            java.util.Iterator i = input.iterator();
            
            while (true) {
                
                if (!i.hasNext()) {
                    break;
                }
                
                Particle p = (Particle)i.next();
                if (p is ModelGroupParticle) {
                    ModelGroup g = (ModelGroup)p.getTarget();
                    // Occurrence limits multiply through nesting. Under a choice the minimum
                    // becomes 0, because another branch may be taken instead. For example, a
                    // sequence particle with occurrences 2..3 holding an element 1..2 yields that
                    // element with 2..6, while under a choice it yields 0..6.
                    int newMin = multMin * p.getMinOccurs();
                    if (g is ChoiceModelGroup) {
                        newMin = 0;
                    }
                    int newMax;
                    // Unbounded (-1) on either side makes the product unbounded; multiplying -1
                    // would give a wrong bound.
                    if (multMax == -1 || p.getMaxOccurs() == -1) {
                        newMax = -1;
                    }
                    else {
                        newMax = multMax * p.getMaxOccurs();
                    }
                    java.util.List newList = flattenParticleList(g.getSimplifiedContentModel(), newMin, newMax);
                    output.addAll(newList);
                }
                else {
                    // Particles outside any nested group, or under a 1..1 multiplier, are added as
                    // they are.
                    if (multMin == 1 && multMax == 1) {
                        output.add(p);
                    }
                    else if (p is ElementParticle) {
                        // With another multiplier the particle is copied before its limits are
                        // changed, so the particles of the group definitions being flattened are
                        // left as they were.
                        ElementParticle newep = ((ElementParticle)p).copy();
                        newep.setMinOccurs(p.getMinOccurs() * multMin);
                        newep.setMaxOccurs(multMax == -1 || p.getMaxOccurs() == -1 ? -1 : p.getMaxOccurs() * multMax);
                        output.add(newep);
                    }
                    else if (p is ElementWildcard) {
                        ElementWildcard newewc = ((ElementWildcard)(p)).copy();
                        newewc.setMinOccurs(p.getMinOccurs() * multMin);
                        newewc.setMaxOccurs(multMax == -1 || p.getMaxOccurs() == -1 ? -1 : p.getMaxOccurs() * multMax);
                        output.add(newewc);
                    }
                }
            }
            return output;
        }

        /// <summary>Add a particle to the content model</summary>
        /// <param name="particle">the particle to be added</param>
        public override void  addParticle(Particle particle)
        {
            // The inherited content model receives every particle; this override only tracks
            // wildcards separately and counts the rest.
            base.addParticle(particle);
            if (particle is ElementWildcard) {
                if (wildcards == null) {
                    wildcards = new java.util.ArrayList(4);
                }
                wildcards.add((ElementWildcard)particle);
            }
            else {
                numberOfElementParticles++;
            }
        }

        public virtual int getNumberOfElementParticles()
        {
            return numberOfElementParticles;
        }

        /// <summary>
        /// Always reports true, whichever simplified flag is passed.
        /// </summary>
        public override bool containsAll(bool simplified)
        {
            return true;
        }

        /// <summary>Test if the group is emptiable; that is, if it allows empty content</summary>
        /// <returns>true if the group is emptiable</returns>
        /// <exception cref="net.sf.saxon.type.MissingComponentException"/>
        public override bool isEmptiable()
        {
            // Uses the direct particles, not the simplified model. The group is emptiable only
            // when every particle is, so a group with no particles is emptiable.
            java.util.Iterator iter = contentModel.iterator();
            
            while (true) {
                
                if (!iter.hasNext()) {
                    break;
                }
                
                Particle p = (Particle)iter.next();
                if (!p.isEmptiable()) {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Always false, so an xs:all group is never reported as pointless, whatever the container.
        /// </summary>
        public override bool isPointless(ModelGroup container)
        {
            return false;
        }

        /// <summary>Check that, in the case of element particles, no two child elements within the model group have
        /// the same name.</summary>
        /// <remarks>
        /// Check that, in the case of element particles, no two child elements within the model group have
        /// the same name.<br />
        /// Note: this is not currently required to check Unique Particle Attribution, but it's true in this
        /// specific case and it's needed when checking substitution groups.
        /// </remarks>
        /// <param name="map">an IntHashMap which initially is empty, but which will be filled with entries for each child element. The keys are the fingerprints of the element names; the values are the element particles</param>
        /// <param name="compiler">the schema compiler</param>
        /// <returns>true if there are no duplicates</returns>
        /// <exception cref="net.sf.saxon.type.SchemaException"/>
        /// <exception cref="net.sf.saxon.type.MissingComponentException"/>
        /// <internalAPI/>
        protected internal override bool checkElements(IntHashMap map, SchemaCompiler compiler)
        {
            // A non-empty map means elements of an enclosing compositor have already been
            // recorded, so this xs:all sits inside another compositor, which is reported as an
            // error.
            if (map.size() > 0) {
                compiler.error("<xs:all> cannot appear within the content model of another compositor", this);
                return false;
            }
            
            java.util.Iterator iter = getSimplifiedContentModel().iterator();
            
            while (true) {
                
                if (!iter.hasNext()) {
                    break;
                }
                
                Particle p = (Particle)iter.next();
                if (p is ElementParticle) {
                    ElementParticle cp = (ElementParticle)p;
                    int name = ((ElementDecl)cp.getTarget()).getFingerprint();
                    ElementDecl existing = (ElementDecl)map.get(name);
                    if (existing == null) {
                        // Records the declaration, not the particle, under the element
                        // fingerprint. The substitution-group pass below reads the map's values as
                        // ElementDecl.
                        map.put(name, cp.getDeclaration());
                    }
                    else {
                        compiler.error("Two elements with the same name " + net.sf.saxon.trans.Err.wrap(cp.getName(), net.sf.saxon.trans.Err.ELEMENT) + " appear in the content model of <xs:all>. This violates the Unique Particle Attribution constraint.", this);
                        return false;
                    }
                }
            }
            
            // Maps each substitution-group member's fingerprint to the head it was reached
            // through. A previous value returned by put shows the member is reachable from two
            // heads.
            IntHashMap substitutionPairs = new IntHashMap(20);
            java.util.Iterator declarations = map.valueIterator();
            
            while (true) {
                
                if (!declarations.hasNext()) {
                    break;
                }
                
                ElementDecl member = (ElementDecl)declarations.next();
                // Only global element declarations are asked for substitution-group members.
                if (member.isGlobal()) {
                    java.util.Iterator groupMembers = member.getSubstitutionGroupMembers().iterator();
                    
                    while (true) {
                        
                        if (!groupMembers.hasNext()) {
                            break;
                        }
                        
                        ElementDecl sub = (ElementDecl)groupMembers.next();
                        ElementDecl found = (ElementDecl)substitutionPairs.put(sub.getFingerprint(), member);
                        if (found != null) {
                            compiler.error("An element " + net.sf.saxon.trans.Err.wrap(sub.getDisplayName(), net.sf.saxon.trans.Err.ELEMENT) + " appears implicitly in the expansion of more than one particle of the xs:all group, because it is a member of the substitution groups of both element " + net.sf.saxon.trans.Err.wrap(found.getDisplayName(), net.sf.saxon.trans.Err.ELEMENT) + " and element " + net.sf.saxon.trans.Err.wrap(member.getDisplayName(), net.sf.saxon.trans.Err.ELEMENT) + ". This violates the Unique Particle Attribution constraint.", this);
                            setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                            return false;
                        }
                    }
                }
            }
            
            // Per XML Schema 1.1, check that no two wildcards in the content model overlap.
            if (wildcards != null) {
                // Each unordered pair of wildcards is compared once, because j only runs below i.
                for (int i = 0; i < wildcards.size(); i++) {
                    for (int j = 0; j < i; j++) {
                        if (((ElementWildcard)(wildcards.get(j))).getWildcard().overlaps(((ElementWildcard)(wildcards.get(i))).getWildcard())) {
                            compiler.error("The <xs:all> content model contains two <xs:any> wildcards that overlap each other (there are elements that could match either wildcard). This violates the Unique Particle Attribution Constraint.", this);
                            setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>Get the abbreviated name of the compositor (such as "seq")</summary>
        /// <returns>the abbreviated compositor name</returns>
        /// <internalAPI/>
        public override System.String getCompositorName()
        {
            return "all";
        }

        /// <exception cref="net.sf.saxon.type.SchemaException"/>
        /// <exception cref="net.sf.saxon.type.MissingComponentException"/>
        public override bool validate(SchemaCompiler compiler)
        {
            // Child particles are checked only when the inherited validation passes, and elaborate
            // runs only when every group reference is accepted.
            if (!base.validate(compiler)) {
                return false;
            }
            java.util.Iterator citer = getParticles().iterator();
            
            while (true) {
                
                if (!citer.hasNext()) {
                    break;
                }
                
                Particle p = (Particle)citer.next();
                if (p is ModelGroupParticle) {
                    ModelGroupParticle gp = (ModelGroupParticle)p;
                    // A resolved group reference is accepted only when it occurs exactly once and
                    // its definition holds a single group particle that occurs exactly once and
                    // targets an AllModelGroup. Unresolved references are passed over here.
                    if (gp.isResolved()) {
                        bool ok = false;
                        if (gp.getMinOccurs() == 1 && gp.getMaxOccurs() == 1) {
                            ModelGroupDefinition def = (ModelGroupDefinition)gp.getGroup();
                            java.util.List defParticles = def.getParticles();
                            if (defParticles.size() == 1 && defParticles.get(0) is ModelGroupParticle) {
                                ModelGroupParticle mgp = (ModelGroupParticle)defParticles.get(0);
                                if (mgp.getMinOccurs() == 1 && mgp.getMaxOccurs() == 1 && mgp.getTarget() is AllModelGroup) {
                                    ok = true;
                                }
                            }
                        }
                        if (!ok) {
                            compiler.error("Group " + gp.getTargetComponentName().getDisplayName() +
                                " is referenced in an xs:all group, so it must itself contain an xs:all group with minOccurs = maxOccurs = 1", gp);
                            setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                            return false;
                        }
                    }
                }
                else {
                    // The result of validating an element or wildcard particle does not change the
                    // outcome of this method.
                    p.validate(compiler);
                }
            }
            // Fills the occurrence arrays and lookup maps that the restriction checks and the
            // getters below return.
            elaborate(compiler);
            return true;
        }

        /// <summary>Get the names of the element particles in the group.</summary>
        /// <returns>an array holding the name of each element particle at its counter position</returns>
        public virtual StructuredQName[] getNameCodes()
        {
            return elementNames;
        }

        /// <summary>
        /// Filled by elaborate; null until validate or elaborate has run.
        /// </summary>
        public virtual IntToIntMap getCounterMap()
        {
            return counterMap;
        }

        public virtual IntHashMap getDeclarationMap()
        {
            return declarationMap;
        }

        public virtual java.util.List getWildcards()
        {
            // Returns an empty list when no wildcard was added, so callers need not test for null.
            if (wildcards == null) {
                return java.util.Collections.emptyList();
            }
            return wildcards;
        }

        /// <exception cref="net.sf.saxon.type.SchemaException"/>
        protected internal static System.String allSubsumes(UserComplexType @base, ComplexType sub, SchemaCompiler compiler)
        {
            // The base side is the base type's xs:all compositor particle. The derived side is the
            // derived type's extended particle as built by makeExtendedParticle. Any derived type
            // that is not a UserComplexType is rejected with a message.
            ModelGroupParticle b = @base.getAllCompositor();
            if (sub is UserComplexType) {
                Particle s = ((UserComplexType)(sub)).makeExtendedParticle(compiler);
                return subsumesParticle(b, s, compiler);
            }
            return ("Type " + sub.getDescription() + " is not a valid restriction of a type defined using <xs:all>");
        }
    }
}
