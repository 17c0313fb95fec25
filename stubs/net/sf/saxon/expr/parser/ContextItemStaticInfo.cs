// Stand-in for the base engine's ContextItemStaticInfo: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class ContextItemStaticInfo : java.lang.Object
	{
		/// <summary>
		/// Records no posture here; the engine's version stores one for getContextItemPosture to
		/// return.
		/// </summary>
		public virtual void setContextPostureStriding()
		{
		}

		public virtual void setContextPostureGrounded()
		{
		}

		public virtual bool isStrictStreamabilityRules()
		{
			return false;
		}

		public ContextItemStaticInfo()
		{
		}

		private net.sf.saxon.type.ItemType itemType;

		private bool contextMaybeUndefined;

		private net.sf.saxon.expr.Expression contextSettingExpression;

		public ContextItemStaticInfo(object arg0, bool arg1)
		{
			this.itemType = arg0 as net.sf.saxon.type.ItemType;
			this.contextMaybeUndefined = arg1;
		}

		public ContextItemStaticInfo(object arg0, bool arg1, bool arg2) : this(arg0, arg1)
		{
		}

		public virtual void setContextSettingExpression(net.sf.saxon.expr.Expression expression)
		{
			this.contextSettingExpression = expression;
		}

		public virtual global::com.weldelia.ee.stream.Posture getContextItemPosture()
		{
			throw new net.sf.saxon.trans.XPathException("ContextItemStaticInfo.getContextItemPosture is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getContextSettingExpression()
		{
			return contextSettingExpression;
		}

		public virtual net.sf.saxon.type.ItemType getItemType()
		{
			return itemType;
		}
	}
}
