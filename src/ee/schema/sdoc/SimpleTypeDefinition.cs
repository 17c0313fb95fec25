/*
 * Holds a simple type definition whose final kind (list, union or atomic) is only settled once the
 * type references it names have been resolved. fixup resolves the base, item and member references
 * in that order, runs fixup on each referenced definition first, and then has makeSimpleTypeObject
 * build a concrete UserListType, UserUnionType or UserAtomicType that is stored in simpleType. The
 * fixup status acts as a re-entry guard shared across definitions that refer to each other.
 * getTypedValue, validateContent and serialize delegate to the built object and throw
 * UnsupportedOperationException while it is absent, so fixup must succeed before they are used.
 * validate reports false until then.
 */
using System;

using com.weldelia.config;
using com.weldelia.ee.schema;

using net.sf.saxon;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;

using IKVM.Attributes;
using System.Runtime.CompilerServices;
namespace com.weldelia.ee.schema.sdoc{
/// <summary>
/// A schema component that stands in for a simple type while it is being compiled; after a
/// successful fixup most of its behaviour comes from the object held in simpleType rather than from
/// this instance.
/// </summary>
[Implements(new string[] {
    "com.weldelia.ee.schema.UserSchemaComponent"})]
public class SimpleTypeDefinition : UserSimpleType, UserSchemaComponent, net.sf.saxon.type.SchemaComponent
{
    // Set through setIsSimpleContent and read only by fixup when the base resolves to a complex
    // type: true lets the complex type's simple content type become the base, false turns any
    // complex base into an error.
    private bool isSimpleContent;
    // A non-null value marks this as a list definition: isListType returns true, fixup resolves
    // and checks it, and the list branch of makeSimpleTypeObject reads its target as the item
    // type.
    private TypeReference itemTypeReference;
    
    // Stays null until addMemberType is first called; once non-null it marks a union definition,
    // and isUnionType returns true even while the list is empty.
    [Signature("Ljava/util/List<Lcom/weldelia/ee/schema/TypeReference;>;")]
    private java.util.List members;
    
    // The built list, union or atomic object; null until makeSimpleTypeObject reaches the end of
    // one of its branches, and every delegating method checks it before use.
    private UserSimpleType simpleType;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual UserSimpleType getSimpleType()
    {
        // Returns null before a successful build; fixup on other definitions reads this to point
        // their references at the built object instead of at this wrapper.
        return simpleType;
    }

    [LineNumberTable(new byte[] {
        161, 207, 104, 175})]
    [MethodImpl(MethodImplOptions.NoInlining)]
    
    [Throws(new string[] {
        "net.sf.saxon.type.SchemaException"})]
    public override bool validate(SchemaCompiler compiler)
    {
        // The null check short-circuits, so a definition that was never built reports false
        // without consulting the compiler.
        return this.simpleType != null && simpleType.validate(compiler);
    }

    [LineNumberTable(new byte[] {
        106, 109, 141, 162, 104, 114, 107, 231,
        70, 103, 145, 110, 99, 107, 98, 107,
        109, 99, 107, 130, 104, 108, 99, 135,
        112, 107, 109, 107, 109, 100, 106, 105,
        107, 162, 104, 133, 113, 63, 18, 165,
        107, 162, 113, 63, 18, 165, 107, 226,
        83, 107, 115, 99, 107, 98, 107, 109,
        99, 107, 130, 104, 108, 99, 140, 106,
        113, 63, 18, 165, 107, 226, 70, 107,
        127, 8, 112, 100, 107, 98, 105, 111,
        100, 107, 130, 110, 100, 137, 107, 114,
        48, 133, 107, 130, 197, 105, 100, 107,
        130, 107, 107})]
    [MethodImpl(MethodImplOptions.NoInlining)]
    
