/*
 * Handles a model group element that takes one of two forms, chosen by prepareAttributes. At the
 * top level it builds a named ModelGroupDefinition. In any other position it builds a
 * ModelGroupParticle that refers to a group by ref and carries occurrence bounds.
 * prepareAttributes has to run before validate, which relies on foundMinOccurs, foundMaxOccurs and
 * modelGroupParticle to check the children. postValidate fills a definition with the particles of
 * its compositor children. When the parent is a redefine element, postValidate also links the new
 * definition to the group it replaces, and patchUpSelfReferences renames the one permitted
 * reference the group makes to itself.
 */
using com.weldelia.schema.sdoc;
using System;
using net.sf.saxon.type;
using IKVM.Attributes;

#pragma warning disable 1591

namespace com.weldelia.schema.sdoc
{
	public class XSDGroup : SchemaElement
	{
		private ModelGroupDefinition groupDeclaration;

		private ModelGroupParticle modelGroupParticle;

		/// <summary>
		/// Set by prepareAttributes only for the reference form, so validate can reject an "all"
		/// child (fingerprint 576) when minOccurs or maxOccurs is present.
		/// </summary>
		private bool foundMinOccurs;

		private bool foundMaxOccurs;

		/// <summary>
		/// True when the parent is a redefine element; postValidate relies on this before it casts
		/// the parent to XSDRedefine.
		/// </summary>
		private bool isRedefinition;

		public static void NoOpPlaceholder()
		{
		}

