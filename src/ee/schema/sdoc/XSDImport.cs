/*
 * Handles an xs:import element inside a schema document. It checks the attributes, works out which
 * schema document (if any) supplies the imported namespace, and leaves the result in
 * importedSchema for getImportedSchema. prepareAttributes does all the work through a fixed order
 * of early exits. First, documents already being read or already read are skipped or reused. Then
 * the configuration's namespace status may stop the read, and the XML, XSI and FN namespaces are
 * handled specially. Only after that is a document read through SchemaReader and its target
 * namespace checked against the import.
 */
using System;

namespace com.weldelia.ee.schema.sdoc {
	using IKVM.Attributes;
	using java.io;
	using java.net;
	using javax.xml.transform;
	using javax.xml.transform.sax;
	using org.xml.sax;
	using net.sf.saxon.@event;
	using net.sf.saxon.functions;
	using net.sf.saxon.lib;
	using net.sf.saxon.om;
	using net.sf.saxon.trans;
	using net.sf.saxon.type;
	using com.weldelia.config;

	public class XSDImport : AnnotationParent
	{
		/// <summary>
		/// Stays null when the import has no attributes, is skipped, or fails before a schema is
		/// chosen. Otherwise it holds a reused, built, placeholder or freshly read schema.
		/// </summary>
		private PreparedSchema importedSchema;

		[LineNumberTable(new byte[] { 159, 174, 104 })]
		public XSDImport()
		{
		}

		public virtual PreparedSchema getImportedSchema()
		{
			return this.importedSchema;
		}

		[LineNumberTable(new byte[]
		{
			160, 175, 118, 99, 134
		})]
		public virtual string getTargetNamespace()
		{
			string value = this.getAttributeList().getValue("", "namespace");
			// A missing namespace attribute is reported as the empty string, the same value
			// prepareAttributes uses for a no-namespace import.
			return (value == null) ? "" : value;
		}

