/*
 * Models a schema model group: an ordered list of particles combined under a compositor, plus a
 * lazily built, cached "simplified" list in which some nested groups are flattened into their
 * parent. Schema compilation drives it through fixup (fix up each particle, then search for
 * reference cycles), validate (resolve group references, validate particles, then check element
 * consistency through checkElements) and compile. Nested groups are reached through
 * ModelGroupParticle.getGroup(), and each phase recurses by calling the same method on that group.
 * Query methods walk the particle list to find element types, cardinalities, permitted element
 * names and wildcards. getComponentAsFunction exposes the group as a one-argument callable that
 * answers property-name lookups.
 */
namespace com.weldelia.ee.schema {
    
    
    public abstract class ModelGroup : SchemaStructure, UserSchemaComponent, net.sf.saxon.type.SchemaComponent, Term {
        
        /// <summary>
        /// Particles in the order they were added. addParticle never stores null or zero-occurrence
        /// particles, but setContentModel can replace the whole list with any list.
        /// </summary>
        [IKVM.Attributes.SignatureAttribute("Ljava/util/List<Lcom/weldelia/ee/schema/Particle;>;")]
        protected internal java.util.List contentModel;
        
        /// <summary>
        /// Null until getSimplifiedContentModel first runs, which fills it and then returns the
        /// same list on every later call.
        /// </summary>
        [IKVM.Attributes.SignatureAttribute("Ljava/util/List<Lcom/weldelia/ee/schema/Particle;>;")]
        protected internal java.util.List simplifiedContentModel;
        
        /// <summary>
        /// Its result is the element name written by serialize and the value of the "compositor"
        /// property in ComponentAccessor.
        /// </summary>
        public abstract string getCompositorName();
        
        [IKVM.Attributes.ThrowsAttribute("net.sf.saxon.type.MissingComponentException")]
        public abstract bool isEmptiable();
        
