/*
 * Turns a sequence iterator into a stream of pull events. Each atomic value and each text,
 * comment, processing-instruction, attribute or namespace node becomes a single event, and its
 * details are read back from the base iterator's current item. An element or document node is
 * handed to a tree walker, which supplies the events and answers the accessors until it runs out;
 * next() then resumes with the base iterator. currentEvent keeps the last code returned for
 * current() and getAtomicValue(). setPipelineConfiguration must be called before an element or
 * document node is reached, because each new walker receives that configuration.
 */
using IKVM.Attributes;
using java.lang;
using net.sf.saxon.@event;
using net.sf.saxon.om;
using net.sf.saxon.pull;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using System;
using System.Runtime.CompilerServices;
namespace com.weldelia.pull
{
	/// <summary> A PullProvider that obtains its results from a sequence iterator.
	/// </summary>
	/// <remarks>
	/// This implementation makes no attempt to coalesce adjacent text nodes.
	/// </remarks>
	[Implements(new string[]
		{
			"net.sf.saxon.pull.PullProvider"
		})]
	public class PullFromIterator : java.lang.Object, net.sf.saxon.pull.PullProvider
	{
		// Held as a FocusIterator so that current() can give back the item last read; the
		// accessors for single-event items depend on this.
		private net.sf.saxon.om.FocusIterator baseIterator;

		// Non-null only while an element or document node is being expanded; whether it is set
		// decides where every accessor gets its answer.
		private PullProvider treeWalker;
		
		private net.sf.saxon.@event.PipelineConfiguration pipe;

