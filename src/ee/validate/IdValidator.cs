/*
 * Validates ID and IDREF values in a stream of schema-typed element and attribute events, passing
 * every event on to the next receiver unchanged. Each element or attribute type is mapped once to
 * a checker that collects ID values or records IDREFs not yet matched. Attribute values are
 * checked as they arrive. Element text is buffered and checked at endElement. A per-element stack
 * of sets tracks which element recorded each ID. IDREFs still unmatched when endDocument arrives
 * raise one error that lists up to ten of them.
 */
using @event = net.sf.saxon.@event;
using Configuration = net.sf.saxon.Configuration;
using DummyNamespaceResolver = net.sf.saxon.expr.instruct.DummyNamespaceResolver;
using Location = net.sf.saxon.expr.parser.Location;
using ExplicitLocation = net.sf.saxon.expr.parser.ExplicitLocation;
using PipelineConfiguration = net.sf.saxon.@event.PipelineConfiguration;
using Numberer_en = net.sf.saxon.expr.number.Numberer_en;
using TypeHierarchy = net.sf.saxon.type.TypeHierarchy;
using AtomicValue = net.sf.saxon.value.AtomicValue;
using Whitespace = net.sf.saxon.value.Whitespace;
using FastStringBuffer = net.sf.saxon.tree.util.FastStringBuffer;
using HashSet = java.util.HashSet;
using HashMap = java.util.HashMap;
using Iterator = java.util.Iterator;
using Map = java.util.Map;
using Set = java.util.Set;
using StringTokenizer = java.util.StringTokenizer;
using Stack = java.util.Stack;
using SchemaType = net.sf.saxon.type.SchemaType;
using SimpleType = net.sf.saxon.type.SimpleType;
using AtomicType = net.sf.saxon.type.AtomicType;
using ComplexType = net.sf.saxon.type.ComplexType;
using ListType = net.sf.saxon.type.ListType;
using NodeName = net.sf.saxon.om.NodeName;
using GroundedValue = net.sf.saxon.om.GroundedValue;
using BuiltInAtomicType = net.sf.saxon.type.BuiltInAtomicType;
using ValidationFailure = net.sf.saxon.type.ValidationFailure;
using java.lang;
using IKVM.Attributes;
using ikvm.@internal;
using System.Runtime.CompilerServices;
namespace com.weldelia.ee.validate
{
	public class IdValidator : ValidatingFilter
	{
		/// <summary>
		/// One set per currently open element, pushed in startElement and popped in endElement;
		/// each set holds the ID values recorded while that element was on top.
		/// </summary>
		[Signature("Ljava/util/Stack<Ljava/util/Set<Ljava/lang/String;>;>;")]
		private Stack stack;

		/// <summary>
		/// Depth of open elements; always equals the stack size, since startElement and endElement
		/// change both together.
		/// </summary>
		private int level;

		/// <summary>
		/// Every ID value accepted so far in the document; it is used both to detect duplicates and
		/// to resolve IDREFs.
		/// </summary>
		[Signature("Ljava/util/HashSet<Ljava/lang/String;>;")]
		private HashSet idValues;

		/// <summary>
		/// IDREF values seen with no matching ID yet; processId removes a value when its ID turns
		/// up later, so forward references resolve.
		/// </summary>
		[Signature("Ljava/util/HashSet<Ljava/lang/String;>;")]
		private HashSet unresolvedRefs;

		/// <summary>
		/// Checker for the element most recently started, or null when its type carries no ID or
		/// IDREF content, in which case text is not buffered.
		/// </summary>
		private IdValidator.IdValueChecker currentElementChecker;

		/// <summary>
		/// Accumulates the text of the current element while it has a checker, and is emptied at
		/// every endElement.
		/// </summary>
		private FastStringBuffer buffer;

		/// <summary>
		/// Location of the most recent text event, reported if the element content checked at
		/// endElement fails.
		/// </summary>
		private Location textLocationId;

		/// <summary>
		/// Cache of the checker chosen for each type, so allocateChecker runs once per distinct
		/// type.
		/// </summary>
		[Signature("Ljava/util/Map<Lnet/sf/saxon/type/SchemaType;Lcom/weldelia/ee/validate/IdValidator$IdValueChecker;>;")]
		private Map checkerMap;

