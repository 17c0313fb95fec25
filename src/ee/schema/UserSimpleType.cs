/*
 * Models a user-defined simple type in a compiled schema, holding its locally declared facets and
 * a lazily built extended facet list that adds facets inherited from a user-defined base type.
 * Schema compilation runs elaborate, which elaborates the base first, converts value-range facets
 * and then calls mergeEnumerationFacets to fold enumerations into one set and join patterns;
 * validate checks the base chain separately. At validation time checkAgainstFacets tests a typed
 * value against a facet list and builds failures through makeValidationFailure.
 * getComponentAsFunction exposes schema-component properties through ComponentPropertyAccessor,
 * which forwards to getComponentProperty, and serialize writes the type to a
 * SchemaModelSerializer.
 */
using ikvm.@internal;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using System;

namespace com.weldelia.ee.schema
{
  /// <summary>
  /// Abstract base for simple type varieties; subclasses supply namespace sensitivity, typed-value
  /// construction, content validation, the built-in test and the variety-specific part of
  /// serialization.
  /// </summary>
  [global::IKVM.Attributes.ImplementsAttribute(new string[] {
  "net.sf.saxon.type.SimpleType",
  "com.weldelia.ee.schema.UserSchemaComponent",
  "com.weldelia.ee.schema.SerializableSchemaComponent"})]
  
  public abstract class UserSimpleType : UserDefinedType, net.sf.saxon.type.SimpleType, 
    net.sf.saxon.type.SchemaType, net.sf.saxon.type.SchemaComponent, UserSchemaComponent, SerializableSchemaComponent
  {
    // Facets declared on this type itself, in declaration order; starts empty and is changed by
    // addFacet, setFacetList and mergeEnumerationFacets.
    [global::IKVM.Attributes.SignatureAttribute("Ljava/util/List<Lcom/weldelia/ee/schema/Facet;>;")]
    private global::java.util.List facetList;
    
    // Cache for getExtendedFacetList: null until first requested, then kept, since nothing in this
    // class resets it.
    [global::IKVM.Attributes.SignatureAttribute("Ljava/util/List<Lcom/weldelia/ee/schema/Facet;>;")]
    private global::java.util.List extendedFacetList;
    
    // Owning component of an anonymous type, reported by the "context" property.
    private net.sf.saxon.type.SchemaComponent contextComponent;
    
    // Set once by the static constructor; when it is false, getBuiltInBaseType checks each step of
    // the base chain for null.
    [global::IKVM.Attributes.ModifiersAttribute(global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Synthetic)]
    internal static bool assertionsDisabled;
    
    // Variety-specific members that each concrete subclass must implement; atomize relies on
    // isNamespaceSensitive and getTypedValue.
    [global::IKVM.Attributes.HideFromJavaAttribute]
    public abstract bool isNamespaceSensitive();
    
    [global::IKVM.Attributes.HideFromJavaAttribute]
    public abstract AtomicSequence getTypedValue(global::java.lang.CharSequence p0, NamespaceResolver p1, ConversionRules p2);
    
    // Called by serialize after the simpleType attributes are written and before any facets, so
    // variety content precedes facet content.
    [global::IKVM.Attributes.ThrowsAttribute(new string[] {
    "net.sf.saxon.trans.XPathException"})]
    protected internal abstract void serializeVariety(SchemaModelSerializer sms);
    
    [global::IKVM.Attributes.HideFromJavaAttribute]
    public abstract bool isBuiltInType();
    
    [global::IKVM.Attributes.HideFromJavaAttribute]
    public abstract net.sf.saxon.type.ValidationFailure validateContent(global::java.lang.CharSequence p0, NamespaceResolver p1, ConversionRules p2);
    
    // Static set-up hook that subclasses call from their static constructors.
    public static void ClassInit()
    {
    }
    
    // Reads the assertion status of this class once, when the class is first initialised.
    static UserSimpleType()
    {
      assertionsDisabled = !global::ikvm.@internal.ClassLiteral<UserSimpleType>.Value.desiredAssertionStatus();
    }
    
    // Preallocates room for ten facets; the extended list is left unbuilt until first asked for.
    public UserSimpleType()
    {
      facetList = new global::java.util.ArrayList(10);
    }
    
    // Walks the derivation chain from derived toward baseType. Example: D restricts B, B restricts
    // A, checking D against A: B is neither A nor has A's fingerprint, so the call recurses on B
    // against A, whose immediate base is A, and null comes back.
    [global::IKVM.Attributes.ThrowsAttribute(new string[] {
    "net.sf.saxon.type.MissingComponentException"})]
    [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {
    161, 138, 104, 198, 100, 162, 101, 230, 69, 103, 108, 112, 57, 225, 70, 146, 194, 98, 104, 104, 
    110, 99, 194, 109, 119, 97, 231, 70, 112, 104, 226, 72, 159, 10, 108, 127, 10, 110, 
    106, 99, 130, 162, 127, 25, 63, 37})]
    public static string isTypeDerivationOK(net.sf.saxon.type.SimpleType derived, net.sf.saxon.type.SchemaType baseType, int derivation)
    {
      // Returns null when derived is validly derived from baseType; otherwise it returns the reason as a
      // message. Bit 1 of derivation blocks restriction.
      if (derived.isExternalType())
      {
        // External types are rejected before the identity test, so even a type checked against
        // itself fails here.
        return "External types cannot be used in schema validation";
      }
      // Identity succeeds before the blocking bits are consulted.
      if (derived == baseType)
      {
        return null;
      }
      if ((derivation & SchemaType.DERIVATION_RESTRICTION) != 0)
      {
        return "Simple type derivation is not OK: \'restriction\' is in the set of disallowed derivations";
      }
      net.sf.saxon.type.SchemaType immediateBase = derived.getBaseType();
      // A base type that forbids restriction makes any derivation through it fail, whatever the
      // target.
      if (immediateBase != null && !immediateBase.allowsDerivation(SchemaType.DERIVATION_RESTRICTION))
      {
        return new global::java.lang.StringBuilder().append("Simple type derivation is not OK: the base type of type ").append(derived.getDescription()).append(" does not allow derivation by restriction").toString();
      }
      // Comparing fingerprints lets two different objects that stand for the same named type count
      // as equal.
      if (immediateBase == baseType || immediateBase.getFingerprint() == baseType.getFingerprint())
      {
        return null;
      }
      string reason = null;
      // Reaching AnyType without a match ends the chain walk; only the list, union and
      // union-member rules below can still succeed.
      if (immediateBase != net.sf.saxon.type.AnyType.getInstance())
      {
        if (immediateBase is net.sf.saxon.type.SimpleType)
        {
          // Walks up the base chain. A failure partway up is kept in reason so it can be appended to
          // the final message.
          reason = isTypeDerivationOK((net.sf.saxon.type.SimpleType) immediateBase, baseType, derivation);
          if (reason == null)
          {
            return null;
          }
        }
        else
        {
          // Complex bases report failure by throwing, so the exception message is kept as the
          // reason instead of a returned string.
          try
          {
            UserComplexType.checkTypeDerivation((net.sf.saxon.type.ComplexType) immediateBase, baseType, derivation);
            return null;
          }
          catch (net.sf.saxon.type.SchemaException e)
          {
            reason = e.getMessage();
          }
        }
      }
      // List and union types count as derived from AnySimpleType even when the chain walk did not
      // reach it.
      if (derived.isListType() || derived.isUnionType())
      {
        if (baseType == net.sf.saxon.type.AnySimpleType.getInstance())
        {
          return null;
        }
      }
      // A union base that carries no facets, other than ErrorType, accepts any type derived from
      // one of its members; the last member's failure reason is the one kept.
      if (baseType.isSimpleType() && ((net.sf.saxon.type.SimpleType)baseType).isUnionType() && baseType != ErrorType.getInstance())
      {
        if (((UserUnionType)baseType).getExtendedFacetList().isEmpty())
        {
          global::java.util.Iterator iterator = ((UserUnionType)baseType).getMemberTypeReferences().iterator();
          while (iterator.hasNext())
          {
            TypeReference tr = (TypeReference) iterator.next();
            net.sf.saxon.type.SimpleType st = (net.sf.saxon.type.SimpleType) tr.getTarget();
            reason = isTypeDerivationOK(derived, st, derivation);
            if (reason == null)
            {
              return null;
            }
          }
        }
      }
      // The reason is added after ". " unless it is null or is itself a nested "not validly
      // derived" message, so recursion does not repeat the phrase. Example: the inner call returns
      // "The type B is not validly derived from the type A", so the outer message ends with the
      // type names alone.
      return new global::java.lang.StringBuilder().append("The type ").append(derived.getDescription()).append(" is not validly derived from the type ").append(baseType.getDescription()).append(reason == null || reason.Contains(" is not validly derived from the type ") ? "" : new global::java.lang.StringBuilder().append(". ").append(reason).toString()).toString();
    }
    
