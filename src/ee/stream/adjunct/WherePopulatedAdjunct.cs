/*
 * Filters a streamed result so that empty items, and top-level elements or documents with no
 * content, are left out. WherePopulatedAdjunct supplies a WherePopulatedFeed. The feed passes
 * non-empty items straight to the downstream feed. When a receiver is first requested, the feed
 * wraps the downstream receiver in a WherePopulatedReceiver. That receiver holds back each
 * top-level start event, with its attributes and namespaces, until real content arrives. If the
 * end comes first, neither the start nor the end is written. The feed releases the receiver's held
 * start before forwarding a non-empty item, so both paths keep document order.
 */
namespace com.weldelia.ee.stream.adjunct
{
	using global::java.util;
	using global::net.sf.saxon.@event;
	using global::net.sf.saxon.expr;
	using global::net.sf.saxon.expr.parser;
	using global::net.sf.saxon.ma.arrays;
	using global::net.sf.saxon.ma.map;
	using global::net.sf.saxon.om;
	using global::net.sf.saxon.pattern;
	using global::net.sf.saxon.trans;
	using global::net.sf.saxon.tree.util;
	using global::net.sf.saxon.value;

	public class WherePopulatedAdjunct : com.weldelia.ee.stream.adjunct.TransmissionAdjunct
	{
		public WherePopulatedAdjunct() : 
			base()
		{
		}

		public override global::com.weldelia.ee.stream.feed.Feed makeItemFeed(global::com.weldelia.ee.stream.watch.WatchManager watchManager, global::com.weldelia.ee.stream.feed.Feed @out, global::net.sf.saxon.expr.XPathContext context)
		{
			return new global::com.weldelia.ee.stream.adjunct.WherePopulatedAdjunct.WherePopulatedFeed(@out, context);
		}

		internal class WherePopulatedFeed : global::com.weldelia.ee.stream.feed.ItemFeed
		{
			private global::com.weldelia.ee.stream.adjunct.WherePopulatedAdjunct.WherePopulatedReceiver receiver;

			/// <summary>
			/// Element and document nodes are empty when they have no children, so an element with
			/// only attributes counts as empty. Other nodes and atomic values are empty when their
			/// string value has length zero, and maps and arrays when they have no entries. Any
			/// other item, such as a function, is never empty.
			/// </summary>
			private bool isEmpty(global::net.sf.saxon.om.Item item)
			{
				if (item is global::net.sf.saxon.om.NodeInfo)
				{
					int kind = ((global::net.sf.saxon.om.NodeInfo)item).getNodeKind();
					if (kind == global::net.sf.saxon.type.Type.ELEMENT || kind == global::net.sf.saxon.type.Type.DOCUMENT)
					{
						return !((global::net.sf.saxon.om.NodeInfo)item).hasChildNodes();
					}
					return item.getStringValueCS().length() == 0;
				}
				if (item is global::net.sf.saxon.value.AtomicValue)
				{
					return item.getStringValueCS().length() == 0;
				}
				if (item is global::net.sf.saxon.ma.map.MapItem)
				{
					return ((global::net.sf.saxon.ma.map.MapItem)item).isEmpty();
				}
				return item is global::net.sf.saxon.ma.arrays.ArrayItem && ((global::net.sf.saxon.ma.arrays.ArrayItem)item).isEmpty();
			}

			/// <summary>
			/// The receiver is created on the first call and then reused, so the held start-tag
			/// state lives in one receiver for the feed's lifetime.
			/// </summary>
			public override global::net.sf.saxon.@event.Receiver getReceiver()
			{
				if (receiver == null)
				{
					receiver = new global::com.weldelia.ee.stream.adjunct.WherePopulatedAdjunct.WherePopulatedReceiver(this.getResult().getReceiver());
				}
				return receiver;
			}

			public WherePopulatedFeed(global::com.weldelia.ee.stream.feed.Feed result, global::net.sf.saxon.expr.XPathContext context)
				: base(result, context)
			{
			}

