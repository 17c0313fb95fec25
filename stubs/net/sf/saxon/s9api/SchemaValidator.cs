// Stand-in for the base engine's SchemaValidator: the members that the files call or override.
namespace net.sf.saxon.s9api
{
	public abstract class SchemaValidator : Destination
	{
		public abstract void setLax(bool lax);

		public abstract bool isLax();

		public abstract void setErrorListener(javax.xml.transform.ErrorListener listener);

		public abstract javax.xml.transform.ErrorListener getErrorListener();

		public abstract void setValidityReporting(Destination destination);

		public abstract net.sf.saxon.lib.InvalidityHandler getInvalidityHandler();

		public abstract void setInvalidityHandler(net.sf.saxon.lib.InvalidityHandler handler);

		public abstract void setCollectStatistics(bool collect);

		public abstract bool isCollectStatistics();

		public abstract void reportValidationStatistics(Destination destination);

		public abstract void setUseXsiSchemaLocation(bool recognize);

		public abstract bool isUseXsiSchemaLocation();

		public abstract void setDestination(Destination destination);

		public abstract Destination getDestination();

		public abstract void setDocumentElementName(QName name);

		public abstract QName getDocumentElementName();

		public abstract void setDocumentElementTypeName(QName name);

		public abstract QName getDocumentElementTypeName();

		protected internal abstract net.sf.saxon.type.SchemaType getDocumentElementType();

		public abstract void setExpandAttributeDefaults(bool expand);

		public abstract bool isExpandAttributeDefaults();

		public abstract void setParameter(QName name, XdmValue value);

		public abstract XdmValue getParameter(QName name);

		public abstract void validateMultiple(java.lang.Iterable sources);

		public abstract void validate(javax.xml.transform.Source source);

		public abstract net.sf.saxon.@event.Receiver getReceiver(net.sf.saxon.@event.PipelineConfiguration pipe, net.sf.saxon.serialize.SerializationProperties @params);
	}
}
