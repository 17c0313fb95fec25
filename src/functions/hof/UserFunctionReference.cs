using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.type;

namespace com.weldelia.functions.hof
{
	/// <summary>
	/// A reference to a user-defined function by name and arity (f#2). It is a component
	/// invocation, so a package can rebind it to an overriding function through its binding slot.
	/// </summary>
	public class UserFunctionReference : Expression, ComponentInvocation
	{
		private SymbolicName.F functionName;

		private UserFunction nominalTarget;

		private int bindingSlot = -1;

		public UserFunctionReference(UserFunction target)
		{
			nominalTarget = target;
			functionName = (SymbolicName.F)target.getSymbolicName();
		}

		public UserFunctionReference(SymbolicName.F name)
		{
			functionName = name;
		}

		public virtual void setFunction(UserFunction function)
		{
			nominalTarget = function;
		}

		public virtual SymbolicName getSymbolicName()
		{
			return functionName;
		}

		public virtual Component getFixedTarget()
		{
			return nominalTarget == null ? null : nominalTarget.getDeclaringComponent();
		}

		public virtual void setBindingSlot(int slot)
		{
			bindingSlot = slot;
		}

		public virtual int getBindingSlot()
		{
			return bindingSlot;
		}

		public override ItemType getItemType()
		{
			return nominalTarget == null ? (ItemType)AnyFunctionType.getInstance() : nominalTarget.getFunctionItemType();
		}

		protected internal override int computeCardinality()
		{
			return StaticProperty.EXACTLY_ONE;
		}

		public override Expression copy(RebindingMap rebindings)
		{
			UserFunctionReference @ref = new UserFunctionReference(functionName);
			@ref.nominalTarget = nominalTarget;
			@ref.bindingSlot = bindingSlot;
			ExpressionTool.copyLocationInfo(this, @ref);
			return @ref;
		}

		public override Item evaluateItem(XPathContext context)
		{
			// A bound slot takes the function the executing package binds to this reference, which
			// may override the one seen at compile time.
			if (bindingSlot >= 0)
			{
				Component target = context.getTargetComponent(bindingSlot);
				return (UserFunction)target.getActor();
			}
			return nominalTarget;
		}

		public override void export(ExpressionPresenter @out)
		{
			@out.startElement("ufRef", this);
			@out.emitAttribute("name", functionName.getComponentName().getEQName());
			@out.emitAttribute("arity", functionName.getArity().ToString());
			@out.emitAttribute("bSlot", bindingSlot.ToString());
			@out.endElement();
		}
	}
}
