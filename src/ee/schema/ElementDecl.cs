/*
 * Models one XML Schema element declaration, global or local, from parsing through compile-time
 * checks to its exposure as an XPath function item and its serialized form. Setters fill in the
 * name, type reference, flags, value constraint, identity-constraint references and
 * substitution-group heads, most of them as unresolved references. fixup then resolves the
 * references to heads and types, and fixupSubstitutionGroup walks the head chain with
 * lookForCycles, adding every transitive member to every head through addSubstitutionGroupMember.
 * validate checks the resolved type, value constraints, derivations from heads and type
 * alternatives, and the identity-constraint kinds. The validation and fixup statuses inherited
 * from SchemaStructure stop repeated or re-entrant work.
 */
using System;

namespace com.weldelia.ee.schema
{
	
	
	/// <summary>An ElementDeclaration (which may be an inline declaration nested inside a complex
	/// type) </summary>
	public class ElementDecl : SchemaStructure, UserSchemaComponent, net.sf.saxon.type.SchemaComponent, SerializableSchemaComponent, ComponentWithValueConstraint, net.sf.saxon.type.SchemaDeclaration, Term
	{
		/// <summary>
		/// Bit set of disallowed substitutions, compared with type derivation methods in
		/// isValidlySubstitutable; the bit tested as 16 is reported as "substitution".
		/// </summary>
		private int block;
		/// <summary>
		/// Set only for local declarations nested in a named model group; read by the "scope"
		/// property when there is no containing complex type.
		/// </summary>
		private ModelGroupDefinition containingModelGroup;
		private UserComplexType containingComplexType;
		/// <summary>
		/// IdentityConstraintReference objects. The constructor creates this list and nothing sets
		/// it to null, so the loops over it never need a null check.
		/// </summary>
		private java.util.List constraintRefs;
		/// <summary>
		/// Bit set of derivations this declaration forbids to substitution-group members; reported
		/// as its substitution group exclusions and passed to the derivation checks made by other
		/// declarations.
		/// </summary>
		private int finalProhibitions;
		private ValueConstraint valueConstraint;
		private bool @global;
		private bool abstractElement;
		private net.sf.saxon.om.StructuredQName elementName;
		/// <summary>
		/// The value -1 is also what getTypeFingerprint returns when there is no type, so equals
		/// and hashCode still work before names are set.
		/// </summary>
		private int fingerprint = -1; // has no fingerprint until names known
		private net.sf.saxon.om.NamespaceResolver namespaceResolver;
		private bool nillable;
		/// <summary>
		/// References to the heads this element may substitute for. It stays null until
		/// addSubstitutionGroupHead is first called, and every reader tests for null.
		/// </summary>
		private java.util.List substitutionGroupOwners;
		/// <summary>
		/// Starts as a list; addSubstitutionGroupMember swaps it for a HashSet once it holds more
		/// than ten entries, so insertion order is not kept after that.
		/// </summary>
		private java.util.Collection substitutionGroupMembers = new java.util.ArrayList();
		private string targetNamespace;
		private TypeReference typeReference;
		/// <summary>
		/// Complex types whose content models refer to this element. When a new substitution-group
		/// member arrives, these types are recompiled so that they accept it.
		/// </summary>
		private java.util.Collection complexTypesUsingThisElement = new java.util.ArrayList();
		private java.util.List typeAlternatives; // There may or may not be type alternatives
		/// <summary>
		/// Compared in isSameDeclaration, so two declarations with the same name but different
		/// generated ids are not treated as the same.
		/// </summary>
		private string generatedId;
		