		/// <summary>
		/// One shared no-op checker; startElement compares against it by reference to decide
		/// whether to buffer text.
		/// </summary>
		private static IdValidator.NonIdChecker SINGLETON_NON_ID_CHECKER;

		[Modifiers(Modifiers.Static | Modifiers.Final | Modifiers.Synthetic)]
		internal static bool assertionsDisabled;

		/// <summary>
		/// Starts at depth zero with empty sets; the document is validated by the sequence of
		/// events that follows.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			8,
			233,
			48,
			107,
			103,
			109,
			109,
			103,
			109,
			107,
			237,
			74
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public IdValidator(@event.Receiver next) : base(next)
		{
			this.stack = new Stack();
			this.level = 0;
			this.idValues = new HashSet(100);
			this.unresolvedRefs = new HashSet(100);
			this.currentElementChecker = null;
			this.buffer = new FastStringBuffer(64);
			this.textLocationId = ExplicitLocation.UNKNOWN_LOCATION;
			this.checkerMap = new HashMap(10);
		}

		/// <summary>
		/// Records one ID value or raises a cvc-id clause 2 error. Element content reaches here
		/// after endElement has already decremented level, so text inside the outermost element
		/// arrives with level 0 and fails, while attributes arrive after startElement with level at
		/// least 1.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			160,
			203,
			171,
			139,
			108,
			101,
			109,
			101,
			139,
			113,
			104,
			140,
			145,
			121,
			123,
			127,
			11,
			109,
			102,
			109,
			102,
			139,
			113,
			104,
			140,
			98,
			109,
			137,
			191,
			0,
			109
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void processId(string value, Location locationId)
		{
			// Level 0 means the value came from the content of the outermost element, which has no
			// parent set to record it in.
			if (this.level == 0)
			{
				ValidationFailure validationFailure = new ValidationFailure("An element of type xs:ID must have a parent element within the tree being validated");
				int hostLanguage = this.getPipelineConfiguration().getHostLanguage();
				if (hostLanguage == Configuration.XSLT)
				{
					validationFailure.setErrorCode("XTTE1555");
				}
				else if (hostLanguage == Configuration.XQUERY)
				{
					validationFailure.setErrorCode("XQDY0027");
				}
				validationFailure.setConstraintReference(1, "cvc-id", "2");
				this.reportValidationError(validationFailure, locationId);
				throw validationFailure.makeException();
			}
			// A repeated value is an error unless the configuration's XSD version is not 10 and
			// the set on top of the stack already holds it.
			if (this.idValues.contains(value))
			{
				Set hashSet = (Set)this.stack.get(this.level - 1);
				// The top set belongs to the element carrying the attribute, or to the parent when
				// the value came from element content. With XSD version 10 every repeat fails.
				if (this.getConfiguration().getXsdVersion() == 10 || !hashSet.contains(value))
				{
					ValidationFailure validationFailure = new ValidationFailure("ID value '" + value + "' is not unique");
					int hostLanguage = this.getPipelineConfiguration().getHostLanguage();
					if (hostLanguage == Configuration.XSLT)
					{
						validationFailure.setErrorCode("XTTE1555");
					}
					else if (hostLanguage == Configuration.XQUERY)
					{
						validationFailure.setErrorCode("XQDY0027");
					}
					validationFailure.setConstraintReference(1, "cvc-id", "2");
					this.reportValidationError(validationFailure, locationId);
					throw validationFailure.makeException();
				}
			}
			else
			{
				// A new value is added both to the document-wide set and to the top element set.
				this.idValues.add(value);
				if (this.level >= 1)
				{
					((Set)this.stack.get(this.level - 1)).add(value);
				}
			}
			// An IDREF seen earlier with this value is now resolved, so it will not be reported at
			// endDocument.
			this.unresolvedRefs.remove(value);
		}

