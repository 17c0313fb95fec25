// Stand-in for the Java class library's java.net.URL: file URLs read through System.IO, http and
// https through .NET's HttpClient.
namespace java.net
{
	[global::System.Serializable]
	public sealed class URL : java.lang.Object, java.io.Serializable.__Interface
	{
		private readonly string spec;
		private readonly URI uri;

		public URL(string spec)
		{
			if (spec == null || spec.IndexOf(':') <= 0)
			{
				throw new MalformedURLException("no protocol: " + spec);
			}
			this.spec = spec;
			try
			{
				uri = new URI(spec.Replace(" ", "%20").Replace("\\", "/"));
			}
			catch (URISyntaxException e)
			{
				throw new MalformedURLException(e.getMessage());
			}
		}

		public URL(URL context, string spec) : this(context == null ? spec : context.uri.resolve(URI.create(spec.Replace(" ", "%20"))).toString())
		{
		}

		public URL(string protocol, string host, int port, string file) : this(protocol + "://" + host + (port >= 0 ? ":" + port : "") + file)
		{
		}

		public URL(string protocol, string host, string file) : this(protocol, host, -1, file)
		{
		}

		public string getProtocol()
		{
			return uri.getScheme();
		}

		public string getHost()
		{
			return uri.getHost() ?? "";
		}

		public int getPort()
		{
			return uri.getPort();
		}

		public string getPath()
		{
			return uri.getRawPath() ?? "";
		}

		public string getFile()
		{
			return getPath() + (uri.getRawQuery() != null ? "?" + uri.getRawQuery() : "");
		}

		public string getQuery()
		{
			return uri.getRawQuery();
		}

		public string getRef()
		{
			return uri.getRawFragment();
		}

		public string toExternalForm()
		{
			return spec;
		}

		public URI toURI()
		{
			return new URI(spec);
		}

		public URLConnection openConnection()
		{
			return new URLConnection(this);
		}

		public java.io.InputStream openStream()
		{
			return openConnection().getInputStream();
		}

		public override bool equals(object obj)
		{
			// Compares the spec text only; Java also counts hosts resolving to one address as
			// equal.
			return obj is URL u && u.spec == spec;
		}

		public override int hashCode()
		{
			return spec.GetHashCode();
		}

		public override string toString()
		{
			return spec;
		}
	}
}
