/*
 * Streams xsl:result-document in two calls that share two stacks. processLeft opens a new output
 * destination on a minor context, then pushes the receiver, the output URI resolver (which may be
 * null) and the Result onto state, and finally pushes the minor context onto contextStack.
 * processRight pops these in reverse and closes each one. processLeft must therefore run first,
 * and anything pushed onto either stack between the two calls must be popped again before
 * processRight.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.util;
using javax.xml.transform;
using com.weldelia.stream.feed;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.regex;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.stream.adjunct
{
	[JavaFlags(32)]
	public class ResultDocumentAdjunct : StreamingAdjunct
	{
		/// <summary>
		/// Set by the static constructor from the class's desired assertion status. When it is
		/// false, processLeft asserts that the controller is non-null.
		/// </summary>
		[ModifiersAttribute(Modifiers.Static | Modifiers.Final | Modifiers.Synthetic)]
		internal static bool AssertionsDisabled;
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(27)]
		public ResultDocumentAdjunct()
			: base()
		{
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(30)]
		public override FeedMaker getFeedMaker(Expression expression, int arg)
		{
			return new ResultDocumentEventFeedMaker(this, expression);
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("(Lnet/sf/saxon/expr/instruct/ResultDocument;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;Ljava/util/Stack<Ljava/lang/Object;>;)V")]
		[LineNumberTable(new byte[]
		{
			159, 190, 108, 104, 107, 107, 103, 167, 103, 117,
			167, 104, 143, 248, 91, 141, 105, 110, 142, 191,
			9, 2, 98, 237, 72, 104, 105, 111, 110, 104,
			103, 104, 105, 105, 105, 104
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public static void processLeft(ResultDocument instr, Stack contextStack, Stack state)
		{
			// This is a peek, not a pop, so the caller's context stays on the stack beneath the
			// minor context that is pushed at the end.
			XPathContext xPathContext = (XPathContext)contextStack.peek();
			if (xPathContext.isTemporaryOutputState())
			{
				XPathException ex = new XPathException("Cannot execute xsl:result-document while writing a temporary tree");
				ex.setErrorCode("XTDE1480");
				ex.setLocator((SourceLocator)instr);
				throw ex;
			}
			Controller controller = xPathContext.getController();
			if (!AssertionsDisabled && controller == null)
			{
				throw new java.lang.AssertionError();
			}
			XPathContextMinor xPathContextMinor = xPathContext.newMinorContext();
			Expression hrefExpression = instr.getHrefExpression();
			// The resolver is fetched only when an href expression exists. Otherwise it stays
			// null, and processRight then skips closing it.
			OutputURIResolver outputURIResolver = null;
			if (hrefExpression != null)
			{
				outputURIResolver = controller.getOutputURIResolver();
			}
			Result result = ResultDocument.getResult(hrefExpression, instr.getStaticBaseURI(), xPathContext, outputURIResolver, instr.isResolveAgainstStaticBase());
			SerializerFactory serializerFactory = ((XPathContext)xPathContextMinor).getConfiguration().getSerializerFactory();
			Properties properties = instr.gatherOutputProperties(xPathContext);
			// When the next-in-chain output property is non-empty, the result is routed through
			// another stylesheet. A TransformerException raised while preparing it is rethrown as
			// an XPathException.
			string property = properties.getProperty("{http://saxon.sf.net/}next-in-chain");
			if (property != null && property.Length > 0)
			{
				try
				{
					result = serializerFactory.prepareNextStylesheet(controller, property, instr.getStaticBaseURI(), result);
				}
				catch (TransformerException ex2)
				{
					throw XPathException.makeXPathException(ex2);
				}
			}
			PipelineConfiguration pipelineConfiguration = controller.makePipelineConfiguration();
			pipelineConfiguration.setHostLanguage(Configuration.XSLT);
			Receiver receiver = serializerFactory.getReceiver(result, pipelineConfiguration, properties);
			((XPathContext)xPathContextMinor).changeOutputDestination(receiver, instr.getValidationOptions());
			SequenceReceiver receiver2 = ((XPathContext)xPathContextMinor).getReceiver();
			receiver2.open();
			receiver2.startDocument(0);
			// The push order is receiver, resolver, result. processRight pops in exactly the
			// reverse order, so any change here must be mirrored there.
			state.push(receiver2);
			state.push(outputURIResolver);
			state.push(result);
			contextStack.push(xPathContextMinor);
		}
	
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[Signature("(Lnet/sf/saxon/expr/instruct/ResultDocument;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;Ljava/util/Stack<Ljava/lang/Object;>;)V")]
		[LineNumberTable(new byte[]
		{
			79, 108, 108, 108, 140, 250, 69, 226, 60, 98,
			104, 104, 136, 102, 163, 187, 2, 98, 173
		})]
		public static void processRight(ResultDocument instr, Stack contextStack, Stack state)
		{
			// Popping the minor context makes the caller's context the top of the stack again.
			XPathContext xPathContext = (XPathContext)contextStack.pop();
			Result result = (Result)state.pop();
			OutputURIResolver outputURIResolver = (OutputURIResolver)state.pop();
			SequenceReceiver sequenceReceiver = (SequenceReceiver)state.pop();
			try
			{
				// An XPathException from endDocument is given this context, and possibly the
				// instruction's location, before it is rethrown. When that happens, the receiver
				// is not closed.
				sequenceReceiver.endDocument();
			}
			catch (XPathException ex)
			{
				ex.setXPathContext(xPathContext);
				ex.maybeSetLocation((SourceLocator)instr);
				throw ex;
			}
			sequenceReceiver.close();
			// A null resolver means there was no href, so there is nothing to close.
			if (outputURIResolver == null)
			{
				return;
			}
			try
			{
				outputURIResolver.close(result);
			}
			catch (TransformerException transformerException)
			{
				throw XPathException.makeXPathException(transformerException);
			}
		}
	
		[LineNumberTable(27)]
		static ResultDocumentAdjunct()
		{
			AssertionsDisabled = !IKVM.Runtime.Util.getClassFromTypeHandle(typeof(ResultDocumentAdjunct).TypeHandle).desiredAssertionStatus();
		}
	}
}
