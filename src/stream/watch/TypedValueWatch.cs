/*
 * Produces the typed values of selected nodes during a streamed pass, in the order the nodes
 * start, even when selected nodes are nested. When a parent node starts, it reserves a slot in an
 * output list and gathers its text into a buffer through the receiver it returns. A leaf is
 * atomized as soon as it is seen. When the outermost pending parent ends, its value fills its slot
 * and the whole list is flushed to the result. Start and end calls must come in matching nested
 * pairs.
 */
namespace com.weldelia.stream.watch {
    using System;
    using com.weldelia.stream.om;
  using System.Collections;
  using java = global::java;

  using System.Collections.Generic;

  using com.weldelia.stream.feed;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.tree.util;
using net.sf.saxon.value;

  /// <summary> Class supporting streamed evaluation of the getTypedValue() function</summary>

  public class TypedValueWatch : ComposingWatch {

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public TypedValueWatch(Feed result, java.util.Stack contextStack) : base(result, contextStack) {
      this.valuesUnderConstructionStack = new java.util.Stack();
      this.valuesReadyToBeOutput = new java.util.ArrayList(5);
    }

    /// <summary>
    /// Parent nodes that have started but not yet ended, with the innermost one on top.
    /// </summary>
    internal java.util.Stack valuesUnderConstructionStack;

    /// <summary>
    /// Records one pending parent: its slot index in the output list, the node, and the buffer
    /// collecting its string value.
    /// </summary>
    internal sealed class PendingItem : java.lang.Object {
      public int sequence;

      public FleetingNode node;

      public FastStringBuffer buffer;

      [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
      public PendingItem(int sequence, FleetingNode node, FastStringBuffer buffer) {
        this.sequence = sequence;
        this.node = node;
        this.buffer = buffer;
      }
    }

    /// <summary>
    /// Output slots kept in start order. A parent's slot holds the empty string until its end event
    /// replaces it with the atomized value.
    /// </summary>
    internal java.util.List valuesReadyToBeOutput;

    /// <exception cref="net.sf.saxon.trans.XPathException"/>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override net.sf.saxon.@event.Receiver startSelectedParentNode(FleetingNode node, int locationId) {
      net.sf.saxon.tree.util.FastStringBuffer buffer = new net.sf.saxon.tree.util.FastStringBuffer(100);
      TypedValueWatch.PendingItem pendingItem = new TypedValueWatch.PendingItem(valuesReadyToBeOutput.size(), node, buffer);
      valuesUnderConstructionStack.push(pendingItem);
      // Example: an outer parent takes slot 0, a nested leaf adds slot 1 and a nested parent takes
      // slot 2. The outer value is written into slot 0 later, so it is still output first.
      valuesReadyToBeOutput.add(net.sf.saxon.value.StringValue.EMPTY_STRING);
      return new StringValueAccumulator(buffer);
    }

    /// <exception cref="net.sf.saxon.trans.XPathException"/>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void endSelectedParentNode(int locationId) {
      TypedValueWatch.PendingItem pendingItem = (TypedValueWatch.PendingItem) valuesUnderConstructionStack.pop();
      int sequence = pendingItem.sequence;
      FleetingNode node = pendingItem.node;
      // The string value is known only now, from the collected text, so it must be set before
      // atomize is called.
      node.setStringValue(java.lang.CharSequence.Cast(pendingItem.buffer));
      net.sf.saxon.om.AtomicSequence v = node.atomize();
      valuesReadyToBeOutput.set(sequence, v);
      // Only the outermost end flushes the list. An inner end just fills its own slot, because
      // emitting earlier would put values ahead of the outer value that is still pending.
      if(valuesUnderConstructionStack.isEmpty()) {
        java.util.Iterator i2 = valuesReadyToBeOutput.iterator();
        while(i2.hasNext()) {
          net.sf.saxon.om.Sequence sv = (net.sf.saxon.om.Sequence) i2.next();
          net.sf.saxon.om.SequenceIterator iter = sv.iterate();
          while(true) {
            net.sf.saxon.value.AtomicValue av;
            if((av = (net.sf.saxon.value.AtomicValue) iter.next()) == null) {
              break;
            }
            else {
              this.getResult().append(av);
            }
          }
        }

        // The list is cleared so that slot numbers start again at 0 for the next outermost node.
        valuesReadyToBeOutput.clear();
      }
    }

    /// <exception cref="net.sf.saxon.trans.XPathException"/>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override void notifySelectedLeafNode(FleetingNode node, int locationId) {
      // With no parent pending, a leaf's values go straight to the result. Inside a parent they
      // are queued so that they follow the enclosing parent's value.
      if(valuesUnderConstructionStack.isEmpty()) {
        net.sf.saxon.om.AtomicSequence v = node.atomize();
        net.sf.saxon.om.SequenceIterator iter = v.iterate();
        while(true) {
          net.sf.saxon.value.AtomicValue av;
          if((av = (net.sf.saxon.value.AtomicValue) iter.next()) == null) {
            break;
          }
          else {
            this.getResult().append(av);
          }
        }
      }
      else {
        valuesReadyToBeOutput.add(node.atomize());
      }
    }
  }
}
