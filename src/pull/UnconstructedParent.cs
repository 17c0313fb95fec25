/*
 * Represents the result of a node-constructor instruction as a node without building it right
 * away. The constructor captures the instruction and a private copy of the caller's context: its
 * own receiver, an optional snapshot of the local variable values, and a focus fixed on the
 * current item. Streaming queries replay the instruction through a VirtualTreeWalker against that
 * saved context. Navigation, ordering, hashing, attribute and namespace lookups first call
 * construct(), which pulls the same events into a tiny tree and stores its root in node. After
 * that, most methods delegate to the built node, and subclasses supply the node kind and name.
 */
using System;
using com.weldelia.pull;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.pattern;
using net.sf.saxon.pull;
using System.Runtime.CompilerServices;
using net.sf.saxon.@event;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.tiny;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;

namespace com.weldelia.pull
{
	[ImplementsAttribute(new string[] { "net.sf.saxon.om.NodeInfo", "net.sf.saxon.expr.ContextOriginator" })]
	public abstract class UnconstructedParent : java.lang.Object, NodeInfo, global::javax.xml.transform.Source, Item, global::net.sf.saxon.om.Sequence, global::net.sf.saxon.evpull.PullEvent, Location, global::javax.xml.transform.SourceLocator, global::org.xml.sax.Locator, global::net.sf.saxon.expr.ContextOriginator
	{
		// Constructor instruction whose output this node stands for; it is evaluated again each
		// time a walker is made before the tree exists.
		protected internal ParentNodeConstructor instruction;

		// Context owned by this node, made in the constructor; deferred evaluation runs against it
		// rather than the caller's context, which may have moved on by then.
		protected internal XPathContextMajor savedXPathContext;

		// Null until construct() runs, then the root of the built tree. No shown code sets it back
		// to null, so once built the node keeps its identity.
		protected internal NodeInfo node;

		[HideFromReflection]
		public abstract int getNodeKind();

		[HideFromReflection]
		public abstract string getLocalPart();

		[HideFromReflection]
		public abstract string getURI();

		[HideFromReflection]
		public abstract string getDisplayName();

