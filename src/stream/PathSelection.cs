namespace com.weldelia.stream
{
	using Expression = net.sf.saxon.expr.Expression;
	using ExpressionVisitor = net.sf.saxon.expr.ExpressionVisitor;
	using ExpressionPresenter = net.sf.saxon.trace.ExpressionPresenter;
	using Axis = net.sf.saxon.om.Axis;
	using NodeTest = net.sf.saxon.pattern.NodeTest;
	using XPathException = net.sf.saxon.trans.XPathException;
	using ItemType = net.sf.saxon.type.ItemType;
	using Type = net.sf.saxon.type.Type;
	using TypeHierarchy = net.sf.saxon.type.TypeHierarchy;

	[System.Serializable]
	public class PathSelection : Selection
	{

		/// <summary>
		/// One name test per element level, in document order from the outermost level.
		/// </summary>
		private NodeTest[] tests;
		private int initialAxis; // Axis.CHILD or Axis.DESCENDANT or Axis.DESCENDANT_OR_SELF
		private NodeTest attributeTest; // used when the path ends with an attribute selection
		private Expression xpath; // used only to generate explain output

		public virtual NodeTest getAttributeTest()
		{
			return attributeTest;
		}

		/// <summary>
		/// Create a path selection
		/// </summary>
		/// <param name="tests">the sequence of nodetests, starting with the child or descendant node selection </param>
		/// <param name="initialAxis"> indicates whether the path starts with a child axis or a descendant axis </param>
		/// <param name="attributeTest"> the node-test selecting an attribute (or null if not selecting an attribute) </param>
		/// <param name="xpath"> the expression representing the path </param>

		public PathSelection(NodeTest[] tests, int initialAxis, NodeTest attributeTest, Expression xpath)
		{
			this.tests = tests;
			this.initialAxis = initialAxis;
			this.attributeTest = attributeTest;
			this.xpath = xpath;
		}

		/// <summary>
		/// Determine whether an element (in a streamed document) is matched by this path selection,
		/// given the history stack for the element's ancestors
		/// </summary>
		/// <param name="stack"> the array of integers giving the fingerprints of the start tags of the ancestor nodes in
		/// the document. This is known as the history stack </param>
		/// <param name="length"> the number of items in the history stack. This will return 0
		/// if length&lt;tests.length </param>
		/// <param name="contextPosition"> the position on the history stack of the context node. By the time matchesElement()
		/// is called, the context node may be buried deep in the stack, as a result of nested elements
		/// and consolidation of the stack contents. </param>
		/// <returns> 0 if the node is not matched; 1 if the node is matched by the path expression; 2 where the path
		/// expression selects attributes and the path up to the parent node matches, in which case additional
		/// calls on matchesAttribute() must then be used to determine whether it selects a particular attribute. </returns>

		public virtual int matchesElement(int[] stack, int length, int contextPosition)
		{
			// For a child-axis path the stack depth below the context must equal the test count
			// exactly; for example, 2 tests need length - contextPosition - 1 == 2.
			if (initialAxis == Axis.CHILD && tests.Length != length - contextPosition - 1)
			{
				return 0;
			}
			// A single-test descendant-or-self path also succeeds when the test matches the
			// current element, the top of the history stack.
			if (initialAxis == Axis.DESCENDANT_OR_SELF && tests.Length == 1 && tests[0].matches(Type.ELEMENT, stack[length - 1], -1))
			{
				return attributeTest == null ? 1 : 2;
			}

			// Descendant paths only need at least as many levels as tests; the tests are then
			// matched against the top of the stack.
			if (tests.Length > length - contextPosition - 1)
			{
				return 0;
			}
			// With length 5 and 2 tests, entries 3 and 4 are compared, and the last test meets the
			// current element.
			int baseIndex = length - tests.Length;
			for (int i = 0; i < tests.Length; i++)
			{
				if (!tests[i].matches(Type.ELEMENT, stack[baseIndex + i], -1))
				{
					return 0;
				}
			}
			// A return of 2 means the element path matched and attributes must still be tested
			// with matchesAttribute.
			return attributeTest == null ? 1 : 2;
		}

		/// <summary>
		/// Determine whether an attribute node (in a streamed document) is matched by this path selection
		/// </summary>
		/// <param name="fingerprint"> the fingerprint of the attribute name </param>
		/// <returns> true if the node is matched by the path expression </returns>

		public virtual bool matchesAttribute(int fingerprint)
		{
			return attributeTest != null && attributeTest.matches(Type.ATTRIBUTE, fingerprint, -1);
		}

		public virtual bool canMatchAttributes()
		{
			return attributeTest != null;
		}

		public virtual bool canMatchElementContent()
		{
			return attributeTest == null;
		}

		public virtual ItemType getItemType()
		{
			if (attributeTest != null)
			{
				return attributeTest;
			}
			else
			{
				// With no attribute test this reads the last element test; a path with no tests,
				// as built for ".", has no such entry.
				return tests[tests.Length - 1];
			}
		}

		public virtual string typeCheck(ExpressionVisitor visitor, ItemType contextItemType)
		{
			try
			{
				visitor.typeCheck(xpath, contextItemType);
				return null;
			}
			catch (XPathException err)
			{
				// A type error is returned as a message rather than thrown, and a null return
				// means success.
				return err.Message;
			}
		}

		/// <summary>
		/// Determine the data type of the items returned by this selection
		/// </summary>
		/// <param name="th"> TypeHierarchy </param>
		/// <returns> the type of the items returned </returns>

		public virtual ItemType getItemType(TypeHierarchy th)
		{
			return xpath.getItemType(th);
		}

		/// <summary>
		/// Diagnostic display of the expression </summary>

		public virtual void displayExpression(ExpressionPresenter @out)
		{
			xpath.explain(@out);
		}
	}

}
