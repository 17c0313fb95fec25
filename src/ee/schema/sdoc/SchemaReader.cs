using com.weldelia.config;
using com.weldelia.ee.config;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.linked;
using net.sf.saxon.tree.tiny;
using net.sf.saxon.type;
using javax.xml.transform;
using javax.xml.transform.dom;
using org.xml.sax;
using Type = net.sf.saxon.type.Type;

namespace com.weldelia.ee.schema.sdoc
{
	/// <summary>Read a schema document into the internal representation tree.</summary>
	public abstract class SchemaReader
	{
		/// <summary>Read a schema document</summary>
		/// <exception cref="net.sf.saxon.type.SchemaException"/>
		public static SchemaDocument read(Source source, SchemaCompiler compiler, PipelineConfiguration
			 pipe, SchemaElement referrer)
		{
			bool timing = pipe.getConfiguration().isTiming();
			string schemaDocName = source.getSystemId();
			if (schemaDocName == null)
			{
				schemaDocName = "(unknown URI)";
			}
			if (timing)
			{
				pipe.getConfiguration().getLogger().info("Loading schema document " + schemaDocName
					);
			}
			SchemaDocument doc = buildSchemaDocument(source, compiler, pipe, referrer);
			AxisIterator iter = doc.getDocument().getRootNode().iterateAxis(AxisInfo.CHILD, NodeKindTest
				.makeNodeKindTest(Type.ELEMENT));
			// This is never null here, because buildSchemaDocument throws when the document has no
			// element child.
			NodeInfo root = iter.next();
			// A document in compiled form is returned as it is. It skips the xs:schema check,
			// validation and markAsRead.
			if (root.getURI().Equals("http://ns.weldelia.com/schema-component-model"))
			{
				// this schema is in compiled form
				if (timing)
				{
					pipe.getConfiguration().getLogger().info("Loaded compiled schema document " + schemaDocName
						);
				}
				return doc;
			}
			// Any other outermost element is rejected. The error goes to the error listener first
			// and is then thrown, so it is both reported and fatal.
			if (!(root is XSDSchema))
			{
				SchemaException err = new SchemaException("Outermost element of schema document must be xs:schema"
					);
				err.setLocator(new ExplicitLocation(source.getSystemId(), root == null ? 1 : root
					.getLineNumber(), -1));
				pipe.getErrorListener().fatalError(err);
				throw err;
			}
			// setBeingRead comes before attribute processing and validation, and markAsRead after
			// them. The document is marked as read even when errors are then found.
			compiler.setPipelineConfiguration(pipe);
			compiler.setBeingRead(source.getSystemId());
			((XSDSchema)root).processAllAttributes();
			((XSDSchema)root).validateSubtree(compiler);
			compiler.markAsRead(source.getSystemId(), (XSDSchema)root);
			int et = ((XSDSchema)root).getErrorCount();
			if (et > 0)
			{
				// Builds the message from the count, e.g. 3 gives "3 errors were" and 1 gives "One
				// error was".
				string schemaErrorWord = et != 1 ? et + " errors were" : "One error was";
				throw new SchemaException(schemaErrorWord + " found while processing the schema"
					);
			}
			if (timing)
			{
				pipe.getConfiguration().getLogger().info("Finished loading schema document " + source
					.getSystemId());
			}
			return doc;
		}

		/// <summary>Get the schema location source after resolving it against a base URI</summary>
		/// <param name="baseURI">the base URI for resolution</param>
		/// <param name="relativeURI">the relative URI to be resolved</param>
		/// <param name="pipe">Pipe configuration for error reporting</param>
		/// <param name="targetNamespace">The target namespace of the referring schema</param>
		/// <returns>null if the URI cannot be attempted.</returns>
		/// <exception cref="net.sf.saxon.type.SchemaException"/>
		public static Source getSource(string baseURI, string relativeURI, PipelineConfiguration
			 pipe, string targetNamespace)
		{
			string[] relativeURIs = new string[] { relativeURI };
			javax.xml.transform.Source[] sources = null;
			SchemaURIResolver sr = pipe.getSchemaURIResolver();
			if (sr != null)
			{
				try
				{
					sources = sr.resolve(targetNamespace, baseURI, relativeURIs);
				}
				catch (XPathException e)
				{
					throw new SchemaException(e);
				}
			}
			// The standard resolver is used when no resolver is configured or the configured one
			// returns null.
			if (sources == null)
			{
				SchemaURIResolver defaultResolver = new StandardSchemaResolver(
					(EnterpriseConfiguration)pipe.getConfiguration());
				try
				{
					sources = defaultResolver.resolve(targetNamespace, baseURI, relativeURIs);
				}
				catch (XPathException f)
				{
					throw new SchemaException(f);
				}
			}
			// An empty array means the resolver declines this location, and the caller gets null.
			if (sources.Length == 0)
			{
				// indicates that the resolver does not want us to load this schema
				return null;
			}
			// Only one source per location is accepted; two or more throw.
			if (sources.Length == 1)
			{
				return sources[0];
			}
			else
			{
				throw new java.lang.UnsupportedOperationException(
					"SchemaURIResolver is currently restricted to return one source for each schemaLocation"
					);
			}
		}