    [Throws(new string[] {
        "net.sf.saxon.type.SchemaException"})]
    public override bool fixup(SchemaCompiler compiler)
    {
        if (this.getFixupStatus() == net.sf.saxon.type.SchemaComponent.ValidationStatus.UNVALIDATED)
        {
            // The status moves from UNVALIDATED to VALIDATING before any reference is followed, so a cycle that
            // leads back here returns true at once instead of recursing without end. Any status
            // other than UNVALIDATED means fixup has already run or is running; false if it failed.
            this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATING);
        }
        else
        {
            return this.getFixupStatus() != net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID;
        }
        // With no base type given, xs:anySimpleType becomes the base, and the new reference gets
        // its target set directly to the built-in instance instead of being left for later lookup.
        if (this.getBaseTypeReference() == null)
        {
            TypeReference val = new TypeReference(AnySimpleType.getInstance().getFingerprint(), compiler.getConfiguration(), this);
            val.setTarget(AnySimpleType.getInstance());
            this.setBaseTypeReference(val);
        }
        TypeReference baseRef = this.getBaseTypeReference();
        // A base reference that is already resolved skips every check in this block, including the
        // complex-type checks.
        if (baseRef != null && !baseRef.isResolved())
        {
            // A null result marks this definition invalid and returns; no error message is
            // reported at this point.
            SchemaType type = (SchemaType)PreparedSchema.validateReference(baseRef, compiler, true);
            if (type == null)
            {
                this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                return false;
            }
            if (type is UserSchemaComponent)
            {
                // The base is fixed up before its built object is read. In a cycle the base sees
                // VALIDATING status and returns true at once, so its simpleType can still be null
                // below.
                int baseFixedUp = ((UserSchemaComponent)type).fixup(compiler) ? 1 : 0;
                if (baseFixedUp == 0)
                {
                    this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                    return false;
                }
                if (type is SimpleTypeDefinition)
                {
                    // Points the base reference at the built object rather than the wrapper; when
                    // the base has nothing built yet, as in a cycle, the reference keeps its
                    // current target.
                    UserSimpleType userSimpleType = ((SimpleTypeDefinition)type).getSimpleType();
                    if (userSimpleType != null)
                    {
                        baseRef.setTarget(userSimpleType);
                    }
                }
                else if (type.isComplexType())
                {
                    // Three outcomes for a complex base: isSimpleContent false gives the error
                    // further down; true with a simple-content base adopts that type's simple
                    // content reference; true with a complex-content base reports an error.
                    if (this.isSimpleContent)
                    {
                        if (((ComplexType)type).isSimpleContent())
                        {
                            // For a simple-content complex type that is not a UserComplexType
                            // nothing is changed, and the base reference keeps pointing at the
                            // complex type itself.
                            if (type is UserComplexType)
                            {
                                TypeReference simpleContentRef = ((UserComplexType)type).getSimpleContentTypeReference();
                                if (simpleContentRef != null)
                                {
                                    // The returned type is not kept; only whether the reference
                                    // ended up resolved decides the outcome.
                                    PreparedSchema.validateReference(simpleContentRef, compiler, false);
                                    if (!simpleContentRef.isResolved())
                                    {
                                        this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                                        return false;
                                    }
                                }
                                // This runs even when simpleContentRef is null, which leaves the base
                                // reference null for a complex type with no simple content type
                                // reference.
                                this.setBaseTypeReference(simpleContentRef);
                            }
                        }
                        else
                        {
                            compiler.error(new java.lang.StringBuilder().append("A complex type with simple content ").append(Err.wrap(java.lang.CharSequence.Cast(type.getDescription()))).append(" cannot have a type with complex content as its base type").toString(), this);
                            this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                            return false;
                        }
                    }
                    else
                    {
                        compiler.error(new java.lang.StringBuilder().append("A simple type cannot have a complex type ").append(Err.wrap(java.lang.CharSequence.Cast(type.getDescription()))).append(" as its base type").toString(), this);
                        this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                        return false;
                    }
                }
            }
        }
        // Only list definitions reach this. Unlike the base, a complex item type is always an
        // error, and an item type that is not a UserSchemaComponent is accepted without running
        // its fixup.
        if (this.itemTypeReference != null)
        {
            SchemaType itemType = (SchemaType)PreparedSchema.validateReference(this.itemTypeReference, compiler, false);
            if (itemType == null)
            {
                this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                return false;
            }
            if (itemType is UserSchemaComponent)
            {
                int itemTypeFixedUp = ((UserSchemaComponent)itemType).fixup(compiler) ? 1 : 0;
                if (itemTypeFixedUp == 0)
                {
                    this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                    return false;
                }
                if (itemType is SimpleTypeDefinition)
                {
                    UserSimpleType userSimpleType = ((SimpleTypeDefinition)itemType).getSimpleType();
                    if (userSimpleType != null)
                    {
                        this.itemTypeReference.setTarget(userSimpleType);
                    }
                }
                else if (itemType.isComplexType())
                {
                    compiler.error(new java.lang.StringBuilder().append("A list type cannot have a complex type ").append(Err.wrap(java.lang.CharSequence.Cast(itemType.getDescription()))).append(" as its item type").toString(), this);
                    this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                    return false;
                }
            }
        }
        // Members are resolved in list order and the first failure stops the loop. Only members
        // that are SimpleTypeDefinition are fixed up and retargeted; other simple members are
        // accepted as they are.
        if (this.members != null)
        {
            java.util.Iterator iterator = this.members.iterator();
            while (iterator.hasNext())
            {
                TypeReference memberRef = (TypeReference)iterator.next();
                SchemaType memberType = (SchemaType)PreparedSchema.validateReference(memberRef, compiler, false);
                if (memberType == null)
                {
                    this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                    return false;
                }
                if (memberType is SimpleTypeDefinition)
                {
                    int memberFixedUp = ((SimpleTypeDefinition)memberType).fixup(compiler) ? 1 : 0;
                    if (memberFixedUp == 0)
                    {
                        this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                        return false;
                    }
                    UserSimpleType userSimpleType = ((SimpleTypeDefinition)memberType).getSimpleType();
                    if (userSimpleType != null)
                    {
                        memberRef.setTarget(userSimpleType);
                    }
                }
                else if (memberType.isComplexType())
                {
                    string sc = new java.lang.StringBuilder().append("A member of a union type cannot be a complex type ").append(memberType.getDescription()).toString();
                    compiler.error(sc, this);
                    this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                    return false;
                }
            }
        }
        // Building happens only after every reference has resolved, since each branch of
        // makeSimpleTypeObject reads the reference targets.
        int created = makeSimpleTypeObject(compiler) ? 1 : 0;
        if (created != 0)
        {
            this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATED);
            return true;
        }
        // Both the fixup status and the validation status are set to INVALID. validateContent then
        // returns a ValidationFailure instead of throwing.
        this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
        this.setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
        return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [LineNumberTable(new byte[] {
        42, 105, 105, 104, 245, 61})]
    public override bool isListType()
    {
        // Beyond an item reference, list-ness is inherited through restriction: a restriction of a
        // restriction of a list answers true by recursing down the base chain. The base is cast to
        // SimpleType for that check.
        return this.itemTypeReference != null || (this.getDerivationMethod() == SchemaType.DERIVATION_RESTRICTION && this.getBaseTypeReference() != null && ((SimpleType)this.getBaseType()).isListType());
    }

