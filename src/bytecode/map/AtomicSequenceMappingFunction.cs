/*
 * Declares an abstract mapping function that turns each input Item into an AtomicValue, carrying a
 * set of conversion rules and a required primitive atomic type for subclasses to use. The two
 * values are public fields that also have plain getters and setters, and nothing checks them for
 * null. Callers holding the object as an ItemMappingFunction reach the subclass's mapItem through
 * the explicit interface method.
 */
#pragma warning disable 1591

namespace com.weldelia.bytecode.map
{
	[global::IKVM.Attributes.Signature("Ljava/lang/Object;Lnet/sf/saxon/expr/ItemMappingFunction<Lnet/sf/saxon/om/Item;Lnet/sf/saxon/value/AtomicValue;>;")]
	[global::IKVM.Attributes.Implements(new string[] {
		"net.sf.saxon.expr.ItemMappingFunction"
	})]
	public abstract class AtomicSequenceMappingFunction : object, global::net.sf.saxon.expr.ItemMappingFunction
	{
		public global::net.sf.saxon.lib.ConversionRules rules;
		
		public global::net.sf.saxon.type.BuiltInAtomicType requiredPrimitiveType;
		
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTable(15)]
		public AtomicSequenceMappingFunction() : base()
		{
		}
		
		public virtual global::net.sf.saxon.lib.ConversionRules getRules()
		{
			return this.rules;
		}
		
		public virtual global::net.sf.saxon.type.BuiltInAtomicType getRequiredPrimitiveType()
		{
			return this.requiredPrimitiveType;
		}
		
		public virtual void setRules(global::net.sf.saxon.lib.ConversionRules rules)
		{
			this.rules = rules;
		}
		
		public virtual void setRequiredPrimitiveType(global::net.sf.saxon.type.BuiltInAtomicType requiredPrimitiveType)
		{
			this.requiredPrimitiveType = requiredPrimitiveType;
		}
		
		// Bridges the interface's Item-returning mapItem to the abstract AtomicValue overload, so
		// the call dispatches to the subclass implementation.
		[global::IKVM.Attributes.HideFromJava]
		global::net.sf.saxon.om.Item global::net.sf.saxon.expr.ItemMappingFunction.mapItem(global::net.sf.saxon.om.Item item)
		{
			return this.mapItem(item);
		}
		
		// Subclasses may report conversion failures as XPathException.
		[global::IKVM.Attributes.Throws(typeof(global::net.sf.saxon.trans.XPathException))]
		public abstract global::net.sf.saxon.value.AtomicValue mapItem(global::net.sf.saxon.om.Item i);
	}
}
