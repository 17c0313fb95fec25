/*
 * Document node that serves as the root of its own tree, holding the configuration, system ID,
 * document number, accumulator watch map and per-key user data. The constructor marks the node as
 * a document and makes it its own root. Node numbers are handed out by a counter, and the user
 * data map is created only on first write. ID lookup, typing and unparsed entities are stubbed
 * out, and copy always fails.
 */
using com.weldelia.stream.watch;
using com.weldelia.xslt3.instruct;

using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.om;
using net.sf.saxon.type;

using java.util;

namespace com.weldelia.stream.om
{

    public class FleetingDocumentNode : FleetingParentNode, DocumentInfo
    {

        private Configuration config;
        private string systemId;
        private long documentNumber;
        /// <summary>
        /// Next number handed out by allocateNodeNumber, starting at 1.
        /// </summary>
        private int lastNodeNumber = 1;
        private HashMap userData; // a HashMap created on demand to hold arbitrary data about this node

        // map containing accumulator watches for this document
        private Map accumulatorWatchMap;

        public virtual Map getAccumulatorWatchMap()
        {
            return accumulatorWatchMap;
        }

        protected internal virtual int allocateNodeNumber()
        {
            // Post-increment returns the current value, then advances it: the first call gives 1,
            // the second 2.
            return lastNodeNumber++;
        }

        public override string getSystemId()
        {
            return systemId;
        }

        public override Configuration getConfiguration()
        {
            return config;
        }

        public override NamePool getNamePool()
        {
            // Relies on setConfiguration having been called first; with config still null this
            // dereference fails.
            return config.getNamePool();
        }

        public override long getDocumentNumber()
        {
            return documentNumber;
        }

        public override void setSystemId(string systemId)
        {
            this.systemId = systemId;
        }

        public FleetingDocumentNode(long docNr) : base()
        {
            setNodeKind(Type.DOCUMENT);
            // The document node is the root of its own tree.
            root = this;
            setSystemId("");
            documentNumber = docNr;
        }

        public virtual void setConfiguration(Configuration config)
        {
            this.config = config;
        }

        public virtual NodeInfo selectID(string id, bool getParent)
        {
            // No ID index is kept, so every lookup returns null whatever id or getParent is
            // passed.
            return null;
        }

        public virtual bool isTyped()
        {
            return false;
        }

        public virtual Iterator getUnparsedEntityNames()
        {
            return Collections.EMPTY_LIST.iterator();
        }

        public virtual string[] getUnparsedEntity(string name)
        {
            return null;
        }

        public override void copy(Receiver @out, int copyOptions, int locationId)
        {
            // Always throws, so callers must not copy this node to a Receiver.
            throw new java.lang.UnsupportedOperationException("copy() is not supported in streaming mode for document nodes");
        }

        public override string getBaseURI()
        {
            // The base URI is simply the system ID.
            return systemId;
        }

        public virtual void setAccumulatorWatchMap(Map accumulatorWatchMap)
        {
            this.accumulatorWatchMap = accumulatorWatchMap;
        }

        public virtual void setUserData(string key, object value)
        {
            if (userData == null)
            {
                // The map is created lazily on the first write, so reads before then find no map.
                userData = new HashMap(4);
            }
            // Passing null deletes the key rather than storing null, so a later getUserData for it
            // returns null.
            if (value == null)
            {
                userData.remove(key);
            }
            else
            {
                userData.put(key, value);
            }
        }

        public virtual object getUserData(string key)
        {
            if (userData == null)
            {
                // Nothing has been stored yet.
                return null;
            }
            return userData.get(key);
        }
    }
}
