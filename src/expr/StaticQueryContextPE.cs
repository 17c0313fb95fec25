/*
 * A query static context that holds its own extension function library, so the overridden getter
 * returns whatever the setter stored.
 */
using net.sf.saxon.query;
using net.sf.saxon.functions;
using Configuration = net.sf.saxon.Configuration;
using FunctionLibrary = net.sf.saxon.functions.FunctionLibrary;
namespace com.weldelia.expr
{
	public class StaticQueryContextPE:StaticQueryContext
	{
		public StaticQueryContextPE(Configuration config, bool copyFromDefault):base(config, copyFromDefault)
		{
		}

        /// <summary>
        /// Null until setExtensionFunctionLibrary runs, so the getter returns null before then.
        /// </summary>
        private FunctionLibrary extensionFunctionLibrary;

        public virtual void setExtensionFunctionLibrary(FunctionLibrary library)
        {
            extensionFunctionLibrary = library;
        }

        public override FunctionLibrary getExtensionFunctionLibrary() 
        {
            return extensionFunctionLibrary;
        }

	}
}
