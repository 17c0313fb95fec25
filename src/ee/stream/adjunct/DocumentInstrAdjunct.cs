/*
 * Builds an in-memory document tree while a document-construction instruction is evaluated in
 * streaming mode. makeItemFeed wraps the instruction, the downstream feed and the context in a
 * DocumentInstrFeed. processLeft creates a builder, points the context and the feed at a receiver
 * feeding it, and opens a document. processRight closes that document and passes the built root
 * on. processLeft must run first, because processRight reads the builder it sets.
 */
using System.Xml.Schema;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.trans;

namespace com.weldelia.ee.stream.adjunct
{
	[Implements(new string[] { "com.weldelia.ee.stream.feed.FeedMaker" })]
	public class DocumentInstrAdjunct:ParentConstructorAdjunct, com.weldelia.ee.stream.feed.FeedMaker
	{
		[LineNumberTable(24)]
		public DocumentInstrAdjunct():base()
		{
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(28)]
		public virtual com.weldelia.ee.stream.feed.Feed makeItemFeed(com.weldelia.ee.stream.watch.WatchManager watchManager, com.weldelia.ee.stream.feed.Feed @out, net.sf.saxon.expr.XPathContext context)
		{
			return new DocumentInstrAdjunct.DocumentInstrFeed(getExpression(), @out, context);
		}

		[HideFromJava]
		static DocumentInstrAdjunct()
		{
			StreamingAdjunct.__clinit();
		}

		public class DocumentInstrFeed:com.weldelia.ee.stream.feed.ComplexNodeEventFeed
		{
			/// <summary>
			/// Set by processLeft and read by processRight to hand on the finished tree's root.
			/// </summary>
			private net.sf.saxon.@event.Builder builder;

			[LineNumberTable(new byte[] { 159, 178, 107 })]
			public DocumentInstrFeed(net.sf.saxon.expr.Expression exp, com.weldelia.ee.stream.feed.Feed result, net.sf.saxon.expr.XPathContext context):base(exp, result, context)
			{
			}

			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			[LineNumberTable(new byte[]
                {
                    159, 190, 140, 103, 103, 108, 109, 187, 113, 140, 103, 103, 104, 140, 115, 104, 103, 104, 252, 70,
                    226, 60, 98, 109, 104, 136
                })]
			protected internal override void processLeft(net.sf.saxon.expr.XPathContext context)
			{
				net.sf.saxon.expr.instruct.DocumentInstr documentInstruction = (net.sf.saxon.expr.instruct.DocumentInstr)(object)getExpression();
				Controller controller;
				Configuration configuration;
				PipelineConfiguration pipe;
				Receiver builderReceiver;
				try
				{
					controller = context.getController();
					configuration = controller.getConfiguration();
					builder = controller.makeBuilder();

					// Only a TinyBuilder gets the configuration's tree statistics; other builder
					// types skip this step.
					if (builder is net.sf.saxon.tree.tiny.TinyBuilder)
					{
						((net.sf.saxon.tree.tiny.TinyBuilder)(object)builder).setStatistics(configuration.getTreeStatistics().gjj);
					}

					builder.setBaseURI(documentInstruction.getStaticBaseURIString());
					builder.setTiming(false);

					pipe = controller.makePipelineConfiguration();
					pipe.setXPathContext(context);
					pipe.setHostLanguage(Configuration.XSLT);
					builder.setPipelineConfiguration(pipe);
					// Events pass through this complex-content receiver, which applies the
					// instruction's validation options, before reaching the builder.
					builderReceiver = net.sf.saxon.@event.ComplexContentOutputter.makeComplexContentReceiver(builder, documentInstruction.getValidationOptions());
					// The context and the feed both write to the same receiver, so content
					// produced while streaming ends up in the tree.
					context.setReceiver(builderReceiver);

					builderReceiver.open();
					builderReceiver.startDocument(0);

					this.setReceiver(builderReceiver);

				}
				catch (net.sf.saxon.trans.XPathException err)
				{
					// The error gets the instruction's location and the context before
					// dynamicError reports it.
					err.maybeSetLocation(documentInstruction.getLocation());
					err.maybeSetContext(context);
					dynamicError(err);
				}
			}

			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			[LineNumberTable(new byte[] { 37, 107, 120 })]
			protected internal override void processRight(net.sf.saxon.expr.XPathContext context)
			{
				// The document must be ended and the receiver closed before the builder's current
				// root is read as the complete document node.
				getReceiver().endDocument();
				getReceiver().close();
				getResult().processItem(builder.getCurrentRoot());
			}
		}
	}
}
