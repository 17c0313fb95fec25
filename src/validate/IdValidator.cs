/*
 * Checks ID and IDREF constraints on a stream of typed element and attribute events as they pass
 * on to the next receiver in a pipeline. For each schema type seen, startElement and attribute
 * pick a checker once and cache it. Attribute values are checked at once, while element text is
 * buffered through characters and checked at endElement. Checkers feed processId, which records
 * each ID in a document-wide set and in a per-depth set, or they add unmatched IDREFs to a pending
 * set that later IDs clear. close reports any IDREF still pending, so it must follow all content
 * events.
 */
namespace com.weldelia.validate
{
	using System;
	
	using DummyNamespaceResolver = net.sf.saxon.expr.instruct.DummyNamespaceResolver;
	using Numberer_en = net.sf.saxon.expr.number.Numberer_en;
	using ProxyReceiver = net.sf.saxon.@event.ProxyReceiver;
	using Receiver = net.sf.saxon.@event.Receiver;
	using SaxonLocator = net.sf.saxon.@event.SaxonLocator;
	using PipelineConfiguration = net.sf.saxon.@event.PipelineConfiguration;
	using Configuration = net.sf.saxon.Configuration;
	using NodeName = net.sf.saxon.om.NodeName;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using Whitespace = net.sf.saxon.value.Whitespace;
	using AtomicValue = net.sf.saxon.value.AtomicValue;
	
	using FastStringBuffer = net.sf.saxon.tree.util.FastStringBuffer;
	
	using AtomicType = net.sf.saxon.type.AtomicType;
	using BuiltInAtomicType = net.sf.saxon.type.BuiltInAtomicType;
	using ComplexType = net.sf.saxon.type.ComplexType;
	using SchemaType = net.sf.saxon.type.SchemaType;
	using SimpleType = net.sf.saxon.type.SimpleType;
	using TypeHierarchy = net.sf.saxon.type.TypeHierarchy;
	using ValidationException = net.sf.saxon.type.ValidationException;
	
	using ErrorListener = javax.xml.transform.ErrorListener;
	using CharSequence = java.lang.CharSequence;
	using StringTokenizer = java.util.StringTokenizer;
	public class IdValidator:ProxyReceiver
	{
		private ConstraintChecker constraintChecker;
		/// <summary>
		/// One set per open element depth, holding IDs recorded at that depth; slots are reused by
		/// clearing rather than by allocating again.
		/// </summary>
		private java.util.Set[] stack;
		/// <summary>
		/// Number of open elements; startElement raises it and endElement lowers it before
		/// checking, so element content is checked one level lower than that element's attributes.
		/// </summary>
		private int level;
		/// <summary>
		/// Every ID value accepted so far anywhere in the document.
		/// </summary>
		private java.util.HashSet idValues;
		/// <summary>
		/// IDREF values seen before any matching ID; processId removes entries when the ID turns up
		/// later, so forward references are allowed.
		/// </summary>
		private java.util.HashSet unresolvedRefs;
		/// <summary>
		/// Checker for the element most recently started, or null when its type carries no ID or
		/// IDREF, in which case text is not buffered.
		/// </summary>
		private IdValueChecker currentElementChecker;
		private FastStringBuffer buffer;
		/// <summary>
		/// Location of the latest text chunk, used when an element's buffered content is checked at
		/// endElement.
		/// </summary>
		private long textLocationId;
		/// <summary>
		/// Cache from schema type to checker, so each type is classified only once.
		/// </summary>
		private java.util.Map checkerMap;
		/// <summary>
		/// Shared no-op checker, which startElement also treats as a marker and turns into null.
		/// </summary>
		private static NonIdChecker SINGLETON_NON_ID_CHECKER;
		
		public IdValidator(Receiver next) : base(next)
		{
			stack = new java.util.HashSet[20];
			level = 0;
			idValues = new java.util.HashSet(100);
			unresolvedRefs = new java.util.HashSet(100);
			currentElementChecker = null;
			buffer = new FastStringBuffer(64);
			textLocationId = 0L;
			checkerMap = new java.util.HashMap(10);
		}
		
