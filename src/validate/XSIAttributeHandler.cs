/*
 * Watches the element and attribute events of an instance document under validation and reacts to
 * attributes in the XML Schema instance namespace before passing each event on. On each start tag
 * it reads the buffered attributes from the StartTagBufferEE. It may load schema documents named
 * by location hints, then resolves a type override and a nil flag, and hands the nil flag and the
 * collected errors to a following ValidationStack. Two pieces of state last for the whole
 * document: the set of namespace URIs seen on elements and attributes, and the last absolute
 * schema location recorded per target namespace. Together they decide whether a hint is a repeat
 * or arrives too late. At end of document the filter reports whether the input was invalid.
 */
using com.weldelia.config;
using IKVM.Attributes;
using java.lang;
using java.net;
using java.util;
using javax.xml.transform;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using System;
using System.Runtime.CompilerServices;

namespace com.weldelia.validate
{
	/// <summary>Class to handle the validation-related attributes (xsi:schemaLocation, xsi:noNamespaceSchemaLocation,
	/// xsi:type, xsi:nil). This is used when validating an instance document, when validation is on.
	/// </summary>
	
	public class XSIAttributeHandler:ValidatingFilter
	{
		/// <summary>
		/// The namespaces and targetnamespaces encountered so far
		/// </summary>
		/// 
		[Signature("Ljava/util/HashSet<Ljava/lang/String;>;")]
		private java.util.HashSet namespacesEncountered;

		/// <summary>
		/// This map goes from the targetNamespaceURI to the absolutized version of the schema location.
		/// </summary>
		/// 
		[Signature("Ljava/util/HashMap<Ljava/lang/String;Ljava/net/URI;>;")]
		private java.util.HashMap schemaDocumentsRead;

		/// <summary>
		/// Defaults to true. It is overwritten from the parse options in the constructor and in
		/// setPipelineConfiguration. When false, startElement skips both location attributes but
		/// still handles type and nil.
		/// </summary>
		private bool useXsiSchemaLocation = true;

		/// <summary>
		/// Cleared at each start tag and filled by processXsiType and processXsiNil. These errors
		/// are queued rather than thrown. The list object itself is handed to a following
		/// ValidationStack.
		/// </summary>
		[Signature("Ljava/util/List<Lnet/sf/saxon/type/ValidationException;>;")]
		private java.util.List xsiValidationErrors;