    // Steps up the base chain at least once and stops at the first ancestor whose fingerprint is
    // at most 1023; the fingerprint of this type itself is never tested.
    [global::IKVM.Attributes.ThrowsAttribute(new string[] {
    "net.sf.saxon.type.MissingComponentException"})]
    [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {
    161, 17, 130, 122, 122, 114})]
    public virtual net.sf.saxon.type.SchemaType getBuiltInBaseType()
    {
      net.sf.saxon.type.SchemaType type = this;
      do
      {
        type = type.getBaseType();
        // With assertions off a null base is not caught here and fails on the getFingerprint call
        // in the loop test.
        if (!assertionsDisabled && type == null)
        {
          throw new global::java.lang.AssertionError();
        }
      }
      while (type.getFingerprint() > 1023);
      return type;
    }
    
    // A whitespace facet from the extended list, local or inherited, decides the action; when
    // there is none, or it reports -1, a default is chosen from the variety. The code is passed on
    // by applyWhitespaceNormalization.
    [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {
    160, 229, 98, 108, 99, 167, 100, 122, 108, 115, 98, 115, 130, 130, 104, 130, 
    162})]
    public virtual int getWhitespaceAction()
    {
      int result = -1;
      Facet whitespaceFacet = this.getFacet(global::ikvm.@internal.ClassLiteral<WhitespaceFacet>.Value);
      if (whitespaceFacet != null)
      {
        result = whitespaceFacet.getWhitespaceAction();
      }
      if (result == -1)
      {
        // Only atomic types whose primitive type code is 513 get the subtype-based default; other
        // atomic and list types fall through to 2.
        if (this is UserAtomicType && ((UserAtomicType)this).getPrimitiveType() == 513)
        {
          TypeHierarchy th = this.getConfiguration().getTypeHierarchy();
          // The order of these checks matters: the token subtype test must run before normalizedString, and
          // anything matching neither gets 0.
          if (th.isSubType((AtomicType) this, BuiltInAtomicType.TOKEN))
          {
            return 2;
          }
          if (th.isSubType((AtomicType) this, BuiltInAtomicType.NORMALIZED_STRING))
          {
            return 1;
          }
          return 0;
        }
        if (this.isUnionType())
        {
          return 0;
        }
        return 2;
      }
      return result;
    }
    
    // The first call fixes the cached list. When the base is not a UserSimpleType the cache is
    // facetList itself, so later addFacet calls still show; otherwise it is a separate list and
    // later local changes do not appear.
    [global::IKVM.Attributes.SignatureAttribute("()Ljava/util/List<Lcom/weldelia/ee/schema/Facet;>;")]
    [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {
    107, 104, 135, 114})]
    public virtual global::java.util.List getExtendedFacetList()
    {
      if (extendedFacetList != null)
      {
        return extendedFacetList;
      }
      extendedFacetList = this.addInheritedFacets(facetList);
      return this.extendedFacetList;
    }
    
    // Builds the expanded name form, for example namespace "ns" and name "T" give "Q{ns}T".
    [global::IKVM.Attributes.LineNumberTableAttribute((ushort) 195)]
    public override string getEQName()
    {
      return new global::java.lang.StringBuilder().append("Q{").append(this.getTargetNamespace()).append("}").append(this.getName()).toString();
    }
    
    // Matches on the exact runtime class, so a subclass of the requested facet class is not
    // returned; the first match wins, and because local facets come first in the extended list
    // they shadow inherited ones.
    [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {
    160, 187, 127, 1, 105, 130, 98})]
    public virtual Facet getFacet(global::java.lang.Class name)
    {
      global::java.util.Iterator i = this.getExtendedFacetList().iterator();
      while (i.hasNext())
      {
        Facet f = (Facet) i.next();
        if (f.getClass() == name)
        {
          return f;
        }
      }
      return null;
    }
    
    // Walks the base chain once per type, using the validation status as a guard. Only a base that
    // is not simple marks this type INVALID; the result of validating a user-defined base is
    // ignored.
    [global::IKVM.Attributes.ThrowsAttribute(new string[] {
    "net.sf.saxon.type.SchemaException"})]
    [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {
    161, 52, 104, 130, 203, 141, 107, 162, 103, 99, 114, 107, 103, 106, 111, 104, 
    113, 58, 165, 107, 130, 107})]
    public override bool validate(SchemaCompiler compiler)
    {
      if (this.getValidationStatus() == net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID)
      {
        return false;
      }
      if (!this.isValidationNeeded())
      {
        return true;
      }
      // Setting VALIDATING before the base is visited marks this type as in progress while the
      // base chain is checked.
      this.setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATING);
      // Types whose fingerprint is below 1023 are marked VALIDATED without any base check.
      if (this.getFingerprint() < 1023)
      {
        this.setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATED);
        return true;
      }
      net.sf.saxon.type.SchemaType baseType = this.getBaseType();
      if (baseType == null)
      {
        // A type with no base gets a reference resolved straight to AnySimpleType, so later
        // getBaseType calls do not return null.
        TypeReference tref = new TypeReference(573, this.getConfiguration(), this);
        tref.setTarget(net.sf.saxon.type.AnySimpleType.getInstance());
        this.setBaseTypeReference(tref);
      }
      else
      {
        if (baseType is UserSimpleType)
        {
          ((UserSimpleType)baseType).validate(compiler);
        }
        else
        {
          if (!baseType.isSimpleType())
          {
            compiler.error("The base type of the simple type " + this.getDescription() + " is not a simple type", this);
            this.setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
            return false;
          }
        }
      }
      this.setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATED);
      return true;
    }
    
    // Tests facets in list order and returns the first failure, or null when all pass. Patterns
    // test a whitespace-normalized lexical string; assertions get the conversion rules; all other
    // facets test the typed value as an atomic or a list value.
    [global::IKVM.Attributes.ThrowsAttribute(new string[] {
    "net.sf.saxon.trans.XPathException"})]
    [global::IKVM.Attributes.SignatureAttribute("(Lnet/sf/saxon/om/AtomicSequence;Ljava/lang/CharSequence;Ljava/util/List<Lcom/weldelia/ee/schema/Facet;>;Lnet/sf/saxon/lib/ConversionRules;)Lnet/sf/saxon/type/ValidationFailure;")]
    [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {
    158, 237, 138, 98, 159, 0, 108, 102, 99, 159, 13, 127, 27, 104, 223, 13, 
    109, 140, 105, 104, 104, 114, 141, 101, 113, 204, 104, 104, 107, 141, 98, 106, 
    204, 133})]
    public virtual net.sf.saxon.type.ValidationFailure checkAgainstFacets(AtomicSequence primitiveValue, global::java.lang.CharSequence lexicalValue, global::java.util.List facets, ConversionRules rules)
    {
      global::java.lang.CharSequence lexVal = lexicalValue;
      StringValue preppedLexicalValue = null;
      global::java.util.Iterator i = facets.iterator();
      while (i.hasNext())
      {
        Facet f = (Facet) i.next();
        if (f is PatternFacet)
        {
          // The pattern input is built once and reused for every later pattern facet in the same
          // call.
          if (preppedLexicalValue == null)
          {
            if (lexVal == null)
            {
              // With no lexical form, patterns are tested against the string value of the typed
              // value.
              preppedLexicalValue = StringValue.makeStringValue(primitiveValue.getStringValueCS());
            }
            else
            {
              global::java.lang.CharSequence lexicalNormal = this.applyWhitespaceNormalization(lexVal);
              preppedLexicalValue = StringValue.makeStringValue(lexicalNormal);
              // Side effect: a StringValue argument has its content replaced by the normalized
              // lexical form, so callers see the normalized string afterwards.
              if (primitiveValue is StringValue)
              {
                ((StringValue) primitiveValue).setStringValueCS(preppedLexicalValue.getStringValueCS());
              }
            }
          }
          if (!f.testAtomicValue(preppedLexicalValue))
          {
            return UserSimpleType.makeValidationFailure(primitiveValue, this, f);
          }
        }
        else
        {
          if (f is AssertionFacet)
          {
            if (primitiveValue is AtomicValue)
            {
              AtomicValue av = (AtomicValue) primitiveValue;
              if (!((AssertionFacet) f).testAtomicValue(av, rules))
              {
                return UserSimpleType.makeValidationFailure(av, this, f);
              }
            }
            else
            {
              if (!((AssertionFacet) f).testListValue(primitiveValue, rules))
              {
                return UserSimpleType.makeValidationFailure(primitiveValue, this, f);
              }
            }
          }
          else
          {
            if (primitiveValue is AtomicValue)
            {
              AtomicValue av = (AtomicValue) primitiveValue;
              if (!f.testAtomicValue(av))
              {
                return UserSimpleType.makeValidationFailure(av, this, f);
              }
            }
            else
            {
              if (!f.testListValue(primitiveValue))
              {
                return UserSimpleType.makeValidationFailure(primitiveValue, this, f);
              }
            }
          }
        }
      }
      return null;
    }
    
    // Appends to the local list only; a separate cached extended list is not updated.
    [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {
    160, 91, 109})]
    public virtual void addFacet(Facet facet)
    {
      facetList.add((object) facet);
    }
    
    // Builds local facets followed by the base type's extended list, which already holds that
    // base's own inherited facets, so the whole user-defined chain is covered. An inherited facet
    // is dropped when a local facet has the same name, except patterns and assertions, which
    // always accumulate. Example: local maxLength 5 with base maxLength 10 and pattern P gives
    // maxLength 5 then P.
    [global::IKVM.Attributes.SignatureAttribute("(Ljava/util/List<Lcom/weldelia/ee/schema/Facet;>;)Ljava/util/List<Lcom/weldelia/ee/schema/Facet;>;")]
    [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {
    115, 103, 107, 104, 102, 124, 105, 110, 130, 109, 127, 1, 117, 108, 105, 142, 
    98, 130})]
    protected internal virtual global::java.util.List addInheritedFacets(global::java.util.List localFacets)
    {
      net.sf.saxon.type.SchemaType baseType = this.getBaseType();
      if (baseType is UserSimpleType)
      {
        global::java.util.ArrayList newList = new global::java.util.ArrayList(10);
        global::java.util.HashSet namesOfLocal = new global::java.util.HashSet();
        global::java.util.Iterator i = localFacets.iterator();
        while (i.hasNext())
        {
          Facet f = (Facet) i.next();
          newList.add((object) f);
          namesOfLocal.add((object) f.getName());
        }
        global::java.util.List baseFacets = ((UserSimpleType)baseType).getExtendedFacetList();
        global::java.util.Iterator j = baseFacets.iterator();
        while (j.hasNext())
        {
          Facet f = (Facet) j.next();
          if (f is PatternFacet || f is AssertionFacet || !namesOfLocal.contains((object) f.getName()))
          {
            newList.add((object) f);
            namesOfLocal.add((object) f.getName());
          }
        }
        return newList;
      }
      // When the base is not user-defined, the same list object is returned, not a copy.
      return localFacets;
    }
    
    // Rewrites facetList in place and then does the same for a user-defined base type.
    [global::IKVM.Attributes.ThrowsAttribute(new string[] {
    "net.sf.saxon.type.SchemaException",
    "net.sf.saxon.type.MissingComponentException"})]
    [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {
    160, 107, 98, 102, 98, 172, 103, 108, 119, 119, 148, 136, 140, 255, 6, 70, 
    226, 59, 98, 114, 48, 133, 107, 193, 223, 6, 127, 1, 124, 127, 8, 159, 
    17, 110, 105, 159, 31, 123, 105, 100, 159, 5, 169, 165, 127, 7, 110, 98, 
    127, 22, 99, 149, 121, 104, 238, 14, 235, 118, 99, 141, 104, 105, 141})]
    public virtual void mergeEnumerationFacets(SchemaCompiler compiler)
    {
      int deletionCount = 0;
      EnumerationFacetSet enumFacetSet = new EnumerationFacetSet();
      PatternFacet patternFacet = null;
      // A copy of the rules is used so that setting the notation set to the compiler's prepared
      // schema does not change the configuration's shared rules.
      ConversionRules rules = this.getConfiguration().getConversionRules();
      rules = rules.copy();
      rules.setNotationSet(compiler.getPreparedSchema());
      {
        // Iterates backwards so removing index p does not shift entries not yet visited. Example:
        // [enum a, pattern P1, enum b, pattern P2] becomes [P2 with P1 as a branch, one
        // EnumerationFacetSet holding b then a].
        for (int p = facetList.size() - 1; p >= 0; p--)
        {
          if (facetList.get(p) is EnumerationFacet)
          {
            EnumerationFacet ef = (EnumerationFacet) facetList.get(p);
            net.sf.saxon.type.SchemaType baseType = this.getBaseType();
            object enumValue;
            if (baseType is net.sf.saxon.type.SimpleType)
            {
              try
              {
                // The enumeration literal is converted using the base type, so values that the
                // base cannot hold are reported.
                enumValue = ef.getTypedValue((net.sf.saxon.type.SimpleType) baseType, rules);
              }
              catch (net.sf.saxon.type.SchemaException ve)
              {
                compiler.error("Enumeration value does not match base type. " + ve.getMessage(), this);
                this.setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.INVALID);
                // Returns at once, leaving facetList partly merged and skipping the base type's
                // merge.
                return;
              }
            }
            else
            {
              enumValue = new StringValue(global::java.lang.CharSequence.Cast(ef.getValue()));
            }
            AtomicSequence enumSequence = (AtomicSequence) enumValue;
            // Only single-item values are checked against the sibling facets; a mismatch produces
            // a warning, not an error, and the value is still added to the set.
            if (enumSequence.getLength() == 1)
            {
              AtomicValue val = enumSequence.head();
              global::java.util.Iterator j = facetList.iterator();
              while (j.hasNext())
              {
                Facet f = (Facet) j.next();
                if (!(f is EnumerationFacet) && !(f is EnumerationFacetSet) && !(f is AssertionFacet) && !(f is WhitespaceFacet) && (!f.testAtomicValue(val)))
                {
                  string displayValue = val.getStringValue();
                  string extra = "Enumeration value " + Err.wrap(global::java.lang.CharSequence.Cast(displayValue), 4) + " is not a valid instance of the type: it contravenes the " + f.getName() + " facet";
                  string fm = f.getMessage();
                  if (fm != null)
                  {
                    extra = extra + ". " + fm;
                  }
                  compiler.warning(extra, this);
                }
              }
            }
            enumFacetSet.addEnumerationValue(enumSequence, ef.getValue());
            facetList.remove(p);
            deletionCount = 1;
          }
          else
          {
            // The first non-exempt pattern met, which is the last one in list order, absorbs every
            // earlier pattern as a branch; patterns flagged doNotMerge stay separate.
            if (facetList.get(p) is PatternFacet && !((PatternFacet) facetList.get(p)).isDoNotMerge())
            {
              if (patternFacet == null)
              {
                patternFacet = (PatternFacet) facetList.get(p);
              }
              else
              {
                string val = ((Facet) facetList.get(p)).getValue();
                patternFacet.addBranch(val);
                facetList.remove(p);
              }
            }
          }
        }
      }
      if (deletionCount != 0)
      {
        // The merged set goes at the end of the local list, after any remaining facets.
        facetList.add((object) enumFacetSet);
      }
      net.sf.saxon.type.SchemaType superType = this.getBaseType();
      if (superType is UserSimpleType)
      {
        ((UserSimpleType)superType).mergeEnumerationFacets(compiler);
      }
    }
    
    // Sealed so that every subclass reports itself as simple.
    public sealed override bool isSimpleType()
    {
      return true;
    }
    
    // Default answers for the base class; subclasses may override the overridable ones to report
    // their variety.
    public override bool isAtomicType()
    {
      return false;
    }
    
    [global::IKVM.Attributes.ThrowsAttribute(new string[] {
    "net.sf.saxon.type.MissingComponentException"})]
    public override bool isIdType()
    {
      return false;
    }
    
    [global::IKVM.Attributes.ThrowsAttribute(new string[] {
    "net.sf.saxon.type.MissingComponentException"})]
    public override bool isIdRefType()
    {
      return false;
    }
    
    public virtual bool isListType()
    {
      return false;
    }
    
    public virtual bool isUnionType()
    {
      return false;
    }
    
    public virtual void setContextComponent(net.sf.saxon.type.SchemaComponent contextComponent)
    {
      this.contextComponent = contextComponent;
    }
    
    // Replaces the local list without clearing the cached extended list, so a list built earlier
    // stays in use.
    [global::IKVM.Attributes.SignatureAttribute("(Ljava/util/List<Lcom/weldelia/ee/schema/Facet;>;)V")]
    public virtual void setFacetList(global::java.util.List facetList)
    {
      this.facetList = facetList;
    }
    
    [global::IKVM.Attributes.SignatureAttribute("()Ljava/util/List<Lcom/weldelia/ee/schema/Facet;>;")]
    public virtual global::java.util.List getLocalFacetList()
    {
      return facetList;
    }
    
    // Converts value-range facets against the immediate base type, whereas elaborate uses the
    // built-in base type; the cast throws if the base is not simple.
    [global::IKVM.Attributes.ThrowsAttribute(new string[] {
    "net.sf.saxon.type.SchemaException"})]
    public virtual void convertFacetValues()
    {
      global::java.util.Iterator i = facetList.iterator();
      while (i.hasNext())
      {
        Facet f = (Facet) i.next();
        if (f is ValueRangeFacet)
        {
          ((ValueRangeFacet) f).convertToTargetType((net.sf.saxon.type.SimpleType) this.getBaseType(), this.getConfiguration());
        }
      }
    }
    
    // Turns the message from isTypeDerivationOK into a SchemaException; a null message means
    // success.
    [global::IKVM.Attributes.ThrowsAttribute(new string[] {
    "net.sf.saxon.type.SchemaException"})]
    public override void checkTypeDerivationIsOK(net.sf.saxon.type.SchemaType type, int block)
    {
      string message = isTypeDerivationOK(this, type, block);
      if (message != null)
      {
        throw new net.sf.saxon.type.SchemaException(message);
      }
    }
    
    [global::IKVM.Attributes.ThrowsAttribute(new string[] {
    "net.sf.saxon.trans.XPathException"})]
    public override void analyzeContentExpression(Expression expression, int kind)
    {
      BuiltInAtomicType.analyzeContentExpression(this, expression, kind);
    }
    
    // Builds the typed value from the node's string value. A nilled node gives an empty sequence,
    // and a namespace resolver is built only for namespace-sensitive types.
    [global::IKVM.Attributes.ThrowsAttribute(new string[] {
    "net.sf.saxon.trans.XPathException"})]
    public override AtomicSequence atomize(NodeInfo node)
    {
      if (node.isNilled())
      {
        return EmptyAtomicSequence.getInstance();
      }
      try
      {
        global::java.lang.CharSequence stringValue = node.getStringValueCS();
        NamespaceResolver resolver = this.isNamespaceSensitive() ? new InscopeNamespaceResolver(node) : null;
        ConversionRules rules = this.getConfiguration().getConversionRules();
        return this.getTypedValue(stringValue, resolver, rules);
      }
      catch (net.sf.saxon.type.ValidationException e)
      {
        // The node is expected to be valid against this type already, so a validation failure here
        // is reported as an internal error.
        throw new XPathException("Internal error: value doesn't match its type annotation. " + e.getMessage());
      }
    }
    
    // Applies each preprocess facet in extended-list order, local facets first, with each facet's
    // output feeding the next.
    [global::IKVM.Attributes.ThrowsAttribute(new string[] {
    "net.sf.saxon.type.ValidationException"})]
    public virtual global::java.lang.CharSequence preprocess(global::java.lang.CharSequence input)
    {
      global::java.lang.CharSequence result = input;
      global::java.util.Iterator i = this.getExtendedFacetList().iterator();
      while (i.hasNext())
      {
        Facet f = (Facet) i.next();
        if (f is PreprocessFacet)
        {
          result = ((PreprocessFacet) f).preprocess(result);
        }
      }
      return result;
    }
    
    // Uses the same facet order as preprocess, not the reverse.
    [global::IKVM.Attributes.ThrowsAttribute(new string[] {
    "net.sf.saxon.type.ValidationException"})]
    public virtual global::java.lang.CharSequence postprocess(global::java.lang.CharSequence input)
    {
      global::java.lang.CharSequence result = input;
      global::java.util.Iterator i = this.getExtendedFacetList().iterator();
      while (i.hasNext())
      {
        Facet f = (Facet) i.next();
        if (f is PreprocessFacet)
        {
          result = ((PreprocessFacet) f).postprocess(result);
        }
      }
      return result;
    }
    
    // Runs only on an UNVALIDATED type and leaves it VALIDATED, so repeated calls do nothing. The
    // base type is elaborated first so its facets are ready before this type's enumerations are
    // merged.
    [global::IKVM.Attributes.ThrowsAttribute(new string[] {
    "net.sf.saxon.type.SchemaException"})]
    public override void elaborate(SchemaCompiler compiler)
    {
      if (this.getValidationStatus() == net.sf.saxon.type.SchemaComponent.ValidationStatus.UNVALIDATED)
      {
        if (this.getBaseType() is UserSchemaComponent)
        {
          ((UserSchemaComponent) this.getBaseType()).elaborate(compiler);
        }
        global::java.util.Iterator i = facetList.iterator();
        while (i.hasNext())
        {
          Facet f = (Facet) i.next();
          if (f is ValueRangeFacet)
          {
            ((ValueRangeFacet) f).convertToTargetType((net.sf.saxon.type.SimpleType) this.getBuiltInBaseType(), this.getConfiguration());
          }
        }
        this.mergeEnumerationFacets(compiler);
        this.setValidationStatus(net.sf.saxon.type.SchemaComponent.ValidationStatus.VALIDATED);
      }
    }
    
    [global::IKVM.Attributes.ThrowsAttribute(new string[] {
    "net.sf.saxon.trans.XPathException"})]
    public virtual void serialize(SchemaModelSerializer serializer)
    {
      // The id comes from the serializer and is written first; name and targetNamespace are
      // written only for named types, and the namespace only when it is non-empty.
      string id = serializer.getId(this, true);
      serializer.startElement("simpleType");
      serializer.emitAttribute("id", id);
      if (!this.isAnonymousType())
      {
        serializer.emitAttribute("name", this.getName());
        if (this.getTargetNamespace().Length != 0)
        {
          serializer.emitAttribute("targetNamespace", this.getTargetNamespace());
        }
      }
      serializer.emitAttribute("base", serializer.getTypeLink(this.getBaseType()));
      // Final prohibitions are written as space-separated tokens in a fixed order; for example
      // restriction and union flags give "restriction union".
      if (finalProhibitions != 0)
      {
        string finalValue = "";
        if ((finalProhibitions & SchemaType.DERIVATION_RESTRICTION) != 0)
        {
          finalValue = (finalValue.Length != 0 ? " " : "") + "restriction";
        }
        if ((finalProhibitions & SchemaType.DERIVATION_LIST) != 0)
        {
          finalValue = finalValue + (finalValue.Length != 0 ? " " : "") + "list";
        }
        if ((finalProhibitions & SchemaType.DERIVATION_UNION) != 0)
        {
          finalValue = finalValue + (finalValue.Length != 0 ? " " : "") + "union";
        }
        serializer.emitAttribute("final", finalValue);
      }
      this.serializeVariety(serializer);
      // The extended list can hold this type's enumeration set and inherited ones; only the first,
      // which is the local set when there is one, is written.
      bool enumerationsDone = false;
      global::java.util.Iterator i = this.getExtendedFacetList().iterator();
      while (i.hasNext())
      {
        Facet f = (Facet) i.next();
        if (f is EnumerationFacetSet)
        {
          if (enumerationsDone)
          {
            continue;
          }
          enumerationsDone = true;
        }
        f.serializeFacet(serializer);
      }
      serializer.endElement();
    }
    
    // Uses getWhitespaceAction, so an inherited whitespace facet also affects pattern matching in
    // checkAgainstFacets.
    [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {
    159, 48, 74, 103})]
    public virtual global::java.lang.CharSequence applyWhitespaceNormalization(global::java.lang.CharSequence value)
    {
      return Whitespace.applyWhitespaceNormalization(this.getWhitespaceAction(), value);
    }
    
    // The message names the value, the facet, its value when present and the type, then appends
    // the facet's own message if it has one; error code FORG0001 is always set.
    [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {
    162, 66, 127, 30, 117, 127, 51, 112, 104, 159, 7, 104, 115, 108})]
    public static net.sf.saxon.type.ValidationFailure makeValidationFailure(AtomicSequence primitiveValue, net.sf.saxon.type.SimpleType type, Facet f)
    {
      string extra = "Value " + Err.wrap(global::java.lang.CharSequence.Cast(UserSimpleType.displayValue(primitiveValue)), 4) + " contravenes the " + f.getName() + " facet " + (f.getValue() == null ? "" : Err.wrap(global::java.lang.CharSequence.Cast(f.getValue()), 4) + ' ') + "of the type " + type.getDescription();
      if (f.getMessage() != null)
      {
        extra = extra + ". " + f.getMessage();
      }
      net.sf.saxon.type.ValidationFailure failure = new net.sf.saxon.type.ValidationFailure(extra);
      failure.setConstraintReference(2, f.getConstraintName(), "1");
      failure.setErrorCode("FORG0001");
      return failure;
    }
    
    // Shortens long values for messages: a 45-character string becomes its first 30 characters
    // plus "...", 33 characters in all.
    [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {
    162, 87, 103, 106, 159, 4})]
    private static string displayValue(AtomicSequence value)
    {
      string str = value.getStringValue();
      if (str.Length > 30)
      {
        str = new global::java.lang.StringBuilder().append(str.Substring(0, 30)).append("...").toString();
      }
      return str;
    }
    
    // Wraps the type as a one-argument function whose argument is a property name, answered by
    // getComponentProperty.
    [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {
    162, 175, 236, 160, 106})]
    public static net.sf.saxon.om.Function getComponentAsFunction(net.sf.saxon.type.SimpleType type)
    {
      Callable call = new UserSimpleType.ComponentPropertyAccessor(type);
      CallableFunction function = new CallableFunction(1, call, net.sf.saxon.type.SchemaComponent.COMPONENT_FUNCTION_TYPE);
      return function;
    }
    
    public override net.sf.saxon.om.Function getComponentAsFunction()
    {
      return getComponentAsFunction(this);
    }
    
    public virtual net.sf.saxon.type.SchemaComponent getContextComponent()
    {
      return this.contextComponent;
    }
    
    // Builds facets for a built-in atomic type, used only by the "facets" property. Integer types
    // get min and max bounds when they have them; some string-derived fingerprints get pattern
    // facets; the two duration subtypes get patterns that limit which component letters may
    // appear; dateTimeStamp gets a required explicit timezone. Other types get an empty list.
    [global::IKVM.Attributes.SignatureAttribute("(Lnet/sf/saxon/type/BuiltInAtomicType;Lnet/sf/saxon/Configuration;)Ljava/util/List<Lcom/weldelia/ee/schema/Facet;>;")]
    [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {
    163, 40, 103, 103, 103, 104, 103, 99, 103, 104, 137, 104, 100, 103, 105, 137, 
    112, 191, 30, 133, 104, 108, 105, 165, 104, 108, 105, 165, 104, 108, 105, 229, 
    70, 104, 108, 105, 104, 108, 105, 165, 133, 104, 104, 108, 105, 109, 104, 108, 
    105, 106, 135, 191, 1, 2, 98, 141, 137})]
    private static global::java.util.List getExtendedFacetList(net.sf.saxon.type.BuiltInAtomicType t, net.sf.saxon.Configuration config)
    {
      global::java.util.ArrayList facets = new global::java.util.ArrayList(4);
      int prim = t.getPrimitiveType();
      int fp = t.getFingerprint();
      if (prim == StandardNames.XS_INTEGER)
      {
        net.sf.saxon.value.IntegerValue min = net.sf.saxon.value.IntegerValue.getMinInclusive(t);
        if (min != null)
        {
          MinInclusiveFacet mmf = new MinInclusiveFacet();
          mmf.setRequiredValue(min);
          facets.add((object) mmf);
        }
        net.sf.saxon.value.IntegerValue max = net.sf.saxon.value.IntegerValue.getMaxInclusive(t);
        if (max != null)
        {
          MaxInclusiveFacet mmf = new MaxInclusiveFacet();
          mmf.setRequiredValue(max);
          facets.add((object) mmf);
        }
      }
      else
      {
        if (prim == StandardNames.XS_STRING)
        {
          switch (fp)
          {
            // These fingerprints, and any not listed, add no pattern facet.
            case 553:
            case 554:
            {
              break;
            }
            
            case 555:
            {
              PatternFacet mmf = new PatternFacet(config);
              mmf.setValue("[a-zA-Z]{1,8}(-[a-zA-Z0-9]{1,8})*");
              facets.add((object) mmf);
              break;
            }
            
            case 556:
            {
              PatternFacet mmf = new PatternFacet(config);
              mmf.setValue("\\c+");
              facets.add((object) mmf);
              break;
            }
            
            case 558:
            {
              PatternFacet mmf = new PatternFacet(config);
              mmf.setValue("\\i\\c*");
              facets.add((object) mmf);
              break;
            }
            
            // These fingerprints get two separate pattern facets, and a value must match both.
            case 559:
            case 560:
            case 561:
            case 563:
            {
              PatternFacet mmf = new PatternFacet(config);
              mmf.setValue("\\i\\c*");
              facets.add((object) mmf);
              mmf = new PatternFacet(config);
              mmf.setValue("[\\i-[:]][\\c-[:]]*");
              facets.add((object) mmf);
              break;
            }
            
            default:
            {
              break;
            }
          }
        }
        else
        {
          if (fp == StandardNames.XS_DAY_TIME_DURATION)
          {
            PatternFacet mmf = new PatternFacet(config);
            mmf.setValue("[^YM]*(T.*)?");
            facets.add((object) mmf);
          }
          else
          {
            if (fp == StandardNames.XS_YEAR_MONTH_DURATION)
            {
              PatternFacet mmf = new PatternFacet(config);
              mmf.setValue("[^DT]*");
              facets.add((object) mmf);
            }
            else
            {
              if (fp == StandardNames.XS_DATE_TIME_STAMP)
              {
                ExplicitTimezoneFacet timezone = new ExplicitTimezoneFacet();
                try
                {
                  timezone.setValue("required");
                }
                catch (net.sf.saxon.type.SchemaException e)
                {
                  // Setting "required" is not expected to fail, so a failure is raised as an
                  // AssertionError.
                  throw new global::java.lang.AssertionError((object) e);
                }
                facets.add((object) timezone);
              }
            }
          }
        }
      }
      return facets;
    }
    
    // Answers one component property named by the string value of the first argument; unknown
    // names give an empty sequence.
    [global::IKVM.Attributes.ThrowsAttribute(new string[] {
    "net.sf.saxon.trans.XPathException"})]
    [global::IKVM.Attributes.ModifiersAttribute(global::IKVM.Attributes.Modifiers.Private | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Synthetic)]
    private static Sequence getComponentProperty(net.sf.saxon.type.SimpleType type, XPathContext context, Sequence[] arguments)
    {
      string prop = arguments[0].head().getStringValue();
      switch (prop)
      {
        case "class":
        {
          return new StringValue(global::java.lang.CharSequence.Cast("Simple Type Definition"));
        }
        case "implementation":
        {
          return new ObjectValue(type);
        }
        case "name":
        {
          if (type.isAnonymousType())
          {
            return EmptySequence.getInstance();
          }
          // The name is returned with the NCNAME annotation rather than as a plain string. Anonymous
          // types have no name or namespace and give an empty sequence.
          return new StringValue(global::java.lang.CharSequence.Cast(type.getName()), BuiltInAtomicType.NCNAME);
        }
        case "target namespace":
        {
          if (type.isAnonymousType())
          {
            return EmptySequence.getInstance();
          }
          return new AnyURIValue(global::java.lang.CharSequence.Cast(type.getTargetNamespace()));
        }
        // Each set bit adds one token, in the order restriction, extension, list, union, tested
        // with masks 1, 2, 8 and 4.
        case "final":
        {
          global::java.util.ArrayList items = new global::java.util.ArrayList();
          int fp = type.getFinalProhibitions();
          if ((fp & 1) != 0)
          {
            items.add((object) new StringValue(global::java.lang.CharSequence.Cast("restriction")));
          }
          if ((fp & 2) != 0)
          {
            items.add((object) new StringValue(global::java.lang.CharSequence.Cast("extension")));
          }
          if ((fp & 8) != 0)
          {
            items.add((object) new StringValue(global::java.lang.CharSequence.Cast("list")));
          }
          if ((fp & 4) != 0)
          {
            items.add((object) new StringValue(global::java.lang.CharSequence.Cast("union")));
          }
          return SequenceExtent.makeSequenceExtent(items);
        }
        // Only anonymous types have a context, and the cast assumes such types are UserSimpleType
        // instances; named types give an empty sequence.
        case "context":
        {
          if (type.isAnonymousType())
          {
            UserSimpleType ty = (UserSimpleType) type;
            net.sf.saxon.type.SchemaComponent contextComponent = ty.getContextComponent();
            if (contextComponent == null)
            {
              return EmptySequence.getInstance();
            }
            return contextComponent.getComponentAsFunction();
          }
          return EmptySequence.getInstance();
        }
        case "base type definition":
        {
          return type.getBaseType().getComponentAsFunction();
        }
        // User types report their extended list, built-in atomic types a synthesized list, and any
        // other type nothing.
        case "facets":
        {
          if (type is UserSimpleType)
          {
            global::java.util.ArrayList items = new global::java.util.ArrayList();
            global::java.util.Iterator iterator = ((UserSimpleType)type).getExtendedFacetList().iterator();
            while (iterator.hasNext())
            {
              Facet f = (Facet) iterator.next();
              items.add((object) f.getFacetAsFunctionItem());
            }
            return SequenceExtent.makeSequenceExtent(items);
          }
          if (type is BuiltInAtomicType)
          {
            global::java.util.List builtInFacets = UserSimpleType.getExtendedFacetList((net.sf.saxon.type.BuiltInAtomicType) type, context.getConfiguration());
            global::java.util.ArrayList items = new global::java.util.ArrayList();
            global::java.util.Iterator iterator = builtInFacets.iterator();
            while (iterator.hasNext())
            {
              Facet f = (Facet) iterator.next();
              items.add((object) f.getFacetAsFunctionItem());
            }
            return SequenceExtent.makeSequenceExtent(items);
          }
          return EmptySequence.getInstance();
        }
        // Always empty for every simple type.
        case "fundamental facets":
        {
          return EmptySequence.getInstance();
        }
        // Variety defaults to "atomic" unless the type reports list or union.
        case "variety":
        {
          string value = "atomic";
          if (type.isListType())
          {
            value = "list";
          }
          else
          {
            if (type.isUnionType())
            {
              value = "union";
            }
          }
          return new StringValue(global::java.lang.CharSequence.Cast(value));
        }
        case "primitive type definition":
        {
          // Non-atomic types and xs:anyAtomicType have no primitive type definition.
          if (type == BuiltInAtomicType.ANY_ATOMIC || !type.isAtomicType())
          {
            return EmptySequence.getInstance();
          }
          return ((AtomicType) type).getPrimitiveItemType().getComponentAsFunction();
        }
        // Only list types have an item type.
        case "item type definition":
        {
          if (type.isListType())
          {
            return ((ListType) type).getItemType().getComponentAsFunction();
          }
          return EmptySequence.getInstance();
        }
        // Each member is reported through its resolved type reference, in reference order; the
        // cast assumes union types here are UserUnionType instances.
        case "member type definitions":
        {
          if (type.isUnionType())
          {
            global::java.util.ArrayList items = new global::java.util.ArrayList();
            global::java.util.Iterator iterator = ((UserUnionType)type).getMemberTypeReferences().iterator();
            while (iterator.hasNext())
            {
              TypeReference tr = (TypeReference) iterator.next();
              items.add((object) tr.getTarget().getComponentAsFunction());
            }
            return SequenceExtent.makeSequenceExtent(items);
          }
          return EmptySequence.getInstance();
        }
        default:
        {
          return EmptySequence.getInstance();
        }
      }
    }
    
    // Both script-generation methods always throw with code SXJS0001, so these types cannot be
    // used in generated script code.
    [global::IKVM.Attributes.ThrowsAttribute(new string[] {
    "net.sf.saxon.trans.XPathException"})]
    public virtual string generateJavaScriptItemTypeTest(ItemType knownToBe, int targetVersion)
    {
      throw new XPathException("Cannot generate JS code for schema-aware types", "SXJS0001");
    }
    
    [global::IKVM.Attributes.ThrowsAttribute(new string[] {
    "net.sf.saxon.trans.XPathException"})]
    public virtual string generateJavaScriptItemTypeAcceptor(string errorCode, int targetVersion)
    {
      throw new XPathException("Cannot generate JS code for schema-aware types", "SXJS0001");
    }
    
    // Uses the interface's default behaviour, called explicitly.
    [global::IKVM.Attributes.HideFromJavaAttribute]
    public override net.sf.saxon.type.SchemaType getNearestNamedType()
    {
      return net.sf.saxon.type.SchemaType.__DefaultMethods.getNearestNamedType(this);
    }
    
    // Holds one simple type and forwards each call, with the caller's arguments, to
    // getComponentProperty.
    private sealed class ComponentPropertyAccessor : Callable
    {
      private readonly net.sf.saxon.type.SimpleType type;
      
      internal ComponentPropertyAccessor(net.sf.saxon.type.SimpleType type)
      {
        this.type = type;
      }
      
      public Sequence call(XPathContext context, Sequence[] arguments)
      {
        return UserSimpleType.getComponentProperty(type, context, arguments);
      }
    }
  }
}
