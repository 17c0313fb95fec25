/*
 * Holds the state shared by user-defined schema types: a name code from the configuration's name
 * pool, an optional base-type reference, the derivation method and final-prohibition bits, the
 * declaration that encloses an anonymous type, and the set of complex types that extend this one.
 * Name queries decode the name code through the name pool. getDescription falls back from the
 * type's name to its containing declaration, and then to its source location, when no usable name
 * exists. Subclasses supply the simple/complex, atomic and ID behaviour and validation. Type
 * identity compares the fingerprint plus the source location, so two distinct objects built from
 * one declaration count as the same type.
 */
using System;
using System.Runtime.Serialization;
using IKVM.Attributes;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.type;
using java.io;
using java.util;

namespace com.weldelia.schema
{
	[Implements(new string[]
	{
		"java.io.Serializable",
		"com.weldelia.schema.UserSchemaComponent",
		"net.sf.saxon.type.SchemaType"
	})]
	[Serializable]
	public abstract class UserDefinedType : SchemaStructure, Serializable.__Interface, SchemaComponent, SchemaType, UserSchemaComponent
	{
		// Defaults are no final prohibitions, no containing declaration, element context,
		// derivation 1 (the value setDerivationMethodName gives "restriction") and no name (-1).
		public UserDefinedType()
		{
			this.finalProhibitions = 0;
			this.containingDeclarationName = -1;
			this.containedInElement = true;
			this.derivation = 1;
			this.nameCode = -1;
		}

		public abstract FunctionItem getComponentAsFunction();

		public abstract bool validate(SchemaCompiler compiler);

		public abstract bool isSimpleType();

		public abstract string getEQName();

		public abstract bool isAtomicType();

		public abstract void analyzeContentExpression(Expression expression, int kind, StaticContext env);

		public abstract AtomicSequence atomize(NodeInfo node);

		public abstract bool isIdType();

		public abstract bool isIdRefType();

		// Keeps only the low 20 bits of the name code. -1 is passed through as the unnamed marker
		// rather than masked, which would otherwise turn it into 1048575.
		public virtual int getFingerprint()
		{
			int result;
			if (this.nameCode == -1)
			{
				result = -1;
			}
			else
			{
				result = (this.nameCode & 1048575);
			}
			return result;
		}

		// For another user-defined type, equal fingerprints are not enough: the line, column and
		// system ID must also match, so anonymous types declared in different places stay
		// distinct. Any other schema type is compared by fingerprint alone.
		public virtual bool isSameType(SchemaType other)
		{
			bool result;
			if ((object)this == (object)other)
			{
				result = true;
			}
			else
			{
				if (other is UserDefinedType)
				{
					UserDefinedType userDefinedType = (UserDefinedType)other;
					result = this.getFingerprint() == userDefinedType.getFingerprint()
						&& this.getLineNumber() == userDefinedType.getLineNumber()
						&& this.getColumnNumber() == userDefinedType.getColumnNumber()
						&& UserDefinedType.isSameURI(this.getSystemId(), userDefinedType.getSystemId());
				}
				else
				{
					result = (this.getFingerprint() == other.getFingerprint());
				}
			}
			return result;
		}

		public static bool isSameURI(string s1, string s2)
		{
			bool result;
			if (s1 == null || s2 == null)
			{
				result = false;
			}
			else
			{
				if (s1.Equals(s2))
				{
					result = true;
				}
				else
				{
					if (s1.StartsWith("file:///", StringComparison.Ordinal))
					{
						s1 = "file:/" + s1.Substring(8);
					}
					if (s2.StartsWith("file:///", StringComparison.Ordinal))
					{
						s2 = "file:/" + s2.Substring(8);
					}
					result = s1.Equals(s2);
				}
			}
			return result;
		}

		public virtual string getName()
		{
			return this.getConfiguration().getNamePool().getLocalName(this.getNameCode());
		}

		[Signature("()Ljava/util/Set<Lcom/weldelia/schema/UserComplexType;>;")]
		public virtual Set getExtensionTypes()
		{
			Set result;
			if (this.extendedTypes == null)
			{
				result = Collections.emptySet();
			}
			else
			{
				result = this.extendedTypes;
			}
			return result;
		}

		[Signature("(Ljava/util/Set<Lcom/weldelia/schema/UserComplexType;>;)V")]
		public virtual void setExtendedTypes(Set types)
		{
			// Replaces the set outright; registerExtensionType then adds to whichever set is
			// stored here.
			this.extendedTypes = types;
		}

		public virtual string getDescription()
		{
			string result;
			int fingerprint = this.getFingerprint();
			NamePool namePool = this.getNamePool();
			if (fingerprint != -1 && !string.Equals("http://ns.weldelia.com/anonymous-type", namePool.getURI(fingerprint)))
			{
				result = namePool.getDisplayName(fingerprint);
			}
			else
			{
				if (this.containingDeclarationName != -1)
				{
					result = "of " + ((!this.containedInElement) ? "attribute " : "element ") + namePool.getDisplayName(this.containingDeclarationName);
				}
				else
				{
					string systemId = this.getSystemId();
					if (systemId == null)
					{
						result = namePool.getDisplayName(fingerprint);
					}
					else
					{
						int num = systemId.LastIndexOf('/');
						string text = (num < 0) ? systemId : systemId.Substring(num + 1);
						result = "at " + text + "#" + this.getLineNumber();
					}
				}
			}
			return result;
		}

