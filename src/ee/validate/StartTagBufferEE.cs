using java.lang;
using java.util;
using net.sf.saxon.@event;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.tree.tiny;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
namespace com.weldelia.ee.validate
{
    /// <summary>
    /// Keeps one attribute collection per open element so attributes inherited from ancestors can
    /// be added to the buffered start tag.
    /// </summary>
    public class StartTagBufferEE : StartTagBuffer
    {
        /// <summary>
        /// Holds one entry per open element, pushed in startElement and popped in endElement; it
        /// starts as the shared empty collection.
        /// </summary>
        private Stack stack;
        /// <summary>
        /// Once set false it stays false, even after the elements holding inherited attributes are
        /// closed.
        /// </summary>
        private bool empty;
        private NodeInfo elementNode;

        public StartTagBufferEE(net.sf.saxon.@event.Receiver next)
            : base(next)
        {
            stack = new Stack();
            empty = true;
        }

        /// <summary>
        /// Builds a tree holding just the current start tag, with its namespaces and attributes
        /// plus inherited ones; it is cached until the next startElement.
        /// </summary>
        public virtual NodeInfo createSkeletonElementNode()
        {
            if (elementNode == null)
            {
                int length = bufferedAttributes.getLength();
                TinyBuilder tinyBuilder = new TinyBuilder(getPipelineConfiguration());
                tinyBuilder.setSystemId(systemId);
                // Size hints: 2 nodes for the document and element, plus 2 spare slots for
                // attributes and namespaces; 3 buffered attributes give a hint of 5.
                Statistics statistics = new Statistics(2, length + 2, namespacesSize + 2, 16);
                tinyBuilder.setStatistics(statistics);
                tinyBuilder.open();
                tinyBuilder.startElement(elementNameCode, Untyped.getInstance(), ExplicitLocation.UNKNOWN_LOCATION, 0);
                int i = 0;
                while (i < namespacesSize)
                {
                    tinyBuilder.@namespace(namespaces[i], 0);
                    i++;
                }
                AttributeCollectionImpl attributeCollectionImpl = bufferedAttributes;
                if (hasInheritedAttributes())
                {
                    // The buffered attributes are copied so that adding inherited ones does not
                    // change the start tag that is passed on.
                    if (bufferedAttributes.getLength() == 0)
                    {
                        attributeCollectionImpl = new AttributeCollectionImpl(getConfiguration());
                    }
                    else
                    {
                        attributeCollectionImpl = AttributeCollectionImpl.copy(bufferedAttributes);
                    }
                    gatherInheritedAttributes(attributeCollectionImpl);
                }
                int j = 0;
                while (j < attributeCollectionImpl.getLength())
                {
                    tinyBuilder.attribute(attributeCollectionImpl.getNodeName(j), BuiltInAtomicType.UNTYPED_ATOMIC, CharSequence.Cast(attributeCollectionImpl.getValue(j)), ExplicitLocation.UNKNOWN_LOCATION, 0);
                    j++;
                }
                tinyBuilder.startContent();
                tinyBuilder.endElement();
                elementNode = tinyBuilder.getCurrentRoot();
            }
            return elementNode;
        }

        public virtual void notifyInheritableAttribute(NodeName nameCode, string value, Location location, int properties)
        {
            AttributeCollection attributeCollection = (AttributeCollection)stack.peek();
            // The shared empty collection must never be modified, so the top entry is first
            // replaced by a new collection of its own.
            if (attributeCollection == AttributeCollectionImpl.EMPTY_ATTRIBUTE_COLLECTION)
            {
                stack.pop();
                attributeCollection = new AttributeCollectionImpl(getConfiguration());
                stack.push(attributeCollection);
            }
            ((AttributeCollectionImpl)attributeCollection).addAttribute(nameCode, BuiltInAtomicType.UNTYPED_ATOMIC, value, location, properties);
            empty = false;
        }

        public virtual bool hasInheritedAttributes()
        {
            return !empty;
        }

        /// <summary>
        /// Walks from the innermost element outwards and adds a name only if it is not already
        /// there, so attributes on the element itself and nearer ancestors win over more distant
        /// ones.
        /// </summary>
        public virtual void gatherInheritedAttributes(AttributeCollectionImpl atts)
        {
            int level = stack.size() - 1;
            while (level >= 0)
            {
                AttributeCollection attributeCollection = (AttributeCollection)stack.get(level);
                int index = 0;
                while (index < attributeCollection.getLength())
                {
                    NodeName nodeName = attributeCollection.getNodeName(index);
                    if (atts.findByNodeName(nodeName) == -1)
                    {
                        atts.addAttribute(nodeName, BuiltInAtomicType.UNTYPED_ATOMIC, attributeCollection.getValue(index), attributeCollection.getLocation(index), attributeCollection.getProperties(index));
                    }
                    index++;
                }
                level += -1;
            }
        }

        public override void startElement(NodeName nameCode, SchemaType typeCode, Location location, int properties)
        {
            // The element's own entry is pushed before its start tag is buffered, so attributes
            // reported during that step go to the new element.
            stack.push(AttributeCollectionImpl.EMPTY_ATTRIBUTE_COLLECTION);
            elementNode = null;
            base.startElement(nameCode, typeCode, location, properties);
        }

        public override void endElement()
        {
            stack.pop();
            base.endElement();
        }
    }
}