		/// <summary>
		/// Chooses the checker for a type. Fingerprints 560, 561 and 562 map directly to the
		/// single-ID, single-IDREF and IDREF-list checkers. Any other fingerprint below 1023 gets
		/// the no-op checker. Higher fingerprints are classified from the type's structure.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			91,
			103,
			154,
			138,
			138,
			170,
			104,
			166,
			103,
			135,
			104,
			205,
			108,
			149,
			166,
			135,
			104,
			104,
			106,
			104,
			138,
			134,
			107,
			109,
			125,
			106,
			125,
			106,
			112,
			138,
			166,
			112,
			138
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.type.MissingComponentException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private IdValidator.IdValueChecker allocateChecker(SchemaType type)
		{
			int fingerprint = type.getFingerprint();
			// This lookup avoids consulting the type hierarchy for the three listed fingerprints.
			switch (fingerprint)
			{
			case 560:
				return new SimpleIdChecker(this, null);
			case 561:
				return new SimpleIdrefChecker(this, null);
			case 562:
				return new IdrefListChecker(this, null);
			default:
				if (fingerprint < 1023)
				{
					return IdValidator.SINGLETON_NON_ID_CHECKER;
				}
				Configuration configuration = this.getConfiguration();
				TypeHierarchy typeHierarchy = configuration.getTypeHierarchy();
				SimpleType simpleType;
				// A complex type counts only through its simple content type; a complex type with
				// element content gets the no-op checker.
				if (type.isComplexType())
				{
					if (((ComplexType)type).isSimpleContent())
					{
						simpleType = ((ComplexType)type).getSimpleContentType();
						if (!IdValidator.assertionsDisabled && simpleType == null)
						{
							throw new AssertionError();
						}
					}
					else
					{
						return IdValidator.SINGLETON_NON_ID_CHECKER;
					}
				}
				else
				{
					simpleType = (SimpleType)type;
				}
				// The atomic test is made on the original type, while the list test below is made
				// on the derived simple type.
				if (type.isAtomicType())
				{
					if (type.isIdType())
					{
						return new SimpleIdChecker(this, null);
					}
					if (type.isIdRefType())
					{
						return new SimpleIdrefChecker(this, null);
					}
					return IdValidator.SINGLETON_NON_ID_CHECKER;
				}
				else
				{
					// A list whose item type derives from ID or IDREF gets a checker that splits
					// on whitespace. Other lists flagged as ID or IDREF types need the per-item
					// typing done by UnionChecker.
					if (simpleType.isListType())
					{
						SimpleType itemType = ((ListType)simpleType).getItemType();
						if (itemType is AtomicType && typeHierarchy.isSubType((AtomicType)itemType, BuiltInAtomicType.ID))
						{
							return new IdListChecker(this, null);
						}
						if (itemType is AtomicType && typeHierarchy.isSubType((AtomicType)itemType, BuiltInAtomicType.IDREF))
						{
							return new IdrefListChecker(this, null);
						}
						if (type.isIdType() || type.isIdRefType())
						{
							return new UnionChecker(this, simpleType);
						}
						return IdValidator.SINGLETON_NON_ID_CHECKER;
					}
					else
					{
						// A non-list, non-atomic type, such as a union, is flagged as ID or IDREF
						// when any of its values may be one, so each value must be typed before it
						// can be classified.
						if (type.isIdType() || type.isIdRefType())
						{
							return new UnionChecker(this, simpleType);
						}
						return IdValidator.SINGLETON_NON_ID_CHECKER;
					}
				}
			}
		}

