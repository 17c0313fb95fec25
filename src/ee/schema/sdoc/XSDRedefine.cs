namespace com.weldelia.ee.schema.sdoc
{
	public class XSDRedefine : SchemaElement
	{
		public static void __clinit()
		{
			
		}
		
		[global::IKVM.Attributes.HideFromJava]
		static XSDRedefine()
		{
			SchemaElement.__clinit();
		}
		
		/// <summary>
		/// Null when the document was not read, and an empty no-namespace schema when it could not
		/// be located.
		/// </summary>
		private SingleNamespaceSchema externalSchema;
		
		/// <summary>
		/// Built in validate. Stays null when externalSchema is null.
		/// </summary>
		private SingleNamespaceSchema redefinedSchema;
		
		private string externalSchemaDocumentURI;
		
		public XSDRedefine() : 
				base()
		{
		}
		
		public virtual SingleNamespaceSchema getExternalSchema()
		{
			return this.externalSchema;
		}
		
		public virtual SingleNamespaceSchema getRedefinedSchema()
		{
			return this.redefinedSchema;
		}
		
		public virtual string getExternalSchemaDocumentURI()
		{
			return this.externalSchemaDocumentURI;
		}
		
		/// <exception cref="global::net.sf.saxon.type.SchemaException">
		/// </exception>
		public override void prepareAttributes()
		{
			global::net.sf.saxon.om.AttributeCollection atts = this.getAttributeList();
			string[] allowed = new string[]{"id", "schemaLocation"};
			this.allowAttributes(atts, allowed);
			this.processId();
			string schemaURI = atts.getValue("", "schemaLocation");
			if (schemaURI == null)
			{
				this.missingAttribute("schemaLocation");
				// A missing schemaLocation stops processing with an exception rather than only
				// reporting an error.
				throw new global::net.sf.saxon.type.SchemaException("Processing abandoned");
			}
			string localStartURI = this.getBaseURI();
			global::net.sf.saxon.@event.PipelineConfiguration pipe = this.getSchemaNodeFactory().getPipelineConfiguration();
			SchemaCompiler compiler = this.getXSDSchema().getSchemaCompiler();
			global::javax.xml.transform.Source source = SchemaReader.getSource(localStartURI, schemaURI, pipe, null);
			if (source != null)
			{
				// The guard is keyed on the system ID alone, so any document already being read is
				// treated as a recursive include or redefine.
				if (compiler.isBeingRead(source.getSystemId()))
				{
					this.error("The schema document " + source.getSystemId() + " includes or redefines itself recursively");
					return;
				}
				if (compiler.getExistingSchemaDocument(schemaURI, this.getXSDSchema().getTargetNamespace()) != null)
				{
					this.error("Saxon can\'t handle redefinition of a schema document that has already been loaded by a different route");
					return;
				}
				try
				{
					SchemaCompiler localCompiler = this.getSchemaNodeFactory().getSchemaCompiler();
					// Reads and builds the target document through the node factory's local
					// compiler.
					SchemaDocument currentDocument = SchemaReader.read(source, localCompiler, pipe, this);
					XSDSchema transformedContent = currentDocument.getXSDSchema();
					this.externalSchema = transformedContent.getSchema();
					this.externalSchemaDocumentURI = transformedContent.getSystemId();
				}
				catch (global::net.sf.saxon.type.SchemaException serr)
				{
					// I/O failures become a warning and an empty external schema, so validate
					// still checks the children. Other schema errors propagate.
					if (serr.getException() is global::java.io.IOException)
					{
						this.warning("Failed to locate redefined schema document " + schemaURI);
						this.externalSchema = new SingleNamespaceSchema((global::com.weldelia.config.EnterpriseConfiguration) this.getConfiguration(), "");
					}
					else
					{
						throw;
					}
				}
			}
		}
		
		/// <exception cref="global::net.sf.saxon.type.SchemaException">
		/// </exception>
		public override void validate(SchemaCompiler compiler)
		{
			if (this.externalSchema == null)
			{
				return ;
			}
			// Separate name sets per component kind, with complex and simple types sharing one.
			// HashSet.add returning false flags a repeated name; unnamed children are not checked.
			global::java.util.HashSet usedTypeNames = new global::java.util.HashSet();
			global::java.util.HashSet usedGroupNames = new global::java.util.HashSet();
			global::java.util.HashSet usedModelGroupNames = new global::java.util.HashSet();
			global::net.sf.saxon.tree.iter.AxisIterator kids = this.iterateAxis((byte) 3);
			global::net.sf.saxon.tree.linked.NodeImpl child;
			while ((child = ((global::net.sf.saxon.tree.linked.NodeImpl) kids.next())) != null)
			{
				switch (child.getFingerprint())
				{
				
					case net.sf.saxon.om.StandardNames.XS_ANNOTATION: 
					{
						break;
					}
				
					case net.sf.saxon.om.StandardNames.XS_ATTRIBUTE_GROUP: 
					{
						string name = child.getAttributeValue("", "name");
						if ((name == null) || usedGroupNames.@add(name))
						{
						}
						else
						{
							this.error("Attempting to redefine the same attribute group more than once");
						}
						break;
					}
				
					case net.sf.saxon.om.StandardNames.XS_COMPLEX_TYPE: 
					case net.sf.saxon.om.StandardNames.XS_SIMPLE_TYPE: 
					{
						string name = child.getAttributeValue("", "name");
						if ((name == null) || usedTypeNames.@add(name))
						{
						}
						else
						{
							this.error("Attempting to redefine the same type more than once");
						}
						break;
					}
				
					case net.sf.saxon.om.StandardNames.XS_GROUP: 
					{
						string name = child.getAttributeValue("", "name");
						if ((name == null) || usedModelGroupNames.@add(name))
						{
						}
						else
						{
							this.error("Attempting to redefine the same named model group more than once");
						}
						break;
					}
				
					default: 
					{
						// Elements, attributes, notations and any other unlisted child kinds are
						// reported here as illegal.
						this.illegalElement(child);
						break;
					}
				
				}
			}
			// The redefined schema takes the configuration and target namespace of the external
			// one and starts as a copy of its components.
			this.redefinedSchema = new SingleNamespaceSchema(this.externalSchema.getConfiguration(), this.externalSchema.getTargetNamespace());
			this.externalSchema.copyTo(this.redefinedSchema, compiler);
		}
		
		/// <exception cref="global::net.sf.saxon.type.SchemaException">
		/// </exception>
		public override void postValidate(SchemaCompiler compiler)
		{
			if (this.redefinedSchema != null)
			{
				// Null here means validate returned early, in which case nothing is merged into
				// this element's schema.
				this.redefinedSchema.copyTo(this.getSchema(), compiler);
			}
		}
	}
}
