/*
 * Handles an XML Schema group element in two forms. At top level it builds a named model group
 * definition. Anywhere else it builds a particle that refers to a group. prepareAttributes picks
 * the form, reads the attributes and sets foundMinOccurs and foundMaxOccurs, and validate later
 * uses those flags to check the children. postValidate, which runs after the child compositors
 * have built their particles, fills in the definition. Inside a redefine element it also links the
 * new definition to the group it replaces, renaming any self-reference so that it points at the
 * original group.
 */
using com.weldelia.config;
using com.weldelia.schema;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using System;
namespace com.weldelia.sdoc
{
	public class XSDGroup : SchemaElement
	{
		/// <summary>
		/// Name code used in place of an invalid name attribute, so that the definition still has a
		/// name after the error is reported.
		/// </summary>
		private const int DEFAULT_NAME_CODE = 574;
		private const int XSD_ALL = 576;
		private const int XSD_ANNOTATION = 578;
		private const int XSD_CHOICE = 586;
		private const int XSD_SEQUENCE = 617;
		
		private com.weldelia.schema.ModelGroupDefinition groupDeclaration;
		private ModelGroupParticle modelGroupParticle;
		private bool foundMinOccurs;
		private bool foundMaxOccurs;
		/// <summary>
		/// Set in prepareAttributes and read only in postValidate; it is false until
		/// prepareAttributes runs.
		/// </summary>
		private bool isRedefinition;
		
		/// <summary>
		/// Walks the particles depth first, descending into groups referred to by nested particles.
		/// The found flag is passed through the recursion, so a second self-reference anywhere in
		/// the tree reports an error. The return value tells the caller whether any self-reference
		/// was patched. The method casts the parent to XSDRedefine, so it is only called when
		/// isRedefinition is true.
		/// </summary>
		private bool patchUpSelfReferences(java.util.Iterator particles, int groupFingerprint, com.weldelia.schema.ModelGroupDefinition redefinedGroup, bool found)
		{
			bool initialFound = found;
			com.weldelia.schema.SingleNamespaceSchema redefinedSchema = ((XSDRedefine) getParent()).getRedefinedSchema();
			bool foundValue = initialFound;
			while (particles.hasNext())
			{
				System.Object node = particles.next();
				if (node is ModelGroupParticle && ((ModelGroupParticle) node).getFingerprint() == groupFingerprint)
				{
					// found a self-reference
					if (foundValue)
					{
						error("Redefined group " + net.sf.saxon.trans.Err.wrap(groupDeclaration.getName()) + " contains more than one reference to itself");
					}
					foundValue = true;
					ModelGroupParticle particle = (ModelGroupParticle) node;
					if (particle.getMinOccurs() != 1)
					{
						error("Redefined group " + net.sf.saxon.trans.Err.wrap(groupDeclaration.getName()) + " must have minOccurs=1");
					}
					if (particle.getMaxOccurs() != 1)
					{
						error("Redefined group " + net.sf.saxon.trans.Err.wrap(groupDeclaration.getName()) + " must have maxOccurs=1");
					}
					System.String targetNamespace = getXSDSchema().getTargetNamespace();
					net.sf.saxon.om.NamePool pool = getNamePool();
					System.String local = pool.getLocalName(particle.getFingerprint());
					// add an extra suffix to make it unlikely that the new name will clash
					System.String newLocal = local + '_' + System.Convert.ToString(particle.GetHashCode());
					int nameCode = pool.allocate("", targetNamespace, newLocal);
					// The mask keeps the low 20 bits of the name code as the fingerprint, so the
					// particle now refers to the renamed original group rather than to the new
					// definition.
					particle.setFingerprint(nameCode & 0xfffff);
					// allocate a new name to the group being redefined
					redefinedGroup.setNameCode(nameCode);
					// register the original group under the new name
					redefinedSchema.addGroup(redefinedGroup);
				}
				else if (node is ModelGroupParticle)
				{
					com.weldelia.schema.ModelGroup group;
					try
					{
						group = ((ModelGroupParticle) node).getGroup();
					}
					catch (net.sf.saxon.type.UnresolvedReferenceException)
					{
						// A reference that cannot be resolved yet is skipped instead of searched,
						// so a self-reference inside it is not seen.
						continue;
					}
					java.util.Iterator nested = group.iterateParticles();
					foundValue = patchUpSelfReferences(nested, groupFingerprint, redefinedGroup, foundValue);
				}
			}
			return foundValue;
		}
		
