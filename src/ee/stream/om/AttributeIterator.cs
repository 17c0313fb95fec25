/*
 * Iterates over the attributes of a FleetingElementNode, building a fresh FleetingNode for each
 * entry of an AttributeCollection and yielding only the ones the node test matches. The
 * constructor fills a one-item lookahead slot, nextAttribute, with the first match. next() hands
 * that item out and calls advance() to fill the slot again, and hasNext() only checks whether the
 * slot is occupied. A NameTest takes a shortcut: the attribute is found by fingerprint, so the
 * iteration holds at most one node. If the given node is not of element kind, nothing is yielded,
 * and the remaining interface members forward to next() or to the library's default helpers.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;


namespace com.weldelia.ee.stream.om
{
	[Implements(new string[]{"net.sf.saxon.tree.iter.AxisIterator", "net.sf.saxon.tree.iter.LookaheadIterator"})]
	[Signature("Ljava/lang/Object;Lnet/sf/saxon/tree/iter/AxisIterator;Lnet/sf/saxon/tree/iter/LookaheadIterator<Lnet/sf/saxon/om/NodeInfo;>;")]
	internal sealed class AttributeIterator : global::java.lang.Object, net.sf.saxon.tree.iter.AxisIterator, net.sf.saxon.tree.iter.UnfailingIterator, net.sf.saxon.om.SequenceIterator, global::java.io.Closeable, global::java.lang.AutoCloseable, net.sf.saxon.tree.iter.LookaheadIterator
	{
		// Parent set on every created attribute node; it is assigned only when the given node is
		// of element kind.
		private FleetingElementNode element;

		private net.sf.saxon.om.AttributeCollection attributes;

		private net.sf.saxon.pattern.NodeTest nodeTest;

		private FleetingNode nextAttribute;

		// Position of the next attribute that advance() will examine.
		private int index;

		// Exclusive upper bound for index; in the NameTest and non-element cases it stays zero, so
		// advance() stops on its first check.
		private int length;

		[LineNumberTable(new byte[]
		{
			86,
			102,
			103,
			103,
			109,
			109,
			125
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static FleetingNode makeAttributeNode(FleetingElementNode element, net.sf.saxon.om.AttributeCollection atts, int index)
		{
			// The caller must pass an index inside the collection; no range check happens here.
			FleetingNode node = new FleetingNode();
			node.setParent(element);
			node.setNodeKind(net.sf.saxon.type.Type.ATTRIBUTE);
			node.setNodeName(atts.getNodeName(index));
			node.setTypeAnnotation(atts.getTypeAnnotation(index));
			node.setStringValue(global::java.lang.CharSequence.Cast(atts.getValue(index)));
			return node;
		}

		[LineNumberTable(new byte[]
		{
			49,
			110,
			103,
			129,
			125,
			110,
			115
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void advance()
		{
			// Leaves nextAttribute on the next attribute that passes nodeTest, or null once index reaches
			// length; index always ends one past the attribute held in nextAttribute. A new node is built
			// each time, so a node already returned by next() is not changed by advancing.
			do
			{
				// Reaching length with no match leaves nextAttribute null, which ends the
				// iteration.
				if (index >= length)
				{
					nextAttribute = null;
					break;
				}
				// A node is built before it is tested because matchesNode takes a node. For
				// attributes a, b and c where only c matches, the loop builds a, b and then c,
				// leaving index at 3 and nextAttribute on c.
				nextAttribute = makeAttributeNode(element, attributes, index);
				index++;
			}
			while (!nodeTest.matchesNode(nextAttribute));
		}

		[LineNumberTable(new byte[]
		{
			34,
			104,
			130,
			103,
			102
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public net.sf.saxon.om.NodeInfo next()
		{
			// Once nextAttribute is null, every later call returns null.
			if (nextAttribute == null)
			{
				return null;
			}
			// Keep the current item before advance() replaces nextAttribute with the following match.
			net.sf.saxon.om.NodeInfo nodeInfo = nextAttribute;
			advance();
			return nodeInfo;
		}

		[LineNumberTable(new byte[]
		{
			159,
			177,
			136,
			135,
			108,
			103,
			103,
			135,
			104,
			103,
			146,
			105,
			137,
			115,
			103,
			167,
			98,
			103,
			108,
			200,
			103,
			103,
			135
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AttributeIterator(FleetingElementNode element, net.sf.saxon.om.AttributeCollection atts, net.sf.saxon.pattern.NodeTest test)
		{
			this.nodeTest = test;
			// Any other node kind takes the else branch and produces an empty iteration.
			if (element.getNodeKind() == net.sf.saxon.type.Type.ELEMENT)
			{
				this.element = element;
				attributes = atts;
				index = 0;
				if (test is net.sf.saxon.pattern.NameTest)
				{
					net.sf.saxon.pattern.NameTest nameTest = (net.sf.saxon.pattern.NameTest)test;
					// A negative result is treated as no such attribute.
					index = atts.getIndexByFingerprint(nameTest.getFingerprint());
					if (index >= 0)
					{
						nextAttribute = makeAttributeNode(element, atts, index);
						// With index and length both zero, the advance() run by the first next()
						// sets nextAttribute to null, so the single match is returned once and iteration
						// ends.
						index = 0;
						length = 0;
					}
					else
					{
						// length keeps its default of zero here, so later advance() calls also
						// find nothing.
						nextAttribute = null;
					}
				}
				else
				{
					index = 0;
					// Every attribute is a candidate and is filtered by the node test inside
					// advance().
					length = atts.getLength();
					// Positions nextAttribute on the first match, so hasNext() is correct before any call to
					// next().
					advance();
				}
			}
			else
			{
				nextAttribute = null;
				index = 0;
				length = 0;
			}
		}

		public bool hasNext()
		{
			return nextAttribute != null;
		}

		public int getProperties()
		{
			return 4;
		}

		[Modifiers(Modifiers.Public | Modifiers.Bridge | Modifiers.Synthetic)]
		[LineNumberTable(18)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		net.sf.saxon.om.Item net.sf.saxon.om.SequenceIterator.next()
		{
			// Interface-typed callers share the same lookahead state as the public next(), so
			// mixing the two never skips or repeats an item.
			return next();
		}

		net.sf.saxon.om.Item net.sf.saxon.tree.iter.UnfailingIterator.next()
		{
			return next();
		}

		[HideFromJava(HideFromJavaFlags.Reflection | HideFromJavaFlags.StackWalk | HideFromJavaFlags.StackTrace)]
		public void close()
		{
			// Holds no resources of its own, so closing is left to the shared default.
			net.sf.saxon.om.SequenceIterator.defaultClose(this);
		}

		[HideFromJava(HideFromJavaFlags.Reflection | HideFromJavaFlags.StackWalk | HideFromJavaFlags.StackTrace)]
		public void forEachOrFail(net.sf.saxon.om.ItemConsumer consumer)
		{
			// The default helpers consume items through next(), so they use up this iterator.
			net.sf.saxon.om.SequenceIterator.defaultForEachOrFail(this, consumer);
		}

		[HideFromJava(HideFromJavaFlags.Reflection | HideFromJavaFlags.StackWalk | HideFromJavaFlags.StackTrace)]
		public net.sf.saxon.om.GroundedValue materialize()
		{
			return net.sf.saxon.om.SequenceIterator.defaultMaterialize(this);
		}

		[HideFromJava(HideFromJavaFlags.Reflection | HideFromJavaFlags.StackWalk | HideFromJavaFlags.StackTrace)]
		public void forEach(global::java.util.function.Consumer consumer)
		{
			net.sf.saxon.tree.iter.UnfailingIterator.defaultForEach(this, consumer);
		}

		[HideFromJava(HideFromJavaFlags.Reflection | HideFromJavaFlags.StackWalk | HideFromJavaFlags.StackTrace)]
		public global::java.util.Optional firstWith(global::java.util.function.Predicate condition)
		{
			return net.sf.saxon.tree.iter.UnfailingIterator.defaultFirstWith(this, condition);
		}

		[HideFromJava(HideFromJavaFlags.Reflection | HideFromJavaFlags.StackWalk | HideFromJavaFlags.StackTrace)]
		public global::java.util.List toList()
		{
			return net.sf.saxon.tree.iter.UnfailingIterator.defaultToList(this);
		}

		[HideFromJava(HideFromJavaFlags.Reflection | HideFromJavaFlags.StackWalk | HideFromJavaFlags.StackTrace)]
		public net.sf.saxon.om.GroundedValue toGroundedValue()
		{
			return net.sf.saxon.tree.iter.UnfailingIterator.defaultToGroundedValue(this);
		}

		// Returns the same item and moves the same state as the public next().
		net.sf.saxon.om.Item net.sf.saxon.tree.iter.AxisIterator.nextBridge()
		{
			return next();
		}

		void global::System.IDisposable.Dispose()
		{
			// Lets a using block close the iterator through close().
			close();
		}
	}
}
