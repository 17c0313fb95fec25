// Stand-in for the base engine's KeyDefinition: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class KeyDefinition : java.lang.Object
	{
		public KeyDefinition()
		{
		}

		public KeyDefinition(object arg0, net.sf.saxon.expr.Expression expression1, string arg2, object arg3)
		{
			this.match = arg0;
			this.use = expression1;
			this.collationName = arg2;
			this.collation = arg3;
		}

		private object match;

		private net.sf.saxon.expr.Expression use;

		private string collationName;

		private object collation;

		private bool convertUntypedToOther;

		public virtual void setConvertUntypedToOther(bool arg0)
		{
			this.convertUntypedToOther = arg0;
		}

		private net.sf.saxon.type.BuiltInAtomicType indexedItemType;

		public virtual void setIndexedItemType(net.sf.saxon.type.BuiltInAtomicType builtInAtomicType0)
		{
			this.indexedItemType = builtInAtomicType0;
		}

		private net.sf.saxon.expr.instruct.SlotManager stackFrameMap;

		public virtual void setStackFrameMap(net.sf.saxon.expr.instruct.SlotManager slotManager0)
		{
			this.stackFrameMap = slotManager0;
		}

		private bool strictComparison;

		public virtual void setStrictComparison(bool arg0)
		{
			this.strictComparison = arg0;
		}
	}
}
