// Stand-in for the Java class library's org.xml.sax.SAXParseException.
namespace org.xml.sax
{
	[global::System.Serializable]
	public class SAXParseException : SAXException
	{
		private readonly string publicId;
		private readonly string systemId;
		private readonly int lineNumber = -1;
		private readonly int columnNumber = -1;

		public SAXParseException(string message, Locator locator) : base(message)
		{
			if (locator != null)
			{
				publicId = locator.getPublicId();
				systemId = locator.getSystemId();
				lineNumber = locator.getLineNumber();
				columnNumber = locator.getColumnNumber();
			}
		}

		public SAXParseException(string message, Locator locator, global::System.Exception cause) : this(message, locator)
		{
			initCause(cause);
		}

		public SAXParseException(string message, string publicId, string systemId, int lineNumber, int columnNumber) : base(message)
		{
			this.publicId = publicId;
			this.systemId = systemId;
			this.lineNumber = lineNumber;
			this.columnNumber = columnNumber;
		}

		protected SAXParseException(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

		public virtual string getPublicId()
		{
			return publicId;
		}

		public virtual string getSystemId()
		{
			return systemId;
		}

		public virtual int getLineNumber()
		{
			return lineNumber;
		}

		public virtual int getColumnNumber()
		{
			return columnNumber;
		}
	}
}
