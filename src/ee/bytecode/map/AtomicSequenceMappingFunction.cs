/*
 * Serves as a base for item mapping functions that return atomic values. It holds the conversion
 * rules and the required primitive type, set and read through plain accessors, for subclasses to
 * use. Calls through the ItemMappingFunction interface are forwarded to the abstract mapItem,
 * which each subclass implements.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;

namespace com.weldelia.ee.bytecode.map
{
	[Implements(new string[]
	{
		"net.sf.saxon.expr.ItemMappingFunction"
	})]
	[Signature("Ljava/lang/Object;Lnet/sf/saxon/expr/ItemMappingFunction<Lnet/sf/saxon/om/Item;Lnet/sf/saxon/value/AtomicValue;>;")]
	public abstract class AtomicSequenceMappingFunction : java.lang.Object, net.sf.saxon.expr.ItemMappingFunction
	{
		public virtual net.sf.saxon.lib.ConversionRules getRules()
		{
			return this.rules;
		}
		public virtual net.sf.saxon.type.BuiltInAtomicType getRequiredPrimitiveType()
		{
			return this.requiredPrimitiveType;
		}
		public virtual void setRules(net.sf.saxon.lib.ConversionRules rules)
		{
			this.rules = rules;
		}
		public virtual void setRequiredPrimitiveType(net.sf.saxon.type.BuiltInAtomicType requiredPrimitiveType)
		{
			this.requiredPrimitiveType = requiredPrimitiveType;
		}
		[HideFromJava]
		net.sf.saxon.om.Item net.sf.saxon.expr.ItemMappingFunction.mapItem(net.sf.saxon.om.Item item)
		{
			// Forwards to the public abstract mapItem, so the interface sees each result as an
			// Item.
			return this.mapItem(item);
		}
		[LineNumberTable(new byte[]
		{
			159,
			157,
			104
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AtomicSequenceMappingFunction() : base()
		{
		}
		public net.sf.saxon.lib.ConversionRules rules;
		public net.sf.saxon.type.BuiltInAtomicType requiredPrimitiveType;
		// May throw XPathException when an item cannot be mapped.
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public abstract net.sf.saxon.value.AtomicValue mapItem(net.sf.saxon.om.Item i);
	}
}
