namespace com.weldelia.ptree {
public class ImportIncludeFilterFactory : java.lang.Object, net.sf.saxon.@event.FilterFactory {
private StylesheetPackager packager;
private java.net.URI baseURI;

public ImportIncludeFilterFactory(StylesheetPackager packager, java.net.URI baseURI) {
this.packager = packager;
this.baseURI = baseURI;
}

/// <summary>
/// Each call makes a new filter in front of next, sharing this packager and base URI.
/// </summary>
public virtual net.sf.saxon.@event.Receiver makeFilter(net.sf.saxon.@event.Receiver next)
{
return new StylesheetPackager.ImportIncludeFilter(this.packager, next, this.baseURI);
}
}
}
