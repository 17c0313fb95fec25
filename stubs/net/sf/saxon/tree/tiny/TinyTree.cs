// Stand-in for the base engine's TinyTree: the members that the files call or override.
namespace net.sf.saxon.tree.tiny
{
	public class TinyTree : net.sf.saxon.tree.tiny.NodeVectorTree, net.sf.saxon.om.TreeInfo
	{
		// The nodes other than attributes, in document order; the builder adds them.
		internal global::java.util.ArrayList nodes = new global::java.util.ArrayList();

		internal int nextOrder;

		private net.sf.saxon.Configuration config;

		private string systemId;

		private long documentNumber;

		private static long lastDocumentNumber;

		private net.sf.saxon.type.SchemaType[] typeArray;

		public TinyTree()
		{
		}

		public TinyTree(net.sf.saxon.Configuration config)
		{
			this.config = config;
			this.documentNumber = global::System.Threading.Interlocked.Increment(ref lastDocumentNumber);
		}

		public virtual string getSystemId()
		{
			return systemId;
		}

		public virtual void setSystemId(string systemId)
		{
			this.systemId = systemId;
		}

		public override int[] getNameCodeArray()
		{
			int[] codes = new int[nodes.size()];
			for (int i = 0; i < codes.Length; i++)
			{
				codes[i] = getNameCode(i);
			}
			return codes;
		}

		public override byte[] getNodeKindArray()
		{
			byte[] kinds = new byte[nodes.size()];
			for (int i = 0; i < kinds.Length; i++)
			{
				kinds[i] = (byte)getNodeKind(i);
			}
			return kinds;
		}

		/// <summary>
		/// typeArray is never assigned here, so this is always false, even for a tree that holds
		/// type annotations, unlike Saxon.
		/// </summary>
		public override bool isTyped()
		{
			return typeArray != null;
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			return config;
		}

		public virtual long getDocumentNumber()
		{
			return documentNumber;
		}

		public virtual net.sf.saxon.om.NodeInfo selectID(string arg0, bool arg1)
		{
			for (int i = 0; i < nodes.size(); i++)
			{
				TinyNodeImpl node = (TinyNodeImpl)nodes.get(i);
				for (int j = 0; j < node.attributes.size(); j++)
				{
					TinyNodeImpl att = (TinyNodeImpl)node.attributes.get(j);
					if (att.isId() && att.value == arg0)
					{
						return node;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Always empty here, while Saxon lists the unparsed entities recorded while building.
		/// </summary>
		public virtual global::java.util.Iterator getUnparsedEntityNames()
		{
			return new global::java.util.ArrayList().iterator();
		}

		public virtual net.sf.saxon.om.NodeInfo getRootNode()
		{
			return nodes.isEmpty() ? null : (net.sf.saxon.om.NodeInfo)nodes.get(0);
		}

		public virtual int getNameCode(int arg0)
		{
			net.sf.saxon.om.NodeName name = getNode(arg0).name;
			return name == null ? -1 : name.obtainFingerprint(config.getNamePool());
		}

		public virtual net.sf.saxon.tree.tiny.TinyNodeImpl getNode(object arg0)
		{
			return (net.sf.saxon.tree.tiny.TinyNodeImpl)nodes.get(arg0 is global::java.lang.Integer n ? n.intValue() : (int)arg0);
		}

		public virtual int getNodeKind(int arg0)
		{
			return getNode(arg0).kind;
		}

		public virtual int getNumberOfNodes()
		{
			return nodes.size();
		}

		public virtual net.sf.saxon.type.SchemaType getSchemaType(int arg0)
		{
			return getNode(arg0).type;
		}

		public virtual net.sf.saxon.om.StructuredQName getTypeAnnotation(int arg0)
		{
			net.sf.saxon.type.SchemaType type = getNode(arg0).type;
			return type == null ? null : type.getStructuredQName();
		}

		public virtual net.sf.saxon.type.SchemaType[] getTypeArray()
		{
			return typeArray;
		}

		public virtual bool isNilled(int arg0)
		{
			return getNode(arg0).isNilled();
		}
	}
}
