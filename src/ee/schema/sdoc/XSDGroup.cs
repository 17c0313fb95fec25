/*
 * Compiles an xs:group element of a schema document into either a named model group definition
 * (top level, keyed by "name") or a group-reference particle (nested, keyed by "ref" with optional
 * occurrence bounds). The framework must call prepareAttributes first, because it decides which of
 * the two objects exists, records the name or reference, and sets the occurrence flags. validate
 * then reads those fields to check the child elements. postValidate, for definitions only, gathers
 * the particles of the compositor children. Inside xs:redefine it then links the definition to the
 * group it replaces and rewrites any self-reference so that it points at the replaced group.
 */
using IKVM.Attributes;
using com.weldelia.ee.schema;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.linked;
using com.weldelia.config;
using j = java;
using net.sf.saxon.trans;
using net.sf.saxon.type;

namespace com.weldelia.ee.schema.sdoc{
	public class XSDGroup : SchemaElement{

		/// <summary>
		/// Set only for a top-level group; exactly one of this and modelGroupParticle is non-null
		/// after prepareAttributes.
		/// </summary>
		private ModelGroupDefinition groupDeclaration;
		/// <summary>
		/// Set only for a nested reference; also registered with the schema as soon as it is
		/// created.
		/// </summary>
		private ModelGroupParticle modelGroupParticle;
		/// <summary>
		/// Set only when a reference carries the attribute; validate uses it to reject xs:all
		/// together with occurrence bounds.
		/// </summary>
		private bool foundMinOccurs;
		private bool foundMaxOccurs;
		/// <summary>
		/// True when the parent element is xs:redefine, which makes postValidate swap in a
		/// redefinition of an existing group.
		/// </summary>
		private bool isRedefinition;

		public XSDGroup()
		{
			groupDeclaration = null;
			modelGroupParticle = null;
			foundMinOccurs = false;
			foundMaxOccurs = false;
		}

		public virtual ModelGroupParticle getGroupReference()
		{
			return modelGroupParticle;
		}

		public virtual ModelGroupDefinition getGroupDeclaration()
		{
			return groupDeclaration;
		}

		/// <summary>
		/// Walks a particle tree depth-first looking for references to the group being redefined,
		/// and returns true once any has been seen. The foundRef flag is passed down and back up,
		/// so a second self-reference anywhere in the tree is reported, nested or not. Each
		/// self-reference must occur exactly once (minOccurs and maxOccurs both 1). It is renamed
		/// to a unique name, and newGroupDef (the group being replaced) is stored under that same
		/// name in the redefined schema. Other model-group particles, including the compositor
		/// content added by postValidate, are searched recursively.
		/// </summary>
		[Throws(new[]{"net.sf.saxon.type.SchemaException"})]
		private bool patchUpSelfReferences(j.util.List particles, StructuredQName name, ModelGroupDefinition newGroupDef, bool foundRef)
		{
			int result = (foundRef ? 1 : 0);
			XSDRedefine xsdRedefine = (XSDRedefine) getParent();
			SingleNamespaceSchema redefinedSchema = xsdRedefine.getRedefinedSchema();
			j.util.Iterator it = particles.iterator();
			int result1 = result;
			while (it.hasNext()) {
				Particle particle = (Particle) it.next();
				if (particle is ModelGroupParticle && name.Equals(particle.getTargetComponentName())) {
					if (result1 != 0) {
						j.lang.StringBuilder stringBuilder = new j.lang.StringBuilder().append("Redefined group ");
						string wrappedName = Err.wrap(j.lang.CharSequence.Cast(groupDeclaration.getName()));
						error(
							stringBuilder.append(wrappedName).append(" contains more than one reference to itself").
								toString());
					}
					result1 = 1;
					ModelGroupParticle modelGroupParticle = (ModelGroupParticle) particle;
					if (modelGroupParticle.getMinOccurs() != 1) {
						j.lang.StringBuilder stringBuilder = new j.lang.StringBuilder().append("Redefined group ");
						string wrappedName = Err.wrap(j.lang.CharSequence.Cast(groupDeclaration.getName()));
						error(
							stringBuilder.append(wrappedName).append(" must have minOccurs=1").toString());
					}
					if (modelGroupParticle.getMaxOccurs() != 1) {
						j.lang.StringBuilder stringBuilder = new j.lang.StringBuilder().append("Redefined group ");
						string wrappedName = Err.wrap(j.lang.CharSequence.Cast(groupDeclaration.getName()));
						error(
							stringBuilder.append(wrappedName).append(" must have maxOccurs=1").toString());
					}
					string targetNamespace = getXSDSchema().getTargetNamespace();
					string localPart = modelGroupParticle.getTargetComponentName().getLocalPart();
					// Makes the name unique per particle, e.g. a local part "g" and an identity
					// hash of 12345 give "g_12345" in this schema's target namespace.
					string str = localPart + '_' + j.lang.Object.instancehelper_hashCode((object) modelGroupParticle);
					StructuredQName structuredQName = 
						new StructuredQName("", targetNamespace, str);
					modelGroupParticle.setTargetComponentName(structuredQName);
					newGroupDef.setModelGroupName(structuredQName);
					redefinedSchema.addGroup(newGroupDef);
				} else if (particle is ModelGroupParticle) {
					ModelGroup group;
					try {
						group = ((ModelGroupParticle)particle).getGroup();
					} catch (MissingComponentException) {
						continue;
					}
					result1 = (patchUpSelfReferences(group.getParticles(), name, newGroupDef, result1 != 0) ? 1 : 0);
				}
			}
			return result1 != 0;
		}

