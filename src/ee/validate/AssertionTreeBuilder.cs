/*
 * Duplicates a receiver's event stream. One copy goes to the next receiver, and the second copy
 * goes either to a discarding sink or to a TinyBuilder that is building a tree for assertion
 * checking. activate and deactivate swap the second destination. markAncestorNodesUntyped rewrites
 * annotations in the tree being built.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using net.sf.saxon.@event;
using net.sf.saxon.tree.tiny;
using net.sf.saxon.type;
namespace com.weldelia.ee.validate
{
	public class AssertionTreeBuilder : TeeOutputter
	{
		// Starts inactive: the second copy of the events goes to the sink until activate is called.
		public AssertionTreeBuilder(Receiver next, bool retainComments) : base(next, new Sink(next.getPipelineConfiguration()))
		{
			// The sink is kept so that deactivate can switch the second destination back to it.
			this.sink = (Sink)this.getSecondDestination();
			this.retainComments = retainComments;
		}

		[LineNumberTable(new byte[] { 159, 187, 104, 108, 111, 103, 99, 99, 109, 201 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal virtual void markAncestorNodesUntyped()
		{
			if (this.builder != null)
			{
				TinyTree tree = this.builder.getTree();
				// The last node number is the most recently added node. The loop then walks its
				// parents to the root and sets each annotation to xs:anyType. This does nothing
				// when inactive or when the tree has no type array.
				TinyNodeImpl node = tree.getNode(tree.getNumberOfNodes() - 1);
				SchemaType[] typeArray = tree.getTypeArray();
				if (typeArray != null)
				{
					while (node != null)
					{
						typeArray[node.getNodeNumber()] = AnyType.getInstance();
						node = node.getParent();
					}
				}
			}
		}

		[LineNumberTable(new byte[] { 159, 177, 103, 127, 13 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void activate(TinyBuilder builder)
		{
			this.builder = builder;
			// When comments are not retained, a CommentStripper sits between the tee and the
			// builder, so comments never reach the tree.
			Receiver receiver = this.retainComments ? builder : new CommentStripper(builder);
            this.setSecondDestination(receiver);
		}

		[LineNumberTable(new byte[] { 159, 182, 103, 110 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void deactivate()
		{
			this.builder = null;
			this.setSecondDestination(this.sink);
		}


		private Sink sink;

		private bool retainComments;

		private TinyBuilder builder;
	}
}
