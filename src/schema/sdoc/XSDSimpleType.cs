/*
 * Builds a SimpleTypeDefinition from this schema element in three phases that run in order.
 * prepareAttributes names the definition and sets its final prohibitions. validate checks the
 * child content model and records the derivation method. postValidate either checks for
 * self-reference or, inside a redefine, puts the new type in place of the existing one. The
 * isRedefinition and foundRestriction flags carry findings from the earlier phases to
 * postValidate.
 */
using com.weldelia.config;
using com.weldelia.schema;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
namespace com.weldelia.schema.sdoc
{
	public class XSDSimpleType : SchemaElement
	{
		public XSDSimpleType()
		{
		}

		public virtual SimpleTypeDefinition getSimpleTypeDefinition()
		{
			return this.simpleTypeDef;
		}

		public override void prepareAttributes()
		{
			SingleNamespaceSchema xSDSchema = this.getSchema();
			this.isRedefinition = (base.getParent() is XSDRedefine);
			AttributeCollection attList = this.getAttributeList();
			// Top-level definitions may carry final, id and name, and must have name; local ones
			// may carry only id.
			if (this.isTopLevel())
			{
				string[] atts = new string[]
				{
					"final",
					"id",
					"name"
				};
				this.allowAttributes(attList, atts);
				this.requireAttribute(attList, "name");
			}
			else
			{
				string[] atts2 = new string[]
				{
					"id"
				};
				this.allowAttributes(attList, atts2);
			}
			string systemId = attList.getValue("", "name");
			this.simpleTypeDef = new SimpleTypeDefinition((EnterpriseConfiguration)this.getConfiguration());
			this.simpleTypeDef.setLocator(this);
			this.simpleTypeDef.setSchemaDocumentURI(base.getParent().getSystemId());
			base.processId();
			if (systemId != null)
			{
				int key;
				try
				{
					key = this.getNameCode(systemId, 1);
				}
				catch (SchemaException ex)
				{
					this.error(ex.getMessage());
					// An invalid name is reported and swapped for a fixed placeholder, so the
					// definition still gets a name code.
					systemId = "saxon-error-simpleType-name";
					key = this.getNameCode(systemId, 1);
				}
				this.simpleTypeDef.setNameCode(key);
				// The mask keeps the low 20 bits. A fingerprint already used for a type counts as
				// a duplicate only outside a redefine and above 1023.
				int localFingerprint = key & 1048575;
				if (!this.isRedefinition && xSDSchema.getSchemaType(localFingerprint) != null && localFingerprint > 1023)
				{
					this.duplicate("type", systemId);
				}
			}
			else
			{
				// Anonymous types get a generated code and are added to the schema at once; named
				// ones are not added here.
				int key = base.allocateAnonymousTypeCode();
				this.simpleTypeDef.setNameCode(key);
				xSDSchema.addType(this.simpleTypeDef);
			}
			string finalAtt = attList.getValue("", "final");
			if (finalAtt == null)
			{
				this.simpleTypeDef.setFinalProhibitions(this.getXSDSchema().getFinalDefault());
				return;
			}
			int finalValue = base.parseFinalOrBlock("final", finalAtt, 15);
			this.simpleTypeDef.setFinalProhibitions(finalValue);
		}

		public override void validate(SchemaCompiler compiler)
		{
			// By the static tables, state 0 allows an optional 578 child (to state 2), then one of
			// 602, 624 or 616 (to state 1, the only final state). For example, children 578 then
			// 616 run 0 to 2 to 1 and pass, while 578 alone stops in state 2.
			base.checkContentModel(XSDSimpleType.stateTerms, XSDSimpleType.stateTargets, false);
			AxisIterator iter = base.iterateAxis(3);
			while (true)
			{
				NodeInfo node = iter.next();
				if (node == null)
				{
					break;
				}
				// Each matching child overwrites the derivation method, so the last one wins. Only
				// 616 sets foundRestriction.
				int av = node.getFingerprint();
				if (av == 602)
				{
					this.simpleTypeDef.setDerivationMethod(8);
				}
				else if (av == 616)
				{
					this.foundRestriction = true;
					this.simpleTypeDef.setDerivationMethod(1);
				}
				else if (av == 624)
				{
					this.simpleTypeDef.setDerivationMethod(4);
				}
			}
		}

