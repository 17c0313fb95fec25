// Stand-in for the base engine's NodeTest: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	/// <summary>
	/// Unlike Saxon's abstract NodeTest, this class can be instantiated, and most members throw
	/// instead of answering.
	/// </summary>
	public class NodeTest : java.lang.Object, net.sf.saxon.type.ItemType
	{
		public NodeTest()
		{
		}

		public NodeTest(global::System.Runtime.Serialization.SerializationInfo serializationInfo0, global::System.Runtime.Serialization.StreamingContext streamingContext1)
		{
		}

		public virtual global::java.util.Optional explainMismatch(net.sf.saxon.om.Item item, net.sf.saxon.type.TypeHierarchy th)
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.explainMismatch is not available in the engine stand-in");
		}

		public virtual string generateJavaScriptItemTypeTest(net.sf.saxon.type.ItemType knownToBe, int targetVersion)
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.generateJavaScriptItemTypeTest is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.AtomicType getAtomizedItemType()
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.getAtomizedItemType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.SchemaType getContentType()
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.getContentType is not available in the engine stand-in");
		}

		public virtual double getDefaultPriority()
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.getDefaultPriority is not available in the engine stand-in");
		}

		public virtual global::java.util.function.IntPredicate getMatcher(net.sf.saxon.tree.tiny.NodeVectorTree tree)
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.getMatcher is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.StructuredQName getMatchingNodeName()
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.getMatchingNodeName is not available in the engine stand-in");
		}

		public virtual int getNodeKindMask()
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.getNodeKindMask is not available in the engine stand-in");
		}

		public virtual int getPrimitiveType()
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.getPrimitiveType is not available in the engine stand-in");
		}

		public virtual global::java.util.Optional getRequiredNodeNames()
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.getRequiredNodeNames is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.UType getUType()
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.getUType is not available in the engine stand-in");
		}

		public virtual bool isNillable()
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.isNillable is not available in the engine stand-in");
		}

		public virtual bool matches(int nodeKind, net.sf.saxon.om.NodeName name, net.sf.saxon.type.SchemaType annotation)
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.matches is not available in the engine stand-in");
		}

		public virtual bool matches(int nodeKind, net.sf.saxon.om.NodeName name, int annotation)
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.matches is not available in the engine stand-in");
		}

		public virtual bool matches(net.sf.saxon.tree.tiny.TinyTree tree, int nodeNr)
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.matches is not available in the engine stand-in");
		}

		public virtual bool matches(net.sf.saxon.om.NodeInfo node)
		{
			return matchesNode(node);
		}

		public virtual bool matches(net.sf.saxon.evpull.PullEvent fleetingNode0)
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.matches is not available in the engine stand-in");
		}

		public virtual bool matches(object arg0, object arg1, object arg2)
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.matches is not available in the engine stand-in");
		}

		// A node matches when its kind, name and type annotation do.
		public virtual bool matchesNode(net.sf.saxon.om.NodeInfo node)
		{
			return matches(node.getNodeKind(), net.sf.saxon.om.NameOfNode.makeName(node), node.getSchemaType());
		}

		public virtual void visitNamedSchemaComponents(net.sf.saxon.type.SchemaComponentVisitor visitor)
		{
		}

		public virtual string getAlphaCode()
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.getAlphaCode is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Sequence getComponentAsFunction()
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.getComponentAsFunction is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.ItemType getPrimitiveItemType()
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.getPrimitiveItemType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.StringConverter getStringConverter(net.sf.saxon.lib.ConversionRules conversionRules0)
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.getStringConverter is not available in the engine stand-in");
		}

		/// <summary>
		/// Saxon's NodeTest answers false here; this stub throws.
		/// </summary>
		public virtual bool isAtomicType()
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.isAtomicType is not available in the engine stand-in");
		}

		/// <summary>
		/// Saxon's NodeTest answers false; this stub throws.
		/// </summary>
		public virtual bool isPlainType()
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.isPlainType is not available in the engine stand-in");
		}

		public virtual bool matches(net.sf.saxon.om.Item item, net.sf.saxon.type.TypeHierarchy th)
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.matches is not available in the engine stand-in");
		}

		public virtual bool matchesItem(net.sf.saxon.om.Item item0, bool arg1, net.sf.saxon.Configuration configuration2)
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.matchesItem is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.value.SequenceType oneOrMore()
		{
			throw new net.sf.saxon.trans.XPathException("NodeTest.oneOrMore is not available in the engine stand-in");
		}

		net.sf.saxon.type.PlainType net.sf.saxon.type.ItemType.getAtomizedItemType()
		{
			return getAtomizedItemType();
		}
	}
}
