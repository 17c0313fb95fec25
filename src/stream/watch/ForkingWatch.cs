namespace com.weldelia.stream.watch {
		using Feed         = com.weldelia.stream.feed.Feed;
		using RetainingFeed = com.weldelia.stream.feed.RetainingFeed;
		using Configuration = net.sf.saxon.Configuration;
		using AbstractWatch = com.weldelia.validate.AbstractWatch;
		using NodeInfo = net.sf.saxon.om.NodeInfo;
		using Item = net.sf.saxon.om.Item;
		using Pattern = net.sf.saxon.pattern.Pattern;
		using UnionPattern = net.sf.saxon.pattern.UnionPattern;
		using SequenceReceiver = net.sf.saxon.@event.SequenceReceiver;
		using Receiver = net.sf.saxon.@event.Receiver;
		using Streamability = net.sf.saxon.expr.Streamability;
		using XPathContext = net.sf.saxon.expr.XPathContext;
		using Watch = com.weldelia.stream.watch.Watch;
		using FleetingNode = com.weldelia.stream.om.FleetingNode;
		using XPathException = net.sf.saxon.trans.XPathException;

		/// <summary>
		/// <para>A Watch representing a guarded xsl:fork expression. This can have several instances for an
		/// expression such as:
		/// <code><![CDATA[xsl:fork>
		///	<xsl:sequence select="mediaHistory//film"/>
		///	<xsl:sequence select="mediaHistory//book"/>
		///	</xsl:fork>]]></code></para>
		/// 
		/// <para>Each branch of the fork has its own <seealso cref="Watch"/>, whose selection pattern is the sequence constructor of the relevant
		/// branch (inp this case <code>mediaHistory//film</code>). The top-level (forking)
		/// watch has a selection pattern that is a union of its branches (<code> mediaHistory//film | mediaHistory//book</code>) so that
		/// any push events on the input stream will generate events sent to a watch.</para>
		/// </summary>

		public class ForkingWatch : AbstractWatch
        {
			private Watch[] children;
			private RetainingFeed[] buffers;
			private Feed destination;
			private WatchManager watchManager;
			/// <summary>
			/// Holds one set of matched branch indices per open selected parent. Sets are pushed in
			/// startSelectedParentNode and popped in endSelectedParentNode, so nested parents pair
			/// correctly.
			/// </summary>
			private java.util.Stack matchStack = new java.util.Stack();

			/// <summary>
			/// Create a ForkingWatch
			/// </summary>
			/// <param name="watchManager">The WatchManager used to handle this watch</param>
			/// <param name="children">The watches for each of the branches of the fork</param>
			/// <param name="buffers">For building the output arriving at each branch</param>
			/// <param name="destination">The feed which will eventually receive the results from the fork</param>

			public ForkingWatch(WatchManager watchManager, Watch[] children, RetainingFeed[] buffers, Feed destination) /*throws XPathException*/ {
				this.watchManager = watchManager;
				this.children = children;
				this.buffers = buffers;
				this.destination = destination;

				// At least one branch is required, because children[0] is read unconditionally.
				// The union nests to the left: for branches a, b, c it becomes (a|b)|c.
				Pattern pattern = children[0].getSelection();
				for (int i = 1; i < children.Length; i++) {
					pattern = new UnionPattern(pattern, children[i].getSelection());
				}
				setSelection(pattern);
			}

			/// <summary>
			/// Set the anchor node, which represents the context node against which the pattern was bound.
			/// </summary>
			/// <param name="anchor"> the anchor node</param>

			public override void setAnchorNode(FleetingNode anchor) {
				// The anchor is not kept on this watch; it is only handed to each branch.
				foreach (Watch c in children) {
					c.setAnchorNode(anchor);
				}
			}

			/// <summary>
			/// open a Feed. Must be called before any events are pushed. Does nothing by default. </summary>
			/// <exception cref="XPathException"> if there are dynamic errors </exception>

			public override void open() /*throws XPathException*/ {
				// destination is opened before any branch, so it is already open when close writes
				// into it.
				destination.open();
				foreach (Watch watch in children) {
					watch.open();
				}
			}

			/// <summary>
			/// Notify an event matching the watch. Delegates to each watch representing a branch of the fork.
			/// </summary>
			/// <param name="node">the node on which an event has occurred</param>
			/// <param name="locationId"> identifies the instruction in the query/stylesheet that caused this event</param>
			/// <exception cref="XPathException"> if a failure occurs reported by one of the callees </exception>

			public override void notifySelectedLeafNode(FleetingNode node, int locationId) /*throws XPathException*/ {
				XPathContext context = watchManager.getXPathContext();
				foreach (Watch watch in children) {
					// Each branch re-tests the node against its own pattern. A leaf matching
					// several branches is delivered to each of them.
					if (watch.getSelection().matches(node, context)) {
						watch.notifySelectedLeafNode(node, locationId);
					}
				}
			}

			public override void close() /*throws XPathException*/ {
				foreach (Watch watch in children) {
					watch.close();
				}
				// Output is released only after every branch has closed. Results appear grouped
				// branch by branch in array order, not in document order.
				foreach (RetainingFeed retainer in buffers) {
					java.util.Iterator iter = retainer.getValue().iterator();
					while (iter.hasNext()) {
						Item item = (Item) iter.next();
						destination.append(item);
					}
				}
				destination.close();
			}


			/// <summary>
			/// Notify the start of a selected parent node. Each of the children may be requested to supply a destination
			/// to receive the subtree.
			/// </summary>
			/// <param name="node">the selected parent node</param>
			/// <param name="locationId">identifies the location of the instruction in the query/stylesheet</param>
			/// <returns> a set of destinations to which the subtree is to be delivered</returns>
			/// <exception cref="XPathException"> if a failure is reported by one of the relevant watches </exception>

			public override Receiver startSelectedParentNode(FleetingNode node, int locationId) /*throws XPathException*/ {
				XPathContext context = watchManager.getXPathContext();
				net.sf.saxon.z.IntArraySet matches = new net.sf.saxon.z.IntArraySet();
				java.util.List destinations = new java.util.ArrayList();
				for (int i = 0; i < children.Length; i++) {
					Watch watch = children[i];
					// A matching branch is recorded even when it returns no receiver, so its
					// endSelectedParentNode is still called.
					if (watch.getSelection().matches(node, context)) {
						Receiver dest = watch.startSelectedParentNode(node, locationId);
						if (dest != null) {
							destinations.add(dest);
						}
						matches.add(i);
					}
				}
				matchStack.push(matches);
				// Null means no branch wants the subtree, so it is not forwarded anywhere.
				if (destinations.size() == 0) {
					return null;
				} else if (destinations.size() == 1) {
					return (Receiver) destinations.get(0);
				} else {
					// Several matching branches are allowed, but only one may take the subtree,
					// because a single receiver is returned.
					throw new XPathException("Saxon restriction in xsl:fork: cannot pass the same data to more than one branch of the fork");
				}
			}

			/// <summary>
			/// Notify the completion of a selected parent node.
			/// </summary>
			/// <param name="locationId">location of the instruction that defines the parent node in the source stylesheet or query</param>
			/// <exception cref="XPathException"> if a failure is reported by one of the relevant watches </exception>

			public override void endSelectedParentNode(int locationId) /*throws XPathException*/ {
				// Pops the set pushed by the matching startSelectedParentNode, so exactly the
				// branches notified at the start are notified at the end.
				net.sf.saxon.z.IntSet matches = (net.sf.saxon.z.IntSet) matchStack.pop();
				net.sf.saxon.z.IntIterator iter = matches.iterator();
				while (iter.hasNext()) {
					int child = iter.next();
					children[child].endSelectedParentNode(locationId);
				}
			}
		}

}
