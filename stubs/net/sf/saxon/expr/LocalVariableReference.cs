// Stand-in for the base engine's LocalVariableReference: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class LocalVariableReference : net.sf.saxon.expr.VariableReference
	{
		public LocalVariableReference()
		{
		}

		public LocalVariableReference(object arg0) : base(arg0)
		{
		}

		public virtual net.sf.saxon.expr.LocalBinding getBinding()
		{
			return base.getBinding() as net.sf.saxon.expr.LocalBinding;
		}

		public virtual string getDisplayName()
		{
			return getBinding().getVariableQName().getDisplayName();
		}

		public override string getExpressionName()
		{
			return "locVarRef";
		}

		public override net.sf.saxon.expr.parser.Location getLocation()
		{
			return base.getLocation();
		}

		public virtual int getSlotNumber()
		{
			return slotNumber;
		}

		/// <summary>
		/// Throws in this stub; the engine returns the bound variable's name.
		/// </summary>
		public override net.sf.saxon.om.StructuredQName getVariableName()
		{
			throw new net.sf.saxon.trans.XPathException("LocalVariableReference.getVariableName is not available in the engine stand-in");
		}

		private int slotNumber;

		public virtual void setSlotNumber(int arg0)
		{
			this.slotNumber = arg0;
		}

		public virtual void setStaticType(object arg0, object arg1, int arg2)
		{
		}

		public net.sf.saxon.expr.LocalBinding Binding;
	}
}