		public XSDGroup() : base()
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
		
		public override void  prepareAttributes()
		{
			com.weldelia.schema.SingleNamespaceSchema schema = getSchema();
			isRedefinition = getParent() is XSDRedefine;
			net.sf.saxon.om.AttributeCollection atts = getAttributeList();
			// Exactly one of groupDeclaration and modelGroupParticle is created here, so the other
			// stays null and later code uses that null test to tell the two forms apart.
			if (isTopLevel())
			{
				groupDeclaration = new com.weldelia.schema.ModelGroupDefinition((EnterpriseConfiguration) getConfiguration(), this);
				allowAttributes(atts, new System.String[]{"id", "name"});
				requireAttribute(atts, "name");
			}
			else
			{
				modelGroupParticle = new ModelGroupParticle((EnterpriseConfiguration) getConfiguration(), this);
				// Only the reference form is registered with the schema as a component at this
				// point.
				schema.addComponent(modelGroupParticle);
				allowAttributes(atts, new System.String[]{"id", "maxOccurs", "minOccurs", "ref"});
				requireAttribute(atts, "ref");
			}
			System.String ncr = atts.getValue("", "name");
			int ncName;
			if (ncr != null && groupDeclaration != null)
			{
				try
				{
					ncName = getNameCode(ncr, true);
				}
				catch (net.sf.saxon.type.SchemaException err)
				{
					error(err.getMessage());
					// After a failed name parse, the definition is still named, using the fallback
					// code.
					ncName = DEFAULT_NAME_CODE;
				}
				groupDeclaration.setNameCode(ncName);
			}
			
			System.String maxo = atts.getValue("", "maxOccurs");
			if (maxo != null && modelGroupParticle != null)
			{
				foundMaxOccurs = true;
				if (groupDeclaration != null)
				{
					mutuallyExclusiveAttributes("name", "maxOccurs");
				}
				else
				{
					int occurs = processMaxOccurs(maxo);
					modelGroupParticle.setMaxOccurs(occurs);
				}
			}
			
			System.String mino = atts.getValue("", "minOccurs");
			if (mino != null && modelGroupParticle != null)
			{
				foundMinOccurs = true;
				if (groupDeclaration != null)
				{
					mutuallyExclusiveAttributes("name", "minOccurs");
				}
				else
				{
					int occurs = processMinOccurs(mino);
					modelGroupParticle.setMinOccurs(occurs);
				}
			}
			
			if (modelGroupParticle != null)
			{
				int max = modelGroupParticle.getMaxOccurs();
				// A maxOccurs of -1 means there is no upper limit, so it is never compared. For
				// example, minOccurs 3 with maxOccurs 2 is an error, while minOccurs 3 with -1 is
				// accepted.
				if (max != - 1 && modelGroupParticle.getMinOccurs() > max)
				{
					error("maxOccurs must not be less than minOccurs");
				}
			}
			
			System.String refName = atts.getValue("", "ref");
			if (refName != null && modelGroupParticle != null)
			{
				if (groupDeclaration != null)
				{
					mutuallyExclusiveAttributes("name", "ref");
				}
				else
				{
					int newName;
					try
					{
						newName = getFingerprint(refName, false);
					}
					catch (net.sf.saxon.type.SchemaException err)
					{
						error(err.getMessage());
						// A ref that cannot be resolved stops the method before processId, and the
						// particle keeps no fingerprint.
						return ;
					}
					modelGroupParticle.setFingerprint(newName);
				}
			}
			
			processId();
		}
		
		public virtual com.weldelia.schema.ModelGroupDefinition getGroupDeclaration()
		{
			return groupDeclaration;
		}
		