		virtual public void  setConstraintChecker(ConstraintChecker checker)
		{
			this.constraintChecker = checker;
		}
		
		/// <summary>This method is called to process an ID value found in the document </summary>
		/// <param name="id">the ID value found in the document
		/// </param>
		/// <param name="locationId">a location for the value
		/// </param>
		private void  processId(System.String id, long locationId)
		{
			// Element content is checked after endElement has lowered level, so an ID-typed
			// outermost element arrives here with level 0 and is rejected.
			if (level == 0)
			{
				ValidationException err = new ValidationException("An element of type xs:ID must have a parent " + "element within the tree being validated");
				int hostLang = getPipelineConfiguration().getHostLanguage();
				if (hostLang == Configuration.XSLT)
					err.setErrorCode("XTTE1555");
				else if (hostLang == Configuration.XQUERY)
					err.setErrorCode("XQDY0027");
				
				err.setConstraintReference(1, "cvc-id", "2");
				reportValidationError(err, locationId);
				throw err;
			}
			if (idValues.contains(id))
			{
				// Under XSD 1.0 any repeat is an error; otherwise a repeat is accepted only if it
				// was recorded at this depth since that depth's set was last cleared.
				if (getConfiguration().getXsdVersion() == Configuration.XSD10 || !stack[level - 1].contains(id))
				{
					ValidationException err = new ValidationException("ID value '" + id + "' is not unique");
					int hostLang = getPipelineConfiguration().getHostLanguage();
					if (hostLang == Configuration.XSLT)
						err.setErrorCode("XTTE1555");
					else if (hostLang == Configuration.XQUERY)
						err.setErrorCode("XQDY0027");
					
					err.setConstraintReference(1, "cvc-id", "2");
					reportValidationError(err, locationId);
					throw err;
				}
			}
			else
			{
				idValues.add(id);
				if (level >= 1)
				{
					stack[level - 1].add(id);
				}
			}
			// Resolves any IDREF to this value that arrived before it.
			unresolvedRefs.remove(id);
		}
		
		private IdValueChecker allocateChecker(SchemaType type)
		{
			// The three fixed fingerprints are mapped directly; any other fingerprint under 1023
			// gets the no-op checker without consulting the type hierarchy, and only higher ones
			// are analysed further.
			int f = type.getFingerprint();
			switch (f)
			{
				
				case 560: 
					return new SimpleIdChecker(this);
				
				
				case 561: 
					return new SimpleIdrefChecker(this);
				
				
				case 562: 
					return new IdrefListChecker(this);
				
				
				default: 
					if (f < 1023)
					{
						return SINGLETON_NON_ID_CHECKER;
					}
					Configuration config = getConfiguration();
					TypeHierarchy typeHierarchy = config.getTypeHierarchy();
					SimpleType sType;
			        // A complex type is judged by its simple content type; a complex type without
			        // simple content gets the no-op checker.
			        if (type.isComplexType()) {
			            ComplexType cType = (ComplexType) type;
			            if (cType.isSimpleContent()) {
			                sType = cType.getSimpleContentType();
			                if (sType == null) {
			                    System.Diagnostics.Debug.Assert(false);
			                }
			            } else {
			                return SINGLETON_NON_ID_CHECKER;
			            }
			        } else {
			            sType = (SimpleType)type;
			        }
			        // The atomic test is made on the original type, while sType is used for the
			        // list and union cases.
			        if (type.isAtomicType()) {
						if (type.isIdType()) {
							return new SimpleIdChecker(this);
						} else if (type.isIdRefType()) {
							return new SimpleIdrefChecker(this);
						} else {
							return SINGLETON_NON_ID_CHECKER;
						}
					} else if (sType.isListType()) {
						SimpleType itemType = ((net.sf.saxon.type.ListType)sType).getItemType();
						if (itemType is AtomicType && typeHierarchy.isSubType((AtomicType)itemType, BuiltInAtomicType.ID)) {
							return new IdListChecker(this);
						} else if (itemType is AtomicType && typeHierarchy.isSubType((AtomicType)itemType, BuiltInAtomicType.IDREF)) {
							return new IdrefListChecker(this);
						} else if (type.isIdType() || type.isIdRefType()) {
							return new UnionChecker(this, sType);
						} else {
							return SINGLETON_NON_ID_CHECKER;
						}
					} else {
						if (type.isIdType() || type.isIdRefType()) {
							return new UnionChecker(this, sType);
						} else {
							return SINGLETON_NON_ID_CHECKER;
						}
					}
				
			}
		}
		
