/*
 * Handles a list element inside a simple type definition. prepareAttributes marks the containing
 * type as derived by list and, when itemType is given, sets the item type reference from that
 * name. validate checks the children and requires either the attribute or an inline simple type to
 * supply the item type. postValidate then points the item type at the inline type's compiled
 * definition. Because postValidate runs last, an inline type replaces any reference set from the
 * attribute.
 */
using com.weldelia.config;
using com.weldelia.schema;
using IKVM.Attributes;
using net.sf.saxon.om;
using net.sf.saxon.type;
using Throwable = java.lang.Throwable;
using StringBuilder = java.lang.StringBuilder;

namespace com.weldelia.sdoc
{
    public class XSDList : SchemaElement
    {
        private bool foundItemType;
        private SimpleTypeDefinition typeDefinition;

        public XSDList()
        {
            foundItemType = false;
        }

        [Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
        public override void prepareAttributes()
        {
            typeDefinition = getContainingSimpleType();
            // This runs before the attributes are read, so the derivation method is set even if
            // the itemType checks below fail.
            typeDefinition.setDerivationMethodName("list");
            AttributeCollection attributeCollection = getAttributeList();
            allowAttributes(attributeCollection, new string[2] { "id", "itemType" });
            processId();
            string text = attributeCollection.getValue("", "itemType");
            if (text != null)
            {
                // The flag is set before the name is resolved, so validate still treats itemType
                // as present after a resolution error.
                foundItemType = true;
                int fingerprint;
                try
                {
                    fingerprint = getFingerprint(text, false);
                }
                catch (SchemaException exception)
                {
                    error(Throwable.instancehelper_getMessage(exception));
                    return;
                }
                // Fingerprints 634 and 633 only warn, while 632 and 630 are errors. In both cases
                // the method goes on and still sets the reference.
                if (fingerprint == 634 || fingerprint == 633)
                {
                    warning(new StringBuilder().append("Type ").append(text).append(" is recognized by Saxon but is not interoperable").toString());
                }
                else if (fingerprint == 632 || fingerprint == 630)
                {
                    error(new StringBuilder().append("Type ").append(text).append(" cannot be used as an item type").toString());
                }
                TypeReference typeReference = new TypeReference(fingerprint, (EnterpriseConfiguration)getConfiguration(), this);
                typeDefinition.setItemTypeReference(typeReference);
            }
        }

        [Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
        public override void validate(SchemaCompiler compiler)
        {
            bool flag = false;
            bool flag2 = false;
            AxisIterator axisIterator = iterateAxis(Axis.CHILD);
            while (true)
            {
                NodeInfo nodeInfo = (NodeInfo)axisIterator.next();
                if (nodeInfo == null)
                {
                    break;
                }
                // Only fingerprint 578 (checked as annotation) and fingerprint 619 (checked as
                // simpleType) are accepted. 619 drops out of the if to the checks below, and any
                // other child is reported as illegal and skipped.
                int fingerprint = nodeInfo.getFingerprint();
                int num = fingerprint;
                if (num != 578)
                {
                    if (num != 619)
                    {
                        illegalElement(nodeInfo);
                        continue;
                    }
                }
                else
                {
                    if (flag2)
                    {
                        mustBeFirstElement("annotation");
                    }
                    if (flag)
                    {
                        duplicateElement("annotation");
                    }
                    flag = true;
                    continue;
                }
                // An inline type next to itemType is reported, but both are kept.
                // prepareAttributes has already set a reference from the attribute, and
                // postValidate later replaces it with the inline one.
                if (foundItemType)
                {
                    mutuallyExclusiveElementAndAttribute("simpleType", "itemType");
                }
                if (flag2)
                {
                    duplicateElement("simpleType");
                }
                flag2 = true;
            }
            // With neither the attribute nor an inline type, the list has no item type at all.
            if (!foundItemType && !flag2)
            {
                string text = "A <list> element must either have an @itemType attribute or a <simpleType> child";
                error(text);
            }
        }

        [Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
        public override void postValidate(SchemaCompiler compiler)
        {
            AxisIterator axisIterator = iterateAxis(Axis.CHILD);
            while (true)
            {
                NodeInfo nodeInfo = (NodeInfo)axisIterator.next();
                if (nodeInfo == null)
                {
                    break;
                }
                // Each fingerprint-619 child sets the reference again, so with several such
                // children the last one wins. setTarget attaches the child's compiled definition
                // to the new reference.
                if (nodeInfo.getFingerprint() == 619)
                {
                    SimpleTypeDefinition simpleTypeDefinition = ((XSDSimpleType)nodeInfo).getSimpleTypeDefinition();
                    TypeReference typeReference = new TypeReference(simpleTypeDefinition.getFingerprint(), (EnterpriseConfiguration)getConfiguration(), (XSDSimpleType)nodeInfo);
                    typeReference.setTarget(simpleTypeDefinition);
                    typeDefinition.setItemTypeReference(typeReference);
                }
            }
        }
    }
}
