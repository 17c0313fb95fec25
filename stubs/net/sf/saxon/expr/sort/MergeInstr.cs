// Stand-in for the base engine's MergeInstr: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class MergeInstr : net.sf.saxon.expr.instruct.Instruction
	{
		public virtual net.sf.saxon.expr.sort.MergeInstr.MergeSource[] getMergeSources()
		{
			throw new net.sf.saxon.trans.XPathException("MergeInstr.getMergeSources is not available in the engine stand-in");
		}

		public class MergeKeyMappingFunction : java.lang.Object
		{
			public MergeKeyMappingFunction()
			{
			}

			public MergeKeyMappingFunction(net.sf.saxon.expr.XPathContextMinor xPathContextMinor0, net.sf.saxon.expr.sort.MergeInstr.MergeSource mergeSource1)
			{
			}
		}

		public class MergeSource : java.lang.Object
		{
			public global::java.util.Set accumulators;

			public object baseURI;

			public object invertedAction;

			public object location;

			public net.sf.saxon.type.SchemaType schemaType;

			public bool streamable;

			public int validation;

			public virtual net.sf.saxon.expr.Expression getForEachItem()
			{
				throw new net.sf.saxon.trans.XPathException("MergeSource.getForEachItem is not available in the engine stand-in");
			}

			public virtual net.sf.saxon.expr.Expression getForEachSource()
			{
				throw new net.sf.saxon.trans.XPathException("MergeSource.getForEachSource is not available in the engine stand-in");
			}

			public virtual net.sf.saxon.expr.Expression getRowSelect()
			{
			return rowSelect;
		}

		private net.sf.saxon.expr.Expression rowSelect;

			public virtual void setRowSelect(net.sf.saxon.expr.Expression expression0)
			{
			this.rowSelect = expression0;
		}
		}
	}
}
