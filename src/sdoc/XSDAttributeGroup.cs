using System;

using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.config;
using com.weldelia.schema;
using net.sf.saxon;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;

namespace com.weldelia.sdoc {
	/// <summary>Handler for xs:attributeGroup elements in schema
	/// </summary>

	public class XSDAttributeGroup:SchemaElement {
		/// <summary>The attribute group declaration redefined by this one, or null if this is not a redefinition
		/// </summary>
		internal AttributeGroupDecl redefinedAttributeGroup;
		private AttributeGroupDecl attributeGroupDecl;
		private AttributeGroupReference attributeGroupReference;
		/// <summary>
		/// True only after a ref attribute has been resolved without error. If the ref cannot be
		/// resolved, this element is treated as a declaration by validate.
		/// </summary>
		private bool isRef = false;
		private bool isRedefinition;

		/// <summary>
		/// Content-model tables used by checkContentModel. Row i lists the permitted child terms in
		/// state i, and the matching targets row gives the next state for each term.
		/// </summary>
		private static readonly int[][] stateTerms;
		private static readonly int[][] stateTargets;
		private static readonly int[] state0terms;
		private static readonly int[] state0targets;
		private static readonly int[] state1terms;
		private static readonly int[] state1targets;
		private static readonly int[] state2terms;
		private static readonly int[] state2targets;
		private static readonly int[] state3terms;
		private static readonly int[] state3targets;

		/// <summary>Default constructor
		/// 
		/// </summary>
		[LineNumberTable(new byte[] {
			159, 191, 232, 45, 231, 69, 231, 69, 167, 
			231, 71
		}
		)]
		public XSDAttributeGroup():base() {
			redefinedAttributeGroup = null;
			attributeGroupDecl = null;
			attributeGroupReference = null;
			isRef = false;
		}

        ///<summary>
        /// Get the attribute group reference defined by this xsd:attributeGroup element (if it is a reference)
        ///</summary>
        ///
        /// <exception cref="net.sf.saxon.type.SchemaException">if any XSD error found</exception>

        [ThrowsAttribute(new string[]{"net.sf.saxon.type.SchemaException"})]
		public virtual AttributeGroupReference getAttributeGroupReference() {
            return attributeGroupReference;
		}

