/*
 * Sits at the head of the schema-document event pipeline and drops elements whose
 * schema-versioning attributes exclude them under the compiler's XSD version. startElement reads
 * the element's attributes from the start-tag buffer, decides acceptance, and either forwards the
 * event or opens a hole whose nesting depthOfHole counts. Namespace, attribute, text and end
 * events are forwarded only while no hole is open, and comments and processing instructions are
 * always dropped. A rejected xs:schema is itself forwarded but all its descendants are suppressed.
 * Bad versioning values are reported as met and turned into one failure at endDocument.
 */
using System;
using com.weldelia.config;
using com.weldelia.ee.schema;
using java.lang;
using java.math;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.query;
using net.sf.saxon.regex;
using net.sf.saxon.@event;
using net.sf.saxon.serialize;
using net.sf.saxon.trans;
using net.sf.saxon.tree;
using net.sf.saxon.tree.wrapper;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;


namespace com.weldelia.ee.schema.sdoc
{
	/// <summary>
	/// This is a filter that acts as the first step in compiling a schema.
	/// Its main job is to process the schema-versioning attributes that control the version of XSD in use.
	/// </summary>

	public class VersionControlFilter : net.sf.saxon.@event.ProxyReceiver
	{
		/// <summary>
		/// Supplies the attributes and namespace resolution for the element being started;
		/// setStartTagBuffer must be called before the first startElement.
		/// </summary>
		private StartTagBuffer startTag;
		private SchemaCompiler compiler;
		/// <summary>
		/// Zero while events pass through, otherwise the count of open elements inside a rejected
		/// subtree: a rejected element with one child goes 1, 2, 1, 0 over its four start and end
		/// events.
		/// </summary>
		private int depthOfHole = 0;
		
		// This is set when we've reached the root of a schema document that we're
		// going to reject. In this case we are allowing the events to build a tree
		// for future use, but we don't want to register them with the compiler
		// because they are in the wrong schema version.
		private bool emptySchemaElement = false;
		private BigDecimalValue thisVersion;
		private bool isXSD11;
		/// <summary>
		/// Set when a versioning attribute value could not be parsed; endDocument then throws.
		/// </summary>
		private bool foundErrors;

		private static FingerprintedQName XS_SCHEMA = new FingerprintedQName("xs", NamespaceConstant.SCHEMA, "schema", 617);

		public VersionControlFilter(SchemaCompiler compiler, Receiver next)
			: base(next)
		{
			this.compiler = compiler;
			// Version 10 maps to 1.0 and any other value to 1.1, while isXSD11 holds only for
			// exactly 11.
			int requiredXSDVersion = compiler.getLanguageVersion();
			thisVersion = new BigDecimalValue(new BigDecimal(
				requiredXSDVersion == 10 ? "1.0" : "1.1"));
			isXSD11 = requiredXSDVersion == 11;
		}

		public virtual void setStartTagBuffer(StartTagBuffer stb)
		{
			startTag = stb;
		}

