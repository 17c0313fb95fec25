using java.lang;
using com.weldelia.xsltextn.pedigree;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.ma.arrays;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.xsltextn.instruct
{
	/// <summary>
	/// The deep-update extension instruction: returns a copy of the root map or array in which each value chosen by
	/// select (evaluated with the root as context item) is replaced by the result of the action
	/// (evaluated with that value as context item). The path from the root to each chosen value
	/// is read from its pedigree.
	/// </summary>
	public class DeepUpdate : Instruction
	{
		private Operand rootOp;

		private Operand selectOp;

		private Operand actionOp;

		public DeepUpdate(Expression root, Expression select, Expression action)
		{
			rootOp = new Operand(this, root, OperandRole.NAVIGATE);
			selectOp = new Operand(this, select, OperandRole.NAVIGATE);
			actionOp = new Operand(this, action, OperandRole.NAVIGATE);
		}

		public virtual Expression getRootExpression()
		{
			return rootOp.getChildExpression();
		}

		public virtual Expression getSelectExpression()
		{
			return selectOp.getChildExpression();
		}

		public virtual Expression getActionExpression()
		{
			return actionOp.getChildExpression();
		}

		public override Iterable operands()
		{
			return operandList(new Operand[3] { rootOp, selectOp, actionOp });
		}

		public override ItemType getItemType()
		{
			// The result is an updated copy of the root, so it takes the root's type.
			return getRootExpression().getItemType();
		}

		public override Expression copy(RebindingMap rebindings)
		{
			DeepUpdate du = new DeepUpdate(getRootExpression().copy(rebindings), getSelectExpression().copy(rebindings), getActionExpression().copy(rebindings));
			ExpressionTool.copyLocationInfo(this, du);
			return du;
		}

		public override Item evaluateItem(XPathContext context)
		{
			Item root = getRootExpression().evaluateItem(context);
			// Only a single map or array can be the root.
			if (!(root is MapItem) && !(root is ArrayItem))
			{
				throw new XPathException("The root of deep-update must be a map or array", "XPTY0004");
			}
			XPathContext c2 = context.newMinorContext();
			// The root is given a pedigree, so each value select reaches from it carries its path
			// back to the root.
			c2.setCurrentIterator(new ManualIterator(Pedigree.PEDIGREE_ROOT.makePedigreeValue(root).head()));
			// All paths are taken from the original root before any replacement is made.
			java.util.List paths = new java.util.ArrayList();
			SequenceIterator selected = getSelectExpression().iterate(c2);
			Item item;
			while ((item = selected.next()) != null)
			{
				// Atomic values, and items not reached through the root's pedigree, are rejected.
				if (!(item is PedigreeValue))
				{
					throw new XPathException("The select expression of deep-update must select maps or arrays within the root", "XPTY0004");
				}
				paths.add(new object[] { pathOf((PedigreeValue)item), item });
			}
			// Replacements apply in selection order, each to the result of the previous one. A
			// value selected twice is replaced twice, and the later replacement wins.
			Item result = root;
			java.util.Iterator iter = paths.iterator();
			while (iter.hasNext())
			{
				object[] entry = (object[])iter.next();
				c2.setCurrentIterator(new ManualIterator((Item)entry[1]));
				// The action sees the value as originally selected, not as changed by earlier
				// replacements.
				GroundedValue replacement = SequenceExtent.makeSequenceExtent(getActionExpression().iterate(c2));
				result = (Item)replace(result, (java.util.List)entry[0], 0, replacement);
			}
			return result;
		}

		// The keys (AtomicValue) and positions (Integer, zero-based) leading from the root to the value.
		private static java.util.List pathOf(PedigreeValue value)
		{
			java.util.LinkedList path = new java.util.LinkedList();
			Pedigree p = value.getPedigree();
			// The walk stops at the root, whose pedigree has no container. addFirst makes the path
			// read from the root down. Selecting y in the root {"a": [x, y]} gives ["a", 1].
			while (p != null && p.getContainer() != null)
			{
				// An index of 0 or more marks an array member; otherwise the step is a map key.
				path.addFirst(p.getIndex() >= 0 ? (object)Integer.valueOf(p.getIndex()) : p.getKey());
				p = p.getContainer().getPedigree();
			}
			return path;
		}

		private static GroundedValue replace(Item container, java.util.List path, int step, GroundedValue replacement)
		{
			// A path that is used up returns the replacement itself. When the root itself is
			// selected, the path is empty and the replacement becomes the whole result.
			if (step == path.size())
			{
				return replacement;
			}
			object selector = path.get(step);
			// Delegating wrappers are unwrapped, so the new map or array is built from the
			// underlying container.
			if (container is DelegatingMapItem)
			{
				container = ((DelegatingMapItem)container).getBaseItem();
			}
			if (container is DelegatingArrayItem)
			{
				container = ((DelegatingArrayItem)container).getBaseItem();
			}
			if (selector is Integer)
			{
				ArrayItem array = (ArrayItem)container;
				int index = ((Integer)selector).intValue();
				// Only the first item of a member or entry is followed as the next container.
				return array.put(index, replace(array.get(index).head(), path, step + 1, replacement));
			}
			MapItem map = (MapItem)container;
			AtomicValue key = (AtomicValue)selector;
			return map.addEntry(key, replace(map.get(key).head(), path, step + 1, replacement));
		}

		public override void export(ExpressionPresenter @out)
		{
			@out.startElement("deepUpdate", this);
			getRootExpression().export(@out);
			getSelectExpression().export(@out);
			getActionExpression().export(@out);
			@out.endElement();
		}
	}
}
