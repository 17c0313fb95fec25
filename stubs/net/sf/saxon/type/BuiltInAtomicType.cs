// Stand-in for the base engine's BuiltInAtomicType: the members that the files call or override.
namespace net.sf.saxon.type
{
	public class BuiltInAtomicType : java.lang.Object, net.sf.saxon.type.ItemType, net.sf.saxon.type.SimpleType, net.sf.saxon.type.SchemaType, net.sf.saxon.type.AtomicType
	{
		public static net.sf.saxon.type.BuiltInAtomicType ANY_ATOMIC;

		public static net.sf.saxon.type.BuiltInAtomicType ANY_ATOMIC_TYPE;

		public static net.sf.saxon.type.BuiltInAtomicType ANY_URI;

		public static net.sf.saxon.type.BuiltInAtomicType BOOLEAN;

		public static net.sf.saxon.type.BuiltInAtomicType DATE_TIME;

		public static net.sf.saxon.type.BuiltInAtomicType DATE_TIME_STAMP;

		public static readonly net.sf.saxon.type.BuiltInAtomicType DECIMAL;

		public static net.sf.saxon.type.BuiltInAtomicType DOUBLE;

		public static net.sf.saxon.type.BuiltInAtomicType ENTITY;

		public static net.sf.saxon.type.BuiltInAtomicType FLOAT;

		public static net.sf.saxon.type.BuiltInAtomicType gkq;

		public static net.sf.saxon.type.BuiltInAtomicType ID;

		public static net.sf.saxon.type.BuiltInAtomicType IDREF;

		public static net.sf.saxon.type.BuiltInAtomicType INTEGER;

		public static net.sf.saxon.type.BuiltInAtomicType LANGUAGE;

		public static net.sf.saxon.type.BuiltInAtomicType NCNAME;

		public static net.sf.saxon.type.BuiltInAtomicType NON_NEGATIVE_INTEGER;

		public static net.sf.saxon.type.BuiltInAtomicType NORMALIZED_STRING;

		public static net.sf.saxon.type.BuiltInAtomicType NOTATION;

		public static net.sf.saxon.type.BuiltInAtomicType NUMERIC;

		public static net.sf.saxon.type.BuiltInAtomicType POSITIVE_INTEGER;

		public static net.sf.saxon.type.BuiltInAtomicType QNAME;

		public static net.sf.saxon.type.BuiltInAtomicType STRING;

		public static net.sf.saxon.type.BuiltInAtomicType TOKEN;

		public static net.sf.saxon.type.BuiltInAtomicType UNTYPED_ATOMIC;

		private static net.sf.saxon.type.BuiltInAtomicType NAME;

