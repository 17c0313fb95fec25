using System;
using Object = java.lang.Object;
using Configuration = net.sf.saxon.Configuration;
using ProxyReceiver = net.sf.saxon.@event.ProxyReceiver;
using StartTagBuffer = net.sf.saxon.@event.StartTagBuffer;
using BuiltInType = net.sf.saxon.type.BuiltInType;
using SchemaType = net.sf.saxon.type.SchemaType;
using SimpleType = net.sf.saxon.type.SimpleType;
using ValidationException = net.sf.saxon.type.ValidationException;
using ExpressionLocation = net.sf.saxon.expr.parser.ExpressionLocation;
using AttributeCollection = net.sf.saxon.om.AttributeCollection;
using DocumentInfo = net.sf.saxon.om.DocumentInfo;
using FingerprintedQName = net.sf.saxon.om.FingerprintedQName;
using NamespaceBinding = net.sf.saxon.om.NamespaceBinding;
using NameChecker = net.sf.saxon.om.NameChecker;
using NamespaceResolver = net.sf.saxon.om.NamespaceResolver;
using NodeInfo = net.sf.saxon.om.NodeInfo;
using NodeName = net.sf.saxon.om.NodeName;
using StandardNames = net.sf.saxon.om.StandardNames;
using StructuredQName = net.sf.saxon.om.StructuredQName;
using XPathException = net.sf.saxon.trans.XPathException;
using DecimalValue = net.sf.saxon.value.DecimalValue;
using SourceLocator = javax.xml.transform.SourceLocator;
using NamespaceConstant = net.sf.saxon.lib.NamespaceConstant;
namespace com.weldelia.schema.sdoc
{
	
	/// <summary>
	/// This is a ProxyReceiver that implements the version control rules for Schema documents (section 4.4 of the XSD standard).<p></p><p>In summary, if a schema document element is
	/// subject to conditional acceptance (minVersion, maxVersion, gt, lt, typeAvailable, typeUnavailable,
	/// facetAvailable, or facetUnavailable attributes) then either the schema document element is discarded and replaced
	/// by a xs:schema that contains no child elements (in which case the whole document is discarded: discarding some but not all
	/// document elements is not allowed), or the schema document element is left unchanged, or the entire schema document
	/// is discarded. Which of these three courses of action is taken depends on the outcome of the conditional acceptance
	/// tests. Works only for non-streamed documents</p>
	/// </summary>
	
	public class VersionControlFilter:ProxyReceiver
	{
		
		/// <summary>
		/// Must be set before the first startElement. Attribute values are read from it, and it
		/// also resolves prefixes in QName-valued attributes.
		/// </summary>
		private StartTagBuffer startTag;
		private SchemaCompiler compiler;
		/// <summary>
		/// Zero while events pass through. Above zero, it counts the open elements inside a removed
		/// subtree, and every event except endElement is dropped.
		/// </summary>
		private int depthOfHole;
		/// <summary>
		/// Once set, it stays set for the rest of the stream. Every descendant of the xs:schema
		/// element then falls into the hole, leaving an empty schema element.
		/// </summary>
		private bool emptySchemaElement;
		private NameChecker nameChecker;
		private DecimalValue thisVersion;
		private bool isXSD11;
		
		/// <summary>
		/// Invalid attribute values are reported but don't stop the stream. This flag makes
		/// endDocument fail afterwards.
		/// </summary>
		private bool foundErrors;
		
		private static FingerprintedQName XS_SCHEMA;
		
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="compiler">the schema compiler (used to report errors)</param>
		/// <param name="next">the next receiver in the pipeline</param>
		
		public VersionControlFilter(SchemaCompiler compiler, net.sf.saxon.@event.Receiver next):base(next)
		{
			this.compiler = compiler;
			int vn = compiler.getLanguageVersion();
			// Only XSD10 maps to 1.0; any other language version is compared as 1.1. isXSD11 needs
			// an exact XSD11 match, so the two fields can disagree for any other value.
			thisVersion = new DecimalValue(new java.math.BigDecimal(vn == Configuration.XSD10?"1.0":"1.1"));
			isXSD11 = vn == Configuration.XSD11;
		}
		
