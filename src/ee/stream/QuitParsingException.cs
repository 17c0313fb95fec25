/*
 * Exception type wrapping Saxon's quit-parsing exception: the parameterless form supplies a fixed
 * message and error code, and the other constructors pass their arguments to the base class.
 */
using System;
using System.Runtime.Serialization;

namespace com.weldelia.ee.stream
{
    [Serializable]
    public class QuitParsingException : net.sf.saxon.trans.QuitParsingException
    {
        public QuitParsingException() : base("No more input required", "SXQP0001") {}

        public QuitParsingException(bool notifiedByConsumer) : base(notifiedByConsumer) {}

        protected QuitParsingException(SerializationInfo info, StreamingContext context) : base(info, context) {}
    }
}
