using IKVM.Attributes;
using net.sf.saxon.@event;
using net.sf.saxon.om;
using net.sf.saxon.type;
using System.Runtime.CompilerServices;

namespace com.weldelia.validate
{
	/// <summary>StartTagBuffer is a ProxyReceiver responsible for buffering a start tag. Buffering is needed because
	/// we need to see the attributes before deciding how to process the element.
	/// 
	/// <para>This subclass additionally keeps a stack of inheritable attributes notified for each open element,
	/// and can build a freestanding element node representing the buffered start tag.</para>
	/// </summary>
    public class StartTagBufferEE : StartTagBuffer
	{
		/// <summary>
		/// One entry per open element: EMPTY_ATTRIBUTE_COLLECTION until an inheritable attribute is
		/// notified, and a new collection after that. startElement pushes an entry and endElement
		/// pops it.
		/// </summary>
		[Signature("Ljava/util/Stack<Lnet/sf/saxon/om/AttributeCollection;>;")]
		private java.util.Stack stack;

		/// <summary>
		/// Once set to false this flag is never set back to true, so after the first inheritable
		/// attribute every element merges ancestor attributes.
		/// </summary>
		private bool empty;

		private NodeInfo elementNode;

		/// <summary>
		/// Create a StartTagBufferEE
		/// </summary>
		/// 
		[LineNumberTable(new byte[]
		{
			159, 
			174, 
			233, 
			55, 
			107, 
			231, 
			73
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StartTagBufferEE(Receiver next) : base(next)
		{
			this.stack = new java.util.Stack();
			this.empty = true;
		}

		/// <summary>
		/// Create a (fully-typed) element node corresponding to this startTag event
		/// </summary>
		/// <returns>a freestanding element node completely independent of all others, with all namespaces and attributes
		/// fully representing the contents of this StartTag event
		/// </returns>
		/// <exception cref="XPathException"/>
		
		[LineNumberTable(new byte[]
		{
			60, 
			107, 
			108, 
			113, 
			127, 
			7, 
			102, 
			115, 
			107, 
			47, 
			198, 
			103, 
			104, 
			109, 
			147, 
			140, 
			167, 
			109, 
			63, 
			24, 
			232, 
			69, 
			102, 
			102, 
			140
		})]
        [Throws(new[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual NodeInfo createSkeletonElementNode()
        {
            // The node is cached per start tag; startElement clears it, so repeated calls for the
            // same element build the node only once.
            if (this.elementNode == null)
            {
                int n = this.bufferedAttributes.getLength();

                // to ensure we have the right dictionary capacity for attributes and namespaces,
                // supply estimates of the sizes that are likely to be needed

                net.sf.saxon.tree.tiny.TinyBuilder b = new net.sf.saxon.tree.tiny.TinyBuilder(getPipelineConfiguration());
                b.setSizeParameters(new int[] { 2, n + 2, namespacesSize + 2, 16 });

                b.open();
                b.startElement(this.elementNameCode,
                    Untyped.getInstance(), 0, 0);

                // output the namespace nodes

                for (int i = 0; i < namespacesSize; i++)
                {
                    b.@namespace(namespaces[i], 0);
                }

                // output the attribute nodes

                net.sf.saxon.tree.util.AttributeCollectionImpl atts = this.bufferedAttributes;
                // The buffered collection is never changed; inherited attributes go into a new or
                // copied collection.
                if (hasInheritedAttributes())
                {
                    // some attributes on the child element are inherited from the parent;
                    // we need to copy them over, but not override any local attributes
                    if (this.bufferedAttributes.getLength() == 0)
                    {
                        atts = new net.sf.saxon.tree.util.AttributeCollectionImpl(getConfiguration());
                    }
                    else
                    {
                        atts = net.sf.saxon.tree.util.AttributeCollectionImpl.copy(this.bufferedAttributes);
                    }
                    gatherInheritedAttributes(atts);
                }

                int alen = atts.getLength();
                for (int i = 0; i < alen; i++)
                {
                    b.attribute(atts.getNodeName(i),
                        BuiltInAtomicType.UNTYPED_ATOMIC, (java.lang.CharSequence)atts.getValue(i),
                        0, 0);
                }

                b.startContent();
                b.endElement();

                this.elementNode = b.getCurrentRoot();
            }

            return this.elementNode;
        }

		/// <summary>
		/// Method used for notifying inheritable attributes
		/// </summary>
		
		[LineNumberTable(new byte[]
		{
			15, 
			113, 
			109, 
			108, 
			113, 
			146, 
			117, 
			103
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void notifyInheritableAttribute(NodeName nameCode, string value, int location, int properties)
		{
			net.sf.saxon.om.AttributeCollection atts = (net.sf.saxon.om.AttributeCollection)this.stack.peek();
			// The shared empty collection is replaced rather than changed, since it is the same
			// object on every element that has no inheritable attributes.
			if (atts == net.sf.saxon.tree.util.AttributeCollectionImpl.EMPTY_ATTRIBUTE_COLLECTION)
			{
				this.stack.pop();
				atts = new net.sf.saxon.tree.util.AttributeCollectionImpl(this.getConfiguration());
				this.stack.push(atts);
			}
			((net.sf.saxon.tree.util.AttributeCollectionImpl)atts).addAttribute(nameCode,
				BuiltInAtomicType.UNTYPED_ATOMIC, value, location, properties);
			this.empty = false;
		}

		public virtual bool hasInheritedAttributes()
		{
			return !this.empty;
		}

		[LineNumberTable(new byte[]
		{
			32, 
			117, 
			114, 
			107, 
			104, 
			106, 
			255, 
			2, 
			61, 
			6, 
			233, 
			73
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void gatherInheritedAttributes(net.sf.saxon.tree.util.AttributeCollectionImpl atts)
		{
			// The walk runs from the innermost element outward, and only names not already present
			// are added, so local attributes and nearer ancestors win over ancestors further out.
			for (int i = this.stack.size() - 1; i >= 0; i--)
			{
				net.sf.saxon.om.AttributeCollection parentAtts = (net.sf.saxon.om.AttributeCollection)this.stack.elementAt(i);
				for (int j = 0; j < parentAtts.getLength(); j++)
				{
					NodeName name = parentAtts.getNodeName(j);
					if (atts.findByNodeName(name) == -1)
					{
						atts.addAttribute(name, BuiltInAtomicType.UNTYPED_ATOMIC,
							parentAtts.getValue(j), parentAtts.getLocationId(j), parentAtts.getProperties(j));
					}
				}
			}
		}

        /// <exception cref="XPathException"/>
        [LineNumberTable(new byte[]
		{
			159, 
			186, 
			113, 
			103, 
			107
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void startElement(NodeName nameCode, SchemaType typeCode, int locationId, int properties)
		{
            // The stack entry is pushed before the base call and popped in endElement, so that the
            // stack depth always matches the number of open elements.
            this.stack.push(net.sf.saxon.tree.util.AttributeCollectionImpl.EMPTY_ATTRIBUTE_COLLECTION);
            this.elementNode = null;
			base.startElement(nameCode, typeCode, locationId, properties);
		}

		[LineNumberTable(new byte[]
		{
			4, 
			108, 
			102
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void endElement()
		{
			this.stack.pop();
			base.endElement();
		}
	}
}
