/*
 * Serializes a node to a string. The output settings come from a named xsl:output declaration,
 * from a method name, or from an xsl:output element passed as the second argument. The chosen
 * properties drive a serializer that writes into a StringWriter, and its contents become the
 * result.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using java.io;
using java.lang;
using java.util;
using javax.xml.transform;
using javax.xml.transform.stream;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.serialize;
using net.sf.saxon.style;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.functions.extfn
{
	[SourceFile("Serialize.java")]
	public class Serialize : SystemFunction
	{
		[LineNumberTable(new byte[]
		{
			1, 110, 99, 134, 130, 105, 107, 103, 108, 171, 
			100, 37, 223, 26, 2, 98, 159, 28, 111, 100, 
			159, 6, 105, 98, 103, 141, 101, 110, 110, 119, 
			113, 103, 110, 139, 240, 69, 103, 136, 109, 109, 
			104, 116, 105, 103, 110, 103
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			NodeInfo nodeInfo = (NodeInfo)(object)arguments[0].head();
			if (nodeInfo == null)
			{
				// With no node, the result is the zero-length string rather than an empty
				// sequence.
				return StringValue.EMPTY_STRING;
			}
			Item item = arguments[1].head();
			SerializationProperties properties;
			if (item is StringValue)
			{
				string stringValue = item.getStringValue();
				PackageData packageData = getRetainedStaticContext().getPackageData();
				// Inside a stylesheet the string is a QName naming an xsl:output declaration;
				// elsewhere it is taken as the output method, so "xml" sets method=xml.
				if (packageData is StylesheetPackage)
				{
					StructuredQName expandedQName;
					try
					{
						expandedQName = StructuredQName.fromLexicalQName(CharSequence.Cast(stringValue), false, true, getRetainedStaticContext());
					}
					catch (XPathException ex)
					{
						// The error names the offending string and adds the original parse
						// message.
						string message = new java.lang.StringBuilder().append("Invalid output format name ").append(stringValue).append(". ").append(Throwable.instancehelper_getMessage(ex))
							.toString();
						throw new XPathException(message);
					}
					Properties namedOutputProperties = ((StylesheetPackage)(object)packageData).getNamedOutputProperties(expandedQName);
					// A name with no matching declaration is an error; it does not fall back to
					// default properties.
					if (namedOutputProperties == null)
					{
						string message = new java.lang.StringBuilder().append("Unknown output format ").append(stringValue).toString();
						throw new XPathException(message);
					}
					properties = new SerializationProperties(namedOutputProperties);
				}
				else
				{
					properties = new SerializationProperties();
					properties.@setProperty("method", stringValue);
				}
			}
			else
			{
				// A second argument that is not a string must be an element named output in the
				// XSLT namespace.
				if (!(item is NodeInfo) || ((NodeInfo)(object)item).getNodeKind() != net.sf.saxon.type.Type.ELEMENT || !java.lang.String.instancehelper_equals(((NodeInfo)(object)item).getURI(), "http://www.w3.org/1999/XSL/Transform") || !java.lang.String.instancehelper_equals(((NodeInfo)(object)item).getLocalPart(), "output"))
				{
					throw new XPathException("The second argument of saxon:serialize must either be a string literal, or an xsl:output element");
				}
				Properties outputProperties = new Properties();
				// The attributes of the xsl:output element are read into outputProperties, using
				// the current context.
				ResultDocument.processXslOutputElement((NodeInfo)(object)item, outputProperties, context);
				properties = new SerializationProperties(outputProperties);
			}
			StringWriter sw = new StringWriter();
			XPathContextMinor xPathContextMinor = context.newMinorContext();
			SerializerFactory serializerFactory = context.getConfiguration().getSerializerFactory();
			PipelineConfiguration pipelineConfiguration = context.getController().makePipelineConfiguration();
			pipelineConfiguration.setXPathContext(context);
			Receiver receiver = serializerFactory.getReceiver(new StreamResult(sw), properties, pipelineConfiguration);
			xPathContextMinor.setReceiver(receiver);
			// The receiver is opened before the node is copied and closed afterwards, so the
			// StringWriter holds the finished output when it is read.
			receiver.open();
			nodeInfo.copy(receiver, 6, ExplicitLocation.UNKNOWN_LOCATION);
			receiver.close();
			return new StringValue(CharSequence.Cast(sw.toString()));
		}

		[LineNumberTable(30)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Serialize()
		{
		}
	}
}