		/// <summary>
		/// The resulting function item has arity 1: it takes a property name and answers through
		/// getElementProperty.
		/// </summary>
		public virtual net.sf.saxon.om.Function getComponentAsFunction()
		{
			net.sf.saxon.expr.Callable c1 = new ElementPropertyFunction(this);
			return new net.sf.saxon.functions.CallableFunction(1, c1, net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
		}
		/// <summary>
		/// A non-null list always holds at least one alternative, because addTypeAlternative
		/// creates the list and then adds to it at once.
		/// </summary>
		public virtual bool hasTypeAlternatives()
		{
			return typeAlternatives != null;
		}
		public virtual int getFingerprint()
		{
			return fingerprint;
		}
		
		/// <summary>
		/// With no type reference the declared type is xs:anyType. A target that is still a parsed
		/// SimpleTypeDefinition is unwrapped to its simple type, and the result is written back to
		/// the reference, so later calls skip the unwrapping.
		/// </summary>
		public virtual net.sf.saxon.type.SchemaType getType()
		{
			if (typeReference == null)
			{
				return net.sf.saxon.type.AnyType.getInstance();
			}
			net.sf.saxon.type.SchemaType st = (net.sf.saxon.type.SchemaType) typeReference.getTarget();
			if (st is com.weldelia.ee.schema.sdoc.SimpleTypeDefinition)
			{
				st = ((com.weldelia.ee.schema.sdoc.SimpleTypeDefinition) st).getSimpleType();
				typeReference.setTarget((UserSimpleType) st);
			}
			return st;
		}
		
		public virtual string getDisplayName()
		{
			return elementName.getDisplayName();
		}
		/// <param name="other">The element declaration to compare with this one
		/// </param>
		/// <returns> true if the two element declarations have the same type table.
		/// </returns>
		/// <exception cref="net.sf.saxon.type.MissingComponentException"></exception>
		public virtual bool hasSameTypeTable(ElementDecl other)
		{
			// Identical declarations need no further checks; this also covers an object compared
			// with itself.
			if (isSameDeclaration(other))
			{
				return true;
			}
			// Two declarations without alternatives have equal (empty) tables, whatever their
			// declared types. If only one of them has alternatives the tables differ.
			if (typeAlternatives == null && other.typeAlternatives == null)
			{
				return true;
			}
			if (typeAlternatives == null || other.typeAlternatives == null)
			{
				return false;
			}
			if (typeAlternatives.size() != other.typeAlternatives.size())
			{
				return false;
			}
			// Only reached when both tables have the same number of alternatives; the declared
			// types must also match, because they act as the fallback type.
			if (!getType().isSameType(other.getType()))
			{
				return false;
			}
			// Alternatives are compared by position, so the same alternatives in a different order
			// count as different tables.
			for (int i = 0; i < typeAlternatives.size(); i++)
			{
				TypeAlternative ta0 = (TypeAlternative) typeAlternatives.get(i);
				TypeAlternative ta1 = (TypeAlternative) other.typeAlternatives.get(i);
				net.sf.saxon.sxpath.XPathExpression c0 = ta0.getCondition();
				net.sf.saxon.sxpath.XPathExpression c1 = ta1.getCondition();
				// Either both alternatives have a test or neither does; a test and no test never
				// match.
				if ((c0 == null ? 0 : 1) != (c1 == null ? 0 : 1))
				{
					return false;
				}
				if (c0 != null && !c0.getInternalExpression().isEqual(c1.getInternalExpression()))
				{
					return false;
				}
				if (!java.lang.String.instancehelper_equals(ta0.getDefaultElementNamespace(), ta1.getDefaultElementNamespace()))
				{
					return false;
				}
				if (!java.lang.String.instancehelper_equals(ta0.getBaseURI(), ta1.getBaseURI()))
				{
					return false;
				}
				if (!ta0.getSchemaType().isSameType(ta1.getSchemaType()))
				{
					return false;
				}
				// Namespace contexts must bind the same URIs. First every prefix of the second
				// alternative must be among the prefixes of the first, then every prefix of the
				// first must resolve to the same URI in both.
				java.util.HashSet prefixes = new java.util.HashSet();
				for (java.util.Iterator iter = ta0.getNamespaceContext().iteratePrefixes(); iter.hasNext(); )
				{
					string prefix = (string) iter.next();
					prefixes.add(prefix);
				}
				for (java.util.Iterator iter = ta1.getNamespaceContext().iteratePrefixes(); iter.hasNext(); )
				{
					string prefix = (string) iter.next();
					if (!prefixes.contains(prefix))
					{
						return false;
					}
				}
				for (java.util.Iterator iter = prefixes.iterator(); iter.hasNext(); )
				{
					string prefix = (string) iter.next();
					if (!java.lang.String.instancehelper_equals(ta0.getNamespaceContext().getURIForPrefix(prefix, false), ta1.getNamespaceContext().getURIForPrefix(prefix, false)))
					{
						return false;
					}
				}
			}
			return true;
		}
		public virtual bool isGlobal()
		{
			return @global;
		}
		/// <returns> the members of the substitution group
		/// </returns>
		public virtual java.util.Collection getSubstitutionGroupMembers()
		{
			return substitutionGroupMembers;
		}
		public virtual net.sf.saxon.om.StructuredQName getComponentName()
		{
			return elementName;
		}
		/// <returns> if a "fixed" value exists, return it, otherwise null
		/// </returns>
		public virtual ValueConstraint getFixedValueConstraint()
		{
			return ComponentWithValueConstraint.__DefaultMethods.getFixedValueConstraint(this);
		}
		public virtual ValueConstraint getValueConstraint()
		{
			return valueConstraint;
		}
		/// <summary>
		/// Subclasses of SchemaComponent can override the fixup() method in order to perform any checking of validations that
		/// need to be done on a construct-by construct basis.  The fixup() method for a component is not allowed to have ANY
		/// external side effects, other than setting error conditions.  In particular, fixup() is not allowed to set any
		/// properties on another schema component, nor is it allowed to traverse untrusted external data structures. Post-fixup
		/// validation, which is what typically takes place at the end of SchemaDocument.validate(), is allowed to perform checks
		/// that involve more than one schema component.
		/// <p>For the time being, fixup() should also avoid actions that have a side-effect such as creating new components, because
		/// this can upset the ordering of fixup/validate.</p>
		/// </summary>
		
		public override bool fixup(SchemaCompiler compiler)
		{
			// Used as a running AND of the fixup results of owners, the type and the alternatives.
			// Once a check fails the value stays 0, but the loops still run so that every
			// reference is visited.
			int fixedUp = 1;
			if (getFixupStatus() == net.sf.saxon.type.SchemaComponent.ValidationStatus.UNVALIDATED)
			{
				// Marking this declaration VALIDATING before recursing into the heads means that a
				// re-entrant call through a cycle of heads skips the checks and returns true, and
				// the recursion ends.
				setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATING);
				if (substitutionGroupOwners != null)
				{
					for (java.util.Iterator iter = substitutionGroupOwners.iterator(); iter.hasNext(); )
					{
						ComponentReference owner = (ComponentReference) iter.next();
						// A head that cannot be resolved makes this declaration INVALID at once;
						// later calls then return false through the INVALID branch.
						ElementDecl eltOwner = (ElementDecl) PreparedSchema.validateReference(owner, compiler, false);
						if (eltOwner == null)
						{
							setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
							return false;
						}
						fixedUp &= eltOwner.fixup(compiler) == true ? 1 : 0;
					}
				}
				// Dangling type references are skipped here; validate tries to resolve them.
				if (typeReference != null && !typeReference.isDangling())
				{
					net.sf.saxon.type.SchemaType s = (net.sf.saxon.type.SchemaType) PreparedSchema.validateReference(typeReference, compiler, false);
					if (s == null)
					{
						setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
						return false;
					}
					if (s is UserSchemaComponent)
					{
						fixedUp &= ((UserSchemaComponent) s).fixup(compiler) == true ? 1 : 0;
					}
				}
				if (hasTypeAlternatives())
				{
					for (java.util.Iterator iter = getTypeAlternatives().iterator(); iter.hasNext(); )
					{
						TypeAlternative alternative = (TypeAlternative) iter.next();
						fixedUp &= alternative.fixup(compiler) == true ? 1 : 0;
					}
				}
				// Resolution failures are ignored here; validate resolves these references again
				// and reports any that still fail.
				for (java.util.Iterator iter = constraintRefs.iterator(); iter.hasNext(); )
				{
					IdentityConstraintReference constraintRef = (IdentityConstraintReference) iter.next();
					constraintRef.tryToResolve(compiler);
				}
			}
			else if (getFixupStatus() == net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID)
			{
				return false;
			}
			// Also reached when the checks were skipped; fixedUp is then still 1.
			setFixupStatus(fixedUp == 0?net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID:net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATED);
			return fixedUp != 0;
		}
		
		/// <summary>Test if this element can be substituted for a given element<br></br></summary>
		/// <param name="head">the head element of a substitution group<br></br></param>
		/// <returns> an error message explaining why this element cannot be substituted for the
		/// head element, or null if it can</returns>
		/// <exception cref="net.sf.saxon.type.MissingComponentException"></exception>
		private string isValidlySubstitutable(ElementDecl head)
		{
			// The head's block set is the starting set of blocking bits; the blocks of the base
			// types met on the walk below are added to it.
			int blockset = head.getBlock();
			// Every element can substitute for itself, whatever its block setting.
			if (this == head)
			{
				return null;
			}
			if ((blockset & 16) != 0)
			{
				// not substitutable because of blocking constraint
				return "substitution has been blocked";
			}
			
			// this is in the substitution group only if there is a chain of substitution group
			// affiliations between this and the head.
			bool inGroup = false;
			// Work set for a search up the chain of heads. Example: C has head B and B has head A;
			// testing C against A goes from {C} to {B} to {A}, finds the head and sets inGroup.
			java.util.HashSet td = new java.util.HashSet(4);
			td.add(this);
			while (!td.isEmpty())
			{
				if (td.contains(head))
				{
					inGroup = true;
					break;
				}
				// Takes any one element of the set, removes it and adds its own heads, so the
				// search runs along every branch of multiple head affiliations.
				ElementDecl candidate = (ElementDecl) td.iterator().next();
				td.remove(candidate);
				td.addAll(candidate.getSubstitutionGroupOwners());
			}
			if (!inGroup)
			{
				return "element declaration is not a member of the substitution group";
			}
			int derivationMethod = 0;
			int blockingConstraint = blockset;
			net.sf.saxon.type.SchemaType type = getType();
			net.sf.saxon.type.SchemaType headType = head.getType();
			if (headType == null)
			{
				headType = net.sf.saxon.type.AnyType.getInstance();
			}
			
			// The types themselves should also be validly derived
			while (type != null && type != net.sf.saxon.type.AnyType.getInstance())
			{
				if (type.isSameType(headType))
				{
					break;
				}
				else
				{
					derivationMethod |= type.getDerivationMethod();
					type = type.getBaseType();
					blockingConstraint |= type.getBlock();
				}
			}
			// A derivation method used anywhere on the path that is also blocked by the head or by
			// a base type on the path makes the substitution invalid.
			if ((derivationMethod & blockingConstraint) != 0)
			{
				return "required type derivation method (extension or restriction) has been blocked";
			}
			return null;
		}
		