		[Throws(new[]{"net.sf.saxon.type.SchemaException"})]
		public override void prepareAttributes()
		{
			SingleNamespaceSchema schema = getSchema();
			isRedefinition = getParent() is XSDRedefine;
			AttributeCollection attList = getAttributeList();
			// A top-level xs:group defines a group and must be named; anywhere else it is a
			// reference and must have ref.
			if (isTopLevel()) {
				groupDeclaration = new ModelGroupDefinition((EnterpriseConfiguration) getConfiguration(), this);
				groupDeclaration.setSchemaDocumentURI(getParent().getSystemId());
				string[] allowedAttributes = new string[2] {"id", "name"};
				allowAttributes(attList, allowedAttributes);
				requireAttribute(attList, "name");
			} else {
				modelGroupParticle = new ModelGroupParticle((EnterpriseConfiguration) getConfiguration(), this);
				schema.addComponent(modelGroupParticle);
				string[] allowedAttributes = new string[4] {"id", "maxOccurs", "minOccurs", "ref"};
				allowAttributes(attList, allowedAttributes);
				requireAttribute(attList, "ref");
			}
			string value = attList.getValue("", "name");
			if (groupDeclaration != null) {
				StructuredQName name;
				if (value != null) {
					try {
						name = getComponentName(value, 1);
					} catch (SchemaException ex) {
						error(ex.getMessage());
						// Falls back to a placeholder name so that later steps always have a
						// non-null group name.
						name = StandardNames.exq;
					}
					groupDeclaration.setModelGroupName(name);
				} else if (value == null) {
					groupDeclaration.setModelGroupName(StandardNames.exq);
				}
			}
			value = attList.getValue("", "maxOccurs");
			if (value != null && modelGroupParticle != null) {
				foundMaxOccurs = true;
				if (groupDeclaration != null) {
					mutuallyExclusiveAttributes("name", "maxOccurs");
				} else {
					int occurs = processMaxOccurs(value);
					modelGroupParticle.setMaxOccurs(occurs);
				}
			}
			value = attList.getValue("", "minOccurs");
			if (value != null && modelGroupParticle != null) {
				foundMinOccurs = true;
				if (groupDeclaration != null) {
					mutuallyExclusiveAttributes("name", "minOccurs");
				} else {
					int occurs = processMinOccurs(value);
					modelGroupParticle.setMinOccurs(occurs);
				}
			}
			// A value of -1 is treated as no upper bound, e.g. minOccurs=3 with maxOccurs=2 is an
			// error, but any minOccurs with -1 passes.
			if (modelGroupParticle != null) {
				int max = modelGroupParticle.getMaxOccurs();
				if (max != -1 && modelGroupParticle.getMinOccurs() > max) {
					error("maxOccurs must not be less than minOccurs");
				}
			}
			value = attList.getValue("", "ref");
			// Definitions, and references without ref (already reported by requireAttribute), need
			// only the id processed.
			if (value == null || modelGroupParticle == null) {
				processId();
				return;
			}
			if (groupDeclaration != null) {
				mutuallyExclusiveAttributes("name", "ref");
			} else {
				StructuredQName componentName;
				try {
					componentName = getComponentName(value, 0);
				} catch (SchemaException ex) {
					error(ex.getMessage());
					return;
				}
				// Stores the referenced group name; the reference is resolved to a group later, so
				// patchUpSelfReferences tolerates unresolved ones.
				modelGroupParticle.setTargetComponentName(componentName);
			}
			processId();
		}

