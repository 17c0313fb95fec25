// Stand-in for the Java class library's org.xml.sax.InputSource: where a parser reads from.
namespace org.xml.sax
{
	public class InputSource : global::java.lang.Object
	{
		private string systemId;

		private string publicId;

		private string encoding;

		private global::java.io.InputStream byteStream;

		private global::java.io.Reader characterStream;

		public InputSource()
		{
		}

		public InputSource(string systemId)
		{
			this.systemId = systemId;
		}

		public InputSource(global::java.io.InputStream byteStream)
		{
			this.byteStream = byteStream;
		}

		public InputSource(global::java.io.Reader characterStream)
		{
			this.characterStream = characterStream;
		}

		public virtual string getSystemId()
		{
			return systemId;
		}

		public virtual void setSystemId(string systemId)
		{
			this.systemId = systemId;
		}

		public virtual string getPublicId()
		{
			return publicId;
		}

		public virtual void setPublicId(string publicId)
		{
			this.publicId = publicId;
		}

		public virtual string getEncoding()
		{
			return encoding;
		}

		public virtual void setEncoding(string encoding)
		{
			this.encoding = encoding;
		}

		public virtual global::java.io.InputStream getByteStream()
		{
			return byteStream;
		}

		public virtual void setByteStream(global::java.io.InputStream byteStream)
		{
			this.byteStream = byteStream;
		}

		public virtual global::java.io.Reader getCharacterStream()
		{
			return characterStream;
		}

		public virtual void setCharacterStream(global::java.io.Reader characterStream)
		{
			this.characterStream = characterStream;
		}
	}
}
