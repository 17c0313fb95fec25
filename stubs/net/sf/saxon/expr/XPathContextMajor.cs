// Stand-in for the base engine's XPathContextMajor: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class XPathContextMajor : net.sf.saxon.expr.XPathContextMinor
	{
		public XPathContextMajor()
		{
		}

		public XPathContextMajor(net.sf.saxon.Controller controller0)
		{
			this.controller = controller0;
		}

		public class ThreadManager : java.lang.Object
		{
			public virtual void waitForChildThreads()
			{
			}
		}

		public virtual net.sf.saxon.om.Sequence[] getAllVariableValues()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContextMajor.getAllVariableValues is not available in the engine stand-in");
		}

		public override net.sf.saxon.expr.Component.M getCurrentMode()
		{
			return currentMode as net.sf.saxon.expr.Component.M;
		}

		public virtual net.sf.saxon.expr.instruct.UserFunction getTailCallFunction()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContextMajor.getTailCallFunction is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.TailCallLoop.TailCallInfo getTailCallInfo()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContextMajor.getTailCallInfo is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.rules.Context newContext()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContextMajor.newContext is not available in the engine stand-in");
		}

		public override net.sf.saxon.expr.XPathContextMinor newMinorContext()
		{
			throw new net.sf.saxon.trans.XPathException("XPathContextMajor.newMinorContext is not available in the engine stand-in");
		}

		public static net.sf.saxon.expr.XPathContextMajor newThreadContext(net.sf.saxon.expr.XPathContextMinor xPathContextMinor0)
		{
			throw new net.sf.saxon.trans.XPathException("XPathContextMajor.newThreadContext is not available in the engine stand-in");
		}

		public virtual void openStackFrame(object arg0)
		{
		}

		public virtual void requestTailCall(net.sf.saxon.expr.instruct.Instruction nextIteration0, object arg1)
		{
		}

		public virtual void resetAllVariableValues(net.sf.saxon.om.Sequence[] sequences0)
		{
		}

		private net.sf.saxon.expr.XPathContext caller;

		public virtual void setCaller(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			this.caller = xPathContext0;
		}

		private object currentComponent;

		public virtual void setCurrentComponent(object component0)
		{
			this.currentComponent = component0;
		}

		private net.sf.saxon.trans.XPathException currentException;

		public virtual void setCurrentException(net.sf.saxon.trans.XPathException xPathException0)
		{
			this.currentException = xPathException0;
		}

		private net.sf.saxon.expr.sort.GroupIterator currentGroupIterator;

		public virtual void setCurrentGroupIterator(net.sf.saxon.expr.sort.GroupIterator manualGroupIterator0)
		{
			this.currentGroupIterator = manualGroupIterator0;
		}

		private object currentMergeGroupIterator;

		public virtual void setCurrentMergeGroupIterator(object arg0)
		{
			this.currentMergeGroupIterator = arg0;
		}

		private object currentMode;

		public virtual void setCurrentMode(object mode0)
		{
			this.currentMode = mode0;
		}

		private net.sf.saxon.trans.rules.Rule currentTemplateRule;

		public virtual void setCurrentTemplateRule(net.sf.saxon.trans.rules.Rule rule0)
		{
			this.currentTemplateRule = rule0;
		}

		private net.sf.saxon.expr.instruct.ParameterSet localParameters;

		public virtual void setLocalParameters(net.sf.saxon.expr.instruct.ParameterSet parameterSet0)
		{
			this.localParameters = parameterSet0;
		}

		private object origin;

		public virtual void setOrigin(object arg0)
		{
			this.origin = arg0;
		}

		public virtual void setStackFrame(net.sf.saxon.expr.instruct.SlotManager slotManager0, net.sf.saxon.om.Sequence[] sequences1)
		{
		}

		private int temporaryOutputState;

		public virtual void setTemporaryOutputState(int arg0)
		{
			this.temporaryOutputState = arg0;
		}

		private net.sf.saxon.expr.instruct.ParameterSet tunnelParameters;

		public virtual void setTunnelParameters(net.sf.saxon.expr.instruct.ParameterSet parameterSet0)
		{
			this.tunnelParameters = parameterSet0;
		}
	}
}