		// The built-in atomic types: each knows its name, fingerprint (that of its standard name) and base type.
		static BuiltInAtomicType()
		{
			// Only these types exist here. Other built-in types such as xs:date, xs:duration or
			// xs:hexBinary have no field and no entry, so forLocalName and forFingerprint give
			// null for them, whereas Saxon defines every built-in atomic type.
			BuiltInAtomicType anyAtomic = new BuiltInAtomicType(net.sf.saxon.om.StandardNames.XS_ANY_ATOMIC_TYPE, "anyAtomicType", null, false);
			ANY_ATOMIC = anyAtomic;
			ANY_ATOMIC_TYPE = anyAtomic;
			UNTYPED_ATOMIC = new BuiltInAtomicType(net.sf.saxon.om.StandardNames.XS_UNTYPED_ATOMIC, "untypedAtomic", anyAtomic, true);
			STRING = new BuiltInAtomicType(net.sf.saxon.om.StandardNames.XS_STRING, "string", anyAtomic, true);
			NORMALIZED_STRING = new BuiltInAtomicType(553, "normalizedString", STRING, false);
			TOKEN = new BuiltInAtomicType(554, "token", NORMALIZED_STRING, false);
			LANGUAGE = new BuiltInAtomicType(555, "language", TOKEN, false);
			NAME = new BuiltInAtomicType(558, "Name", TOKEN, false);
			NCNAME = new BuiltInAtomicType(559, "NCName", NAME, false);
			ID = new BuiltInAtomicType(net.sf.saxon.om.StandardNames.XS_ID, "ID", NCNAME, false);
			IDREF = new BuiltInAtomicType(561, "IDREF", NCNAME, false);
			ENTITY = new BuiltInAtomicType(563, "ENTITY", NCNAME, false);
			BOOLEAN = new BuiltInAtomicType(net.sf.saxon.om.StandardNames.XS_BOOLEAN, "boolean", anyAtomic, true);
			NUMERIC = new BuiltInAtomicType(635, "numeric", anyAtomic, false);
			DECIMAL = new BuiltInAtomicType(net.sf.saxon.om.StandardNames.XS_DECIMAL, "decimal", anyAtomic, true);
			INTEGER = new BuiltInAtomicType(net.sf.saxon.om.StandardNames.XS_INTEGER, "integer", DECIMAL, false);
			NON_NEGATIVE_INTEGER = new BuiltInAtomicType(540, "nonNegativeInteger", INTEGER, false);
			POSITIVE_INTEGER = new BuiltInAtomicType(net.sf.saxon.om.StandardNames.XS_POSITIVE_INTEGER, "positiveInteger", NON_NEGATIVE_INTEGER, false);
			DOUBLE = new BuiltInAtomicType(net.sf.saxon.om.StandardNames.XS_DOUBLE, "double", anyAtomic, true);
			FLOAT = new BuiltInAtomicType(net.sf.saxon.om.StandardNames.XS_FLOAT, "float", anyAtomic, true);
			QNAME = new BuiltInAtomicType(530, "QName", anyAtomic, true);
			NOTATION = new BuiltInAtomicType(531, "NOTATION", anyAtomic, true);
			ANY_URI = new BuiltInAtomicType(529, "anyURI", anyAtomic, true);
			DATE_TIME = new BuiltInAtomicType(net.sf.saxon.om.StandardNames.XS_DATE_TIME, "dateTime", anyAtomic, true);
			DATE_TIME_STAMP = new BuiltInAtomicType(net.sf.saxon.om.StandardNames.XS_DATE_TIME_STAMP, "dateTimeStamp", DATE_TIME, false);
		}

		private readonly int fingerprint = -1;

		private readonly string localName;

		private readonly BuiltInAtomicType baseType;

		private readonly bool primitive;

		public BuiltInAtomicType()
		{
		}

		private static readonly global::System.Collections.Generic.Dictionary<string, BuiltInAtomicType> byLocalName = new global::System.Collections.Generic.Dictionary<string, BuiltInAtomicType>();

		internal static BuiltInAtomicType forLocalName(string localName)
		{
			BuiltInAtomicType type;
			return byLocalName.TryGetValue(localName, out type) ? type : null;
		}

		private static readonly global::System.Collections.Generic.Dictionary<int, BuiltInAtomicType> byFingerprint = new global::System.Collections.Generic.Dictionary<int, BuiltInAtomicType>();

		internal static BuiltInAtomicType forFingerprint(int fingerprint)
		{
			BuiltInAtomicType type;
			return byFingerprint.TryGetValue(fingerprint, out type) ? type : null;
		}

		private BuiltInAtomicType(int fingerprint, string localName, BuiltInAtomicType baseType, bool primitive)
		{
			byLocalName[localName] = this;
			byFingerprint[fingerprint] = this;
			this.fingerprint = fingerprint;
			this.localName = localName;
			this.baseType = baseType;
			this.primitive = primitive;
		}

		private bool isDerivedFrom(BuiltInAtomicType type)
		{
			for (BuiltInAtomicType t = this; t != null; t = t.baseType)
			{
				if (t == type)
				{
					return true;
				}
			}
			return false;
		}

