/*
 * Holds a prepared schema tied to one target namespace string, which is set at construction and
 * may later be replaced through the setter.
 */
using com.weldelia.config;
using net.sf.saxon.value;

namespace com.weldelia.ee.schema
{
    public class SingleNamespaceSchema : PreparedSchema
    {


        public virtual string getTargetNamespace()
        {
            return targetNamespace;
        }

        public SingleNamespaceSchema(EnterpriseConfiguration config, string targetNamespace) : base(config)
        {
            this.targetNamespace = targetNamespace;
        }

        public virtual void setTargetNamespace(string targetNamespace)
        {
            // The setter trims surrounding whitespace, while the constructor stores the value as
            // given.
            this.targetNamespace = Whitespace.trim(targetNamespace);
        }

        /// <summary>The target namespace that this schema validates</summary>
        private string targetNamespace;
    }
}
