namespace com.weldelia.ptree {
  /**
     * URI resolver for PTreeSource objects. These are XSLT packages represented as a serialized
     * form of the Saxon internal tree, which are chosen when the same package is compiled many
     * times, either in development environments or where multiple stylesheets use the XSLT
     * package mechanism to share packages.
     */
  
  public class PTreeURIResolver : net.sf.saxon.lib.StandardURIResolver {
    public PTreeURIResolver() : this(null) {
      // Query parameters in the URI are recognized by both constructors.
      this.recognizeQueryParameters = true;
    }
    
    public PTreeURIResolver(net.sf.saxon.Configuration config) : base(config) {
      this.recognizeQueryParameters = true;
    }
    
    /// <summary>
    /// Resolves href against base and wraps the absolute URI in an empty PTreeSource; only the
    /// system ID is set here.
    /// </summary>
    protected internal override javax.xml.transform.Source getPTreeSource(string href, string @base)  {
      java.net.URI absolute;
      try {
        absolute = net.sf.saxon.functions.ResolveURI.makeAbsolute(href, @base);
      }
      catch (java.net.URISyntaxException err) {
        // If the base cannot be used as it stands, retry once with its expanded form; when
        // expansion changes nothing, the failure is reported instead.
        string expanded = net.sf.saxon.functions.ResolveURI.tryToExpand(@base);
        if (expanded!=@base) {
          return this.resolve(href, expanded);
        }
        string message = "Invalid URI " + net.sf.saxon.trans.Err.wrap(href) + " - base " + net.sf.saxon.trans.Err.wrap(@base);
        throw new net.sf.saxon.trans.XPathException(message, err);
      }
      PTreeSource pss = new PTreeSource();
      pss.setSystemId(absolute.toString());
      return pss;
    }
  }
}
