using com.weldelia.stream.feed;
using com.weldelia.stream.om;
using java.util;
using net.sf.saxon.@event;
using net.sf.saxon.value;

namespace com.weldelia.stream.watch
{
    public class CountWatch : ComposingWatch
    {

        /**
         * A count to be maintained
         */
        protected internal long count;  // available to subclasses

        /**
         * Build a Watch class object.
         * 
         * @param result      The feed to which the count is passed.
         * @param contextStack Stack holding the XPathContext objects.
         */
        public CountWatch(Feed result, Stack contextStack)
            : base(result, contextStack)
        {
            count = 0L;
        }

        /// <summary>
        /// A selected parent node counts once, at its start; its end adds nothing.
        /// </summary>
        public override Receiver startSelectedParentNode(FleetingNode node, int locationId)
        {
            count++;
            return null;
        }

        public override void notifySelectedLeafNode(FleetingNode node, int locationId)
        {
            count++;
        }

        public override void endSelectedParentNode(int locationId)
        {
        }

        /// <summary>
        /// The total is known only when the input ends. It is sent as a single integer, 0 when
        /// nothing matched, and then the result closes.
        /// </summary>
        public override void close()
        {
            getResult().append(Int64Value.makeIntegerValue(count));
            getResult().close();
        }
    }
}