		public virtual string getName()
		{
			return elementName.getLocalPart();
		}
		/// <exception cref="net.sf.saxon.type.MissingComponentException"></exception>
		public virtual java.util.Set getSubstitutionGroupOwners()
		{
			// Builds a new set of resolved head declarations on each call, so callers can change
			// it freely; with no heads it returns an empty set, never null.
			if (substitutionGroupOwners != null)
			{
				java.util.HashSet s = new java.util.HashSet(substitutionGroupOwners.size());
				for (java.util.Iterator iter = substitutionGroupOwners.iterator(); iter.hasNext(); )
				{
					SimpleComponentReference auRef = (SimpleComponentReference) iter.next();
					s.add((ElementDecl) auRef.getTarget());
				}
				return s;
			}
			return java.util.Collections.emptySet();
		}
		public virtual string getTargetNamespace()
		{
			return targetNamespace;
		}
		/// <summary>Add a member to the set of elements in the same substitution-group affiliation</summary>
		/// <param name="member">the member of the substitution-group
		/// </param>
		/// <param name="compiler"></param>
		/// <exception cref="net.sf.saxon.type.SchemaException">If the requirements of the unique Particle Attribution constraint,
		/// or the Substitution group consistency guarantee are violated.</exception>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public virtual void addSubstitutionGroupMember(ElementDecl member, SchemaCompiler compiler)
		{
			// A member already present is ignored. This includes the element itself, which
			// setElementName adds.
			if (!substitutionGroupMembers.contains(member))
			{
				com.weldelia.config.EnterpriseConfiguration config = getConfiguration();
				if (member != this)
				{
					// fixup the member first
					// if the member has failed to fixup, then don't process substitutability, return to
					// the caller and let them complain.
					
					if (!member.fixup(compiler))
					{
						return ;
					}
					
					// this node cannot function as the head of a substitution group unless there is a valid derivation method
					
					string msg = member.isValidlySubstitutable(this);
					if (msg != null)
					{
						// check whether it can be substituted for any of the owners of this element
						
						int xsdCheck11SubstitutionError = 0;
						// Only under XSD version 11 and only for a blocked derivation does this
						// become a hard error; every other case, and every case in other versions,
						// produces only a warning.
						if (compiler.getConfiguration().getXsdVersion() == 11 && java.lang.String.instancehelper_startsWith(msg, "required type derivation method"))
						{
							xsdCheck11SubstitutionError = 1;
						}
						string elementName = member.getDisplayName();
						string detail = new java.lang.StringBuilder().append("Element ").append(net.sf.saxon.trans.Err.wrap(elementName, 1)).append(" cannot participate in the substitution group of element ").append(net.sf.saxon.trans.Err.wrap(getName(), 1)).append(": ").append(msg).toString();
						// Looks for a head of this head that the member could substitute for, and
						// adds it as a hint to the message. If a head cannot be resolved the hint
						// is left out and the message is otherwise unchanged.
						try
						{
							java.util.Set s = getSubstitutionGroupOwners();
							for (java.util.Iterator iter = s.iterator(); iter.hasNext(); )
							{
								ElementDecl e = (ElementDecl) iter.next();
								if (member.isValidlySubstitutable(e) == null)
								{
									detail = new java.lang.StringBuilder().append(detail).append(". However, element ").append(net.sf.saxon.trans.Err.wrap(elementName, 1)).append(" can substitute for element ").append(net.sf.saxon.trans.Err.wrap(e.getDisplayName(), 1)).toString();
									break;
								}
							}
						}
						catch (net.sf.saxon.type.MissingComponentException)
						{
						}
						if (xsdCheck11SubstitutionError != 0)
						{
							compiler.error(detail, member);
							throw new net.sf.saxon.type.SchemaException("Disallowed substitution group membership");
						}
						compiler.warning(detail, member);
						return ;
					}
				}
				// The target namespace of the members must be the same as the head
				// but I argue that this is a static error on the head, not on its members!
				if (member != this && config.isSealedNamespace(getTargetNamespace()))
				{
					string error = new java.lang.StringBuilder().append("It is not possible to add to the substitution group of element ").append(getName()).append(" in namespace '").append(getTargetNamespace()).append("', because the schema for that namespace has already been used for validating instance documents, or for compiling queries or stylesheets").toString();
					net.sf.saxon.type.SchemaException e = new net.sf.saxon.type.SchemaException(error);
					e.setLocator(member);
					throw e;
				}
				substitutionGroupMembers.add(member);
				// A linear contains test is cheap while the collection is small; beyond ten
				// entries a hash set keeps later membership tests fast.
				if (substitutionGroupMembers.size() > 10)
				{
					// if set becomes too large, change its implementation to an unordered one
					substitutionGroupMembers = new java.util.HashSet(substitutionGroupMembers);
				}
				// the types of the complexTypes referencing the head of the substitution group
				if (member != this)
				{
					for (java.util.Iterator iter = complexTypesUsingThisElement.iterator(); iter.hasNext(); )
					{
						UserComplexType type = (UserComplexType) iter.next();
						type.recompile(compiler);
					}
				}
			}
		}
		
