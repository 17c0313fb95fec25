namespace com.weldelia.stream.feed
{
    using System.Collections.Generic;
    using Configuration = net.sf.saxon.Configuration;
    using PipelineConfiguration = net.sf.saxon.@event.PipelineConfiguration;
    using Item = net.sf.saxon.om.Item;
    using NodeInfo = net.sf.saxon.om.NodeInfo;
    using XPathException = net.sf.saxon.trans.XPathException;
    using Watch = com.weldelia.stream.watch.Watch;
    using FleetingNode = com.weldelia.stream.om.FleetingNode;


    /// <summary>
    ///  A feed that accumulates items sent to it in the form of a sequence in
    /// memory.
    /// </summary>
    public class RetainingFeed : Feed
    {
        /// <summary>
        /// Items are kept in arrival order. The capacity of 4 is only an initial size; the list
        /// grows as needed.
        /// </summary>
        java.util.List buffer = new java.util.ArrayList(4);
        private PipelineConfiguration pipe;

        /// <summary>
        /// Create a RetainingFeed
        /// </summary>
        /// <param name="pipe">The pipeline configuration</param>

        public RetainingFeed(PipelineConfiguration pipe)
        {
            this.pipe = pipe;
        }

        /// <summary>
        /// Deliver an item to the feed. Called by expressions that push nodes into the feed. </summary>
        /// <param name="item"> an item being returned from the expression that is under evaluation</param>
        /// <exception cref="net.sf.saxon.trans.XPathException"> if an error occurs while adding the item to the feed,
        /// for example exceeding a buffer size limit.</exception>

        public virtual void append(Item item) /*throws XPathException*/
        {
            // Appending does not depend on open having been called, and open and close never clear
            // the buffer. Items therefore accumulate across successive open/close cycles.
            buffer.add(item);
        }

        /// <summary>
        /// Open the feed. This method must be called unconditionally before using any append methods.
        /// Calling open has different effects for different implementations of Feed, but all of them allow
        /// for further data to be appended to an already-open feed. If the method <code> append</code> requires
        /// a context, such as a dynamic context or an XPathContext, then it must be supplied.
        /// </summary>
        /// <exception cref="net.sf.saxon.trans.XPathException"> if any errors occur opening the feed, for example
        /// leaving insufficent memory to accommodate the subsequent input.</exception>

        public virtual void open() /*throws XPathException*/
        {
            // no-op
        }

        /// <summary>
        /// Close the feed. After calling close, the method <code> append</code> will not be called again until the
        /// feed has been reopened. Both logically and conceptually, close() and open() mark the boundaries for
        /// evaluation of an expression, for example a call on a template or a call on an XPath expression. It is
        /// the client's responsibility to call open() and close() in the correct sequence, and to ensure that the
        /// last call is close().
        /// <para>
        /// In the case of serial execution the Feed that is supplied to the root expression must be from a class
        /// such as ReceiverFeed which acts as a bridge to a push processing pipeline, and in this case
        /// each call of open() must be paired with a call of close().
        /// </para>
        /// <para>
        /// In the case of parallel execution, the operation of a push pipeline (which corresponds to a serial
        /// execution strategy) is event-driven via the calls to append() on the outermost Feed and control returns
        /// to the client when all the event processing is complete. The Feed class that acts as the interface to
        /// the client must therefore be prepared not only for control to return after a single event, but also
        /// for the fact that a full call/return cycle may be used to process multiple events, before returning
        /// from the initial call on close() (if that is one of the events being processed). It must therefore be
        /// prepared to be called several times for the &lt;open&gt;...&lt;close&gt; sequence of calls, without the
        /// client necessarily being aware of this internal control flow.
        /// </para>
        /// </summary>
        /// <exception cref="net.sf.saxon.trans.XPathException"> if any subexpression detects an error, for example
        /// an XSLT xsl:message terminate="yes"; or if a call on close() is made when there is no open </exception>

        public virtual void close() /*throws XPathException*/
        {
        }

        /// <summary>
        /// Get the pipeline configuration
        /// </summary>
        /// <returns> the pipeline configuration supplied when the feed was created</returns>

        public virtual PipelineConfiguration getPipelineConfiguration()
        {
            return pipe;
        }

        /// <summary>
        /// Get the retained sequence as a list
        /// </summary>
        /// <returns> the retained items</returns>

        public virtual java.util.List getValue()
        {
            // The live list is returned, not a copy. Later appends show up in it, and changes made
            // by the caller alter what the feed holds.
            return buffer;
        }
    }


}