		public override string toString()
		{
			return getDisplayName();
		}

		/// <summary>
		/// Empty here, so no content expression is rejected; Saxon's version reports a static error
		/// when the expression cannot yield content of the simple type.
		/// </summary>
		public static void analyzeContentExpression(global::javax.xml.transform.SourceLocator userSimpleType0, net.sf.saxon.expr.Expression expression1, net.sf.saxon.expr.StaticContext staticContext2, int arg3)
		{
		}

		/// <summary>
		/// Empty too, so this overload makes no check either.
		/// </summary>
		public static void analyzeContentExpression(net.sf.saxon.type.SimpleType simpleType0, net.sf.saxon.expr.Expression expression1, int arg2)
		{
		}

		public virtual string getDisplayName()
		{
			return "xs:" + localName;
		}

		public virtual int getFingerprint()
		{
			return fingerprint;
		}

		public virtual string getName()
		{
			return localName;
		}

		// The layer counts xs:integer as the primitive type of the integer types.
		public virtual int getPrimitiveType()
		{
			return isDerivedFrom(INTEGER) ? INTEGER.fingerprint : getPrimitiveItemType() is BuiltInAtomicType p ? p.fingerprint : fingerprint;
		}

		public virtual net.sf.saxon.type.StringConverter getStringConverter(net.sf.saxon.lib.ConversionRules conversionRules0)
		{
			throw new net.sf.saxon.trans.XPathException("BuiltInAtomicType.getStringConverter is not available in the engine stand-in");
		}

		public static net.sf.saxon.type.BuiltInAtomicType getTypeWithAlphaCode(string arg0)
		{
			throw new net.sf.saxon.trans.XPathException("BuiltInAtomicType.getTypeWithAlphaCode is not available in the engine stand-in");
		}

		public virtual bool isNamespaceSensitive()
		{
			return isDerivedFrom(QNAME) || isDerivedFrom(NOTATION);
		}

		// Values of every built-in type here have an order but QNames and notations.
		public virtual bool isOrdered(bool arg0)
		{
			return !isNamespaceSensitive();
		}

		public virtual bool isOrdered()
		{
			return isOrdered(false);
		}

		public virtual bool isPrimitiveNumeric()
		{
			return this == DOUBLE || this == FLOAT || this == DECIMAL || this == NUMERIC;
		}

		public virtual bool isPrimitiveType()
		{
			return primitive;
		}