		/// <summary> Defensively scan the subcomponents of an attribute group to check if this group
		/// contains any self-references. If such a self-reference is found, the construct is
		/// required to be a redefinition; a new name is allocated and used to create the version
		/// of the redefined attribute group that is referenced within the new definition.
		/// </summary>
		/// <param name="iter">an iterator over the XSDAttributeGroupRef children of this
		/// XSDAttributeGroupDecl element
		/// </param>
		/// <param name="fp">indicates the fingerprint of the parent attribute group that is being
		/// checked for self-references
		/// </param>
		/// <param name="currentlyRedefinedAttributeGroup">the attribute group currently being redefined (or null, if no
		/// redefinition is currently active)
		/// </param>
		/// <returns> the redefined element declaration with the given fingerprint
		/// </returns>
		/// <throws>SchemaException if more than one such reference is (erroneously) found.</throws>
		[LineNumberTable(new byte[] {
			160, 165, 103, 113, 113, 98, 107, 109, 109, 102, 
			255, 45, 73, 109, 104, 112, 127, 7, 114, 104, 
			102, 223, 45, 111, 104, 167, 104, 139, 101
		}
		)]
		[ThrowsAttribute(new string[]{"net.sf.saxon.type.SchemaException"})]
		private AttributeGroupDecl patchUpSelfReferences(java.util.Iterator iter, int fp, AttributeGroupDecl currentlyRedefinedAttributeGroup) {
			SingleNamespaceSchema thisSchema = getSchema();
			// Assumes the parent is an xs:redefine. The casts throw if this is called on any other
			// element.
			SingleNamespaceSchema redefinedSchema = ((XSDRedefine) getParent()).getRedefinedSchema();
			SingleNamespaceSchema externalSchema = ((XSDRedefine) getParent()).getExternalSchema();
			AttributeGroupDecl car = currentlyRedefinedAttributeGroup;
			while (iter.hasNext()) {
				AttributeGroupReference ref_Renamed = (AttributeGroupReference) iter.next();
				// Only a reference whose fingerprint equals the group's own name counts as a
				// self-reference.
				if (ref_Renamed.getFingerprint() == fp) {
					// car is already set when a self-reference was found earlier in this scan or
					// in an outer call. A second self-reference is therefore an error.
					if (car != null) {
						error("Redefined attribute group " + net.sf.saxon.trans.Err.wrap(redefinedSchema.getNamePool().getDisplayName(fp)) + " contains more than one reference to itself");
					}
					else {
						// if found, rename the attribute group reference within the definition (only), also
						// renaming the redefined attribute group
						
						string targetNS = getXSDSchema().getTargetNamespace();
						NamePool pool = getNamePool();
						string local = pool.getLocalName(ref_Renamed.getFingerprint());
						// The hash code of the reference object is appended to make a new local
						// name that is unlikely to clash with user-declared names. For example,
						// "attrs" might become "attrs_12345".
						string newLocal = local + "_" + ref_Renamed.GetHashCode();
						int newnc = pool.allocate("", targetNS, newLocal);
						car = externalSchema.getAttributeGroup(fp);
						if (car == null) {
							error("Attribute group " + net.sf.saxon.trans.Err.wrap(thisSchema.getNamePool().getDisplayName(fp))
							 + " is not defined in the schema being redefined");
							return null;
						}
						
						// Only the fingerprint bits are stored on the reference, while the
						// declaration gets the full name code.
						ref_Renamed.setFingerprint(newnc & NamePool.FP_MASK);
						car.setNameCode(newnc);
						redefinedSchema.addAttributeGroup(car);
						
						// recursively check contents of the redefined attribute group
						java.util.Iterator iter2 = car.getLocalAttributeGroupReferences();
						// The renamed original group may itself contain a reference to the same
						// fingerprint. Passing car as the current group turns any such reference
						// into the "more than one reference" error.
						car = patchUpSelfReferences(iter2, fp, car);
					}
				}
			}
			
			return car;
		}

		/// <summary>Handle an xs:attributeGroup element in the schema
		/// </summary>
		/// <exception cref="net.sf.saxon.type.SchemaException">if any XSD error found
		/// 
		/// </exception>
		[LineNumberTable(new byte[] {
			10, 180, 103, 107, 119, 104, 140, 113, 134, 193, 
			223, 10, 229, 61, 98, 109, 129, 118, 108, 108, 
			101, 119, 104, 108, 113, 102, 193, 223, 10, 229, 
			61, 98, 109, 161, 103, 119, 236, 69, 102
		}
		)]
		[ThrowsAttribute(new string[]{"net.sf.saxon.type.SchemaException"})]
		public override void  prepareAttributes() {
			// Must be set before postValidate, which relies on it to decide whether redefinition
			// handling runs.
			isRedefinition = getParent() is XSDRedefine;
			AttributeCollection atts = getAttributeList();
			if (isTopLevel()) {
				
				string[] array = new string[] {"id", "name"};
				string[] allowed = array;
				allowAttributes(atts, allowed);
				requireAttribute(atts, "name");
				string name = atts.getValue("", "name");
				// A missing name has already been reported by requireAttribute. Returning early
				// leaves attributeGroupDecl null and skips processId.
				if (name == null) {
					return ;
				}
				
				int nameCode;
				try {
					// The second argument's meaning comes from getNameCode. A failure is turned
					// into a reported error and leaves attributeGroupDecl null.
					nameCode = getNameCode(name, 1);
					attributeGroupDecl = new AttributeGroupDecl((EnterpriseConfiguration) getConfiguration());
					attributeGroupDecl.setLocator(this);
					attributeGroupDecl.setNameCode(nameCode);
				}
				catch (net.sf.saxon.type.SchemaException err) {
					error(err.getMessage());
					return ;
				}
			}
			else {
				
				string[] array = new string[] {"id", "ref"};
				string[] allowed = array;
				allowAttributes(atts, allowed);
				requireAttribute(atts, "ref");
				string name = atts.getValue("", "ref");
				if (name == null) {
					return;
				}
				
				int nameCode;
				try {
					// References resolve to a fingerprint, not a full name code. On failure isRef
					// stays false and no reference is created.
					nameCode = this.getFingerprint(name, 0);
					isRef = true;
					attributeGroupReference = new AttributeGroupReference((EnterpriseConfiguration) getConfiguration(), nameCode);
					attributeGroupReference.setLocator(this);
				}
				catch (net.sf.saxon.type.SchemaException err) {
					error(err.getMessage());
					return;
				}
			}
			
			processId();
		}
		
		
		/// <summary>Ask whether this is a reference to an attribute group defined elsewhere </summary>
		/// <returns>true if this is a reference
		/// 
		/// </returns>
		public virtual bool isReference() {
			return isRef;
		}

