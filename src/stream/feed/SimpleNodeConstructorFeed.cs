namespace com.weldelia.stream.feed
{
	
	using Expression = net.sf.saxon.expr.Expression;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using XPathContextMinor = net.sf.saxon.expr.XPathContextMinor;
	using Receiver = net.sf.saxon.@event.Receiver;
	using SimpleNodeConstructor = net.sf.saxon.expr.instruct.SimpleNodeConstructor;
	using NodeName = net.sf.saxon.om.NodeName;
	using Item = net.sf.saxon.om.Item;
	using Orphan = net.sf.saxon.tree.util.Orphan;
	using FastStringBuffer = net.sf.saxon.tree.util.FastStringBuffer;
	using TypeHierarchy = net.sf.saxon.type.TypeHierarchy;
	using Stack = java.util.Stack;
	
	/// <summary>
	/// Class to handle the simple node constructors in the language: element, attribute, text, comment, and namespace
	/// </summary>
	
	public class SimpleNodeConstructorFeed:ItemFeed
	{      
		
	    //Each feed takes as input a set of items considered as a sequence, and produces
	    // as output a number of similar items to be processed by a downstream feed
	    
	    private FastStringBuffer buffer;
		
		public SimpleNodeConstructorFeed(Expression expr, Feed result, Stack contextStack) : base(expr, result, contextStack)
		{
			buffer = new FastStringBuffer(100);
		}
		
		public  override void  append(Item item)
		{
			// String values are joined with no separator.
			buffer.append(item.getStringValueCS());
		}
				
		public  override void  open()
		{
			base.open();
			// Content evaluated while this node is open writes to a BufferingReceiver through a
			// new minor context. close pops this context, so every push here must be matched
			// there.
			XPathContextMinor c2 = ((XPathContextMinor) ((XPathContext) getContextStack().peek()).newMinorContext());
			getContextStack().push(c2);
			
	     	Receiver receiver = new BufferingReceiver(this,getPipelineConfiguration());
			
			c2.setReceiver(receiver);
		}
		
		public  override void  close()
		{
			getContextStack().pop();
			// Construct the node and push it out to the result feed.
			
		    SimpleNodeConstructor inst = (SimpleNodeConstructor) getExpression();
			
			NodeName name = inst.evaluateNodeName(getContext());
			Orphan o = new Orphan(getContext().getConfiguration());
			// The node kind comes from the constructor's item type.
			o.setNodeKind((short) inst.getItemType((TypeHierarchy) null).getPrimitiveType());
			o.setNodeName(name);
			o.setStringValue(buffer);
			
			// The next node starts from an empty buffer.
			buffer = new FastStringBuffer(100);
						
			getResult().append(o);
			base.close();
		}
	}
}