		/// <summary>Notification of an error or warning. The error will be reported at the position of the
		/// current element, not at the point where the error is triggered, which may be later in the
		/// document.</summary>
		/// <param name="err">ValidationException object representing the exception
		/// </param>
		/// <param name="locationId">a location for the element in error.
		/// </param>
		/// <throws>  ValidationException if the error is to be treated as fatal. This will only
		/// happen if the ErrorListener decides that this is the right thing to do.</throws>
		protected internal virtual void  reportValidationError(ValidationException err, long locationId)
		{
			PipelineConfiguration pipe = getPipelineConfiguration();
			// Fills in the host-language error code only if the caller has not set one.
			if (err.getErrorCodeQName() == null)
			{
				int hostLang = pipe.getHostLanguage();
				if (hostLang == Configuration.XSLT)
					err.setErrorCode("XTTE1555");
				else if (hostLang == Configuration.XQUERY)
					err.setErrorCode("XQDY0027");
			}
			
			SaxonLocator loc = net.sf.saxon.expr.parser.ExpressionLocation.getSourceLocator(locationId, pipe.getLocationProvider());
			err.setSourceLocator(loc);
			
			
			ErrorListener listener = pipe.getErrorListener();
			try
			{
				// If the listener returns normally this method returns too and callers throw err
				// themselves; if it throws, the failure is rethrown as a ValidationException,
				// unwrapping a nested one where present.
				listener.fatalError(err);
				err.setHasBeenReported(true);
			}
			catch (javax.xml.transform.TransformerException e)
			{
				err.setHasBeenReported(true);
				if (e is ValidationException)
				{
					throw (net.sf.saxon.type.ValidationException) e;
				}
				else if (e.getException() is net.sf.saxon.type.ValidationException)
				{
					throw (net.sf.saxon.type.ValidationException) e.getException();
				}
				else
				{
					throw new net.sf.saxon.type.ValidationException(e);
				}
			}
		}
		
		public override void  startElement(NodeName nameCode, SchemaType typeCode, int locationId, int properties)
		{
			// Looked up by type so that repeated elements of one type share a checker.
			currentElementChecker = (IdValueChecker) checkerMap.get(typeCode);
			if (currentElementChecker == null)
			{
				currentElementChecker = allocateChecker(typeCode);
				checkerMap.put(typeCode, currentElementChecker);
			}
			if (currentElementChecker == SINGLETON_NON_ID_CHECKER)
			{
				currentElementChecker = null;
			}
			// The stack doubles when the depth reaches its size, e.g. 20 slots grow to 40 on the
			// 21st nested element.
			if (level >= stack.Length)
			{
				java.util.HashSet[] n = new java.util.HashSet[stack.Length * 2];
				Array.Copy(stack, 0, n, 0, stack.Length);
				stack = n;
			}
			// A reused slot is cleared so IDs from an earlier sibling subtree at this depth do not
			// count.
			if (stack[level] == null)
			{
				stack[level] = new java.util.HashSet(4);
			}
			else
			{
				stack[level].clear();
			}
			level++;
			nextReceiver.startElement(nameCode, typeCode, locationId, properties);
		}
		
