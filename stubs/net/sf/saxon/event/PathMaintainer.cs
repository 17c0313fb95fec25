// Stand-in for the base engine's class net.sf.saxon.event.PathMaintainer.
namespace net.sf.saxon.@event
{
    // Passes events on and keeps the path to the current element: for each open element its name
    // and position among the like-named siblings seen so far.
    public class PathMaintainer : ProxyReceiver
    {
    	private readonly global::System.Collections.Generic.List<net.sf.saxon.om.AbsolutePath.PathElement> path = new global::System.Collections.Generic.List<net.sf.saxon.om.AbsolutePath.PathElement>();

    	// for each open element (and the level above the outermost), how many children of each name it has had
    	private readonly global::System.Collections.Generic.List<global::System.Collections.Generic.Dictionary<net.sf.saxon.om.StructuredQName, int>> siblingCounters = new global::System.Collections.Generic.List<global::System.Collections.Generic.Dictionary<net.sf.saxon.om.StructuredQName, int>> { new global::System.Collections.Generic.Dictionary<net.sf.saxon.om.StructuredQName, int>() };

    	public PathMaintainer()
    	{
    	}

    	public PathMaintainer(net.sf.saxon.@event.StartTagBuffer startTagBufferEE0) : base(startTagBufferEE0)
    	{
    	}

    	public override void startElement(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties)
    	{
    		global::System.Collections.Generic.Dictionary<net.sf.saxon.om.StructuredQName, int> counters = siblingCounters[siblingCounters.Count - 1];
    		net.sf.saxon.om.StructuredQName name = nameCode.getStructuredQName();
    		int index;
    		counters.TryGetValue(name, out index);
    		counters[name] = ++index;
    		path.Add(new net.sf.saxon.om.AbsolutePath.PathElement(net.sf.saxon.type.Type.ELEMENT, name, index));
    		siblingCounters.Add(new global::System.Collections.Generic.Dictionary<net.sf.saxon.om.StructuredQName, int>());
    		base.startElement(nameCode, typeCode, location, properties);
    	}

    	public override void endElement()
    	{
    		base.endElement();
    		path.RemoveAt(path.Count - 1);
    		siblingCounters.RemoveAt(siblingCounters.Count - 1);
    	}

    	public virtual net.sf.saxon.om.AbsolutePath getAbsolutePath()
    	{
    		return new net.sf.saxon.om.AbsolutePath(new global::System.Collections.Generic.List<net.sf.saxon.om.AbsolutePath.PathElement>(path));
    	}
    }
}
