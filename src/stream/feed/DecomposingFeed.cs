/*
 * Adapts a Feed onto a SequenceReceiver by passing each appended item straight to the receiver's
 * single-argument append; the pipeline configuration also comes from the receiver.
 */
using net.sf.saxon.@event;
using net.sf.saxon.om;

namespace com.weldelia.stream.feed
{
    /// <summary>
    /// Convert a Feed to a SequenceReceiver.
    /// </summary>
    public class DecomposingFeed : Feed
    {
        private SequenceReceiver result;

        public DecomposingFeed(SequenceReceiver result)
        {
            this.result = result;
        }

        public virtual PipelineConfiguration getPipelineConfiguration()
        {
            return result.getPipelineConfiguration();
        }

        /// <summary>
        /// Opening and closing this feed never reaches the receiver.
        /// </summary>
        public virtual void open()
        {
        }

        public virtual void close()
        {
        }

        public virtual void append(Item item)
        {
            result.append(item);
        }
    }
}
