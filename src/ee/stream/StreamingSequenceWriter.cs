/*
 * Adapts a sequence writer to a streaming feed, so each item written through the pipeline goes
 * straight to the wrapped feed's processItem.
 */
using com.weldelia.ee.stream.feed;
using IKVM.Runtime;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using PipelineConfiguration=net.sf.saxon.@event.PipelineConfiguration;
using SequenceWriter=net.sf.saxon.@event.SequenceWriter;

namespace com.weldelia.ee.stream {
    public class StreamingSequenceWriter : net.sf.saxon.@event.SequenceWriter {
        private Feed @out;

        public StreamingSequenceWriter(net.sf.saxon.@event.PipelineConfiguration pipe, com.weldelia.ee.stream.feed.Feed @out)
            : base(pipe) {
            this.@out = @out;
        }

        /// <summary>
        /// This override forwards each item as soon as it arrives and keeps nothing itself.
        /// </summary>
        public override void write(net.sf.saxon.om.Item item) {
            @out.processItem(item);
        }
    }
}
