/*
 * Handles an xs:list element inside a simple type definition, making it the list derivation of the
 * containing type. The item type comes either from the itemType attribute, set as a reference in
 * prepareAttributes, or from an inline simpleType child, set in postValidate. validate checks the
 * children and uses foundItemType to require exactly one of the two sources.
 */
using System;

namespace com.weldelia.ee.schema.sdoc {
	using IKVM.Attributes;
	using net.sf.saxon.om;
	using net.sf.saxon.tree.iter;
	using net.sf.saxon.tree.linked;
	using net.sf.saxon.type;
	using com.weldelia.config;

	public class XSDList : SchemaElement
	{
		/// <summary>
		/// The containing simple type, fetched in prepareAttributes. postValidate writes into it
		/// too, so prepareAttributes must run first.
		/// </summary>
		private SimpleTypeDefinition typeDefinition;

		/// <summary>
		/// Set whenever an itemType attribute is present, even if its name then fails to resolve.
		/// </summary>
		private bool foundItemType;

		[LineNumberTable(new byte[]
		{
			159, 172, 232, 58, 231, 71
		})]
		public XSDList()
		{
			this.foundItemType = false;
		}

		[LineNumberTable(new byte[]
		{
			159, 183, 108, 144, 103, 119, 168, 166, 113, 102,
			167, 221, 226, 61, 98, 109, 129, 144, 127, 13,
			216, 159, 11, 116, 141
		})]
		public override void prepareAttributes()
		{
			this.typeDefinition = this.getContainingSimpleType();
			// The derivation is marked as list before any attribute check, so it is set even when
			// the item type is missing or invalid.
			this.typeDefinition.setDerivationMethodName("list");
			AttributeCollection atts = this.getAttributeList();
			string[] allowed = new string[] { "id", "itemType" };
			this.allowAttributes(atts, allowed);
			this.processId();
			string type = atts.getValue("", "itemType");
			if (type == null)
			{
				return;
			}
			this.foundItemType = true;
			int itemTypeFP;
			try
			{
				itemTypeFP = this.getFingerprint(type, 0);
			}
			catch (SchemaException err)
			{
				this.error(err.getMessage());
				return;
			}
			// The two duration types are accepted with a warning. The three fingerprints in the
			// switch are reported as errors, but a reference is still attached below.
			if (itemTypeFP == StandardNames.XS_DAY_TIME_DURATION || itemTypeFP == StandardNames.XS_YEAR_MONTH_DURATION)
			{
				this.warning("Type " + type + " is recognized by Saxon but is not interoperable");
			}
			else
			{
				switch (itemTypeFP)
				{
				case 573:
				case 630:
				case 631:
					this.error("Type " + type + " cannot be used as an item type");
					break;
				}
			}
			// If the name lookup failed, the method has already returned, so no reference is set.
			// validate's missing-item-type error does not fire either, because foundItemType is
			// already true.
			TypeReference itemTypeRef = new TypeReference(itemTypeFP, (EnterpriseConfiguration)this.getConfiguration(), this);
			this.typeDefinition.setItemTypeReference(itemTypeRef);
		}

		[LineNumberTable(new byte[]
		{
			34, 98, 98, 136, 114, 104, 155, 99, 139, 99,
			139, 98, 162, 104, 144, 99, 139, 98, 162, 167,
			101, 107, 135, 138
		})]
		public override void validate(SchemaCompiler compiler)
		{
			// These 0/1 flags track which children have been seen, to catch wrong order and
			// duplicates. Example: annotation then simpleType passes; simpleType then annotation
			// triggers mustBeFirstElement; two annotations trigger duplicateElement.
			int hasAnnotation = 0;
			int hasSimpleType = 0;
			AxisIterator iter = this.iterateAxis(3);
			while (true)
			{
				NodeImpl curr;
				if ((curr = (NodeImpl)iter.next()) == null)
				{
					break;
				}
				int fingerprint = curr.getFingerprint();
				if (fingerprint == net.sf.saxon.om.StandardNames.XS_ANNOTATION)
				{
					if (hasSimpleType != 0)
					{
						this.mustBeFirstElement("annotation");
					}
					if (hasAnnotation != 0)
					{
						this.duplicateElement("annotation");
					}
					hasAnnotation = 1;
				}
				else if (fingerprint == net.sf.saxon.om.StandardNames.XS_SIMPLE_TYPE)
				{
					if (this.foundItemType)
					{
						this.mutuallyExclusiveElementAndAttribute("simpleType", "itemType");
					}
					if (hasSimpleType != 0)
					{
						this.duplicateElement("simpleType");
					}
					hasSimpleType = 1;
				}
				else
				{
					// Any child other than annotation or simpleType is illegal.
					this.illegalElement(curr);
				}
			}
			if (!this.foundItemType && hasSimpleType == 0)
			{
				string message = "A <list> element must either have an @itemType attribute or a <simpleType> child";
				this.error(message);
			}
		}

		[LineNumberTable(new byte[]
		{
			79, 136, 111, 109, 108, 103, 150, 103, 108, 133
		})]
		public override void postValidate(SchemaCompiler compiler)
		{
			AxisIterator iter = this.iterateAxis(3);
			while (true)
			{
				NodeImpl curr;
				if ((curr = (NodeImpl)iter.next()) == null)
				{
					break;
				}
				// An inline simpleType supplies the item type, and setTarget points the reference
				// straight at its definition. With several such children each one overwrites the
				// last, so the last wins; validate reports the duplicate.
				if (curr.getFingerprint() == StandardNames.XS_SIMPLE_TYPE)
				{
					SimpleTypeDefinition std = ((XSDSimpleType)curr).getSimpleTypeDefinition();
					TypeReference itemTypeRef = new TypeReference(std.getFingerprint(), (EnterpriseConfiguration)this.getConfiguration(), (XSDSimpleType)curr);
					itemTypeRef.setTarget(std);
					this.typeDefinition.setItemTypeReference(itemTypeRef);
				}
			}
		}
	}
}
