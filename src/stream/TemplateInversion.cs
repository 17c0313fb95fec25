/*
 * Holds a streamable form of a template rule, made by inverting the template body into an
 * Inversion that creates watches over streamed input. invert must run before getWatch or explain,
 * since both use the body it sets. invert first rejects bodies that return nodes from the streamed
 * document or carry the dependency flag reported as a call to last(). It then rewraps any
 * inversion failure in an error that says whether the template is guaranteed streamable under W3C
 * rules. The stack frame is only stored here for callers that set and read it.
 */
using System;
using System.Security;
using IKVM.Attributes;
using ikvm.@internal;
using java.io;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using System.Runtime.Serialization;
using com.weldelia.stream.watch;


namespace com.weldelia.stream
{
	[Serializable]
	[Implements(new string[] { "net.sf.saxon.trans.RuleTarget" })]
	public class TemplateInversion : java.lang.Object, ISerializable, java.io.Serializable.__Interface, RuleTarget
	{
		[LineNumberTable(new byte[] { 159, 183, 232, 49, 231, 80, 103, 103 })]
		public TemplateInversion(Template originalTemplate, Configuration config)
		{
			// Stays null until setStackFrame is called.
			this.stackFrame = null;
			this.config = config;
			this.originalTemplate = originalTemplate;
		}

		public virtual void setStackFrame(SlotManager frame)
		{
			this.stackFrame = frame;
		}

		[LineNumberTable(new byte[]
		{
			26, 140, 114, 176, 108, 135, 116, 176, 108,
			167, byte.MaxValue, 10, 74, 229, 55, 97, 124, 191, 
			23, 109, 109, 109, 136
		}), Throws("net.sf.saxon.trans.XPathException")]
		public virtual void invert()
		{
			ExpressionInverter inverter = new ExpressionInverter(this.config);
			// These checks run before inversion, so such bodies are reported with their own codes,
			// SXST0063 and SXST0067, located at the template.
			if (ExpressionInverter.returnsStreamedNode(this.originalTemplate.getBody()))
			{
				XPathException ex = new XPathException("Template body is an expression that returns nodes from the streamed input document", "SXST0063");
				ex.setLocator(this.originalTemplate);
				throw ex;
			}
			if ((this.originalTemplate.getBody().getDependencies() & 8) != 0)
			{
				XPathException ex = new XPathException("Template body is not streamable, because it calls last()", "SXST0067");
				ex.setLocator(this.originalTemplate);
				throw ex;
			}
			XPathException err;
			try
			{
				this.body = inverter.invertExpression(this.originalTemplate.getBody());
			}
			catch (XPathException cde)
			{
				err = cde;
				// If isActuallyStreamable(false, null) is false, the message reads "cannot be
				// streamed, and is not guaranteed streamable…"; otherwise it reads "although it
				// is".
				string reason = (!this.originalTemplate.isActuallyStreamable(false, null)) ? "and is not" : "although it is";
				XPathException ex2 = new XPathException("Template rule cannot be streamed, " + reason + " guaranteed streamable according to W3C rules. " + err.getMessage());
				// The error code, locator and context come from the inversion failure, not the
				// template, so the report points where inversion stopped.
				ex2.setErrorCode(err.getErrorCodeLocalPart());
				ex2.setLocator(err.getLocator());
				ex2.setXPathContext(err.getXPathContext());
				throw ex2;
			}
		}

		[LineNumberTable(58)]
		[Throws("net.sf.saxon.trans.XPathException")]
		[Signature("(Lcom/weldelia/stream/watch/WatchManager;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/watch/Watch;")]
		public virtual Watch getWatch(WatchManager wm, Stack contextStack)
		{
			// The inverted body builds the watch with null as its second argument.
			return this.body.getWatch(wm, null, contextStack);
		}

		public virtual Template getOriginalTemplate()
		{
			return this.originalTemplate;
		}

		public virtual SlotManager getStackFrame()
		{
			return this.stackFrame;
		}

		[LineNumberTable(new byte[] { 79, 108, 127, 11, 113, 112, 108, 103 })]
		public virtual void explain(ExpressionPresenter presenter)
		{
			Expression expr = this.originalTemplate.getBody();
			presenter.emitAttribute("line", expr.getLineNumber() + "");
			presenter.emitAttribute("module", expr.getSystemId());
			presenter.emitAttribute("streaming", "true");
			// The inverted body is explained first, followed by the original body.
			this.body.explain(presenter);
			expr.explain(presenter);
		}

		[HideFromJava]
		[SecurityCritical]
		protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// IKVM's Serialization helper writes this object's fields into the info.
			Serialization.writeObject(this, info);
		}

		[HideFromJava]
		protected TemplateInversion(SerializationInfo info, StreamingContext context)
		{
			Serialization.readObject(this, info);
		}

		void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
		{
			this.GetObjectData(info, context);
		}

		private Configuration config;
		private Template originalTemplate;
		private Inversion body;
		private SlotManager stackFrame;
	}
}
