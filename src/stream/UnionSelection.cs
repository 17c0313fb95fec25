/*
 * Matches a streamed node if either of two selections matches it, and forwards each question to
 * both branches. Element results (0, 1 or 2) are merged with a bitwise OR, so a zero from one side
 * leaves the other side's result unchanged. Type checking reports the first branch's error, or the
 * second branch's error if the first passes. The item type is the common supertype of both
 * branches.
 */
namespace com.weldelia.stream
{
	using ExpressionVisitor = net.sf.saxon.expr.ExpressionVisitor;
	using ExpressionPresenter = net.sf.saxon.trace.ExpressionPresenter;
	using NodeTest = net.sf.saxon.pattern.NodeTest;
	using Type = net.sf.saxon.type.Type;
	using XPathException = net.sf.saxon.trans.XPathException;
	using ItemType = net.sf.saxon.type.ItemType;
	using TypeHierarchy = net.sf.saxon.type.TypeHierarchy;

	[System.Serializable]
	public class UnionSelection : Selection
	{

		private Selection p1;
		private Selection p2;

		public UnionSelection(Selection p1, Selection p2)
		{
			this.p1 = p1;
			this.p2 = p2;
		}

		public virtual int matchesElement(int[] stack, int length, int contextPosition)
		{
			// Both branches are always evaluated, because the non-short-circuit "|" operator is
			// used here, unlike the "||" in the methods below.
			return p1.matchesElement(stack, length, contextPosition) | p2.matchesElement(stack, length, contextPosition);
		}

		public virtual bool matchesAttribute(int fingerprint)
		{
			return p1.matchesAttribute(fingerprint) || p2.matchesAttribute(fingerprint);
		}

		public virtual bool canMatchAttributes()
		{
			return p1.canMatchAttributes() || p2.canMatchAttributes();
		}

		public virtual bool canMatchElementContent()
		{
			return p1.canMatchElementContent() || p2.canMatchElementContent();
		}


		public virtual string typeCheck(ExpressionVisitor visitor, net.sf.saxon.type.ItemType contextItemType)
		{
			// The second branch is checked only when the first returns null, which means it
			// passed. A null result means both branches passed.
			string s = p1.typeCheck(visitor, contextItemType);
			if (s == null)
			{
				s = p2.typeCheck(visitor, contextItemType);
			}
			return s;
		}

		public virtual ItemType getItemType(TypeHierarchy th)
		{
			// For example, a branch selecting elements and a branch selecting attributes give a
			// node type that covers both.
			return Type.getCommonSuperType(p1.getItemType(th), p2.getItemType(th), th);
		}

		/// <summary>
		/// Diagnostic display of the expression </summary>

		public virtual void displayExpression(ExpressionPresenter @out)
		{
			// Each union is shown as a "union" element holding both branches, so a chain such as
			// "a|b|c" is displayed as nested unions.
			@out.startElement("union");
			p1.displayExpression(@out);
			p2.displayExpression(@out);
			@out.endElement();
		}

	}

}
