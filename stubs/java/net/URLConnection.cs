// Stand-in for the Java class library's java.net.URLConnection: opens a file or http(s) URL.
namespace java.net
{
	public class URLConnection : java.lang.Object
	{
		private static readonly global::System.Net.Http.HttpClient http = new global::System.Net.Http.HttpClient();

		protected URL url;
		private global::System.Net.Http.HttpResponseMessage response;
		private readonly java.util.HashMap requestProperties = new java.util.HashMap();

		protected internal URLConnection(URL url)
		{
			this.url = url;
		}

		public virtual URL getURL()
		{
			return url;
		}

		public virtual void setRequestProperty(string key, string value)
		{
			requestProperties.put(key, value);
		}

		/// <summary>
		/// Ignored here; Java applies the connect timeout.
		/// </summary>
		public virtual void setConnectTimeout(int timeout)
		{
		}

		/// <summary>
		/// Ignored here; Java applies the read timeout.
		/// </summary>
		public virtual void setReadTimeout(int timeout)
		{
		}

		public virtual void connect()
		{
			string protocol = url.getProtocol();
			if (protocol != "http" && protocol != "https")
			{
				return;
			}
			if (response == null)
			{
				global::System.Net.Http.HttpRequestMessage request = new global::System.Net.Http.HttpRequestMessage(global::System.Net.Http.HttpMethod.Get, url.toString());
				foreach (object key in requestProperties.keySet().toArray())
				{
					request.Headers.TryAddWithoutValidation((string)key, (string)requestProperties.get(key));
				}
				try
				{
					response = http.Send(request);
				}
				catch (global::System.Net.Http.HttpRequestException e)
				{
					throw new java.io.IOException(e.Message, e);
				}
			}
		}

		public virtual java.io.InputStream getInputStream()
		{
			string protocol = url.getProtocol();
			if (protocol == "file")
			{
				string path = url.toURI().getPath();
				return new java.io.FileInputStream(path);
			}
			if (protocol == "http" || protocol == "https")
			{
				connect();
				if (!response.IsSuccessStatusCode)
				{
					if ((int)response.StatusCode == 404)
					{
						throw new java.io.FileNotFoundException(url.toString());
					}
					throw new java.io.IOException("Server returned HTTP response code: " + (int)response.StatusCode + " for URL: " + url);
				}
				return java.io.InputStream.wrap(response.Content.ReadAsStream());
			}
			throw new MalformedURLException("unknown protocol: " + protocol);
		}

		public virtual long getLastModified()
		{
			if (url.getProtocol() == "file")
			{
				return new java.io.File(url.toURI().getPath()).lastModified();
			}
			connect();
			global::System.DateTimeOffset? t = response?.Content.Headers.LastModified;
			return t.HasValue ? t.Value.ToUnixTimeMilliseconds() : 0;
		}

		public virtual string getContentType()
		{
			connect();
			return response?.Content.Headers.ContentType?.ToString();
		}

		public virtual string getContentEncoding()
		{
			connect();
			return response == null ? null : global::System.String.Join(",", response.Content.Headers.ContentEncoding);
		}

		public virtual string getHeaderField(string name)
		{
			connect();
			if (response == null)
			{
				return null;
			}
			if (response.Headers.TryGetValues(name, out global::System.Collections.Generic.IEnumerable<string> values) || response.Content.Headers.TryGetValues(name, out values))
			{
				return global::System.Linq.Enumerable.LastOrDefault(values);
			}
			return null;
		}
	}
}
