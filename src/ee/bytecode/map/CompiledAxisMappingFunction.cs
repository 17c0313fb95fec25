/*
 * Abstract mapping function whose subclass maps a node to an AxisIterator; map(Item) casts its
 * argument to NodeInfo and forwards, so the cast fails for non-node items.
 */
using System;

using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;

namespace com.weldelia.ee.bytecode.map
{
	
	
	public abstract class CompiledAxisMappingFunction:Object, MappingFunction
	{
		public CompiledAxisMappingFunction()
		{
		}
		
		public abstract AxisIterator map(NodeInfo ni);
		
		public virtual SequenceIterator map(Item i)
		{
			return this.map((NodeInfo) i);
		}
	}
}