		/// <summary>Get array of schema location sources after resolving them against a base URI</summary>
		/// <param name="baseURI">the base URI for resolution</param>
		/// <param name="relativeURIs">array of relative URIs to be resolved</param>
		/// <param name="pipe">Configuration this is within</param>
		/// <param name="targetNamespace">The target namespace of the referring schema</param>
		/// <returns>null if the URI cannot be attempted.</returns>
		/// <exception cref="net.sf.saxon.type.SchemaException"/>
		public static Source[] getSources(string baseURI, string[] relativeURIs, PipelineConfiguration
			 pipe, string targetNamespace)
		{
			try
			{
				SchemaURIResolver resolver = pipe.getSchemaURIResolver();
				Source[] sources = resolver == null ? null : resolver.resolve(targetNamespace, baseURI, 
					relativeURIs);
				// Same fallback as getSource, but the array is returned unchecked, so it may be
				// empty or hold several sources.
				if (sources == null)
				{
					SchemaURIResolver defaultResolver = new StandardSchemaResolver(
						(EnterpriseConfiguration)pipe.getConfiguration());
					sources = defaultResolver.resolve(targetNamespace, baseURI, relativeURIs);
				}
				return sources;
			}
			catch (XPathException e)
			{
				throw new SchemaException(e);
			}
		}