        ///<summary>
        /// Get the attribute group declaration defined by this xsd:attributeGroup element (if it is a declaration)
        ///</summary>
        ///
        /// <exception cref="net.sf.saxon.type.SchemaException">if any XSD error found</exception>

        [ThrowsAttribute(new string[]{"net.sf.saxon.type.SchemaException"})]
        public virtual AttributeGroupDecl getAttributeGroupDecl() {
            return attributeGroupDecl;
        }

        ///<summary>
        /// Validate this element
        ///</summary>
        ///
        /// <exception cref="net.sf.saxon.type.SchemaException">if any XSD error found</exception>

        [LineNumberTable(new byte[] {96, 107, 139, 144})]
		[ThrowsAttribute(new string[]{"net.sf.saxon.type.SchemaException"})]
		public override void  validate(SchemaCompiler compiler) {
			// A reference may contain only an annotation. A declaration's children are checked
			// against the state tables instead.
			if (isRef) {
				checkOnlyChildIsAnnotation();
			}
			else {
				checkContentModel(XSDAttributeGroup.stateTerms, XSDAttributeGroup.stateTargets);
			}
		}

		/// <summary>
		/// Every state is accepted as an end state, so an attribute group with no children is
		/// valid.
		/// </summary>
		protected internal override bool isFinalState(int state) {
			return true;
		}

        ///<summary>
        /// Build the attribute group from the children of this element, and handle any redefinition
        ///</summary>
        ///
        /// <exception cref="net.sf.saxon.type.SchemaException">if any XSD error found</exception>

