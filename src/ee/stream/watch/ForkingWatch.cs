/*
 * Forks one stream of parsing events across several child watches. The fork matches a node or node
 * kind whenever any child does. open, close and setAnchorNode are passed on to every child, and
 * destination is opened before the children and closed after them. Single items go to every child
 * that matches them. A selected parent node may be handed to several matching children, but at
 * most one of them may return a receiver. matchStack records which children matched at each start,
 * so the later end call reaches exactly those children.
 */
#pragma warning disable 1717
namespace com.weldelia.ee.stream.watch
{
	public class ForkingWatch : com.weldelia.ee.stream.watch.AbstractWatch
	{
		/// <summary>
		/// Child watches in a fixed order; the integers stored in matchStack are indexes into this
		/// array.
		/// </summary>
		private com.weldelia.ee.stream.watch.Watch[] children;
		
		private com.weldelia.ee.stream.feed.Feed[] buffers;
		
		/// <summary>
		/// Opened before any child and closed after all children, so it spans the whole life of the
		/// fork.
		/// </summary>
		private com.weldelia.ee.stream.feed.Feed destination;
		
		private com.weldelia.ee.stream.watch.WatchManager watchManager;
		
		/// <summary>
		/// Holds one set of child indexes for each selected parent node that has been started and
		/// not yet ended; endSelectedParentNode pops what startSelectedParentNode pushed, so the
		/// two calls must nest.
		/// </summary>
		[IKVM.Attributes.Signature("Ljava/util/Stack<Lnet/sf/saxon/z/IntSet;>;")]
		private java.util.Stack matchStack = new java.util.Stack();
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)][IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException"})][IKVM.Attributes.LineNumberTable(new byte[]{159, 175, 232, 61, 203, 103, 103, 103, 232, 70})]
		public ForkingWatch(com.weldelia.ee.stream.watch.WatchManager watchManager, com.weldelia.ee.stream.watch.Watch[] children, com.weldelia.ee.stream.feed.Feed[] buffers, com.weldelia.ee.stream.feed.Feed destination):base()
		{
			this.watchManager = watchManager;
			this.children = children;
			this.buffers = buffers;
			this.destination = destination;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)][IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException"})][IKVM.Attributes.LineNumberTable(new byte[]{2, 116, 106, 2, 230, 69})]
		public override bool matchesNode(com.weldelia.ee.stream.om.FleetingNode node, net.sf.saxon.expr.XPathContext context)
		{
			
			{
				com.weldelia.ee.stream.watch.Watch[] arr_child;
				int len_child;
				int i_child;
				arr_child = children;
				len_child = arr_child.Length;
				for (i_child = 0; i_child < len_child; i_child++)
				{
					com.weldelia.ee.stream.watch.Watch child = arr_child[i_child];
					if (child.matchesNode(node, context))
						return true;
				}
			}
			return false;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)][IKVM.Attributes.LineNumberTable(new byte[]{16, 116, 105, 2, 230, 69})]
		public override bool matchesNodesOfKind(net.sf.saxon.type.UType kind)
		{
			
			{
				com.weldelia.ee.stream.watch.Watch[] arr_child;
				int len_child;
				int i_child;
				arr_child = children;
				len_child = arr_child.Length;
				for (i_child = 0; i_child < len_child; i_child++)
				{
					com.weldelia.ee.stream.watch.Watch child = arr_child[i_child];
					if (child.matchesNodesOfKind(kind))
						return true;
				}
			}
			return false;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)][IKVM.Attributes.LineNumberTable(new byte[]{25, 116, 39, 166})]
		public override void  setAnchorNode(com.weldelia.ee.stream.om.FleetingParentNode anchor)
		{
			
			{
				com.weldelia.ee.stream.watch.Watch[] arr_child;
				int len_child;
				int i_child;
				arr_child = children;
				len_child = arr_child.Length;
				for (i_child = 0; i_child < len_child; i_child++)
				{
					com.weldelia.ee.stream.watch.Watch child = arr_child[i_child];
					child.setAnchorNode(anchor);
				}
			}
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)][IKVM.Attributes.LineNumberTable(88)]
		public override com.weldelia.ee.stream.om.FleetingParentNode getAnchorNode()
		{
			// Relies on setAnchorNode having given all children the same anchor; needs at least
			// one child, otherwise the index is out of range.
			return children[0].getAnchorNode();
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)][IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException"})][IKVM.Attributes.LineNumberTable(new byte[]{43, 108, 116, 39, 166})]
		public override void  open(com.weldelia.ee.stream.watch.Terminator terminator)
		{
			// The destination is opened first, then the children in array order; close undoes this
			// in reverse.
			destination.open(terminator);
			{
				com.weldelia.ee.stream.watch.Watch[] arr_child;
				int len_child;
				int i_child;
				arr_child = children;
				len_child = arr_child.Length;
				for (i_child = 0; i_child < len_child; i_child++)
				{
					com.weldelia.ee.stream.watch.Watch child = arr_child[i_child];
					child.open(terminator);
				}
			}
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)][IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException"})][IKVM.Attributes.LineNumberTable(new byte[]{51, 108, 117, 112, 8, 230, 69})]
		public override void  processItem(net.sf.saxon.om.Item item)
		{
			// Unlike startSelectedParentNode, an item may be passed to several matching children
			// here, with no limit on how many receive it.
			net.sf.saxon.expr.XPathContext context = watchManager.getXPathContext();
			{
				com.weldelia.ee.stream.watch.Watch[] arr_child;
				int len_child;
				int i_child;
				arr_child = children;
				len_child = arr_child.Length;
				for (i_child = 0; i_child < len_child; i_child++)
				{
					com.weldelia.ee.stream.watch.Watch child = arr_child[i_child];
					
					// The item is cast to FleetingNode, so an item of any other kind fails here
					// with an invalid cast.
					if (child.matchesNode((com.weldelia.ee.stream.om.FleetingNode) item, context))
					{
						child.processItem(item);
					}
				}
			}
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)][IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException"})][IKVM.Attributes.LineNumberTable(new byte[]{61, 116, 38, 166, 253, 69, 109})]
		public override void  close()
		{
			{
				com.weldelia.ee.stream.watch.Watch[] arr_child;
				int len_child;
				int i_child;
				arr_child = children;
				len_child = arr_child.Length;
				for (i_child = 0; i_child < len_child; i_child++)
				{
					com.weldelia.ee.stream.watch.Watch child = arr_child[i_child];
					
					// Every child is closed before the destination, the reverse of the order used
					// in open.
					child.close();
				}
			}
			destination.close();
		}
		
		public override net.sf.saxon.@event.SequenceReceiver getReceiver()
		{
			// The fork has no receiver of its own.
			return null;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)][IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException"})][IKVM.Attributes.LineNumberTable(new byte[]{85, 108, 102, 102, 108, 106, 107, 107, 100, 137, 232, 57, 230, 74, 109, 104, 98, 105, 173})]
		public override net.sf.saxon.@event.Receiver startSelectedParentNode(com.weldelia.ee.stream.om.FleetingParentNode node, net.sf.saxon.expr.parser.Location locationId)
		{
			// Example with three children where children 0 and 2 match: child 0 returns a receiver
			// and child 2 returns null, so matchSet is {0,2}, list holds one receiver, and that
			// receiver is returned.
			net.sf.saxon.expr.XPathContext context = watchManager.getXPathContext();
			net.sf.saxon.z.IntSet matchSet = new net.sf.saxon.z.IntArraySet();
			java.util.ArrayList list = new java.util.ArrayList();
			for (int i = 0; i < (children.Length); i++)
			{
				com.weldelia.ee.stream.watch.Watch child = children[i];
				if (child.matchesNode(node, context))
				{
					net.sf.saxon.@event.Receiver r = child.startSelectedParentNode(node, locationId);
					if (r != null)
					{
						list.add(r);
					}
					// The index is recorded even when the child returned no receiver, so that
					// child still gets the end call.
					matchSet.add(i);
				}
			}
			// The set is pushed before the result is chosen, so a start that returns null also
			// leaves an entry for endSelectedParentNode to pop. The entry is pushed even when the
			// error below is thrown.
			matchStack.push(matchSet);
			if (list.size() == 0)
			{
				return null;
			}
			else if (list.size() == 1)
			{
				return (net.sf.saxon.@event.Receiver) list.get(0);
			}
			else
			{
				// Two or more matching children returned receivers, and the data cannot be sent to
				// more than one of them.
				throw new net.sf.saxon.trans.XPathException("Saxon restriction in xsl:fork: cannot pass the same data to more than one branch of the fork");
			}
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)][IKVM.Attributes.ThrowsAttribute(new string[]{ "net.sf.saxon.trans.XPathException"})][IKVM.Attributes.LineNumberTable(new byte[]{110, 113, 111, 103, 110, 98})]
		public override void  endSelectedParentNode(net.sf.saxon.expr.parser.Location locationId)
		{
			// Pops the set pushed by the matching start call; in the example above, children 0 and
			// 2 both get the end call.
			net.sf.saxon.z.IntSet set = (net.sf.saxon.z.IntSet) matchStack.pop();
			net.sf.saxon.z.IntIterator iter = set.iterator();
			while (iter.hasNext())
			{
				int child = iter.next();
				children[child].endSelectedParentNode(locationId);
			}
		}
	}
}
