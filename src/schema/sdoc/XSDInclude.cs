namespace com.weldelia.schema.sdoc
{
	using EnterpriseConfiguration = com.weldelia.config.EnterpriseConfiguration;
	using AttributeCollection = net.sf.saxon.om.AttributeCollection;
	using PipelineConfiguration = net.sf.saxon.@event.PipelineConfiguration;
	using SchemaException = net.sf.saxon.type.SchemaException;
	using IOException = java.io.IOException;
	using Source = javax.xml.transform.Source;

	/// <summary>
	/// An &lt;xsd:include> element in the schema document.
	/// </summary>
	public class XSDInclude : AnnotationParent
	{
		private PreparedSchema includedSchema;

		public XSDInclude()
		{
		}

		public override void prepareAttributes() //throws SchemaException
		{
			AttributeCollection atts = getAttributeList();
			string[] att = {"id", "schemaLocation"};
			allowAttributes(atts, att);

			processId();
			string locationAtt = atts.getValue("", "schemaLocation");
			if (locationAtt == null)
			{
				missingAttribute("schemaLocation");
				return;
			}
			SchemaCompiler compiler = getXSDSchema().getSchemaCompiler();

			Source source;
			try
			{
				source = SchemaReader.getSource(getBaseURI(), locationAtt, compiler.getPipelineConfiguration(), null);
			}
			catch (SchemaException err)
			{
				err.setLocator(this);
				error(err);
				// A failed location lookup leaves an empty no-namespace schema, so callers of
				// getIncludedSchema get a non-null value.
				includedSchema = new SingleNamespaceSchema((EnterpriseConfiguration)getConfiguration(), "");
				return;
			}

			if (source != null)
			{
				// If the included document has already been read and included once in this target
				// namespace, we don't need to fetch it again. Note that chameleon schemas included
				// in different target namespaces must still be processed once in each target namespace.

				XSDSchema dschema = compiler.getExistingSchemaDocument(source.getSystemId(), getXSDSchema().getTargetNamespace());
				if (dschema != null)
				{
					includedSchema = dschema.getSchema();
					return;
				}

				// Checked after the existing-document lookup, so a document already finished in
				// this namespace is reused without a warning.
				if (compiler.isBeingRead(source.getSystemId()))
				{
					warning("Module " + source.getSystemId() + " includes itself recursively");
					return;
				}

				try
				{
					PipelineConfiguration pipe = getSchemaNodeFactory().getPipelineConfiguration();
					SchemaCompiler sc = getSchemaNodeFactory().getSchemaCompiler();
					// Passing this element as the referrer lets the reader tie the included
					// document to the including one.
					SchemaDocument sdoc = SchemaReader.read(source, sc, pipe, this);
					dschema = sdoc.getXSDSchema();
					dschema.setReferrer(this);
					includedSchema = dschema.getSchema();
					// Recording the document here lets later includes in the same namespace reuse
					// it through getExistingSchemaDocument.
					compiler.markAsRead(source.getSystemId(), dschema);
				}
				catch (SchemaException err)
				{
					// Only an unreachable document is downgraded to a warning; other failures are
					// reported and rethrown to stop compilation.
					if (err.getException() is IOException)
					{
						warning("Included schema document " + locationAtt + " cannot be located: " + err.getException().GetType().FullName + " (" + err.getException().Message + ")");
						includedSchema = new SingleNamespaceSchema((EnterpriseConfiguration)getConfiguration(), "");
					}
					else
					{
						error("Failed to process included schema document " + locationAtt);
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Get the included schema
		/// </summary>
		/// <returns> the schema object, if the included schema was processed successfully, or null if not </returns>

		public virtual PreparedSchema getIncludedSchema()
		{
			return includedSchema;
		}
	}

}