        [LineNumberTable(new byte[] {160, 75, 136, 108, 102, 133, 167, 112, 108, 107, 140, 165, 112, 109, 114, 108, 177, 173, 133, 112, 109, 107, 141, 165, 208, 101, 107, 114, 114, 110, 129, 109, 115, 223, 27, 131, 107, 139, 191, 0, 135, 249, 70, 116, 103, 159, 44, 131, 104, 109, 148, 141})]
		[ThrowsAttribute(new string[]{"net.sf.saxon.type.SchemaException"})]
		public override void  postValidate(SchemaCompiler compiler) {
			net.sf.saxon.om.AxisIterator kids = iterateAxis(Axis.CHILD);
			// Children are processed in document order, so attribute uses and group references are
			// added in the order they appear.
			for (NodeInfo curr = (NodeInfo) kids.next(); curr != null; curr = (NodeInfo) kids.next()) {
				string local = curr.getLocalPart();
				if (java.lang.String.instancehelper_equals("anyAttribute", (object) local)) {
					AttributeWildcard awild = ((XSDAnyAttribute) curr).getWildcard();
					if (attributeGroupDecl != null) {
						// It's null for the redefinition component
						attributeGroupDecl.setAnyAttribute(awild);
					}
					
				}
				else if (java.lang.String.instancehelper_equals("attribute", (object) local)) {
					AttributeUse au = ((XSDAttribute) curr).getAttributeUse();
					if (attributeGroupDecl != null && au != null) {
						// A prohibited use is dropped from the group with only a warning.
						if (au.isProhibited()) {
							compiler.warning("Specifying use=\'prohibited\' within an attribute group has no effect", this);
						}
						else {
							attributeGroupDecl.addAttributeUse(au);
						}
					}
				}
				else if (java.lang.String.instancehelper_equals("attributeGroup", (object) local)) {
					AttributeGroupReference ref_Renamed = ((XSDAttributeGroup) curr).getAttributeGroupReference();
					if (attributeGroupDecl != null) {
						// It's null for the redefinition component
						attributeGroupDecl.addAttributeGroupReference(ref_Renamed);
					}
				}
				else if (java.lang.String.instancehelper_equals("annotation", (object) local)) {
					// no action
				}
			}
			if (isRedefinition) {
				SingleNamespaceSchema ext = ((XSDRedefine) getParent()).getExternalSchema();
				SingleNamespaceSchema red = ((XSDRedefine) getParent()).getRedefinedSchema();
				// A null schema here means an error has already been reported. Stopping avoids
				// further errors that would only follow from it.
				if (ext == null || red == null) {
					// there was an error during schema calculations
					return ;
				}
				
				string redNS = red.getTargetNamespace();
				EnterpriseConfiguration config = (EnterpriseConfiguration) getSchema().getConfiguration();
				// Components in a namespace that has already been used for validation or
				// compilation cannot change, so the redefinition is refused.
				if (config.isSealedNamespace(redNS)) {
					error("It is not possible to redefine schema components in namespace " + redNS + " because components in this namespace have already been used " + " for validating instance documents, or for compiling queries or stylesheets");
					return ;
				}
				
				if (isRef) {
					error("An attribute group redefinition must not be a reference");
				}
				if (attributeGroupDecl == null) {
					// already reported as an error
					return ;
				}
				
				// A group that refers to itself finds the original through the self-reference.
				// Otherwise the original is looked up by the same name below.
				AttributeGroupDecl car = patchUpSelfReferences(attributeGroupDecl.getLocalAttributeGroupReferences(), attributeGroupDecl.getFingerprint(), null);
				// The redefinition level is one above the level of the group being redefined. For
				// example, redefining a level-0 original gives level 1.
				if (car != null) {
					// component does contain a reference to itself
					attributeGroupDecl.setRedefinitionLevel(car.getRedefinitionLevel() + 1);
				}
				else {
					AttributeGroupDecl carOriginal = ext.getAttributeGroup(attributeGroupDecl.getFingerprint());
					if (carOriginal == null) {
						error("Attribute group " + net.sf.saxon.trans.Err.wrap(attributeGroupDecl.getDisplayName()) + " is not defined in the schema being redefined");
						return ;
					}
					
					redefinedAttributeGroup = carOriginal;
					attributeGroupDecl.setRedefinedAttributeGroupDecl(carOriginal);
					attributeGroupDecl.setRedefinitionLevel(carOriginal.getRedefinitionLevel() + 1);
				}
				// The new declaration replaces the entry under the original name in the redefined
				// schema.
				red.addAttributeGroup(attributeGroupDecl);
			}
		}
		
		/// <summary>Ask whether this declaration redefines an attribute group declaration in the schema
		/// that it redefines
		/// </summary>
		/// <returns>the attribute group being redefined
		/// 
		/// </returns>
		public virtual AttributeGroupDecl getRedefinedAttributeGroup() {
			return redefinedAttributeGroup;
		}

		[LineNumberTable(new byte[] {
			159, 103, 69, 191, 12, 155, 107, 139, 159, 4, 
			151, 159, 4, 151, 159, 12
		}
		)]
		static XSDAttributeGroup() {
			SchemaElement.ml();
			// In state 0 an annotation (578) may come first, moving to state 3. The other three
			// terms are allowed there as in the states that follow.
			state0terms = new int[] {580, 584, 585, 578};
			state0targets = new int[] {1, 2, 2, 3};
			// Nothing may follow the term that leads to state 1.
			state1terms = new int[0];
			state1targets = new int[0];
			state2terms = new int[] {580, 584, 585};
			state2targets = new int[] {1, 2, 2};
			state3terms = new int[] {580, 584, 585};
			state3targets = new int[] {1, 2, 2};
			stateTerms = new int[][] {state0terms, state1terms, state2terms, state3terms};
			stateTargets = new int[][] {state0targets, state1targets, state2targets, state3targets};
		}
	}
}
