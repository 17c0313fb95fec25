namespace com.weldelia.ee.stream.feed{
    using net.sf.saxon.expr.parser;
    using net.sf.saxon.trans;
    using net.sf.saxon.tree.util;
    using com.weldelia.ee.validate;
    using net.sf.saxon.@event;

    /// <summary>
    /// A simple Receiver that gets the string value of an item. It is used by instructions
    /// such as xsl:attribute where we need to get the value as text.
    /// </summary>
    public class StringValueGatherer : Checker
    {
        /// <summary>
        /// Shared with the pending item that created this gatherer, so appended text is visible to
        /// it without copying.
        /// </summary>
        private FastStringBuffer buffer;
        public StringValueGatherer(FastStringBuffer buffer)
        {
            this.buffer = buffer;
        }

        /// <summary>
        /// Only character events are recorded; other events are handled by Checker.
        /// </summary>
        public override void characters(java.lang.CharSequence chars, Location locationId, int properties)
        {
            buffer.append(chars);
        }
    }
}