		public override void  characters(CharSequence chars, int locationId, int properties)
		{
			if (currentElementChecker != null)
			{
				// Text is accumulated only while the current element has an ID or IDREF type.
				buffer.append(chars);
			}
			nextReceiver.characters(chars, locationId, properties);
			textLocationId = locationId;
		}
		
		public override void  endElement()
		{
			// Lowered first, so IDs in element content are recorded in the parent's depth set.
			level--;
			if (currentElementChecker != null)
			{
				currentElementChecker.checkValue(buffer, textLocationId);
			}
			// The buffer and checker are reset even when no check ran, so text never carries over
			// to the next element.
			buffer.setLength(0);
			currentElementChecker = null;
			nextReceiver.endElement();
		}
		
		public override void  attribute(NodeName nameCode, SimpleType type, CharSequence value, int locationId, int properties)
		{
			IdValueChecker checker = (IdValueChecker) checkerMap.get(type);
			if (checker == null)
			{
				checker = allocateChecker(type);
				checkerMap.put(type, checker);
			}
			// Unlike elements, the no-op checker is called directly here rather than replaced by
			// null.
			checker.checkValue(value, locationId);
			nextReceiver.attribute(nameCode, type, value, locationId, properties);
		}
		
		public override bool usesTypeAnnotations()
		{
			return true;
		}
		
		public override void  close()
		{
			if (!unresolvedRefs.isEmpty())
			{
				int unresolvedCount = unresolvedRefs.size();
				System.String which;
				System.String sgl;
				if (unresolvedCount == 1)
				{
					which = " is one";
					sgl = "value";
				}
				else
				{
					Numberer_en n = new Numberer_en();
					n.setTensUnitsSeparatorCardinal("-");
					// For two or more values the count is written in words, e.g. 3 gives " are
					// three".
					which = " are " + n.toWords(unresolvedCount, 1);
					sgl = "values";
				}
				System.Text.StringBuilder missingIDs = new System.Text.StringBuilder("There" + which + " IDREF " + sgl + " with no corresponding ID");
				// More than ten pending values switches the heading to "First ten", matching the
				// cap in the loop below.
				if (unresolvedCount > 10)
				{
					missingIDs.Append(". First ten:");
				}
				else
				{
					missingIDs.Append(':');
				}
				int count = 0;
				java.util.Iterator iter = unresolvedRefs.iterator();
				while (iter.hasNext())
				{
					System.String val = (System.String) iter.next();
					missingIDs.Append("\n    ");
					missingIDs.Append(val);
					// Stops after the tenth value; with 12 pending references, ten are listed.
					if (++count > 9)
						break;
				}
				ValidationException err = new ValidationException(missingIDs.ToString());
				int hostLang = getPipelineConfiguration().getHostLanguage();
				if (hostLang == Configuration.XSLT)
					err.setErrorCode("XTTE1555");
				else if (hostLang == Configuration.XQUERY)
					err.setErrorCode("XQDY0027");
				
				err.setConstraintReference(1, "cvc-id", "1");
				// No single element is at fault, so location 0 is passed.
				reportValidationError(err, 0L);
				// Thrown after reporting, so the next receiver is not closed while references
				// remain unresolved.
				throw err;
			}
			nextReceiver.close();
		}
		static IdValidator()
		{
			SINGLETON_NON_ID_CHECKER = new NonIdChecker();
		}
		
		/// <summary>
		/// Used for types with no ID semantics; its check does nothing.
		/// </summary>
		internal sealed class NonIdChecker : java.lang.Object, IdValueChecker {
			internal NonIdChecker() {
			}
			
			public void checkValue(CharSequence val, long locationId) {}
		}
		
		/// <summary>
		/// Treats the whole value, trimmed of surrounding whitespace, as one ID.
		/// </summary>
		internal sealed class SimpleIdChecker : java.lang.Object, IdValueChecker {
			internal IdValidator Owner;
			
