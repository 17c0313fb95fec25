/*
 * Maps each key value to the nodes that selectByKey finds for it in one document under one key
 * definition set, for use inside a MappingIterator.
 */
using System;
using IKVM.Runtime;
using java.lang;
using com.weldelia.ee.bytecode.util;
using javax.xml.transform;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.bytecode.map
{
	public class KeyMappingFunction : java.lang.Object, net.sf.saxon.expr.MappingFunction
	{
		public XPathContext keyContext;

		public DocumentInfo document;

		public KeyManager keyManager;

		public KeyDefinitionSet keySet;

		public virtual net.sf.saxon.om.SequenceIterator map(AtomicValue item)
		{
			return keyManager.selectByKey(keySet, document, item, keyContext);
		}

		public KeyMappingFunction()
		{
		}

		/// <summary>
		/// All four fields must be set before map is called, because the no-argument constructor
		/// leaves them null.
		/// </summary>
		public KeyMappingFunction(XPathContext keyContext, DocumentInfo document, KeyManager keyManager, KeyDefinitionSet keySet)
		{
			this.keyContext = keyContext;
			this.document = document;
			this.keyManager = keyManager;
			this.keySet = keySet;
		}

		/// <summary>
		/// The cast fails for any item that is not an AtomicValue.
		/// </summary>
		public virtual net.sf.saxon.om.SequenceIterator map(net.sf.saxon.om.Item item)
		{
			return map((AtomicValue) item);
		}
	}
}