		public XSDGroup()
			: base()
		{
			groupDeclaration = null;
			modelGroupParticle = null;
			foundMinOccurs = false;
			foundMaxOccurs = false;
		}

		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public override void validate(SchemaCompiler compiler)
		{
			bool foundAnnotation = false;
			// Holds the last compositor child seen, so a second compositor is reported as mutually
			// exclusive with the first, and an annotation that comes after a compositor is
			// reported as out of place.
			net.sf.saxon.om.NodeInfo lastDecl = null;
			net.sf.saxon.tree.iter.AxisIterator children = iterateAxis(net.sf.saxon.om.AxisInfo.CHILD);
			net.sf.saxon.om.NodeInfo child;
			while ((child = children.next()) != null)
			{
				int fingerprint = child.getFingerprint();
				// Errors are reported without leaving the loop, so the remaining children are
				// still checked.
				switch (fingerprint)
				{
				case 578:
					if (foundAnnotation)
					{
						duplicateElement("annotation");
					}
					if (lastDecl != null)
					{
						mustBeFirstElement("annotation");
					}
					foundAnnotation = true;
					break;
				case 576:
				case 586:
				case 619:
					if (fingerprint == 576)
					{
						if (foundMinOccurs)
						{
							mutuallyExclusiveElementAndAttribute("all", "minOccurs");
						}
						if (foundMaxOccurs)
						{
							mutuallyExclusiveElementAndAttribute("all", "maxOccurs");
						}
					}
					if (lastDecl != null)
					{
						mutuallyExclusive(child.getDisplayName(), lastDecl.getDisplayName());
					}
					// A non-null particle means this is the reference form, where compositor
					// content conflicts with the ref attribute.
					if (modelGroupParticle != null)
					{
						mutuallyExclusiveElementAndAttribute(child.getDisplayName(), "ref");
					}
					lastDecl = child;
					break;
				default:
					illegalElement(child);
					break;
				}
			}
		}

		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public override void postValidate(SchemaCompiler compiler)
		{
			// Only the top-level form has a declaration, so reference forms stop here.
			if (groupDeclaration == null)
			{
				return;
			}
			net.sf.saxon.tree.iter.AxisIterator children = iterateAxis(net.sf.saxon.om.AxisInfo.CHILD);
			net.sf.saxon.om.NodeInfo child;
			while ((child = children.next()) != null)
			{
				switch (child.getFingerprint())
				{
				case 576:
				case 586:
				case 619:
					ModelGroupParticle content = ((XSDCompositor)child).getModelGroupParticle();
					groupDeclaration.addParticle(content);
					break;
				}
			}
			if (isRedefinition)
			{
				// The external schema is searched for the original group, and the redefined schema
				// receives the new definition.
				SingleNamespaceSchema master = ((XSDRedefine)getParent()).getExternalSchema();
				SingleNamespaceSchema target = ((XSDRedefine)getParent()).getRedefinedSchema();
				if (master != null && target != null)
				{
					ModelGroupDefinition redefinedGroup = master.getGroup(groupDeclaration.getFingerprint());
					if (redefinedGroup == null)
					{
						error("Group " + net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(groupDeclaration.getName())) + " is not defined in the schema being redefined");
						return;
					}
					// A mismatched document URI only raises a warning, and processing continues.
					if (!((XSDRedefine)getParent()).getExternalSchemaDocumentURI().Equals(redefinedGroup.getSchemaDocumentURI()))
					{
						compiler.warning("The redefined model group was found, but not in the schema document referenced by the schemaLocation attribute of the containing <xs:redefine> element. This is not allowed by the XSD specification. However, Saxon does not currently enforce this rule.", this);
					}
					// Each redefinition is one level above the group it replaces, so redefining a
					// group at level 0 gives level 1.
					groupDeclaration.setRedefinitionLevel(redefinedGroup.getRedefinitionLevel() + 1);
					bool foundSelfRef = patchUpSelfReferences(groupDeclaration.getParticles(), groupDeclaration.getFingerprint(), redefinedGroup, false);
					// The redefined-group link is set only when no self-reference was found;
					// otherwise the renamed self-reference already points to the old definition.
					if (!foundSelfRef)
					{
						groupDeclaration.setRedefinedModelGroupDefinition(redefinedGroup);
					}
					target.addGroup(groupDeclaration);
				}
			}
		}

		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public override void prepareAttributes()
		{
			SingleNamespaceSchema currentSchema = getSchema();
			isRedefinition = getParent() is XSDRedefine;
			net.sf.saxon.om.AttributeCollection atts = getAttributeList();
			string[] names;
			// The top-level form allows id and name and requires name, while the local form allows
			// id, maxOccurs, minOccurs and ref and requires ref.
			if (isTopLevel())
			{
				groupDeclaration = new ModelGroupDefinition((com.weldelia.config.EnterpriseConfiguration)getConfiguration(), this);
				groupDeclaration.setSchemaDocumentURI(getParent().getSystemId());
				names = new string[2] { "id", "name" };
				allowAttributes(atts, names);
				requireAttribute(atts, "name");
			}
			else
			{
				modelGroupParticle = new ModelGroupParticle((com.weldelia.config.EnterpriseConfiguration)getConfiguration(), this);
				// The particle is registered with the current schema as soon as it is created,
				// before its attributes are read.
				currentSchema.addComponent(modelGroupParticle);
				names = new string[4] { "id", "maxOccurs", "minOccurs", "ref" };
				allowAttributes(atts, names);
				requireAttribute(atts, "ref");
			}
			string name = atts.getValue("", "name");
			int groupNameCode;
			if (name != null && groupDeclaration != null)
			{
				try
				{
					groupNameCode = getNameCode(name, true);
				}
				catch (SchemaException ve)
				{
					error(ve.getMessage());
					// On a bad name the fallback name code 574 is stored, so the declaration still
					// has a name code after the error.
					groupNameCode = 574;
				}
				groupDeclaration.setNameCode(groupNameCode);
			}
			string maxOccurs = atts.getValue("", "maxOccurs");
			if (maxOccurs != null && modelGroupParticle != null)
			{
				foundMaxOccurs = true;
				if (groupDeclaration != null)
				{
					mutuallyExclusiveAttributes("name", "maxOccurs");
				}
				else
				{
					// groupNameCode is reused to hold the parsed occurrence bound before it is
					// stored on the particle.
					groupNameCode = processMaxOccurs(maxOccurs);
					modelGroupParticle.setMaxOccurs(groupNameCode);
				}
			}
			// The maxOccurs variable is reused here to hold the minOccurs value, and further down
			// the ref value.
			maxOccurs = atts.getValue("", "minOccurs");
			if (maxOccurs != null && modelGroupParticle != null)
			{
				foundMinOccurs = true;
				if (groupDeclaration != null)
				{
					mutuallyExclusiveAttributes("name", "minOccurs");
				}
				else
				{
					groupNameCode = processMinOccurs(maxOccurs);
					modelGroupParticle.setMinOccurs(groupNameCode);
				}
			}
			if (modelGroupParticle != null)
			{
				groupNameCode = modelGroupParticle.getMaxOccurs();
				// A maxOccurs of -1 skips the comparison; otherwise minOccurs 3 with maxOccurs 2
				// is reported as an error.
				if (groupNameCode != -1 && modelGroupParticle.getMinOccurs() > groupNameCode)
				{
					error("maxOccurs must not be less than minOccurs");
				}
			}
			maxOccurs = atts.getValue("", "ref");
			if (maxOccurs != null && modelGroupParticle != null)
			{
				if (groupDeclaration != null)
				{
					mutuallyExclusiveAttributes("name", "ref");
				}
				else
				{
					try
					{
						// If the ref name cannot be resolved, the error is reported and the method
						// returns, skipping processId.
						groupNameCode = getFingerprint(maxOccurs, false);
					}
					catch (SchemaException ve)
					{
						error(ve.getMessage());
						return;
					}
					modelGroupParticle.setNameCode(groupNameCode);
				}
			}
			processId();
		}

