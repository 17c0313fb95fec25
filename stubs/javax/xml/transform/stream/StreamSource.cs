// Stand-in for the Java class library's javax.xml.transform.stream.StreamSource: a system id, byte
// stream or character reader to read XML from.
namespace javax.xml.transform.stream
{
	public class StreamSource : java.lang.Object, Source
	{
		private string systemId;

		private java.io.InputStream inputStream;

		private java.io.Reader reader;

		public StreamSource()
		{
		}

		public StreamSource(string systemId)
		{
			this.systemId = systemId;
		}

		public StreamSource(java.io.File file)
		{
			// Java escapes non-ASCII characters in this id through toASCIIString; this stub uses
			// toString instead.
			this.systemId = file.toURI().toString();
		}

		public StreamSource(java.io.InputStream inputStream)
		{
			this.inputStream = inputStream;
		}

		public StreamSource(java.io.InputStream inputStream, string systemId)
		{
			this.inputStream = inputStream;
			this.systemId = systemId;
		}

		public StreamSource(java.io.Reader reader)
		{
			this.reader = reader;
		}

		public StreamSource(java.io.Reader reader, string systemId)
		{
			this.reader = reader;
			this.systemId = systemId;
		}

		private string publicId;

		public virtual string getPublicId()
		{
			return publicId;
		}

		public virtual void setPublicId(string publicId)
		{
			this.publicId = publicId;
		}

		public virtual string getSystemId()
		{
			return systemId;
		}

		public virtual void setSystemId(string systemId)
		{
			this.systemId = systemId;
		}

		public virtual java.io.InputStream getInputStream()
		{
			return inputStream;
		}

		public virtual void setInputStream(java.io.InputStream inputStream)
		{
			this.inputStream = inputStream;
		}

		public virtual java.io.Reader getReader()
		{
			return reader;
		}

		public virtual void setReader(java.io.Reader reader)
		{
			this.reader = reader;
		}
	}
}
