/*
 * Compiles an xs:override element in three phases that the schema compiler calls in turn.
 * prepareAttributes loads the referenced schema document and keeps it as the original schema. It
 * then applies this element's children to that document to build a replacement schema. validate
 * rejects repeated names among the overriding children, and postValidate sets redefinition levels,
 * merges the replacement into this element's schema and warns about children that matched nothing.
 * The later phases depend on the fields set in prepareAttributes and skip their work when those
 * fields are null.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using com.weldelia.config;
using com.weldelia.schema;
using java.io;
using java.util;
using net.sf.saxon.@event;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.linked;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;

namespace com.weldelia.schema.sdoc
{
	public class XSDOverride : SchemaElement
	{
		/// <summary>
		/// The schema built from the overridden document, or from its chameleon-transformed form
		/// when that document has no target namespace. It is null after a namespace clash or when
		/// no source is found, and an empty schema after an IOException.
		/// </summary>
		private SingleNamespaceSchema originalSchema;

		/// <summary>
		/// The loaded overridden document, re-pointed to the transformed document when a chameleon
		/// transformation is applied.
		/// </summary>
		private SchemaDocument originalSchemaDocument;

		/// <summary>
		/// The schema that results from applying this override to the original document. It is null
		/// when the same override is already being read or when loading failed.
		/// </summary>
		private SingleNamespaceSchema replacementSchema;

		[EditorBrowsable(EditorBrowsableState.Never)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StaticInitHook()
		{
		}

		public virtual SchemaDocument getOriginalSchemaDocument()
		{
			return originalSchemaDocument;
		}

		/// <summary>
		/// Resolves schemaLocation against the base URI and stops if that document is already
		/// loaded or being read through this same override. Otherwise it builds the document,
		/// aligns its target namespace and runs the override transformation, and this fills all
		/// three fields.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void prepareAttributes()
		{
			// The same version test is repeated in validate.
			if (getXSDSchema().getSchemaCompiler().getLanguageVersion() == 10)
			{
				error("The xs:override element requires XSD 1.1 to be enabled");
			}
			AttributeCollection attributeList = getAttributeList();
			string[] permittedAttributes = new string[2]
			{
				"id",
				"schemaLocation"
			};
			allowAttributes(attributeList, permittedAttributes);
			processId();
			// A missing value is reported twice, once as a missing attribute and once as abandoned
			// processing.
			string value = attributeList.getValue("", "schemaLocation");
			if (value == null)
			{
				missingAttribute("schemaLocation");
				error("Processing abandoned");
			}
			string baseURI = ((ElementImpl)this).getBaseURI();
			PipelineConfiguration pipelineConfiguration = getSchemaNodeFactory().getPipelineConfiguration();
			SchemaCompiler schemaCompiler = getXSDSchema().getSchemaCompiler();
			// When no source is found, nothing is loaded and the fields stay as they were, so both
			// later phases do nothing.
			javax.xml.transform.Source source = SchemaReader.getSource(baseURI, value, pipelineConfiguration, null);
			if (source != null)
			{
				// The key joins the resolved system id, the referring base URI and this element's
				// number from Navigator. For example, "b.xsd" referred from "main.xsd" with number
				// 2 gives "b.xsd?referrer=main.xsd;index=2". The key is therefore distinct for
				// each overriding element.
				FastStringBuffer fastStringBuffer = new FastStringBuffer(64);
				fastStringBuffer.append(source.getSystemId());
				fastStringBuffer.append("?referrer=");
				fastStringBuffer.append(baseURI);
				fastStringBuffer.append(";index=" + Navigator.getNumberSimple(this, null));
				string text = fastStringBuffer.toString();
				// Reaching the same key again means a loop back to this override, so the override
				// is dropped and postValidate will skip.
				if (schemaCompiler.isBeingRead(text))
				{
					replacementSchema = null;
					return;
				}
				schemaCompiler.setBeingRead(text);
				// The lookup uses the unresolved schemaLocation text and this schema's target
				// namespace. A match is refused because the document is already loaded by another
				// route.
				if (schemaCompiler.getExistingSchemaDocument(value, getXSDSchema().getTargetNamespace()) != null)
				{
					error("Saxon can't handle overriding of a schema document that has already been loaded by a different route");
					return;
				}
				try
				{
					SchemaCompiler schemaCompiler2 = getSchemaNodeFactory().getSchemaCompiler();
					SchemaDocument schemaDocument = SchemaReader.buildSchemaDocument(source, schemaCompiler2, pipelineConfiguration, this);
					originalSchemaDocument = schemaDocument;
					originalSchema = schemaDocument.getXSDSchema().getSchema();
					string targetNamespace = schemaDocument.getXSDSchema().getTargetNamespace();
					// A differing namespace is allowed only when the overridden document has none.
					// Such a document is rebuilt into this namespace, and any other namespace is
					// an error.
					if (!getSchema().getTargetNamespace().Equals(targetNamespace))
					{
						if (targetNamespace.Length == 0)
						{
							schemaDocument = schemaCompiler2.doChameleonTransformation(schemaDocument.getDocument(), this);
							originalSchemaDocument = schemaDocument;
							originalSchema = schemaDocument.getXSDSchema().getSchema();
							// A failure here is only a warning, and the override transformation
							// below still runs on the transformed document.
							try
							{
								XSDSchema xSDSchema = schemaDocument.getXSDSchema();
								xSDSchema.processAllAttributes();
								xSDSchema.validateSubtree(schemaCompiler2);
							}
							catch (SchemaException)
							{
								schemaCompiler2.warning("The target of the xs:override is not a valid schema", this);
							}
						}
						else
						{
							error("The targetNamespace of the overridden schema document differs from that of the overriding schema document");
							// The override transformation below still runs. The null original
							// makes validate and postValidate skip, so the replacement is never
							// merged.
							originalSchema = null;
						}
					}
					// The attributes of the transformed document are processed before its subtree
					// is validated, and only then is its schema kept as the replacement.
					SchemaDocument schemaDocument2 = schemaCompiler2.doOverrideTransformation(schemaDocument.getDocument(), this);
					XSDSchema xSDSchema2 = schemaDocument2.getXSDSchema();
					xSDSchema2.processAllAttributes();
					xSDSchema2.validateSubtree(schemaCompiler2);
					replacementSchema = xSDSchema2.getSchema();
				}
				catch (SchemaException ex)
				{
					// A failure to read the document becomes a warning. The empty schema lets
					// validate still check the children, while the null replacement makes
					// postValidate skip. Every other failure is rethrown.
					System.Exception innerException = ex.getException();
					if (innerException is IOException)
					{
						warning("Failed to locate overridden schema document " + value);
						originalSchema = new SingleNamespaceSchema((EnterpriseConfiguration)getConfiguration(), "");
					}
					else
					{
						throw;
					}
				}
			}
		}

		public virtual SingleNamespaceSchema getReplacementSchema()
		{
			return replacementSchema;
		}

		public virtual SingleNamespaceSchema getOriginalSchema()
		{
			return originalSchema;
		}

		/// <summary>
		/// Walks the children and keeps one set of names per kind of component. A second child with
		/// the same name as an earlier one of that kind is an error, while children without a name
		/// are never compared.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void validate(SchemaCompiler compiler)
		{
			if (compiler.getLanguageVersion() == 10)
			{
				error("xs:override requires XML Schema 1.1 to be enabled");
				return;
			}
			if (originalSchema == null)
			{
				return;
			}
			HashSet hashSet = new HashSet();
			HashSet hashSet2 = new HashSet();
			HashSet hashSet3 = new HashSet();
			HashSet hashSet4 = new HashSet();
			HashSet hashSet5 = new HashSet();
			HashSet hashSet6 = new HashSet();
			AxisIterator axisIterator = iterateAxis(3);
			NodeInfo nodeInfo;
			while ((nodeInfo = axisIterator.next()) != null)
			{
				switch (nodeInfo.getFingerprint())
				{
				// Children of this kind are accepted without any check.
				case 578:
					break;
				case 584:
				{
					string attributeValue5 = nodeInfo.getAttributeValue("", "name");
					// java.util.HashSet.add returns false when the name is already present. For
					// example, a second child named "price" of this kind fails the add and reports
					// an error.
					if (attributeValue5 == null || hashSet5.add(attributeValue5))
					{
						break;
					}
					error("Attempting to override the same attribute declaration more than once");
					break;
				}
				case 591:
				{
					string attributeValue2 = nodeInfo.getAttributeValue("", "name");
					if (attributeValue2 == null || hashSet4.add(attributeValue2))
					{
						break;
					}
					error("Attempting to override the same element declaration more than once");
					break;
				}
				case 585:
				{
					string attributeValue3 = nodeInfo.getAttributeValue("", "name");
					if (attributeValue3 == null || hashSet2.add(attributeValue3))
					{
						break;
					}
					error("Attempting to override the same attribute group more than once");
					break;
				}
				case 588:
				// These two kinds share one set, so a simple type and a complex type with the same
				// name count as a duplicate.
				case 621:
				{
					string attributeValue = nodeInfo.getAttributeValue("", "name");
					if (attributeValue == null || hashSet.add(attributeValue))
					{
						break;
					}
					error("Attempting to override the same type more than once");
					break;
				}
				case 596:
				{
					string attributeValue6 = nodeInfo.getAttributeValue("", "name");
					if (attributeValue6 == null || hashSet3.add(attributeValue6))
					{
						break;
					}
					error("Attempting to override the same named model group more than once");
					break;
				}
				case 611:
				{
					string attributeValue4 = nodeInfo.getAttributeValue("", "name");
					if (attributeValue4 == null || hashSet6.add(attributeValue4))
					{
						break;
					}
					error("Attempting to override the same notation declaration more than once");
					break;
				}
				// Any child kind not listed above is rejected.
				default:
				{
					illegalElement(nodeInfo);
					break;
				}
				}
			}
		}

		/// <summary>
		/// Runs three steps in order. First, each overriding component whose fingerprint exists in
		/// the original schema gets a redefinition level one higher than the original's. Next, the
		/// replacement schema is merged into this element's schema. Last, each overriding component
		/// still missing from the merged schema is reported by a warning.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void postValidate(SchemaCompiler compiler)
		{
			// A null field means loading failed, the namespaces clashed or a loop was found, so
			// there is nothing to level or merge.
			if (originalSchema == null || replacementSchema == null)
			{
				return;
			}
			AxisIterator axisIterator = iterateAxis(3);
			NodeInfo nodeInfo;
			while ((nodeInfo = axisIterator.next()) != null)
			{
				switch (nodeInfo.getFingerprint())
				{
				case 584:
				{
					AttributeDecl attributeDeclaration = ((XSDAttribute)nodeInfo).getAttributeDeclaration();
					if (attributeDeclaration == null)
					{
						break;
					}
					// The lookup is by fingerprint. For example, an original at level 0 gives
					// level 1, and overriding a component already at level 1 gives level 2. With
					// no match, the level is left unchanged.
					AttributeDecl attributeDecl = originalSchema.getAttributeDecl(attributeDeclaration.getFingerprint());
					if (attributeDecl != null)
					{
						attributeDeclaration.setRedefinitionLevel(attributeDecl.getRedefinitionLevel() + 1);
					}
					break;
				}
				case 591:
				{
					ElementDecl elementDeclaration = ((XSDElement)nodeInfo).getElementDeclaration();
					if (elementDeclaration == null)
					{
						break;
					}
					ElementDecl elementDecl = originalSchema.getElementDecl(elementDeclaration.getFingerprint());
					if (elementDecl != null)
					{
						elementDeclaration.setRedefinitionLevel(elementDecl.getRedefinitionLevel() + 1);
					}
					break;
				}
				case 585:
				{
					AttributeGroupDecl attributeGroupDecl = ((XSDAttributeGroup)nodeInfo).getAttributeGroupDecl();
					if (attributeGroupDecl == null)
					{
						break;
					}
					AttributeGroupDecl attributeGroup = originalSchema.getAttributeGroup(attributeGroupDecl.getFingerprint());
					if (attributeGroup != null)
					{
						attributeGroupDecl.setRedefinitionLevel(attributeGroup.getRedefinitionLevel() + 1);
					}
					break;
				}
				case 621:
				{
					SimpleTypeDefinition simpleTypeDefinition;
					try
					{
						simpleTypeDefinition = ((XSDSimpleType)nodeInfo).getSimpleTypeDefinition();
					}
					catch (SchemaException ex)
					{
						// The error ends the whole method, so the merge and the warning pass are
						// skipped too.
						error(ex.getMessage());
						return;
					}
					if (simpleTypeDefinition == null)
					{
						break;
					}
					SimpleType simpleType = originalSchema.getSimpleType(simpleTypeDefinition.getFingerprint());
					if (simpleType != null)
					{
						simpleTypeDefinition.setRedefinitionLevel(simpleType.getRedefinitionLevel() + 1);
					}
					break;
				}
				case 596:
				{
					ModelGroupDefinition groupDeclaration = ((XSDGroup)nodeInfo).getGroupDeclaration();
					if (groupDeclaration == null)
					{
						break;
					}
					ModelGroupDefinition group = originalSchema.getGroup(groupDeclaration.getFingerprint());
					if (group != null)
					{
						groupDeclaration.setRedefinitionLevel(group.getRedefinitionLevel() + 1);
					}
					break;
				}
				case 611:
				{
					Notation notation = ((XSDNotation)nodeInfo).getNotation();
					if (notation == null)
					{
						break;
					}
					Notation notation2 = originalSchema.getNotation(notation.getFingerprint());
					if (notation2 != null)
					{
						notation.setRedefinitionLevel(notation2.getRedefinitionLevel() + 1);
					}
					break;
				}
				case 588:
				{
					UserComplexType complexType = ((XSDComplexType)nodeInfo).getComplexType();
					if (complexType == null)
					{
						break;
					}
					int fingerprint = complexType.getFingerprint();
					SchemaType schemaType = originalSchema.getType(fingerprint);
					if (schemaType != null)
					{
						complexType.setRedefinitionLevel(schemaType.getRedefinitionLevel() + 1);
					}
					break;
				}
				}
			}
			if (replacementSchema != null)
			{
				// The merge must come before the second pass, which looks components up in this
				// element's schema rather than in the original.
				replacementSchema.copyTo(getSchema(), compiler);
			}
			// The second pass iterates the same axis again, now checking against the merged
			// schema.
			axisIterator = iterateAxis(3);
			SingleNamespaceSchema schema = getSchema();
			while ((nodeInfo = axisIterator.next()) != null)
			{
				switch (nodeInfo.getFingerprint())
				{
				case 584:
				{
					AttributeDecl attributeDeclaration2 = ((XSDAttribute)nodeInfo).getAttributeDeclaration();
					if (attributeDeclaration2 != null)
					{
						AttributeDecl attributeDecl2 = schema.getAttributeDecl(attributeDeclaration2.getFingerprint());
						if (attributeDecl2 == null)
						{
							warning("The attribute declaration " + attributeDeclaration2.getName() + " is ignored, because it does not override anything in the target schema");
						}
					}
					break;
				}
				case 591:
				{
					ElementDecl elementDeclaration2 = ((XSDElement)nodeInfo).getElementDeclaration();
					if (elementDeclaration2 != null)
					{
						ElementDecl elementDecl2 = schema.getElementDecl(elementDeclaration2.getFingerprint());
						if (elementDecl2 == null)
						{
							warning("The element declaration " + elementDeclaration2.getName() + " is ignored, because it does not override anything in the target schema");
						}
					}
					break;
				}
				case 585:
				{
					AttributeGroupDecl attributeGroupDecl2 = ((XSDAttributeGroup)nodeInfo).getAttributeGroupDecl();
					if (attributeGroupDecl2 != null)
					{
						AttributeGroupDecl attributeGroup2 = schema.getAttributeGroup(attributeGroupDecl2.getFingerprint());
						if (attributeGroup2 == null)
						{
							warning("The attribute group " + attributeGroupDecl2.getName() + " is ignored, because it does not override anything in the target schema");
						}
					}
					break;
				}
				case 621:
				{
					SimpleTypeDefinition simpleTypeDefinition2;
					try
					{
						simpleTypeDefinition2 = ((XSDSimpleType)nodeInfo).getSimpleTypeDefinition();
					}
					catch (SchemaException ex3)
					{
						error(ex3.getMessage());
						// Returning here also skips the warnings for any remaining children.
						return;
					}
					if (simpleTypeDefinition2 != null)
					{
						int fingerprint2 = simpleTypeDefinition2.getFingerprint();
						SimpleType simpleType2 = schema.getSimpleType(fingerprint2);
						if (simpleType2 == null)
						{
							warning("The simple type " + simpleTypeDefinition2.getName() + " is ignored, because it does not override anything in the target schema");
						}
					}
					break;
				}
				case 596:
				{
					ModelGroupDefinition groupDeclaration2 = ((XSDGroup)nodeInfo).getGroupDeclaration();
					if (groupDeclaration2 != null)
					{
						ModelGroupDefinition group2 = schema.getGroup(groupDeclaration2.getFingerprint());
						if (group2 == null)
						{
							warning("The model group definition " + groupDeclaration2.getName() + " is ignored, because it does not override anything in the target schema");
						}
					}
					break;
				}
				case 611:
				{
					Notation notation3 = ((XSDNotation)nodeInfo).getNotation();
					if (notation3 != null)
					{
						Notation notation4 = schema.getNotation(notation3.getFingerprint());
						if (notation4 == null)
						{
							warning("The notation declaration " + notation3.getName() + " is ignored, because it does not override anything in the target schema");
						}
					}
					break;
				}
				case 588:
				{
					UserComplexType complexType2 = ((XSDComplexType)nodeInfo).getComplexType();
					if (complexType2 != null)
					{
						int fingerprint3 = complexType2.getFingerprint();
						SchemaType type2 = schema.getType(fingerprint3);
						if (type2 == null)
						{
							warning("The complex type " + complexType2.getName() + " is ignored, because it does not override anything in the target schema");
						}
					}
					break;
				}
				}
			}
		}

		static XSDOverride()
		{
			SchemaElement.NoOperation();
		}
	}
}