		public override void  validate(com.weldelia.schema.SchemaCompiler compiler)
		{
			bool foundAnnotation = false;
			net.sf.saxon.om.NodeInfo foundParticle = null;
			net.sf.saxon.om.AxisIterator e = iterateAxis((System.Byte) net.sf.saxon.om.Axis.CHILD);
			while (true)
			{
				net.sf.saxon.om.NodeInfo node = (net.sf.saxon.om.NodeInfo) e.next();
				if (node == null)
				{
					break;
				}
				int fingerprint = node.getFingerprint();
				switch (fingerprint)
				{
					
					case XSD_ANNOTATION: 
					{
						if (foundAnnotation)
						{
							// An annotation is allowed only once, and only before any compositor
							// child.
							duplicateElement("annotation");
						}
						if (foundParticle != null)
						{
							mustBeFirstElement("annotation");
						}
						foundAnnotation = true;
						break;
					}
					
					
					case XSD_ALL: 
					case XSD_SEQUENCE: 
					case XSD_CHOICE:  {
						if (fingerprint == XSD_ALL)
						{
							if (foundMinOccurs)
							{
								// minOccurs or maxOccurs on this element cannot be combined with
								// an all child.
								mutuallyExclusiveElementAndAttribute("all", "minOccurs");
							}
							if (foundMaxOccurs)
							{
								mutuallyExclusiveElementAndAttribute("all", "maxOccurs");
							}
						}
						if (foundParticle != null)
						{
							// Only one compositor child is allowed. A second one is reported as
							// clashing with the first, and then replaces it in foundParticle.
							mutuallyExclusive(node.getDisplayName(), foundParticle.getDisplayName());
						}
						if (modelGroupParticle != null)
						{
							// A reference (modelGroupParticle is set) may not also define its own
							// content, so any compositor child is reported as clashing with ref.
							mutuallyExclusiveElementAndAttribute(node.getDisplayName(), "ref");
						}
						foundParticle = node;
						break;
					}
					
					
					default: 
						illegalElement(node);
						break;
					
				}
			}
		}
		
		public override void  postValidate(com.weldelia.schema.SchemaCompiler compiler)
		{
			// A reference has no definition to fill in, so only top-level groups go on.
			if (groupDeclaration == null)
				return ;
			net.sf.saxon.om.AxisIterator e = iterateAxis((System.Byte) net.sf.saxon.om.Axis.CHILD);
			while (true)
			{
				net.sf.saxon.om.NodeInfo node = (net.sf.saxon.om.NodeInfo) e.next();
				if (node == null)
				{
					break;
				}
				switch (node.getFingerprint())
				{
					
					case XSD_SEQUENCE: 
					case XSD_CHOICE: 
					case XSD_ALL:  {
						com.weldelia.schema.ModelGroupParticle mgp = ((XSDCompositor) node).getModelGroupParticle();
						// The child compositor's particle must already exist when this runs, which
						// is why this work is done in postValidate and not in validate.
						groupDeclaration.addParticle(mgp);
						break;
					}
					
					
					default: 
						break;
					
				}
			}
			
			if (isRedefinition)
			{
				com.weldelia.schema.SingleNamespaceSchema externalSchema = ((XSDRedefine) getParent()).getExternalSchema();
				com.weldelia.schema.SingleNamespaceSchema redefinedSchema = ((XSDRedefine) getParent()).getRedefinedSchema();
				// If the parent redefine element has no external or redefined schema, the method
				// returns without reporting an error and without registering the group.
				if (externalSchema == null || redefinedSchema == null)
					return ;
				// retrieve the definition of the group being redefined
				com.weldelia.schema.ModelGroupDefinition redefinedGroup = externalSchema.getGroup(groupDeclaration.getFingerprint());
				if (redefinedGroup == null)
				{
					error("Group " + net.sf.saxon.trans.Err.wrap(groupDeclaration.getName()) + " is not defined in the schema being redefined");
					return ;
				}
				// Each redefinition is one level above the group it replaces; for example,
				// redefining an original group at level 0 gives level 1.
				groupDeclaration.setRedefinitionLevel(redefinedGroup.getRedefinitionLevel() + 1);
				// find a child group that contains a self-reference, and patch it to refer to the
				// original definition
				bool patchingDone = patchUpSelfReferences(groupDeclaration.iterateParticles(), groupDeclaration.getFingerprint(), redefinedGroup, false);
				if (!patchingDone)
				{
					// With no self-reference to rename, the new definition is linked directly to
					// the original one it replaces.
					groupDeclaration.setRedefinedModelGroupDefinition(redefinedGroup);
				}
				// register the new group declaration in the redefining schema
				redefinedSchema.addGroup(groupDeclaration);
			}
		}
	}
}
