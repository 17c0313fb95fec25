namespace com.weldelia.ee.schema.sdoc
{
	public class XSDOverride : SchemaElement
	{
		public static void __clinit()
		{
			
		}
		
		[global::IKVM.Attributes.HideFromJava]
		static XSDOverride()
		{
			SchemaElement.__clinit();
		}
		
		/// <summary>
		/// Set from the loaded document. Null when loading was skipped or the namespaces clashed,
		/// and an empty no-namespace schema when the document could not be read.
		/// </summary>
		private SingleNamespaceSchema originalSchema;
		
		private SchemaDocument originalSchemaDocument;
		
		/// <summary>
		/// Result of the override transformation. Stays null on a repeated visit of the same key or
		/// on a failed load, which makes postValidate return early.
		/// </summary>
		private SingleNamespaceSchema replacementSchema;
		
		public XSDOverride() : 
				base()
		{
		}
		
		public virtual SchemaDocument getOriginalSchemaDocument()
		{
			return this.originalSchemaDocument;
		}
		
		/// <exception cref="global::net.sf.saxon.type.SchemaException">
		/// </exception>
		public override void prepareAttributes()
		{
			// Version 10 denotes XSD 1.0, where this element is reported as needing 1.1.
			if (this.getXSDSchema().getSchemaCompiler().getLanguageVersion() == 10)
			{
				this.error("The xs:override element requires XSD 1.1 to be enabled");
			}
			global::net.sf.saxon.om.AttributeCollection atts = this.getAttributeList();
			string[] allowed = new string[]{"id", "schemaLocation"};
			this.allowAttributes(atts, allowed);
			this.processId();
			string schemaURI = atts.getValue("", "schemaLocation");
			if (schemaURI == null)
			{
				this.missingAttribute("schemaLocation");
				this.error("Processing abandoned");
			}
			string baseURI = this.getBaseURI();
			global::net.sf.saxon.@event.PipelineConfiguration pipe = this.getSchemaNodeFactory().getPipelineConfiguration();
			SchemaCompiler compiler = this.getXSDSchema().getSchemaCompiler();
			// Resolves schemaLocation relative to this element's base URI.
			global::javax.xml.transform.Source source = SchemaReader.getSource(baseURI, schemaURI, pipe, null);
			if (source.getSystemId() == null)
			{
				throw new global::net.sf.saxon.type.SchemaException("The xsl:override/@schemaLocation resolves to a source with no known system ID");
			}
			if (source != null)
			{
				// Builds a recursion key from the target's system ID, the referring base URI and
				// the number Navigator.getNumberSimple gives this element, for example
				// a.xsd?referrer=b.xsd;index=2. The same document overridden from another
				// document, or by another override element, therefore gets a separate key.
				global::net.sf.saxon.tree.util.FastStringBuffer docKey = new global::net.sf.saxon.tree.util.FastStringBuffer(64);
				docKey.append(source.getSystemId());
				docKey.append("?referrer=");
				docKey.append(baseURI);
				docKey.append(";index=");
				docKey.append(global::net.sf.saxon.tree.util.Navigator.getNumberSimple(this, null) + "");
				string fullKey = docKey.ToString();
				// Meeting the same key again means this override is already being processed. The
				// element is left with null original and replacement schemas, so validate and
				// postValidate skip it.
				if (compiler.isBeingRead(fullKey))
				{
					this.replacementSchema = null;
					return;
				}
				else
				{
					compiler.setBeingRead(fullKey);
					// A document already loaded with this location and target namespace is
					// reported, and the override is abandoned with both schemas still null.
					if (compiler.getExistingSchemaDocument(schemaURI, this.getXSDSchema().getTargetNamespace()) != null)
					{
						this.error("Saxon can\'t handle overriding of a schema document that has already been loaded by a different route");
						return;
					}
					try
					{
						SchemaCompiler localSchemaCompiler = this.getSchemaNodeFactory().getSchemaCompiler();
						// Builds the overridden document with the node factory's local compiler,
						// passing this element along.
						SchemaDocument currentDocument = SchemaReader.buildSchemaDocument(source, localSchemaCompiler, pipe, this);
						this.originalSchemaDocument = currentDocument;
						this.originalSchema = currentDocument.getXSDSchema().getSchema();
						string targetNamespace = currentDocument.getXSDSchema().getTargetNamespace();
						// Target namespaces must match, except that a no-namespace document is
						// converted into this schema's namespace.
						if (!this.getSchema().getTargetNamespace().Equals(targetNamespace))
						{
							if (targetNamespace.Length == 0)
							{
								// The converted document replaces the loaded one, so both the
								// original schema and the later override transformation use the
								// converted components.
								this.originalSchemaDocument = currentDocument = localSchemaCompiler.doChameleonTransformation(currentDocument.getDocument().getRootNode(), this);
								this.originalSchema = currentDocument.getXSDSchema().getSchema();
								try
								{
									XSDSchema chameleonContent = currentDocument.getXSDSchema();
									chameleonContent.processAllAttributes();
									chameleonContent.validateSubtree(localSchemaCompiler);
								}
								catch (global::net.sf.saxon.type.SchemaException)
								{
									// Errors in the converted document are downgraded to a
									// warning, and the override still goes ahead with it.
									localSchemaCompiler.warning("The target of the xs:override is not a valid schema", this);
								}
							}
							else
							{
								this.error("The targetNamespace of the overridden schema document differs from that of the overriding schema document");
								// Clearing the original makes validate and postValidate return
								// early, although the replacement is still built below.
								this.originalSchema = null;
							}
						}
						// Rewrites the original document using this element's children, then
						// processes and validates the result to obtain the replacement components.
						SchemaDocument resDoc = localSchemaCompiler.doOverrideTransformation(currentDocument.getDocument().getRootNode(), this);
						XSDSchema transformedContent = resDoc.getXSDSchema();
						transformedContent.processAllAttributes();
						transformedContent.validateSubtree(localSchemaCompiler);
						this.replacementSchema = transformedContent.getSchema();
					}
					catch (global::net.sf.saxon.type.SchemaException serr)
					{
						// Only I/O failures are tolerated. An empty no-namespace schema becomes
						// the original, so validate still checks the children, while the
						// replacement stays null. Other schema errors propagate.
						if (serr.getException() is global::java.io.IOException)
						{
							this.warning("Failed to locate overridden schema document " + schemaURI);
							this.originalSchema = new SingleNamespaceSchema((global::com.weldelia.config.EnterpriseConfiguration) this.getConfiguration(), "");
						}
						else
						{
							throw;
						}
					}
				}
			}
		}
		
		public virtual SingleNamespaceSchema getReplacementSchema()
		{
			return this.replacementSchema;
		}
		
		public virtual SingleNamespaceSchema getOriginalSchema()
		{
			return this.originalSchema;
		}
		
		/// <exception cref="global::net.sf.saxon.type.SchemaException">
		/// </exception>
		public override void validate(SchemaCompiler compiler)
		{
			// Same version check as in prepareAttributes, but here it returns before any child is
			// checked.
			if (compiler.getLanguageVersion() == 10)
			{
				this.error("xs:override requires XML Schema 1.1 to be enabled");
				return ;
			}
			if (this.originalSchema == null)
			{
				return ;
			}
			// One name set per component kind. Complex and simple types share a set, so a
			// complexType and a simpleType with the same name also count as a duplicate.
			// HashSet.add returns false for a name already present, which triggers the error;
			// unnamed children are not checked.
			global::java.util.HashSet usedTypeNames = new global::java.util.HashSet();
			global::java.util.HashSet usedGroupNames = new global::java.util.HashSet();
			global::java.util.HashSet usedModelGroupNames = new global::java.util.HashSet();
			global::java.util.HashSet usedElementNames = new global::java.util.HashSet();
			global::java.util.HashSet usedAttributeNames = new global::java.util.HashSet();
			global::java.util.HashSet usedNotationNames = new global::java.util.HashSet();
			global::net.sf.saxon.tree.iter.AxisIterator kids = this.iterateAxis((byte) 3);
			global::net.sf.saxon.tree.linked.NodeImpl child;
			while ((child = ((global::net.sf.saxon.tree.linked.NodeImpl) kids.next())) != null)
			{
				string name;
				switch (child.getFingerprint())
				{
				
					case net.sf.saxon.om.StandardNames.XS_ANNOTATION: 
					{
						break;
					}
				
					case net.sf.saxon.om.StandardNames.XS_ATTRIBUTE: 
					{
						name = child.getAttributeValue("", "name");
						if ((name == null) || usedAttributeNames.@add(name))
						{
						}
						else
						{
							this.error("Attempting to override the same attribute declaration more than once");
						}
						break;
					}
				
					case net.sf.saxon.om.StandardNames.XS_ELEMENT: 
					{
						name = child.getAttributeValue("", "name");
						if ((name == null) || usedElementNames.@add(name))
						{
						}
						else
						{
							this.error("Attempting to override the same element declaration more than once");
						}
						break;
					}
				
					case net.sf.saxon.om.StandardNames.XS_ATTRIBUTE_GROUP: 
					{
						name = child.getAttributeValue("", "name");
						if ((name == null) || usedGroupNames.@add(name))
						{
						}
						else
						{
							this.error("Attempting to override the same attribute group more than once");
						}
						break;
					}
				
					case net.sf.saxon.om.StandardNames.XS_COMPLEX_TYPE: 
					case net.sf.saxon.om.StandardNames.XS_SIMPLE_TYPE: 
					{
						name = child.getAttributeValue("", "name");
						if ((name == null) || usedTypeNames.@add(name))
						{
						}
						else
						{
							this.error("Attempting to override the same type more than once");
						}
						break;
					}
				
					case net.sf.saxon.om.StandardNames.XS_GROUP: 
					{
						name = child.getAttributeValue("", "name");
						if ((name == null) || usedModelGroupNames.@add(name))
						{
						}
						else
						{
							this.error("Attempting to override the same named model group more than once");
						}
						break;
					}
				
					case net.sf.saxon.om.StandardNames.XS_NOTATION: 
					{
						name = child.getAttributeValue("", "name");
						if ((name == null) || usedNotationNames.@add(name))
						{
						}
						else
						{
							this.error("Attempting to override the same notation declaration more than once");
						}
						break;
					}
				
					default: 
					{
						// Any child kind not listed above is reported as illegal.
						this.illegalElement(child);
						break;
					}
				
				}
			}
		}
		
		/// <exception cref="global::net.sf.saxon.type.SchemaException">
		/// </exception>
		public override void postValidate(SchemaCompiler compiler)
		{
			// Without both schemas there is nothing to compare levels against and nothing to copy.
			if (this.originalSchema == null || this.replacementSchema == null)
			{
				return ;
			}
			// Each overriding component that has a same-named counterpart in the original schema
			// gets that counterpart's redefinition level plus one. An original at level 0 gives 1,
			// and overriding that result again gives 2. Components with no declaration or no
			// counterpart keep their level.
			global::net.sf.saxon.tree.iter.AxisIterator kids = this.iterateAxis((byte) 3);
			global::net.sf.saxon.tree.linked.NodeImpl child;
			while ((child = ((global::net.sf.saxon.tree.linked.NodeImpl) kids.next())) != null)
			{
				switch (child.getFingerprint())
				{
				
					case net.sf.saxon.om.StandardNames.XS_ATTRIBUTE: 
					{
						AttributeDecl ad = ((XSDAttribute) child).getAttributeDeclaration();
						if (ad == null)
						{
							break;
						}
						AttributeDecl originalAttributeDecl = this.originalSchema.getAttributeDecl(ad.getComponentName());
						if (originalAttributeDecl == null)
						{
							break;
						}
						ad.setRedefinitionLevel(originalAttributeDecl.getRedefinitionLevel() + 1);
						break;
					}
				
					case net.sf.saxon.om.StandardNames.XS_ATTRIBUTE_GROUP: 
					{
						AttributeGroupDecl ga = ((XSDAttributeGroup) child).getAttributeGroupDecl();
						if (ga == null)
						{
							break;
						}
						AttributeGroupDecl originalAttributeGroup = this.originalSchema.getAttributeGroup(ga.getAttributeGroupName());
						if (originalAttributeGroup == null)
						{
							break;
						}
						ga.setRedefinitionLevel(originalAttributeGroup.getRedefinitionLevel() + 1);
						break;
					}
				
					case net.sf.saxon.om.StandardNames.XS_COMPLEX_TYPE: 
					{
						UserComplexType ct = ((XSDComplexType) child).getComplexType();
						if (ct == null)
						{
							break;
						}
						global::net.sf.saxon.type.SchemaType originalType = this.originalSchema.getType(ct.getStructuredQName());
						if (originalType == null)
						{
							break;
						}
						ct.setRedefinitionLevel(originalType.getRedefinitionLevel() + 1);
						break;
					}
				
					case net.sf.saxon.om.StandardNames.XS_SIMPLE_TYPE: 
					{
						SimpleTypeDefinition sd;
						try
						{
							sd = ((XSDSimpleType) child).getSimpleTypeDefinition();
						}
						catch (global::net.sf.saxon.type.SchemaException se)
						{
							// A failure to build the simple type is reported and ends postValidate
							// at once. Later children get no level, and the replacement is not
							// copied.
							this.error(se.getMessage());
							return ;
						}
						if (sd == null)
						{
							break;
						}
						global::net.sf.saxon.type.SimpleType originalSimpleType = this.originalSchema.getSimpleType(sd.getStructuredQName());
						if (originalSimpleType == null)
						{
							break;
						}
						sd.setRedefinitionLevel(originalSimpleType.getRedefinitionLevel() + 1);
						break;
					}
				
					case net.sf.saxon.om.StandardNames.XS_ELEMENT: 
					{
						ElementDecl ed = ((XSDElement) child).getElementDeclaration();
						if (ed == null)
						{
							break;
						}
						ElementDecl originalElementDecl = this.originalSchema.getElementDecl(ed.getComponentName());
						if (originalElementDecl == null)
						{
							break;
						}
						ed.setRedefinitionLevel(originalElementDecl.getRedefinitionLevel() + 1);
						break;
					}
				
					case net.sf.saxon.om.StandardNames.XS_GROUP: 
					{
						ModelGroupDefinition gd = ((XSDGroup) child).getGroupDeclaration();
						if (gd == null)
						{
							break;
						}
						ModelGroupDefinition originalGroupDecl = this.originalSchema.getGroup(gd.getModelGroupName());
						if (originalGroupDecl == null)
						{
							break;
						}
						gd.setRedefinitionLevel(originalGroupDecl.getRedefinitionLevel() + 1);
						break;
					}
				
					case net.sf.saxon.om.StandardNames.XS_NOTATION: 
					{
						Notation ndef = ((XSDNotation) child).getNotation();
						if (ndef == null)
						{
							break;
						}
						Notation originalNotationDef = this.originalSchema.getNotation(ndef.getNotationName());
						if (originalNotationDef != null)
						{
							ndef.setRedefinitionLevel(originalNotationDef.getRedefinitionLevel() + 1);
						}
						break;
					}
				
				}
			}
			if (this.replacementSchema != null)
			{
				// Merges the replacement components into the schema that contains this element,
				// after the levels above have been set.
				this.replacementSchema.copyTo(this.getSchema(), compiler);
			}
		}
	}
}
