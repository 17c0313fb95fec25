// Stand-in for the Java class library's javax.xml.transform.sax.SAXSource: an XML reader and input source.
namespace javax.xml.transform.sax
{
	public class SAXSource : java.lang.Object, Source
	{
		private org.xml.sax.XMLReader reader;
		private org.xml.sax.InputSource inputSource;

		public SAXSource()
		{
		}

		public SAXSource(org.xml.sax.InputSource inputSource)
		{
			this.inputSource = inputSource;
		}

		public SAXSource(org.xml.sax.XMLReader reader, org.xml.sax.InputSource inputSource)
		{
			this.reader = reader;
			this.inputSource = inputSource;
		}

		public virtual org.xml.sax.XMLReader getXMLReader()
		{
			return reader;
		}

		public virtual void setXMLReader(org.xml.sax.XMLReader reader)
		{
			this.reader = reader;
		}

		public virtual org.xml.sax.InputSource getInputSource()
		{
			return inputSource;
		}

		public virtual void setInputSource(org.xml.sax.InputSource inputSource)
		{
			this.inputSource = inputSource;
		}

		public virtual string getSystemId()
		{
			return inputSource?.getSystemId();
		}

		public virtual void setSystemId(string systemId)
		{
			if (inputSource == null)
			{
				inputSource = new org.xml.sax.InputSource(systemId);
			}
			else
			{
				inputSource.setSystemId(systemId);
			}
		}

		public static org.xml.sax.InputSource sourceToInputSource(Source source)
		{
			if (source is SAXSource s)
			{
				return s.getInputSource();
			}
			if (source is stream.StreamSource ss)
			{
				// The public id is not copied to the InputSource here, unlike Java, which also
				// sets it from the StreamSource.
				org.xml.sax.InputSource input = new org.xml.sax.InputSource(ss.getSystemId());
				input.setByteStream(ss.getInputStream());
				input.setCharacterStream(ss.getReader());
				return input;
			}
			return null;
		}
	}
}
