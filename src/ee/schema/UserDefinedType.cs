/*
 * Base state and behaviour shared by user-defined simple and complex schema types: the type's name
 * and fingerprint, its base-type reference, derivation method, final-derivation mask, the
 * declaration that holds an anonymous type, and the complex types that extend it. Subclasses
 * supply the abstract type tests, validation, content analysis and atomization. Name and
 * fingerprint are set together through setTypeName, and most name-based getters dereference the
 * stored QName. A fingerprint of -1 stands for "no name assigned", which isAnonymousType,
 * getDescription and getBaseTypeFingerprint all test for.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.ee.schema
{
	/// <summary>
	/// Class UserDefinedType. This is an abstract class that represents the common features of all user-defined
	/// types.
	/// </summary>
	[Implements(new string[]{"com.weldelia.ee.schema.UserSchemaComponent", "net.sf.saxon.type.SchemaType"})]
	public abstract class UserDefinedType : SchemaStructure, UserSchemaComponent, net.sf.saxon.type.SchemaComponent, net.sf.saxon.type.SchemaType
	{
		// Bit mask of derivation codes blocked on this type; allowsDerivation ANDs a requested
		// code against it.
		protected internal int finalProhibitions;

		// Null until setBaseTypeReference is called; getBaseType then falls back to the built-in
		// root type.
		private TypeReference baseTypeReference;

		// Used only to describe anonymous types, as "of element X" or "of attribute X".
		private net.sf.saxon.om.StructuredQName containingDeclarationName;

		private bool containingDeclarationIsAnElement;

		// One of the codes from setDerivationMethodName (1, 2, 4 or 8), defaulting to 1
		// (restriction) in the constructor.
		private int derivation;

		// Stays -1 until setTypeName supplies a value.
		private int fingerprint;

		private net.sf.saxon.om.StructuredQName qName;

		// Created on the first registerExtensionType call, so it stays null for types that nothing
		// extends.
		[Signature("Ljava/util/Set<Lcom/weldelia/ee/schema/UserComplexType;>;")]
		protected internal global::java.util.Set extendedTypes;

		[HideFromJava]
		public abstract bool validate(SchemaCompiler compiler);

		[HideFromJava]
		public abstract net.sf.saxon.om.Function getComponentAsFunction();

		[HideFromJava]
		public abstract bool isSimpleType();

		[HideFromJava]
		public abstract bool isAtomicType();

		[HideFromJava]
		public abstract void analyzeContentExpression(net.sf.saxon.expr.Expression expression, int kind);

		[HideFromJava]
		public abstract net.sf.saxon.om.AtomicSequence atomize(net.sf.saxon.om.NodeInfo node);

		[HideFromJava]
		public abstract bool isIdType();

		[HideFromJava]
		public abstract bool isIdRefType();

		[Signature("()Ljava/util/Set<Lcom/weldelia/ee/schema/UserComplexType;>;")]
		[LineNumberTable(new byte[]
		{
			161, 110, 104, 136
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual global::java.util.Set getExtensionTypes()
		{
			// Callers get an empty set instead of null when no extension has been registered.
			if (extendedTypes == null)
			{
				return global::java.util.Collections.emptySet();
			}
			return extendedTypes;
		}

		public virtual void setTypeName(net.sf.saxon.om.StructuredQName name, int fingerprint)
		{
			qName = name;
			this.fingerprint = fingerprint;
		}

		[LineNumberTable(145)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool isAnonymousType()
		{
			// A type counts as anonymous if it has no fingerprint or if its name is in the
			// anonymous-type namespace, even when a fingerprint exists.
			return (fingerprint != -1 && !global::java.lang.String.instancehelper_equals(getTargetNamespace(), (object)"http://ns.weldelia.com/anonymous-type")) ? false : true;
		}

		[LineNumberTable(new byte[]
		{
			161, 4, 103, 103, 118, 142, 104, 159,
			15, 17, 193, 103, 99, 138, 105, 114
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string getDescription()
		{
			// Fallback order for the description: a real name, then the containing declaration,
			// then the source location, then the name pool.
			int fingerprint = getFingerprint();
			net.sf.saxon.om.NamePool pool = getNamePool();
			if (fingerprint != -1 && !getStructuredQName().hasURI("http://ns.weldelia.com/anonymous-type"))
			{
				return getStructuredQName().getEQName();
			}
			string text;
			// Anonymous types declared inside an element or attribute are described by that
			// declaration, for example "of element order".
			if (containingDeclarationName != null)
			{
				return new global::java.lang.StringBuilder().append("of ").append(!containingDeclarationIsAnElement ? "attribute " : "element ").append(containingDeclarationName.getDisplayName()).toString();
			}
			string systemId = getSystemId();
			if (systemId != null)
			{
				int i = global::java.lang.String.instancehelper_lastIndexOf(systemId, 47);
				text = ((i < 0) ? systemId : global::java.lang.String.instancehelper_substring(systemId, i + 1));
				return new global::java.lang.StringBuilder().append("at ").append(text).append("#")
					.append(getLineNumber())
					.toString();
			}
			// Reached only when there is no usable name, no containing declaration and no
			// systemId.
			return pool.getEQName(fingerprint);
		}

		public virtual string getEQName()
		{
			return null;
		}

		[LineNumberTable(new byte[]
		{
			161, 74, 102, 130, 105, 130, 109, 159,
			3, 109, 159, 3
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static bool isSameURI(string s1, string s2)
		{
			// A null on either side gives false, so two null URIs are not treated as the same.
			if (s1 == null)
			{
				return false;
			}
			if (s2 == null)
			{
				return false;
			}
			if (global::java.lang.String.instancehelper_equals(s1, (object)s2))
			{
				return true;
			}
			if (global::java.lang.String.instancehelper_startsWith(s1, "file:///"))
			{
				s1 = new global::java.lang.StringBuilder().append("file:/").append(global::java.lang.String.instancehelper_substring(s1, "file:///".Length)).toString();
			}
			if (global::java.lang.String.instancehelper_startsWith(s2, "file:///"))
			{
				s2 = new global::java.lang.StringBuilder().append("file:/").append(global::java.lang.String.instancehelper_substring(s2, "file:///".Length)).toString();
			}
			return global::java.lang.String.instancehelper_equals(s1, (object)s2);
		}

		[LineNumberTable(new byte[]
		{
			160, 124, 104, 104, 134, 198, 127, 7,
			97
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.type.SchemaType getBaseType()
		{
			// With no explicit base, simple types derive from xs:anySimpleType and complex types
			// from xs:anyType.
			if (baseTypeReference == null)
			{
				if (isSimpleType())
				{
					return net.sf.saxon.type.AnySimpleType.getInstance();
				}
				return net.sf.saxon.type.AnyType.getInstance();
			}
			try
			{
				return (net.sf.saxon.type.SchemaType)(object)baseTypeReference.getTarget();
			}
			catch (net.sf.saxon.type.MissingComponentException ex)
			{
				// A base reference that cannot be resolved is rethrown as an unchecked
				// IllegalStateException, so callers need not handle a checked exception.
				throw new global::java.lang.IllegalStateException(ex);
			}
		}

		[Modifiers(Modifiers.Public)]
		public virtual void setBaseTypeReference(TypeReference baseType)
		{
			baseTypeReference = baseType;
		}

		[Modifiers(Modifiers.Public)]
		public virtual net.sf.saxon.om.StructuredQName getStructuredQName()
		{
			return qName;
		}

		[LineNumberTable(new byte[]
		{
			161, 54, 100, 130, 104, 103, 156
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool isSameType(net.sf.saxon.type.SchemaType other)
		{
			if (this == other)
			{
				return true;
			}
			// Built-in and other non-user types are matched by fingerprint alone.
			if (!(other is UserDefinedType))
			{
				return getFingerprint() == other.getFingerprint();
			}
			UserDefinedType userDefinedType = (UserDefinedType)other;
			// Two user-defined types need the same fingerprint and the same location, so anonymous
			// types sharing a fingerprint from different places stay distinct.
			return (getFingerprint() == other.getFingerprint() && hasSameLocation(userDefinedType)) ? true : false;
		}

		[LineNumberTable(82)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string getName()
		{
			return getStructuredQName().getLocalPart();
		}

		[LineNumberTable(new byte[]
		{
			160, 190, 109, 105, 109, 105, 109, 105,
			109, 137, 159, 6
		})]
		[Throws(new string[]{"net.sf.saxon.type.SchemaException"})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void setDerivationMethodName(string method)
		{
			// The codes 1, 2, 4 and 8 are single distinct bits, which lets them be combined in
			// finalProhibitions.
			if (global::java.lang.String.instancehelper_equals(method, (object)"restriction"))
			{
				derivation = 1;
				return;
			}
			if (global::java.lang.String.instancehelper_equals(method, (object)"union"))
			{
				derivation = 4;
				return;
			}
			if (global::java.lang.String.instancehelper_equals(method, (object)"list"))
			{
				derivation = 8;
				return;
			}
			if (global::java.lang.String.instancehelper_equals(method, (object)"extension"))
			{
				derivation = 2;
				return;
			}
			// Any other string, including null, is rejected with a SchemaException naming the
			// value.
			string text = new global::java.lang.StringBuilder().append("Unknown derivation method: ").append(method).toString();
			throw new net.sf.saxon.type.SchemaException(text);
		}

		[Modifiers(Modifiers.Public)]
		public virtual void setFinalProhibitions(int finalValue)
		{
			finalProhibitions = finalValue;
		}

		[LineNumberTable(94)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string getTargetNamespace()
		{
			return getStructuredQName().getURI();
		}

		[Modifiers(Modifiers.Public)]
		public virtual int getFingerprint()
		{
			return fingerprint;
		}

		[LineNumberTable(223)]
		[Modifiers(Modifiers.Public)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.om.NamePool getNamePool()
		{
			return getConfiguration().getNamePool();
		}

		[LineNumberTable(202)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool isComplexType()
		{
			return !isSimpleType();
		}

		[LineNumberTable(new byte[]
		{
			20, 232, 16, 231, 84, 231, 69, 231,
			70, 231, 70, 231, 76
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public UserDefinedType()
		{
			// An empty prohibition mask allows every derivation until setFinalProhibitions is
			// called.
			finalProhibitions = 0;
			containingDeclarationIsAnElement = true;
			derivation = 1;
			// A fingerprint of -1 with a null QName marks the type as anonymous until setTypeName
			// runs.
			fingerprint = -1;
			qName = null;
		}

		public virtual bool isExternalType()
		{
			return false;
		}

		[Modifiers(Modifiers.Public)]
		public virtual TypeReference getBaseTypeReference()
		{
			return baseTypeReference;
		}

		[LineNumberTable(new byte[]
		{
			160, 64, 104, 142
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual int getBaseTypeFingerprint()
		{
			// Returns -1, the same "no name" marker used for fingerprints, when no base has been
			// set.
			if (baseTypeReference != null)
			{
				return baseTypeReference.getTargetFingerprint();
			}
			return -1;
		}

		[LineNumberTable(191)]
		[Modifiers(Modifiers.Public)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual string getDisplayName()
		{
			return getStructuredQName().getDisplayName();
		}

		[Modifiers(Modifiers.Public)]
		public virtual int getBlock()
		{
			return 0;
		}

		[Modifiers(Modifiers.Public)]
		public virtual int getDerivationMethod()
		{
			return derivation;
		}

		public virtual bool allowsDerivation(int derivation)
		{
			// With finalProhibitions = 3 (restriction and extension), allowsDerivation(8) gives 3
			// & 8 = 0, which is true, and allowsDerivation(2) gives 2, which is false.
			return (finalProhibitions & derivation) == 0;
		}

		public virtual int getFinalProhibitions()
		{
			return finalProhibitions;
		}

		public virtual void setDerivationMethod(int method)
		{
			derivation = method;
		}

		[Throws(new string[]{"net.sf.saxon.type.SchemaException"})]
		[LineNumberTable(new byte[]
		{
			160, 233, 111
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Modifiers(Modifiers.Public)]
		public virtual void checkTypeDerivationIsOK(net.sf.saxon.type.SchemaType type, int block)
		{
			// Hands off to the complex-type derivation check, passing this type as the derived one
			// and the given type as the candidate base.
			UserComplexType.checkTypeDerivation((net.sf.saxon.type.ComplexType)(object)this, type, block);
		}

		public virtual void setContainingDeclaration(net.sf.saxon.om.StructuredQName declarationName, bool isElement)
		{
			containingDeclarationName = declarationName;
			containingDeclarationIsAnElement = isElement;
		}

		[Modifiers(Modifiers.Public)]
		[LineNumberTable(394)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string toString()
		{
			// The prefix comes from isComplexType, which is the negation of the subclass's
			// isSimpleType.
			return new global::java.lang.StringBuilder().append(!isComplexType() ? "SimpleType " : "ComplexType ").append(getDescription()).toString();
		}

		[Modifiers(Modifiers.Public)]
		public virtual net.sf.saxon.om.StructuredQName getContainingDeclarationName()
		{
			return containingDeclarationName;
		}

		[Modifiers(Modifiers.Public)]
		public virtual bool containingDeclarationIsElement()
		{
			return containingDeclarationIsAnElement;
		}

		[LineNumberTable(new byte[]
		{
			161, 96, 104, 140, 109
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual void registerExtensionType(UserComplexType derived)
		{
			// Capacity 5 is only an initial size; the set grows as more extending types register,
			// and duplicates are ignored.
			if (extendedTypes == null)
			{
				extendedTypes = new global::java.util.HashSet(5);
			}
			extendedTypes.add(derived);
		}

		[Signature("(Ljava/util/Set<Lcom/weldelia/ee/schema/UserComplexType;>;)V")]
		public virtual void setExtendedTypes(global::java.util.Set types)
		{
			// Replaces the whole set; passing null makes getExtensionTypes return an empty set
			// again.
			extendedTypes = types;
		}

		[HideFromJava]
		public virtual net.sf.saxon.type.SchemaType getNearestNamedType()
		{
			// Builds the result from this type through a static factory on SchemaType.
			return net.sf.saxon.type.SchemaType.makeUserDefinedComplexType(this);
		}
	}
}
