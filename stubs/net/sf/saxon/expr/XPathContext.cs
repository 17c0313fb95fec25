// Stand-in for the base engine's XPathContext: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class XPathContext : java.lang.Object
	{
		public net.sf.saxon.om.Item ContextItem;

		public net.sf.saxon.Controller Controller;

		public int ImplicitTimezone;

		// The component bound to a binding slot of the component being executed.
		public virtual net.sf.saxon.expr.Component getTargetComponent(int bindingSlot)
		{
			throw new net.sf.saxon.trans.XPathException("XPathContext.getTargetComponent is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.XPathContext getCaller()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContext.getCaller is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			return controller == null ? null : controller.getConfiguration();
		}

		public virtual net.sf.saxon.om.Item getContextItem()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContext.getContextItem is not available in the engine stand-in");
		}

		protected net.sf.saxon.Controller controller;

		public virtual net.sf.saxon.Controller getController()
		{
			return controller;
		}

		public virtual net.sf.saxon.expr.Component getCurrentComponent()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContext.getCurrentComponent is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.XPathException getCurrentException()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContext.getCurrentException is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.iter.ManualIterator getCurrentGroupIterator()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContext.getCurrentGroupIterator is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.FocusIterator getCurrentIterator()
		{
			return currentIterator as net.sf.saxon.om.FocusIterator;
		}

		public virtual net.sf.saxon.expr.Component.M getCurrentMode()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContext.getCurrentMode is not available in the engine stand-in");
		}

		public virtual object getCurrentRegexIterator()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContext.getCurrentRegexIterator is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.rules.Rule getCurrentTemplateRule()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContext.getCurrentTemplateRule is not available in the engine stand-in");
		}

		public virtual global::javax.xml.transform.ErrorListener getErrorListener()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContext.getErrorListener is not available in the engine stand-in");
		}

		public virtual int getImplicitTimezone()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContext.getImplicitTimezone is not available in the engine stand-in");
		}

		public virtual int getLast()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContext.getLast is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.instruct.ParameterSet getLocalParameters()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContext.getLocalParameters is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NamePool getNamePool()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContext.getNamePool is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.@event.SequenceReceiver getReceiver()
		{
			return receiver as net.sf.saxon.@event.SequenceReceiver;
		}

		public virtual net.sf.saxon.expr.StackFrame getStackFrame()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContext.getStackFrame is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.instruct.ParameterSet getTunnelParameters()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContext.getTunnelParameters is not available in the engine stand-in");
		}

		public virtual global::javax.xml.transform.URIResolver getURIResolver()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContext.getURIResolver is not available in the engine stand-in");
		}

		public virtual bool isTemporaryOutputState()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContext.isTemporaryOutputState is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.XPathContextMajor newCleanContext()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContext.newCleanContext is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.XPathContextMajor newContext()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContext.newContext is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.XPathContextMinor newMinorContext()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContext.newMinorContext is not available in the engine stand-in");
		}

		protected object currentIterator;

		public virtual void setCurrentIterator(object arg0)
		{
			this.currentIterator = arg0;
		}

		public virtual void setLocalVariable(int arg0, object arg1)
		{
		}

		protected object receiver;

		public virtual void setReceiver(object arg0)
		{
			this.receiver = arg0;
		}

		public virtual void trackFocus(net.sf.saxon.om.SequenceIterator sequenceIterator0)
		{
			setCurrentIterator(new net.sf.saxon.om.FocusTrackingIterator(sequenceIterator0));
		}

		public virtual void changeOutputDestination(net.sf.saxon.@event.Receiver receiver0, object arg1)
		{
		}
	}
}