		/// <exception cref="net.sf.saxon.type.ValidationException"/>
		private BigDecimalValue parseDecimalValue(string @string)
		{
			// A malformed value surfaces as an exception that startElement catches and records in
			// foundErrors.
			return (BigDecimalValue)BigDecimalValue.makeDecimalValue(@string, true).asAtomic();
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		private HashSet parseListOfQNames(string @string, NamespaceResolver resolver)
		{
			HashSet qnames = new HashSet(4);
			// Splits on space, tab, newline and carriage return; duplicates collapse in the set
			// and an all-whitespace value gives an empty set.
			StringTokenizer tok = new StringTokenizer(@string, " \t\n\x000D", false);
			while (tok.hasMoreTokens())
			{
				string t = tok.nextToken();
				StructuredQName q = StructuredQName.fromLexicalQName(t, true, false, resolver);
				qnames.add(q);
			}
			return qnames;
		}

		private bool isAutomaticallyKnownTypeName(StructuredQName qname)
		{
			int fingerprint = StandardNames.getFingerprint(qname.getURI(), qname.getLocalPart());
			// Known means a standard fingerprint that maps to a built-in type, with fingerprint
			// 575 excluded unless compiling XSD 1.1.
			return fingerprint != -1 && BuiltInType.getSchemaType(fingerprint) != null && !(!isXSD11 && fingerprint == 575);
		}

		private bool isKnownFacetName(StructuredQName qname)
		{
			string localName = qname.getLocalPart();
			// Facet names valid for the active XSD version in the XSD namespace count, plus
			// saxon:preprocess.
			return (qname.hasURI(NamespaceConstant.SCHEMA) && Facet.isFacetName(localName, isXSD11 ? 11 : 10)) || (qname.hasURI(NamespaceConstant.SAXON) && localName.Equals("preprocess"));
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override void open()
		{
			nextReceiver.open();
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override void startElement(NodeName elemName, SchemaType typeCode, Location location, int properties)
		{
			// Inside a rejected xs:schema every descendant is swallowed; each start deepens the
			// hole and endElement closes it again.
			if (emptySchemaElement)
			{
				depthOfHole++;
				return;
			}
			if (depthOfHole == 0)
			{
				bool acceptElement = true;
				// Attributes come from the buffer because their own events arrive only after
				// startElement.
				AttributeCollection atts = startTag.getAllAttributes();
				int i = 0;
				while (i < atts.getLength())
				{
					// Only schema-versioning attributes are examined, and the loop stops at the
					// first one that rejects the element, so later ones are neither checked nor
					// reported.
					if (atts.getNodeName(i).hasURI(NamespaceConstant.SCHEMA_VERSIONING))
					{
						try
						{
							string name = atts.getNodeName(i).getLocalPart();
							if (name.Equals("minVersion"))
							{
								BigDecimalValue value = parseDecimalValue(atts.getValue(i));
								// Rejects when this version is below the minimum: minVersion 1.1
								// drops the element under XSD 1.0.
								if (thisVersion.compareTo(value) < 0)
								{
									acceptElement = false;
									break;
								}
							}
							else if (name.Equals("maxVersion"))
							{
								BigDecimalValue value = parseDecimalValue(atts.getValue(i));
								// The maximum is exclusive: maxVersion 1.1 drops the element under
								// XSD 1.1 but keeps it under 1.0.
								if (thisVersion.compareTo(value) >= 0)
								{
									acceptElement = false;
									break;
								}
							}
							else if (name.Equals("typeAvailable"))
							{
								// Accepted only if every listed type is known; an empty list
								// leaves the element accepted.
								HashSet typeNames = parseListOfQNames(atts.getValue(i), startTag);
								foreach (StructuredQName qname in typeNames)
								{
									if (!isAutomaticallyKnownTypeName(qname))
									{
										acceptElement = false;
										break;
									}
								}
								if (!acceptElement)
								{
									break;
								}
							}
							else if (name.Equals("typeUnavailable"))
							{
								HashSet unavailableTypeNames = parseListOfQNames(atts.getValue(i), startTag);
								// Starts rejected and flips back on the first unknown name, so the
								// element is dropped only when all listed types are known, and an
								// empty list rejects it.
								acceptElement = false;
								foreach (StructuredQName qname in unavailableTypeNames)
								{
									if (!isAutomaticallyKnownTypeName(qname))
									{
										acceptElement = true;
										break;
									}
								}
								if (!acceptElement)
								{
									break;
								}
							}
							else if (name.Equals("facetAvailable"))
							{
								// Same rule as typeAvailable, applied to facet names.
								HashSet facetNames = parseListOfQNames(atts.getValue(i), startTag);
								foreach (StructuredQName qname in facetNames)
								{
									if (!isKnownFacetName(qname))
									{
										acceptElement = false;
										break;
									}
								}
								if (!acceptElement)
								{
									break;
								}
							}
							else if (name.Equals("facetUnavailable"))
							{
								HashSet unavailableFacetNames = parseListOfQNames(atts.getValue(i), startTag);
								// Mirrors typeUnavailable: dropped only when every listed facet is
								// known.
								acceptElement = false;
								foreach (StructuredQName qname in unavailableFacetNames)
								{
									if (!isKnownFacetName(qname))
									{
										acceptElement = true;
										break;
									}
								}
								if (!acceptElement)
								{
									break;
								}
							}
							else
							{
								// An unrecognized versioning attribute yields only a warning and
								// leaves acceptance unchanged.
								compiler.warning("Unrecognized attribute name " + atts.getQName(i), location);
							}
						}
						catch (XPathException e)
						{
							try
							{
								// The bad attribute is reported and treated as not rejecting, so
								// the loop moves on to the next attribute.
								compiler.error("Invalid value for attribute " + atts.getQName(i) + ": " + e.getMessage(), location);
								foundErrors = true;
							}
							catch (SchemaException fatal)
							{
							}
						}
					}
					i++;
				}
				if (!acceptElement)
				{
					// A rejected xs:schema is still forwarded so the next stage gets a document
					// element, while any other rejected element opens a hole of depth one and is
					// not forwarded.
					bool isSchemaElement = elemName.equals(XS_SCHEMA);
					if (isSchemaElement)
					{
						// we don't want the nested elements to register themselves with the compiler - it will result
						// in duplicate target namespace errors. We allow them to build a tree but then discard it.
						emptySchemaElement = true;
					}
					else
					{
						depthOfHole = 1;
						return;
					}
				}
				nextReceiver.startElement(elemName, typeCode, location, properties);
			}
			else
			{
				// Already inside a hole, so the element is dropped and only its depth counted.
				depthOfHole++;
			}
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override void @namespace(NamespaceBindingSet namespaceBindings, int properties)
		{
			if (depthOfHole == 0)
			{
				nextReceiver.@namespace(namespaceBindings, properties);
			}
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override void attribute(NodeName nameCode, SimpleType typeCode, CharSequence value, Location locationId, int properties)
		{
			CharSequence value_ = value;
			if (depthOfHole == 0)
			{
				nextReceiver.attribute(nameCode, typeCode, value_, locationId, properties);
			}
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override void startContent()
		{
			if (depthOfHole == 0)
			{
				nextReceiver.startContent();
			}
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override void endElement()
		{
			// An end inside a hole closes one level; the end of the element that opened it returns
			// the depth to zero without being forwarded.
			if (depthOfHole > 0)
			{
				depthOfHole--;
			}
			else
			{
				nextReceiver.endElement();
			}
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override void characters(CharSequence chars, Location locationId, int properties)
		{
			CharSequence chars_ = chars;
			if (depthOfHole == 0)
			{
				nextReceiver.characters(chars_, locationId, properties);
			}
		}

		public override void processingInstruction(string target, CharSequence data, Location locationId, int properties)
		{
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override void comment(CharSequence chars, Location locationId, int properties)
		{
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override void endDocument()
		{
			// The end of document is delivered downstream first, then any recorded attribute
			// errors abort with a single exception.
			base.endDocument();
			if (foundErrors)
			{
				string errorMsg = "One or more errors were found in the content of schema versioning attributes";
				throw new XPathException(errorMsg);
			}
		}
	}
}
