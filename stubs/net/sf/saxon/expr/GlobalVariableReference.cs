// Stand-in for the base engine's GlobalVariableReference: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class GlobalVariableReference : net.sf.saxon.expr.VariableReference
	{
		private object symbolicName;

		public GlobalVariableReference()
		{
		}

		public GlobalVariableReference(object arg0)
		{
			this.symbolicName = arg0;
		}

		public virtual int getBindingSlot()
		{
			return bindingSlot;
		}

		public virtual object getSymbolicName()
		{
			return symbolicName;
		}

		private int bindingSlot;

		public virtual void setBindingSlot(int arg0)
		{
			this.bindingSlot = arg0;
		}

		public virtual void setRetainedStaticContext(object arg0)
		{
			base.setRetainedStaticContext((net.sf.saxon.expr.parser.RetainedStaticContext)arg0);
		}

		/// <summary>
		/// Ignores all its arguments; the engine records the static type.
		/// </summary>
		public virtual void setStaticType(net.sf.saxon.value.SequenceType sequenceType0, object arg1, object arg2)
		{
		}
	}
}
