using System;
using System.Runtime.Serialization;

namespace com.weldelia.ee.stream
{
    [Serializable]
    public class QuitParsingException : net.sf.saxon.trans.XPathException
    {
        public QuitParsingException() : base("No more input required", "SXQP0001") {}

        /// <summary>
        /// Lets the runtime rebuild this exception when it is deserialized.
        /// </summary>
        protected QuitParsingException(SerializationInfo info, StreamingContext context) : base(info, context) {}
    }
}
