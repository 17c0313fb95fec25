using net.sf.saxon.@event;
using net.sf.saxon.om;

namespace com.weldelia.stream
{
    /// <summary>
    /// Convert a SequenceReceiver (push) to a SequenceIterator (pull).
    /// </summary>
    public class SequenceTransmitter : SequenceWriter
    {
        internal SequenceReceiver sequenceReceiver;

        /// <summary>
        /// Create a SequenceTransmitter
        /// </summary>
        /// <param name="out">the receiver for writing child events</param>
        public SequenceTransmitter(SequenceReceiver @out) : base(@out.getPipelineConfiguration())
        {
            this.sequenceReceiver = @out;
        }

        /// <summary>
        /// Notify the next event to the wrapper
        /// </summary>
        /// <param name="item">the item being appended directly to the sequence</param>
        public override void write(Item item)
        {
            // Items written go straight through to the wrapped receiver; 0 and 2 are passed
            // unchanged as the location and copy arguments.
            sequenceReceiver.append(item, 0, 2);
        }
    }
}