		public virtual net.sf.saxon.type.ValidationFailure validate(net.sf.saxon.value.AtomicValue atomicValue0, global::java.lang.CharSequence charSequence1, net.sf.saxon.lib.ConversionRules conversionRules2)
		{
			throw new net.sf.saxon.trans.XPathException("BuiltInAtomicType.validate is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.ValidationFailure validateContent(global::java.lang.CharSequence charSequence0, object arg1, net.sf.saxon.lib.ConversionRules conversionRules2)
		{
			return validateContent(charSequence0, arg1 as net.sf.saxon.om.NamespaceResolver, conversionRules2);
		}

		public virtual net.sf.saxon.value.SequenceType oneOrMore()
		{
			throw new net.sf.saxon.trans.XPathException("BuiltInAtomicType.oneOrMore is not available in the engine stand-in");
		}

		public virtual bool allowsDerivation(int derivation)
		{
			throw new net.sf.saxon.trans.XPathException("BuiltInAtomicType.allowsDerivation is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.AtomicSequence atomize(net.sf.saxon.om.NodeInfo node)
		{
			throw new net.sf.saxon.trans.XPathException("BuiltInAtomicType.atomize is not available in the engine stand-in");
		}

		/// <summary>
		/// Empty here, so any base passes; Saxon's version throws a schema error when this type is
		/// not derived from the given one.
		/// </summary>
		public virtual void checkTypeDerivationIsOK(net.sf.saxon.type.SchemaType @base, int block)
		{
		}

		public virtual bool equals(net.sf.saxon.type.SchemaType schemaType0)
		{
			return schemaType0 == this;
		}

		public virtual string getAlphaCode()
		{
			throw new net.sf.saxon.trans.XPathException("BuiltInAtomicType.getAlphaCode is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.PlainType getAtomizedItemType()
		{
			return this;
		}

		public virtual net.sf.saxon.type.SchemaType getBaseType()
		{
			return baseType != null ? baseType : net.sf.saxon.type.AnySimpleType.getInstance();
		}

		public virtual int getBlock()
		{
			throw new net.sf.saxon.trans.XPathException("BuiltInAtomicType.getBlock is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.SchemaType getBuiltInBaseType()
		{
			return getBaseType();
		}

		public virtual net.sf.saxon.om.Function getComponentAsFunction()
		{
			throw new net.sf.saxon.trans.XPathException("BuiltInAtomicType.getComponentAsFunction is not available in the engine stand-in");
		}

		public virtual int getDerivationMethod()
		{
			throw new net.sf.saxon.trans.XPathException("BuiltInAtomicType.getDerivationMethod is not available in the engine stand-in");
		}

		public virtual string getDescription()
		{
			return getDisplayName();
		}

		public virtual int getFinalProhibitions()
		{
			throw new net.sf.saxon.trans.XPathException("BuiltInAtomicType.getFinalProhibitions is not available in the engine stand-in");
		}

		public virtual int getNameCode()
		{
			return fingerprint;
		}

		public virtual net.sf.saxon.type.SchemaType getNearestNamedType()
		{
			return this;
		}

		public virtual net.sf.saxon.type.ItemType getPrimitiveItemType()
		{
			BuiltInAtomicType t = this;
			while (!t.primitive && t.baseType != null && t.baseType != ANY_ATOMIC)
			{
				t = t.baseType;
			}
			return t;
		}

		public virtual int getRedefinitionLevel()
		{
			throw new net.sf.saxon.trans.XPathException("BuiltInAtomicType.getRedefinitionLevel is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.StructuredQName getStructuredQName()
		{
			return new net.sf.saxon.om.StructuredQName("xs", net.sf.saxon.lib.NamespaceConstant.SCHEMA, localName);
		}

		public virtual string getTargetNamespace()
		{
			return net.sf.saxon.lib.NamespaceConstant.SCHEMA;
		}

		public virtual net.sf.saxon.om.AtomicSequence getTypedValue(global::java.lang.CharSequence value, net.sf.saxon.om.NamespaceResolver resolver, net.sf.saxon.lib.ConversionRules rules)
		{
			throw new net.sf.saxon.trans.XPathException("BuiltInAtomicType.getTypedValue is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.UType getUType()
		{
			throw new net.sf.saxon.trans.XPathException("BuiltInAtomicType.getUType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.SchemaComponent.ValidationStatus getValidationStatus()
		{
			throw new net.sf.saxon.trans.XPathException("BuiltInAtomicType.getValidationStatus is not available in the engine stand-in");
		}

		public virtual int getWhitespaceAction()
		{
			throw new net.sf.saxon.trans.XPathException("BuiltInAtomicType.getWhitespaceAction is not available in the engine stand-in");
		}

		public virtual bool isAnonymousType()
		{
			return false;
		}

		public virtual bool isAtomicType()
		{
			return true;
		}

		public virtual bool isBuiltInType()
		{
			return true;
		}

		public virtual bool isComplexType()
		{
			return false;
		}

		public virtual bool isExternalType()
		{
			return false;
		}

		public virtual bool isIdRefType()
		{
			return isDerivedFrom(IDREF);
		}

		public virtual bool isIdType()
		{
			return isDerivedFrom((BuiltInAtomicType)ID);
		}

		public virtual bool isListType()
		{
			return false;
		}

		public virtual bool isPlainType()
		{
			return true;
		}

		public virtual bool isSameType(net.sf.saxon.type.SchemaType other)
		{
			return other == this;
		}

		public virtual bool isSimpleType()
		{
			return true;
		}

		public virtual bool isUnionType()
		{
			return false;
		}

		public virtual bool matches(net.sf.saxon.om.Item item, net.sf.saxon.type.TypeHierarchy th)
		{
			throw new net.sf.saxon.trans.XPathException("BuiltInAtomicType.matches is not available in the engine stand-in");
		}

		public virtual bool matchesItem(net.sf.saxon.om.Item item0, bool arg1, net.sf.saxon.Configuration configuration2)
		{
			throw new net.sf.saxon.trans.XPathException("BuiltInAtomicType.matchesItem is not available in the engine stand-in");
		}

		// The lexical form is checked by System.Xml's datatype of the same name; a type that it
		// lacks (anyAtomicType, untypedAtomic) takes any string, one it holds only in XSD 1.1
		// is checked as its base type.
		public virtual net.sf.saxon.type.ValidationFailure validateContent(global::java.lang.CharSequence value, net.sf.saxon.om.NamespaceResolver nsResolver, net.sf.saxon.lib.ConversionRules rules)
		{
			for (BuiltInAtomicType t = this; t != null; t = t.baseType)
			{
				global::System.Xml.Schema.XmlSchemaSimpleType xmlType = global::System.Xml.Schema.XmlSchemaType.GetBuiltInSimpleType(new global::System.Xml.XmlQualifiedName(t.localName, net.sf.saxon.lib.NamespaceConstant.SCHEMA));
				if (xmlType != null)
				{
					try
					{
						xmlType.Datatype.ParseValue(value.ToString(), new global::System.Xml.NameTable(), new NamespaceResolverAdapter(nsResolver));
						return null;
					}
					catch (global::System.Exception)
					{
						return new ValidationFailure(net.sf.saxon.trans.Err.wrap(value, net.sf.saxon.trans.Err.VALUE) + " is not a valid " + getDisplayName());
					}
				}
			}
			return null;
		}

		// System.Xml's view of the prefixes in scope, for QName and NOTATION values
		private sealed class NamespaceResolverAdapter : global::System.Xml.IXmlNamespaceResolver
		{
			private readonly net.sf.saxon.om.NamespaceResolver resolver;

			internal NamespaceResolverAdapter(net.sf.saxon.om.NamespaceResolver resolver)
			{
				this.resolver = resolver;
			}

			public string LookupNamespace(string prefix)
			{
				return resolver == null ? null : resolver.getURIForPrefix(prefix, true);
			}

			public string LookupPrefix(string namespaceName)
			{
				return null;
			}

			public global::System.Collections.Generic.IDictionary<string, string> GetNamespacesInScope(global::System.Xml.XmlNamespaceScope scope)
			{
				return new global::System.Collections.Generic.Dictionary<string, string>();
			}
		}

		public virtual void visitNamedSchemaComponents(net.sf.saxon.type.SchemaComponentVisitor schemaComponentVisitor0)
		{
		}

		net.sf.saxon.om.Function net.sf.saxon.type.SchemaComponent.getComponentAsFunction()
		{
			return getComponentAsFunction();
		}

		public virtual bool matchesItem(net.sf.saxon.value.AtomicValue item, bool allowURIPromotion, net.sf.saxon.Configuration config)
		{
			throw new net.sf.saxon.trans.XPathException("BuiltInAtomicType.matchesItem is not available in the engine stand-in");
		}

		public virtual string toExportString()
		{
			throw new net.sf.saxon.trans.XPathException("BuiltInAtomicType.toExportString is not available in the engine stand-in");
		}

		public virtual java.lang.Iterable getPlainMemberTypes()
		{
			return java.util.Collections.singleton(this);
		}
	}
}
