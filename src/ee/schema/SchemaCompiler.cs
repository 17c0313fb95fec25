using System;
using System.Runtime.CompilerServices;
using com.weldelia.config;
using com.weldelia.ee.schema.sdoc;
using IKVM.Attributes;
using javax.xml.transform;
using net.sf.saxon.@event;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.tree.util;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.ee.schema
{
	public class SchemaCompiler : java.lang.Object, ISchemaCompiler
	{
		private EnterpriseConfiguration config;

		/// <since>8.4</since>
		private PreparedSchema preparedSchema;

		/// <summary>
		/// Holds the minimum and maximum, in that order, as set by setOccurrenceLimits.
		/// </summary>
		private int[] occurrenceLimits;

		/// <since>9.3</since>
		private SchemaURIResolver schemaURIResolver;

		/// <since>8.4</since>
		private ErrorListener listener;

		/// <summary>
		/// Maps each constraint to the type of the context item for its selector. It stays null
		/// until the first call to addPendingTypeCheck.
		/// </summary>
		[Signature("Ljava/util/HashMap<Lcom/weldelia/ee/schema/IdentityConstraintReference;Lnet/sf/saxon/type/SchemaType;>;")
		]
		private java.util.HashMap identityConstraintsAwaitingTypeChecking = null;

		/// <since>8.4</since>
		private int errorCount = 0;

		/// <since>9.1</since>
		private int xsdlVersion = 10;

		/// <since>9.1</since>
		private bool deferValidation = false;

		/// <summary>
		/// Keyed by system ID plus "##" plus target namespace. See markAsRead.
		/// </summary>
		[Signature("Ljava/util/HashMap<Ljava/lang/String;Lcom/weldelia/ee/schema/sdoc/XSDSchema;>;")
		]
		/// <since>9.3</since>
		private java.util.HashMap documentsAlreadyRead = new java.util.HashMap(10);

		/// <summary>
		/// Holds the system IDs of documents whose reading has started but not finished, which is
		/// how circular references are detected.
		/// </summary>
		[Signature("Ljava/util/HashSet<Ljava/lang/String;>;")]
		/// <since>9.3</since>
		private java.util.HashSet documentsBeingRead = new java.util.HashSet(10);

		/// <since>9.3</since>
		private PipelineConfiguration pipelineConfiguration;

		/// <since>9.6</since>
		private SchemaDocumentTransformer chameleonTransformer = null;

		/// <since>9.6</since>
		private SchemaDocumentTransformer overrideTransformer = null;

		/// <since>9.6</since>
		[Signature("Ljava/util/Set<Ljava/lang/String;>;")]
		private java.util.Set componentsReportedMissing = new java.util.HashSet();

		/// <since>9.8.0.2</since>
		private SavedNamespaceContext latestNamespaceContext = null;

		/// <summary>Create a SchemaCompiler</summary>
		/// <param name="config">the Configuration</param>
		/// <since>8.4</since>
		[LineNumberTable(new byte[] { 14, 232, 44, 103, 103, 200, 109, 141, 103, 103, 235, 74, 
			103, 108, 108, 108 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SchemaCompiler(EnterpriseConfiguration config)
		{
			this.config = config;
			// The resolver, error listener and occurrence limits are copied from the configuration
			// when the compiler is built. Later changes to the configuration do not reach this
			// compiler.
			listener = config.getErrorListener();
			schemaURIResolver = config.getSchemaURIResolver();
			occurrenceLimits = config.getOccurrenceLimits();
		}

		/// <since>8.4</since>
		public virtual void setLanguageVersion(int version)
		{
			// The value is stored without any check of its range.
			xsdlVersion = version;
		}

		/// <since>8.4</since>
		public virtual void setErrorListener(ErrorListener listener)
		{
			this.listener = listener;
		}

		/// <summary>Compile an XSD schema given its physical location and default target namespace</summary>
		/// <param name="pipe">the PipelineConfiguration for tracing and error reporting</param>
		/// <param name="baseURI">the base URI of this schema document</param>
		/// <param name="schemaLocation">the physical location of the schema document</param>
		/// <param name="expected">the required target namespace of the schema. If not null,
		/// check that the actual target namespace is the same as the expected namespace, and throw an exception if not.
		/// </param>
		/// <returns>the target namespace of the schema</returns>
		/// <throws>SchemaException if the schema is invalid or unavailable</throws>
		/// <since>8.4</since>
		[LineNumberTable(new byte[] { 160, 205, 107, 99, 191, 6, 106, 136, 118, 120, 98, 173
			 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public virtual string readSchema(PipelineConfiguration pipe, string baseURI, string
			 schemaLocation, string expected)
		{
			// Returns null when nothing can be resolved at the location, and this is reported as a
			// SchemaException.
			Source schemaSource = SchemaReader.getSource(baseURI, schemaLocation, pipe, expected
				);
			if (schemaSource == null)
			{
				throw new SchemaException("No schema could be loaded at location " + schemaLocation
					);
			}
			SchemaDocument doc = SchemaReader.read(schemaSource, this, pipe, null);
			// A compiled document is imported directly into the configuration rather than
			// validated, and the expected namespace is returned as though it were the actual one.
			if (doc.isCompiledSchemaDocument())
			{
				try
				{
					getConfiguration().importComponents(doc.getDocument().getRootNode());
					return expected;
				}
				catch (XPathException e)
				{
					throw new SchemaException(e);
				}
			}
			return processSchemaDocument(doc, schemaLocation, expected);
		}

		/// <summary>Read a number of schema documents and incorporate them into this schema</summary>
		/// <param name="baseURI">the base URI to be used for processing relative URIs in the schemaLocations collection</param>
		/// <param name="schemaLocations">a collection of strings representing relative URIs of schema documents to be loaded</param>
		/// <param name="pipe">for error reporting</param>
		/// <param name="expected">the expected target namespace</param>
		/// <throws>SchemaException if one of the schemas is invalid or unavailable</throws>
		/// <since>8.4</since>
		[Signature("(Lnet/sf/saxon/event/PipelineConfiguration;Ljava/lang/String;Ljava/util/Collection<Ljava/lang/String;>;Ljava/lang/String;)V")]
		[LineNumberTable(new byte[] { 161, 36, 108, 98, 123, 104, 98, 108, 133, 129, 99, 99, 
			99, 205, 103, 108, 105, 144, 99, 110, 100, 134, 139, 105, 111, 255, 68, 76, 226, 
			58, 98, 110, 143, 228, 36, 235, 97, 100, 136, 100, 176, 104, 138, 104, 105, 199
			 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public virtual void readMultipleSchemas(PipelineConfiguration pipe, string baseURI
			, java.util.Collection schemaLocations, string expected)
		{
			string[] schemaLocationArray = new string[schemaLocations.size()];
			int i = 0;
			java.util.Iterator s = schemaLocations.iterator();
			while (s.hasNext())
			{
				// Copies the collection in iteration order, so the sources are processed in that
				// same order.
				schemaLocationArray[i++] = (string)s.next();
			}
			Source[] sources = SchemaReader.getSources(baseURI, schemaLocationArray, pipe, expected
				);
			// An empty list returns without error. This differs from the case where sources exist
			// but none can be read, which throws "No valid schema was found".
			if (sources.Length == 0)
			{
				return;
			}
			int successCount = 0;
			SchemaException lastWarning = null;
			PreparedSchema mergedSchema = null;
			for (int i2 = 0; i2 < sources.Length; i2++)
			{
				try
				{
					Source schemaSource = sources[i2];
					SchemaDocument doc = SchemaReader.read(schemaSource, this, pipe, null);
					if (doc.isCompiledSchemaDocument())
					{
						throw new SchemaException("Only source schema documents (not SCM compiled schemas) are accepted here"
							);
					}
					else
					{
						// This is a flag, not a count. Any source read here makes it nonzero, and
						// it stays zero only when every source failed or was rejected.
						successCount = 1;
						PreparedSchema sNew = doc.getXSDSchema().getSchema();
						if (mergedSchema == null)
						{
							mergedSchema = sNew;
						}
						else
						{
							// Each new document's components are merged into the running result,
							// so the order of sources is the order in which they are merged.
							mergedSchema = PreparedSchema.merge(mergedSchema, sNew);
						}
						string uri = doc.getTargetNamespace();
						// The namespace check runs after the merge, so a mismatching document's
						// components are already in mergedSchema when its error is recorded.
						if (expected != null && !expected.Equals(uri))
						{
							throw new SchemaException("Schema at " + schemaLocationArray[i2] + " has target namespace \""
								 + uri + "\" but requested namespace was \"" + expected + '"');
						}
					}
				}
				catch (SchemaException err)
				{
					// An I/O failure is reported as a warning and the loop moves on to the next
					// source. Any other schema error is remembered, and only the last such error
					// is thrown after every source has been tried.
					if (err.getException() is java.io.IOException)
					{
						// could just be one source at fault
						pipe.getErrorListener().warning(err);
					}
					else
					{
						lastWarning = err;
					}
				}
			}
			if (lastWarning != null)
			{
				throw lastWarning;
			}
			if (successCount == 0)
			{
				throw new SchemaException("No valid schema was found");
			}
			// In deferred mode the merged components are only accumulated into preparedSchema.
			// Otherwise they are validated at once, and preparedSchema is set only for the length
			// of that call so that callbacks through getPreparedSchema see the schema under
			// validation.
			if (deferValidation)
			{
				retainSchemaComponents(mergedSchema);
			}
			else
			{
				preparedSchema = mergedSchema;
				bool ok = mergedSchema.validate(this);
				preparedSchema = null;
				if (!ok)
				{
					throw new SchemaException("The schema is invalid");
				}
			}
		}

		/// <summary>Read a inline schema, given a DOM node containing the xs:schema element.</summary>
		/// <remarks>
		/// Read a inline schema, given a DOM node containing the xs:schema element.
		/// To be used for validating instance documents that carry their own schemas inline.
		/// </remarks>
		/// <param name="root">the root node of the document containing the xs:schema element</param>
		/// <param name="expected">the expected target namespace</param>
		/// <param name="errorListener">where to report errors</param>
		/// <throws>SchemaException if the schema is invalid</throws>
		/// <since>8.4</since>
		[LineNumberTable(new byte[] { 161, 114, 109, 103, 108, 103, 104, 106 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public virtual string readInlineSchema(NodeInfo root, string expected, ErrorListener
			 errorListener)
		{
			// The chosen listener is stored on the compiler as well as on the new pipeline, so it
			// stays in force for calls made after this one returns.
			ErrorListener listener = errorListener != null ? errorListener : getErrorListener
				();
			setErrorListener(listener);
			PipelineConfiguration pipe = this.config.makePipelineConfiguration();
			pipe.setErrorListener(listener);
			pipe.setHostLanguage(net.sf.saxon.Configuration.XML_SCHEMA);
			SchemaDocument doc = SchemaReader.read(root, this, pipe, null);
			return processSchemaDocument(doc, null, expected);
		}

		/// <summary>
		/// Validate and compile the schema document, including all the documents that
		/// it imports and includes.
		/// </summary>
		/// <param name="doc">the schema document to be read and compiled</param>
		/// <throws>SchemaException if the schema is invalid</throws>
		/// <returns>the compiled schema</returns>
		/// <since>8.4</since>
		[LineNumberTable(new byte[] { 161, 152, 104, 144, 103, 108, 103, 100, 127, 7, 223, 
			6, 127, 2, 109, 130, 102, 104, 103 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public virtual PreparedSchema validate(SchemaDocument doc)
		{
			if (doc.isCompiledSchemaDocument())
			{
				throw new SchemaException("Only source schema documents (not SCM compiled schemas) are accepted here"
					);
			}
			// Validation depends on preparedSchema being set to this document's schema. It is
			// cleared before returning, so the compiler is left with no current schema afterwards.
			XSDSchema xsdSchema = doc.getXSDSchema();
			preparedSchema = xsdSchema.getSchema();
			int totalErrors = xsdSchema.getErrorCount();
			// Errors already counted while the document was read stop compilation before any
			// cross-component validation.
			if (totalErrors > 0)
			{
				string plural = totalErrors == 1 ? "One error was" : (totalErrors + " errors were"
					);
				throw new SchemaException(plural + " found while processing the schema");
			}
			java.util.Iterator gp = xsdSchema.getGlobalParams().iterator();
			while (gp.hasNext())
			{
				GlobalParam g = (GlobalParam)gp.next();
				preparedSchema.addGlobalParam(g);
			}
			// Global parameters are attached before compile, so they are part of the schema that
			// gets validated.
			compile();
			PreparedSchema result = preparedSchema;
			preparedSchema = null;
			return result;
		}

		/// <summary>Output an error message to the ErrorListener</summary>
		/// <param name="message">the message to be output</param>
		/// <param name="locator">the location of the error</param>
		/// <since>8.4</since>
		[LineNumberTable(new byte[] { 161, 196, 103, 104, 104, 140, 142, 255, 15, 71, 226, 
			58, 97, 104, 140, 172 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public virtual void error(string message, Location locator)
		{
			ErrorListener listener = getErrorListener();
			SchemaException err = new SchemaException(message, locator);
			// A null listener falls back to the configuration's listener for this one call,
			// without changing the field.
			if (listener == null)
			{
				listener = config.getErrorListener();
			}
			// The count goes up before the listener runs, so an error that the listener rethrows
			// is still counted.
			errorCount++;
			try
			{
				listener.fatalError(err);
			}
			catch (TransformerException e)
			{
				// A SchemaException from the listener is passed on as it is. Any other
				// TransformerException is wrapped in one.
				if (e is SchemaException)
				{
					throw (SchemaException)e;
				}
				throw new SchemaException(e);
			}
		}

		/// <summary>Get the configuration</summary>
		/// <returns>the configuration</returns>
		/// <since>8.4</since>
		public virtual EnterpriseConfiguration getConfiguration()
		{
			return config;
		}

		/// <summary>
		/// Get a PreparedSchema object containing the schema components defined in the schema documents that
		/// have been loaded.
		/// </summary>
		/// <returns>the PreparedSchema object</returns>
		/// <since>8.4</since>
		public virtual PreparedSchema getPreparedSchema()
		{
			return preparedSchema;
		}

		/// <summary>Get the NamePool</summary>
		/// <returns>the namepool</returns>
		[LineNumberTable((ushort)88)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual NamePool getNamePool()
		{
			return config.getNamePool();
		}

		/// <since>9.1</since>
		public virtual int getLanguageVersion()
		{
			return xsdlVersion;
		}

		/// <summary>Output a warning message</summary>
		/// <param name="message">the message to be output</param>
		/// <param name="locator">the location of the warning</param>
		/// <since>8.4</since>
		[LineNumberTable(new byte[] { 158, 251, 162, 127, 5, 141, 155, 183, 2, 161 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void warning(string message, Location locator)
		{
			Location warnLocation = locator;
			// Warnings raised while processing the output of the override stylesheet would
			// otherwise point into that stylesheet. They are relabelled with a fixed description
			// and line and column -1, meaning no position is known.
			if (warnLocation.getSystemId() != null && warnLocation.getSystemId().EndsWith("override.xsl"
				, StringComparison.Ordinal))
			{
				warnLocation = new ExplicitLocation("schema_document_resulting_from_override_processing"
					, -1, -1);
			}
			SchemaException se = new SchemaException(message, warnLocation);
			// A listener that rejects a warning is ignored, so a warning never stops compilation.
			try
			{
				getErrorListener().warning(se);
			}
			catch (TransformerException)
			{
			}
		}

		/// <summary>Register an identity constraint that requires a static type check (which might also detect errors)
		/// 	</summary>
		/// <param name="constraint">the constraint</param>
		/// <param name="contextItemType">the type of the context item for the selector</param>
		/// <since>9.0.4</since>
		[LineNumberTable(new byte[] { 161, 240, 104, 141, 110 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void addPendingTypeCheck(IdentityConstraintReference constraint, SchemaType
			 contextItemType)
		{
			// The map is created only when the first check is registered. It stays null when no
			// identity constraint needs checking.
			if (identityConstraintsAwaitingTypeChecking == null)
			{
				identityConstraintsAwaitingTypeChecking = new java.util.HashMap(20);
			}
			// Registering the same constraint again replaces its context item type, so only the
			// last one given is checked.
			identityConstraintsAwaitingTypeChecking.put(constraint, contextItemType);
		}

		/// <summary>Get the user-defined error listener for this compilation episode</summary>
		/// <returns>the error listener. If no error listener has been supplied, returns a
		/// standard error listener</returns>
		/// <since>8.4</since>
		[LineNumberTable(new byte[] { 117, 104, 107, 155 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual ErrorListener getErrorListener()
		{
			// A default listener is created lazily and then stored, so later calls return the same
			// instance.
			if (listener == null)
			{
				listener = new StandardErrorListener();
				((StandardErrorListener)listener).setLogger(config.getLogger());
			}
			return listener;
		}

		/// <summary>Perform the Static Type Checking for identity constraints</summary>
		/// <since>9.0.4</since>
		[LineNumberTable(new byte[] { 161, 254, 104, 127, 6, 113, 108, 104, 98, 219, 2, 98, 
			141 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public virtual void typeCheckIdentityConstraints()
		{
			try
			{
				if (identityConstraintsAwaitingTypeChecking != null)
				{
					for (java.util.Iterator iter = identityConstraintsAwaitingTypeChecking
						.entrySet().iterator(); iter.hasNext(); )
					{
						java.util.Map.Entry next = (java.util.Map.Entry)iter.next();
						IdentityConstraint constraint = ((IdentityConstraintReference)next.getKey()).getTarget
							();
						SchemaType contextItemType = (SchemaType)next.getValue();
						constraint.typeCheck(this, contextItemType);
					}
					// The map is cleared only after every check succeeds. If one check fails, the
					// pending entries stay in place.
					identityConstraintsAwaitingTypeChecking = null;
				}
			}
			catch (XPathException e)
			{
				throw new SchemaException(e);
			}
		}

		/// <summary>Report a missing component.</summary>
		/// <remarks>
		/// Report a missing component. This might indicate a missing schema component if the
		/// validation was initiated by a schema import, or it might simply indicate an
		/// invalid stylesheet if validation was initiated by an xsl:import-schema declaration.
		/// </remarks>
		/// <param name="componentType">the kind of component (e.g. simple type, element declaration)
		/// 	</param>
		/// <param name="componentName">the name of the missing component</param>
		/// <returns>true if the missing component has not already been reported</returns>
		/// <since>9.0.4</since>
		[LineNumberTable(new byte[] { 161, 182, 127, 7 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool reportMissingComponent(string componentType, StructuredQName
			 componentName)
		{
			string name = componentType + " " + componentName.getEQName();
			// Set.add returns false for a repeat, so each kind and name pair is reported only once
			// per compiler. Pairs that differ only in component kind are kept apart.
			return componentsReportedMissing.add(name);
		}

		/// <summary>Process a schema document.</summary>
		/// <remarks>
		/// Process a schema document.
		/// An exception is thrown if the targetNamespace is different from the required target namespace,
		/// or if the schema is invalid.
		/// </remarks>
		/// <param name="doc">the document node of the schema document, represented as a SchemaDocument</param>
		/// <param name="schemaLocation">the URI of the schema location, for error reporting.
		/// 	</param>
		/// <param name="expected">the expected target namespace, null if there are no restrictions
		/// </param>
		/// <throws>SchemaException if the schema document is invalid</throws>
		/// <returns>the target namespace of the schema</returns>
		[LineNumberTable(new byte[] { 160, 235, 136, 130, 103, 114, 255, 85, 70, 99, 139, 167
			, 108, 104, 137, 103, 104, 167, 108, 127, 0, 104, 130 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		private string processSchemaDocument(SchemaDocument doc, string schemaLocation, string
			 expected)
		{
			// Compiled schema documents carry no target namespace check here, so the caller's
			// expected namespace is handed back unchanged, possibly null.
			if (doc.isCompiledSchemaDocument())
			{
				return expected;
			}
			string uri = doc.getTargetNamespace();
			if (expected != null && !expected.Equals(uri))
			{
				SchemaException err = new SchemaException("Schema " + (schemaLocation != null ? "at location "
					 + schemaLocation + " " : "") + "has target namespace \"" + uri + "\" but requested namespace was \""
					 + expected + '"');
				// The error code is set only when no location is known, which is the inline-schema
				// path through readInlineSchema.
				if (schemaLocation == null)
				{
					err.setErrorCode("XTSE0215");
				}
				throw err;
			}
			PreparedSchema ps = doc.getXSDSchema().getSchema();
			// The deferred branch accumulates ps for a later full validation. The other branch
			// validates now and clears preparedSchema afterwards, so no component stays attached
			// to the compiler between calls.
			if (deferValidation)
			{
				retainSchemaComponents(ps);
			}
			else
			{
				preparedSchema = ps;
				validate(doc);
				preparedSchema = null;
			}
			// now add any global parameters that are in the imported schema document
			java.util.Collection globals = doc.getXSDSchema().getGlobalParams();
			for (java.util.Iterator gp = globals.iterator(); gp.hasNext(); )
			{
				GlobalParam p = (GlobalParam)gp.next();
				ps.addGlobalParam(p);
			}
			return uri;
		}

		[LineNumberTable(new byte[] { 161, 15, 104, 137, 146 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		private void retainSchemaComponents(PreparedSchema ps)
		{
			// The first schema retained is taken as it is, and every later one is merged into it.
			if (preparedSchema == null)
			{
				preparedSchema = ps;
			}
			else
			{
				preparedSchema = PreparedSchema.merge(preparedSchema, ps);
			}
		}

		/// <summary>
		/// Compile the schema by validating the prepared schema.
		/// </summary>
		/// <throws>net.sf.saxon.type.SchemaException if not ok</throws>
		/// <since>8.4</since>
		[LineNumberTable(new byte[] { 161, 134, 109, 99, 144 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public virtual void compile()
		{
			// This requires preparedSchema to be set beforehand, through validate,
			// processSchemaDocument or setPreparedSchema.
			bool ok = preparedSchema.validate(this);
			if (!ok)
			{
				throw new SchemaException("The schema is invalid");
			}
		}

		/// <summary>
		/// Set "deferred validation" mode, in which the validate() call is a no-op, and full validation
		/// is performed at the end.
		/// </summary>
		/// <param name="defer">true to enable "deferred validation" mode, which can improve performance
		/// when there are multiple imports of schemas that have cross-dependencies.
		/// </param>
		/// <since>9.3</since>
		[Obsolete]
		public virtual void setDeferredValidationMode(bool defer)
		{
			// This affects readMultipleSchemas and processSchemaDocument, which accumulate
			// components instead of validating them when it is set.
			this.deferValidation = defer;
		}

		/// <summary>
		/// Determine whether
		/// "deferred validation" mode is set, in which the validate() call is a no-op, and full validation
		/// is performed at the end.
		/// </summary>
		/// <returns>true if deferred validation mode is in force</returns>
		/// <since>9.3</since>
		[Obsolete]
		public virtual bool isDeferredValidationMode()
		{
			return deferValidation;
		}

		/// <summary>Set the prepared schema.</summary>
		/// <since>8.7</since>
		public virtual void setPreparedSchema(PreparedSchema schema)
		{
			this.preparedSchema = schema;
		}

		/// <since>8.4</since>
		public virtual int getErrorCount()
		{
			return errorCount;
		}

		/// <since>9.7</since>
		[LineNumberTable(new byte[] { 160, 96, 104, 144, 116 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void setOccurrenceLimits(int minimum, int maximum)
		{
			// Minimum must be at least 1 and strictly below maximum. For example, 1 and 1 is
			// rejected, while 1 and 2 is accepted.
			if (minimum < 1 || minimum >= maximum)
			{
				throw new java.lang.IllegalArgumentException("Invalid occurrence limits: min<1 or max<min");
			}
			// A new array replaces the one taken from the configuration, so the configuration's
			// array is not written to.
			occurrenceLimits = new int[] { minimum, maximum };
		}

		/// <since>9.7</since>
		public virtual int[] getOccurrenceLimits()
		{
			return occurrenceLimits;
		}

		/// <summary>Notify that a module is being read</summary>
		/// <param name="systemId">the URI by which the module was resolved</param>
		/// <since>9.3</since>
		[LineNumberTable(new byte[] { 160, 120, 109 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void setBeingRead(string systemId)
		{
			documentsBeingRead.add(systemId);
		}

		/// <summary>Determine whether a schema document is currently being read.</summary>
		/// <param name="systemId">the system ID of the schema document to be tested</param>
		/// <returns>true if the specified schema document
		/// appears to be currently being read (which indicates a circularity)</returns>
		/// <since>9.3</since>
		[LineNumberTable((ushort)245)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual bool isBeingRead(string systemId)
		{
			return documentsBeingRead.contains(systemId);
		}

		/// <summary>Mark a document as having been read</summary>
		/// <param name="systemId">the URI by which it was identified</param>
		/// <param name="schema">the resulting XSDSchema object (null if reading failed)</param>
		/// <since>9.3</since>
		[LineNumberTable(new byte[] { 160, 142, 109, 127, 19 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void markAsRead(string systemId, XSDSchema schema)
		{
			// Leaving the in-progress set before recording the result means isBeingRead reports
			// false for this document from here on, so only documents still open count as
			// circular.
			documentsBeingRead.remove(systemId);
			// NOTE: we don't need to form relativized versions of the URIs because
			// we are always starting at the same point. The same will be true if we allow command
			// line parameters to specify the schema locations.
			documentsAlreadyRead.put(systemId + "##" + (schema == null ? null : schema.getTargetNamespace()), schema);
		}

		/// <summary>Get an XSDSchema object for a schema module that has already been read</summary>
		/// <param name="systemId">the systemId of the schema document</param>
		/// <param name="targetNamespace">the targetNamespace of the schema document</param>
		/// <returns>the XSDSchema object if the document has already been
		/// read, or null if not</returns>
		/// <since>9.3</since>
		[LineNumberTable((ushort)270)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual XSDSchema getExistingSchemaDocument(string systemId, string targetNamespace
			)
		{
			// Returns null when this system ID has not been read with exactly this target
			// namespace, even if it was read under another one.
			return (XSDSchema)documentsAlreadyRead.get(systemId + "##" + targetNamespace);
		}

		/// <since>9.3</since>
		public virtual PipelineConfiguration getPipelineConfiguration()
		{
			return pipelineConfiguration;
		}

		/// <since>9.3</since>
		public virtual void setPipelineConfiguration(PipelineConfiguration pipelineConfiguration
			)
		{
			this.pipelineConfiguration = pipelineConfiguration;
		}

		/// <summary>Get the user-defined SchemaURIResolver, if there is one</summary>
		/// <returns>the user-defined SchemaURIResolver, or null if none is set</returns>
		/// <since>9.3</since>
		public virtual SchemaURIResolver getSchemaURIResolver()
		{
			return schemaURIResolver;
		}

		[LineNumberTable(new byte[] { 162, 21, 104, 150, 102, 127, 33, 102, 127, 32, 119 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public virtual SchemaDocument doChameleonTransformation(NodeInfo input, SchemaElement
			 referrer)
		{
			// The stylesheet wrapper is built on first use and then reused for every later
			// chameleon include on this compiler.
			if (chameleonTransformer == null)
			{
				chameleonTransformer = new SchemaDocumentTransformer(config, "chameleon.xsl");
			}
			GlobalParameterSet @params = new GlobalParameterSet();
			// The included document is rewritten into the target namespace of the including schema
			// document.
			@params.put(new StructuredQName("", "", "newTargetNamespace"), new AnyURIValue(referrer
				.getXSDSchema().getTargetNamespace()));
			TreeInfo result = chameleonTransformer.transform(this, pipelineConfiguration, referrer
				, input, @params);
			return new SchemaDocument(result);
		}

		/// <since>9.6</since>
		[LineNumberTable(new byte[] { 162, 42, 104, 150, 102, 123, 118 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public virtual SchemaDocument doOverrideTransformation(NodeInfo input, SchemaElement
			 referrer)
		{
			// The override stylesheet wrapper is built on first use and then reused.
			if (overrideTransformer == null)
			{
				overrideTransformer = new SchemaDocumentTransformer(config, "override.xsl");
			}
			GlobalParameterSet @params = new GlobalParameterSet();
			// The override element itself is passed to the stylesheet as a parameter, so the
			// stylesheet can read the replacement components from it.
			@params.put(new StructuredQName("", "", "overrideElement"), referrer);
			TreeInfo result = overrideTransformer.transform(this, pipelineConfiguration, referrer
				, input, @params);
			return new SchemaDocument(result);
		}

		[LineNumberTable(new byte[] { 162, 59, 108, 110, 135 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual NamespaceResolver makeNamespaceResolver(NodeInfo node)
		{
			SavedNamespaceContext newContext = new SavedNamespaceContext(NamespaceIterator.iterateNamespaces
				(node));
			if (!newContext.Equals(latestNamespaceContext))
			{
				latestNamespaceContext = newContext;
			}
			return latestNamespaceContext;
		}
	}
}
