/*
 * Builds XPath maps from a stream of JSON parse events. Start calls push a new HashTrieMap onto a
 * stack of open containers, value calls wrap the JSON value as a Saxon value and insert it into
 * the innermost container, and end calls pop a finished container into its parent. Arrays are also
 * HashTrieMaps, keyed by integer positions counting from 1. Four stacks, advanced together, record
 * each open container, whether it is an array, the next array position and any pending map keys.
 * After the outermost container ends it stays on the stack, and getResult pops it.
 */
namespace com.weldelia.functions.json
{
	
	[global::IKVM.Attributes.ImplementsAttribute(new string[] {"com.weldelia.functions.json.JsonHandler"})]
	public class JsonHandlerMap : global::java.lang.Object, JsonHandler
	{
		
		// Passed to every HashTrieMap this handler creates.
		internal global::net.sf.saxon.expr.XPathContext context;
		
		// Open containers, innermost on top; once the outermost container ends, it holds only the
		// finished result.
		[global::IKVM.Attributes.SignatureAttribute("Ljava/util/Stack<Lcom/weldelia/functions/map/HashTrieMap;>;")]
		internal global::java.util.Stack mapsArrays;
		
		// Next position for each open array; maps push no entry here.
		[global::IKVM.Attributes.SignatureAttribute("Ljava/util/Stack<Ljava/lang/Integer;>;")]
		internal global::java.util.Stack positions;
		
		// Keys pushed by setKey and popped by writeItem, one for each value placed in a map.
		[global::IKVM.Attributes.SignatureAttribute("Ljava/util/Stack<Ljava/lang/String;>;")]
		protected internal global::java.util.Stack keys;
		
		// Parallel to mapsArrays: true when that container is an array, false when it is a map.
		[global::IKVM.Attributes.SignatureAttribute("Ljava/util/Stack<Ljava/lang/Boolean;>;")]
		internal global::java.util.Stack inArray;
		
		public JsonHandlerMap(global::net.sf.saxon.expr.XPathContext context)
		{
			this.context = context;
			this.mapsArrays = new global::java.util.Stack();
			this.positions = new global::java.util.Stack();
			this.inArray = new global::java.util.Stack();
			this.keys = new global::java.util.Stack();
		}
		
		[global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		public virtual global::net.sf.saxon.om.Item getResult()
		{
			// Returns the outermost container only if called after its endArray or endMap; a
			// second call finds the stack empty.
			return (global::net.sf.saxon.om.Item) this.mapsArrays.pop();
		}
		
		public virtual void setKey(string key)
		{
			this.keys.push(key);
		}
		
		[global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		public virtual void startArray()
		{
			com.weldelia.functions.map.HashTrieMap newArray = new com.weldelia.functions.map.HashTrieMap(this.context);
			this.mapsArrays.push((object)newArray);
			this.inArray.push((object)java.lang.Boolean.TRUE);
			// The first element of an array is stored under key 1.
			this.positions.push((object)java.lang.Integer.valueOf(1));
		}
		
		[global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		public virtual void endArray()
		{
			com.weldelia.functions.map.HashTrieMap array = (com.weldelia.functions.map.HashTrieMap) this.mapsArrays.pop();
			this.positions.pop();
			this.inArray.pop();
			// An empty stack after the pop means this array was the outermost container, so it
			// goes back on the stack for getResult instead of into a parent.
			if ((this.mapsArrays.empty())) {
				this.mapsArrays.push((object)array);
			}
			else {
				this.writeItem((net.sf.saxon.om.Sequence) array);
			}
		}
		
		[global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		public virtual void startMap()
		{
			com.weldelia.functions.map.HashTrieMap newMap = new com.weldelia.functions.map.HashTrieMap(this.context);
			this.mapsArrays.push((object)newMap);
			this.inArray.push((object)java.lang.Boolean.FALSE);
		}
		
		[global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		public virtual void endMap()
		{
			com.weldelia.functions.map.HashTrieMap map = (com.weldelia.functions.map.HashTrieMap) this.mapsArrays.pop();
			// Maps have no positions entry, so only inArray is popped here.
			this.inArray.pop();
			if ((this.mapsArrays.empty())) {
				this.mapsArrays.push((object)map);
			}
			else {
				this.writeItem((net.sf.saxon.om.Sequence) map);
			}
		}
		
		[global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		public virtual void writeNumeric(string asString, double asDouble)
		{
			// Only the double is stored; the textual form in asString is not used.
			this.writeItem((net.sf.saxon.om.Sequence) new net.sf.saxon.value.DoubleValue(asDouble));
		}
		
		[global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		public virtual void writeString(string val)
		{
			this.writeItem((net.sf.saxon.om.Sequence) new net.sf.saxon.value.StringValue((java.lang.CharSequence) val));
		}
		
		[global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		public virtual void writeBoolean(bool value)
		{
			this.writeItem((net.sf.saxon.om.Sequence) net.sf.saxon.value.BooleanValue.get(value));
		}
		
		[global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		public virtual void writeNull()
		{
			// A JSON null is stored as the empty sequence.
			this.writeItem((net.sf.saxon.om.Sequence) net.sf.saxon.value.EmptySequence.getInstance());
		}
		
		[global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void writeItem(net.sf.saxon.om.Sequence item)
		{
			// A scalar with no open container means the top-level JSON value is not a map or
			// array.
			if ((this.mapsArrays.isEmpty())) {
				string msg = "This JSON parser requires the outermost expression to be a map or array";
				throw new net.sf.saxon.trans.XPathException(msg);
			}
			else {
				com.weldelia.functions.map.HashTrieMap map = (com.weldelia.functions.map.HashTrieMap) this.mapsArrays.peek();
				if ((((global::java.lang.Boolean) this.inArray.peek()).booleanValue())) {
					// For example, with 3 on top, the item is stored under key 3 and the top
					// becomes 4.
					int pos = ((global::java.lang.Integer) this.positions.pop()).intValue();
					this.positions.push((object)global::java.lang.Integer.valueOf((pos + 1)));
					map.initialPut(new net.sf.saxon.value.Int64Value((long) pos), item);
				}
				else {
					// The map key set most recently by setKey is popped, so every value in a map,
					// nested containers included, needs its own setKey call first.
					map.initialPut(new net.sf.saxon.value.StringValue(global::java.lang.CharSequence.Cast(this.keys.pop())), item);
				}
			}
		}
	}
}
