/*
 * Reorders the attributes of each element before they reach the next receiver. startElement opens
 * a fresh buffer, attribute only fills it, and startContent sorts the buffer and forwards each
 * entry, so nothing is passed on until content starts. The order comes from the ranks built by
 * setOutputProperties, which must run before any element with two or more attributes is sorted.
 * Listed names take their rank, unlisted names share a middle rank, and ties are broken by
 * namespace URI and then local name.
 */
namespace com.weldelia.serialize {
  /**
     * An AttributeSorter is used to sort attributes into a prescribed order
     */
  
  public class AttributeSorter : net.sf.saxon.@event.ProxyReceiver, net.sf.saxon.expr.sort.Sortable {
    /// <summary>
    /// Maps each attribute name listed in the order property to its Integer rank; it stays null
    /// until setOutputProperties runs.
    /// </summary>
    private global::java.util.Map knownAttributes;

    protected internal net.sf.saxon.tree.util.AttributeCollectionImpl attributes;

    /// <summary>
    /// Rank given to unlisted attributes in compare, which places them between names listed before
    /// a "*" and names listed after it.
    /// </summary>
    private const int MIDDLE_GROUND = 10000000;

    public AttributeSorter(net.sf.saxon.@event.Receiver next) : base(next) {
    }
    
    public virtual void setOutputProperties(java.util.Properties details)  {
      string order;
      // Canonical output ignores any attribute-order setting, so every attribute is treated as
      // unlisted and sorts by URI and then local name.
      if ("yes".Equals(details.get("{http://saxon.sf.net/}canonical"))) {
        order = "";
      }
      else {
        order = details.getProperty("{http://saxon.sf.net/}attribute-order");
        if (order == null) {
          order = "";
        }
      }
      this.knownAttributes = new global::java.util.HashMap();
      int balance = 0;
      global::java.util.StringTokenizer tok = new global::java.util.StringTokenizer(order, " \t\n\r", false);
      while (tok.hasMoreTokens()) {
        string token = tok.nextToken();
        if ("*".Equals(token)) {
          // A "*" token adds MIDDLE_GROUND + 1 to every later rank, so names listed after it sort
          // after unlisted attributes. Example: "a * b" gives a=0, b=10000002.
          balance += AttributeSorter.MIDDLE_GROUND + 1;
        }
        else {
          net.sf.saxon.om.StructuredQName att = net.sf.saxon.om.StructuredQName.fromClarkName(token);
          global::java.util.Map map = this.knownAttributes;
          // The key is built from the URI and local part only, with an empty prefix.
          net.sf.saxon.om.FingerprintedQName m = new net.sf.saxon.om.FingerprintedQName("", att.getURI(), att.getLocalPart());
          int rank = balance;
          balance = rank + 1;
          object value = global::java.lang.Integer.valueOf(rank);
          map.put(m, value);
        }
      }
    }

    public override void startElement(net.sf.saxon.om.NodeName elemName, global::net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties)
    {
        // A new buffer for each element, so attributes from the previous element are dropped.
        this.attributes = new net.sf.saxon.tree.util.AttributeCollectionImpl(this.getConfiguration());
        base.startElement(elemName, typeCode, location, properties);
    }

    public override void attribute(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SimpleType typeCode, java.lang.CharSequence value, net.sf.saxon.expr.parser.Location locationId, int properties)
    {
        // The attribute is held here and not forwarded yet.
        attributes.addAttribute(nameCode, typeCode, value.toString(), locationId, properties);
    }

    public override void startContent()
    {
        // With fewer than two attributes, the buffer is already in order.
        if (attributes.getLength() > 1)
            global::net.sf.saxon.expr.sort.GenericSorter.quickSort(0, attributes.getLength(), this);
        for (int i = 0; i < attributes.getLength(); i++)
        {
            nextReceiver.attribute(attributes.getNodeName(i), attributes.getTypeAnnotation(i), attributes.getValue(i), attributes.getLocation(i), attributes.getProperties(i));
        }
        base.startContent();
    }

    public virtual int compare(int a, int b)
    {
        net.sf.saxon.om.NodeName nodeName1 = attributes.getNodeName(a);
        net.sf.saxon.om.NodeName nodeName2 = attributes.getNodeName(b);
        java.lang.Integer rank1 = (java.lang.Integer)knownAttributes.get(nodeName1);
        java.lang.Integer rank2 = (java.lang.Integer)knownAttributes.get(nodeName2);
        // Example: with a=0, b=10000002 and unlisted c ranked 10000000, the output order is a, c,
        // b.
        if (rank1 != null)
        {
            if (rank2 == null)
                return rank1.compareTo(java.lang.Integer.valueOf(MIDDLE_GROUND));
            else
                return rank1.compareTo(rank2);
        }
        else if (rank2 != null)
            return java.lang.Integer.compare(MIDDLE_GROUND, rank2.intValue());
        // Both names are unlisted, so ordinal comparison of the URI decides, then the local part.
        string uri1 = nodeName1.getURI();
        string uri2 = nodeName2.getURI();
        int result = System.String.CompareOrdinal(uri1, uri2);
        if (result == 0)
            result = System.String.CompareOrdinal(nodeName1.getLocalPart(), nodeName2.getLocalPart());
        return result;
    }

    public virtual void swap(int a, int b)
    {
        attributes.swap(a, b);
    }
  }
}
