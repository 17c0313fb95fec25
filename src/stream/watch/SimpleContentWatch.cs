/*
 * Turns selected nodes of a stream into their atomized values and sends those values downstream.
 * Top-level leaves of node kind 3 are concatenated in buffer and emitted as one StringValue,
 * either just before the next other output or at close. Each selected parent node gets a
 * PendingItem on the stack and a reserved slot in itemsReadyToBeOutput. Its string value is
 * gathered while its content streams past, and its slot is filled when it ends. Nothing in the
 * list reaches the result until the outermost open parent ends, which keeps nested values in their
 * start order.
 */
using System.Runtime.CompilerServices;
using com.weldelia.stream.feed;
using com.weldelia.stream.om;
using IKVM.Attributes;
using java.lang;
using java.util;
using net.sf.saxon.@event;
using net.sf.saxon.om;
using net.sf.saxon.tree.util;
using net.sf.saxon.value;

namespace com.weldelia.stream.watch
{
	public class SimpleContentWatch : ComposingWatch
	{
		[Signature("Ljava/util/Stack<Lcom/weldelia/stream/watch/SimpleContentWatch$PendingItem;>;")]
		internal Stack nodesUnderConstructionStack;

		[Signature("Ljava/util/List<Lnet/sf/saxon/om/Sequence;>;")]
		internal List itemsReadyToBeOutput;

		internal FastStringBuffer buffer;