		/// <summary>
		/// Runs once at endDocument. For 25 unresolved values the message reads "There are" plus
		/// the count in words, then "IDREF values with no corresponding ID. First ten:", followed
		/// by ten values on indented lines. A single value gives "There is one IDREF value ..."
		/// followed by a colon.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			160,
			103,
			112,
			172,
			100,
			102,
			136,
			102,
			107,
			127,
			4,
			134,
			159,
			28,
			101,
			143,
			138,
			99,
			127,
			5,
			109,
			106,
			108,
			130,
			98,
			110,
			109,
			102,
			110,
			102,
			140,
			114,
			109,
			141
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void checkUnresolvedRefs()
		{
			if (!this.unresolvedRefs.isEmpty())
			{
				int unresolvedCount = this.unresolvedRefs.size();
				string text;
				string value;
				if (unresolvedCount == 1)
				{
					text = " is one";
					value = "value";
				}
				else
				{
					// The hyphen separator joins tens and units when the count is spelled out in
					// words.
					Numberer_en numberer = new Numberer_en();
					numberer.setTensUnitsSeparatorCardinal("-");
					text = " are " + numberer.toWords((long)unresolvedCount, 1);
					value = "values";
				}
				StringBuilder stringBuilder = new StringBuilder("There" + text + " IDREF " + value + " with no corresponding ID");
				if (unresolvedCount > 10)
				{
					stringBuilder.append(". First ten:");
				}
				else
				{
					stringBuilder.append(':');
				}
				int listed = 0;
				Iterator iterator = this.unresolvedRefs.iterator();
				string idref;
				while (iterator.hasNext())
				{
					idref = (string)iterator.next();
					stringBuilder.append("\n    ");
					stringBuilder.append(idref);
					int listedBefore = listed;
					listed = listedBefore + 1;
					// listedBefore is the count before incrementing, so the loop stops after the tenth
					// value. For 25 unresolved values, the message says "First ten:" and lists 10
					// of them, in HashSet iteration order, which is unspecified.
					if (listedBefore >= 9)
					{
						break;
					}
				}
				ValidationFailure validationFailure = new ValidationFailure(stringBuilder.ToString());
				int hostLanguage = this.getPipelineConfiguration().getHostLanguage();
				if (hostLanguage == Configuration.XSLT)
				{
					validationFailure.setErrorCode("XTTE1555");
				}
				else if (hostLanguage == Configuration.XQUERY)
				{
					validationFailure.setErrorCode("XQDY0027");
				}
				// Clause 1 of cvc-id covers unmatched references, while clause 2 is used for
				// missing parents and duplicate IDs. There is no single node to point to, so the
				// location is unknown.
				validationFailure.setConstraintReference(1, "cvc-id", "1");
				this.reportValidationError(validationFailure, ExplicitLocation.UNKNOWN_LOCATION);
				throw validationFailure.makeException();
			}
		}

		/// <summary>
		/// Fills in the host-language error code only when the failure has none, then hands the
		/// failure to the base filter. The direct callers here have already set the code, so this
		/// mainly covers subclasses and other callers.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			160,
			166,
			103,
			104,
			103,
			101,
			109,
			101,
			171,
			235,
			81
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual void reportValidationError(ValidationFailure err, Location locationId)
		{
			PipelineConfiguration pipelineConfiguration = this.getPipelineConfiguration();
			if (err.getErrorCodeQName() == null)
			{
				int hostLanguage = pipelineConfiguration.getHostLanguage();
				if (hostLanguage == Configuration.XSLT)
				{
					err.setErrorCode("XTTE1555");
				}
				else if (hostLanguage == Configuration.XQUERY)
				{
					err.setErrorCode("XQDY0027");
				}
			}
			base.reportValidationError(err, false, locationId);
		}

		/// <summary>
		/// Picks and caches the checker for the element's type, then opens a new ID set for the
		/// element.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			20,
			119,
			104,
			109,
			147,
			109,
			135,
			114,
			110,
			114
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void startElement(NodeName nameCode, SchemaType typeCode, Location location, int properties)
		{
			this.currentElementChecker = (IdValidator.IdValueChecker)this.checkerMap.get(typeCode);
			if (this.currentElementChecker == null)
			{
				this.currentElementChecker = this.allocateChecker(typeCode);
				this.checkerMap.put((object)typeCode, this.currentElementChecker);
			}
			// The no-op checker is turned into null so that characters skips buffering and
			// endElement skips checking.
			if ((object)this.currentElementChecker == (object)IdValidator.SINGLETON_NON_ID_CHECKER)
			{
				this.currentElementChecker = null;
			}
			// The set is pushed before level is incremented, so stack index level-1 is this
			// element's set until it ends.
			this.stack.push(new HashSet(4));
			this.level++;
			this.nextReceiver.startElement(nameCode, typeCode, location, properties);
		}

		/// <summary>
		/// Buffers text only for elements that have a checker, and remembers the text location for
		/// endElement.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			159,
			120,
			74,
			104,
			156,
			127,
			7,
			103
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void characters(CharSequence chars, Location locationId, int properties)
		{
			CharSequence charSequence = chars;
			if (this.currentElementChecker != null)
			{
				this.buffer.append(charSequence);
			}
			this.nextReceiver.characters(charSequence, locationId, properties);
			// The location is updated even when nothing is buffered, so it always reflects the
			// latest text event.
			this.textLocationId = locationId;
		}

