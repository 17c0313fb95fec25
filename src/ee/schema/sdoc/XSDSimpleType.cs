/*
 * Compiles an xs:simpleType element into a SimpleTypeDefinition. prepareAttributes checks the
 * allowed attributes and names the definition; an anonymous definition gets an allocated name and
 * is added to the schema at once. It also reports a duplicate named type and sets the final
 * prohibitions. validate checks the children against the state tables, takes the derivation method
 * from the list, restriction or union child and sets foundRestriction, which postValidate reads,
 * so validate must run first. In a redefine, postValidate renames the existing type and makes it
 * the base of the new definition; otherwise it rejects self-derivation and sets the context
 * component of a type nested in a list or union.
 */
using com.weldelia.config;
using com.weldelia.ee.schema;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.linked;
using net.sf.saxon.type;

namespace com.weldelia.ee.schema.sdoc
{
	/// <summary>
	/// Element representing an xs:simpleType element in the XSD schema document.
	/// </summary>
	public class XSDSimpleType : SchemaElement
	{
		/// <summary>
		/// True when the parent is XSDRedefine; it disables the duplicate-name check and selects
		/// the redefinition branch in postValidate.
		/// </summary>
		private bool isRedefinition;

		/// <summary>
		/// Built by prepareAttributes; XSDSimpleContentRestriction and nested XSDSimpleType
		/// elements read it through getSimpleTypeDefinition.
		/// </summary>
		private SimpleTypeDefinition simpleTypeDef;

		/// <summary>
		/// Set by validate when a restriction child is seen; postValidate requires it for a
		/// redefinition.
		/// </summary>
		internal bool foundRestriction;

		/// <summary>
		/// Laid out as in XSDSimpleContentRestriction: parallel term and target arrays for each of
		/// the states 0 to 2.
		/// </summary>
		private static int[] state0terms;

		private static int[] state0targets;

		private static int[] state1terms;

		private static int[] state1targets;

		private static int[] state2terms;

		private static int[] state2targets;

		private static int[][] stateTerms;

		private static int[][] stateTargets;

		public virtual SimpleTypeDefinition getSimpleTypeDefinition()
		{
			return this.simpleTypeDef;
		}

		public XSDSimpleType()
		{
		}

		public override void prepareAttributes()
		{
			SingleNamespaceSchema schema = this.getSchema();
			this.isRedefinition = (this.getParent() is XSDRedefine);
			AttributeCollection attributeCollection = this.getAttributeList();
			string[] allowedAttributes;
			// A top-level type may carry final, id and name, and name is required; a local type
			// may carry only id.
			if (this.isTopLevel())
			{
				allowedAttributes = new string[]
				{
					"final",
					"id",
					"name"
				};
				this.allowAttributes(attributeCollection, allowedAttributes);
				this.requireAttribute(attributeCollection, "name");
			}
			else
			{
				allowedAttributes = new string[]
				{
					"id"
				};
				this.allowAttributes(attributeCollection, allowedAttributes);
			}
			string value = attributeCollection.getValue("", "name");
			this.simpleTypeDef = new SimpleTypeDefinition((EnterpriseConfiguration)this.getConfiguration());
			this.simpleTypeDef.setLocator(this);
			this.simpleTypeDef.setSchemaDocumentURI(this.getParent().getSystemId());
			this.processId();
			int fingerprint;
			if (value != null)
			{
				StructuredQName typeName;
				try
				{
					typeName = this.getComponentName(value, 1);
				}
				catch (SchemaException ex)
				{
					this.error(ex.getMessage());
					// An unresolvable name is reported and replaced by ERROR_QNAME, so the
					// definition still gets a name and fingerprint.
					typeName = StandardNames.ERROR_QNAME;
				}
				fingerprint = this.getNamePool().allocateFingerprint(typeName.getURI(), typeName.getLocalPart());
				this.simpleTypeDef.setTypeName(typeName, fingerprint);
				// The clash is reported only outside a redefine, when a type of that name is
				// already in the schema and the fingerprint is above 1023; named types are not
				// added to the schema here.
				if (!this.isRedefinition && schema.getSchemaType(this.simpleTypeDef.getStructuredQName()) != null && fingerprint > 1023)
				{
					this.duplicate("type", value);
				}
			}
			else
			{
				// An anonymous type is added to the schema immediately under its allocated name.
				NodeName nodeName = this.allocateAnonymousTypeCode();
				this.simpleTypeDef.setTypeName(nodeName.getStructuredQName(), nodeName.getFingerprint());
				schema.addType(this.simpleTypeDef);
			}
			string finalValue = attributeCollection.getValue("", "final");
			// Without a final attribute the schema's finalDefault applies; otherwise the
			// fingerprint variable is reused to hold the parsed final value.
			if (finalValue == null)
			{
				this.simpleTypeDef.setFinalProhibitions(this.getXSDSchema().getFinalDefault());
			}
			else
			{
				fingerprint = this.parseFinalOrBlock("final", finalValue, 15);
				this.simpleTypeDef.setFinalProhibitions(fingerprint);
			}
		}