		protected internal override bool isFinalState(int state)
		{
			return state == 1;
		}

		public override void postValidate(SchemaCompiler compiler)
		{
			if (this.isRedefinition)
			{
				SingleNamespaceSchema externalSchema = ((XSDRedefine)base.getParent()).getExternalSchema();
				SingleNamespaceSchema redefinedSchema = ((XSDRedefine)base.getParent()).getRedefinedSchema();
				// A missing external or redefined schema ends the check without an error here.
				if (externalSchema == null || redefinedSchema == null)
				{
					return;
				}
				if (!this.foundRestriction)
				{
					this.error("A redefined simple type must be a restriction");
					return;
				}
				// A redefinition must use the type it redefines as its base, so the two
				// fingerprints must match.
				if (this.simpleTypeDef.getBaseTypeFingerprint() != this.simpleTypeDef.getFingerprint())
				{
					this.error("A redefined simple type must be based on the type with the same name");
					return;
				}
				SimpleType existingType = externalSchema.getSimpleType(this.simpleTypeDef.getFingerprint());
				if (existingType == null)
				{
					this.error("Cannot redefine the simple type " + this.simpleTypeDef.getDescription() + " because it is not present in the redefined schema");
					return;
				}
				if (!(existingType is UserSimpleType))
				{
					this.error("Cannot redefine a built-in simple type (" + this.simpleTypeDef.getDescription() + ')');
					return;
				}
				if (!((XSDRedefine)base.getParent()).getExternalSchemaDocumentURI().Equals(((UserSimpleType)existingType).getSchemaDocumentURI()))
				{
					compiler.warning("The redefined simple type was found, but not in the schema document referenced by the schemaLocation attribute of the containing <xs:redefine> element. This is not allowed by the XSD specification. However, Saxon does not currently enforce this rule.", this);
				}
				// Redefining a type at level 0 gives level 1.
				this.simpleTypeDef.setRedefinitionLevel(existingType.getRedefinitionLevel() + 1);
				// The existing type is renamed in place to localName, '_' and this definition's
				// hash code, for example "size_12345". The new definition's base is then pointed
				// at that name, and both are added to the redefined schema.
				UserSimpleType copiedType = (UserSimpleType)existingType;
				string targetNamespace = this.getXSDSchema().getTargetNamespace();
				NamePool pool = this.getNamePool();
				string localName = pool.getLocalName(this.simpleTypeDef.getFingerprint());
				string prefix = pool.getPrefix(this.simpleTypeDef.getNameCode());
				string newName = localName + '_' + this.simpleTypeDef.GetHashCode();
				int nameCode = pool.allocate(prefix, targetNamespace, newName);
				copiedType.setNameCode(nameCode);
				TypeReference baseTypeRef = new TypeReference(nameCode & 1048575, this.simpleTypeDef.getConfiguration(), this);
				this.simpleTypeDef.setBaseTypeReference(baseTypeRef);
				redefinedSchema.addType(copiedType);
				redefinedSchema.addType(this.simpleTypeDef);
			}
			else
			{
				int myFingerprint = this.simpleTypeDef.getFingerprint();
				// A fingerprint of -1 is left out, so definitions without one are never flagged.
				if (myFingerprint != -1 && myFingerprint == this.simpleTypeDef.getBaseTypeFingerprint())
				{
					this.error("A simple type must not be based on itself");
				}
				// A type nested in a list or union takes its grandparent's definition as its
				// context component; the cast fails unless that grandparent is an XSDSimpleType.
				if (base.getParent() is XSDList || base.getParent() is XSDUnion)
				{
					this.simpleTypeDef.setContextComponent(((XSDSimpleType)base.getParent().getParent()).getSimpleTypeDefinition());
				}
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

		private bool isRedefinition;

		private SimpleTypeDefinition simpleTypeDef;

		internal bool foundRestriction;

		private static readonly int[] state0terms;

		private static readonly int[] state0targets;

		private static readonly int[] state1terms;

		private static readonly int[] state1targets;

		private static readonly int[] state2terms;

		private static readonly int[] state2targets;

		private static readonly int[][] stateTerms;

		private static readonly int[][] stateTargets;
	}
}