		/// <summary>
		/// Set the start tag buffer containing all attributes of the current start tag. This will be the StartTagBuffer
		/// that is the receiver of these events.
		/// </summary>
		/// <param name="stb">the start tag filter</param>
		
		public virtual void  setStartTagBuffer(StartTagBuffer stb)
		{
			startTag = stb;
		}
		
		/// <summary>
		/// Convert a string to a decimal value
		/// </summary>
		/// <param name="s">the string to be converted</param>
		/// <returns>the decimal</returns>
		/// <exception cref="ValidationException">if the string is not a valid decimal value</exception>
		
		private DecimalValue parseDecimalValue(System.String s)
		{
			// An invalid decimal is thrown as an exception here, and the catch in startElement
			// reports it as an error.
			return (DecimalValue) DecimalValue.makeDecimalValue(java.lang.CharSequence.Cast(s), true).asAtomic();
		}
		
		/// <summary> Convert a blank-separated list of QNames to a Set of StructuredQNames.</summary>
		/// <param name="s">
		/// the space-separated QName list
		/// </param>
		/// <param name="nameChecker">
		/// the NameChecker used to check names
		/// </param>
		/// <param name="resolver">
		/// the NamespaceResolver used for XML namespace resolution
		/// </param>
		/// <returns> a Set containing StructuredQNames
		/// </returns>
		/// <throws>  XPathException if a QName cannot be parsed </throws>
		
		private java.util.Set parseListOfQNames(System.String s, NameChecker nameChecker, NamespaceResolver resolver)
		{
			// Tokens are split on XML whitespace and kept in a set, so duplicate names collapse.
			// An empty or all-blank value gives an empty set.
			java.util.Set list = new java.util.HashSet(4);
			java.util.StringTokenizer tok = new java.util.StringTokenizer(s, " \t\n\r", false);
			while (tok.hasMoreTokens())
			{
				System.String lex = tok.nextToken();
				list.add(StructuredQName.fromLexicalQName(java.lang.CharSequence.Cast(lex), true, false, nameChecker, resolver));
			}
			return list;
		}
		
		/// <summary>
		/// Test whether a (StructuredQName) is the name of a built-in type that is
		/// always assumed to be available. This includes all the built-in types in XSD 1.0,
		/// plus anyType and anySimpleType
		/// </summary>
		/// <param name="name">the type name to be tested</param>
		/// <returns>true if it is a built-in type name</returns>
		private bool isAutomaticallyKnownTypeName(StructuredQName name)
		{
			int bNameCode = StandardNames.getFingerprint(name.getURI(), name.getLocalPart());
			// -1 means the name has no standard fingerprint. Under XSD 1.0, the built-in type with
			// fingerprint 575 is not counted as known.
			return bNameCode != - 1 && BuiltInType.getSchemaType(bNameCode) != null &&
                (isXSD11 || bNameCode != 575);
		}
		
		
		/// <summary>
		/// Test whether a StructuredQName is the name of a facet that is always assumed to be
		/// recognised. This includes the constraining facets defined in XSD 1.0, plus
		/// Saxon's experimentally defined preprocess facet
		/// </summary>
		/// <param name="name">the facet name to be tested</param>
		/// <returns>true if it is a known facet name</returns>
		private bool isKnownFacetName(StructuredQName name)
		{
			System.String local = name.getLocalPart();
			// The list of valid schema facet names depends on the language version, passed as 10
			// or 11.
			return ((name.getURI().Equals(NamespaceConstant.SCHEMA) && Facet.isFacetName(local, isXSD11?11:10)) ||
				    (name.getURI().Equals(NamespaceConstant.SAXON) && local.Equals("preprocess")));
		}
		