		public override void validate(SchemaCompiler compiler)
		{
			this.checkContentModel(XSDSimpleType.stateTerms, XSDSimpleType.stateTargets, false);
			AxisIterator axisIterator = this.iterateAxis(3);
			while (true)
			{
				NodeImpl nodeImpl = (NodeImpl)axisIterator.next();
				if (nodeImpl == null)
				{
					break;
				}
				int fingerprint = nodeImpl.getFingerprint();
				// The derivation method follows the single derivation child: list, restriction or union.
				switch (fingerprint)
				{
				case StandardNames.XS_LIST:
					this.simpleTypeDef.setDerivationMethod(SchemaType.DERIVATION_LIST);
					break;
				case StandardNames.XS_RESTRICTION:
					this.foundRestriction = true;
					this.simpleTypeDef.setDerivationMethod(SchemaType.DERIVATION_RESTRICTION);
					break;
				case StandardNames.XS_UNION:
					this.simpleTypeDef.setDerivationMethod(SchemaType.DERIVATION_UNION);
					break;
				}
			}
		}

		/// <summary>
		/// Only state 1 accepts: exactly one of the terms 602, 624 or 616 must appear, optionally
		/// after 578, and nothing may follow.
		/// </summary>
		protected internal override bool isFinalState(int state)
		{
			return state == 1;
		}

		public override void postValidate(SchemaCompiler compiler)
		{
			if (this.isRedefinition)
			{
				XSDRedefine redefine = (XSDRedefine)this.getParent();
				SingleNamespaceSchema externalSchema = redefine.getExternalSchema();
				SingleNamespaceSchema redefinedSchema = redefine.getRedefinedSchema();
				// Without both schemas from the redefine, nothing is checked or changed.
				if (externalSchema == null || redefinedSchema == null)
				{
					return;
				}
				if (!this.foundRestriction)
				{
					this.error("A redefined simple type must be a restriction");
					return;
				}
				// A redefinition must name itself as its base; this is checked before the old type
				// is renamed below.
				if (this.simpleTypeDef.getBaseTypeFingerprint() != this.simpleTypeDef.getFingerprint())
				{
					this.error("A redefined simple type must be based on the type with the same name");
					return;
				}
				SimpleType simpleType = externalSchema.getSimpleType(this.simpleTypeDef.getStructuredQName());
				if (simpleType == null)
				{
					this.error("Cannot redefine the simple type " + this.simpleTypeDef.getDescription() + " because it is not present in the redefined schema");
					return;
				}
				if (!(simpleType is UserSimpleType))
				{
					this.error("Cannot redefine a built-in simple type (" + this.simpleTypeDef.getDescription() + ')');
					return;
				}
				// A type found in a different schema document causes only a warning.
				if (!redefine.getExternalSchemaDocumentURI().Equals(((UserSimpleType)simpleType).getSchemaDocumentURI()))
				{
					compiler.warning("The redefined simple type was found, but not in the schema document referenced by the schemaLocation attribute of the containing <xs:redefine> element. This is not allowed by the XSD specification. However, Saxon does not currently enforce this rule.", this);
				}
				// The new definition sits one redefinition level above the type it replaces.
				this.simpleTypeDef.setRedefinitionLevel(simpleType.getRedefinitionLevel() + 1);
				UserSimpleType userSimpleType = (UserSimpleType)simpleType;
				string targetNamespace = this.getXSDSchema().getTargetNamespace();
				NamePool namePool = this.getNamePool();
				string name = this.simpleTypeDef.getName();
				string prefix = this.simpleTypeDef.getStructuredQName().getPrefix();
				// The old type gets a new local name made of the name, '_' and this definition's
				// hash code, e.g. size becomes size_ plus that number. The new definition then
				// takes that renamed type as its base, and both are added to the redefined schema.
				string localPart = name + '_' + this.simpleTypeDef.GetHashCode();
				int fingerprint = namePool.allocateFingerprint(targetNamespace, localPart);
				userSimpleType.setTypeName(new StructuredQName(prefix, targetNamespace, localPart), fingerprint);
				TypeReference baseTypeReference = new TypeReference(fingerprint, this.simpleTypeDef.getConfiguration(), this);
				this.simpleTypeDef.setBaseTypeReference(baseTypeReference);
				redefinedSchema.addType(userSimpleType);
				redefinedSchema.addType(this.simpleTypeDef);
				return;
			}
			int typeFingerprint = this.simpleTypeDef.getFingerprint();
			// A fingerprint of -1 is left out of the self-derivation check.
			if (typeFingerprint != -1 && typeFingerprint == this.simpleTypeDef.getBaseTypeFingerprint())
			{
				this.error("A simple type must not be based on itself");
			}
			if (this.getParent() is XSDList || this.getParent() is XSDUnion)
			{
				// The context is the definition two levels up; the cast requires that grandparent
				// to be an XSDSimpleType.
				this.simpleTypeDef.setContextComponent(((XSDSimpleType)this.getParent().getParent()).getSimpleTypeDefinition());
			}
		}

		static XSDSimpleType()
		{
			XSDSimpleType.state0terms = new int[]
			{
				602,
				624,
				616,
				578
			};
			XSDSimpleType.state0targets = new int[]
			{
				1,
				1,
				1,
				2
			};
			// Empty arrays: once state 1 is reached, no further child is accepted.
			XSDSimpleType.state1terms = new int[0];
			XSDSimpleType.state1targets = new int[0];
			XSDSimpleType.state2terms = new int[]
			{
				602,
				624,
				616
			};
			XSDSimpleType.state2targets = new int[]
			{
				1,
				1,
				1
			};
			XSDSimpleType.stateTerms = new int[][]
			{
				XSDSimpleType.state0terms,
				XSDSimpleType.state1terms,
				XSDSimpleType.state2terms
			};
			XSDSimpleType.stateTargets = new int[][]
			{
				XSDSimpleType.state0targets,
				XSDSimpleType.state1targets,
				XSDSimpleType.state2targets
			};
		}
	}
}