		public virtual ModelGroupDefinition getGroupDeclaration()
		{
			return groupDeclaration;
		}

		public virtual ModelGroupParticle getGroupReference()
		{
			return modelGroupParticle;
		}

		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		private bool patchUpSelfReferences(java.util.List particles, int fingerprint, ModelGroupDefinition redefinedGroup, bool foundSelf)
		{
			SingleNamespaceSchema target = ((XSDRedefine)getParent()).getRedefinedSchema();
			bool found = foundSelf;
			java.util.Iterator iterator = particles.iterator();
			while (iterator.hasNext())
			{
				Particle particle = (Particle)iterator.next();
				if (particle is ModelGroupParticle && ((ModelGroupParticle)particle).getFingerprint() == fingerprint)
				{
					if (found)
					{
						error("Redefined group " + net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(groupDeclaration.getName())) + " contains more than one reference to itself");
					}
					found = true;
					ModelGroupParticle reference = (ModelGroupParticle)particle;
					// A self-reference inside a redefinition must occur exactly once, so both
					// bounds must be 1.
					if (reference.getMinOccurs() != 1)
					{
						error("Redefined group " + net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(groupDeclaration.getName())) + " must have minOccurs=1");
					}
					if (reference.getMaxOccurs() != 1)
					{
						error("Redefined group " + net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(groupDeclaration.getName())) + " must have maxOccurs=1");
					}
					string targetNamespace = getXSDSchema().getTargetNamespace();
					net.sf.saxon.om.NamePool pool = getNamePool();
					string localName = pool.getLocalName(reference.getFingerprint());
					// Builds a fresh local name from the original name and the particle's hash
					// code; a reference named g with hash 12345 becomes g_12345, in the schema's
					// target namespace.
					string newLocalName = localName + '_' + reference.GetHashCode();
					int nameCode = pool.allocate("", targetNamespace, newLocalName);
					reference.setNameCode(nameCode);
					// The reference and the old definition share the new name code, and the old
					// definition is added to the redefined schema under that name, so the
					// reference resolves to the group being replaced.
					redefinedGroup.setNameCode(nameCode);
					target.addGroup(redefinedGroup);
				}
				else if (particle is ModelGroupParticle)
				{
					ModelGroup group;
					try
					{
						group = ((ModelGroupParticle)particle).getGroup();
					}
					catch (UnresolvedReferenceException)
					{
						continue;
					}
					found = patchUpSelfReferences(group.getParticles(), fingerprint, redefinedGroup, found);
				}
			}
			return found;
		}

		static XSDGroup()
		{
			SchemaElement.NoOperation();
		}
	}
}