		/// <summary>
		/// Pops the element's set before checking its text, so an ID found in the content is
		/// recorded in the parent's set and at the parent's level.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			50,
			110,
			108,
			104,
			159,
			10,
			108,
			103,
			109
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void endElement()
		{
			this.level--;
			this.stack.pop();
			if (this.currentElementChecker != null)
			{
				// For an xs:ID element the whole buffered text goes through SimpleIdChecker, so "
				// a1 " is trimmed and processed as "a1".
				this.currentElementChecker.checkValue(this.buffer, this.textLocationId);
			}
			// Clearing the buffer and the checker makes sure that no text or checker carries over
			// to the next element.
			this.buffer.setLength(0);
			this.currentElementChecker = null;
			this.nextReceiver.endElement();
		}

		/// <summary>
		/// Checks attribute values immediately, using the same per-type cache as elements. Here the
		/// no-op checker is simply called, because nothing is buffered.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			159,
			112,
			138,
			114,
			99,
			104,
			142,
			125,
			127,
			13
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void attribute(NodeName nameCode, SimpleType type, CharSequence value, Location locationId, int properties)
		{
			CharSequence charSequence = value;
			IdValidator.IdValueChecker idValueChecker = (IdValidator.IdValueChecker)this.checkerMap.get(type);
			if (idValueChecker == null)
			{
				idValueChecker = this.allocateChecker(type);
				this.checkerMap.put((object)type, idValueChecker);
			}
			idValueChecker.checkValue(charSequence, locationId);
			this.nextReceiver.attribute(nameCode, type, charSequence, locationId, properties);
		}

		/// <summary>
		/// Unresolved IDREFs are reported before the end event is forwarded, so a failure stops the
		/// document before it completes downstream.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			160,
			92,
			102,
			109
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void endDocument()
		{
			this.checkUnresolvedRefs();
			this.nextReceiver.endDocument();
		}