		[Throws(new string[] { "net.sf.saxon.type.UnresolvedReferenceException" })]
		public virtual SchemaType getBaseType()
		{
			SchemaType result;
			if (this.baseTypeReference == null)
			{
				if (this.isSimpleType())
				{
					result = AnySimpleType.getInstance();
				}
				else
				{
					result = AnyType.getInstance();
				}
			}
			else
			{
				result = (SchemaType)this.baseTypeReference.getTarget();
			}
			return result;
		}

		public virtual void setBaseTypeReference(TypeReference baseType)
		{
			this.baseTypeReference = baseType;
		}

		public virtual TypeReference getBaseTypeReference()
		{
			return this.baseTypeReference;
		}

		public virtual int getBaseTypeFingerprint()
		{
			// -1 without a reference, the same unnamed marker getFingerprint uses.
			int result;
			if (this.baseTypeReference != null)
			{
				result = this.baseTypeReference.getFingerprint();
			}
			else
			{
				result = -1;
			}
			return result;
		}

		public virtual void setNameCode(int nameCode)
		{
			this.nameCode = nameCode;
		}

		public virtual int getNameCode()
		{
			return this.nameCode;
		}

		public virtual NamePool getNamePool()
		{
			return this.getConfiguration().getNamePool();
		}

		[Obsolete]
		public virtual string getLocalName()
		{
			return this.getName();
		}

		public virtual string getTargetNamespace()
		{
			return this.getConfiguration().getNamePool().getURI(this.getNameCode());
		}

		public virtual string getDisplayName()
		{
			return this.getConfiguration().getNamePool().getDisplayName(this.nameCode);
		}

		public virtual bool isExternalType()
		{
			return false;
		}

		// A type with name code -1 is anonymous. A named type counts as anonymous only when its
		// URI is the anonymous-type namespace that getDescription also skips.
		public virtual bool isAnonymousType()
		{
			bool result;
			if (this.nameCode != -1)
			{
				result = string.Equals(this.getNamePool().getURI(this.getFingerprint()), "http://ns.weldelia.com/anonymous-type");
			}
			else
			{
				result = true;
			}
			return result;
		}

		public bool isComplexType()
		{
			return !this.isSimpleType();
		}

		public virtual int getBlock()
		{
			return 0;
		}

		public virtual int getDerivationMethod()
		{
			return this.derivation;
		}

		// Each bit set in finalProhibitions blocks the matching derivation. With prohibitions 3,
		// derivation 2 gives 3 & 2 = 2, so it is not allowed, while derivation 4 gives 0 and is
		// allowed.
		public virtual bool allowsDerivation(int derivation)
		{
			return (this.finalProhibitions & derivation) == 0;
		}

		public virtual int getFinalProhibitions()
		{
			return this.finalProhibitions;
		}

		public virtual void setFinalProhibitions(int finalValue)
		{
			this.finalProhibitions = finalValue;
		}

		public virtual void setDerivationMethod(int method)
		{
			this.derivation = method;
		}

		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public virtual void setDerivationMethodName(string method)
		{
			if (method.Equals("restriction"))
			{
				this.derivation = 1;
			}
			else
			{
				if (method.Equals("union"))
				{
					this.derivation = 4;
				}
				else
				{
					if (method.Equals("list"))
					{
						this.derivation = 8;
					}
					else
					{
						if (!method.Equals("extension"))
						{
							string message = "Unknown derivation method: " + method;
							throw new SchemaException(message);
						}
						this.derivation = 2;
					}
				}
			}
		}

		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public virtual void checkTypeDerivationIsOK(SchemaType type, int block)
		{
			UserComplexType.checkTypeDerivation((ComplexType)this, type, block);
		}

		// Records the declaration whose fingerprint getDescription uses to label an anonymous
		// type; isElement chooses the "element" or "attribute" wording.
		public virtual void setContainingDeclaration(int fingerprint, bool isElement)
		{
			int num;
			if (isElement)
			{
				num = 1;
			}
			else
			{
				num = 0;
			}
			int num2 = num;
			this.containingDeclarationName = fingerprint;
			this.containedInElement = (num2 != 0);
		}

		public virtual int getContainingDeclarationName()
		{
			return this.containingDeclarationName;
		}

		public virtual bool containingDeclarationIsElement()
		{
			return this.containedInElement;
		}

		// Creates the set lazily on first registration. Because it is a HashSet, registering the
		// same derived type twice keeps a single entry.
		protected internal virtual void registerExtensionType(UserComplexType derived)
		{
			if (this.extendedTypes == null)
			{
				this.extendedTypes = new HashSet(5);
			}
			this.extendedTypes.add(derived);
		}

		[HideFromJava]
		protected UserDefinedType(SerializationInfo A_1, StreamingContext A_2) : base(A_1, A_2)
		{
		}

		protected internal int finalProhibitions;

		private TypeReference baseTypeReference;

		private int containingDeclarationName;

		private bool containedInElement;

		private int derivation;

		private int nameCode;

		[Signature("Ljava/util/Set<Lcom/weldelia/schema/UserComplexType;>;")]
		protected internal Set extendedTypes;
	}
}