		[SourceFile("SimpleContentWatch.java")]
		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		internal sealed class PendingItem : java.lang.Object
		{
			/// <summary>
			/// This is the index of the node's slot in itemsReadyToBeOutput.
			/// </summary>
			public int sequence;

			public FleetingNode node;

			public FastStringBuffer buffer;

			[MethodImpl(MethodImplOptions.NoInlining)]
			[LineNumberTable(new byte[]
			{
				160,
				91,
				104,
				103,
				103,
				103
			})]
			public PendingItem(int sequence, FleetingNode node, FastStringBuffer buffer)
			{
				this.sequence = sequence;
				this.node = node;
				this.buffer = buffer;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)V")]
		[LineNumberTable(new byte[]
		{
			2,
			234,
			59,
			107,
			108,
			205
		})]
		public SimpleContentWatch(Feed result, Stack contextStack) : base(result, contextStack)
		{
			this.nodesUnderConstructionStack = new Stack();
			this.itemsReadyToBeOutput = new ArrayList(5);
			this.buffer = new FastStringBuffer(100);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			79,
			141,
			127,
			17,
			140
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		private void flushTextNodes()
		{
			// Emits only when text is buffered, so a call with an empty buffer sends nothing.
			bool flag = this.buffer.length() != 0;
			if (flag)
			{
				Feed result = this.getResult();
				CharSequence charSequence = CharSequence.Cast(this.buffer.toString());
				result.append(new StringValue(charSequence));
				this.buffer.setLength(0);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			18,
			104,
			115,
			109,
			113
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override Receiver startSelectedParentNode(FleetingNode node, int locationId)
		{
			FastStringBuffer fastStringBuffer = new FastStringBuffer(100);
			// The slot index is the list size before the placeholder is added, for example 2 when
			// two entries are already waiting.
			this.nodesUnderConstructionStack.push(new PendingItem(this.itemsReadyToBeOutput.size(), node, fastStringBuffer));
			this.itemsReadyToBeOutput.add(StringValue.EMPTY_STRING);
			// Content events of the node accumulate into its own buffer, which
			// endSelectedParentNode then uses as the node's string value.
			return new StringValueAccumulator(fastStringBuffer);
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			47,
			113,
			103,
			109,
			108,
			124,
			104,
			111,
			98,
			109,
			125,
			105,
			143,
			112,
			102,
			127,
			5,
			137,
			110,
			100,
			162,
			109,
			98,
			98,
			139
		})]
		public override void endSelectedParentNode(int locationId)
		{
			PendingItem pendingItem = (PendingItem)this.nodesUnderConstructionStack.pop();
			int sequence = pendingItem.sequence;
			bool flag = pendingItem.node is FleetingElementNode;
			if (flag)
			{
				FleetingElementNode node = (FleetingElementNode)pendingItem.node;
				node.setStringValue(CharSequence.Cast(pendingItem.buffer));
				AtomicSequence value = node.atomize();
				this.itemsReadyToBeOutput.set(sequence, value);
			}
			else
			{
				// Any parent that is not an element is cast to a document node.
				FleetingDocumentNode node2 = (FleetingDocumentNode)pendingItem.node;
				node2.setStringValue(CharSequence.Cast(pendingItem.buffer));
				AtomicSequence value2 = node2.atomize();
				this.itemsReadyToBeOutput.set(sequence, value2);
			}
			bool flag2 = this.nodesUnderConstructionStack.isEmpty();
			// Output is released only when the outermost parent ends: pending top-level text goes
			// first, then every atomic value of each slot in order. For example, parent P starts
			// (slot 0) and a non-kind-3 leaf L inside it adds slot 1. When P ends it fills slot 0,
			// so P's atoms are sent before L's.
			if (flag2)
			{
				this.flushTextNodes();
				Iterator iterator = this.itemsReadyToBeOutput.iterator();
				while (iterator.hasNext())
				{
					Sequence sequence2 = (Sequence)iterator.next();
					SequenceIterator sequenceIterator = sequence2.iterate();
					while (true)
					{
						// A null from next marks the end of the atomized sequence.
						AtomicValue atomicValue = (AtomicValue)sequenceIterator.next();
						bool flag3 = atomicValue == null;
						if (flag3)
						{
							break;
						}
						this.getResult().append(atomicValue);
					}
				}
				this.itemsReadyToBeOutput.clear();
			}
		}

		[LineNumberTable(new byte[]
		{
			94,
			140,
			223,
			6,
			109,
			159,
			15,
			114,
			127,
			12,
			165,
			109,
			166,
			141,
			110,
			100,
			162,
			109,
			98,
			165,
			114,
			110,
			127,
			19,
			141,
			178
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override void notifySelectedLeafNode(FleetingNode node, int locationId)
		{
			bool flag = node.getNodeKind() == 3;
			if (flag)
			{
				CharSequence charSequence = node.getStringValueCS();
				bool flag2 = charSequence.length() != 0;
				if (flag2)
				{
					// Kind 3 text goes to the top-level buffer when no parent is open, and
					// otherwise to the innermost parent's buffer.
					bool flag3 = this.nodesUnderConstructionStack.isEmpty();
					if (flag3)
					{
						this.buffer.append(node.getStringValueCS());
					}
					else
					{
						PendingItem pendingItem = (PendingItem)this.nodesUnderConstructionStack.peek();
						pendingItem.buffer.append(node.getStringValueCS());
					}
				}
			}
			else
			{
				bool flag4 = this.nodesUnderConstructionStack.isEmpty();
				if (flag4)
				{
					// Buffered top-level text is sent first, so it comes before this leaf's atoms.
					// Adjacent kind 3 leaves "a" and "b" before it become one StringValue "ab".
					this.flushTextNodes();
					SequenceIterator sequenceIterator = node.atomize().iterate();
					while (true)
					{
						AtomicValue atomicValue = (AtomicValue)sequenceIterator.next();
						bool flag5 = atomicValue == null;
						if (flag5)
						{
							break;
						}
						this.getResult().append(atomicValue);
					}
				}
				else
				{
					PendingItem pendingItem = (PendingItem)this.nodesUnderConstructionStack.peek();
					// Text gathered in the innermost parent's buffer so far is moved out as its
					// own StringValue slot ahead of this leaf, and is removed from that buffer.
					bool flag6 = pendingItem.buffer.length() != 0;
					if (flag6)
					{
						CharSequence charSequence2 = CharSequence.Cast(pendingItem.buffer.toString());
						this.itemsReadyToBeOutput.add(new StringValue(charSequence2));
						pendingItem.buffer.setLength(0);
					}
					this.itemsReadyToBeOutput.add(node.atomize());
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160,
			77,
			102,
			107
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public sealed override void close()
		{
			// Top-level text still buffered is emitted before the downstream feed is closed.
			this.flushTextNodes();
			this.getResult().close();
		}
	}
}