		// Holds 0 until next() is first called.
		private int currentEvent;
		
		
		[LineNumberTable(new byte[]
			{
				16, 107, 108, 99, 103, 103, 104, 103, 
				135, 159, 44, 103, 167, 104, 167, 104, 
				167, 103, 167, 103, 199, 113, 113, 113, 
				167, 235, 71, 108, 100, 103, 142, 135
			})]
        [MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
		public virtual int next()
		{
			if (this.treeWalker == null)
			{
				// No walker is active, so the next event comes from the next item of the sequence.
				Item node = this.baseIterator.next();
				if (node == null)
				{
					// A null item ends the sequence; every later call asks the base iterator
					// again.
					return this.currentEvent = - 1;
				}
				else if (node is AtomicValue)
				{
					// One event per atomic value; getAtomicValue later reads the value from the
					// iterator's current item.
					return this.currentEvent = 1;
				}
				else
				{
					switch (((NodeInfo) node).getNodeKind())
					{
						
						case net.sf.saxon.type.Type.TEXT:  return this.currentEvent = 8;
						
						case net.sf.saxon.type.Type.COMMENT:  return this.currentEvent = 9;
						
						case net.sf.saxon.type.Type.PROCESSING_INSTRUCTION:  return this.currentEvent = 10;
						
						case net.sf.saxon.type.Type.ATTRIBUTE:  return this.currentEvent = 6;
						
						case net.sf.saxon.type.Type.NAMESPACE:  return this.currentEvent = 7;

                        case net.sf.saxon.type.Type.ELEMENT:
                        case net.sf.saxon.type.Type.DOCUMENT:
						{
							// The walker's first event is returned at once, so the caller never
							// sees an event for the node that precedes its contents.
							this.treeWalker = TreeWalker.makeTreeWalker((NodeInfo) node);
							this.treeWalker.setPipelineConfiguration(this.pipe);
							return this.currentEvent = this.treeWalker.next();
						}
						
						// Any other node kind raises IllegalStateException.
						default:  throw new IllegalStateException();
					}
				}
			}

			int eventCode = this.treeWalker.next();
			if (eventCode == - 1)
			{
				// The walker's -1 is never passed on. The recursive call returns the first event
				// of the next item instead, so for a sequence (element, atomic) the walker's
				// events are followed directly by 1. Only the end of the whole sequence gives -1.
				this.treeWalker = null;
				return this.currentEvent = this.next();
			}
			else
			{
				return this.currentEvent = eventCode;
			}
		}

        [LineNumberTable(new byte[] 
		{
			159, 179, 232, 54, 135, 231, 73, 127,
			16
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public PullFromIterator(net.sf.saxon.om.SequenceIterator @base):base()
		{
			
			this.treeWalker = null;
			this.currentEvent = 0;
			// A plain SequenceIterator is wrapped in a FocusTrackingIterator so that current() is
			// available.
			this.baseIterator = @base is net.sf.saxon.om.FocusIterator?(net.sf.saxon.om.FocusIterator) @base:new net.sf.saxon.om.FocusTrackingIterator(@base);
		}
		
		public virtual void  setPipelineConfiguration(net.sf.saxon.@event.PipelineConfiguration pipe)
		{
			this.pipe = pipe;
		}
		
		public virtual net.sf.saxon.@event.PipelineConfiguration getPipelineConfiguration()
		{
			return this.pipe;
		}
		
		public virtual int current()
		{
			return this.currentEvent;
		}

        [LineNumberTable(new byte[]
        {
            101, 104, 142
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[]  
		{
            "net.sf.saxon.trans.XPathException"
		})]
        public virtual AttributeCollection getAttributes()
        {
            // Attributes come only from a walker, so an attribute item delivered as a single event
            // also raises IllegalStateException here.
            if (this.treeWalker != null)
            {
                return this.treeWalker.getAttributes();
            }
            else
            {
                throw new IllegalStateException();
            }
        }
		
		[LineNumberTable(new byte[]
			{
				160, 65, 104, 142
			})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
		public virtual NamespaceBinding[] getNamespaceDeclarations()
		{
			if (this.treeWalker != null)
			{
				return this.treeWalker.getNamespaceDeclarations();
			}
			else
			{
				throw new IllegalStateException();
			}
		}
		
		[LineNumberTable(new byte[]
			{
				160, 80, 104, 142
			})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
		public virtual int skipToMatchingEnd()
		{
			if (this.treeWalker != null)
			{
				return this.treeWalker.skipToMatchingEnd();
			}
			else
			{
				throw new IllegalStateException();
			}
		}
		
		[LineNumberTable(new byte[]
			{
				160, 96, 104, 141
			})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void  close()
		{
			// Only an active walker is closed; the base iterator is not touched.
			if (this.treeWalker != null)
			{
				this.treeWalker.close();
			}
		}

        [LineNumberTable(new byte[]
        {
            160, 116, 104, 142, 108, 104, 142
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual NodeName getNodeName()
        {
            if (this.treeWalker != null)
            {
                return this.treeWalker.getNodeName();
            }
            else
            {
                // Outside a walker the name is built from the current node; an atomic value has no
                // name and raises IllegalStateException.
                Item node = this.baseIterator.current();
                if (node is NodeInfo)
                {
                    return NameOfNode.makeName((NodeInfo) node);
                }
                else
                {
                    throw new IllegalStateException();
                }
            }
        }

        [LineNumberTable(new byte[]
        {
            160, 144, 104, 159, 7, 108
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[]
		{
            "net.sf.saxon.trans.XPathException"
		})]
        public virtual CharSequence getStringValue()
        {
            if (this.treeWalker != null)
            {
                return this.treeWalker.getStringValue();
            }
            else
            {
                Item node = this.baseIterator.current();
                // Serves atomic values as well as nodes, because both are read from the current
                // item.
                return (CharSequence)  node.getStringValueCS();
            }
        }

        [LineNumberTable(new byte[]
        {
            160, 159, 105, 145
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual AtomicValue getAtomicValue()
        {
            // Tests the stored event code rather than the walker, so the call is valid only
            // straight after next() has returned 1.
            if (this.currentEvent == 1)
            {
                return (AtomicValue) this.baseIterator.current();
            }
            else
            {
                throw new IllegalStateException();
            }
        }
		
		[LineNumberTable(new byte[]
			{
				160, 175, 104, 142, 108, 104, 142
			})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual SchemaType getSchemaType()
		{
			if (this.treeWalker != null)
			{
				return this.treeWalker.getSchemaType();
			}
			else
			{
				Item node = this.baseIterator.current();
				if (node is NodeInfo)
				{
					return ((NodeInfo) node).getSchemaType();
				}
				else
				{
					// Any item that is not a node is cast to AtomicValue, and its item type is
					// returned.
					return ((AtomicValue) node).getItemType();
				}
			}
		}
		
		[LineNumberTable(new byte[]
			{
				160, 196, 104, 142
			})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.expr.parser.Location getSourceLocator()
		{
			if (this.treeWalker != null)
			{
				return this.treeWalker.getSourceLocator();
			}
			else
			{
				// Items that are not inside a walker have no location.
				return null;
			}
		}
		
		[Signature("()Ljava/util/List<Lnet/sf/saxon/pull/UnparsedEntity;>;")]
		public virtual java.util.List getUnparsedEntities()
		{
			// Always null; no unparsed entities are reported.
			return null;
		}
	}
}
