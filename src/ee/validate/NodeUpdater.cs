/*
 * Final receiver of the validation pipeline: it finds the tree node behind each element event and
 * writes the validator's type annotations onto it and its attributes. It adds attributes and text
 * that arrive with bit 8 set. Events then end in a Sink. Attribute and character events act on
 * currentElement, so they depend on the startElement for their element having run first.
 */
using java.lang;
using ikvm.@internal;
using IKVM.Attributes;
using net.sf.saxon;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.@event;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using System.Runtime.CompilerServices;

namespace com.weldelia.ee.validate
{
    public partial class InSituValidator
    {
        [InnerClass(null, Modifiers.Private)]
        internal partial class NodeUpdater : ProxyReceiver
        {
            private MutableNodeInfo currentElement;
            [ModifiersAttribute(Modifiers.Final | Modifiers.Synthetic)]
            internal InSituValidator outer;

            // The last stage of the pipeline: the annotations go onto the tree, so the events
            // themselves go nowhere.
            public NodeUpdater(InSituValidator outer, PipelineConfiguration pipe) : base(new Sink(pipe))
            {
              this.outer = outer;
            }

            [LineNumberTable(new byte[] {71, 127, 0, 103, 103})]
            [MethodImpl(MethodImplOptions.NoInlining)]
            [ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
            public override void startElement(
              NodeName elemName,
              SchemaType typeCode,
              Location location,
              int properties)
            {
              // The location's line number is the NodeCounter sequence number; for example, number
              // 21 maps to slot 5, which still holds that element provided fewer than 16 elements
              // were copied in between.
              MutableNodeInfo mutableNodeInfo = InSituValidator.accessNodeBuffer(this.outer)[location.getLineNumber() % 16];
              mutableNodeInfo.setTypeAnnotation(typeCode);
              this.currentElement = mutableNodeInfo;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            [LineNumberTable(new byte[] {159, 107, 170, 102, 159, 4, 142, 108, 111, 109, 103, 194})]
            [ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
            public override void attribute(NodeName attName, SimpleType typeCode, CharSequence value, Location locationId, int properties)
            {
              // Attributes flagged with bit 8 are not yet on the node, so they are created with
              // the given type; any other attribute is looked up by name on the element's
              // attribute axis (axis 2) to receive the annotation.
              if ((properties & 8) != 0)
              {
                this.currentElement.addAttribute(attName, typeCode, value, 0);
              }
              else
              {
                AxisIterator iterateAxis = ((NodeInfo) this.currentElement).iterateAxis((byte) 2);
                NodeInfo nodeInfo;
                while ((nodeInfo = iterateAxis.next()) != null)
                {
                  if (NameOfNode.makeName(nodeInfo).Equals((object) attName))
                  {
                    ((MutableNodeInfo) nodeInfo).setTypeAnnotation(typeCode);
                    // Closing the iterator on the first match ends the scan; an attribute with no
                    // name match is left unannotated.
                    iterateAxis.close();
                    break;
                  }
                }
              }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            [LineNumberTable(new byte[] {159, 102, 74, 101, 108, 103, 127, 8, 151, 127, 4})]
            [ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
            public override void characters(CharSequence chars, Location locationId, int properties)
            {
              // Flagged text is inserted as a new text node (kind 3) at the start of the current
              // element's children; either way, the event continues on to the Sink.
              if ((properties & 8) != 0)
              {
                Orphan orphan = new Orphan(this.getConfiguration());
                orphan.setNodeKind((short) 3);
                orphan.setStringValue(chars.toString());
                this.currentElement.insertChildren(new NodeInfo[1]
                {
                  orphan
                } , true, true);
              }
              base.characters(chars, locationId, properties);
            }

            /// <summary>
            /// Reports that this receiver consumes type annotations.
            /// </summary>
            public override bool usesTypeAnnotations() => true;

        }
    }
}