        /// <summary>
        /// Each call wraps a new ComponentAccessor bound to this group in a function of arity 1,
        /// typed with the shared component function type.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                161, 224, 231, 85})]
        public virtual net.sf.saxon.om.Function getComponentAsFunction() {
            ModelGroup.ComponentAccessor accessor = new ModelGroup.ComponentAccessor(this);
            return new net.sf.saxon.functions.CallableFunction(1, ((net.sf.saxon.expr.Callable)(accessor)), net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
        }
        
        /// <summary>
        /// Builds the list once and caches it, so it shows contentModel as it stood at the first
        /// call; later addParticle or setContentModel calls do not rebuild it. A nested group is
        /// replaced by its own simplified particles when its particle reports itself pointless
        /// within this group, or when both groups are all groups. Other particles are kept
        /// unchanged.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute("net.sf.saxon.type.MissingComponentException")]
        [IKVM.Attributes.SignatureAttribute("()Ljava/util/List<Lcom/weldelia/ee/schema/Particle;>;")]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                160, 69, 107, 123, 127, 4, 107, 108, 105, 116, 
                112, 148, 141, 98, 141, 133})]
        public virtual java.util.List getSimplifiedContentModel() {
            // A null field marks the cache as not yet built.
            if ((simplifiedContentModel == null)) {
                simplifiedContentModel = new java.util.ArrayList(contentModel.size());
                java.util.Iterator iter = contentModel.iterator();
                while (iter.hasNext()) {
                    Particle particle = ((Particle)(iter.next()));
                    if ((particle is ModelGroupParticle)) {
                        ModelGroup group = ((ModelGroupParticle)(particle)).getGroup();
                        // Splices in the child's particles. For example, the sequence [a, G, d],
                        // where particle G holds [b, c] and is pointless here, simplifies to [a,
                        // b, c, d]. The recursive call fills and caches the child's own simplified
                        // list first.
                        if (particle.isPointless(this)) {
                            simplifiedContentModel.addAll(((java.util.Collection)(group.getSimplifiedContentModel())));
                        }
                        else if (((this is AllModelGroup) 
                                    && (group is AllModelGroup))) {
                            // An all group nested in an all group is always flattened, even when
                            // its particle is not pointless.
                            simplifiedContentModel.addAll(((java.util.Collection)(group.getSimplifiedContentModel())));
                        }
                        else {
                            // The group particle is kept whole, with its own occurrence bounds,
                            // and is not simplified here.
                            simplifiedContentModel.@add(((object)(particle)));
                        }
                    }
                    else {
                        simplifiedContentModel.@add(((object)(particle)));
                    }
                }
            }
            return simplifiedContentModel;
        }
        
        [IKVM.Attributes.SignatureAttribute("()Ljava/util/List<Lcom/weldelia/ee/schema/Particle;>;")]
        public virtual java.util.List getParticles() {
            return contentModel;
        }
        
        /// <summary>
        /// This implementation never inspects its own particles directly. It returns true only when
        /// a nested group reports true, and false when there are no nested groups. The flag selects
        /// whether the simplified or the raw list is walked, and it is passed down unchanged to
        /// nested groups.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute("net.sf.saxon.type.MissingComponentException")]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                159, 102, 66, 99, 103, 103, 98, 140, 104, 108, 
                123, 130, 98})]
        public virtual bool containsAll(bool simplified) {
            java.util.Iterator iter;
            if (simplified) {
                iter = getSimplifiedContentModel().iterator();
            }
            else {
                iter = contentModel.iterator();
            }
            while (iter.hasNext()) {
                Particle particle = ((Particle)(iter.next()));
                if (((particle is ModelGroupParticle) 
                            && ((ModelGroupParticle)(particle)).getGroup().containsAll(simplified))) {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Because each particle's result is merged with a non-short-circuit &amp;=, every particle
        /// is still validated after an earlier one fails, and each failure reports its own error.
        /// Only when all pass does the element consistency check run. A false result sets status
        /// INVALID, except in the unresolved-reference case, which sets INCOMPLETE.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute("net.sf.saxon.type.SchemaException")]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                160, 155, 98, 127, 4, 107, 103, 103, 104, 145, 
                159, 17, 105, 107, 130, 98, 138, 133, 99, 107, 
                226, 72, 169, 108, 99, 107, 130})]
        public virtual bool validate(SchemaCompiler compiler) {
            bool valid = true;
            java.util.Iterator iter = getParticles().iterator();
            while (iter.hasNext()) {
                Particle particle = ((Particle)(iter.next()));
                if ((particle is ModelGroupParticle)) {
                    ModelGroupParticle groupRef = ((ModelGroupParticle)(particle));
                    // Resolution is attempted before checking it. The first unresolved group
                    // reference reports an error, sets status INCOMPLETE and stops, so the particles
                    // after it are not validated.
                    groupRef.tryToResolve(compiler);
                    if (groupRef.isResolved()) {
                        // A resolved reference recurses into the referenced group's validate. That
                        // call also runs its own checkElements with a fresh map.
                        valid &= groupRef.getGroup().validate(compiler);
                    }
                    else {
                        string message = new java.lang.StringBuilder().append("Group ").append(groupRef.getTargetComponentName().getDisplayName()).append(" is referenced, but has not been declared").toString();
                        compiler.error(message, this);
                        setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INCOMPLETE);
                        return false;
                    }
                }
                else {
                    valid &= particle.validate(compiler);
                }
            }
            // Any particle failure stops here, before the element-name checks.
            if (!valid) {
                setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                return false;
            }
            // A new map keyed by name fingerprint is created for each validate call. checkElements
            // passes it down into nested groups, so name clashes are found across this whole group
            // tree, not only among direct children.
            net.sf.saxon.z.IntHashMap elements = new net.sf.saxon.z.IntHashMap(20);
            if (!checkElements(elements, compiler)) {
                setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                return false;
            }
            // Success leaves the validation status as it was. Only failure paths set it here.
            return true;
        }
        
        /// <summary>
        /// Checks the Element Declarations Consistent rule in three passes over a
        /// fingerprint-to-declaration map that is shared with the caller and with nested groups.
        /// The first pass records declarations and compares those with the same name. The second
        /// pass compares substitution group members with local declarations of the same name. The
        /// third pass, used only when this group has wildcards and the XSD version is not 10,
        /// compares local declarations with global declarations that a non-skip wildcard could
        /// match. The first failure reports one error and returns false.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute("net.sf.saxon.type.SchemaException")]
        [IKVM.Attributes.ThrowsAttribute("net.sf.saxon.type.MissingComponentException")]
        [IKVM.Attributes.SignatureAttribute("(Lnet/sf/saxon/z/IntHashMap<Lcom/weldelia/ee/schema/ElementDecl;>;Lcom/weldelia/ee/sche" +
            "ma/SchemaCompiler;)Z")]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                160, 210, 102, 127, 4, 136, 115, 99, 130, 109, 
                114, 107, 136, 112, 127, 19, 105, 130, 109, 105, 
                111, 100, 144, 117, 113, 191, 24, 105, 130, 107, 
                113, 191, 24, 105, 194, 229, 75, 103, 107, 109, 
                108, 127, 9, 116, 112, 120, 191, 36, 191, 24, 
                105, 107, 130, 110, 191, 36, 191, 24, 105, 162, 
                133, 229, 71, 119, 162, 103, 107, 109, 108, 116, 
                167, 127, 3, 105, 122, 116, 107, 255, 41, 70, 105, 
                162, 165, 101})]
        protected internal virtual bool checkElements(net.sf.saxon.z.IntHashMap map, SchemaCompiler compiler) {
            // Holds only this group's own wildcard particles. A nested group collects its
            // wildcards in its own recursive call.
            java.util.HashSet wildcards = new java.util.HashSet();
            java.util.Iterator iter = getParticles().iterator();
            while (iter.hasNext()) {
                Particle particle = ((Particle)(iter.next()));
                if ((particle is ModelGroupParticle)) {
                    // The nested group adds its names to the same map before this group's later
                    // particles are checked, so a clash is found whichever group declares the name
                    // first.
                    if (!((ModelGroupParticle)(particle)).getGroup().checkElements(map, compiler)) {
                        return false;
                    }
                }
                else if ((particle is ElementWildcard)) {
                    ((java.util.Set)(wildcards)).@add(((object)(particle)));
                }
                else if ((particle is ElementParticle)) {
                    // An element particle without a resolved declaration cannot be keyed by name,
                    // so checking stops with an error.
                    if (!particle.isResolved()) {
                        string unresolvedName = particle.getTargetComponentName().getDisplayName();
                        string message = new java.lang.StringBuilder().append("Unresolved reference to element ").append(net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(unresolvedName), 1)).toString();
                        compiler.error(message, this);
                        return false;
                    }
                    ElementDecl decl = ((ElementParticle)(particle)).getDeclaration();
                    int fingerprint = decl.getFingerprint();
                    // The map holds only the first declaration seen for each name. Every later one
                    // is compared with that first one, not with each other.
                    ElementDecl existing = ((ElementDecl)(map.get(fingerprint)));
                    // For example, two local declarations of x with equal types and matching type
                    // tables pass, and the second is never stored. If their types differ, the
                    // check fails at the type comparison.
                    if ((existing == null)) {
                        map.put(fingerprint, decl);
                    }
                    else {
                        // This comparison uses object equality of the types, while the
                        // substitution-group pass uses isSameType.
                        if (!java.lang.Object.instancehelper_equals(decl.getType(), existing.getType())) {
                            string message = new java.lang.StringBuilder().append("Two elements in the content model have the same name ").append(net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(decl.getDisplayName()), 1)).append(" but different types. This violates the constraint \'Element Declarations " +
                                        "Consistent\'.").toString();
                            compiler.error(message, this);
                            return false;
                        }
                        if (!decl.hasSameTypeTable(existing)) {
                            string message = new java.lang.StringBuilder().append("Two elements in the content model have the same name ").append(net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(decl.getDisplayName()), 1)).append(" but different type alternatives. This violates the constraint \'Element Decl" +
                                        "arations Consistent\'.").toString();
                            compiler.error(message, this);
                            return false;
                        }
                    }
                }
            }
            // Substitution-group pass. For each global head in the map, a member that also appears
            // here through a different declaration object must match the member's type and type
            // table.
            iter = map.valueIterator();
            while (iter.hasNext()) {
                ElementDecl head = ((ElementDecl)(iter.next()));
                if (head.isGlobal()) {
                    java.util.Iterator members = head.getSubstitutionGroupMembers().iterator();
                    while (members.hasNext()) {
                        ElementDecl member = ((ElementDecl)(members.next()));
                        // Finds the first declaration recorded under the member's name. That may
                        // come from this group, an enclosing group, or a nested group already
                        // checked.
                        ElementDecl local = ((ElementDecl)(map.get(member.getFingerprint())));
                        if (((local != null) 
                                    && !object.ReferenceEquals(local, member))) {
                            // Only the member's type is compared with the recorded declaration.
                            // The head's type is not involved.
                            if (!member.getType().isSameType(local.getType())) {
                                string message = new java.lang.StringBuilder().append("An element ").append(net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(member.getDisplayName()), 1)).append(" appears in the content model both as a local element and also as a member of the subs" +
                                            "titution group of element ").append(net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(head.getDisplayName()), 1)).append(", and the two element declarations have different types. This violates the cons" +
                                            "traint \'Element Declarations Consistent\'.").toString();
                                compiler.error(message, this);
                                // Only this failure path sets the status here. validate sets INVALID
                                // on any false result anyway.
                                setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                                return false;
                            }
                            if (!member.hasSameTypeTable(local)) {
                                string message = new java.lang.StringBuilder().append("An element ").append(net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(member.getDisplayName()), 1)).append(" appears in the content model both as a local element and also as a member of the subs" +
                                            "titution group of element ").append(net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(head.getDisplayName()), 1)).append(", and the two element declarations have different type alternatives. This viol" +
                                            "ates the constraint \'Element Declarations Consistent\'.").toString();
                                compiler.error(message, this);
                                return false;
                            }
                        }
                    }
                }
            }
            // With no wildcard in this group, or with getXsdVersion returning 10, the wildcard
            // pass is skipped and the check succeeds.
            if ((wildcards.isEmpty() || (compiler.getConfiguration().getXsdVersion() == 10))) {
                return true;
            }
            iter = map.valueIterator();
            while (iter.hasNext()) {
                ElementDecl local = ((ElementDecl)(iter.next()));
                // Global entries are skipped. Each local entry is looked up by name among the
                // prepared schema's global element declarations.
                if (!local.isGlobal()) {
                    ElementDecl global = compiler.getPreparedSchema().getElementDecl(local.getComponentName());
                    if ((global != null)) {
                        java.util.Iterator wildcardIter = wildcards.iterator();
                        while (wildcardIter.hasNext()) {
                            Wildcard wildcard = ((ElementWildcard)(wildcardIter.next())).getWildcard();
                            // Wildcards whose processContents equals "skip" never trigger this
                            // check. For the others, only type tables are compared; a type
                            // difference alone is not reported by this pass.
                            if (((!wildcard.getProcessContents().Equals("skip")) 
                                        && (wildcard.matches(global.getComponentName(), true, ((net.sf.saxon.Configuration)(getConfiguration())), ((UserComplexType)(null))) 
                                            && !local.hasSameTypeTable(global)))) {
                                string message = new java.lang.StringBuilder().append("A local element ").append(net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(local.getDisplayName()), 1)).append(" appears in the content model that has the same name as a global element declaration that could" +
                                            " match a strict or lax wildcard in the content model. The table of type alte" +
                                            "rnatives differs between the local element declaration and the global element de" +
                                            "claration, which violates the Element Declarations Consistent constraint.").toString();
                                compiler.error(message, this);
                                return false;
                            }
                        }
                    }
                }
            }
            return true;
        }
        
        /// <summary>
        /// Pushes this group for the whole descent and pops it afterwards. Particles therefore see
        /// the chain of components enclosing them, and on return the stack is as the caller left
        /// it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute("net.sf.saxon.type.SchemaException")]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                160, 141, 104, 127, 1, 104, 98, 103})]
        public override void lookForCycles(java.util.Stack references, SchemaCompiler compiler) {
            references.push(this);
            java.util.Iterator iter = getParticles().iterator();
            while (iter.hasNext()) {
                Particle particle = ((Particle)(iter.next()));
                particle.lookForCycles(references, compiler);
            }
            references.pop();
        }
        
        /// <summary>
        /// Starts with an empty list with an initial capacity of 20; the simplified cache stays
        /// null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                3, 104, 109})]
        public ModelGroup() {
            this.contentModel = new java.util.ArrayList(20);
        }
        
        /// <summary>
        /// Null particles are ignored. A particle is dropped only when both minOccurs and maxOccurs
        /// are 0, so a particle with minOccurs 0 and maxOccurs 1 is kept.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                27, 115, 141})]
        public virtual void addParticle(Particle particle) {
            if ((particle != null)) {
                if (((particle.getMinOccurs() != 0) 
                            || (particle.getMaxOccurs() != 0))) {
                    contentModel.@add(((object)(particle)));
                }
            }
        }
        
        /// <summary>
        /// Replaces the list reference without clearing simplifiedContentModel, so a cache that was
        /// already built keeps the old contents.
        /// </summary>
        [IKVM.Attributes.SignatureAttribute("(Ljava/util/List<Lcom/weldelia/ee/schema/Particle;>;)V")]
        public virtual void setContentModel(java.util.List particles) {
            contentModel = particles;
        }
        
        /// <summary>
        /// Ignores the container argument. It is true only when simplification leaves no particles,
        /// and calling it builds and caches the simplified list.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute("net.sf.saxon.type.MissingComponentException")]
        [IKVM.Attributes.LineNumberTableAttribute(112)]
        public virtual bool isPointless(ModelGroup container) {
            return getSimplifiedContentModel().isEmpty();
        }
        
        /// <summary>
        /// Counts the raw particles, not the simplified ones.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(134)]
        public virtual int getContentModelSize() {
            return contentModel.size();
        }
        
        /// <summary>
        /// Tests the raw particle list. A group holding only a nested group is not empty here, even
        /// if that nested group is.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(144)]
        public virtual bool isEmpty() {
            return getParticles().isEmpty();
        }
        
        /// <summary>
        /// In a repeatable context, a particle counts as optional when its minOccurs is 0 or it is
        /// emptiable. If every particle is optional, all are marked vulnerable. If exactly one is
        /// required, only that one is marked. For example, with three particles of which two are
        /// optional, the single required one is marked. The recursion into nested group particles
        /// at the end runs whether or not this group is repeatable.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute("net.sf.saxon.type.MissingComponentException")]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                159, 89, 66, 102, 98, 127, 1, 112, 132, 98, 
                142, 127, 1, 103, 100, 144, 127, 1, 112, 103, 
                130, 194, 127, 5, 105, 135, 98})]
        public virtual void markVulnerableSubParticles(bool isRepeatable) {
            if (isRepeatable) {
                int optionalCount = 0;
                java.util.Iterator iter = contentModel.iterator();
                while (iter.hasNext()) {
                    Particle particle = ((Particle)(iter.next()));
                    if (((particle.getMinOccurs() == 0) 
                                || particle.isEmptiable())) {
                        optionalCount++;
                    }
                }
                // An empty content model gives 0 == 0 here, and the loop marks nothing.
                if ((optionalCount == contentModel.size())) {
                    iter = contentModel.iterator();
                    while (iter.hasNext()) {
                        Particle particle = ((Particle)(iter.next()));
                        particle.setVulnerable(true);
                    }
                }
                else if ((optionalCount == (contentModel.size() - 1))) {
                    iter = contentModel.iterator();
                    while (iter.hasNext()) {
                        Particle particle = ((Particle)(iter.next()));
                        if (((particle.getMinOccurs() != 0) 
                                    && !particle.isEmptiable())) {
                            particle.setVulnerable(true);
                            // In this branch there is exactly one required particle, so the search
                            // stops after marking it.
                            break;
                        }
                    }
                }
            }
            java.util.Iterator children = contentModel.iterator();
            while (children.hasNext()) {
                Particle child = ((Particle)(children.next()));
                if ((child is ModelGroupParticle)) {
                    // The call on the child passes no flag, so each group particle works out for
                    // itself whether its group repeats.
                    child.markVulnerableSubParticles();
                }
            }
        }
        
        /// <summary>
        /// Walks the raw particles in order and returns the first non-null type any particle gives
        /// for the name, or null if none does.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute("net.sf.saxon.type.MissingComponentException")]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                161, 92, 127, 1, 104, 99, 130, 98})]
        public virtual net.sf.saxon.type.SchemaType getElementParticleType(int elementName) {
            java.util.Iterator iter = getParticles().iterator();
            while (iter.hasNext()) {
                Particle particle = ((Particle)(iter.next()));
                net.sf.saxon.type.SchemaType type = particle.getElementParticleType(elementName);
                if ((type != null)) {
                    return type;
                }
            }
            return null;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute("net.sf.saxon.type.MissingComponentException")]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                161, 114, 102, 127, 1, 104, 104, 104, 138, 168, 
                98})]
        public virtual int getElementParticleCardinality(int elementName) {
            // 8192 is both the starting value and the value that marks a particle as contributing
            // nothing for this name. Such particles are skipped, and if no particle contributes,
            // 8192 is returned.
            int cardinality = 8192;
            java.util.Iterator iter = getParticles().iterator();
            while (iter.hasNext()) {
                Particle particle = ((Particle)(iter.next()));
                int particleCardinality = particle.getElementParticleCardinality(elementName);
                if ((particleCardinality != 8192)) {
                    // In a sequence, the cardinalities of all particles that can hold the element
                    // are added together, because each may appear in turn. Any other compositor
                    // takes their union.
                    if ((this is SequenceModelGroup)) {
                        cardinality = net.sf.saxon.value.Cardinality.sum(cardinality, particleCardinality);
                    }
                    else {
                        cardinality = net.sf.saxon.value.Cardinality.union(cardinality, particleCardinality);
                    }
                }
            }
            return cardinality;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute("net.sf.saxon.type.MissingComponentException")]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                161, 135, 127, 1, 104, 130, 98})]
        public virtual bool containsElementWildcard() {
            // Stops at the first particle that reports a wildcard.
            java.util.Iterator iter = getParticles().iterator();
            while (iter.hasNext()) {
                Particle particle = ((Particle)(iter.next()));
                if (particle.containsElementWildcard()) {
                    return true;
                }
            }
            return false;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute("net.sf.saxon.type.SchemaException")]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                159, 11, 130, 127, 1, 104, 98})]
        public virtual void gatherAllPermittedElements(net.sf.saxon.z.IntHashSet result, bool ignoreWildcards) {
            // Each particle adds its names to the caller's set. The set is never cleared here, so
            // results gather across calls.
            java.util.Iterator iter = getParticles().iterator();
            while (iter.hasNext()) {
                Particle particle = ((Particle)(iter.next()));
                particle.gatherAllPermittedElements(result, ignoreWildcards);
            }
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute("net.sf.saxon.type.SchemaException")]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                161, 171, 127, 1, 103, 98})]
        public virtual void compile(SchemaCompiler compiler) {
            // Compiles the raw particles, not the simplified list.
            java.util.Iterator iter = getParticles().iterator();
            while (iter.hasNext()) {
                Particle particle = ((Particle)(iter.next()));
                particle.compile(compiler);
            }
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute("net.sf.saxon.type.SchemaException")]
        [IKVM.Attributes.ThrowsAttribute("net.sf.saxon.type.MissingComponentException")]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                161, 184, 109, 107, 127, 1, 104, 98, 140, 107})]
        public override bool fixup(SchemaCompiler compiler) {
            // The body runs only from status UNVALIDATED. Status VALIDATING is set first, so reaching this group
            // again during the walk skips the body. Cycles are checked after all particles are
            // fixed up. The status ends as VALIDATED and true is returned on every path.
            if ((getFixupStatus() == net.sf.saxon.type.SchemaComponent.ValidationStatus.UNVALIDATED)) {
                this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATING);
                java.util.Iterator iter = contentModel.iterator();
                while (iter.hasNext()) {
                    Particle particle = ((Particle)(iter.next()));
                    particle.fixup(compiler);
                }
                // Each cycle search starts with a new, empty stack rooted at this group.
                this.lookForCycles(new java.util.Stack(), compiler);
            }
            setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATED);
            return true;
        }
        
        /// <summary>
        /// A model group is its own term.
        /// </summary>
        public virtual Term getTerm() {
            return this;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute("net.sf.saxon.trans.XPathException")]
        [IKVM.Attributes.ThrowsAttribute("net.sf.saxon.type.MissingComponentException")]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                161, 215, 103, 103, 127, 1, 103, 98, 104})]
        public virtual void serialize(SchemaModelSerializer serializer) {
            // Writes an element named after the compositor and lets each raw particle serialize
            // itself inside it, in list order.
            string compositor = getCompositorName();
            serializer.startElement(compositor);
            java.util.Iterator iter = getParticles().iterator();
            while (iter.hasNext()) {
                Particle particle = ((Particle)(iter.next()));
                particle.serializeParticle(serializer);
            }
            serializer.endElement();
        }
        
        /// <summary>
        /// Answers a property-name lookup for the group it was created with.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        [IKVM.Attributes.EnclosingMethodAttribute(null, "getComponentAsFunction", "()Lnet.sf.saxon.om.Function;")]
        internal class ComponentAccessor : java.lang.Object, net.sf.saxon.expr.Callable {
            
            /// <summary>
            /// The group whose properties are returned. It is set once in the constructor.
            /// </summary>
            [IKVM.Attributes.ModifiersAttribute(IKVM.Attributes.Modifiers.Synthetic | IKVM.Attributes.Modifiers.Final)]
            internal ModelGroup owner;
            
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [IKVM.Attributes.LineNumberTableAttribute(594)]
            internal ComponentAccessor(ModelGroup group) : 
                    base() {
                owner = group;
            }
            
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            [IKVM.Attributes.ThrowsAttribute("net.sf.saxon.trans.XPathException")]
            [IKVM.Attributes.SignatureAttribute("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/Sequenc" +
                "e<*>;")]
            [IKVM.Attributes.LineNumberTableAttribute(new byte[] {
                    161, 226, 110, 159, 122, 157, 142, 159, 9, 103, 
                    127, 10, 111, 98, 138})]
            public virtual net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments) {
                // Only the first item of the first argument is read. Its string value selects the
                // property.
                string property = arguments[0].head().getStringValue();
                switch (property) {
                    case "class":
                    {
                        return new net.sf.saxon.value.StringValue(java.lang.CharSequence.Cast("Model Group"));
                    }

                    // Returns the group object itself, wrapped as an external object value.
                    case "implementation":
                    {
                        return new net.sf.saxon.value.ObjectValue(owner);
                    }

                    case "compositor":
                    {
                        net.sf.saxon.value.StringValue.__clinit();
                        string compositor = owner.getCompositorName();
                        return new net.sf.saxon.value.StringValue(java.lang.CharSequence.Cast(compositor));
                    }

                    case "particles":
                    {
                        // Each particle contributes its own component function, in raw list order.
                        // An empty group yields an empty sequence.
                        java.util.ArrayList functions = new java.util.ArrayList();
                        java.util.Iterator iter = owner.getParticles().iterator();
                        while (iter.hasNext()) {
                            Particle particle = ((Particle)(iter.next()));
                            functions.@add(particle.getComponentAsFunction());
                        }
                        return net.sf.saxon.value.SequenceExtent.makeSequenceExtent(functions);
                    }

                    // An unknown property name returns an empty sequence rather than raising an
                    // error.
                    default:
                    {
                        return net.sf.saxon.value.EmptySequence.getInstance();
                    }
                }
            }
        }
    }
}
