namespace com.weldelia.schema.sdoc
{
	using EnterpriseConfiguration = com.weldelia.config.EnterpriseConfiguration;
	using AttributeCollection = net.sf.saxon.om.AttributeCollection;
	using ResolveURI = net.sf.saxon.functions.ResolveURI;
	using PipelineConfiguration = net.sf.saxon.@event.PipelineConfiguration;
	using NamespaceConstant = net.sf.saxon.lib.NamespaceConstant;
	using SchemaURIResolver = net.sf.saxon.lib.SchemaURIResolver;
	using SchemaException = net.sf.saxon.type.SchemaException;
	using XPathException = net.sf.saxon.trans.XPathException;
	using IOException = java.io.IOException;
	using URISyntaxException = java.net.URISyntaxException;
	using Source = javax.xml.transform.Source;

	/// <summary>
	/// An &lt;xsd:import> element in the schema document.
	/// </summary>
	public class XSDImport : AnnotationParent
	{
		private PreparedSchema importedSchema;

		/// <summary>
		/// Create an xsd:import element node
		/// </summary>
		public XSDImport() : base()
		{
		}

		public override void prepareAttributes() //throws SchemaException
		{
			AttributeCollection atts = getAttributeList();
			string[] att = {"id", "namespace", "schemaLocation"};
			allowAttributes(atts, att);

			processId();
			string schemaLocation = atts.getValue("", "schemaLocation");
			string @namespace = atts.getValue("", "namespace");
			if (schemaLocation == null && @namespace == null)
			{
				return;
			}

			XSDSchema parent = getXSDSchema();
			EnterpriseConfiguration config = (EnterpriseConfiguration)getConfiguration();
			SchemaCompiler compiler = parent.getSchemaCompiler();

			// Note we determine the target schema from the @namespace attribute, NOT from
			// the targetNamespace of the imported schema. The imported schema must use the
			// same target namespace as declared here.

			if (@namespace == null)
			{
				@namespace = "";
			}

			string baseURI = getBaseURI();
			Source source = null;
			if (schemaLocation != null)
			{
				try {
					source = SchemaReader.getSource(baseURI, schemaLocation, compiler.getPipelineConfiguration(), @namespace);
				} catch (SchemaException err) {
					error("xs:import failed: " + err.Message);
					return;
				}
			}


			if (@namespace.Equals(parent.getTargetNamespace()))
			{
				error("The namespace attribute in the xs:import element cannot be the same as the targetNamespace of the containing schema");
				return;
			}

			// If the imported document has already been imported, or is currently being imported,
			// we should avoid reading it a second time; this would cause
			// chameleon schemas to be included the second time using the wrong target namespace.

			if (source != null)
			{
				// A document already on the read stack is skipped rather than read again, so
				// cyclic imports terminate; importedSchema stays null in that case.
				if (compiler.isBeingRead(source.getSystemId()))
				{
					return;
				}
				// Lookup is keyed on both system id and namespace, so the same document reached
				// under a different namespace is not reused here.
				XSDSchema ds = compiler.getExistingSchemaDocument(source.getSystemId(), @namespace);
				if (ds != null)
				{
					importedSchema = ds.getSchema();
					return;
				}
			}
			else
			{
				// Only reached when schemaLocation is null, so makeAbsolute is given a null
				// location; any URISyntaxException is ignored and lookup falls through to the
				// namespace status.
				try
				{
					string systemId = ResolveURI.makeAbsolute(schemaLocation, baseURI).ToString();
					XSDSchema ds = compiler.getExistingSchemaDocument(systemId, @namespace);
					if (ds != null)
					{
						importedSchema = ds.getSchema();
						return;
					}
				}
				catch (URISyntaxException)
				{
					// URI wasn't valid
				}
			}

			// Status codes drive the rest: 2 and 4 end the import at once, and 3 ends it unless
			// the multipleSchemaImports property is true.
			int status = config.getNamespaceStatus(@namespace);
			if (status == 2)
			{
				// We already have a schema for this namespace; since we haven't read or imported it directly,
				// we don't expect schemaLocation to be used (it's really only intended as a hint in the case
				// where the namespace is not already known)
				return;
			}
			else if (status == 4)
			{
				return;
			}
			else if (status == 3 && !((java.lang.Boolean)config.getConfigurationProperty("http://saxon.sf.net/feature/multipleSchemaImports")).booleanValue())
			{
				if (schemaLocation != null)
				{
					string mes = "The schema document at " + schemaLocation + " is not being read because schema components for this namespace are already available";
					if (!@namespace.Equals(NamespaceConstant.XML))
					{
						mes += ". To force the schema document to be read, set --multipleSchemaImports:on";
					}
					warning(mes);
				}
				return;
			}


			if (@namespace.Equals(NamespaceConstant.XML))
			{
				// We are always treated as importing the XML namespace one way or another
				if (schemaLocation == null || schemaLocation.Equals("http://www.w3.org/2001/xml.xsd") || schemaLocation.Equals("http://www.w3.org/2001/03/xml.xsd"))
				{
					// With status 3 the XML namespace components already exist, so a second copy
					// is not built or added.
					if (status != 3)
					{
						importedSchema = XMLNamespaceSchema.buildSchema(config);
						config.addSchema(importedSchema);
					}
					return;
				}
			}

			if (schemaLocation == null)
			{
				// If @schemaLocation is missing inspect the value of @namespace
				// to see if it is one of the "well-known" namespaces

				if (@namespace.Equals(NamespaceConstant.SCHEMA_INSTANCE))
				{
					importedSchema = XSINamespaceSchema.buildSchema(config);
					config.addSchema(importedSchema);
					return;
				}
				else if (@namespace.Equals(NamespaceConstant.FN))
				{
					// an implicit import of the standard functions namespace. We can do this without reading the schema
					importedSchema = FnNamespaceSchema.buildSchema(config);
					config.addSchema(importedSchema);
					return;
				}

				PipelineConfiguration pipe = getSchemaNodeFactory().getPipelineConfiguration();
				SchemaURIResolver resolver = pipe.getSchemaURIResolver();
				if (resolver != null)
				{
					try
					{
						// The resolver is asked by namespace alone, with an empty location-hint
						// array.
						Source[] resolved = resolver.resolve(@namespace, getBaseURI(), new string[0]);
						// An unresolvable namespace is a warning, not an error; an empty schema
						// for the namespace stands in so later references have a target.
						if (resolved == null || resolved.Length == 0)
						{
							warning("Cannot locate a schema document for namespace " + @namespace);
							importedSchema = new SingleNamespaceSchema((EnterpriseConfiguration)getConfiguration(), @namespace);
							return;
						}
						else
						{
							// More than one document is reported as an error; source stays null,
							// so the import ends before any document is read.
							if (resolved.Length > 1)
							{
								error("SchemaURIResolver returned more than one schema document");
							}
							else
							{
								source = resolved[0];
							}
						}
					}
					catch (XPathException err)
					{
						throw new SchemaException(err);
					}
				}
				if (source == null)
				{
					return;
				}
			}

			PipelineConfiguration pipe2 = getSchemaNodeFactory().getPipelineConfiguration();
			SchemaCompiler sc = getSchemaNodeFactory().getSchemaCompiler();
			SchemaDocument sdoc;
			int errors;
			try
			{
				// read and process the imported schema
				sdoc = SchemaReader.read(source, sc, pipe2, null);
				XSDSchema dschema = sdoc.getXSDSchema();
				errors = sdoc.getXSDSchema().getErrorCount();
				importedSchema = dschema.getSchema();
			} catch (SchemaException err) {
				// An unreachable document is only a warning; any other failure is an error. Both
				// leave an empty schema for the namespace.
				if (err.getException() is IOException) {
					warning("Imported schema document " + schemaLocation + " cannot be located: " + err.getException().GetType().FullName + " (" + err.getException().Message + ")");
				} else {
					error("Failed to process imported schema document: " + err.Message);
				}
				importedSchema = new SingleNamespaceSchema((EnterpriseConfiguration)getConfiguration(), @namespace);
				return;
			}

			bool isValid = errors == 0;
			// The namespace's schema is removed before the validity check, so an invalid import
			// throws with nothing registered for the namespace.
			config.removeSchema(@namespace);
			if (!isValid)
			{
				throw new SchemaException("Imported schema is invalid");
			}

			// Check for obvious errors in the import
			string importedTargetNamespace = sdoc.getTargetNamespace();

			// These checks run after removeSchema, so returning here leaves the namespace
			// unregistered while importedSchema is still set.
			if (parent.getTargetNamespace().Equals(importedTargetNamespace))
			{
				error("The targetNamespace of the imported schema must not be the same as the targetNamespace of the importing schema");
				return;
			}
			if (!@namespace.Equals(importedTargetNamespace))
			{
				error("The namespace attribute in xs:import differs from the targetNamespace of the imported schema");
				return;
			}

			// Registration happens only once the imported document has passed every check above.
			config.addSchema(importedSchema);
		}

		/// <summary>
		/// Get the imported schema
		/// </summary>
		/// <returns> the schema object referenced in this xs:import, or null if no import was found </returns>

		public virtual PreparedSchema getImportedSchema()
		{
			return importedSchema;
		}

		/// <summary>
		/// Get the target namespace of this import
		/// </summary>

		/// <returns> the target namespace </returns>

		public virtual string getTargetNamespace()
		{
			// An absent namespace attribute means the no-namespace, matching the defaulting in
			// prepareAttributes.
			string nsatt = getAttributeList().getValue("", "namespace");
			return nsatt == null ? "" : nsatt;
		}
	}

}