		/// <summary>Build a SchemaDocument given an input source</summary>
		/// <param name="source">the schema document, as a source object</param>
		/// <param name="compiler">the schema compiler</param>
		/// <param name="pipe">the pipeline configuration</param>
		/// <param name="referrer">the SchemaElement representing the xsd:schema element that caused this document to be imported/included; null if there is no referrer</param>
		/// <returns>a document node representing the schema document</returns>
		/// <exception cref="net.sf.saxon.type.SchemaException"/>
		public static SchemaDocument buildSchemaDocument(Source source, SchemaCompiler compiler
			, PipelineConfiguration pipe, SchemaElement referrer)
		{
			SchemaNodeFactory factory = new SchemaNodeFactory(compiler, pipe, referrer);
			LinkedTreeBuilder treeBuilder = new LinkedTreeBuilder(pipe);
			treeBuilder.setSystemId(source.getSystemId());
			treeBuilder.setNodeFactory(factory);
			treeBuilder.setLineNumbering(true);
			// Events flow from the source through CommentStripper, StartTagBuffer,
			// VersionControlFilter and Stripper into the tree builder. All whitespace-only text is
			// stripped before nodes are made.
			Stripper stripper = new Stripper(AllElementsSpaceStrippingRule.getInstance(), treeBuilder
				);
			VersionControlFilter vc = new VersionControlFilter(compiler, stripper);
			StartTagBuffer startTagBuffer = new StartTagBuffer(vc);
			// The buffer and the version filter refer to each other, so the filter can look at
			// buffered start tags.
			vc.setStartTagBuffer(startTagBuffer);
			startTagBuffer.setUnderlyingReceiver(vc);
			Receiver filterCommentsAndPIs = new CommentStripper(startTagBuffer);
			// Catch any explicit xml:base attributes
			if (source is NodeInfo)
			{
				string sourceBaseURI = ((NodeInfo)source).getBaseURI();
				// When a node source's base URI differs from its system id, the base URI becomes
				// the tree's system id, so an explicit xml:base is honoured.
				if (!sourceBaseURI.Equals(source.getSystemId()))
				{
					treeBuilder.setSystemId(sourceBaseURI);
				}
				// The copier is registered as a pipeline component so that location details from a
				// node source carry into the built tree.
				LocationCopier copier = new LocationCopier(((NodeInfo)source).getNodeKind() == Type
					.DOCUMENT);
				pipe.setComponent(typeof(CopyInformee).FullName, copier);
			}
			TinyBuilder diverter = new TinyBuilder(pipe);
			diverter.setSystemId(source.getSystemId());
			// A document rooted in the compiled-form namespace is diverted into the TinyBuilder.
			// Anything else goes on through the filter chain.
			Valve validator = new Valve("http://ns.weldelia.com/schema-component-model", filterCommentsAndPIs
				, diverter);
			// the "pipeline" that we push the source document through
			// Build an in-memory tree representing the source document
			Configuration config = pipe.getConfiguration();
			ParseOptions options = new ParseOptions(config.getParseOptions());
			// PRESERVE keeps type annotations already on the input rather than validating the
			// schema document against a schema.
			options.setSchemaValidationMode(Validation.PRESERVE);
			options.setErrorListener(compiler.getErrorListener());
			TreeInfo doc;
			try
			{
				filterCommentsAndPIs.setPipelineConfiguration(pipe);
				// This branch only arises on the Java platform with no custom reader and a
				// non-node, non-DOM source.
				if (Version.platform.isJava() && options.getXMLReader() == null && options.getXMLReaderMaker
					() == null && !(source is NodeInfo) && !(source is DOMSource))
				{
					setupSourceWithReader(source, compiler, validator, config, options);
				}
				else
				{
					// As a workaround for #1113 we bypass the dummy XMLReader, and parse the source document to a tree
					if (source is NodeInfo && ((NodeInfo)source).getNodeKind() == Type.ELEMENT || (source
						 is DOMSource && ((DOMSource)source).getNode().getNodeType() == org.w3c.dom.Node.__Fields.ELEMENT_NODE
						))
					{
						// An element-rooted source is first copied under a new document node, so
						// the pipeline always receives a complete document.
						TinyBuilder parseToTree = new TinyBuilder(pipe);
						parseToTree.setSystemId(source.getSystemId());
						parseToTree.open();
						parseToTree.startDocument(0);
						Sender.send(source, parseToTree, options);
						parseToTree.endDocument();
						parseToTree.close();
						Sender.send(parseToTree.getCurrentRoot(), validator, options);
					}
					else
					{
						Sender.send(source, validator, options);
					}
				}
				// The result comes from whichever builder actually received the events.
				if (validator.wasDiverted())
				{
					doc = diverter.getTree();
				}
				else
				{
					doc = treeBuilder.getCurrentRoot().getTreeInfo();
				}
				// Reset only after the result has been taken from the builder.
				treeBuilder.reset();
			}
			catch (XPathException xpe)
			{
				// A SchemaException nested in a SAX parse exception is rethrown unchanged so its
				// message and location survive. Other causes are wrapped.
				System.Exception cause = xpe.getException();
				if (cause != null)
				{
					// nag, nag. Why can't Sax
					// do this properly?
					if (cause is SAXParseException)
					{
						java.lang.Exception nested = ((SAXParseException)cause).getException();
						if (nested != null)
						{
							if (nested is SchemaException)
							{
								throw (SchemaException)nested;
							}
							else
							{
								if (nested is java.lang.RuntimeException)
								{
									nested.printStackTrace();
								}
								throw new SchemaException(nested);
							}
						}
						else
						{
							throw new SchemaException("Failed to parse schema document");
						}
					}
					else
					{
						if (cause is SchemaException)
						{
							throw (SchemaException)cause;
						}
						else
						{
							throw new SchemaException(cause);
						}
					}
				}
				else
				{
					throw new SchemaException(xpe);
				}
			}
			finally
			{
				// Runs on failure too, so a source the options ask to close is closed either way.
				if (options.isPleaseCloseAfterUse())
				{
					ParseOptions.close(source);
				}
			}
			NodeInfo root = doc.getRootNode();
			// A document with no element child, such as an empty input, is rejected here.
			if (root.iterateAxis(AxisInfo.CHILD, NodeKindTest.makeNodeKindTest(Type.ELEMENT)).next() == null)
			{
				throw new SchemaException("Schema document is empty or absent");
			}
			return new SchemaDocument(doc);
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public static void setupSourceWithReader(Source source, SchemaCompiler compiler, 
			Valve valve, Configuration config, ParseOptions options)
		{
			// Do nothing in this version.
		}

		private SchemaReader()
		{
		}
	}
}