    [LineNumberTable(new byte[] {
        57, 105, 105, 104, 245, 61})]
    [MethodImpl(MethodImplOptions.NoInlining)]
    
    public override bool isUnionType()
    {
        // Mirrors isListType for unions; a members list that exists but is empty still counts as a
        // union here.
        return this.members != null || (this.getDerivationMethod() == SchemaType.DERIVATION_RESTRICTION && this.getBaseTypeReference() != null && ((SimpleType)this.getBaseType()).isUnionType());
    }

    [LineNumberTable(new byte[] {
        160, 189, 108, 104, 99, 107, 162, 113,
        105, 113, 58, 133, 107, 130, 104, 113,
        58, 133, 107, 130, 112, 113, 58, 133,
        107, 130, 113, 108, 108, 108, 114, 108,
        102, 108, 108, 108, 108, 114, 108, 108,
        108, 135, 113, 104, 139, 109, 113, 58,
        133, 107, 130, 127, 5, 110, 106, 127,
        8, 58, 165, 107, 162, 101, 104, 99,
        130, 114, 109, 109, 109, 115, 109, 103,
        109, 109, 109, 109, 115, 109, 109, 109,
        136, 197, 104, 111, 113, 58, 133, 107,
        130, 113, 115, 117, 127, 12, 107, 130,
        115, 179, 127, 7, 177, 108, 107, 130,
        127, 7, 177, 108, 107, 130, 140, 255,
        17, 69, 226, 60, 98, 110, 107, 130,
        122, 105, 100, 107, 130, 113, 108, 105,
        148, 104, 107, 11, 197, 108, 114, 108,
        102, 108, 108, 108, 108, 114, 108, 108,
        108, 103, 127, 0, 105, 100, 107, 130,
        114, 109, 105, 117, 105, 147, 109, 115,
        109, 103, 109, 109, 109, 109, 115, 109,
        109, 109, 168, 107, 114, 109, 109, 115,
        109, 103, 109, 109, 109, 109, 115, 109,
        109, 109, 200, 108, 108, 113, 114, 107,
        130, 171, 136, 150})]
    [MethodImpl(MethodImplOptions.NoInlining)]
    
