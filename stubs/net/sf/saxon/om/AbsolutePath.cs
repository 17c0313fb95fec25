// Stand-in for the base engine's AbsolutePath: the members that the files call or override.
namespace net.sf.saxon.om
{
	// The path from the root to a node, as a list of steps, each a node kind, a name and a
	// position among the like-named siblings.
	public class AbsolutePath : java.lang.Object
	{
		private readonly global::System.Collections.Generic.List<PathElement> path;

		public AbsolutePath(global::System.Collections.Generic.List<PathElement> path)
		{
			this.path = path;
		}

		public virtual void appendAttributeName(net.sf.saxon.om.FingerprintedQName fingerprintedQName0)
		{
			path.Add(new PathElement(net.sf.saxon.type.Type.ATTRIBUTE, fingerprintedQName0.getStructuredQName(), 1));
		}

		// The path with each name written as Q{uri}local.
		public virtual string getPathUsingUris()
		{
			return write(true);
		}

		public override string toString()
		{
			return write(false);
		}

		private string write(bool uris)
		{
			global::System.Text.StringBuilder text = new global::System.Text.StringBuilder();
			foreach (PathElement step in path)
			{
				text.Append('/');
				string name = step.name == null ? "" : uris ? step.name.getEQName() : step.name.getDisplayName();
				switch (step.kind)
				{
					case net.sf.saxon.type.Type.ELEMENT:
						text.Append(name).Append('[').Append(step.index).Append(']');
						break;
					case net.sf.saxon.type.Type.ATTRIBUTE:
						text.Append('@').Append(name);
						break;
					case net.sf.saxon.type.Type.TEXT:
						text.Append("text()[").Append(step.index).Append(']');
						break;
					case net.sf.saxon.type.Type.COMMENT:
						text.Append("comment()[").Append(step.index).Append(']');
						break;
					default:
						text.Append("processing-instruction(").Append(name).Append(")[").Append(step.index).Append(']');
						break;
				}
			}
			return text.Length == 0 ? "/" : text.ToString();
		}

		public static net.sf.saxon.om.AbsolutePath pathToNode(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			global::System.Collections.Generic.List<PathElement> steps = new global::System.Collections.Generic.List<PathElement>();
			for (net.sf.saxon.om.NodeInfo node = nodeInfo0; node != null && node.getNodeKind() != net.sf.saxon.type.Type.DOCUMENT; node = node.getParent())
			{
				int index = 1;
				net.sf.saxon.tree.iter.AxisIterator siblings = node.iterateAxis(net.sf.saxon.om.AxisInfo.PRECEDING_SIBLING);
				for (net.sf.saxon.om.NodeInfo sibling = siblings.next(); sibling != null; sibling = siblings.next())
				{
					if (sibling.getNodeKind() == node.getNodeKind() && sibling.getDisplayName() == node.getDisplayName())
					{
						index++;
					}
				}
				string local = node.getLocalPart();
				steps.Insert(0, new PathElement(node.getNodeKind(), string.IsNullOrEmpty(local) ? null : new StructuredQName(node.getPrefix(), node.getURI(), local), index));
			}
			return new AbsolutePath(steps);
		}

		public class PathElement : java.lang.Object
		{
			internal readonly int kind;

			internal readonly StructuredQName name;

			internal readonly int index;

			public PathElement(int kind, StructuredQName name, int index)
			{
				this.kind = kind;
				this.name = name;
				this.index = index;
			}
		}
	}
}
