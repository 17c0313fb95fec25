// Stand-in for the base engine's Component: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class Component : java.lang.Object
	{
		public Component()
		{
		}

		public Component(object arg0, object arg1, object arg2, object arg3)
		{
			this.actor = arg0;
			this.visibility = arg1;
			this.declaringPackage = arg2;
			this.containingPackage = arg3;
		}

		private object actor;

		private object declaringPackage;

		private object containingPackage;

		public virtual void export(net.sf.saxon.trace.ExpressionPresenter expressionPresenter0, global::java.util.Map map1, global::java.util.Map map2)
		{
		}

		public virtual net.sf.saxon.expr.instruct.Actor getActor()
		{
			return (net.sf.saxon.expr.instruct.Actor)actor;
		}

		public virtual net.sf.saxon.expr.Component getBaseComponent()
		{
			throw new net.sf.saxon.trans.XPathException("Component.getBaseComponent is not available in the engine stand-in");
		}

		public virtual int getCode()
		{
			throw new net.sf.saxon.trans.XPathException("Component.getCode is not available in the engine stand-in");
		}

		public virtual object getVisibility()
		{
			return visibility;
		}

		public static net.sf.saxon.expr.Component makeComponent(net.sf.saxon.expr.instruct.UserFunction userFunction0, object arg1, object arg2, net.sf.saxon.style.StylesheetPackage stylesheetPackage3, net.sf.saxon.style.StylesheetPackage stylesheetPackage4)
		{
			throw new net.sf.saxon.trans.XPathException("Component.makeComponent is not available in the engine stand-in");
		}

		private global::java.util.List componentBindings;

		public virtual void setComponentBindings(global::java.util.List list0)
		{
			this.componentBindings = list0;
		}

		private object visibility;

		/// <summary>
		/// The boolean is ignored here; Saxon also records whether the visibility is fixed.
		/// </summary>
		public virtual void setVisibility(object arg0, bool arg1)
		{
			this.visibility = arg0;
		}

		// A component whose actor is a mode.
		public class M : net.sf.saxon.expr.Component
		{
			private net.sf.saxon.trans.Mode mode;

			public M()
			{
			}

			public M(net.sf.saxon.trans.Mode mode)
			{
				this.mode = mode;
			}

			public override net.sf.saxon.trans.Mode getActor()
			{
				return mode;
			}

			public virtual net.sf.saxon.trans.Mode getCode()
			{
				return mode;
			}
		}

		public virtual global::java.lang.Iterable getComponentBindings()
		{
			return componentBindings;
		}

		public virtual net.sf.saxon.style.StylesheetPackage getDeclaringPackage()
		{
			return (net.sf.saxon.style.StylesheetPackage)declaringPackage;
		}
	}
}
