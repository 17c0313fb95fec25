/*
 * Filters each element's start in a validation pipeline, reading the buffered xsi attributes
 * before the element is passed on. Schema-location hints are resolved against the document's
 * system ID and recorded per namespace, so a repeated identical hint is ignored. Each new hint may
 * load a schema, and namespaces named in xsi:schemaLocation are then sealed. The xsi:type and
 * xsi:nil results, plus any errors in those attributes, are handed to the next receiver when it is
 * a ValidationStack. Element and attribute namespaces are recorded as they pass, so a later hint
 * for a namespace already in use can be reported.
 */
using System;
using com.weldelia.config;
using com.weldelia.ee.schema;
using java.lang;
using java.net;
using java.util;
using javax.xml.transform;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
namespace com.weldelia.ee.validate
{
	/// <summary>XSIAttributeHandler, if present, handles xsi attributes on elements.
	/// This has several roles:
	/// <ol>
	/// <li>When reading input (on a passive pipeline) it intercepts xsi:schemaLocation
	/// and xsi:noNamespaceSchemaLocation attributes and uses the values supplied to load
	/// new schema documents</li>
	/// <li>When validating (on an active pipeline) it intercepts xsi:type and xsi:nil
	/// attributes and (a) sets the type defined by xsi:type on the ValidationContext
	/// before the element is validated, and (b) passes the nilled status and any errors
	/// found in the xsi attributes to the validation stack.
	/// </li>
	/// <li>It checks that xsi:schemaLocation does not specify a different location for a
	/// namespace that is already known</li>
	/// </ol>
	/// </summary>
	public class XSIAttributeHandler : ValidatingFilter
	{
		/// <summary>
		/// Namespace URIs of elements and attributes seen so far; the empty string stands for no
		/// namespace.
		/// </summary>
		private HashSet namespacesEncountered;

		/// <summary>
		/// Maps a namespace (the empty string for no namespace) to the absolute schema location
		/// last recorded for it.
		/// </summary>
		private HashMap schemaDocumentsRead;

		private bool useXsiSchemaLocation;

		/// <summary>
		/// Errors found in the current element's xsi:type and xsi:nil values; the list is cleared
		/// at the start of each startElement.
		/// </summary>
		private List xsiValidationErrors;