		[LineNumberTable(new byte[]
		{
			0, 
			233, 
			55, 
			103, 
			236, 
			73, 
			109, 
			109, 
			118
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public XSIAttributeHandler(ValidationStack @out) : base(@out)
		{
			this.xsiValidationErrors = new java.util.ArrayList(4);
			this.namespacesEncountered = new java.util.HashSet(10);
			this.schemaDocumentsRead = new java.util.HashMap(10);
			// Taken from the pipeline available at construction. setPipelineConfiguration
			// refreshes it if the pipeline is replaced later.
			this.useXsiSchemaLocation = this.getPipelineConfiguration().getParseOptions().isUseXsiSchemaLocation();
		}

		[LineNumberTable(new byte[]
		{
			160, 
			77, 
			141, 
			119, 
			253, 
			74, 
			226, 
			61, 
			129, 
			130, 
			99, 
			114, 
			134, 
			103, 
			113, 
			137, 
			140
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void processXsiNoNamespaceSchemaLocation(int locationId, string loc)
		{
			bool alreadyRead;
			try
			{
				// The empty-string key stands for no namespace. alreadyRead is true only if this
				// same absolute URI was recorded before. The map is updated either way, so the
				// latest hint is what later hints are compared against.
				URI @base = ResolveURI.makeAbsolute(loc, this.getSystemId());
				alreadyRead = @base.equals(this.schemaDocumentsRead.get(""));
				this.schemaDocumentsRead.put("", @base);
			}
			catch (URISyntaxException)
			{
				// A location that cannot be made absolute is never treated as a repeat, so loading
				// is still attempted with the raw string.
				alreadyRead = false;
			}
			if (!alreadyRead)
			{
				// "" enters this set once a no-namespace element or attribute has passed through.
				// The error is reported, but loadSchema still runs afterwards.
				if (this.namespacesEncountered.contains(""))
				{
					string message = "xsi:noNamespaceSchemaLocation cannot appear after the first no-namespace element or attribute";
					ValidationException toThrow = new ValidationException(message);
					toThrow.setConstraintReference(1, "schema-loc", "4");
					this.reportValidationError(toThrow, false, locationId);
				}
				this.loadSchema(loc, "");
			}
		}

		[LineNumberTable(new byte[]
		{
			79, 
			109, 
			98, 
			107, 
			103, 
			131, 
			231, 
			69, 
			141, 
			116, 
			217, 
			226, 
			61, 
			129, 
			131, 
			103, 
			113, 
			241, 
			70, 
			159, 
			30, 
			105, 
			114, 
			170, 
			136, 
			130, 
			101, 
			99, 
			134, 
			104, 
			170, 
			109, 
			98, 
			104, 
			103, 
			99, 
			132, 
			108, 
			130, 
			98
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void processXsiSchemaLocation(string attValue, int locationId)
		{
			// Tokens alternate between namespace and location, split on whitespace. For example,
			// "urn:a a.xsd urn:b b.xsd" yields the pairs (urn:a, a.xsd) and (urn:b, b.xsd). A null
			// @namespace means the next token starts a new pair.
			StringTokenizer pairs = new StringTokenizer(attValue, " \t\n\r", false);
			string @namespace = null;
			while (pairs.hasMoreTokens())
			{
				string uri = pairs.nextToken();
				if (@namespace == null)
				{
					@namespace = uri;
				}
				else
				{
					bool alreadyRead;
					try
					{
						URI @base = ResolveURI.makeAbsolute(uri, this.getSystemId());
						alreadyRead = @base.equals(this.schemaDocumentsRead.get(@namespace));
						this.schemaDocumentsRead.put(@namespace, @base);
					}
					catch (URISyntaxException)
					{
						alreadyRead = false;
					}
					if (!alreadyRead)
					{
						if (this.namespacesEncountered.contains(@namespace))
						{
							// A repeat of an already-seen namespace is reported only when the
							// configured XSD version is not 11. Either way the schema is still
							// loaded.
							if (this.getConfiguration().getXsdVersion() != 11)
							{
								string message = new StringBuilder().append("xsi:schemaLocation namespace ").append(Err.wrap((java.lang.CharSequence)@namespace)).append(" has already appeared earlier in the instance document").toString();
								ValidationException toThrow = new ValidationException(message);
								toThrow.setConstraintReference(1, "schema-loc", "4");
								this.reportValidationError(toThrow, false, locationId);
							}
						}
						this.loadSchema(uri, @namespace);
					}
					// Resetting here makes the following token the namespace of the next pair.
					@namespace = null;
				}
			}
			// An odd token count leaves a dangling namespace, for example urn:b in "urn:a a.xsd
			// urn:b". Pairs before it have already been loaded by this point.
			if (@namespace != null)
			{
				string message = "xsi:schemaLocation must contain an even number of URIs";
				ValidationException toThrow = new ValidationException(message);
				this.reportValidationError(toThrow, false, locationId);
			}
			// A second pass over the same tokens seals each paired namespace only after every load
			// in this attribute has been attempted. A trailing unpaired namespace is not sealed.
			pairs = new StringTokenizer(attValue, " \t\n\r", false);
			@namespace = null;
			while (pairs.hasMoreTokens())
			{
				string uri = pairs.nextToken();
				if (@namespace == null)
				{
					@namespace = uri;
				}
				else
				{
					this.getConfiguration().sealNamespace(@namespace);
					@namespace = null;
				}
			}
		}

		[LineNumberTable(new byte[]
		{
			160, 
			131, 
			199, 
			159, 
			26, 
			138, 
			103, 
			127, 
			30, 
			105, 
			210, 
			110, 
			133, 
			125, 
			127, 
			30, 
			105, 
			146, 
			110, 
			162, 
			255, 
			2, 
			73, 
			229, 
			57, 
			98, 
			159, 
			42, 
			105, 
			146, 
			142
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private SchemaType processXsiType(string avalue)
		{
			Configuration config = this.getConfiguration();
			try
			{
				NamePool pool = config.getNamePool();
				string examinedString = avalue;
				bool useDefault = true;
				StartTagBufferEE resolver = this.getStartTagBuffer();
				NameChecker nc = config.getNameChecker();
				// The prefix is resolved against the namespaces of the buffered start tag, with
				// the default namespace applied because useDefault is true. Masking with 0xfffff
				// keeps the low 20 bits, the fingerprint used to look up the schema type.
				int fingerprint = pool.allocateLexicalQName((java.lang.CharSequence)examinedString, useDefault, resolver, nc) & 0xfffff;
				SchemaType type = config.getSchemaType(fingerprint);
				// Unknown or abstract types are queued as errors rather than thrown. A null return
				// means no type override for this element.
				if (type == null)
				{
					string message = new StringBuilder().append("Unknown type ").append(Err.wrap((java.lang.CharSequence)avalue)).append(" specified in xsi:type attribute").toString();
					ValidationException toThrow = new ValidationException(message);
					toThrow.setConstraintReference(1, "cvc-elt", "4.2");
					this.xsiValidationErrors.add(toThrow);
				}
				else if (type is ComplexType && ((ComplexType)type).isAbstract())
				{
					string message = new StringBuilder().append("Type ").append(Err.wrap((java.lang.CharSequence)avalue)).append(" specified in xsi:type attribute is abstract").toString();
					ValidationException toThrow = new ValidationException(message);
					toThrow.setConstraintReference(1, "cvc-type", "2");
					this.xsiValidationErrors.add(toThrow);
				}
				else
				{
					return type;
				}
			}
			catch (XPathException e)
			{
				// Any XPathException from the try block, such as an invalid lexical QName, becomes
				// a queued error here.
				string message1 = new StringBuilder().append("Invalid QName ").append(Err.wrap((java.lang.CharSequence)avalue)).append(" specified in xsi:type attribute: ").append(e.getMessage()).toString();
				ValidationException toThrow1 = new ValidationException(message1);
				toThrow1.setConstraintReference(1, "cvc-elt", "4.1");
				this.xsiValidationErrors.add(toThrow1);
			}
			return null;
		}

		[LineNumberTable(new byte[]
		{
			160, 
			112, 
			124, 
			104, 
			102, 
			168, 
			142
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool processXsiNil(string avalue)
		{
			// A lexical form that is not boolean gives a ValidationFailure. The method then
			// returns false after queuing the error, so the element is not nilled.
			ConversionResult result = StringConverter.STRING_TO_BOOLEAN.convertString((java.lang.CharSequence)avalue);
			if (result is ValidationFailure)
			{
				string message = "The value of xsi:nil must be a boolean";
				ValidationException error = new ValidationException(message);
				this.xsiValidationErrors.add(error);
			}
			return result == BooleanValue.TRUE;
		}

		[LineNumberTable(new byte[]
		{
			160, 
			228, 
			242, 
			76, 
			104, 
			161, 
			119, 
			104, 
			130, 
			109, 
			110, 
			255, 
			3, 
			90, 
			229, 
			39, 
			226, 
			69, 
			109, 
			110, 
			180, 
			105, 
			119, 
			141, 
			110, 
			223, 
			28, 
			19, 
			98, 
			242, 
			69, 
			226, 
			61, 
			129, 
			205
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void loadSchema(string schemaURI, string namespaceURI)
		{
			EnterpriseConfiguration config = (EnterpriseConfiguration)this.getConfiguration();
			// Only namespace statuses 1 and 2 lead to a read. Any other status returns without
			// loading anything.
			switch (config.getNamespaceStatus(namespaceURI))
			{
			default:
                return;
			case 1:
			case 2:
			{
				// The trimmed location is read relative to the document's system id.
				string loc = Whitespace.trim((java.lang.CharSequence)schemaURI);
				string schemaSource = this.getSystemId();
				try
				{
					PipelineConfiguration pipe = new PipelineConfiguration(this.getPipelineConfiguration());
					EnterpriseConfiguration config2 = (EnterpriseConfiguration)pipe.getConfiguration();
					config2.readSchema(pipe, schemaSource, loc, namespaceURI);
				}
				catch (SchemaException err)
				{
					// When the read fails, the super schema is validated again with a new
					// compiler. If that succeeds, the failure is downgraded to two warnings and
					// validation goes on without that schema.
					try
					{
						PipelineConfiguration pipe = new PipelineConfiguration(this.getPipelineConfiguration());
						EnterpriseConfiguration config2 = (EnterpriseConfiguration)pipe.getConfiguration();
						config2.getSuperSchema().validate(config2.newSchemaCompiler());
						try
						{
							ErrorListener el = pipe.getErrorListener();
							if (el is StandardErrorListener && ((StandardErrorListener)el).getRecoveryPolicy() == 0)
							{
								((StandardErrorListener)el).setRecoveryPolicy(1);
							}
							pipe.getErrorListener().warning(err);
							pipe.getErrorListener().warning(new SchemaException(new StringBuilder().append("Validation will continue without the schema at ").append(schemaURI).toString()));
						}
						catch (TransformerException te)
						{
							// An error listener may turn a warning into a TransformerException,
							// which is rethrown here as an XPathException.
							throw XPathException.makeXPathException(te);
						}
					}
					catch (SchemaException)
					{
						// If revalidating the super schema also fails, the original read error is
						// what gets thrown.
						throw XPathException.makeXPathException(err);
					}
				}
				break;
			}
			}
		}

		[LineNumberTable(new byte[]
		{
			8, 
			103, 
			113
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void setPipelineConfiguration(PipelineConfiguration pipe)
		{
			// Keeps the location-hint setting in step with the newly supplied pipeline.
			base.setPipelineConfiguration(pipe);
			this.useXsiSchemaLocation = pipe.getParseOptions().isUseXsiSchemaLocation();
		}

		[LineNumberTable(new byte[]
		{
			21, 
			98, 
			107, 
			103, 
			98, 
			144, 
			136, 
			113, 
			99, 
			200, 
			113, 
			99, 
			232, 
			69, 
			113, 
			99, 
			200, 
			113, 
			99, 
			232, 
			69, 
			109, 
			150, 
			113, 
			214, 
			146, 
			99, 
			172, 
			144, 
			99, 
			172
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void startElement(NodeName nameCode, SchemaType typeCode, int locationId, int properties)
		{
			int nilled = 0;
			// Clearing here stops errors from the previous element from reaching this element's
			// ValidationStack.
			this.xsiValidationErrors.clear();
			StartTagBufferEE startTag = this.getStartTagBuffer();
			SchemaType xsiType = null;
			// When the start tag carries no attribute in this namespace, all four lookups below
			// are skipped.
			if (startTag.hasAttributeInNamespace("http://www.w3.org/2001/XMLSchema-instance"))
			{
				if (this.useXsiSchemaLocation)
				{
					// noNamespaceSchemaLocation is processed before schemaLocation.
					string value = startTag.getAttribute("http://www.w3.org/2001/XMLSchema-instance", "noNamespaceSchemaLocation");
					if (value != null)
					{
						this.processXsiNoNamespaceSchemaLocation(locationId, value);
					}
					value = startTag.getAttribute("http://www.w3.org/2001/XMLSchema-instance", "schemaLocation");
					if (value != null)
					{
						this.processXsiSchemaLocation(value, locationId);
					}
				}
				// Type and nil are processed after the location hints, so a type defined in a
				// schema loaded just above can already be found by processXsiType.
				string nameAtt = startTag.getAttribute("http://www.w3.org/2001/XMLSchema-instance", "type");
				if (nameAtt != null)
				{
					xsiType = this.processXsiType(nameAtt);
				}
				string xsiNil = startTag.getAttribute("http://www.w3.org/2001/XMLSchema-instance", "nil");
				if (xsiNil != null)
				{
					nilled = (this.processXsiNil(xsiNil) ? 1 : 0);
				}
			}
			Receiver nextReceiver = this.nextReceiver;
			// Nil state, context and errors are passed on only when the next receiver is a
			// ValidationStack.
			if (nextReceiver is ValidationStack)
			{
                var stack = (ValidationStack)nextReceiver;
                stack.setValidationContext(this.getValidationContext());
				stack.setIsNilled(nilled != 0);
                stack.setXsiValidationErrors(xsiValidationErrors);
			}
			// The element's namespace is recorded after its own hints are processed. Hints on this
			// element for its own namespace are therefore not reported as too late, but later
			// hints for it will be.
			this.namespacesEncountered.add(nameCode.getURI());
			if (xsiType != null)
			{
				// The type override is set only for the duration of the downstream startElement
				// call and cleared right after it.
				this.getValidationContext().setXSIType(xsiType);
			}
			this.nextReceiver.startElement(nameCode, typeCode, locationId, properties);
			if (xsiType != null)
			{
				this.getValidationContext().setXSIType(null);
			}
		}

		[LineNumberTable(new byte[]
		{
			159, 
			66, 
			78, 
			103, 
			112, 
			116, 
			105, 
			104, 
			105, 
			104, 
			105, 
			104, 
			105, 
			198, 
			173, 
			127, 
			39
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void attribute(NodeName nameCode, SimpleType typeCode, java.lang.CharSequence value, int locationId, int properties)
		{
			SimpleType useType = typeCode;
			java.lang.CharSequence valueC = value;
			string uri = nameCode.getURI();
			if ("http://www.w3.org/2001/XMLSchema-instance".Equals(uri))
			{
				// The fingerprint of an instance-namespace attribute is compared against fixed
				// values to choose a built-in type annotation. Other instance-namespace
				// attributes, and all other attributes, keep typeCode.
				int local = nameCode.allocateNameCode(this.getNamePool()) & 0xfffff;
				if (local == 644)
				{
					useType = BuiltInAtomicType.ANY_URI;
				}
				else if (local == 643)
				{
					useType = BuiltInListType.ANY_URIS;
				}
				else if (local == 641)
				{
					useType = BuiltInAtomicType.QNAME;
				}
				else if (local == 642)
				{
					useType = BuiltInAtomicType.BOOLEAN;
				}
			}
			// Every attribute's namespace is recorded, including "" for unqualified names. This
			// affects later noNamespaceSchemaLocation and schemaLocation checks.
			this.namespacesEncountered.add(uri);
            nextReceiver.attribute(nameCode, useType, valueC, locationId, properties);
		}

		[LineNumberTable(new byte[]
		{
			160, 
			212, 
			102, 
			102
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void endDocument()
		{
			// The base class finishes the document first, then any accumulated invalidity is
			// reported.
			base.endDocument();
			this.reportIfInvalid();
		}
	}
}
