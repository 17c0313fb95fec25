// Stand-in for the base engine's Atomizer: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class Atomizer : net.sf.saxon.expr.Expression
	{
		public Atomizer()
		{
		}

		private net.sf.saxon.expr.Expression baseExpression;

		public Atomizer(object arg0)
		{
			this.baseExpression = arg0 as net.sf.saxon.expr.Expression;
		}

		public static net.sf.saxon.om.AtomicSequence atomize(net.sf.saxon.om.Sequence sequence0)
		{
			global::java.util.List values = new global::java.util.ArrayList();
			net.sf.saxon.om.SequenceIterator iter = sequence0.iterate();
			for (net.sf.saxon.om.Item item = iter.next(); item != null; item = iter.next())
			{
				net.sf.saxon.om.SequenceIterator atoms = item.atomize().iterate();
				for (net.sf.saxon.om.Item atom = atoms.next(); atom != null; atom = atoms.next())
				{
					values.add(atom);
				}
			}
			return new net.sf.saxon.om.AtomicArray(values);
		}

		public static net.sf.saxon.om.SequenceIterator getAtomizingIterator(object arg0, bool arg1)
		{
			throw new net.sf.saxon.trans.XPathException("Atomizer.getAtomizingIterator is not available in the engine stand-in");
		}

		public override int getCardinality()
		{
			throw new net.sf.saxon.trans.XPathException("Atomizer.getCardinality is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.ItemType getOperandItemType(net.sf.saxon.type.TypeHierarchy typeHierarchy0)
		{
			throw new net.sf.saxon.trans.XPathException("Atomizer.getOperandItemType is not available in the engine stand-in");
		}

		/// <summary>
		/// Throws in this stub. Saxon builds an atomizer over the operand, or returns the operand
		/// itself when it is already atomic.
		/// </summary>
		public static net.sf.saxon.expr.Expression makeAtomizer(net.sf.saxon.expr.Expression expression0)
		{
			throw new net.sf.saxon.trans.XPathException("Atomizer.makeAtomizer is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			return baseExpression;
		}

		public virtual bool isUntyped()
		{
			throw new net.sf.saxon.trans.XPathException("Atomizer.isUntyped is not available in the engine stand-in");
		}
	}
}
