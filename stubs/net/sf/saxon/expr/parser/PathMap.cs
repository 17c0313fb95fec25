// Stand-in for the base engine's PathMap: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class PathMap : java.lang.Object
	{
		public class PathMapRoot : java.lang.Object
		{
			public virtual bool hasReachableReturnables()
			{
				throw new net.sf.saxon.trans.XPathException("PathMapRoot.hasReachableReturnables is not available in the engine stand-in");
			}

			public virtual bool hasUnknownDependencies()
			{
				throw new net.sf.saxon.trans.XPathException("PathMapRoot.hasUnknownDependencies is not available in the engine stand-in");
			}
		}

		public PathMap()
		{
		}

		/// <summary>
		/// The expression is ignored and no roots or arcs are built, whereas Saxon's constructor
		/// analyses it into a path map.
		/// </summary>
		public PathMap(net.sf.saxon.expr.Expression expression0)
		{
		}

		/// <summary>
		/// Writes nothing, where Saxon logs the map.
		/// </summary>
		public virtual void diagnosticDump(net.sf.saxon.lib.StandardLogger standardLogger0)
		{
		}

		public virtual net.sf.saxon.expr.parser.PathMap.PathMapRoot getContextDocumentRoot()
		{
			throw new net.sf.saxon.trans.XPathException("PathMap.getContextDocumentRoot is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.PathMap.PathMapRoot getContextItemRoot()
		{
			throw new net.sf.saxon.trans.XPathException("PathMap.getContextItemRoot is not available in the engine stand-in");
		}

		public class PathMapArc : java.lang.Object
		{
			public virtual int getAxis()
			{
				throw new net.sf.saxon.trans.XPathException("PathMapArc.getAxis is not available in the engine stand-in");
			}

			public virtual net.sf.saxon.pattern.NodeTest getNodeTest()
			{
				throw new net.sf.saxon.trans.XPathException("PathMapArc.getNodeTest is not available in the engine stand-in");
			}

			public virtual net.sf.saxon.expr.parser.PathMap.PathMapNode getTarget()
			{
				throw new net.sf.saxon.trans.XPathException("PathMapArc.getTarget is not available in the engine stand-in");
			}
		}

		public class PathMapNode : java.lang.Object
		{
			public virtual net.sf.saxon.expr.parser.PathMap.PathMapArc[] getArcs()
			{
				throw new net.sf.saxon.trans.XPathException("PathMapNode.getArcs is not available in the engine stand-in");
			}

			public virtual bool isAtomized()
			{
				throw new net.sf.saxon.trans.XPathException("PathMapNode.isAtomized is not available in the engine stand-in");
			}

			public virtual bool isReturnable()
			{
				throw new net.sf.saxon.trans.XPathException("PathMapNode.isReturnable is not available in the engine stand-in");
			}
		}

		public class PathMapNodeSet : java.lang.Object
		{
			public PathMapNodeSet()
			{
			}

			public PathMapNodeSet(net.sf.saxon.expr.parser.PathMap.PathMapRoot pathMapRoot0)
			{
				nodes.add(pathMapRoot0);
			}

			private readonly global::java.util.HashSet nodes = new global::java.util.HashSet();

			public virtual void add(net.sf.saxon.expr.parser.PathMap.PathMapNode pathMapNode0)
			{
				nodes.add(pathMapNode0);
			}

			public virtual global::java.util.Iterator iterator()
			{
				return nodes.iterator();
			}
		}
	}
}
