/*
 * Remembers schema documents that have already been loaded, keyed by system ID together with
 * target namespace, so a caller can look a document up before reading it again; it also carries
 * the configuration and exposes that configuration's name pool.
 */
namespace com.weldelia.ee.schema
{
    using XSDSchema = com.weldelia.ee.schema.sdoc.XSDSchema;
    using EnterpriseConfiguration = com.weldelia.config.EnterpriseConfiguration;
    using HashMap = java.util.HashMap;

    /// <summary>
    /// A cache to record source code of schema documents that have already been loaded, to prevent
    /// documents being read more than once.
    /// </summary>
    public class SchemaDocumentCache
    {
        private HashMap documentsAlreadyRead;
        private EnterpriseConfiguration config;

        public SchemaDocumentCache(EnterpriseConfiguration config)
        {
            documentsAlreadyRead = new HashMap(10);
            this.config = config;
        }

        public virtual EnterpriseConfiguration getConfiguration()
        {
            return config;
        }

        public virtual net.sf.saxon.om.NamePool getNamePool()
        {
            return config.getNamePool();
        }

        public virtual void markAsRead(string systemId, XSDSchema schema)
        {
            // Key example: system ID "a.xsd" with namespace "urn:x" gives "a.xsd##urn:x"; marking
            // the same pair again replaces the earlier schema.
            documentsAlreadyRead.put(systemId + "##" + schema.getTargetNamespace(), schema);
        }

        public virtual XSDSchema getExistingSchemaDocument(string systemId, string targetNamespace)
        {
            // Uses the same key format as markAsRead, so a hit requires the namespace passed here
            // to equal the stored schema's target namespace; a miss returns null.
            return (XSDSchema) documentsAlreadyRead.get(systemId + "##" + targetNamespace);
        }
    }
}