			/// <summary>
			/// Empty items are dropped. Before a non-empty item is forwarded, any start tag the
			/// receiver still holds is written, so the enclosing element precedes the item.
			/// </summary>
			public override void processItem(global::net.sf.saxon.om.Item item)
			{
				if (!this.isEmpty(item))
				{
					if (receiver != null)
					{
						receiver.releaseStartTag();
					}
					this.getResult().processItem(item);
				}
			}
		}

		internal class WherePopulatedReceiver : global::net.sf.saxon.@event.ProxyReceiver
		{
			/// <summary>
			/// Depth of open elements or documents; at 1 the top-level start may still be held.
			/// </summary>
			private int level;
			private bool pendingStartTag;
			/// <summary>
			/// Null when the held start belongs to a document rather than an element.
			/// </summary>
			private global::net.sf.saxon.om.NodeName pendingElemName;
			private global::net.sf.saxon.type.SchemaType pendingSchemaType;
			private global::net.sf.saxon.expr.parser.Location pendingLocationId;
			private int pendingProperties;
			/// <summary>
			/// These buffers are reused for successive top-level elements and cleared at each new
			/// start.
			/// </summary>
			private global::net.sf.saxon.tree.util.AttributeCollectionImpl pendingAttributes;
			
			private global::java.util.List pendingNamespaceSets;

			/// <summary>
			/// This acts only at depth 1, so deeper content never replays the start. An element
			/// start is replayed in a fixed order: start, namespaces, attributes, then
			/// startContent, which was swallowed while the start was pending.
			/// </summary>
			public virtual void releaseStartTag()
			{
				if (level == 1 && pendingStartTag)
				{
					if (pendingElemName == null)
					{
						this.getNextReceiver().startDocument(pendingProperties);
					}
					else
					{
						this.getNextReceiver().startElement(pendingElemName, pendingSchemaType, pendingLocationId, pendingProperties);
						global::java.util.Iterator iterator = pendingNamespaceSets.iterator();
						while (iterator.hasNext())
						{
							global::net.sf.saxon.om.NamespaceBindingSet nbs = (global::net.sf.saxon.om.NamespaceBindingSet)iterator.next();
							this.getNextReceiver().@namespace(nbs, 0);
						}
						for (int i = 0; i < pendingAttributes.getLength(); i++)
						{
							this.getNextReceiver().attribute(
								pendingAttributes.getNodeName(i),
								pendingAttributes.getTypeAnnotation(i),
								global::java.lang.CharSequence.Cast(pendingAttributes.getValue(i)),
								pendingAttributes.getLocation(i),
								pendingAttributes.getProperties(i));
						}
						this.getNextReceiver().startContent();
					}
					pendingStartTag = false;
				}
			}

			public WherePopulatedReceiver(global::net.sf.saxon.@event.Receiver next)
				: base(next)
			{
				level = 0;
				pendingStartTag = false;
			}

			public override void startDocument(int properties)
			{
				if (level++ == 0)
				{
					pendingStartTag = true;
					pendingElemName = null;
					pendingProperties = properties;
				}
				else
				{
					base.startDocument(properties);
				}
			}

			/// <summary>
			/// Releasing first makes a child element count as content. For
			/// &lt;a&gt;&lt;b/&gt;&lt;/a&gt;, b's start writes a's start, then b is forwarded
			/// unfiltered. At depth 0 releasing does nothing and the new start is held, with a
			/// saved copy of its location for later replay.
			/// </summary>
			public override void startElement(global::net.sf.saxon.om.NodeName elemName, global::net.sf.saxon.type.SchemaType type, global::net.sf.saxon.expr.parser.Location location, int properties)
			{
				this.releaseStartTag();
				if (level++ == 0)
				{
					pendingStartTag = true;
					pendingElemName = elemName;
					pendingSchemaType = type;
					pendingLocationId = location.saveLocation();
					pendingProperties = properties;
					if (pendingAttributes == null)
					{
						pendingAttributes = new global::net.sf.saxon.tree.util.AttributeCollectionImpl(this.getPipelineConfiguration().getConfiguration());
					}
					else
					{
						pendingAttributes.clear();
					}
					if (pendingNamespaceSets == null)
					{
						pendingNamespaceSets = new java.util.ArrayList(4);
					}
					else
					{
						pendingNamespaceSets.clear();
					}
				}
				else
				{
					base.startElement(elemName, type, location, properties);
				}
			}