        [IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
		public override void  open()
		{
			// parseListOfQNames uses this checker, so it must be set here before any startElement
			// event.
			nameChecker = getConfiguration().getNameChecker();
			nextReceiver.open();
		}
		
		/// <summary>
		/// Override the method for handling a startElement event
		/// </summary>
		/// <param name="elemName">name of the element node</param>
		/// <param name="typeCode">integer code identifying the element's type annotation</param>
		/// <param name="properties">properties of the element node</param>
		/// <exception cref="XPathException">if an error occurs</exception>
		/// <param name="locationId"></param>
        [IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
		public override void  startElement(NodeName elemName, SchemaType typeCode, int locationId, int properties)
		{
			if (emptySchemaElement)
			{
				depthOfHole++;
				return ;
			}
			else if (depthOfHole == 0)
			{
				bool removeElement = false;
				// Attribute events arrive after startElement, but the keep-or-drop decision is
				// made now, so attributes come from the buffer.
				AttributeCollection atts = startTag.getAllAttributes();
				int length = atts.getLength();
				for (int a = 0; a < length; a++)
				{
					if (atts.getNodeName(a).isInNamespace("http://www.w3.org/2007/XMLSchema-versioning"))
					{
						System.String local = atts.getNodeName(a).getLocalPart();
						try
						{
							if (local.Equals("minVersion"))
							{
								DecimalValue minVersion = parseDecimalValue(atts.getValue(a));
								// The minimum is inclusive. Example: with thisVersion 1.0 and
								// minVersion="1.1", 1.0 < 1.1, so the element is removed.
								if (thisVersion.compareTo(minVersion) < 0)
								{
									// test is (thisVersion >= minVersion)
									removeElement = true;
								}
							}
							else if (local.Equals("maxVersion"))
							{
								DecimalValue maxVersion = parseDecimalValue(atts.getValue(a));
								// The maximum is exclusive. Example: with thisVersion 1.1 and
								// maxVersion="1.1", the versions are equal and the element is
								// removed.
								if (thisVersion.compareTo(maxVersion) >= 0)
								{
									// test is (thisVersion < maxVersion)
									removeElement = true;
								}
							}
							else if (local.Equals("typeAvailable"))
							{
								// Every listed type must be known. An empty list keeps the
								// element.
								java.util.Set qnames = parseListOfQNames(atts.getValue(a), nameChecker, startTag);
								for (java.util.Iterator iter = qnames.iterator(); iter.hasNext(); )
								{
									StructuredQName name = (StructuredQName) iter.next();
									if (!isAutomaticallyKnownTypeName(name))
									{
										removeElement = true;
										break;
									}
								}
							}
							else if (local.Equals("typeUnavailable"))
							{
								java.util.Set qnames = parseListOfQNames(atts.getValue(a), nameChecker, startTag);
								// The element is removed unless some listed type is unknown. An
								// empty list removes it.
								bool allKnown = true;
								for (java.util.Iterator iter = qnames.iterator(); iter.hasNext(); )
								{
									StructuredQName name = (StructuredQName) iter.next();
									if (!isAutomaticallyKnownTypeName(name))
									{
										allKnown = false;
										break;
									}
								}
								removeElement |= allKnown;
							}
							else if (local.Equals("facetAvailable"))
							{
								java.util.Set qnames = parseListOfQNames(atts.getValue(a), nameChecker, startTag);
								for (java.util.Iterator iter = qnames.iterator(); iter.hasNext(); )
								{
									StructuredQName name = (StructuredQName) iter.next();
									if (!isKnownFacetName(name))
									{
										removeElement = true;
										break;
									}
								}
							}
							else if (local.Equals("facetUnavailable"))
							{
								java.util.Set qnames = parseListOfQNames(atts.getValue(a), nameChecker, startTag);
								// Same rule as typeUnavailable. An empty list removes the element.
								bool allKnown = true;
								for (java.util.Iterator iter = qnames.iterator(); iter.hasNext(); )
								{
									StructuredQName name = (StructuredQName) iter.next();
									if (!isKnownFacetName(name))
									{
										allKnown = false;
										break;
									}
								}
								removeElement |= allKnown;
							}
							else
							{
								ExpressionLocation loc = new ExpressionLocation(getPipelineConfiguration().getLocationProvider(), locationId);
								compiler.warning("Unrecognized attribute name " + atts.getQName(a), loc);
							}
						}
						catch (XPathException e)
						{
							// A bad value leaves removeElement unchanged for this attribute.
							// Examination continues with the next one.
							ExpressionLocation loc = new ExpressionLocation(getPipelineConfiguration().getLocationProvider(), locationId);
							try
							{
								compiler.error("Invalid value for attribute " + atts.getQName(a) + ": " + e.getMessage(), loc);
								foundErrors = true;
							}
							catch (net.sf.saxon.type.SchemaException)
							{
							}
						}
						// One failed condition decides the outcome. Later versioning attributes
						// are neither tested nor checked for valid values.
						if (removeElement)
							break;
					}
				}
				
				// Having finished examining the attributes, decide what to do with this element
				
				if (removeElement)
				{
					// An excluded xs:schema is still emitted, with all of its content dropped. Any
					// other excluded element disappears together with its subtree.
					if (elemName.Equals(XS_SCHEMA))
					{
						emptySchemaElement = true;
					}
					else
					{
						depthOfHole = 1;
						return ;
					}
				}
				// Reached when the element is kept, or when it is the xs:schema element being
				// emptied.
				nextReceiver.startElement(elemName, typeCode, locationId, properties);
			}
			else
			{
				// Descendants of a removed element only increase the depth. Nothing is forwarded.
				depthOfHole++;
			}
		}
		
		/// <summary>
		/// Override the method for handling a namespace event
		/// </summary>
		/// <param name="namespaceBinding">a namespace code representing the namespace binding</param>
		/// <param name="properties">any special properties of the namespace binding (currently always 0)</param>
		/// <exception cref="XPathException">if an error occurs</exception>
        [IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
		public override void  @namespace(NamespaceBinding namespaceBinding, int properties)
		{
			if (depthOfHole == 0)
			{
				nextReceiver.@namespace(namespaceBinding, properties);
			}
		}
		
		/// <summary>Callback interface for SAX: not for application use</summary>
        [IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
		public override void  attribute(NodeName nameCode, SimpleType typeCode, java.lang.CharSequence value, int locationId, int properties)
		{
			if (depthOfHole == 0)
			{
				nextReceiver.attribute(nameCode, typeCode, value, locationId, properties);
			}
		}
		
		/// <summary>
		/// Override the method for handling the start of element content
		/// </summary>
		/// <exception cref="XPathException">if an error occurs</exception>
        [IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
		public override void  startContent()
		{
			if (depthOfHole == 0)
			{
				nextReceiver.startContent();
			}
		}
		
		/// <summary>
		/// Override the method for handling end tag events
		/// </summary>
		/// <exception cref="XPathException">if an error occurs</exception>
        [IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
		public override void  endElement()
		{
			// Each end tag inside the hole closes one level. When the depth is back at zero, the
			// next end tag goes downstream.
			if (depthOfHole > 0)
			{
				depthOfHole--;
			}
			else
			{
				nextReceiver.endElement();
			}
		}
		
		/// <summary>
		/// Override the method for handling text events
		/// </summary>
		/// <param name="chars">the string containing the character data</param>
		/// <param name="properties">any special properties of the character data (currently always 0)</param>
		/// <exception cref="XPathException">if an error occurs</exception>
		/// <param name="locationId"></param>
        [IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
		public override void  characters(java.lang.CharSequence chars, int locationId, int properties)
		{
			if (depthOfHole == 0)
			{
				nextReceiver.characters(chars, locationId, properties);
			}
		}
		
		/// <summary>
		/// Processing instructions and comments are always dropped, inside or outside a removed
		/// subtree.
		/// </summary>
		public override void  processingInstruction(System.String target, java.lang.CharSequence data, int locationId, int properties)
		{
		}
		
		/// <summary>
		/// Override the method for handling comment events
		/// </summary>
		/// <param name="chars">the string containing the character data</param>
		/// <param name="properties">any special properties of the character data (currently always 0)</param>
		/// <exception cref="XPathException">if an error occurs</exception>
        [IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
		public override void  comment(java.lang.CharSequence chars, int locationId, int properties)
		{
		}
		
		/// <summary>
		/// End of document
		/// </summary>
        [IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
		public override void  endDocument()
		{
			// The end of the document is forwarded first, so the downstream receiver is completed
			// before the error is raised.
			base.endDocument();
			if (foundErrors)
			{
				throw new XPathException("One or more errors were found in the content of schema versioning attributes");
			}

		}
		static VersionControlFilter()
		{
			// Element names are compared against this to tell the xs:schema element apart from
			// other removed elements.
			XS_SCHEMA = new FingerprintedQName("xs", NamespaceConstant.SCHEMA, "schema", 617);
		}
	}
}
