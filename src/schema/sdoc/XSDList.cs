/*
 * Handles an xs:list element by giving its enclosing simple type the "list" derivation and an item
 * type. prepareAttributes resolves the optional itemType attribute into a TypeReference on that
 * type. validate checks the child elements and requires either the attribute or an inline
 * simpleType, but not both. postValidate replaces the item-type reference with one bound to the
 * inline definition. validate reads the foundItemType flag that prepareAttributes sets, so
 * prepareAttributes must run first.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using System;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.z;

namespace com.weldelia.schema.sdoc
{
	public class XSDList : SchemaElement
	{
		private SimpleTypeDefinition typeDefinition;
		/// <summary>
		/// Set as soon as an itemType attribute exists, even if resolving it fails, so validate
		/// never also reports a missing item type in that case.
		/// </summary>
		private bool foundItemType;

		public XSDList()
		{
			foundItemType = false;
		}

		[Throws("net.sf.saxon.type.SchemaException")]
		public override void prepareAttributes()
		{
			typeDefinition = getContainingSimpleType();
			typeDefinition.setDerivationMethodName("list");
			AttributeCollection attributeList = getAttributeList();
			string[] allowed = new string[2] { "id", "itemType" };
			allowAttributes(attributeList, allowed);
			processId();
			string valueAtt = attributeList.getValue("", "itemType");
			if (valueAtt == null)
			{
				// Without itemType, the item type must come from a simpleType child, which
				// postValidate attaches.
				return;
			}
			foundItemType = true;
			int itemType;
			try
			{
				itemType = getFingerprint(valueAtt, 0);
			}
			catch (SchemaException ex)
			{
				SchemaException ex2 = ByteCodeHelper.MapException<SchemaException>(ex, ByteCodeHelper.MapFlags.NoRemap);
				error(ex2.getMessage());
				return;
			}
			// Two fingerprints only draw a warning and three others an error; in every case
			// processing continues and the reference below is still attached.
			if (itemType == 634 || itemType == 633)
			{
				warning("Type " + valueAtt + " is recognized by Saxon but is not interoperable");
			}
			else if (itemType == 573 || itemType == 631 || itemType == 630)
			{
				error("Type " + valueAtt + " cannot be used as an item type");
			}
			TypeReference itemTypeRef = new TypeReference(itemType, (com.weldelia.config.EnterpriseConfiguration)getConfiguration(), this);
			typeDefinition.setItemTypeReference(itemTypeRef);
		}

		[Throws("net.sf.saxon.type.SchemaException")]
		public override void validate(SchemaCompiler compiler)
		{
			int foundItemTypeElement = 0;
			int foundSimpleType = 0;
			AxisIterator children = iterateAxis(3);
			NodeInfo child;
			// Children are checked in document order: an annotation after a simpleType is out of
			// place, a second annotation or simpleType is a duplicate, and any other fingerprint
			// is illegal.
			while ((child = children.next()) != null)
			{
				int fingerprint = child.getFingerprint();
				switch (fingerprint)
				{
					default:
						if (fingerprint != 621)
						{
							illegalElement(child);
						}
						else
						{
							if (foundItemType)
							{
								mutuallyExclusiveElementAndAttribute("simpleType", "itemType");
							}
							if (foundSimpleType != 0)
							{
								duplicateElement("simpleType");
							}
							foundSimpleType = 1;
						}
						break;
					case 578:
						if (foundSimpleType != 0)
						{
							mustBeFirstElement("annotation");
						}
						if (foundItemTypeElement != 0)
						{
							duplicateElement("annotation");
						}
						foundItemTypeElement = 1;
						break;
				}
			}
			// Example: <list/> with neither source of item type reaches this error; having both
			// was already reported inside the loop.
			if (!foundItemType && foundSimpleType == 0)
			{
				string msg = "A <list> element must either have an @itemType attribute or a <simpleType> child";
				error(msg);
			}
		}

		[Throws("net.sf.saxon.type.SchemaException")]
		public override void postValidate(SchemaCompiler compiler)
		{
			AxisIterator children = iterateAxis(3);
			NodeInfo child;
			while ((child = children.next()) != null)
			{
				// Each simpleType child overwrites the item-type reference, so with several
				// (already reported as duplicates) the last one wins.
				if (child.getFingerprint() == 621)
				{
					SimpleTypeDefinition elementTypeDef = ((XSDSimpleType)child).getSimpleTypeDefinition();
					TypeReference elementTypeRef = new TypeReference(elementTypeDef.getFingerprint(), (com.weldelia.config.EnterpriseConfiguration)getConfiguration(), (XSDSimpleType)child);
					// Binding the target directly ties the reference to the inline definition
					// object, not only to its fingerprint.
					elementTypeRef.setTarget(elementTypeDef);
					typeDefinition.setItemTypeReference(elementTypeRef);
				}
			}
		}
	}
}