    [Throws(new string[] {
        "net.sf.saxon.type.SchemaException"})]
    private bool makeSimpleTypeObject(SchemaCompiler compiler)
    {
        // Chooses the kind of object to build from the derivation method: list, union, or
        // restriction for every other value. Each branch copies the same name, facet, location and
        // context properties onto a new object before it is stored in simpleType. It is called
        // from fixup and, for a base that is not yet built, from another definition's restriction
        // branch.
        if (this.getDerivationMethod() == SchemaType.DERIVATION_LIST)
        {
            // Facet checks come first, so a list that carries range or digit facets fails before
            // its item type is examined.
            int listFacetsOk = this.checkFacetsForListType(compiler) ? 1 : 0;
            if (listFacetsOk == 0)
            {
                this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                return false;
            }
            // Relies on fixup having resolved itemTypeReference, and fixup has already rejected a
            // complex item type.
            SimpleType simpleType = (SimpleType)this.itemTypeReference.getTarget();
            if (!simpleType.allowsDerivation(SchemaType.DERIVATION_LIST))
            {
                compiler.error(new java.lang.StringBuilder().append("The item type of the list type ").append(this.getDescription()).append(" disallows derivation by list").toString(), this);
                this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                return false;
            }
            // A list of lists is refused; only a direct ListType instance is caught by this test.
            if (simpleType is ListType)
            {
                compiler.error(new java.lang.StringBuilder().append("The item type of the list type ").append(this.getDescription()).append(" is itself a list type").toString(), this);
                this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                return false;
            }
            // Both comparisons are by identity against the shared built-in instances.
            if (simpleType == BuiltInAtomicType.ANY_ATOMIC || simpleType == AnySimpleType.getInstance())
            {
                compiler.error(new java.lang.StringBuilder().append("The item type of the list type ").append(this.getDescription()).append(" must not be xs:anySimpleType or xs:anyAtomicType").toString(), this);
                this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                return false;
            }
            UserListType userListType = new UserListType(getConfiguration());
            userListType.setBaseTypeReference(this.getBaseTypeReference());
            userListType.setItemTypeReference(this.itemTypeReference);
            userListType.setDerivationMethod(this.getDerivationMethod());
            userListType.setTypeName(this.getStructuredQName(), this.getFingerprint());
            userListType.setFacetList(this.getLocalFacetList());
            // Runs after setFacetList, so the facets it works on are the local ones just copied.
            userListType.convertFacetValues();
            userListType.setFinalProhibitions(this.finalProhibitions);
            userListType.setSystemId(this.getSystemId());
            userListType.setLineNumber(this.getLineNumber());
            userListType.setGeneratedId(this.getGeneratedId());
            userListType.setContainingDeclaration(this.getContainingDeclarationName(), this.containingDeclarationIsElement());
            userListType.setExtendedTypes(this.extendedTypes);
            userListType.setRedefinitionLevel(this.getRedefinitionLevel());
            userListType.setSchemaDocumentURI(this.getSchemaDocumentURI());
            this.simpleType = userListType;
        }
        else if (this.getDerivationMethod() == SchemaType.DERIVATION_UNION)
        {
            // Under union derivation a definition with no members at all gets an immutable empty
            // list, so the emptiness check below reports it as an error.
            if (this.members == null)
            {
                this.members = java.util.Collections.emptyList();
            }
            if (this.members.isEmpty())
            {
                compiler.error(new java.lang.StringBuilder().append("The union type ").append(this.getDescription()).append(" has no members").toString(), this);
                this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                return false;
            }
            java.util.Iterator iterator = this.members.iterator();
            while (iterator.hasNext())
            {
                TypeReference val = (TypeReference)iterator.next();
                // The target is cast to SimpleType; fixup has rejected complex members and pointed
                // SimpleTypeDefinition members at their built objects where available.
                SimpleType memberType = (SimpleType)val.getTarget();
                if (!memberType.allowsDerivation(SchemaType.DERIVATION_UNION))
                {
                    compiler.error(new java.lang.StringBuilder().append("The member type ").append(memberType.getDescription()).append(" of the type ").append(this.getDescription()).append(" disallows derivation by union").toString(), this);
                    this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                    return false;
                }
            }
            // The allow-list of union facets is checked only after every member passed the
            // derivation check.
            int unionFacetsOk = this.checkFacetsForUnionType(compiler) ? 1 : 0;
            if (unionFacetsOk == 0)
            {
                // This path returns without setting the fixup status to INVALID, unlike the list path.
                return false;
            }
            UserUnionType userUnionType = new UserUnionType(getConfiguration());
            userUnionType.setBaseTypeReference(this.getBaseTypeReference());
            userUnionType.setMemberTypeReferences(this.members);
            userUnionType.setDerivationMethod(this.getDerivationMethod());
            userUnionType.setTypeName(this.getStructuredQName(), this.getFingerprint());
            userUnionType.setFacetList(this.getLocalFacetList());
            userUnionType.convertFacetValues();
            userUnionType.setFinalProhibitions(this.finalProhibitions);
            userUnionType.setSystemId(this.getSystemId());
            userUnionType.setLineNumber(this.getLineNumber());
            userUnionType.setGeneratedId(this.getGeneratedId());
            userUnionType.setContainingDeclaration(this.getContainingDeclarationName(), this.containingDeclarationIsElement());
            userUnionType.setExtendedTypes(this.extendedTypes);
            userUnionType.setRedefinitionLevel(this.getRedefinitionLevel());
            userUnionType.setSchemaDocumentURI(this.getSchemaDocumentURI());
            this.simpleType = userUnionType;
        }
        else
        {
            // Restriction branch: the base type is read through the base reference as fixup left
            // it.
            SchemaType schemaType = this.getBaseType();
            if (!schemaType.allowsDerivation(SchemaType.DERIVATION_RESTRICTION))
            {
                compiler.error(new java.lang.StringBuilder().append("The base type of the type ").append(this.getDescription()).append(" disallows derivation by restriction").toString(), this);
                this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                return false;
            }
            // A base that is another definition is replaced by its built object. If it has none
            // yet, it is built here unless it is already known to be invalid.
            if (schemaType is SimpleTypeDefinition)
            {
                if (((SimpleTypeDefinition)schemaType).simpleType != null)
                {
                    schemaType = ((SimpleTypeDefinition)schemaType).simpleType;
                }
                else
                {
                    if (schemaType.getValidationStatus() == net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID || ((SimpleTypeDefinition)schemaType).getFixupStatus() == net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID)
                    {
                        this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                        return false;
                    }
                    ((SimpleTypeDefinition)schemaType).makeSimpleTypeObject(compiler);
                    schemaType = ((SimpleTypeDefinition)schemaType).simpleType;
                }
            }
            // This check and the next are skipped for types whose name lies in the XML Schema
            // namespace, so the built-in definitions may still restrict these types.
            if (schemaType != null && schemaType.getFingerprint() == 573 && !this.getStructuredQName().hasURI("http://www.w3.org/2001/XMLSchema"))
            {
                compiler.error("A simple type cannot be derived by restricting xs:anySimpleType", this);
                this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                return false;
            }
            if (schemaType != null && schemaType.getFingerprint() == StandardNames.XS_ANY_ATOMIC_TYPE && !this.getStructuredQName().hasURI("http://www.w3.org/2001/XMLSchema"))
            {
                compiler.error("A simple type cannot be derived by restricting xs:anyAtomicType", this);
                this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                return false;
            }
            // Each local facet is checked against the base. SchemaException and
            // ValidationException are reported and mark this definition invalid; any other
            // XPathException propagates to the caller.
            if (schemaType is SimpleType)
            {
                try
                {
                    this.checkFacetsForRestrictedType((SimpleType)schemaType, compiler);
                }
                catch (XPathException ex) when (ex is SchemaException || ex is ValidationException)
                {
                    compiler.error(ex.getMessage(), this);
                    this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                    return false;
                }
                // A restriction of a list is built as a list: the item reference is copied from a
                // UserListType base, or made from the item type fingerprint of any other list
                // base.
                if (schemaType is ListType || ((SimpleType)schemaType).isListType())
                {
                    int listFacetsOk = this.checkFacetsForListType(compiler) ? 1 : 0;
                    if (listFacetsOk == 0)
                    {
                        this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                        return false;
                    }
                    UserListType userListType = new UserListType(getConfiguration());
                    userListType.setBaseTypeReference(this.getBaseTypeReference());
                    if (schemaType is UserListType)
                    {
                        userListType.setItemTypeReference(((UserListType)schemaType).getItemTypeReference());
                    }
                    else
                    {
                        userListType.setItemTypeReference(new TypeReference(((ListType)schemaType).getItemType().getFingerprint(), compiler.getConfiguration(), this));
                    }
                    userListType.setDerivationMethod(this.getDerivationMethod());
                    userListType.setTypeName(this.getStructuredQName(), this.getFingerprint());
                    userListType.setFacetList(this.getLocalFacetList());
                    userListType.convertFacetValues();
                    userListType.setFinalProhibitions(this.finalProhibitions);
                    userListType.setSystemId(this.getSystemId());
                    userListType.setLineNumber(this.getLineNumber());
                    userListType.setGeneratedId(this.getGeneratedId());
                    userListType.setContainingDeclaration(this.getContainingDeclarationName(), this.containingDeclarationIsElement());
                    userListType.setExtendedTypes(this.extendedTypes);
                    userListType.setRedefinitionLevel(this.getRedefinitionLevel());
                    userListType.setSchemaDocumentURI(this.getSchemaDocumentURI());
                    this.simpleType = userListType;
                }
                else if (schemaType is UserUnionType || ((SimpleType)schemaType).isUnionType())
                {
                    int unionFacetsOk = this.checkFacetsForUnionType(compiler) ? 1 : 0;
                    if (unionFacetsOk == 0)
                    {
                        this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                        return false;
                    }
                    UserUnionType userUnionType = new UserUnionType(getConfiguration());
                    userUnionType.setBaseTypeReference(this.getBaseTypeReference());
                    if (schemaType is UserUnionType)
                    {
                        userUnionType.setMemberTypeReferences(((UserUnionType)schemaType).getMemberTypeReferences());
                    }
                    else if (schemaType is SimpleTypeDefinition)
                    {
                        userUnionType.setMemberTypeReferences(((SimpleTypeDefinition)schemaType).members);
                    }
                    userUnionType.setDerivationMethod(this.getDerivationMethod());
                    userUnionType.setTypeName(this.getStructuredQName(), this.getFingerprint());
                    userUnionType.setFacetList(this.getLocalFacetList());
                    userUnionType.convertFacetValues();
                    userUnionType.setFinalProhibitions(this.finalProhibitions);
                    userUnionType.setSystemId(this.getSystemId());
                    userUnionType.setLineNumber(this.getLineNumber());
                    userUnionType.setGeneratedId(this.getGeneratedId());
                    userUnionType.setContainingDeclaration(this.getContainingDeclarationName(), this.containingDeclarationIsElement());
                    userUnionType.setExtendedTypes(this.extendedTypes);
                    userUnionType.setRedefinitionLevel(this.getRedefinitionLevel());
                    userUnionType.setSchemaDocumentURI(this.getSchemaDocumentURI());
                    this.simpleType = userUnionType;
                }
            }
            // The atomic fallback covers every restriction not built as list or union above,
            // including a base that is not a SimpleType or a base whose build produced nothing.
            if (this.simpleType == null)
            {
                UserAtomicType userAtomicType = new UserAtomicType(getConfiguration());
                userAtomicType.setBaseTypeReference(this.getBaseTypeReference());
                userAtomicType.setDerivationMethod(this.getDerivationMethod());
                userAtomicType.setTypeName(this.getStructuredQName(), this.getFingerprint());
                userAtomicType.setFacetList(this.getLocalFacetList());
                userAtomicType.convertFacetValues();
                userAtomicType.setFinalProhibitions(this.finalProhibitions);
                userAtomicType.setSystemId(this.getSystemId());
                userAtomicType.setLineNumber(this.getLineNumber());
                userAtomicType.setGeneratedId(this.getGeneratedId());
                userAtomicType.setContainingDeclaration(this.getContainingDeclarationName(), this.containingDeclarationIsElement());
                userAtomicType.setExtendedTypes(this.extendedTypes);
                userAtomicType.setRedefinitionLevel(this.getRedefinitionLevel());
                userAtomicType.setSchemaDocumentURI(this.getSchemaDocumentURI());
                this.simpleType = userAtomicType;
            }
        }
        // Finishing steps shared by all three kinds. The value returned by getExtendedFacetList is
        // not kept here.
        this.simpleType.mergeEnumerationFacets(compiler);
        this.simpleType.getExtendedFacetList();
        this.simpleType.setContextComponent(this.getContextComponent());
        // The built object can report itself invalid after enumeration merging; this definition
        // then becomes invalid while simpleType stays set, so validateContent still delegates to
        // it.
        if (this.simpleType.getValidationStatus() == net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID)
        {
            this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
            return false;
        }
        this.setFixupStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATED);
        // Only definitions without a name are registered here, as anonymous types of the
        // configuration's super schema.
        if (this.getName() == null)
        {
            this.getConfiguration().getSuperSchema().addAnonymousType(this.simpleType);
        }
        return true;
    }

    [LineNumberTable(new byte[] {
        161, 158, 103, 126, 103, 115, 109, 109,
        109, 109, 103, 159, 2, 16, 165, 130,
        101})]
    [MethodImpl(MethodImplOptions.NoInlining)]
    
    [Throws(new string[] {
        "net.sf.saxon.type.SchemaException"})]
    private bool checkFacetsForListType(SchemaCompiler compiler)
    {
        // Range and digit facets are refused on lists. Matching is by exact class, so a subclass
        // of one of these facet classes passes. The first offending facet is reported and the
        // caller marks this definition invalid.
        java.util.List localFacetList = this.getLocalFacetList();
        java.util.Iterator iterator = localFacetList.iterator();
        while (iterator.hasNext())
        {
            Facet val = (Facet)iterator.next();
            java.lang.Class clazz = java.lang.Object.instancehelper_getClass(val);
            if (java.lang.Object.instancehelper_equals(clazz, ikvm.@internal.ClassLiteral<MaxExclusiveFacet>.Value) || java.lang.Object.instancehelper_equals(clazz, ikvm.@internal.ClassLiteral<MaxInclusiveFacet>.Value) || java.lang.Object.instancehelper_equals(clazz, ikvm.@internal.ClassLiteral<MinExclusiveFacet>.Value) || java.lang.Object.instancehelper_equals(clazz, ikvm.@internal.ClassLiteral<MinInclusiveFacet>.Value) || java.lang.Object.instancehelper_equals(clazz, ikvm.@internal.ClassLiteral<TotalDigitsFacet>.Value) || java.lang.Object.instancehelper_equals(clazz, ikvm.@internal.ClassLiteral<FractionDigitsFacet>.Value))
            {
                compiler.error(new java.lang.StringBuilder().append("The ").append(val.getName()).append(" facet is not allowed on the list type ").append(this.getDescription()).toString(), this);
                return false;
            }
        }
        return true;
    }

    [LineNumberTable(new byte[] {
        161, 178, 103, 126, 103, 191, 10, 127,
        7, 48, 133, 130, 101})]
    [MethodImpl(MethodImplOptions.NoInlining)]
    
    [Throws(new string[] {
        "net.sf.saxon.type.SchemaException"})]
    private bool checkFacetsForUnionType(SchemaCompiler compiler)
    {
        // The reverse of the list check: only pattern, enumeration and assertion facets are
        // allowed on unions, again by exact class; the first facet of any other class is reported
        // and ends the loop.
        java.util.List localFacetList = this.getLocalFacetList();
        java.util.Iterator iterator = localFacetList.iterator();
        while (iterator.hasNext())
        {
            Facet facet = (Facet)iterator.next();
            java.lang.Class clazz = java.lang.Object.instancehelper_getClass(facet);
            if (!java.lang.Object.instancehelper_equals(clazz, ikvm.@internal.ClassLiteral<PatternFacet>.Value) && !java.lang.Object.instancehelper_equals(clazz, ikvm.@internal.ClassLiteral<EnumerationFacet>.Value) && !java.lang.Object.instancehelper_equals(clazz, ikvm.@internal.ClassLiteral<AssertionFacet>.Value))
            {
                compiler.error(new java.lang.StringBuilder().append("The ").append(facet.getName()).append(" facet is not allowed on the union type ").append(this.getDescription()).toString(), this);
                return false;
            }
        }
        return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [LineNumberTable(new byte[] {
        161, 194, 103, 123, 105, 98})]
    
    [Throws(new string[] {
        "net.sf.saxon.type.SchemaException", "net.sf.saxon.type.ValidationException"})]
    private void checkFacetsForRestrictedType(SimpleType baseType, SchemaCompiler compiler)
    {
        // Each local facet checks itself against the base; the first exception stops the loop and
        // reaches the catch in makeSimpleTypeObject.
        java.util.List localFacetList = this.getLocalFacetList();
        java.util.Iterator iterator = localFacetList.iterator();
        while (iterator.hasNext())
        {
            Facet val = (Facet)iterator.next();
            val.checkFacetRestriction(this, baseType, compiler);
        }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [LineNumberTable(new byte[] {
        162, 37, 127, 22, 63, 18})]
    private string getUnresolvedMessage()
    {
        // Builds the text used by every method that needs the built object when none exists; it
        // combines the object's string form, the description, the fingerprint and the Clark name
        // that the name pool gives for that fingerprint.
        java.lang.StringBuilder stringBuilder = new java.lang.StringBuilder().append("SimpleTypeDefinition ").append((object)this).append(" should have been resolved by now (").append(this.getDescription()).append(") #").append(this.getFingerprint()).append(": ");
        return stringBuilder.append(this.getNamePool().getClarkName(this.getFingerprint())).toString();
    }

    [LineNumberTable(new byte[] {
        9, 232, 41, 231, 70, 231, 71, 135,
        231, 73, 105})]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public SimpleTypeDefinition(EnterpriseConfiguration config)
    {
        // A fresh definition has no item type, no members and no base, so isListType and
        // isUnionType both answer false and isAtomicType answers true until references are added.
        this.isSimpleContent = false;
        this.itemTypeReference = null;
        this.members = null;
        this.simpleType = null;
        setConfiguration(config);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void setItemTypeReference(TypeReference itemType)
    {
        // Setting a non-null reference makes this a list definition for isListType and fixup;
        // passing null removes that marking.
        this.itemTypeReference = itemType;
    }

    [LineNumberTable((ushort)80)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool isAtomicType()
    {
        // Atomic means neither list nor union, so it also follows the base chain of a restriction
        // through those two checks.
        return !this.isListType() && !this.isUnionType();
    }

    [LineNumberTable(new byte[] {
        122, 147, 130, 99})]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void setIsSimpleContent(bool isSimpleContent)
    {
        this.isSimpleContent = isSimpleContent;
    }

    [LineNumberTable(new byte[] {
        80, 104, 140, 109})]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual void addMemberType(TypeReference memberType)
    {
        // The list is created on first use with room for five; members are kept in call order and
        // duplicates are not removed. That order is the order fixup resolves them and the order
        // handed to the union object.
        if (this.members == null)
        {
            this.members = new java.util.ArrayList(5);
        }
        this.members.add((object)memberType);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [LineNumberTable(new byte[] {
        158, 249, 106, 104, 159, 8})]
    [Throws(new string[] {
        "net.sf.saxon.type.ValidationException"})]
    public override AtomicSequence getTypedValue(java.lang.CharSequence value, NamespaceResolver resolver, ConversionRules rules)
    {
        // Values can only be typed through the built object; before a successful fixup the call
        // throws.
        if (this.simpleType != null)
        {
            return this.simpleType.getTypedValue(value, resolver, rules);
        }
        string unresolvedMessage = this.getUnresolvedMessage();
        throw new java.lang.UnsupportedOperationException(unresolvedMessage);
    }

    public override bool isBuiltInType()
    {
        return false;
    }

    [LineNumberTable((ushort)621)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override bool isNamespaceSensitive()
    {
        // Throws even after fixup; the answer has to be taken from the object returned by
        // getSimpleType.
        string unresolvedMessage = this.getUnresolvedMessage();
        throw new java.lang.UnsupportedOperationException(unresolvedMessage);
    }

    [LineNumberTable(new byte[] {
        158, 239, 106, 104, 127, 8, 109, 141})]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override ValidationFailure validateContent(java.lang.CharSequence value, NamespaceResolver nsResolver, ConversionRules rules)
    {
        // Three outcomes: delegate once built; a ValidationFailure when this definition was marked
        // invalid, as when building failed in fixup; an exception when it was never built.
        if (this.simpleType != null)
        {
            return this.simpleType.validateContent(value, nsResolver, rules);
        }
        if (this.getValidationStatus() == net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID)
        {
            return new ValidationFailure("Cannot validate value, because simple type definition is invalid");
        }
        string unresolvedMessage = this.getUnresolvedMessage();
        throw new java.lang.UnsupportedOperationException(unresolvedMessage);
    }

    [LineNumberTable(new byte[] {
        162, 25, 104, 145, 142})]
    [MethodImpl(MethodImplOptions.NoInlining)]
    
    [Throws(new string[] {
        "net.sf.saxon.trans.XPathException"})]
    public override void serialize(SchemaModelSerializer serializer)
    {
        // The serialized form is that of the built list, union or atomic object, not of this
        // wrapper.
        if (this.simpleType == null)
        {
            string unresolvedMessage = this.getUnresolvedMessage();
            throw new java.lang.UnsupportedOperationException(unresolvedMessage);
        }
        this.simpleType.serialize(serializer);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    [LineNumberTable((ushort)659)]
    protected internal override void serializeVariety(SchemaModelSerializer serializer)
    {
        // Always throws; the variety is written by the built object through serialize above, so
        // this is never used for that.
        string unresolvedMessage = this.getUnresolvedMessage();
        throw new java.lang.UnsupportedOperationException(unresolvedMessage);
    }
}
}
