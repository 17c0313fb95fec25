/*
 * Turns parent-node boundaries and items into plain push events on one Saxon Receiver. For a
 * document node, startSelectedParentNode writes a document start; for any other node, it writes an
 * element start with its attributes, namespace bindings and startContent. It also records on a
 * stack which kind it began, and endSelectedParentNode pops that record to send the matching
 * endDocument or endElement, so start and end calls must nest and balance. Items go straight to
 * append, and open and close do nothing.
 */
#pragma warning disable 109, 1591

namespace com.weldelia.ee.stream.feed
{
	public class DecomposingFeed : global::java.lang.Object, global::com.weldelia.ee.stream.feed.Feed
	{
		private global::net.sf.saxon.@event.Receiver receiver;
		
		/// <summary>
		/// One Boolean per open parent node, true for a document node; pushed on start and popped
		/// on end, so an end with no matching start pops an empty java.util.Stack and throws.
		/// </summary>
		private global::java.util.Stack nodeKindStack;
		
		public DecomposingFeed(global::net.sf.saxon.@event.Receiver receiver)
            : base()
		{
			nodeKindStack = new global::java.util.Stack();
			this.receiver = receiver;
		}
		
		public virtual global::net.sf.saxon.@event.PipelineConfiguration getPipelineConfiguration()
		{
			return receiver.getPipelineConfiguration();
		}
		
		public virtual global::net.sf.saxon.@event.Receiver getReceiver()
		{
			return receiver;
		}
		
		public virtual void setReceiver(global::net.sf.saxon.@event.SequenceReceiver @out)
		{
			receiver = @out;
		}
		
		public virtual void open(global::com.weldelia.ee.stream.watch.Terminator terminator)
		{
		}
		
		public virtual global::net.sf.saxon.@event.Receiver startSelectedParentNode(global::com.weldelia.ee.stream.om.FleetingParentNode node, global::net.sf.saxon.expr.parser.Location locationId)
		{
			bool isDocument = node is global::com.weldelia.ee.stream.om.FleetingDocumentNode;
			nodeKindStack.push(global::java.lang.Boolean.valueOf(isDocument));
			if (isDocument)
			{
				receiver.startDocument(0);
			}
			else
			{
				// Any parent that is not a document node is cast to an element here.
				global::com.weldelia.ee.stream.om.FleetingElementNode element = (global::com.weldelia.ee.stream.om.FleetingElementNode)(object)node;
				receiver.startElement(global::net.sf.saxon.om.NameOfNode.makeName(element), node.getSchemaType(), locationId, 0);
				global::net.sf.saxon.om.AttributeCollection attributes = element.getAttributes();
				for (int index = 0; index < attributes.getLength(); index++)
				{
					receiver.attribute(attributes.getNodeName(index), attributes.getTypeAnnotation(index), global::java.lang.CharSequence.Cast(attributes.getValue(index)), locationId, 0);
				}
				foreach (global::net.sf.saxon.om.NamespaceBinding binding in element.getDeclaredNamespaces(null))
				{
					receiver.@namespace(binding, 0);
				}
				receiver.startContent();
			}
			// Returns null in both branches; the events are already written directly to receiver.
			return null;
		}
		
		public virtual void endSelectedParentNode(global::net.sf.saxon.expr.parser.Location locationId)
		{
			bool isDocument = ((global::java.lang.Boolean)nodeKindStack.pop()).booleanValue();
			if (isDocument)
			{
				receiver.endDocument();
			}
			else
			{
				receiver.endElement();
			}
		}
		
		public virtual void processItem(global::net.sf.saxon.om.Item item)
		{
			receiver.append(item);
		}
		
		public virtual void close()
		{
		}
	}
}
