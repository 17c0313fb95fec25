// Stand-in for the Java class library's javax.xml.transform.TransformerException.
namespace javax.xml.transform
{
	public class TransformerException : java.lang.Exception
	{
		private SourceLocator locator;

		protected TransformerException()
		{
		}

		public TransformerException(string message) : base(message)
		{
		}

		public TransformerException(string message, System.Exception cause) : base(message, cause)
		{
		}

		public TransformerException(System.Exception cause) : base(cause)
		{
		}

		public TransformerException(string message, SourceLocator locator) : base(message)
		{
			this.locator = locator;
		}

		public TransformerException(string message, SourceLocator locator, System.Exception cause) : base(message, cause)
		{
			this.locator = locator;
		}

		protected TransformerException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

		public virtual SourceLocator getLocator()
		{
			return locator;
		}

		public virtual void setLocator(SourceLocator locator)
		{
			this.locator = locator;
		}

		public virtual System.Exception getException()
		{
			return getCause();
		}

		public virtual string getMessageAndLocation()
		{
			return getMessage();
		}

		/// <summary>
		/// Null even when a locator is set; Java formats the locator's position.
		/// </summary>
		public virtual string getLocationAsString()
		{
			return null;
		}
	}
}
