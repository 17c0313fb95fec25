using System;
using java.io;
using javax.xml.transform.stream;
using net.sf.saxon.@event;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.serialize;
using net.sf.saxon.trans;
using net.sf.saxon.tree.tiny;
using net.sf.saxon.type;
using CharSequence = java.lang.CharSequence;

namespace com.weldelia.ptree
{


	/// <summary>
	/// Emitter for producing the output of a transformation in the form of a serialized TinyTree.
	/// It is then possible to deserialize the data supplied and recreate the destination tree
	/// whenever needed.
	/// </summary>
	public class PTreeEmitter : Emitter
	{
		/// <summary>
		/// Receives every event until close. It stays null after close.
		/// </summary>
		private TinyBuilder builder;

		/// <summary>
		/// Create a PTreeEmitter
		/// </summary>
		/// <param name="pipe">the pipeline configuration</param>
		public PTreeEmitter(PipelineConfiguration pipe)
		{
			// The builder must exist before setPipelineConfiguration is called, because the
			// override forwards to it. Reversing these lines would throw a NullReferenceException.
			builder = new TinyBuilder(pipe);
			// Passes the configuration's tiny-tree statistics to the builder, so the new tree can
			// be sized from earlier tiny trees.
			builder.setStatistics(pipe.getConfiguration().getTreeStatistics().TINY_TREE_STATISTICS);
			setPipelineConfiguration(pipe);
		}

		/// <summary>
		/// Set the pipeline configuration
		/// </summary>
		/// <param name="config">the pipeline configuration</param>
		public override void setPipelineConfiguration(PipelineConfiguration config)
		{
			builder.setPipelineConfiguration(config);
			base.setPipelineConfiguration(config);
		}

		/// <summary>
		/// Start of the output.
		/// </summary>
		public override void open()
		{
			builder.open();
		}

		/// <summary>
		/// Notify an attribute.
		/// </summary>
		/// <param name="nameCode">The name code of the attribute name</param>
		/// <param name="typeCode">The type annotation of the attribute</param>
		/// <param name="value">The string value of the attribute</param>
		/// <param name="locationId">For interpreting the attribute value</param>
		/// <param name="properties">Bit fields representing special properties of the attribute</param>
		public override void attribute(NodeName nameCode, SimpleType typeCode, CharSequence value,
									   Location locationId, int properties)
		{
			builder.attribute(nameCode, typeCode, value, locationId, properties);
		}

		/// <summary>
		/// Notify a namespace binding that is part of the actual output tree (attribute or element)
		/// </summary>
		/// <param name="namespaceBindings">the prefix-uri pair representing the namespace binding</param>
		/// <param name="properties">any special properties to be associated with this namespace binding
		/// (for example, indicating that this namespace binding is redundant)</param>

		public override void @namespace(NamespaceBindingSet namespaceBindings, int properties)
		{
			builder.@namespace(namespaceBindings, properties);
		}

		/// <summary>Produce text content output. <BR />
		/// </summary>
		/// <param name="chars">The characters to be output</param>
		/// <param name="properties">Bit fields holding special properties of the text node</param>
		/// <param name="locationId">Locator to supply location information</param>
		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		///   for any failure

		public override void characters(CharSequence chars, Location locationId, int properties)
		{
			builder.characters(chars, locationId, properties);
		}

		/// <summary>Close the output</summary>
		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		///   if an error occurs

		public override void close()
		{
			// The whole output reaches the stream only here. Until now every event has been
			// buffered in the builder. If no document was started, the root is null and nothing is
			// written.
			builder.close();
			TinyDocumentImpl doc = (TinyDocumentImpl)builder.getCurrentRoot();
			if (doc != null)
			{
				// The configuration must be a ProfessionalConfiguration. Any other configuration
				// makes this cast throw an InvalidCastException before anything is written.
				PTreeWriter ptw = new PTreeWriter((com.weldelia.config.ProfessionalConfiguration)getPipelineConfiguration().getConfiguration());
				try
				{
					ptw.writeTree(doc.getTree(), new DataOutputStream(getOutputStream()));
				}
				catch (IOException e)
				{
					// The emitter signals failure through XPathException, so the Java IOException
					// is wrapped and passed on as its cause.
					throw new XPathException(e);
				}
			}
			// The builder is dropped once the tree has been written. After close, any further
			// event on this emitter throws a NullReferenceException.
			builder = null;
			base.close();
		}

		/// <summary>
		/// Produce a comment.
		/// </summary>
		/// <param name="content">The content of the comment</param>
		/// <param name="locationId">Location information</param>
		/// <param name="properties">Additional information about the comment</param>
		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		///   for any failure

		public override void comment(CharSequence content, Location locationId, int properties)
		{
			builder.comment(content, locationId, properties);
		}

		/// <summary>Notify the end of the document</summary>
		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		///   if an error occurs

		public override void endDocument()
		{
			builder.endDocument();
		}

		/// <summary>Notify the end of an element</summary>
		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		///   if an error occurs

		public override void endElement()
		{
			builder.endElement();
		}


		/// <summary>Produce a processing instruction</summary>
		/// <param name="name">The PI name</param>
		/// <param name="data">The data portion of the processing instruction</param>
		/// <param name="locationId">Location information</param>
		/// <param name="properties">Additional information about the processing instruction</param>

		public override void processingInstruction(String name, CharSequence data, Location locationId, int properties)
		{
			builder.processingInstruction(name, data, locationId, properties);
		}

		/// <summary>
		/// Notify the start of the content, that is, the end of all attributes and namespaces.
		/// </summary>
		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>

		public override void startContent()
		{
			builder.startContent();
		}

		/// <summary>Notify the start of a document</summary>
		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		///   if an error occurs

		public override void startDocument(int properties)
		{
			// The builder is opened here so that a document started without a separate open call
			// still has an open builder.
			open();
			builder.startDocument(properties);
		}

		/// <summary>Notify the start of an element</summary>
		/// <param name="nameCode">Integer code giving the element name</param>
		/// <param name="typeCode">Integer code giving the element type application</param>
		/// <param name="location">Location information</param>
		/// <param name="properties">Additional information about the element</param>
		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		///   if an error occurs

		public override void startElement(NodeName nameCode, SchemaType typeCode,
										  Location location, int properties)
		{
			builder.startElement(nameCode, typeCode, location, properties);
		}
		/// <summary>Set the output destination.</summary>
		/// <param name="result">The output destination</param>
		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		///   if an error occurs

		public override void setStreamResult(StreamResult result)
		{
			base.setStreamResult(result);
			makeWriter();
		}

		/// <summary>
		/// This emitter uses type annotations
		/// </summary>

		public override bool usesTypeAnnotations()
		{
			// Returning true asks the pipeline to keep type annotations, so the builder stores
			// them and the written tree carries them.
			return true;
		}
	}

}
