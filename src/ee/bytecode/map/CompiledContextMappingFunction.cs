/*
 * Abstract base for compiled context mapping functions; subclasses build a SequenceIterator from
 * the XPathContext they receive.
 */
using System;

using net.sf.saxon.expr;
using net.sf.saxon.om;

namespace com.weldelia.ee.bytecode.map
{
	
	
	public abstract class CompiledContextMappingFunction:Object, ContextMappingFunction
	{
		public CompiledContextMappingFunction()
		{
		}
		
		public abstract SequenceIterator map(XPathContext xpc);
	}
}
