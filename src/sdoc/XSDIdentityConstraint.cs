/*
 * Checks and records one identity constraint declaration of a schema document, across two passes.
 * prepareAttributes reads the attributes and picks a KeyRef, Unique or Key object from the
 * element's own fingerprint. It then configures that object and registers it with the containing
 * schema. validate only checks the order and number of the children. postValidate runs later and
 * copies the selector and field objects built by those children into the same constraint. The
 * field carries the constraint between the passes, and while it is null, as after a missing
 * 'refer', postValidate does nothing.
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
    public class XSDIdentityConstraint : SchemaElement
    {
        private IdentityConstraint identityConstraint = null;

        public XSDIdentityConstraint()
        {
            identityConstraint = null;
        }

        public virtual IdentityConstraint getIdentityConstraint()
        {
            return identityConstraint;
        }

        [Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
        public override void prepareAttributes()
        {
            AttributeCollection attributeCollection = getAttributeList();
            // Only the fingerprint-600 element may carry 'refer', because only that branch builds
            // a KeyRef, which needs the referenced name.
            if (getFingerprint() == 600)
            {
                allowAttributes(attributeCollection, new string[3] { "id", "name", "refer" });
            }
            else
            {
                allowAttributes(attributeCollection, new string[2] { "id", "name" });
            }
            string text = attributeCollection.getValue("", "name");
            if (text == null)
            {
                missingAttribute("name");
                // If reporting the missing name returns, a placeholder of the form 'saxon-error-'
                // + local part + '-name' lets the constraint still be built and registered.
                text = new StringBuilder().append("saxon-error-").append(getLocalPart()).append("-name").toString();
            }
            int nameCode = getNameCode(text, true);
            if (getFingerprint() == 600)
            {
                string text2 = attributeCollection.getValue("", "refer");
                if (text2 == null)
                {
                    missingAttribute("refer");
                    // Returns before any constraint is created, so the field stays null, nothing
                    // is registered, and postValidate later skips this element.
                    return;
                }
                int num;
                try
                {
                    num = getFingerprint(text2, false);
                }
                catch (SchemaException exception)
                {
                    // An unresolvable 'refer' is reported, and a name allocated in the Saxon
                    // namespace still gives the KeyRef a number.
                    num = getNamePool().allocate("", "http://saxon.sf.net/", "_nonexistent_key_definition_");
                    error(Throwable.instancehelper_getMessage(exception));
                }
                identityConstraint = new KeyRef(num);
            }
            else if (getFingerprint() == 623)
            {
                identityConstraint = new Unique();
            }
            else
            {
                identityConstraint = new Key();
            }
            identityConstraint.setConfiguration((EnterpriseConfiguration)getConfiguration());
            identityConstraint.setLocator(this);
            identityConstraint.setNameCode(nameCode);
            SingleNamespaceSchema schema = getSchema();
            // 1048575 is 0xFFFFF, so the lookup uses only the low 20 bits of the name code; for
            // example 0x300123 becomes 0x00123. The check comes before addIdentityConstraint so
            // that it only sees earlier constraints, and the constraint is still added after a
            // duplicate is reported.
            if (schema.getIdentityConstraint(nameCode & 1048575) != null)
            {
                duplicate("identity constraint", text);
            }
            processId();
            schema.addIdentityConstraint(identityConstraint);
        }

        [Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
        public override void validate(SchemaCompiler compiler)
        {
            bool flag = false;
            bool flag2 = false;
            bool flag3 = false;
            AxisIterator axisIterator = iterateAxis(Axis.CHILD);
            while (true)
            {
                NodeInfo nodeInfo = (NodeInfo)axisIterator.next();
                if (nodeInfo == null)
                {
                    break;
                }
                // The children must be an optional annotation first, then one selector, then one
                // or more fields. The three flags record which kinds have been seen so far, and
                // any other child is reported as illegal.
                switch (nodeInfo.getFingerprint())
                {
                    default:
                        illegalElement(nodeInfo);
                        break;
                    case 578:
                        if (flag)
                        {
                            duplicateElement("annotation");
                        }
                        if (flag2 || flag3)
                        {
                            mustBeFirstElement("annotation");
                        }
                        flag = true;
                        break;
                    case 616:
                        // A selector after any field breaks the required order. Fields may repeat,
                        // so the field case only sets its flag.
                        if (flag3)
                        {
                            mustPrecede("selector", "field");
                        }
                        if (flag2)
                        {
                            duplicateElement("selector");
                        }
                        flag2 = true;
                        break;
                    case 594:
                        flag3 = true;
                        break;
                }
            }
            // These checks run after the loop, so a missing selector or a missing field is
            // reported once, whatever the children are.
            if (!flag2)
            {
                missingChildElement("selector");
            }
            if (!flag3)
            {
                missingChildElement("field");
            }
        }

        [Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
        public override void postValidate(SchemaCompiler compiler)
        {
            if (identityConstraint == null)
            {
                return;
            }
            AxisIterator axisIterator = iterateAxis(Axis.CHILD);
            while (true)
            {
                NodeInfo nodeInfo = (NodeInfo)axisIterator.next();
                if (nodeInfo == null)
                {
                    break;
                }
                // The selector case sets the constraint's selector and continues. The field case
                // breaks out of the switch to reach addField below, so fields are added in
                // document order. Both casts rely on these children being XSDFieldOrSelector
                // nodes.
                switch (nodeInfo.getFingerprint())
                {
                    default:
                        continue;
                    case 578:
                        continue;
                    case 616:
                    {
                        IdentitySelector identitySelector = ((XSDFieldOrSelector)nodeInfo).getIdentitySelector();
                        identityConstraint.setSelector(identitySelector);
                        continue;
                    }
                    case 594:
                        break;
                }
                IdentityField identityField = ((XSDFieldOrSelector)nodeInfo).getIdentityField();
                identityConstraint.addField(identityField);
            }
        }
    }
}