		public XSIAttributeHandler(ValidationStack @out) : base(@out)
		{
			useXsiSchemaLocation = true;
			xsiValidationErrors = new ArrayList(4);
			namespacesEncountered = new HashSet(10);
			schemaDocumentsRead = new HashMap(10);
			// The parse options of the current pipeline decide whether schema-location hints are
			// acted on.
			useXsiSchemaLocation = getPipelineConfiguration().getParseOptions().isUseXsiSchemaLocation();
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		private void processXsiNoNamespaceSchemaLocation(Location loc, string schemaLoc)
		{
			// A hint that resolves to the location already recorded for no namespace is skipped,
			// with no error and no load.
			bool alreadySeen;
			try
			{
				URI path = ResolveURI.makeAbsolute(schemaLoc, getSystemId());
				alreadySeen = path.equals(schemaDocumentsRead.get(""));
				schemaDocumentsRead.put((object) "", (object) path);
			}
			catch (URISyntaxException)
			{
				// An unparsable location is never treated as already seen, so it still goes to
				// loadSchema as written.
				alreadySeen = false;
			}
			if (!alreadySeen)
			{
				// A new location after a no-namespace element or attribute has appeared is
				// reported, but the schema is still loaded.
				if (namespacesEncountered.contains((object) ""))
				{
					ValidationFailure failure = new ValidationFailure("xsi:noNamespaceSchemaLocation cannot appear after the first no-namespace element or attribute");
					failure.setConstraintReference(1, "schema-loc", "4");
					reportValidationError(failure, false, loc);
				}
				loadSchema(schemaLoc, "");
			}
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		private void processXsiSchemaLocation(string locationString, Location locn)
		{
			// Tokens alternate between namespace and location; for example "urn:a a.xsd urn:b
			// b.xsd" loads a.xsd for urn:a and b.xsd for urn:b.
			StringTokenizer tokenizer = new StringTokenizer(locationString, " \t\n\r", false);
			string namespaceURI = null;
			while (true)
			{
				if (!tokenizer.hasMoreTokens())
				{
					break;
				}
				string loc = tokenizer.nextToken();
				if (namespaceURI == null)
				{
					namespaceURI = loc;
				}
				else
				{
					bool alreadySeen;
					try
					{
						URI path = ResolveURI.makeAbsolute(loc, getSystemId());
						alreadySeen = path.equals(schemaDocumentsRead.get(namespaceURI));
						schemaDocumentsRead.put((object) namespaceURI, (object) path);
					}
					catch (URISyntaxException)
					{
						alreadySeen = false;
					}
					if (!alreadySeen)
					{
						// This check is skipped when the configured XSD version value is 11.
						if (namespacesEncountered.contains((object) namespaceURI) && getConfiguration().getXsdVersion() != 11)
						{
							ValidationFailure failure = new ValidationFailure(new StringBuilder().append("xsi:schemaLocation namespace ").append(Err.wrap((CharSequence) namespaceURI)).append(" has already appeared earlier in the instance document").ToString());
							failure.setConstraintReference(1, "schema-loc", "4");
							reportValidationError(failure, false, locn);
						}
						loadSchema(loc, namespaceURI);
					}
					namespaceURI = null;
				}
			}
			// A trailing namespace with no location is left pending here, as with "urn:a a.xsd
			// urn:b".
			if (namespaceURI != null)
			{
				reportValidationError(new ValidationFailure("xsi:schemaLocation must contain an even number of URIs"), false, locn);
			}
			// A second pass seals every namespace that had a location, after all loads are done;
			// an unpaired trailing namespace is not sealed.
			tokenizer = new StringTokenizer(locationString, " \t\n\r", false);
			namespaceURI = null;
			while (true)
			{
				if (!tokenizer.hasMoreTokens())
				{
					break;
				}
				string tok = tokenizer.nextToken();
				if (namespaceURI == null)
				{
					namespaceURI = tok;
				}
				else
				{
					getConfiguration().sealNamespace(namespaceURI);
					namespaceURI = null;
				}
			}
		}

		/// <summary>
		/// Resolves the QName using the buffered start tag's namespace bindings. It returns null
		/// and records an error if the name is invalid, the type is unknown, or the type is an
		/// abstract complex type.
		/// </summary>
		private SchemaType processXsiType(string val)
		{
			Configuration config = getConfiguration();
			try
			{
				NamespaceResolver nsResolver = getStartTagBuffer();
				StructuredQName name = StructuredQName.fromLexicalQName((CharSequence) val, true, false, nsResolver);
				SchemaType typeCode = config.getSchemaType(name);
				if (typeCode == null)
				{
					ValidationFailure failure = new ValidationFailure(new StringBuilder().append("Unknown type ").append(Err.wrap((CharSequence) val)).append(" specified in xsi:type attribute").ToString());
					failure.setConstraintReference(1, "cvc-elt", "4.2");
					xsiValidationErrors.add(failure);
					return null;
				}
				if (typeCode is ComplexType && ((ComplexType) typeCode).isAbstract())
				{
					ValidationFailure failure = new ValidationFailure(new StringBuilder().append("Type ").append(Err.wrap((CharSequence) val)).append(" specified in xsi:type attribute is abstract").ToString());
					failure.setConstraintReference(1, "cvc-type", "2");
					xsiValidationErrors.add(failure);
					return null;
				}
				return typeCode;
			}
			catch (XPathException x)
			{
				ValidationFailure failure = new ValidationFailure(new StringBuilder().append("Invalid QName ").append(Err.wrap((CharSequence) val)).append(" specified in xsi:type attribute: ").append(x.getMessage()).ToString());
				failure.setConstraintReference(1, "cvc-elt", "4.1");
				xsiValidationErrors.add(failure);
				return null;
			}
		}

		private bool processXsiNil(string nilVal)
		{
			// A value outside the boolean lexical forms records an error and counts as not nilled.
			ConversionResult result = StringConverter.StringToBoolean.INSTANCE.convertString((CharSequence) nilVal);
			if (result is ValidationFailure)
			{
				xsiValidationErrors.add(new ValidationFailure("The value of xsi:nil must be a boolean"));
			}
			return result == BooleanValue.TRUE;
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		private void loadSchema(string loc, string ns)
		{
			// Loading is attempted only when the namespace status is 1 or 2; for any other status
			// the hint is ignored.
			int nsStatus = ((EnterpriseConfiguration) getConfiguration()).getNamespaceStatus(ns);
			if (nsStatus == 2 || nsStatus == 1)
			{
				string trimmed = Whitespace.trim((CharSequence) loc);
				string @base = getSystemId();
				try
				{
					PipelineConfiguration pipe = new PipelineConfiguration(getPipelineConfiguration());
					InvalidityHandler handler = getValidationContext().getInvalidityHandler();
					// When the invalidity handler wraps an error listener, schema-reading errors
					// go to that listener instead of the pipeline's own.
					if (handler is InvalidityHandlerWrappingErrorListener)
					{
						ErrorListener listener = ((InvalidityHandlerWrappingErrorListener) handler).getErrorListener();
						pipe.setErrorListener(listener);
					}
					EnterpriseConfiguration config = (EnterpriseConfiguration) pipe.getConfiguration();
					config.readSchema(pipe, @base, trimmed, ns);
				}
				catch (SchemaException e)
				{
					// If reading fails, the super schema is checked again. When it still
					// validates, the failure becomes two warnings and validation goes on without
					// this schema.
					try
					{
						PipelineConfiguration pipe = new PipelineConfiguration(getPipelineConfiguration());
						EnterpriseConfiguration config = (EnterpriseConfiguration) pipe.getConfiguration();
						SchemaCompiler sc = config.newSchemaCompiler();
						sc.setPreparedSchema(config.getSuperSchema());
						config.getSuperSchema().validate(sc);
						UnfailingErrorListener listener = pipe.getErrorListener();
						// A StandardErrorListener with recovery policy 0 is moved to policy 1
						// before the warnings are sent.
						if (listener is StandardErrorListener && ((StandardErrorListener) listener).getRecoveryPolicy() == 0)
						{
							((StandardErrorListener) listener).setRecoveryPolicy(1);
						}
						pipe.getErrorListener().warning(e);
						pipe.getErrorListener().warning(new SchemaException(new StringBuilder().append("Validation will continue without the schema at ").append(loc).ToString()));
					}
					catch (SchemaException)
					{
						// If the super schema itself no longer validates, the original read
						// failure is thrown.
						throw XPathException.makeXPathException(e);
					}
				}
			}
		}

		public override void setPipelineConfiguration(PipelineConfiguration pipe)
		{
			base.setPipelineConfiguration(pipe);
			// Refreshes the flag, because the value read in the constructor came from the earlier
			// pipeline.
			useXsiSchemaLocation = pipe.getParseOptions().isUseXsiSchemaLocation();
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override void startElement(NodeName nameCode, SchemaType typeCode, Location location, int properties)
		{
			int nilled = 0;
			xsiValidationErrors.clear();
			StartTagBufferEE bufferEE = getStartTagBuffer();
			SchemaType xsiType = null;
			// Schema locations are handled before xsi:type, so the type lookup runs after any
			// schema loading for this element.
			if (bufferEE.hasAttributeInNamespace("http://www.w3.org/2001/XMLSchema-instance"))
			{
				if (useXsiSchemaLocation)
				{
					string nsLocValue = bufferEE.getAttribute("http://www.w3.org/2001/XMLSchema-instance", "noNamespaceSchemaLocation");
					if (nsLocValue != null)
					{
						processXsiNoNamespaceSchemaLocation(location, nsLocValue);
					}
					nsLocValue = bufferEE.getAttribute("http://www.w3.org/2001/XMLSchema-instance", "schemaLocation");
					if (nsLocValue != null)
					{
						processXsiSchemaLocation(nsLocValue, location);
					}
				}
				string typeValue = bufferEE.getAttribute("http://www.w3.org/2001/XMLSchema-instance", "type");
				if (typeValue != null)
				{
					xsiType = processXsiType(typeValue);
				}
				string nilValue = bufferEE.getAttribute("http://www.w3.org/2001/XMLSchema-instance", "nil");
				if (nilValue != null)
				{
					nilled = (processXsiNil(nilValue) ? 1 : 0);
				}
			}
			// The same error list object is passed on, so it must be read before the next
			// startElement clears it.
			if (nextReceiver is ValidationStack)
			{
				((ValidationStack) nextReceiver).setValidationContext(getValidationContext());
				((ValidationStack) nextReceiver).setIsNilled(nilled != 0);
				((ValidationStack) nextReceiver).setXsiValidationErrors(xsiValidationErrors);
			}
			// Recorded after the hints are processed, so an element's own namespace does not count
			// against its own schemaLocation hint.
			namespacesEncountered.add((object) nameCode.getURI());
			if (xsiType != null)
			{
				// The xsi:type is set only while the next receiver handles this start tag and is
				// cleared right after.
				getValidationContext().setXSIType(xsiType);
			}
			nextReceiver.startElement(nameCode, typeCode, location, properties);
			if (xsiType != null)
			{
				getValidationContext().setXSIType(null);
			}
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override void attribute(NodeName nameCode, SimpleType typeCode, CharSequence value, Location locationId, int properties)
		{
			SimpleType annotation = typeCode;
			string uri = nameCode.getURI();
			if ("http://www.w3.org/2001/XMLSchema-instance" == uri)
			{
				// Four specific xsi attribute fingerprints get fixed built-in type annotations,
				// replacing the supplied one; other attributes keep their own.
				int fingerprint = nameCode.obtainFingerprint(base.getNamePool());
				switch (fingerprint)
				{
					case 644:
						annotation = BuiltInAtomicType.ANY_URI;
						break;
					case 643:
						annotation = BuiltInListType.ANY_URIS;
						break;
					case 641:
						annotation = BuiltInAtomicType.QNAME;
						break;
					case 642:
						annotation = BuiltInAtomicType.BOOLEAN;
						break;
				}
			}
			// Every attribute namespace is recorded, including the empty string for unqualified
			// attributes.
			namespacesEncountered.add((object) uri);
			nextReceiver.attribute(nameCode, annotation, value, locationId, properties);
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override void endDocument()
		{
			base.endDocument();
			// Collected invalidity is reported once the rest of the pipeline has seen the end of
			// the document.
			reportIfInvalid();
		}
	}
}
