/*
 * Abstract base for compiled item mapping functions; subclasses implement mapItem to turn an input
 * Item into an output Item.
 */
using System;

using net.sf.saxon.expr;
using net.sf.saxon.om;

namespace com.weldelia.ee.bytecode.map
{
	
	
	public abstract class CompiledItemMappingFunction:Object, ItemMappingFunction
	{
		public CompiledItemMappingFunction()
		{
		}
		
		public abstract Item mapItem(Item i);
	}
}
