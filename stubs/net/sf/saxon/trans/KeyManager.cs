// Stand-in for the base engine's KeyManager: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class KeyManager : java.lang.Object
	{
		public virtual void addKeyDefinition(net.sf.saxon.om.StructuredQName structuredQName0, net.sf.saxon.trans.KeyDefinition keyDefinition1, object arg2)
		{
			keyDefinitions.add(keyDefinition1);
		}

		private readonly global::java.util.ArrayList keyDefinitions = new global::java.util.ArrayList();

		public virtual net.sf.saxon.trans.KeyDefinitionSet getKeyDefinitionSet(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			throw new net.sf.saxon.trans.XPathException("KeyManager.getKeyDefinitionSet is not available in the engine stand-in");
		}

		// The index of a key for one document, from key value to the nodes holding it: built by the
		// engine's evaluation of the key's match and use expressions.
		public virtual global::java.util.Map obtainIndex(net.sf.saxon.trans.KeyDefinitionSet keySet, net.sf.saxon.om.TreeInfo doc, net.sf.saxon.expr.XPathContext context)
		{
			throw new net.sf.saxon.trans.XPathException("KeyManager.obtainIndex is not available in the engine stand-in");
		}

		public virtual int getNumberOfKeyDefinitions()
		{
			return keyDefinitions.size();
		}

		public virtual net.sf.saxon.om.SequenceIterator selectByKey(net.sf.saxon.trans.KeyDefinitionSet keyDefinitionSet0, net.sf.saxon.om.DocumentInfo documentInfo1, net.sf.saxon.value.AtomicValue atomicValue2, net.sf.saxon.expr.XPathContext xPathContext3)
		{
			throw new net.sf.saxon.trans.XPathException("KeyManager.selectByKey is not available in the engine stand-in");
		}

		public virtual void clearDocumentIndexes(object treeInfo0)
		{
		}

		public virtual void exportKeys(net.sf.saxon.trace.ExpressionPresenter expressionPresenter0, global::java.util.Map map1)
		{
		}
	}
}
