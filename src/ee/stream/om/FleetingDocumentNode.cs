using System;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using java.util;
using com.weldelia.ee.stream;
using com.weldelia.ee.stream.watch;
using net.sf.saxon.@event;
using net.sf.saxon.tree.iter;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.ee.stream.om
{
    public class FleetingDocumentNode : FleetingParentNode, TreeInfo, javax.xml.transform.Source
    {

        private Configuration config;
        private String systemId;
        private long documentNumber;
        /// <summary>
        /// Node numbers start at 1 and grow by one per allocation; the counter is never reset, so
        /// numbers stay distinct within one document.
        /// </summary>
        private int lastNodeNumber = 1;
        private HashMap userData;
        private MultiAccumulatorWatch multiAccumulatorWatch;
        private Map unparsedEntities = null;
        private List initialCommentsAndProcessingInstructions = null;
        private SpaceStrippingRule spaceStrippingRule = NoElementsSpaceStrippingRule.getInstance();

        public virtual MultiAccumulatorWatch getMultiAccumulatorWatch()
        {
            return multiAccumulatorWatch;
        }

        /**
         * Create a fleeting document node
         */

        public FleetingDocumentNode(long docNr)
        {

            setNodeKind(net.sf.saxon.type.Type.DOCUMENT);
            // The document is its own root, so root lookups on any descendant end here.
            root = this;
            setSystemId("");
            this.documentNumber = docNr;
            // Marked as having children up front, since in streaming mode the content has not been
            // read when the node is created.
            setHasChildren(true);
        }

        public virtual void setConfiguration(net.sf.saxon.Configuration config)
        {
            this.config = config;
        }

        public override AtomicSequence atomize()
        {
            return new UntypedAtomicValue(getStringValueCS());
        }

        /// <summary>
        /// Returns the current number and then advances it: the first call yields 1, the second 2.
        /// </summary>
        protected internal virtual int allocateNodeNumber()
        {
            return lastNodeNumber++;
        }

        public override String getSystemId()
        {
            return systemId;
        }


        public override net.sf.saxon.Configuration getConfiguration()
        {
            return config;
        }

        public override NamePool getNamePool()
        {
            return config.getNamePool();
        }

        public override void setSystemId(String systemId)
        {
            this.systemId = systemId;
        }

        public virtual NodeInfo getRootNode()
        {
            return this;
        }

        public override TreeInfo getTreeInfo()
        {
            return this;
        }




        public virtual long getDocumentNumber()
        {
            return documentNumber;
        }

        /**
        * Add an unparsed entity to the document
        *
        * @param name     the name of the unparsed entity
        * @param systemID The system identifier of the unparsed entity
        * @param publicID The public identifier of the unparsed entity
        * @throws net.sf.saxon.trans.XPathException if this isn't allowed
        */

        public virtual void setUnparsedEntity(String name, String systemID, String publicID)
        {
            // The map is only created on first use, so a document without unparsed entities keeps
            // it null; readers must check for that.
            if (unparsedEntities == null)
            {
                unparsedEntities = new HashMap();
            }

            // A later entity with the same name replaces the earlier one. The array holds the
            // system ID first and the public ID second, and the public ID may be null.
            unparsedEntities.put(name, new String[] { systemID, publicID });
        }

        /**
         * Save significant top-level nodes that precede the root element (comments and processing
         * instructions) at the time they are encountered
         *
         * @param node the node to be saved
         */

        public virtual void captureInitialCommentOrProcessingInstruction(NodeInfo node)
        {
            if (initialCommentsAndProcessingInstructions == null)
            {
                // Created lazily with a small capacity, since few nodes usually precede the root
                // element.
                initialCommentsAndProcessingInstructions = new ArrayList(4);
            }
            initialCommentsAndProcessingInstructions.add(node);
        }

        /**
         * Ensure that all top-level nodes that precede the root element (comments and processing
         * instructions) are written before the root element
         *
         * @param out     the receiver to process the comments and PIs
         */

        public virtual void copyInitialCommentsAndProcessingInstructions(Receiver @out)
        {
            if (initialCommentsAndProcessingInstructions != null)
            {
                Iterator iter = initialCommentsAndProcessingInstructions.iterator();
                while (iter.hasNext())
                {
                    NodeInfo node = (NodeInfo)iter.next();
                    switch (node.getNodeKind())
                    {
                        case net.sf.saxon.type.Type.PROCESSING_INSTRUCTION:
                            // The node is replayed as a fresh event from its name and string
                            // value, with no location and no properties, so the original node's
                            // position is not carried over.
                            @out.processingInstruction(
                                    node.getLocalPart(), node.getStringValue(), ExplicitLocation.UNKNOWN_LOCATION, 0);
                            break;

                        case net.sf.saxon.type.Type.COMMENT:
                            @out.comment(node.getStringValue(), ExplicitLocation.UNKNOWN_LOCATION, 0);
                            break;

                        default:
                            // Only comments and processing instructions are expected here; any
                            // other kind captured before the root element is rejected rather than
                            // silently skipped.
                            throw new java.lang.IllegalStateException();

                    }
                }
            }
            // The list is dropped even when it was null, so a second call writes nothing; each
            // captured node is replayed at most once.
            initialCommentsAndProcessingInstructions = null;
        }

        public virtual NodeInfo selectID(String id, Boolean getParent)
        {
            return null;
        }

        public virtual Boolean isTyped()
        {
            return false;
        }

        /**
        * Get all the unparsed entity names
        *
        * @return an Iterator, whose items will be of type String, containing all the
        *         names of unparsed entities defined in this document.
        */

        public virtual Iterator getUnparsedEntityNames()
        {
            if (unparsedEntities == null)
            {
                // An empty iterator is returned instead of null, so callers can always loop over
                // the result.
                return Collections.emptyList().iterator();
            }
            else
            {
                return unparsedEntities.keySet().iterator();
            }
        }

        /**
        * Get the unparsed entity with a given name
        *
        * @param name the name of the entity
        * @return if the entity exists, return an array of two Strings, the first
        *         holding the system ID of the entity, the second holding the public
        *         ID if there is one, or null if there is not. If the entity does not
        *         exist, return null.
        */

        public virtual String[] getUnparsedEntity(String name)
        {
            // Null here means either that no entities were declared or that the name is unknown;
            // callers cannot tell which.
            if (unparsedEntities == null)
            {
                return null;
            }

            return (String[])unparsedEntities.get(name);
        }

        public override void copy(Receiver @out, int copyOptions, Location locationId)
        {
            // A streamed document cannot be copied as a whole, because its content is consumed as
            // it passes.
            throw new java.lang.UnsupportedOperationException(
                    "copy() is not supported in streaming mode for document nodes");
        }

        public override String getBaseURI()
        {
            return systemId;
        }

        public virtual void setMultiAccumulatorWatch(MultiAccumulatorWatch multiWatch)
        {
            multiAccumulatorWatch = multiWatch;
        }

        public virtual void setSpaceStrippingRule(SpaceStrippingRule rule)
        {
            spaceStrippingRule = rule;
        }

        public virtual SpaceStrippingRule getSpaceStrippingRule()
        {
            return spaceStrippingRule;
        }

        /// <summary>
        /// Passing a null value removes the key, so a stored null can never be told apart from an
        /// absent key.
        /// </summary>
        public virtual void setUserData(String key, Object value)
        {
            if (userData == null)
            {
                userData = new HashMap(4);
            }
            if (value == null)
            {
                userData.remove(key);
            }
            else
            {
                userData.put(key, value);
            }
        }

        public virtual Object getUserData(String key)
        {
            // Reading before any value was set returns null without creating the map.
            if (userData == null)
            {
                return null;
            }
            return userData.get(key);
        }

    }
}
