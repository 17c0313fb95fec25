namespace com.weldelia.stream.watch {
		using ItemFeed = com.weldelia.stream.feed.ItemFeed;
		using Expression = net.sf.saxon.expr.Expression;
		using XPathContext = net.sf.saxon.expr.XPathContext;
		using Item = net.sf.saxon.om.Item;
		using IntegerValue = net.sf.saxon.value.IntegerValue;
		using AnyNodeTest = net.sf.saxon.pattern.AnyNodeTest;
		using Receiver = net.sf.saxon.@event.Receiver;
		using Watch = com.weldelia.stream.watch.Watch;
		using FleetingNode = com.weldelia.stream.om.FleetingNode;
		using Feed = com.weldelia.stream.feed.Feed;
		using XPathException = net.sf.saxon.trans.XPathException;

		/// <summary>
		/// This is a feed dedicated to the specific purpose of evaluating the action clause
		/// of xsl:for-each-group, in the case where the clause consists of a constructor
		/// for a document or element node containing only an apply-templates instruction
		/// rooted at the start of a guaranteed streamable pattern. We know we don't need to
		/// retain the entire contents of the grouped nodes, we just need to discover the
		/// properties of the nodes as they appear in the stream.
		/// </summary>
		/// <seealso cref= com.weldelia.stream.watch.ItemStoppingFeed </seealso>

		public class GroupedItemStoppingFeed : ItemFeed {

			/// <summary>
			/// Create a GroupedItemStoppingFeed
			/// </summary>
			/// <param name="expression">the expression that is being evaluated in this feed (in clock-work
			/// push mode), provided to this consumer of this feed to give information about the
			/// expected type of the items supplied</param>
			/// <param name="result">the destination to which the nodes will be delivered.</param>
			/// <param name="contextStack">the stack of XPathContext objects for use by the expression that is
			///                            evaluating this feed when it is clocked into action.</param>

			public GroupedItemStoppingFeed(Expression expression, Feed result, java.util.Stack contextStack) : base(expression, result, contextStack) {
			}

			/// <summary>
			/// Open the feed </summary>
			/// <exception cref="XPathException"> if any error occurs detected by a subexpression,
			/// for example, an arithmetic error like divide by zero, or an XSLT-defined
			/// error like xsl:message terminate="yes".</exception>

			public override void open() /*throws XPathException*/ {
			}

			/// <summary>
			/// Deliver a node to the feed.
			/// Called by expressions that push nodes into the feed.
			/// </summary>
			/// <param name="item">the item to be sent to the Feed</param>
			/// <exception cref="net.sf.saxon.trans.XPathException"> if any error occurs detected by a subexpression,
			/// for example, an arithmetic error like divide by zero, or an XSLT-defined
			/// error like xsl:message terminate="yes".</exception>

			public override void append(Item item) /*throws XPathException*/ {
				// Each item goes straight to the result unchanged. Nothing is retained and no
				// group state is kept. That is why open and close have nothing to do.
				getResult().append(item);
			}

			/// <summary>
			/// Close the feed. </summary>
			/// <exception cref="XPathException"> if any error occurs detected by a subexpression,
			/// for example, an arithmetic error like divide by zero, or an XSLT-defined
			/// error like xsl:message terminate="yes".</exception>

			public override void close() /*throws XPathException*/ {
			}

		}

}