		[HideFromReflection]
		public abstract string getPrefix();

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			91, 104, 114, 118,
			104, 113, 130
		})]
		public virtual global::net.sf.saxon.pull.PullProvider getPuller()
		{
			// Before building, each call returns a fresh walker that re-evaluates the instruction;
			// after building, it walks the stored tree instead.
			if (this.node == null)
			{
				VirtualTreeWalker result = new VirtualTreeWalker(this.instruction, this.savedXPathContext);
				result.setPipelineConfiguration(this.savedXPathContext.getController().makePipelineConfiguration());
				// Only elements pass their name to the walker; other kinds leave it unset.
				if (this is UnconstructedElement)
				{
					result.setElementName((this as UnconstructedElement).getNodeName());
				}
				return result;
			}
			return global::net.sf.saxon.pull.TreeWalker.makeTreeWalker(this.node);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(new byte[]
		{
			108, 113, 103, 103, 103, 107, 113, 113,
			103, 104, 136, 173, 108
		})]
		internal virtual void construct()
		{
			// Events flow puller → ComplexContentOutputter → NamespaceReducer → TinyBuilder. The
			// builder takes the instruction's system ID and static base URI, matching what
			// getBaseURI reports before the build.
			global::net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration = this.savedXPathContext.getController().makePipelineConfiguration();
			global::net.sf.saxon.pull.PullProvider puller = this.getPuller();
			puller.setPipelineConfiguration(pipelineConfiguration);
			global::net.sf.saxon.tree.tiny.TinyBuilder builder = new global::net.sf.saxon.tree.tiny.TinyBuilder(pipelineConfiguration);
			builder.setStatistics(global::net.sf.saxon.tree.tiny.Statistics.TEMPORARY_TREE_STATISTICS);
			builder.setSystemId(this.instruction.getSystemId());
			builder.setBaseURI(this.instruction.getStaticBaseURIString());
			global::net.sf.saxon.@event.NamespaceReducer pipeline = new global::net.sf.saxon.@event.NamespaceReducer(builder);
			global::net.sf.saxon.@event.ComplexContentOutputter complexContentOutputter = new global::net.sf.saxon.@event.ComplexContentOutputter(pipelineConfiguration);
			complexContentOutputter.setReceiver(pipeline);
			global::net.sf.saxon.pull.PullPushCopier pullPushCopier = new global::net.sf.saxon.pull.PullPushCopier(puller, complexContentOutputter);
			pullPushCopier.copy();
			// construct() does not check whether a tree already exists; a second call would build
			// a new tree and replace node. Every caller in this class tests node == null first.
			this.node = builder.getCurrentRoot();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160, 91, 187, 235, 61
		})]
		public virtual bool isSameNodeInfo(NodeInfo other)
		{
			// An object always matches itself. Any other UnconstructedParent never matches, even
			// when both are built. Another node matches only if this one is already built and its
			// tree node is the same; this check never triggers a build.
			return this == other || (!(other is UnconstructedParent) && this.node != null && this.node.isSameNodeInfo(other));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160, 73, 184, 2, 97, 140
		})]
		internal virtual void tryToConstruct()
		{
			// Wraps the checked XPathException in an unchecked one so that NodeInfo methods
			// without a throws clause can still build on demand.
			try
			{
				this.construct();
			}
			catch (XPathException ex)
			{
				throw new UncheckedXPathException(ex);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			161, 213, 171, 103, 103, 127, 23, 98,
			173
		})]
		public virtual java.lang.CharSequence getStringValueCS()
		{
			// When unbuilt, the string value is read from a walker: next() moves to the start
			// event and getStringValue returns the content text. No tree is built, so each call
			// evaluates the instruction again.
			if (this.node != null)
			{
				return this.node.getStringValueCS();
			}
			try
			{
				global::net.sf.saxon.pull.PullProvider puller = this.getPuller();
				puller.next();
				return puller.getStringValue();
			}
			catch (XPathException ex)
			{
				throw new UncheckedXPathException(ex);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(377)]
		public virtual global::net.sf.saxon.Configuration getConfiguration()
		{
			return this.savedXPathContext.getConfiguration();
		}

		public virtual NodeInfo head()
		{
			// An item is its own single-member sequence.
			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159, 188, 232, 55, 231, 74, 103, 108,
			236, 74, 110, 103, 103, 99, 104, 107,
			242, 69, 104, 100, 105, 105, 237, 69,
			103, 47, 135
		})]
		protected internal UnconstructedParent(ParentNodeConstructor instruction, XPathContext context)
		{
			this.node = null;
			this.instruction = instruction;
			// newContext gives a separate major context, so deferred evaluation cannot disturb the
			// caller's state; its origin is this node.
			this.savedXPathContext = context.newContext();
			this.savedXPathContext.setOrigin(this);
			// When the instruction's dependency bits include 128, the frame's value array is
			// copied. Later writes to the caller's slots then do not reach the deferred
			// evaluation, although the copied references still point to the same values. A null
			// value array leaves the saved context's frame unset.
			if ((instruction.getDependencies() & 128) != 0)
			{
				StackFrame stackFrame = context.getStackFrame();
				Sequence[] stackFrameValues = stackFrame.getStackFrameValues();
				if (stackFrameValues != null)
				{
					Sequence[] savedValues = new Sequence[stackFrameValues.Length];
					ByteCodeHelper.arraycopy(stackFrameValues, 0, savedValues, 0, stackFrameValues.Length);
					this.savedXPathContext.setStackFrame(stackFrame.getStackFrameMap(), savedValues);
				}
			}
			// Fixes the focus on the item that is current now, so deferred evaluation sees the
			// same context item after the caller's iterator advances.
			FocusIterator currentIterator = context.getCurrentIterator();
			if (currentIterator != null)
			{
				Item item = currentIterator.current();
				this.savedXPathContext.setCurrentIterator(new ManualIterator(item));
			}
			// Gives the saved context its own output destination, so deferred evaluation does not
			// write to the caller's receiver.
			this.savedXPathContext.setReceiver(new SequenceOutputter(context.getController().makePipelineConfiguration()));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(90)]
		public virtual TreeInfo getTreeInfo()
		{
			// Throws in every case, even after the tree is built.
			throw new java.lang.UnsupportedOperationException();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(111)]
		public virtual SequenceIterator iterate()
		{
			return SingletonIterator.makeIterator(this);
		}

		public virtual XPathContext getXPathContext()
		{
			return this.savedXPathContext;
		}

		public virtual ParentNodeConstructor getInstruction()
		{
			return this.instruction;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(225)]
		public override bool equals(object other)
		{
			// Any object that is not a NodeInfo is unequal; all other cases follow isSameNodeInfo.
			return other is NodeInfo && this.isSameNodeInfo((NodeInfo)other);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160, 124, 104, 142
		})]
		public override int hashCode()
		{
			// The hash is the built node's, as equals matches that node; the tree is built on
			// first use so that the hash does not change when navigation builds it later.
			if (this.node == null)
			{
				this.tryToConstruct();
			}
			return this.node.hashCode();
		}

		public virtual string getSystemId()
		{
			// There is never a system ID, and setSystemId ignores its argument.
			return null;
		}

		public virtual string getPublicId()
		{
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160, 163, 168, 142
		})]
		public virtual string getBaseURI()
		{
			if (this.node != null)
			{
				return this.node.getBaseURI();
			}
			// Before building, this is the instruction's static base URI, the same string
			// construct() gives the builder, so the value should not change once the tree exists.
			return this.instruction.getStaticBaseURIString();
		}

		public virtual int getLineNumber()
		{
			// A value of -1 here and for the column means no position is known; saveLocation
			// returns this object as its own location.
			return -1;
		}

		public virtual int getColumnNumber()
		{
			return -1;
		}

		public virtual Location saveLocation()
		{
			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160, 215, 104, 134
		})]
		public virtual int compareOrder(NodeInfo other)
		{
			// Comparing document order needs a real node identity, so the tree is built first.
			if (this.node == null)
			{
				this.tryToConstruct();
			}
			return this.node.compareOrder(other);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160, 240, 104, 134
		})]
		public virtual int comparePosition(NodeInfo other)
		{
			if (this.node == null)
			{
				this.tryToConstruct();
			}
			return this.node.comparePosition(other);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(369)]
		public virtual string getStringValue()
		{
			java.lang.CharSequence stringValueCS = this.getStringValueCS();
			return stringValueCS.toString();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(387)]
		public virtual NamePool getNamePool()
		{
			return this.getConfiguration().getNamePool();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(404)]
		public virtual SchemaType getSchemaType()
		{
			// Always reported as untyped, whether or not the tree has been built.
			return Untyped.getInstance();
		}

		public virtual NodeInfo getParent()
		{
			// Behaves as a parentless root: getParent is null and getRoot returns this object
			// rather than the built tree's root.
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159, 35, 131, 104, 134
		})]
		public virtual AxisIterator iterateAxis(byte axisNumber)
		{
			// The nodes returned come from the built tiny tree, not from this object, so their
			// parent or root is a node of that tree.
			if (this.node == null)
			{
				this.tryToConstruct();
			}
			return this.node.iterateAxis(axisNumber);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159, 29, 67, 104, 134
		})]
		public virtual AxisIterator iterateAxis(byte axisNumber, NodeTest nodeTest)
		{
			if (this.node == null)
			{
				this.tryToConstruct();
			}
			return this.node.iterateAxis(axisNumber, nodeTest);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			161, 99, 104, 134
		})]
		public virtual string getAttributeValue(string uri, string local)
		{
			if (this.node == null)
			{
				this.tryToConstruct();
			}
			return this.node.getAttributeValue(uri, local);
		}

		public virtual NodeInfo getRoot()
		{
			return this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			161, 125, 104, 134
		})]
		public virtual bool hasChildNodes()
		{
			if (this.node == null)
			{
				this.tryToConstruct();
			}
			return this.node.hasChildNodes();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			161, 141, 104, 134,
			110
		})]
		public virtual void generateId(FastStringBuffer buffer)
		{
			// Building first makes repeated calls produce the same identifier, taken from the
			// built node.
			if (this.node == null)
			{
				this.tryToConstruct();
			}
			this.node.generateId(buffer);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(new byte[]
		{
			161, 156, 104, 105, 114, 108, 104, 104,
			129, 166, 112
		})]
		public virtual void copy(Receiver @out, int copyOptions, Location locationId)
		{
			if (this.node == null)
			{
				// If copyOptions includes 6 and the tree is unbuilt, the instruction streams
				// directly into out using out's pipeline configuration, and node stays null.
				// Otherwise the tree is built, with XPathException passed straight on, and then
				// copied.
				if (CopyOptions.includes(copyOptions, 6))
				{
					VirtualTreeWalker virtualTreeWalker = new VirtualTreeWalker(this.instruction, this.savedXPathContext);
					virtualTreeWalker.setPipelineConfiguration(@out.getPipelineConfiguration());
					PullPushCopier pullPushCopier = new PullPushCopier(virtualTreeWalker, @out);
					pullPushCopier.append();
				}
				else
				{
					this.construct();
					this.node.copy(@out, copyOptions, locationId);
				}
				return;
			}
			this.node.copy(@out, copyOptions, locationId);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			161, 187, 104, 134
		})]
		public virtual NamespaceBinding[] getDeclaredNamespaces(NamespaceBinding[] buffer)
		{
			if (this.node == null)
			{
				this.tryToConstruct();
			}
			return this.node.getDeclaredNamespaces(buffer);
		}

		public virtual void setSystemId(string systemId)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(new byte[]
		{
			161, 234, 104, 134
		})]
		public virtual AtomicSequence atomize()
		{
			// Calls construct() directly because this method may throw XPathException.
			if (this.node == null)
			{
				this.construct();
			}
			return this.node.atomize();
		}

		public virtual bool isId()
		{
			// Never reported as an ID, an IDREF or nilled.
			return false;
		}

		public virtual bool isIdref()
		{
			return false;
		}

		public virtual bool isNilled()
		{
			return false;
		}

		[HideFromJava]
		Item Item.head()
		{
			return this.head();
		}

		[HideFromJava]
		Item global::net.sf.saxon.om.Sequence.head()
		{
			return this.head();
		}
	}
}
