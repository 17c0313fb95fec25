/*
 * Wraps a component body and its streaming inversion. inversion stays null until invert succeeds,
 * and both getWatch and explain dereference it, so invert must run first. The stack frame is only
 * stored and returned.
 */
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using IKVM.Attributes;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
namespace com.weldelia.ee.stream
{
	public class ComponentInversion
	{
		private Expression body;

		private Inversion inversion;

		private SlotManager stackFrame;

		[LineNumberTable(new byte[]
		{
			159, 172, 232, 54, 231, 75, 103
		})]
		public ComponentInversion(Expression body)
		{
			stackFrame = null;
			this.body = body;
		}

		[LineNumberTable((ushort)48)]
		public virtual Watch getWatch(WatchManager wm, Feed result, XPathContext context)
		{
			return inversion.getWatch(wm, result, context);
		}

		/// <summary>
		/// On failure, the message states whether W3C rules deemed the body streamable, for example
		/// "Component cannot be streamed, although it is guaranteed streamable according to W3C
		/// rules. " followed by the original message. The SXST0062 code is then replaced by the
		/// original error's local code, and the location comes from the body.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			159, 128, 162, 255, 5, 74, 229, 55, 97, 112,
			159, 1, 123, 109, 114, 109, 136
		})]
		public virtual void invert(bool isW3CStreamable)
		{
			try
			{
				inversion = Inversion.invertExpression(body, false);
			}
			catch (XPathException ex)
			{
				string verdict = (isW3CStreamable ? "although it is" : "and is not");
				XPathException streamingError = new XPathException(new StringBuilder().append("Component cannot be streamed, ").append(verdict).append(" guaranteed streamable according to W3C rules. ")
					.append(ex.getMessage())
					.ToString(), "SXST0062");
				streamingError.setErrorCode(ex.getErrorCodeLocalPart());
				streamingError.setLocator(body.getLocation());
				streamingError.setXPathContext(ex.getXPathContext());
				throw streamingError;
			}
		}

		public virtual void setStackFrame(SlotManager frame)
		{
			stackFrame = frame;
		}

		public virtual SlotManager getStackFrame()
		{
			return stackFrame;
		}

		public virtual Inversion getInversion()
		{
			return inversion;
		}

		/// <summary>
		/// Emits line, module and streaming="true" attributes, then the inversion's explanation,
		/// then the body's export. The line number is turned into text through a StringBuilder.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			53, 103, 127, 16, 118, 112, 108, 105
		})]
		public virtual void explain(ExpressionPresenter presenter)
		{
			Expression expression = body;
			presenter.emitAttribute("line", new StringBuilder().append(expression.getLocation().getLineNumber()).append("").ToString());
			presenter.emitAttribute("module", expression.getLocation().getSystemId());
			presenter.emitAttribute("streaming", "true");
			inversion.explain(presenter);
			expression.export(presenter);
		}
	}
}
