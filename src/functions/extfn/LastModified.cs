/*
 * Reports when the resource at a URI was last modified, as a dateTime. The argument is resolved
 * against the static base URI, converted to a URL and opened, and the connection's last-modified
 * time is read. Malformed URIs or URLs raise FODC0005 and read failures raise FODC0002; an empty
 * argument or an unknown time gives an empty result.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using com.weldelia.functions.extfn;
using IKVM.Attributes;
using IKVM.Runtime;
using java.io;
using java.lang;
using java.net;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.functions.extfn
{
	public class LastModified : SystemFunction
	{
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/ZeroOrOne<Lnet/sf/saxon/value/DateTimeValue;>;")]
		[LineNumberTable(new byte[]
		{
			159,
			184,
			105,
			99,
			134,
			167,
			255,
			0,
			70,
			226,
			59,
			98,
			112,
			127,
			9,
			108,
			232,
			70,
			203,
			252,
			70,
			226,
			59,
			98,
			112,
			127,
			9,
			108,
			200,
			105,
			113,
			103,
			253,
			70,
			226,
			59,
			98,
			112,
			127,
			9,
			108,
			168,
			102,
			134,
			103,
			105
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			Item item = arguments[0].head();
			if (item == null)
			{
				return ZeroOrOne.empty();
			}
			string stringValue = item.getStringValue();
			URI uRI;
			try
			{
				// Example: "data.xml" against a base of "file:/a/b/" resolves to
				// "file:/a/b/data.xml".
				uRI = ResolveURI.makeAbsolute(stringValue, base.getStaticBaseUriString());
			}
			catch (URISyntaxException e)
			{
				XPathException error = new XPathException("Invalid URI passed to saxon:last-modified(). Base='" + base.getStaticBaseUriString() + " Relative='" + stringValue, e);
				error.setErrorCode("FODC0005");
				throw error;
			}

			// The encoding check runs before any connection is opened.
			EncodeForUri.checkPercentEncoding(uRI.toString());
			URL uRL;
			try
			{
				uRL = uRI.toURL();
			}
			catch (MalformedURLException e)
			{
				XPathException error = new XPathException("Invalid URL passed to saxon:last-modified(). Base='" + base.getStaticBaseUriString() + " Relative='" + stringValue, e);
				error.setErrorCode("FODC0005");
				throw error;
			}

			long millis;
			try
			{
				URLConnection uRLConnection = uRL.openConnection();
				uRLConnection.setRequestProperty("Accept-Encoding", "gzip");
				uRLConnection.connect();
				// URLConnection reports 0 when the resource gives no last-modified time.
				millis = uRLConnection.getLastModified();
			}
			catch (IOException e)
			{
				XPathException error = new XPathException("Cannot read from URI supplied to saxon:last-modified(). Base='" + base.getStaticBaseUriString() + " Relative='" + stringValue, e);
				error.setErrorCode("FODC0002");
				throw error;
			}
			// A zero time is read as unknown rather than as the epoch, so the result is empty.
			if (millis == 0)
			{
				return ZeroOrOne.empty();
			}
			// The Calendar takes the default time zone, and the milliseconds set the instant.
			Calendar instance = Calendar.getInstance();
			instance.setTimeInMillis(millis);
			return new ZeroOrOne(new DateTimeValue(instance, true));
		}

		[LineNumberTable((ushort)21)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public LastModified()
		{
		}
	}
}