		/// <summary>Check all substitution groups for circularities</summary>
		/// <exception cref="net.sf.saxon.type.SchemaException">if a circularity is found</exception>
		/// <exception cref="net.sf.saxon.type.MissingComponentException"></exception>
		public override void lookForCycles(java.util.Stack references, SchemaCompiler compiler)
		{
			// The stack holds the declarations below this one on the chain being walked. Finding
			// this declaration among them is a cycle; each other entry is added as a member of
			// this head. Example: if C has head B and B has head A, then B receives C, and A
			// receives C and B.
			for (java.util.Iterator iter = references.iterator(); iter.hasNext(); )
			{
				ElementDecl other = (ElementDecl) iter.next();
				if (other == this)
				{
					compiler.error(new java.lang.StringBuilder().append("Element declaration ").append(getDisplayName()).append(" participates in a substitution group whose definition is circular").toString(), this);
					throw new net.sf.saxon.type.SchemaException("Circular definition found");
				}
				addSubstitutionGroupMember(other, compiler);
			}
			if (substitutionGroupOwners != null)
			{
				// fixup(compiler) is NOT called for the head nodes of substitution groups
				references.push(this);
				for (java.util.Iterator iter = substitutionGroupOwners.iterator(); iter.hasNext(); )
				{
					ComponentReference c = (ComponentReference) iter.next();
					// Heads that cannot be resolved are skipped here; fixupSubstitutionGroup has
					// already warned about them.
					c.tryToResolve(compiler);
					if (c.isResolved())
					{
						ElementDecl head = (ElementDecl) c.getTarget();
						head.lookForCycles(references, compiler);
					}
				}
				references.pop();
			}
		}
		
		/// <returns> the typeAlternatives, or null if none present
		/// </returns>
		public virtual java.util.List getTypeAlternatives()
		{
			return typeAlternatives;
		}
		
		/// <summary>
		/// Returns the typed value only when the value constraint is a fixed one; a default value
		/// gives null.
		/// </summary>
		public virtual net.sf.saxon.om.AtomicSequence getFixedValue()
		{
			ValueConstraint vc = getFixedValueConstraint();
			return vc != null?vc.getValue():null;
		}
		
		/// <summary>Validate an atomic value supplied for a fixed or default value for this element, in
		/// accordance with the W3C rules for Elements (though these are almost identical to the rules
		/// for attributes)
		/// </summary>
		/// <param name="type">the actual type of the element
		/// </param>
		/// <param name="formName">either "default" or "fixed"</param>
		/// <param name="compiler"></param>
		/// <exception cref="net.sf.saxon.type.SchemaException">if validation fails</exception>
		private bool validateSimpleValue(net.sf.saxon.type.SchemaType type, string formName, SchemaCompiler compiler)
		{
			net.sf.saxon.type.SchemaType simpleType;
			// Chooses the simple type against which the fixed or default value is checked: the
			// type itself, the content type of a simple-content complex type, or xs:string for
			// mixed content that can be empty. Element-only and empty content are errors.
			if (type.isSimpleType())
			{
				simpleType = (net.sf.saxon.type.SimpleType) type;
			}
			else if (((net.sf.saxon.type.ComplexType) type).isSimpleContent())
			{
				simpleType = ((net.sf.saxon.type.ComplexType) type).getSimpleContentType();
			}
			else if (((net.sf.saxon.type.ComplexType) type).isMixedContent())
			{
				if (!((net.sf.saxon.type.ComplexType) type).isEmptiable())
				{
					compiler.error(new java.lang.StringBuilder().append("An element with mixed content may have a ").append(formName).append(" value only if its type is emptiable").toString(), this);
					return false;
				}
				simpleType = net.sf.saxon.type.BuiltInAtomicType.STRING;
			}
			else
			{
				compiler.error(new java.lang.StringBuilder().append("An element with a ").append(formName).append(" value must have simple or mixed content").toString(), this);
				return false;
			}
			System.Diagnostics.Debug.Assert(simpleType != null);
			// A parsed SimpleTypeDefinition must be validated before its simple type can be used
			// to type the value.
			if (simpleType is com.weldelia.ee.schema.sdoc.SimpleTypeDefinition)
			{
				bool valid = ((com.weldelia.ee.schema.sdoc.SimpleTypeDefinition) simpleType).validate(compiler);
				if (!valid)
				{
					return false;
				}
				simpleType = ((com.weldelia.ee.schema.sdoc.SimpleTypeDefinition) simpleType).getSimpleType();
			}
			// makeTypedValue both checks the lexical value against the chosen type and gives the
			// constraint its typed value, which getFixedValue and getDefaultValue read later.
			if (valueConstraint != null)
			{
				return valueConstraint.makeTypedValue(compiler, (net.sf.saxon.type.SimpleType) simpleType, getNamespaceResolver(), this);
			}
			return true;
		}
		
		/// <returns> if a "default" value exists, return it, otherwise null
		/// </returns>
		public virtual string getDefaultValueLexicalForm()
		{
			return ComponentWithValueConstraint.__DefaultMethods.getDefaultValueLexicalForm(this);
		}
		public virtual int getBlock()
		{
			return block;
		}
		
		public virtual net.sf.saxon.om.NamespaceResolver getNamespaceResolver()
		{
			return namespaceResolver;
		}
		public virtual int getSubstitutionGroupExclusions()
		{
			return finalProhibitions;
		}
		/// <summary>
		/// Compares identity, name fingerprint, generated id, block and exclusions, then the types.
		/// If either side has no type reference the declarations count as the same; an anonymous
		/// type matches only another anonymous type, without comparing their content.
		/// </summary>
		public virtual bool isSameDeclaration(ElementDecl other)
		{
			if (this == other)
			{
				return true;
			}
			if (getFingerprint() != other.getFingerprint())
			{
				return false;
			}
			if (!java.lang.String.instancehelper_equals(generatedId, other.generatedId))
			{
				return false;
			}
			if (getBlock() != other.getBlock())
			{
				return false;
			}
			if (getSubstitutionGroupExclusions() != other.getSubstitutionGroupExclusions())
			{
				return false;
			}
			if (typeReference != null && other.typeReference != null)
			{
				if (typeReference.isAnonymousType())
				{
					return other.typeReference.isAnonymousType();
				}
				// Named types are compared by fingerprint only, not structurally.
				return typeReference.getTargetFingerprint() == other.typeReference.getTargetFingerprint();
			}
			return true;
		}
		public virtual UserComplexType getContainingComplexType()
		{
			return containingComplexType;
		}
		public virtual bool isNillable()
		{
			return nillable;
		}
		public virtual java.util.List getIdentityConstraints()
		{
			return constraintRefs;
		}
		/// <summary>
		/// Returns -1 when no type reference is set; equals and hashCode use this value.
		/// </summary>
		public virtual int getTypeFingerprint()
		{
			if (typeReference != null)
			{
				return typeReference.getTargetFingerprint();
			}
			return - 1;
		}
		public virtual string getFixedValueLexicalForm()
		{
			ValueConstraint vc = getFixedValueConstraint();
			return vc != null?vc.getLexicalForm():null;
		}
		/// <summary>Get the function used to return the value constraint, or null if
		/// there is no value constraint</summary>
		/// <param name="component">a reference to the schema component containing the
		/// value constraint</param>
		/// <returns>the function used to return the value constraint, or null if
		/// there is no value constraint</returns>
		public virtual net.sf.saxon.om.Sequence getValueConstraintAsFunction(ComponentWithValueConstraint component)
		{
			return ComponentWithValueConstraint.__DefaultMethods.getValueConstraintAsFunction(this, component);
		}
		public virtual bool isAbstract()
		{
			return abstractElement;
		}
		public virtual ModelGroupDefinition getContainingModelGroup()
		{
			return containingModelGroup;
		}
		