			/// <summary>
			/// Attributes of a pending top-level start are buffered, so they vanish along with an
			/// empty element.
			/// </summary>
			public override void attribute(global::net.sf.saxon.om.NodeName attName, global::net.sf.saxon.type.SimpleType type, java.lang.CharSequence value, global::net.sf.saxon.expr.parser.Location location, int properties)
			{
				if (level == 1 && pendingStartTag)
				{
					pendingAttributes.addAttribute(attName, type, value.toString(), location, properties);
				}
				else
				{
					base.attribute(attName, type, value, location, properties);
				}
			}

			public override void @namespace(global::net.sf.saxon.om.NamespaceBindingSet namespaceBindings, int properties)
			{
				if (level == 1 && pendingStartTag)
				{
					pendingNamespaceSets.add(namespaceBindings);
				}
				else
				{
					base.@namespace(namespaceBindings, properties);
				}
			}

			public override void startContent()
			{
				if (!(level == 1 && pendingStartTag))
				{
					base.startContent();
				}
			}

			public override void endDocument()
			{
				if (--level == 0)
				{
					if (!pendingStartTag)
					{
						base.endDocument();
					}
				}
				else
				{
					base.endDocument();
				}
				pendingStartTag = false;
			}

			/// <summary>
			/// If the outermost level closes while its start is still pending, nothing was written
			/// for it, so the end is suppressed too. For &lt;a x="1"/&gt;, nothing reaches the next
			/// receiver. The flag is cleared so the next top-level start begins fresh.
			/// </summary>
			public override void endElement()
			{
				if (--level == 0)
				{
					if (!pendingStartTag)
					{
						base.endElement();
					}
				}
				else
				{
					base.endElement();
				}
				pendingStartTag = false;
			}

			/// <summary>
			/// Zero-length text is discarded inside any element or document. Non-empty text
			/// releases a pending start before it is forwarded.
			/// </summary>
			public override void characters(java.lang.CharSequence chars, global::net.sf.saxon.expr.parser.Location location, int properties)
			{
				if (level == 0 || chars.length() > 0)
				{
					this.releaseStartTag();
					base.characters(chars, location, properties);
				}
			}

			/// <summary>
			/// While a top-level start is pending, empty text nodes are dropped. Attribute and
			/// namespace nodes join the held start instead of counting as content. Any other item
			/// releases the start first.
			/// </summary>
			public override void append(global::net.sf.saxon.om.Item item, global::net.sf.saxon.expr.parser.Location location, int properties)
			{
				if (level == 1 && pendingStartTag)
				{
					if (item is global::net.sf.saxon.om.NodeInfo)
					{
						global::net.sf.saxon.om.NodeInfo node = (global::net.sf.saxon.om.NodeInfo)item;
						if (node.getNodeKind() == global::net.sf.saxon.type.Type.TEXT)
						{
							if (node.getStringValueCS().length() == 0)
							{
								return;
							}
						}
						if (node.getNodeKind() == global::net.sf.saxon.type.Type.ATTRIBUTE)
						{
							pendingAttributes.addAttribute(global::net.sf.saxon.om.NameOfNode.makeName(node), (global::net.sf.saxon.type.SimpleType)node.getSchemaType(), node.getStringValue(), location, 0);
							return;
						}
						if (node.getNodeKind() == global::net.sf.saxon.type.Type.NAMESPACE)
						{
							pendingNamespaceSets.add(new global::net.sf.saxon.om.NamespaceBinding(node.getLocalPart(), node.getStringValue()));
							return;
						}
					}
					this.releaseStartTag();
				}
				base.append(item, location, properties);
			}
		}
	}
}
