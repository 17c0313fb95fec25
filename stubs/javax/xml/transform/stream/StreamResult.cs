// Stand-in for the Java class library's javax.xml.transform.stream.StreamResult: a system id, byte
// stream or character writer to write output to.
namespace javax.xml.transform.stream
{
	public class StreamResult : java.lang.Object, Result
	{
		private string systemId;

		private java.io.OutputStream outputStream;

		private java.io.Writer writer;

		public StreamResult()
		{
		}

		public StreamResult(string systemId)
		{
			this.systemId = systemId;
		}

		public StreamResult(java.io.File file)
		{
			// Java escapes non-ASCII characters here through toASCIIString; this stub uses
			// toString.
			this.systemId = file.toURI().toString();
		}

		public StreamResult(java.io.OutputStream outputStream)
		{
			this.outputStream = outputStream;
		}

		public StreamResult(java.io.Writer writer)
		{
			this.writer = writer;
		}

		public virtual string getSystemId()
		{
			return systemId;
		}

		public virtual void setSystemId(string systemId)
		{
			this.systemId = systemId;
		}

		public virtual java.io.OutputStream getOutputStream()
		{
			return outputStream;
		}

		public virtual void setOutputStream(java.io.OutputStream outputStream)
		{
			this.outputStream = outputStream;
		}

		public virtual java.io.Writer getWriter()
		{
			return writer;
		}

		public virtual void setWriter(java.io.Writer writer)
		{
			this.writer = writer;
		}
	}
}