		// Properties of the element declaration:
		// class, implementation, name, target namespace, type definition, type table, scope,
		// value constraint, nillable, identity-constraint definitions, substitution group affiliations,
		// substitution group exclusions, disallowed substitutions, abstract
		private net.sf.saxon.om.Sequence getElementProperty(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			string localName = arguments[0].head().getStringValue();
			switch (localName)
			{
				case "class":
					return new net.sf.saxon.value.StringValue("Element Declaration");
				case "implementation":
					return new net.sf.saxon.value.ObjectValue(this);
				case "name":
					return new net.sf.saxon.value.StringValue(getName(), net.sf.saxon.type.BuiltInAtomicType.NCNAME);
				case "target namespace":
					return new net.sf.saxon.value.AnyURIValue(getTargetNamespace());
				case "type definition":
					// getType never returns null for a missing type reference, so a declaration
					// without a type reports xs:anyType here.
					return getType().getComponentAsFunction();
				case "type table":
					// With no type alternatives the type table is absent and the empty sequence is
					// returned, not an empty table.
					if (hasTypeAlternatives())
					{
						net.sf.saxon.expr.Callable func = new TypeAlternativesPropertyFunction(this);
						return new net.sf.saxon.functions.CallableFunction(1, func, net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
					}
					else
					{
						return net.sf.saxon.value.EmptySequence.getInstance();
					}
				case "scope":
				{
					net.sf.saxon.expr.Callable func = new ScopePropertyFunction(this);
					return new net.sf.saxon.functions.CallableFunction(1, func, net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
				}
				case "value constraint":
					return getValueConstraintAsFunction(this);
				case "nillable":
					return net.sf.saxon.value.BooleanValue.get(isNillable());
				case "identity-constraint definitions":
				{
					java.util.ArrayList idcFuncs = new java.util.ArrayList();
					for (java.util.Iterator iter = getIdentityConstraints().iterator(); iter.hasNext(); )
					{
						IdentityConstraintReference idcRef = (IdentityConstraintReference) iter.next();
						idcFuncs.add(idcRef.getTarget().getComponentAsFunction());
					}
					return net.sf.saxon.value.SequenceExtent.makeSequenceExtent(idcFuncs);
				}
				case "substitution group affiliations":
				{
					java.util.ArrayList subGroupHeadFuncs = new java.util.ArrayList();
					for (java.util.Iterator iter = getSubstitutionGroupOwners().iterator(); iter.hasNext(); )
					{
						ElementDecl elementDecl = (ElementDecl) iter.next();
						subGroupHeadFuncs.add(elementDecl.getComponentAsFunction());
					}
					return net.sf.saxon.value.SequenceExtent.makeSequenceExtent(subGroupHeadFuncs);
				}
				case "substitution group exclusions":
				{
					java.util.ArrayList substitutionGroupExclusions = new java.util.ArrayList();
					// The exclusions are read with the literal bits 2 and 1, here reported as
					// "extension" and "restriction".
					if ((getSubstitutionGroupExclusions() & 2) != 0)
					{
						substitutionGroupExclusions.add(new net.sf.saxon.value.StringValue("extension"));
					}
					if ((getSubstitutionGroupExclusions() & 1) != 0)
					{
						substitutionGroupExclusions.add(new net.sf.saxon.value.StringValue("restriction"));
					}
					return net.sf.saxon.value.SequenceExtent.makeSequenceExtent(substitutionGroupExclusions);
				}
				case "disallowed substitutions":
				{
					java.util.ArrayList disallowedSubstitutions = new java.util.ArrayList();
					// Unlike the exclusions above, the block set is read with the SchemaType
					// derivation constants, plus the bit 16 that stands for "substitution".
					if ((getBlock() & net.sf.saxon.type.SchemaType.DERIVATION_EXTENSION) != 0)
					{
						disallowedSubstitutions.add(new net.sf.saxon.value.StringValue("extension"));
					}
					if ((getBlock() & net.sf.saxon.type.SchemaType.DERIVATION_RESTRICTION) != 0)
					{
						disallowedSubstitutions.add(new net.sf.saxon.value.StringValue("restriction"));
					}
					if ((getBlock() & 16) != 0)
					{
						disallowedSubstitutions.add(new net.sf.saxon.value.StringValue("substitution"));
					}
					return net.sf.saxon.value.SequenceExtent.makeSequenceExtent(disallowedSubstitutions);
				}
				case "abstract":
					return net.sf.saxon.value.BooleanValue.get(isAbstract());
				default:
					return net.sf.saxon.value.EmptySequence.getInstance();
			}
		}
		
		/// <summary>
		/// Reached only through a function item that getElementProperty creates when
		/// hasTypeAlternatives is true, so the list here is non-null and holds at least one
		/// alternative.
		/// </summary>
		private net.sf.saxon.om.Sequence getTypeAlternativesProperty(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			string localName = arguments[0].head().getStringValue();
			switch (localName)
			{
				case "class":
					return new net.sf.saxon.value.StringValue("Type Table");
				case "alternatives":
				{
					java.util.ArrayList result = new java.util.ArrayList();
					for (java.util.Iterator iter = getTypeAlternatives().iterator(); iter.hasNext(); )
					{
						TypeAlternative alt = (TypeAlternative) iter.next();
						result.add(alt.getComponentAsFunction());
					}
					return net.sf.saxon.value.SequenceExtent.makeSequenceExtent(result);
				}
				case "default type definition":
					// The last alternative in the list is reported as the default type definition.
					return ((TypeAlternative) typeAlternatives.get(typeAlternatives.size() - 1)).getComponentAsFunction();
				default:
					return net.sf.saxon.value.EmptySequence.getInstance();
			}
		}
		
		/// <summary>
		/// The "parent" of a local declaration is its containing complex type if one is set,
		/// otherwise its containing model group, otherwise empty; a global declaration never has a
		/// parent.
		/// </summary>
		private net.sf.saxon.om.Sequence getScopeProperty(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			string localName = ((net.sf.saxon.value.StringValue) arguments[0].head()).getStringValue();
			switch (localName)
			{
				case "class":
					return new net.sf.saxon.value.StringValue("Scope");
				case "variety":
					return new net.sf.saxon.value.StringValue(isGlobal() ? "global" : "local");
				case "parent":
					if (isGlobal())
					{
						return net.sf.saxon.value.EmptySequence.getInstance();
					}
					if (getContainingComplexType() != null)
					{
						return getContainingComplexType().getComponentAsFunction();
					}
					if (getContainingModelGroup() != null)
					{
						return getContainingModelGroup().getComponentAsFunction();
					}
					return net.sf.saxon.value.EmptySequence.getInstance();
				default:
					return net.sf.saxon.value.EmptySequence.getInstance();
			}
		}
		public virtual net.sf.saxon.om.AtomicSequence getDefaultValue()
		{
			return ComponentWithValueConstraint.__DefaultMethods.getDefaultValue(this);
		}
		public virtual ValueConstraint getDefaultValueConstraint()
		{
			return ComponentWithValueConstraint.__DefaultMethods.getDefaultValueConstraint(this);
		}
		/// <summary>
		/// Initial capacity 3 for identity-constraint references; the list grows as
		/// addIdentityConstraint adds to it.
		/// </summary>
		public ElementDecl(com.weldelia.config.EnterpriseConfiguration config, bool @global, javax.xml.transform.SourceLocator locator)
		{
			setLocator(locator);
			this.@global = @global;
			setConfiguration(config);
			constraintRefs = new java.util.ArrayList(3);
		}
		public override void setGeneratedId(string id)
		{
			generatedId = id;
		}
		public virtual void setNamespaceResolver(net.sf.saxon.om.NamespaceResolver resolver)
		{
			namespaceResolver = resolver;
		}
		/// <summary>Add a constraint to an element declaration</summary>
		/// <param name="constraint">a reference to an identity constraint</param>
		public virtual void addIdentityConstraint(IdentityConstraintReference constraint)
		{
			// A null reference is ignored, so constraintRefs never holds null entries.
			if (constraint == null)
			{
				return ;
			}
			constraintRefs.add(constraint);
		}
		public virtual void setContainingComplexType(UserComplexType type)
		{
			containingComplexType = type;
		}
		public virtual void setContainingModelGroup(ModelGroupDefinition type)
		{
			containingModelGroup = type;
		}
		/// <summary>Check whether a given type of derivation is permitted</summary>
		/// <param name="derivation">the form of derivation: a bit-map using the derivation constants of SchemaType</param>
		/// <returns>true if this derivation is permitted, false if it is forbidden</returns>
		public virtual bool allowsDerivation(int derivation)
		{
			return (finalProhibitions & derivation) == 0;
		}
		/// <returns>the comparison key corresponding to the value constraint, or null
		/// if none exists</returns>
		public virtual System.IComparable getFixedValueComparisonKey()
		{
			if (getValueConstraint() != null)
			{
				return getValueConstraint().getComparisonKey();
			}
			return null;
		}
		/// <summary>
		/// Synchronized like addSubstitutionGroupMember, which iterates this collection, so that
		/// registering and iterating do not overlap on the same declaration.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
		public virtual void registerComplexTypeUsingThisElement(UserComplexType type)
		{
			if (!complexTypesUsingThisElement.contains(type))
			{
				complexTypesUsingThisElement.add(type);
				// Past ten entries the list becomes a HashSet, as with substitutionGroupMembers,
				// so that contains stays cheap.
				if (complexTypesUsingThisElement.size() > 10)
				{
					complexTypesUsingThisElement = new java.util.HashSet(complexTypesUsingThisElement);
				}
			}
		}
		public virtual void setAbstract(bool isAbstract)
		{
			abstractElement = isAbstract;
		}
		public virtual void setBlock(int block)
		{
			this.block = block;
		}
		public virtual void setFinalProhibitions(int finalValue)
		{
			finalProhibitions = finalValue;
		}
		public virtual void setValueConstraint(ValueConstraint vc)
		{
			valueConstraint = vc;
		}
		public virtual void setNillable(bool nillable)
		{
			this.nillable = nillable;
		}
		/// <summary>
		/// The caller supplies the fingerprint. The target namespace is taken from the name's URI,
		/// and the element becomes a member of its own substitution group.
		/// </summary>
		public virtual void setElementName(net.sf.saxon.om.StructuredQName elementName, int fingerprint)
		{
			this.elementName = elementName;
			this.fingerprint = fingerprint;
			targetNamespace = elementName.getURI();
			substitutionGroupMembers.add(this); // we are trying to make the substitution groups reflexive
		}
		public virtual void setElementName(net.sf.saxon.om.StructuredQName elementName)
		{
			this.elementName = elementName;
			// Allocates the fingerprint from the configuration's name pool, so getConfiguration
			// must already have been set; the constructor does this.
			fingerprint =  getConfiguration().getNamePool().allocateFingerprint(elementName.getURI(), elementName.getLocalPart()) ;
			targetNamespace = elementName.getURI();
			substitutionGroupMembers.add(this); // we are trying to make the substitution groups reflexive
		}
		/// <summary>Add an element that this element substitutes for to this element declaration</summary>
		/// <param name="qName">the name of the head element</param>
		public virtual void addSubstitutionGroupHead(net.sf.saxon.om.StructuredQName qName)
		{
			if (substitutionGroupOwners == null)
			{
				substitutionGroupOwners = new java.util.ArrayList(2);
			}
			SimpleComponentReference s = new SimpleComponentReference(801, qName, getConfiguration());
			s.setLocator(this);
			substitutionGroupOwners.add(s);
		}
		public virtual void setTypeReference(TypeReference type)
		{
			typeReference = type;
		}
		/// <summary>
		/// The list is created on first use, so a null list means the declaration has no type
		/// table.
		/// </summary>
		public virtual void addTypeAlternative(TypeAlternative alternative)
		{
			if (typeAlternatives == null)
			{
				typeAlternatives = new java.util.ArrayList(5);
			}
			typeAlternatives.add(alternative);
		}
		
		/// <returns>a NodeTest which will match the element described by this declaration.
		/// To do this, it matches the element name to the element declaration, and then
		/// it checks that the actual content of the element is valid against the declared
		/// content model of the element.
		/// </returns>
		/// <exception cref="net.sf.saxon.type.MissingComponentException">if the declaration is incomplete</exception>
		public virtual net.sf.saxon.pattern.NodeTest makeSchemaNodeTest()
		{
			return new com.weldelia.ee.validate.SchemaElementTest(this);
		}
		/// <summary>Validate this Element declaration
		/// </summary>
		/// <param name="compiler">The schema compiler</param>
		/// <exception cref="net.sf.saxon.type.SchemaException">if the element declaration is invalid.</exception>
		public virtual bool validate(SchemaCompiler compiler)
		{
			// A declaration found invalid stays so; one whose type is missing was only warned of,
			// and stays accepted as on the first call.
			if (getValidationStatus() == net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID)
			{
				return typeReference != null && !typeReference.isResolved();
			}
			if (!isValidationNeeded())
			{
				return true;
			}
			setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATING);
			bool valid = true;
			bool resolveWithoutSubstitution = true;
			if (typeReference != null)
			{
				// An explicit type reference takes priority; the heads are used only when the
				// declaration names no type.
				typeReference.tryToResolve(compiler);
			}
			else if (substitutionGroupOwners != null)
			{
				// if no type is defined, the type is taken from the head of the substitution group
				ElementDecl head = (ElementDecl) PreparedSchema.validateReference((ComponentReference) substitutionGroupOwners.get(0), compiler, false);
				if (head != null)
				{
					net.sf.saxon.type.SchemaType thatType = head.getType();
					typeReference = new TypeReference(thatType.getFingerprint(), getConfiguration(), this);
					typeReference.setTarget(thatType);
					resolveWithoutSubstitution = false;
				}
				else
				{
					// If the first head cannot be resolved, the type falls back to xs:anyType so
					// that validation can go on.
					typeReference = new TypeReference(net.sf.saxon.type.AnyType.getInstance().getFingerprint(), getConfiguration(), this);
					typeReference.setTarget(net.sf.saxon.type.AnyType.getInstance());
					resolveWithoutSubstitution = false;
				}
			}
			if (typeReference != null)
			{
				
				PreparedSchema.validateReference(typeReference, compiler, false);
				if (!typeReference.isResolved())
				{
					setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
					return true;
				}
			}
			net.sf.saxon.type.SchemaType decltype = getType();
			if (decltype != null)
			{
				if (decltype.isComplexType())
				{
					if (decltype is UserComplexType)
					{
						valid = ((UserComplexType) decltype).validate(compiler);
					}
				}
				else if (decltype.isSimpleType())
				{
					net.sf.saxon.type.SimpleType aclass = (net.sf.saxon.type.SimpleType) decltype;
					if (aclass is UserSimpleType)
					{
						valid = ((UserSimpleType) aclass).validate(compiler);
					}
					// XSD 1.0 forbids a fixed or default value on an element whose simple type is
					// based on xs:ID; this is checked only when the type itself validated.
					if (valid && compiler.getLanguageVersion() == 10 && getValueConstraint() != null && aclass.getBuiltInBaseType().getFingerprint() == net.sf.saxon.om.StandardNames.XS_ID)
					{
						compiler.error("An element of type xs:ID must have no fixed or default value", this);
						valid = false;
					}
				}
				// The value constraint is checked against whichever simple type
				// validateSimpleValue chooses; a failure in one check does not stop the other.
				if (getFixedValue() != null)
				{
					valid &= validateSimpleValue(decltype, "fixed", compiler);
				}
				if (getDefaultValueLexicalForm() != null)
				{
					valid &= validateSimpleValue(decltype, "default", compiler);
				}
				bool first = true;
				if (substitutionGroupOwners != null)
				{
					for (java.util.Iterator iter = substitutionGroupOwners.iterator(); iter.hasNext(); )
					{
						ComponentReference owner = (ComponentReference) iter.next();
						// Each head's type must allow this element's type by derivation, subject
						// to the head's final prohibitions. The first head is skipped only when
						// the element took its type from that head.
						if (resolveWithoutSubstitution || !first)
						{
							ElementDecl head = (ElementDecl) PreparedSchema.validateReference(owner, compiler, false);
							if (head != null)
							{
								net.sf.saxon.type.SchemaType thisType = head.getType();
								try
								{
									compiler.getConfiguration().checkTypeDerivationIsOK(decltype, thisType, head.finalProhibitions);
								}
								catch (net.sf.saxon.type.SchemaException s)
								{
									compiler.error(new java.lang.StringBuilder().append("Element ").append(getDisplayName()).append(" cannot be in the substitution group of ").append(head.getDisplayName()).append(". ").append(s.getMessage()).toString(), this);
									valid = false;
								}
							}
						}
						// In XSD 1.0 the second and every later head each produce an error.
						if (compiler.getLanguageVersion() == 10 && !first)
						{
							compiler.error("In XML Schema 1.0, an element can participate in one substitution group only", this);
						}
						first = false;
					}
				}
				for (java.util.Iterator iter = constraintRefs.iterator(); iter.hasNext(); )
				{
					IdentityConstraintReference r = (IdentityConstraintReference) iter.next();
					// The identity-constraint check against the declared type is queued on the
					// compiler instead of being made here, because the constraint may not be ready
					// yet.
					compiler.addPendingTypeCheck(r, decltype);
				}
			}
			if (hasTypeAlternatives())
			{
				for (java.util.Iterator iter = getTypeAlternatives().iterator(); iter.hasNext(); )
				{
					TypeAlternative ta = (TypeAlternative) iter.next();
					net.sf.saxon.type.SchemaType type = ta.getSchemaType();
					if (type is UserDefinedType)
					{
						valid &= ((UserSchemaComponent) type).validate(compiler);
					}
					// Alternatives whose type is the error type are not checked for derivation;
					// all others must derive from the declared type within this element's own
					// final prohibitions.
					if (type != net.sf.saxon.type.ErrorType.getInstance())
					{
						try
						{
							compiler.getConfiguration().checkTypeDerivationIsOK(type, decltype, finalProhibitions);
						}
						catch (net.sf.saxon.type.SchemaException s)
						{
							compiler.error(new java.lang.StringBuilder().append("Invalid alternative type. ").append(s.getMessage()).toString(), ta);
							valid = false;
						}
					}
				}
			}
			for (java.util.Iterator iter = constraintRefs.iterator(); iter.hasNext(); )
			{
				IdentityConstraintReference constraintRef = (IdentityConstraintReference) iter.next();
				constraintRef.tryToResolve(compiler);
				// An unresolved identity constraint ends validation at once with INVALID, without
				// checking the remaining references.
				if (!constraintRef.isResolved()) {
					compiler.error("Cannot resolve integrity constraint reference " + constraintRef.getTargetComponentName().getDisplayName(), this);
					setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
					return false;
				}
				IdentityConstraint i = constraintRef.getTarget();
				// The kind expected by the reference must match the class of the resolved
				// constraint; any other kind passes without a check.
				switch (constraintRef.getExpectedKindOfConstraint())
				{
					
					case net.sf.saxon.om.StandardNames.XS_KEY: 
						if (!(i is Key))
						{
							compiler.error("Target of xs:key reference must be an xs:key element", constraintRef);
							valid = false;
						}
						break;
					
					case net.sf.saxon.om.StandardNames.XS_KEYREF: 
						if (!(i is KeyRef))
						{
							compiler.error("Target of xs:keyref reference must be an xs:keyref element", constraintRef);
							valid = false;
						}
						break;
					
					case net.sf.saxon.om.StandardNames.XS_UNIQUE: 
						if (!(i is Unique))
						{
							compiler.error("Target of xs:unique reference must be an xs:unique element", constraintRef);
							valid = false;
						}
						break;
					
					}
			}
			setValidationStatus(valid == false?net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID:net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATED);
			return valid;
		}
		
		// ***** CODE TO HANDLE REFERENCES TO OTHER SCHEMA COMPONENTS ***********************
		/// <exception cref="net.sf.saxon.type.SchemaException"></exception>
		
		protected internal virtual void fixupSubstitutionGroup(SchemaCompiler compiler)
		{
			if (substitutionGroupOwners != null)
			{
				for (java.util.Iterator iter = substitutionGroupOwners.iterator(); iter.hasNext(); )
				{
					ComponentReference owner = (ComponentReference) iter.next();
					ElementDecl head = (ElementDecl) PreparedSchema.validateReference(owner, compiler, false);
					if (head == null)
					{
						string detailed = new java.lang.StringBuilder().append("Element ").append(net.sf.saxon.trans.Err.wrap(owner.getTargetComponentName().getDisplayName(), 1)).append(" is referenced as head of a substitution group for ").append(net.sf.saxon.trans.Err.wrap(getDisplayName())).append(", but is not declared in the schema").toString();
						compiler.warning(detailed, this);
					}
				}
				// Check that there is no circular definition existing.
				java.util.Stack references = new java.util.Stack();
				lookForCycles(references, compiler);
			}
		}
		
		// For diagnostics
		public override string toString()
		{
			return new java.lang.StringBuilder().append("ElementDeclaration ").append(getName()).toString();
		}
		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public virtual void serialize(SchemaModelSerializer serializer)
		{
			// The serializer assigns the id, which other components use to refer to this
			// declaration.
			string id = serializer.getId(this, true);
			serializer.startElement("element");
			serializer.emitAttribute("id", id);
			if (getName() != null)
			{
				serializer.emitAttribute("name", getName());
				// A target namespace is written only when it is non-empty; the absent namespace is
				// shown by leaving the attribute out.
				if (!java.lang.String.instancehelper_isEmpty(getTargetNamespace()))
				{
					serializer.emitAttribute("targetNamespace", getTargetNamespace());
				}
			}
			serializer.emitAttribute("type", serializer.getTypeLink(getType()));
			serializer.emitAttribute("global", !isGlobal()?"false":"true");
			if (!isGlobal() && getContainingComplexType() != null)
			{
				serializer.emitAttribute("containingComplexType", serializer.getId(getContainingComplexType(), false));
			}
			if (getDefaultValueLexicalForm() != null)
			{
				serializer.emitAttribute("default", getDefaultValueLexicalForm());
			}
			serializer.emitAttribute("nillable", !isNillable()?"false":"true");
			// Prohibitions are written as space-separated keywords. Example: with both the
			// extension and restriction bits set the attribute is "extension restriction".
			if (finalProhibitions != 0)
			{
				string features = "";
				if ((finalProhibitions & net.sf.saxon.type.SchemaType.DERIVATION_EXTENSION) != 0)
				{
					features = "extension";
				}
				if ((finalProhibitions & net.sf.saxon.type.SchemaType.DERIVATION_RESTRICTION) != 0)
				{
					features = new java.lang.StringBuilder().append(features).append(!java.lang.String.instancehelper_isEmpty(features)?" ":"").append("restriction").toString();
				}
				serializer.emitAttribute("final", features);
			}
			if (block != 0)
			{
				string features = "";
				if ((block & net.sf.saxon.type.SchemaType.DERIVATION_EXTENSION) != 0)
				{
					features = "extension";
				}
				if ((block & net.sf.saxon.type.SchemaType.DERIVATION_RESTRICTION) != 0)
				{
					features = new java.lang.StringBuilder().append(features).append(!java.lang.String.instancehelper_isEmpty(features)?" ":"").append("restriction").toString();
				}
				// The substitution bit is checked last, so it always appears at the end of the
				// keyword list.
				if ((block & 16) != 0)
				{
					features = new java.lang.StringBuilder().append(features).append(!java.lang.String.instancehelper_isEmpty(features)?" ":"").append("substitution").toString();
				}
				serializer.emitAttribute("block", features);
			}
			serializer.emitAttribute("abstract", !abstractElement?"false":"true");
			// Each head is written as a child element that refers to the head by id; the heads
			// must therefore be resolved by this point.
			if (substitutionGroupOwners != null)
			{
				for (java.util.Iterator iter = substitutionGroupOwners.iterator(); iter.hasNext(); )
				{
					ComponentReference ownerRef = (ComponentReference) iter.next();
					serializer.startElement("substitutionGroupAffiliation");
					serializer.emitAttribute("ref", serializer.getId(ownerRef.getTarget(), false));
					serializer.endElement();
				}
			}
			if (hasTypeAlternatives())
			{
				for (java.util.Iterator iter = getTypeAlternatives().iterator(); iter.hasNext(); )
				{
					TypeAlternative ta = (TypeAlternative) iter.next();
					ta.serialize(serializer);
				}
			}
			for (java.util.Iterator iter = getIdentityConstraints().iterator(); iter.hasNext(); )
			{
				IdentityConstraintReference constraintRef = (IdentityConstraintReference) iter.next();
				serializer.startElement("identityConstraint");
				serializer.emitAttribute("ref", serializer.getId(constraintRef.getTarget(), false));
				serializer.endElement();
			}
			if (getValueConstraint() != null)
			{
				getValueConstraint().serialize(serializer);
			}
			serializer.endElement();
		}
		
		public override bool equals(object other)
		{
			if (!(other is ElementDecl))
			{
				return false;
			}
			ElementDecl that = (ElementDecl) other;
			// Compares the name fingerprint, type fingerprint, block and exclusions, and, when
			// this declaration has a fixed value, its lexical form.
			return ! (getFingerprint() != that.getFingerprint() || getTypeFingerprint() != that.getTypeFingerprint() || getBlock() != that.getBlock() || getSubstitutionGroupExclusions() != that.getSubstitutionGroupExclusions() || getFixedValueLexicalForm() != null && !java.lang.String.instancehelper_equals(getFixedValueLexicalForm(), that.getFixedValueLexicalForm()));
		}
		
		public override int hashCode()
		{
			// The shift binds more tightly than the XOR. Example: fingerprint 5 and type
			// fingerprint 3 give 5 ^ (3 << 10) = 5 ^ 3072 = 3077.
			return getFingerprint() ^ getTypeFingerprint() << 10;
		}
		
		/// <summary>
		/// Adapts getElementProperty to the Callable interface so that an XPath function item can
		/// call back into the private method of the declaration it holds.
		/// </summary>
		private sealed class ElementPropertyFunction : net.sf.saxon.expr.Callable
		{
			private readonly ElementDecl declaration;
			internal ElementPropertyFunction(ElementDecl declaration)
			{
				this.declaration = declaration;
			}
			public net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
			{
				return declaration.getElementProperty(context, arguments);
			}
		}
		
		/// <summary>
		/// Function item for the type table; it is created only when the declaration has type
		/// alternatives.
		/// </summary>
		private sealed class TypeAlternativesPropertyFunction : net.sf.saxon.expr.Callable
		{
			private readonly ElementDecl declaration;
			internal TypeAlternativesPropertyFunction(ElementDecl declaration)
			{
				this.declaration = declaration;
			}
			public net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
			{
				return declaration.getTypeAlternativesProperty(context, arguments);
			}
		}
		
		/// <summary>
		/// Function item for the scope property; it calls getScopeProperty on the declaration it
		/// holds.
		/// </summary>
		private sealed class ScopePropertyFunction : net.sf.saxon.expr.Callable
		{
			private readonly ElementDecl declaration;
			internal ScopePropertyFunction(ElementDecl declaration)
			{
				this.declaration = declaration;
			}
			public net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
			{
				return declaration.getScopeProperty(context, arguments);
			}
		}
	}
}