		[LineNumberTable(new byte[]
		{
			160,
			99,
			109
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void close()
		{
			this.nextReceiver.close();
		}

		/// <summary>
		/// Returns true because checker selection depends on the type annotation passed with every
		/// element and attribute event.
		/// </summary>
		public override bool usesTypeAnnotations()
		{
			return true;
		}

		/// <summary>
		/// These static helpers give the nested checkers access to processId and to the two shared
		/// sets of the validator they belong to.
		/// </summary>
		[Modifiers(Modifiers.Synthetic | Modifiers.Static)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(31)]
		internal static void accessProcessId(IdValidator validator, string value, Location location)
		{
			validator.processId(value, location);
		}

		[Modifiers(Modifiers.Synthetic | Modifiers.Static)]
		[LineNumberTable(31)]
		internal static HashSet accessIdValues(IdValidator validator)
		{
			return validator.idValues;
		}

		[Modifiers(Modifiers.Synthetic | Modifiers.Static)]
		[LineNumberTable(31)]
		internal static HashSet accessUnresolvedRefs(IdValidator validator)
		{
			return validator.unresolvedRefs;
		}

		[LineNumberTable(new byte[]
		{
			159,
			173,
			245,
			161,
			183
		})]
		static IdValidator()
		{
			IdValidator.assertionsDisabled = !ClassLiteral<IdValidator>.Value.desiredAssertionStatus();
			// Created once for the whole class and shared by every validator instance, which works
			// because it holds no state.
			IdValidator.SINGLETON_NON_ID_CHECKER = new IdValidator.NonIdChecker(null);
		}

		[Modifiers(Modifiers.Synthetic | Modifiers.Super)]
		[InnerClass(null, Modifiers.Synthetic | Modifiers.Static)]
		[SpecialName]
		[EnclosingMethod(null, null, null)]
		internal class AccessMarker : Object
		{
			internal AccessMarker()
			{
				throw null;
			}
		}

		/// <summary>
		/// Handles lists of IDs: each whitespace-separated token is processed as a separate ID, so
		/// duplicates within one list are also caught.
		/// </summary>
		[InnerClass(null, Modifiers.Private)]
		internal class IdListChecker : Object, IdValidator.IdValueChecker
		{
			[Modifiers(Modifiers.Synthetic | Modifiers.Final)]
			internal IdValidator outer;

			[LineNumberTable(400)]
			[Modifiers(Modifiers.Synthetic)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal IdListChecker(IdValidator validator, IdValidator.AccessMarker marker) : this(validator)
			{
			}

			[LineNumberTable(400)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			private IdListChecker(IdValidator validator)
			{
				this.outer = validator;
			}

			[LineNumberTable(new byte[]
			{
				159,
				42,
				138,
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
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual void checkValue(CharSequence value, Location location)
			{
				CharSequence charSequence = value;
				string text = charSequence.toString();
				// The delimiters are space, tab, newline and carriage return, and they are not
				// returned as tokens. An empty or all-whitespace value yields no tokens, so no IDs
				// are recorded.
				StringTokenizer stringTokenizer = new StringTokenizer(text, " \t\n\r", false);
				while (stringTokenizer.hasMoreTokens())
				{
					string token = stringTokenizer.nextToken();
					IdValidator.accessProcessId(this.outer, token, location);
				}
			}
		}

		/// <summary>
		/// Handles lists of IDREFs: tokens already present as IDs are accepted, and the others wait
		/// in the unresolved set.
		/// </summary>
		[InnerClass(null, Modifiers.Private)]
		internal class IdrefListChecker : Object, IdValidator.IdValueChecker
		{
			[Modifiers(Modifiers.Synthetic | Modifiers.Final)]
			internal IdValidator outer;

			[LineNumberTable(416)]
			[Modifiers(Modifiers.Synthetic)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal IdrefListChecker(IdValidator validator, IdValidator.AccessMarker marker) : this(validator)
			{
			}

			[LineNumberTable(416)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			private IdrefListChecker(IdValidator validator)
			{
				this.outer = validator;
			}

			[LineNumberTable(new byte[]
			{
				159,
				38,
				138,
				115,
				111,
				105,
				105,
				116,
				147,
				98
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual void checkValue(CharSequence value, Location location)
			{
				CharSequence charSequence = value;
				string text = charSequence.toString();
				StringTokenizer stringTokenizer = new StringTokenizer(text, " \t\n\r", false);
				while (stringTokenizer.hasMoreTokens())
				{
					string idref = stringTokenizer.nextToken();
					// For the value "a b", with ID a already seen, only "b" is added to the
					// unresolved set.
					if (!IdValidator.accessIdValues(this.outer).contains(idref))
					{
						IdValidator.accessUnresolvedRefs(this.outer).add(idref);
					}
				}
			}
		}

		/// <summary>
		/// Checker for types with no ID or IDREF meaning. It ignores its input and has no link to a
		/// validator.
		/// </summary>
		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		internal class NonIdChecker : Object, IdValidator.IdValueChecker
		{
			[LineNumberTable(464)]
			[Modifiers(Modifiers.Synthetic)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal NonIdChecker(IdValidator.AccessMarker marker) : this()
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(464)]
			private NonIdChecker()
			{
			}

			public virtual void checkValue(CharSequence value, Location location)
			{
			}
		}

		/// <summary>
		/// Handles a single ID value. The value is trimmed, and even an empty result is passed on
		/// to processId.
		/// </summary>
		[InnerClass(null, Modifiers.Private)]
		internal class SimpleIdChecker : Object, IdValidator.IdValueChecker
		{
			[Modifiers(Modifiers.Synthetic | Modifiers.Final)]
			internal IdValidator outer;

			[LineNumberTable(374)]
			[Modifiers(Modifiers.Synthetic)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal SimpleIdChecker(IdValidator validator, IdValidator.AccessMarker marker) : this(validator)
			{
			}

			[LineNumberTable(374)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			private SimpleIdChecker(IdValidator validator)
			{
				this.outer = validator;
			}

			[LineNumberTable(new byte[]
			{
				159,
				48,
				74,
				127,
				18,
				112
			})]
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual void checkValue(CharSequence value, Location location)
			{
				CharSequence trimmed = Whitespace.trimWhitespace(value);
				string id = trimmed.toString();
				IdValidator.accessProcessId(this.outer, id, location);
			}
		}

		/// <summary>
		/// Handles a single IDREF value, recording it as unresolved unless its ID has already been
		/// seen.
		/// </summary>
		[InnerClass(null, Modifiers.Private)]
		internal class SimpleIdrefChecker : Object, IdValidator.IdValueChecker
		{
			[Modifiers(Modifiers.Synthetic | Modifiers.Final)]
			internal IdValidator outer;

			[LineNumberTable(385)]
			[Modifiers(Modifiers.Synthetic)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal SimpleIdrefChecker(IdValidator validator, IdValidator.AccessMarker marker) : this(validator)
			{
			}

			[LineNumberTable(385)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			private SimpleIdrefChecker(IdValidator validator)
			{
				this.outer = validator;
			}

			[LineNumberTable(new byte[]
			{
				159,
				46,
				170,
				159,
				18,
				125,
				147
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual void checkValue(CharSequence value, Location location)
			{
				CharSequence trimmed = Whitespace.trimWhitespace(value);
				string text = trimmed.toString();
				// An empty or all-whitespace value is skipped rather than recorded as a reference.
				if (!string.IsNullOrEmpty(text) && !IdValidator.accessIdValues(this.outer).contains(text))
				{
					IdValidator.accessUnresolvedRefs(this.outer).add(text);
				}
			}
		}

		/// <summary>
		/// Handles types whose values must be typed before ID and IDREF items can be told apart,
		/// such as unions and lists flagged as ID or IDREF types.
		/// </summary>
		[InnerClass(null, Modifiers.Private)]
		internal class UnionChecker : Object, IdValidator.IdValueChecker
		{
			private SimpleType type;

			[Modifiers(Modifiers.Synthetic | Modifiers.Final)]
			internal IdValidator outer;

			[LineNumberTable(new byte[]
			{
				161,
				67,
				111,
				103
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public UnionChecker(IdValidator validator, SimpleType type)
			{
				this.outer = validator;
				this.type = type;
			}

			[LineNumberTable(new byte[]
			{
				159,
				32,
				138,
				108,
				103,
				103,
				43,
				159,
				2,
				127,
				4,
				105,
				111,
				117,
				111,
				105,
				116,
				179,
				101
			})]
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual void checkValue(CharSequence value, Location location)
			{
				CharSequence charSequence = value;
				TypeHierarchy typeHierarchy = this.outer.getConfiguration().getTypeHierarchy();
				SimpleType simpleType = this.type;
				// The value is converted to its typed atoms using a namespace resolver that binds
				// no prefixes. Each atom is then classified by its own dynamic type, not by the
				// declared type.
				GroundedValue groundedValue = simpleType.getTypedValue(charSequence, DummyNamespaceResolver.getInstance(), this.outer.getConfiguration().getConversionRules());
				Iterator iterator = groundedValue.iterator();
				while (iterator.hasNext())
				{
					AtomicValue atomicValue = (AtomicValue)iterator.next();
					AtomicType itemType = atomicValue.getItemType();
					// Atoms derived from ID are processed as IDs, and atoms derived from IDREF are
					// matched against the known IDs. Atoms of any other type are ignored.
					if (typeHierarchy.isSubType(itemType, BuiltInAtomicType.ID))
					{
						IdValidator.accessProcessId(this.outer, atomicValue.getStringValue(), location);
					}
					else if (typeHierarchy.isSubType(itemType, BuiltInAtomicType.IDREF))
					{
						string text = atomicValue.getStringValue();
						if (!IdValidator.accessIdValues(this.outer).contains(text))
						{
							IdValidator.accessUnresolvedRefs(this.outer).add(text);
						}
					}
				}
			}
		}

		/// <summary>
		/// Common contract for the checkers: each receives a lexical value and its location, and
		/// either updates the validator's ID state or raises an error.
		/// </summary>
		[InnerClass(null, Modifiers.Interface | Modifiers.Abstract | Modifiers.Static | Modifiers.Private)]
		internal interface IdValueChecker
		{
			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			void checkValue(CharSequence p0, Location p1);
		}
	}
}
