// Stand-in for the base engine's Receiver: the members that the files call or override.
namespace net.sf.saxon.@event
{
	public interface Receiver
	{
		public static class __DefaultMethods
		{
			public static void append(net.sf.saxon.@event.Receiver receiver0, net.sf.saxon.om.Item item1, net.sf.saxon.expr.parser.Location location2, int arg3)
			{
			}

			/// <summary>
			/// Drops the item in this stub; in Saxon it goes on to the three-argument append.
			/// </summary>
			public static void append(net.sf.saxon.@event.Receiver receiver0, net.sf.saxon.om.Item item1)
			{
			}

			public static bool handlesAppend(net.sf.saxon.@event.Receiver receiver0)
			{
				throw new net.sf.saxon.trans.XPathException("__DefaultMethods.handlesAppend is not available in the engine stand-in");
			}
		}

		void append(net.sf.saxon.om.Item item0)
		{
			__DefaultMethods.append(this, item0);
		}

		void attribute(net.sf.saxon.om.NodeName attName, net.sf.saxon.type.SimpleType typeCode, global::java.lang.CharSequence value, net.sf.saxon.expr.parser.Location location, int properties);

		void characters(global::java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location location, int properties);

		void close();

		void comment(global::java.lang.CharSequence content, net.sf.saxon.expr.parser.Location location, int properties);

		void endDocument();

		void endElement();

		net.sf.saxon.@event.PipelineConfiguration getPipelineConfiguration();

		string getSystemId();

		void @namespace(net.sf.saxon.om.NamespaceBindingSet namespaceBindings, int properties);

		void open();

		void processingInstruction(string name, global::java.lang.CharSequence data, net.sf.saxon.expr.parser.Location location, int properties);

		void setPipelineConfiguration(net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration0);

		void setSystemId(string systemId);

		void setUnparsedEntity(string arg0, string arg1, string arg2);

		void startContent();

		void startDocument(int arg0);

		void startElement(net.sf.saxon.om.NodeName elemName, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties);

		bool usesTypeAnnotations();

		void append(net.sf.saxon.om.Item item0, net.sf.saxon.expr.parser.Location location1, int arg2)
		{
		}
	}
}
