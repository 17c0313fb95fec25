using Class = java.lang.Class;
using IOException = java.io.IOException;
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Security;
using IKVM.Attributes;
using IKVM.Runtime;
using java.io;
using java.lang;
using java.net;
using javax.xml.transform;
using javax.xml.transform.stream;
using net.sf.saxon;
using net.sf.saxon.dom;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.style;
using net.sf.saxon.trans;
using net.sf.saxon.tree.linked;
using net.sf.saxon.type;
namespace com.weldelia.schema.sdoc
{
	/// <summary>Do a transformation using a transformation on a schema document supplied in a Source.</summary>
	public class SchemaDocumentTransformer : java.lang.Object
	{
		/// <summary>
		/// The stylesheet is compiled once, in the constructor. Each transform call creates its own
		/// controller from it, so one instance can serve many schema documents.
		/// </summary>
		internal PreparedStylesheet pss;

		/// <exception cref="SchemaException">SchemaException</exception>
		[LineNumberTable(new byte[] { 159, 176, 104, 104 })]
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SchemaDocumentTransformer(Configuration config, string filename)
		{
			// Compilation happens eagerly, so a missing or invalid stylesheet fails here as a
			// SchemaException rather than on the first transform.
			this.compileStylesheet(config, filename);
		}

		/// <summary>Transform a schema document supplied as a Source, returning the transformed
		/// document as a tree</summary>
		/// <param name="compiler">the SchemaCompiler object</param>
		/// <param name="pipe">the pipeline configuration</param>
		/// <param name="referrer">The referencing element that caused this document to be loaded</param>
		/// <param name="input">the document to be transformed</param>
		/// <param name="params">parameters to be passed to the transformation</param>
		/// <returns>the result of the transformation as a document node</returns>
		/// <exception cref="SchemaException">SchemaException</exception>
		[LineNumberTable(new byte[] { 5, 113, 100, 127, 2, 124, 130, 103, 142, 141, 189, 2, 98, 141, 141 })]
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		[Signature("(Lcom/weldelia/schema/SchemaCompiler;Lnet/sf/saxon/event/PipelineConfiguration;Lcom/weldelia/schema/sdoc/SchemaElement;Ljavax/xml/transform/Source;Ljava/util/Map<Lnet/sf/saxon/om/StructuredQName;Lnet/sf/saxon/om/Sequence;>;)Lnet/sf/saxon/om/DocumentInfo;")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual DocumentInfo transform(SchemaCompiler compiler, PipelineConfiguration pipe, SchemaElement referrer, Source input, java.util.Map @params)
		{
			Controller controller = (Controller)this.pss.newTransformer();
			// A null map means no stylesheet parameters. Otherwise every key must be a
			// StructuredQName and every value a Sequence, or the casts below throw.
			if (@params != null)
			{
				java.util.Iterator iterator = @params.entrySet().iterator();
				while (iterator.hasNext())
				{
					java.util.Map.Entry entry = (java.util.Map.Entry)iterator.next();
					controller.setParameter((StructuredQName)entry.getKey(), (Sequence)entry.getValue());
				}
			}
			LinkedTreeBuilder treeBuilder = new LinkedTreeBuilder(pipe);
			// The node factory is given the compiler and the referring element, so the nodes built
			// for the transformation output are created in the context of that schema compilation.
			treeBuilder.setNodeFactory(new SchemaNodeFactory(compiler, pipe, referrer));
			// The base output URI is taken from the input's system ID, which may be null when the
			// Source carries none.
			controller.setBaseOutputURI(input.getSystemId());
			try
			{
				controller.transform(input, (Result)treeBuilder);
			}
			catch (TransformerException ex)
			{
				// Transformation failures are rethrown as SchemaException, matching the exception
				// the method declares.
				throw new SchemaException(ex);
			}
			return (DocumentImpl)treeBuilder.getCurrentRoot();
		}

		/// <exception cref="SchemaException">SchemaException</exception>
		[LineNumberTable(new byte[] { 159, 182, 102, 102, 105, 104, 136, 191, 4, 2, 98, 141 })]
		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void compileStylesheet(Configuration config, string filename)
		{
			try
			{
				java.util.ArrayList objectLocations = new java.util.ArrayList();
				java.util.ArrayList classLocations = new java.util.ArrayList();
				InputStream input = Configuration.locateResource(filename, objectLocations, classLocations);
				// filename also serves as the system ID of the stream source, so relative
				// references inside the stylesheet resolve against it.
				StreamSource streamSource = new StreamSource(input, filename);
				CompilerInfo defaultXsltCompilerInfo = config.getDefaultXsltCompilerInfo();
				this.pss = PreparedStylesheet.compile((Source)streamSource, config, defaultXsltCompilerInfo);
			}
			catch (TransformerConfigurationException ex)
			{
				// Stylesheet compilation errors are rethrown as SchemaException, which is what the
				// constructor declares.
				throw new SchemaException(ex);
			}
		}
	}
}