		[Throws(new[]{"net.sf.saxon.type.SchemaException"})]
		public override void validate(SchemaCompiler schemaCompiler)
		{
			int result = 0;
			// Holds the last compositor seen, so a second compositor or a later annotation can be
			// detected.
			NodeImpl nodeImpl = null;
			AxisIterator axisIterator = iterateAxis(AxisInfo.CHILD);
			NodeImpl child;
			while ((child = (NodeImpl) axisIterator.next()) != null) {
				int fingerprint = child.getFingerprint();
				switch (fingerprint) {
				default:
					illegalElement(child);
					break;
				case StandardNames.XS_ALL:
				case StandardNames.XS_CHOICE:
				case StandardNames.XS_SEQUENCE:
					if (fingerprint == StandardNames.XS_ALL) {
						// The occurrence flags are only ever set on references, so this rejects
						// minOccurs or maxOccurs placed beside an xs:all child.
						if (foundMinOccurs) {
							mutuallyExclusiveElementAndAttribute("all", "minOccurs");
						}
						if (foundMaxOccurs) {
							mutuallyExclusiveElementAndAttribute("all", "maxOccurs");
						}
					}
					if (nodeImpl != null) {
						mutuallyExclusive(child.getDisplayName(), nodeImpl.getDisplayName());
					}
					// A reference must not carry its own content model.
					if (modelGroupParticle != null) {
						mutuallyExclusiveElementAndAttribute(child.getDisplayName(), "ref");
					}
					nodeImpl = child;
					break;
				case StandardNames.XS_ANNOTATION:
					if (result != 0) {
						duplicateElement("annotation");
					}
					if (nodeImpl != null) {
						mustBeFirstElement("annotation");
					}
					result = 1;
					break;
				}
			}
		}

		[Throws(new[]{"net.sf.saxon.type.SchemaException"})]
		public override void postValidate(SchemaCompiler schemaCompiler)
		{
			// References have nothing to assemble; only definitions collect particles.
			if (groupDeclaration == null) {
				return;
			}
			AxisIterator axisIterator = iterateAxis(AxisInfo.CHILD);
			NodeImpl nodeImpl;
			while ((nodeImpl = (NodeImpl) axisIterator.next()) != null) {
				int fingerprint = nodeImpl.getFingerprint();
				switch (fingerprint) {
				default:
					continue;
				case StandardNames.XS_CHOICE:
				case StandardNames.XS_SEQUENCE:
				// Each compositor child contributes its particle in document order; annotations
				// and other children are skipped.
				case StandardNames.XS_ALL:
					break;
				}
				ModelGroupParticle modelGroupParticle = ((XSDCompositor) nodeImpl).getModelGroupParticle();
				groupDeclaration.addParticle(modelGroupParticle);
			}
			if (!isRedefinition) {
				return;
			}
			XSDRedefine xsdRedefine = (XSDRedefine) getParent();
			SingleNamespaceSchema externalSchema = xsdRedefine.getExternalSchema();
			SingleNamespaceSchema redefinedSchema = xsdRedefine.getRedefinedSchema();
			// Without both schemas the redefinition cannot be linked, so the group is left
			// unregistered here.
			if (externalSchema == null || redefinedSchema == null) {
				return;
			}
			ModelGroupDefinition group = externalSchema.getGroup(groupDeclaration.getModelGroupName());
			if (group == null) {
				j.lang.StringBuilder stringBuilder = new j.lang.StringBuilder().append("Group ");
				string wrappedName = Err.wrap(j.lang.CharSequence.Cast(groupDeclaration.getName()));
				error(
					stringBuilder.append(wrappedName).append(" is not defined in the schema being redefined").toString());
			} else {
				if (!j.lang.String.instancehelper_equals(((XSDRedefine) getParent()).getExternalSchemaDocumentURI(), 
						(object) group.getSchemaDocumentURI()))
				{
					// Only a warning: the group is still accepted when it comes from another
					// document.
					schemaCompiler.warning("The redefined model group was found, "
					                       + "but not in the schema document referenced by the schemaLocation attribute of the containing "
					                       + "<xs:redefine> element. This is not allowed by the XSD specification. However, Saxon does not "
					                       + "currently enforce this rule.", this);
				}
				// Each redefinition is one level above the group it replaces, e.g. redefining an
				// original at level 0 gives level 1.
				groupDeclaration.setRedefinitionLevel(group.getRedefinitionLevel() + 1);
				int result = (patchUpSelfReferences(
					              groupDeclaration.getParticles(), groupDeclaration.getModelGroupName(), 
					              group, false) ? 1 : 0);
				// When the group refers to itself, the old group has already been registered under
				// the renamed reference. Only a group with no self-reference is linked directly to
				// the definition it replaces.
				if (result == 0) {
					groupDeclaration.setRedefinedModelGroupDefinition(group);
				}
				redefinedSchema.addGroup(groupDeclaration);
			}
		}
	}
}
