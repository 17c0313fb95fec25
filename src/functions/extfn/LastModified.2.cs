/*
 * Looks up when the resource at a URI was last modified and returns it as an xs:dateTime. The URI
 * is resolved against the static base URI and turned into a URL. A connection is opened and its
 * last-modified header value is read. Empty input, or a server that reports no date, gives an
 * empty sequence. Resolution failures are raised as FODC0005, and read failures as FODC0002.
 */
using System;
using net.sf.saxon.trans;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.value;
using Calendar=java.util.Calendar;
using IOException=java.io.IOException;
using MalformedURLException=java.net.MalformedURLException;
using URISyntaxException=java.net.URISyntaxException;
using URL=java.net.URL;
using URLConnection=java.net.URLConnection;
using URI=java.net.URI;
namespace com.weldelia.functions.extfn {
	/**
	* Implement the extension function saxon:last-modified()
	*/

	public class LastModified : net.sf.saxon.functions.SystemFunction {
	    /**
        * Evaluate the expression
        *
        * @param context    XPathContext
        * @param arguments The actual arguments to be supplied
        * @return the last-modified date and time of the resource, or an empty sequence if unknown
        */

        /*@NotNull*/
        public override net.sf.saxon.om.Sequence call(/*@NotNull*/ net.sf.saxon.expr.XPathContext context, /*@NotNull*/ net.sf.saxon.om.Sequence[] arguments) /*throws XPathException*/ {

            Item uriArg = arguments[0].head();
            // An absent argument ends here before any URI work, so the connection code never sees
            // a null href.
            if (uriArg == null) {
                return EmptySequence.getInstance();
            } else {
                String href = uriArg.getStringValue();
                URI locationURI;

                try {
                    // Relative hrefs are resolved against the static base URI of the call site.
                    // For example, "data.xml" with a base of "file:/a/b.xsl" becomes
                    // "file:/a/data.xml".
                    locationURI = net.sf.saxon.functions.ResolveURI.makeAbsolute(href, getStaticBaseUriString());
                } catch (URISyntaxException e) {
                    net.sf.saxon.trans.XPathException de = new net.sf.saxon.trans.XPathException("Invalid URI passed to saxon:last-modified(). Base='" + getStaticBaseUriString() + " Relative='" + href, e);
                    de.setErrorCode("FODC0005");
                    throw de;
                }

                // The percent-encoding of the resolved string is checked before a URL is built
                // from it.
                net.sf.saxon.functions.EncodeForUri.checkPercentEncoding(locationURI.toString());
                URL url;
                try {
                    url = locationURI.toURL();
                } catch (MalformedURLException e) {
                    net.sf.saxon.trans.XPathException dynamicError = new net.sf.saxon.trans.XPathException("Invalid URL passed to saxon:last-modified(). Base='" + getStaticBaseUriString() + " Relative='" + href, e);
                    dynamicError.setErrorCode("FODC0005");
                    throw dynamicError;
                }
                URLConnection connection;
                long lastModified;
                try {
                    connection = url.openConnection();
                    connection.setRequestProperty("Accept-Encoding", "gzip");
                    // The connection must be opened before getLastModified is read; any
                    // IOException while opening or connecting is raised as FODC0002.
                    connection.connect();
                    lastModified = connection.getLastModified();
                } catch (IOException e) {
                    net.sf.saxon.trans.XPathException dynamicError = new net.sf.saxon.trans.XPathException("Cannot read from URI supplied to saxon:last-modified(). Base='" + getStaticBaseUriString() + " Relative='" + href, e);
                    dynamicError.setErrorCode("FODC0002");
                    throw dynamicError;
                }
                // URLConnection.getLastModified returns 0 when the date is unknown, so zero means
                // no date rather than the epoch instant.
                if (lastModified == 0) {
                    return EmptySequence.getInstance();
                }
                Calendar cal = Calendar.getInstance();
                // The value is milliseconds since the epoch, placed in a Calendar that carries the
                // default time zone.
                cal.setTimeInMillis(lastModified);
                return new DateTimeValue(cal, true);
            }
        }
    }
}
