/*
 * Checks values typed as ENTITY, as a list of ENTITY, or as a union with an ENTITY member against
 * the names of unparsed entities declared through setUnparsedEntity, and passes every event on to
 * the next receiver unchanged. allocateChecker picks one checker per schema type, and checkerMap
 * caches it so later elements and attributes of the same type reuse it. Attribute values are
 * checked as soon as they arrive. Element text is buffered between startElement and endElement and
 * checked when the element closes. An undeclared name goes to the pipeline's error listener and is
 * then thrown, which stops the stream.
 */
using com.weldelia.ee.schema;
using IKVM.Attributes;
using IKVM.Runtime;
using java.io;
using java.lang;
using java.util;
using javax.xml.transform;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.expr.sort;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.@event;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.value;
using System;
using System.Linq;
using System.Runtime.CompilerServices;

namespace com.weldelia.ee.validate
{
    public class EntityValidator : ProxyReceiver
    {
        /// <summary>
        /// Names of unparsed entities received so far. A reference passes only if its exact,
        /// case-sensitive string is in this set at the moment it is checked.
        /// </summary>
        [Signature("Ljava/util/Set<Ljava/lang/String;>;")]
        private Set declaredEntities;

        /// <summary>
        /// Checker for the element that is currently open, or null when that element's type needs
        /// no check. While it is non-null, characters appends text to buffer.
        /// </summary>
        private EntityChecker currentElementChecker;

        /// <summary>
        /// Accumulated text of the current element; every endElement empties it.
        /// </summary>
        private FastStringBuffer buffer;

        /// <summary>
        /// Location of the most recent text event. It is used as the error location when element
        /// content is checked at endElement.
        /// </summary>
        private Location textLocationId;

        /// <summary>
        /// Cache from schema type to its checker, including the shared no-op checker.
        /// allocateChecker never returns null, so it runs at most once per distinct type for each
        /// validator instance.
        /// </summary>
        [Signature("Ljava/util/Map<Lnet/sf/saxon/type/SchemaType;Lcom/weldelia/ee/validate/EntityValidator$EntityChecker;>;")]
        private Map checkerMap;

        /// <summary>
        /// Shared no-op checker for every type that holds no entity names. startElement compares
        /// against this exact instance to switch buffering off.
        /// </summary>
        private static NonIdChecker SINGLETON_NON_ENTITY_CHECKER;

        // Set by the configuration that builds the validation pipeline; errors here still go to
        // the pipeline's error listener.
        private ValidationContext validationContext;

        public virtual void setValidationContext(ValidationContext validationContext)
        {
            this.validationContext = validationContext;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitializeStatics()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[]
        {
            1,
            233,
            51,
            141,
            103,
            109,
            104,
            237,
            73
        })]
        public EntityValidator(net.sf.saxon.@event.Receiver next) : base(next)
        {
            declaredEntities = new java.util.HashSet(10);
            currentElementChecker = null;
            buffer = new FastStringBuffer(64);
            textLocationId = null;
            checkerMap = new HashMap(10);
        }

