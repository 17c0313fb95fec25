// Stand-in for javax.activation.DataHandler: the content of an attachment, from a data source or
// read from a URL (file:, http: or https:) when the message is sent.
namespace javax.activation
{
	public class DataHandler : global::java.lang.Object
	{
		private readonly DataSource source;

		private readonly global::java.net.URL url;

		public DataHandler(DataSource source)
		{
			this.source = source;
		}

		public DataHandler(global::java.net.URL url)
		{
			this.url = url;
		}

		public virtual string getName()
		{
			if (source != null)
			{
				return source.getName();
			}
			string path = url.getPath();
			return path.Substring(path.LastIndexOf('/') + 1);
		}

		internal byte[] getBytes()
		{
			if (source != null)
			{
				return source.getBytes();
			}
			global::System.Uri uri = new global::System.Uri(url.toExternalForm());
			if (uri.IsFile)
			{
				return global::System.IO.File.ReadAllBytes(uri.LocalPath);
			}
			using (global::System.Net.Http.HttpClient client = new global::System.Net.Http.HttpClient())
			{
				return client.GetByteArrayAsync(uri).GetAwaiter().GetResult();
			}
		}
	}
}