			internal SimpleIdChecker(IdValidator owner) {
				this.Owner = owner;
			}
			
			public void checkValue(CharSequence val, long locationId) {
				String str = Whitespace.trimWhitespace(val).toString();
				Owner.processId(str, locationId);
			}
		}
		
		/// <summary>
		/// Records a single trimmed IDREF as pending if no matching ID has been seen yet.
		/// </summary>
		internal sealed class SimpleIdrefChecker : java.lang.Object, IdValueChecker {
			internal IdValidator Owner;
			
			internal SimpleIdrefChecker(IdValidator owner) {
				this.Owner = owner;
			}
			
			public void checkValue(CharSequence val, long locationId) {
				String str = Whitespace.trimWhitespace(val).toString();
				if (!Owner.idValues.contains(str)) {
					Owner.unresolvedRefs.add(str);
				}
			}
		}
		
		/// <summary>
		/// Splits on space, tab, newline and carriage return and records each token not yet matched
		/// by an ID; empty or all-whitespace input yields no tokens.
		/// </summary>
		internal sealed class IdrefListChecker : java.lang.Object, IdValueChecker {
			internal IdValidator Owner;
			
			internal IdrefListChecker(IdValidator owner) {
				this.Owner = owner;
			}
			
			public void checkValue(CharSequence val, long locationId) {
				String str = val.toString();
				StringTokenizer toks = new StringTokenizer(str, " \t\n\r", false);
				while (toks.hasMoreTokens()) {
					String token = toks.nextToken();
					if (!Owner.idValues.contains(token)) {
						Owner.unresolvedRefs.add(token);
					}
				}
			}
		}
		
		/// <summary>
		/// Each whitespace-separated token is registered as an ID, so a token already seen
		/// elsewhere in the document makes processId throw.
		/// </summary>
		internal sealed class IdListChecker : java.lang.Object, IdValueChecker {
			internal IdValidator Owner;
			
			internal IdListChecker(IdValidator owner) {
				this.Owner = owner;
			}
			
			public void checkValue(CharSequence val, long locationId) {
				String str = val.toString();
				StringTokenizer toks = new StringTokenizer(str, " \t\n\r", false);
				while (toks.hasMoreTokens()) {
					String token = toks.nextToken();
					Owner.processId(token, locationId);
				}
			}
		}
		
		/// <summary>
		/// Handles union or mixed types by converting the text to typed atomic values and deciding
		/// item by item whether each is an ID, an IDREF or neither.
		/// </summary>
		internal sealed class UnionChecker : java.lang.Object, IdValueChecker {
			
			private SimpleType type;
			internal IdValidator Owner;
			
			public UnionChecker(IdValidator gI, SimpleType type) {
				this.Owner = gI;
				this.type = type;
			}
			
			public void checkValue(CharSequence val, long locationId) {
				Configuration config = Owner.getConfiguration();
				TypeHierarchy typeHierarchy = config.getTypeHierarchy();
				SequenceIterator iter =
						type.getTypedValue(val, DummyNamespaceResolver.getInstance(), config.getConversionRules()).iterate();
				while (true) {
					AtomicValue av = (AtomicValue) iter.next();
					// A null item ends the sequence.
					if (av == null) {
						break;
					}
					AtomicType t = av.getItemType();
					// Items of neither type are skipped.
					if (typeHierarchy.isSubType(t, BuiltInAtomicType.ID)) {
						Owner.processId(av.getStringValue(), locationId);
					} else if (typeHierarchy.isSubType(t, BuiltInAtomicType.IDREF)) {
						String str = av.getStringValue();
						if (!Owner.idValues.contains(str)) {
							Owner.unresolvedRefs.add(str);
						}
					}
				}
			}
		}
		
		/// <summary>
		/// Implemented by every checker: val is the raw text and locationId is where an error is
		/// reported.
		/// </summary>
		public interface IdValueChecker {
			void checkValue(CharSequence val, long locationId);
		}
	}
}