		[LineNumberTable(new byte[]
		{
			159, 185, 103, 127, 0, 168, 166, 145, 145, 134,
			161, 136, 141, 137, 99, 166, 136, 99, 131, 133,
			6, 251, 71, 226, 61, 98, 127, 7, 193, 111,
			107, 161, 137, 117, 225, 69, 118, 100, 109, 129,
			226, 71, 111, 108, 100, 124, 193, 2, 225, 71,
			106, 168, 114, 118, 106, 99, 159, 7, 109, 157,
			136, 129, 101, 97, 111, 103, 99, 159, 7, 109,
			157, 136, 225, 69, 109, 105, 109, 135, 101, 109,
			141, 225, 69, 102, 109, 109, 109, 97, 112, 145,
			114, 105, 145, byte.MaxValue, 12, 69, 229, 60, 98,
			109, 98, 205, 109, 105, 135, 118, 105, 159, 1,
			119, 98, 102, 141, 219, 2, 98, 237, 74, 109,
			109, 127, 14, 105, 110, byte.MaxValue, 2, 77, 229,
			52, 98, 105, 105, 127, 3, 63, 21, 167, 191,
			7, 119, 98, 225, 69, 234, 70, 136, 100, 240,
			70, 105, 112, 139, 161, 106, 107, 225, 69, 109
		})]
		public override void prepareAttributes()
		{
			AttributeCollection als = this.getAttributeList();
			string[] allowed = new string[] { "id", "namespace", "schemaLocation" };
			this.allowAttributes(als, allowed);
			this.processId();
			string location = als.getValue("", "schemaLocation");
			string ns = als.getValue("", "namespace");
			// An import with neither attribute carries nothing to resolve, so the method returns
			// and importedSchema stays null.
			if (location == null && ns == null)
			{
				return;
			}
			XSDSchema schemaDoc = this.getXSDSchema();
			EnterpriseConfiguration itsConfiguration = (EnterpriseConfiguration)this.getConfiguration();
			SchemaCompiler compiler = schemaDoc.getSchemaCompiler();
			// From here on an absent namespace is the empty string, so the comparisons with target
			// namespaces below also work for no-namespace schemas.
			if (ns == null)
			{
				ns = "";
			}
			string baseURI = this.getBaseURI();
			Source source = null;
			if (location != null)
			{
				try
				{
					// The location is resolved against this element's base URI. A failure is
					// reported as an error and ends the import without any fallback schema.
					source = SchemaReader.getSource(baseURI, location, compiler.getPipelineConfiguration(), ns);
				}
				catch (SchemaException err)
				{
					this.error("xs:import failed: " + err.getMessage());
					return;
				}
			}
			// This runs after the source is resolved, so a bad location is reported first.
			// Importing the containing schema's own target namespace is an error.
			if (ns.Equals(schemaDoc.getTargetNamespace()))
			{
				this.error("The namespace attribute in the xs:import element cannot be the same as the targetNamespace of the containing schema");
				return;
			}
			if (source != null)
			{
				// A document that is already being read (a cyclic import) is skipped silently,
				// leaving importedSchema null.
				if (compiler.isBeingRead(source.getSystemId()))
				{
					return;
				}
				// A document already read for this system ID and namespace is reused rather than
				// read again.
				XSDSchema existingImport = compiler.getExistingSchemaDocument(source.getSystemId(), ns);
				if (existingImport != null)
				{
					this.importedSchema = existingImport.getSchema();
					return;
				}
			}
			else
			{
				try
				{
					// With no resolved source, the location is made absolute here to look for a
					// cached document. A malformed URI just skips this lookup.
					string resolvedURI = ResolveURI.makeAbsolute(location, baseURI).toString();
					XSDSchema existingImport = compiler.getExistingSchemaDocument(resolvedURI, ns);
					if (existingImport != null)
					{
						this.importedSchema = existingImport.getSchema();
						return;
					}
				}
				catch (URISyntaxException)
				{
				}
			}
			// The configuration's status for the namespace decides whether a new document may be
			// read. The warnings in the branches below describe the components as already being
			// processed or already available.
			int ns2State = itsConfiguration.getNamespaceStatus(ns);
			if (ns2State == 2)
			{
				// The read goes ahead only when there is a source and either that source is being
				// read or the multiple-imports feature is on. The warning is given only when a
				// location was named.
				if (source == null || (!compiler.isBeingRead(source.getSystemId()) && !itsConfiguration.getBooleanProperty(Feature.MULTIPLE_SCHEMA_IMPORTS)))
				{
					if (location != null)
					{
						string message = "The schema document at " + location + " is not being read because schema components for this namespace are already being processed";
						// The hint about forcing the read is left out for the XML namespace.
						if (!ns.Equals(NamespaceConstant.XML))
						{
							message = message + ". To force the schema document to be read, set --multipleSchemaImports:on";
						}
						this.warning(message);
					}
					return;
				}
			}
			else
			{
				if (ns2State == 4)
				{
					// This status ends the import silently, whatever the multiple-imports setting
					// is.
					return;
				}
				// Unlike the branch above, only the multiple-imports feature can let the read go
				// ahead under this status.
				if (ns2State == 3 && !itsConfiguration.getBooleanProperty(Feature.MULTIPLE_SCHEMA_IMPORTS))
				{
					if (location != null)
					{
						string message = "The schema document at " + location + " is not being read because schema components for this namespace are already available";
						if (!ns.Equals(NamespaceConstant.XML))
						{
							message = message + ". To force the schema document to be read, set --multipleSchemaImports:on";
						}
						this.warning(message);
					}
					return;
				}
			}
			// For the XML namespace with no location, or with either standard location for its
			// schema, the schema is built in code rather than read. The build is skipped when the
			// status reports the components as already available.
			if (ns.Equals(NamespaceConstant.XML) && (location == null || location.Equals("http://www.w3.org/2001/xml.xsd") || location.Equals("http://www.w3.org/2001/03/xml.xsd")))
			{
				if (ns2State != 3)
				{
					this.importedSchema = XMLNamespaceSchema.buildSchema(itsConfiguration);
					// The built schema is registered with the configuration at once, as is the XSI
					// schema below.
					itsConfiguration.addSchema(this.importedSchema);
				}
				return;
			}
			// With no location, the document must come from a bundled resource or a resolver. If
			// neither yields a source, the method returns below without a schema.
			if (location == null)
			{
				if (ns.Equals(NamespaceConstant.SCHEMA_INSTANCE))
				{
					this.importedSchema = XSINamespaceSchema.buildSchema(itsConfiguration);
					itsConfiguration.addSchema(this.importedSchema);
					return;
				}
				if (ns.Equals(NamespaceConstant.FN))
				{
					// The FN schema is loaded from resources only when the configuration lacks it.
					// Otherwise source stays null and the method returns below.
					if (!itsConfiguration.isSchemaAvailable(NamespaceConstant.FN))
					{
						try
						{
							InputSource input = StandardEntityResolver.getInstance().resolveEntity(null, "http://www.w3.org/2005/xpath-functions.xsd");
							if (itsConfiguration.isTiming())
							{
								itsConfiguration.getLogger().info("Loading schema from resources for: " + NamespaceConstant.FN);
							}
							source = new SAXSource(input);
						}
						catch (SAXException xe)
						{
							// Resource failures propagate as SchemaException instead of being
							// reported as errors.
							throw new SchemaException((Exception)xe);
						}
						catch (IOException ioe)
						{
							throw new SchemaException((Exception)ioe);
						}
					}
				}
				else
				{
					PipelineConfiguration pipe = this.getSchemaNodeFactory().getPipelineConfiguration();
					SchemaURIResolver resolver = pipe.getSchemaURIResolver();
					// Other namespaces go to the pipeline's SchemaURIResolver with no location
					// hints. Without a resolver, source stays null and nothing is read.
					if (resolver != null)
					{
						try
						{
							Source[] sources = resolver.resolve(ns, this.getBaseURI(), new string[0]);
							if (sources == null || sources.Length == 0)
							{
								this.warning("Cannot locate a schema document for namespace " + ns);
								// Finding no document is only a warning. An empty schema for the
								// namespace is left as a placeholder, but it is not added to the
								// configuration.
								this.importedSchema = new SingleNamespaceSchema((EnterpriseConfiguration)this.getConfiguration(), ns);
								return;
							}
							if (sources.Length > 1)
							{
								// More than one returned document is an error; source stays null,
								// so the import ends before any document is read.
								this.error("SchemaURIResolver returned more than one schema document");
							}
							else
							{
								source = sources[0];
							}
						}
						catch (XPathException err)
						{
							throw new SchemaException((Exception)err);
						}
					}
				}
				if (source == null)
				{
					return;
				}
			}
			SchemaDocument sdoc;
			int errorCount;
			try
			{
				// The read uses the node factory's compiler and pipeline and passes null where
				// XSDInclude passes itself.
				PipelineConfiguration pipe = this.getSchemaNodeFactory().getPipelineConfiguration();
				SchemaCompiler nodeCompiler = this.getSchemaNodeFactory().getSchemaCompiler();
				sdoc = SchemaReader.read(source, nodeCompiler, pipe, null);
				XSDSchema doc = sdoc.getXSDSchema();
				errorCount = sdoc.getXSDSchema().getErrorCount();
				this.importedSchema = doc.getSchema();
			}
			catch (SchemaException exc)
			{
				Exception cause = exc.getException();
				// An IOException cause, meaning the document cannot be located, is only a warning;
				// any other failure is an error. Both cases leave an unregistered placeholder
				// schema for the namespace.
				if (cause is IOException)
				{
					this.warning(string.Concat(new object[]
					{
						"Imported schema document ",
						location,
						" cannot be located: ",
						java.lang.Object.instancehelper_getClass(cause).getName(),
						" (",
						java.lang.Throwable.instancehelper_getMessage(cause),
						")"
					}));
				}
				else
				{
					this.error("Failed to process imported schema document: " + exc.getMessage());
				}
				this.importedSchema = new SingleNamespaceSchema((EnterpriseConfiguration)this.getConfiguration(), ns);
				return;
			}
			// The removal happens before the checks, so after the error returns below no schema
			// for the namespace stays registered.
			itsConfiguration.removeSchema(ns);
			if (errorCount != 0)
			{
				// Errors inside the imported document are thrown, not reported, and only after the
				// document has been fully read.
				throw new SchemaException("Imported schema is invalid");
			}
			string targetURI = sdoc.getTargetNamespace();
			// Example: in a schema for namespace A, an import of B whose document declares target
			// namespace A fails here, before the mismatch check below.
			if (schemaDoc.getTargetNamespace().Equals(targetURI))
			{
				this.error("The targetNamespace of the imported schema must not be the same as the targetNamespace of the importing schema");
				return;
			}
			if (!ns.Equals(targetURI))
			{
				this.error("The namespace attribute in xs:import differs from the targetNamespace of the imported schema");
				return;
			}
			// Only a document that passed every check is registered with the configuration.
			itsConfiguration.addSchema(this.importedSchema);
		}
	}
}