        /// <summary>
        /// Decides whether a simple type can hold entity names. An atomic type must derive from the
        /// built-in ENTITY type, and a list is judged by its item type. A union qualifies if any
        /// member does, searched depth-first, so a union whose member is a list of ENTITY returns
        /// true. Any other kind of type returns false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[]
        {
            160,
            69,
            104,
            116,
            104,
            116,
            104,
            103,
            127,
            1,
            108,
            105,
            130,
            98,
            162
        })]
        private static bool isEntityType(net.sf.saxon.type.SimpleType type, TypeHierarchy th)
        {
            if (type.isAtomicType())
            {
                return th.isSubType((net.sf.saxon.type.AtomicType)type, net.sf.saxon.type.BuiltInAtomicType.ENTITY);
            }
            if (type.isListType())
            {
                return EntityValidator.isEntityType(((net.sf.saxon.type.ListType)type).getItemType(), th);
            }
            if (type.isUnionType())
            {
                UserUnionType userUnionType = (UserUnionType)type;
                // Each member reference is resolved to its target type and tested in turn. The
                // first match ends the search.
                Iterator iterator = userUnionType.getMemberTypeReferences().iterator();
                while (iterator.hasNext())
                {
                    TypeReference typeReference = (TypeReference)iterator.next();
                    net.sf.saxon.type.SimpleType memberType = (net.sf.saxon.type.SimpleType)typeReference.getTarget();
                    if (EntityValidator.isEntityType(memberType, th))
                    {
                        return true;
                    }
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Accepts value only if that exact name was declared through setUnparsedEntity. Otherwise
        /// it builds a validation error tagged with constraint cvc-simple-type clause "3", reports
        /// it and throws it. The caller therefore never continues past an undeclared name, even
        /// when the error listener returns normally.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[]
        {
            "net.sf.saxon.trans.XPathException"
        })]
        [LineNumberTable(new byte[]
        {
            160,
            135,
            110,
            127,
            11,
            113,
            104,
            135
        })]
        private void processEntityRef(string value, Location locationId)
        {
            if (!declaredEntities.contains((object)value))
            {
                ValidationException ex = new net.sf.saxon.type.ValidationException("Value '" + value + "' is not declared in the DTD as an unparsed entity name");
                ex.setConstraintReference(1, "cvc-simple-type", "3");
                reportValidationError(ex, locationId);
                throw ex;
            }
        }

        /// <summary>
        /// Picks the checker for a type. Fingerprints 563 and 564 map straight to the single-value
        /// and list checkers, and any other fingerprint below 1023 gets the shared no-op checker
        /// without consulting the type hierarchy. For higher fingerprints, complex types get the
        /// no-op checker, and atomic types get a SimpleEntityChecker only if derived from ENTITY.
        /// Lists get an EntityListChecker when their item type qualifies.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[]
        {
            90,
            103,
            154,
            138,
            170,
            104,
            166,
            103,
            103,
            104,
            134,
            103,
            104,
            115,
            138,
            134,
            136,
            105,
            138,
            198,
            105,
            138
        })]
        private EntityChecker allocateChecker(net.sf.saxon.type.SchemaType type)
        {
            int fingerprint = type.getFingerprint();
            switch (fingerprint)
            {
                case 563:
                    return new SimpleEntityChecker(this, null);
                case 564:
                    return new EntityListChecker(this, null);
                default:
                    {
                        if (fingerprint < 1023)
                        {
                            return SINGLETON_NON_ENTITY_CHECKER;
                        }
                        net.sf.saxon.Configuration configuration = this.getConfiguration();
                        TypeHierarchy typeHierarchy = configuration.getTypeHierarchy();
                        if (type.isComplexType())
                        {
                            return SINGLETON_NON_ENTITY_CHECKER;
                        }
                        net.sf.saxon.type.SimpleType simpleType = (net.sf.saxon.type.SimpleType)type;
                        if (type.isAtomicType())
                        {
                            if (typeHierarchy.isSubType((net.sf.saxon.type.AtomicType)type, net.sf.saxon.type.BuiltInAtomicType.ENTITY))
                            {
                                return new SimpleEntityChecker(this, null);
                            }
                            return SINGLETON_NON_ENTITY_CHECKER;
                        }
                        else
                        {
                            if (simpleType.isListType())
                            {
                                if (EntityValidator.isEntityType(simpleType, typeHierarchy))
                                {
                                    return new EntityListChecker(this, null);
                                }
                                return SINGLETON_NON_ENTITY_CHECKER;
                            }
                            else
                            {
                                // A simple type that is neither atomic nor a list is handled as a
                                // union. If any member qualifies, the type itself is kept so each
                                // value can later be parsed against it.
                                if (EntityValidator.isEntityType(simpleType, typeHierarchy))
                                {
                                    return new UnionChecker(this, simpleType);
                                }
                                return SINGLETON_NON_ENTITY_CHECKER;
                            }
                        }
                    }
            }
        }

        /// <summary>
        /// Sets the location on err, sends it to the pipeline's error listener as a fatal error and
        /// marks it reported. If the listener returns, this method returns normally and the caller
        /// decides whether to throw. If the listener throws, that exception is rethrown as a
        /// ValidationException: as itself if it is one, else as its wrapped cause if that is one,
        /// else wrapped in a new one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[]
        {
            "net.sf.saxon.type.ValidationException"
        })]
        [LineNumberTable(new byte[]
        {
            160,
            108,
            103,
            109,
            103,
            135,
            103,
            249,
            74,
            226,
            55,
            98,
            103,
            105,
            109,
            110,
            146,
            173
        })]
        protected internal virtual void reportValidationError(ValidationException err, Location locationId)
        {
            net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration = this.getPipelineConfiguration();
            err.setLocator(locationId);
            javax.xml.transform.ErrorListener errorListener = pipelineConfiguration.getErrorListener();
            try
            {
                errorListener.fatalError(err);
                err.setHasBeenReported(true);
            }
            catch (TransformerException ex)
            {
                err.setHasBeenReported(true);
                if (ex is net.sf.saxon.type.ValidationException)
                {
                    throw (net.sf.saxon.type.ValidationException)ex;
                }
                if (ex.getException() is net.sf.saxon.type.ValidationException)
                {
                    throw (net.sf.saxon.type.ValidationException)ex.getException();
                }
                throw new ValidationException(ex);
            }
        }

        /// <summary>
        /// Records the name before forwarding. Lookups happen when a value is checked, so a
        /// reference that arrives before its declaration fails.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[]
        {
            9,
            109
        })]
        [Throws(new string[]
        {
            "net.sf.saxon.trans.XPathException"
        })]
        public override void setUnparsedEntity(string name, string uri, string publicId)
        {
            declaredEntities.add(name);
            this.nextReceiver.setUnparsedEntity(name, uri, publicId);
        }

        /// <summary>
        /// Gets the checker for the element's type from the cache, allocating and storing one on
        /// first sight of the type. The no-op checker is kept in the cache but mapped to null here,
        /// so characters does no buffering for elements that need no check.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[]
        {
            22,
            119,
            104,
            109,
            147,
            109,
            135,
            112
        })]
        [Throws(new string[]
        {
            "net.sf.saxon.trans.XPathException"
        })]
        public override void startElement(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SchemaType typeCode, Location locationId, int properties)
        {
            this.currentElementChecker = (EntityChecker)this.checkerMap.get(typeCode);
            if (this.currentElementChecker == null)
            {
                this.currentElementChecker = this.allocateChecker(typeCode);
                this.checkerMap.put(typeCode, this.currentElementChecker);
            }
            if ((object)this.currentElementChecker == (object)SINGLETON_NON_ENTITY_CHECKER)
            {
                this.currentElementChecker = null;
            }
            this.nextReceiver.startElement(nameCode, typeCode, locationId, properties);
        }

        /// <summary>
        /// Text is buffered only when the current element has a checker, but it is always
        /// forwarded. Chunks join in the buffer: "pic" and "1" arriving separately are checked
        /// together as "pic1" at endElement.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[]
        {
            "net.sf.saxon.trans.XPathException"
        })]
        [LineNumberTable(new byte[]
        {
            159,
            120,
            75,
            104,
            156,
            127,
            7,
            104
        })]
        public override void characters(CharSequence chars, Location locationId, int properties)
        {
            if (this.currentElementChecker != null)
            {
                this.buffer.append(chars);
            }
            this.nextReceiver.characters(chars, locationId, properties);
            this.textLocationId = locationId;
        }

        /// <summary>
        /// Checks the whole buffered content, then clears the buffer and the checker so the next
        /// element starts fresh. The end tag is forwarded only after the check, so a failing value
        /// throws before the end tag reaches the next receiver.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[]
        {
            "net.sf.saxon.trans.XPathException"
        })]
        [LineNumberTable(new byte[]
        {
            50,
            104,
            159,
            10,
            108,
            103,
            107
        })]
        public override void endElement()
        {
            if (this.currentElementChecker != null)
            {
                this.currentElementChecker.checkValue(CharSequence.Cast(this.buffer), this.textLocationId);
            }
            this.buffer.setLength(0);
            this.currentElementChecker = null;
            this.nextReceiver.endElement();
        }

        /// <summary>
        /// Uses the same per-type cache as startElement, but here the no-op checker is simply
        /// called, and its call does nothing. The check runs before forwarding, so an undeclared
        /// name throws before the attribute reaches the next receiver.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[]
        {
            159,
            112,
            139,
            114,
            99,
            104,
            142,
            126,
            127,
            13
        })]
        [Throws(new string[]
        {
            "net.sf.saxon.trans.XPathException"
        })]
        public override void attribute(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SimpleType typeCode, CharSequence value, Location locationId, int properties)
        {
            EntityChecker entityChecker = (EntityChecker)this.checkerMap.get(typeCode);
            if (entityChecker == null)
            {
                entityChecker = this.allocateChecker(typeCode);
                this.checkerMap.put(typeCode, entityChecker);
            }
            entityChecker.checkValue(value, locationId);
            this.nextReceiver.attribute(nameCode, typeCode, value, locationId, properties);
        }

        /// <summary>
        /// Reports that this receiver depends on type annotations, because checkers are chosen by
        /// the schema type of each element and attribute.
        /// </summary>
        public override bool usesTypeAnnotations()
        {
            return true;
        }

        /// <summary>
        /// Static bridge that lets the nested checker classes call processEntityRef on their owning
        /// validator.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(36)]
        [Modifiers(Modifiers.Synthetic | Modifiers.Static)]
        [Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		internal static void CheckEntityReference(EntityValidator validator, string value, Location locationId)
		{
			validator.processEntityRef(value, locationId);
		}

        /// <summary>
        /// Static bridge that gives UnionChecker access to isEntityType.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Modifiers(Modifiers.Synthetic | Modifiers.Static)]
        [LineNumberTable(36)]
		internal static bool TestEntityType(net.sf.saxon.type.SimpleType type, TypeHierarchy th)
		{
			return EntityValidator.isEntityType(type, th);
		}

        [LineNumberTable(335)]
        static EntityValidator()
        {
            // The single no-op checker is created once and shared by all validator instances.
            SINGLETON_NON_ENTITY_CHECKER = new NonIdChecker(null);
        }

        [SourceFile("EntityValidator.java")]
        [InnerClass(null, Modifiers.Synthetic | Modifiers.Static)]
        [EnclosingMethod("com.weldelia.ee.validate.EntityValidator", null, null)]
        [Modifiers(Modifiers.Synthetic | Modifiers.Super)]
        internal sealed class PrivateAccessMarker : java.lang.Object
        {
            internal PrivateAccessMarker()
            {
                throw null;
            }
        }

		/// <summary>
		/// Checker for types that carry no entity names. Its checkValue accepts any value and does
		/// nothing.
		/// </summary>
		[ImplementsAttribute(new string[]
		{
			"com.weldelia.ee.validate.EntityValidator$EntityChecker"
		})]
		[SourceFile("EntityValidator.java")]
		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		internal sealed class NonIdChecker : java.lang.Object, EntityValidator.EntityChecker
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(329)]
			[Modifiers(Modifiers.Synthetic)]
			internal NonIdChecker(EntityValidator.PrivateAccessMarker marker) : this()
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(329)]
			private NonIdChecker()
			{
			}

			[Throws(new string[]
			{
						"net.sf.saxon.trans.XPathException"
			})]
			public void checkValue(CharSequence value, Location locationId)
			{
			}
		}

		/// <summary>
		/// Checks a single entity name. Leading and trailing whitespace is trimmed and the rest
		/// must match a declared name exactly, so "  pic1 " is looked up as "pic1", while "pic 1"
		/// is looked up whole.
		/// </summary>
		[Implements(new string[]
		{
			"com.weldelia.ee.validate.EntityValidator$EntityChecker"
		})]
		[SourceFile("EntityValidator.java")]
		[InnerClass(null, Modifiers.Private)]
		internal sealed class SimpleEntityChecker : java.lang.Object, EntityValidator.EntityChecker
		{
			[Modifiers(Modifiers.Synthetic | Modifiers.Final)]
			internal EntityValidator Owner;

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(273)]
			[Modifiers(Modifiers.Synthetic)]
			internal SimpleEntityChecker(EntityValidator owner, EntityValidator.PrivateAccessMarker marker) : this(owner)
			{
			}

			[LineNumberTable(273)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			private SimpleEntityChecker(EntityValidator owner)
			{
				this.Owner = owner;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				159,
				74,
				171,
				127,
				18,
				110
			})]
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			public void checkValue(CharSequence value, Location locationId)
			{
				CharSequence trimmed = Whitespace.trimWhitespace(value);
				string str = trimmed.toString();
				EntityValidator.CheckEntityReference(this.Owner, str, locationId);
			}
		}

		/// <summary>
		/// Splits the value on spaces, tabs, newlines and carriage returns and checks each token in
		/// order, so "a  b\tc" checks a, b and c. Runs of separators yield no empty tokens, so an
		/// empty or all-whitespace value checks nothing and passes. The first undeclared token
		/// throws, and later tokens are not examined.
		/// </summary>
		[Implements(new string[]
		{
			"com.weldelia.ee.validate.EntityValidator$EntityChecker"
		})]
		[SourceFile("EntityValidator.java")]
		[InnerClass(null, Modifiers.Private)]
		internal sealed class EntityListChecker : java.lang.Object, EntityValidator.EntityChecker
		{
			[Modifiers(Modifiers.Synthetic | Modifiers.Final)]
			internal EntityValidator Owner;

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(285)]
			[Modifiers(Modifiers.Synthetic)]
			internal EntityListChecker(EntityValidator owner, EntityValidator.PrivateAccessMarker marker) : this(owner)
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(285)]
			private EntityListChecker(EntityValidator owner)
			{
				this.Owner = owner;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				159,
				71,
				171,
				115,
				111,
				105,
				105,
				110,
				98
			})]
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			public void checkValue(CharSequence value, Location locationId)
			{
				string content = value.toString();
				java.util.StringTokenizer st = new java.util.StringTokenizer(content, " \t\n\r", false);
				while (true)
				{
					if (!st.hasMoreTokens())
					{
						break;
					}
					string token = st.nextToken();
					EntityValidator.CheckEntityReference(this.Owner, token, locationId);
				}
			}
		}

		/// <summary>
		/// Handles unions that have an entity member. The value is parsed against the union type to
		/// learn which member type each atomic value matched, and only values typed as entities are
		/// checked.
		/// </summary>
		[Implements(new string[]
		{
			"com.weldelia.ee.validate.EntityValidator$EntityChecker"
		})]
		[SourceFile("EntityValidator.java")]
		[InnerClass(null, Modifiers.Private)]
		internal sealed class UnionChecker : java.lang.Object, EntityValidator.EntityChecker
		{
			[Modifiers(Modifiers.Synthetic | Modifiers.Final)]
			internal EntityValidator Owner;

			// The union type given by allocateChecker, used to parse each value.
			private net.sf.saxon.type.SimpleType type;

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				160,
				190,
				111,
				103
			})]
			public UnionChecker(EntityValidator owner, net.sf.saxon.type.SimpleType type)
			{
				this.Owner = owner;
				this.type = type;
			}

			// Parses with the configuration's conversion rules and the resolver from
			// DummyNamespaceResolver; the iterator signals its end by returning null. An atomic
			// value that matched a non-entity member is skipped. One typed as ENTITY has its
			// string value checked against the declared names.
			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				159,
				65,
				75,
				108,
				103,
				191,
				25,
				110,
				100,
				130,
				105,
				106,
				147,
				98
			})]
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			public void checkValue(CharSequence value, Location locationId)
			{
				net.sf.saxon.Configuration configuration = this.Owner.getConfiguration();
				TypeHierarchy typeHierarchy = configuration.getTypeHierarchy();
				net.sf.saxon.om.NamespaceResolver nsResolver = DummyNamespaceResolver.getInstance();
				ConversionRules conversionRules = configuration.getConversionRules();
				SequenceIterator sequenceIterator = this.type.getTypedValue(value, nsResolver, conversionRules).iterate();
				while (true)
				{
					AtomicValue atomicValue = (AtomicValue)sequenceIterator.next();
					if (atomicValue == null)
					{
						break;
					}
					net.sf.saxon.type.AtomicType atomicType = atomicValue.getItemType();
					if (EntityValidator.TestEntityType(atomicType, typeHierarchy))
					{
						EntityValidator.CheckEntityReference(this.Owner, atomicValue.getStringValue(), locationId);
					}
				}
			}
		}

		/// <summary>
		/// Common contract of the checkers: checkValue gets the raw value and its location, and
		/// returns or throws when a name is undeclared.
		/// </summary>
		[SourceFile("EntityValidator.java")]
		[InnerClass(null, Modifiers.Private | Modifiers.Static | Modifiers.Interface | Modifiers.Abstract)]
		public interface EntityChecker
		{
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			void checkValue(CharSequence p0, Location p1);
		}
	}
}
