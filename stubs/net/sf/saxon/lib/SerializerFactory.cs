// Stand-in for the base engine's SerializerFactory: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class SerializerFactory : java.lang.Object
	{
		private net.sf.saxon.Configuration config;

		public SerializerFactory()
		{
		}

		public SerializerFactory(net.sf.saxon.Configuration professionalConfiguration0)
		{
			config = professionalConfiguration0;
		}

		public virtual net.sf.saxon.@event.Receiver addTextOutputFilter(net.sf.saxon.@event.Receiver next, global::java.util.Properties properties)
		{
			return next;
		}

		protected internal virtual void checkExtensions(string key)
		{
		}

		public virtual void checkListOfClarkNames(string arg0, string arg1)
		{
		}

		public virtual void checkListOfClarkNamesAllowingStar(string arg0, string arg1)
		{
		}

		public virtual void checkNonNegativeInteger(string arg0, string arg1)
		{
		}

		public virtual string checkOutputProperty(string key, string value)
		{
			return value;
		}

		public virtual string checkYesOrNo(string arg0, string arg1)
		{
			return arg1;
		}

		public virtual net.sf.saxon.@event.SequenceReceiver createXMLSerializer(net.sf.saxon.serialize.XMLEmitter xQueryEmitter0, net.sf.saxon.serialize.SerializationProperties serializationProperties1)
		{
			throw new net.sf.saxon.trans.XPathException("SerializerFactory.createXMLSerializer is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			return config;
		}

		protected internal virtual global::java.util.Comparator getPropertySorter(string propertyOrder)
		{
			throw new net.sf.saxon.trans.XPathException("SerializerFactory.getPropertySorter is not available in the engine stand-in");
		}

		// A receiver is its own destination. For a stream result the pipeline is built, as the engine
		// builds it, through the factory's own members, so that a subclass's emitters, indenters,
		// sorters and filters take part: the emitter of the method; an indenter when indent is yes (for
		// XML also when canonical is yes); the attribute sorter when attribute-order is given or
		// canonical is yes, the namespace sorter when canonical is yes; for text, the text filter.
		public virtual net.sf.saxon.@event.Receiver getReceiver(global::javax.xml.transform.Result result, net.sf.saxon.serialize.SerializationProperties props, net.sf.saxon.@event.PipelineConfiguration pipe)
		{
			if (result is net.sf.saxon.@event.Receiver receiver)
			{
				return receiver;
			}
			if (!(result is global::javax.xml.transform.stream.StreamResult))
			{
				throw new net.sf.saxon.trans.XPathException("SerializerFactory.getReceiver for a " + result.GetType().Name + " is not available in the engine stand-in");
			}
			global::javax.xml.transform.stream.StreamResult stream = (global::javax.xml.transform.stream.StreamResult)result;
			global::java.util.Properties properties = props == null || props.getProperties() == null ? new global::java.util.Properties() : props.getProperties();
			string method = properties.getProperty("method", "xml");
			if (method.StartsWith("{"))
			{
				return createSaxonSerializationMethod(method, props ?? new net.sf.saxon.serialize.SerializationProperties(properties), pipe, null, null, stream);
			}
			bool html = "html".Equals(method);
			bool xhtml = "xhtml".Equals(method);
			net.sf.saxon.serialize.Emitter emitter = "text".Equals(method) ? new net.sf.saxon.serialize.TEXTEmitter() : html ? newHTMLEmitter(properties) : xhtml ? newXHTMLEmitter(properties) : newXMLEmitter(properties);
			emitter.setPipelineConfiguration(pipe);
			emitter.setStreamResult(stream);
			emitter.setOutputProperties(properties);
			if ("text".Equals(method))
			{
				return addTextOutputFilter(emitter, properties);
			}
			string vendor = "{" + NamespaceConstant.SAXON + "}";
			bool canonical = "yes".Equals(properties.getProperty(vendor + "canonical"));
			net.sf.saxon.@event.Receiver next = emitter;
			if ("yes".Equals(properties.getProperty("indent", html || xhtml ? "yes" : "no")) || (canonical && !html && !xhtml))
			{
				next = html ? newHTMLIndenter(next, properties) : xhtml ? newXHTMLIndenter(next, properties) : newXMLIndenter((net.sf.saxon.serialize.XMLEmitter)emitter, properties);
			}
			if (canonical || properties.getProperty(vendor + "attribute-order") != null)
			{
				next = newAttributeSorter(next, properties);
			}
			return canonical ? newNamespaceSorter(next, properties) : next;
		}

		public virtual net.sf.saxon.@event.Receiver getReceiver(object arg0)
		{
			return getReceiver((global::javax.xml.transform.Result)arg0, null, config == null ? null : config.makePipelineConfiguration());
		}

		public virtual net.sf.saxon.@event.Receiver getReceiver(global::javax.xml.transform.Result result0, object arg1, object arg2)
		{
			return getReceiver(result0, arg1 as net.sf.saxon.serialize.SerializationProperties, arg2 as net.sf.saxon.@event.PipelineConfiguration);
		}

		protected internal virtual net.sf.saxon.serialize.Emitter newHTMLEmitter(global::java.util.Properties properties)
		{
			throw new net.sf.saxon.trans.XPathException("SerializerFactory.newHTMLEmitter is not available in the engine stand-in");
		}

		protected internal virtual net.sf.saxon.@event.ProxyReceiver newHTMLIndenter(net.sf.saxon.@event.Receiver next, global::java.util.Properties outputProperties)
		{
			throw new net.sf.saxon.trans.XPathException("SerializerFactory.newHTMLIndenter is not available in the engine stand-in");
		}

		protected internal virtual net.sf.saxon.@event.Receiver newNamespaceSorter(net.sf.saxon.@event.Receiver next, global::java.util.Properties outputProperties)
		{
			throw new net.sf.saxon.trans.XPathException("SerializerFactory.newNamespaceSorter is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.serialize.SequenceWrapper newSequenceWrapper(net.sf.saxon.@event.Receiver destination)
		{
			throw new net.sf.saxon.trans.XPathException("SerializerFactory.newSequenceWrapper is not available in the engine stand-in");
		}

		protected internal virtual net.sf.saxon.serialize.Emitter newXHTMLEmitter(global::java.util.Properties properties)
		{
			throw new net.sf.saxon.trans.XPathException("SerializerFactory.newXHTMLEmitter is not available in the engine stand-in");
		}

		protected internal virtual net.sf.saxon.@event.ProxyReceiver newXHTMLIndenter(net.sf.saxon.@event.Receiver next, global::java.util.Properties outputProperties)
		{
			throw new net.sf.saxon.trans.XPathException("SerializerFactory.newXHTMLIndenter is not available in the engine stand-in");
		}

		protected internal virtual net.sf.saxon.serialize.Emitter newXMLEmitter(global::java.util.Properties properties)
		{
			return new net.sf.saxon.serialize.XMLEmitter();
		}

		protected internal virtual net.sf.saxon.@event.ProxyReceiver newAttributeSorter(net.sf.saxon.@event.Receiver next, global::java.util.Properties outputProperties)
		{
			throw new net.sf.saxon.trans.XPathException("SerializerFactory.newAttributeSorter is not available in the engine stand-in");
		}

		protected internal virtual net.sf.saxon.@event.ProxyReceiver newXMLIndenter(net.sf.saxon.serialize.XMLEmitter next, global::java.util.Properties outputProperties)
		{
			throw new net.sf.saxon.trans.XPathException("SerializerFactory.newXMLIndenter is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.@event.SequenceReceiver prepareNextStylesheet(net.sf.saxon.@event.PipelineConfiguration pipe, string href, string baseURI, global::javax.xml.transform.Result result)
		{
			throw new net.sf.saxon.trans.XPathException("SerializerFactory.prepareNextStylesheet is not available in the engine stand-in");
		}

		public virtual global::javax.xml.transform.Result prepareNextStylesheet(net.sf.saxon.Controller controller0, string arg1, object arg2, global::javax.xml.transform.Result result3)
		{
			throw new net.sf.saxon.trans.XPathException("SerializerFactory.prepareNextStylesheet is not available in the engine stand-in");
		}

		protected internal virtual net.sf.saxon.@event.SequenceReceiver createSaxonSerializationMethod(string method, net.sf.saxon.serialize.SerializationProperties serProps, net.sf.saxon.@event.PipelineConfiguration pipe, net.sf.saxon.serialize.CharacterMapExpander characterMapExpander, net.sf.saxon.@event.ProxyReceiver normalizer, global::javax.xml.transform.stream.StreamResult result)
		{
			throw new net.sf.saxon.trans.XPathException("SerializerFactory.createSaxonSerializationMethod is not available in the engine stand-in");
		}
	}
}
