/*
 * Parses a selector or field expression with the XPath tokenizer and turns it into a streaming
 * Selection. Steps are limited to the child and attribute axes, "." and abbreviated names, and
 * grammar errors go through grumble. Each "|"-separated branch is parsed as a relative path, then
 * simplified and type-checked with an element as the context item. It is then flattened into a
 * PathSelection: an initial axis, an ordered list of element node tests and an optional attribute
 * test. Branches are joined into left-nested UnionSelection objects.
 */
namespace com.weldelia.sdoc
{
	using Selection = com.weldelia.stream.Selection;
	using PathSelection = com.weldelia.stream.PathSelection;
	using UnionSelection = com.weldelia.stream.UnionSelection;
	using AxisExpression = net.sf.saxon.expr.AxisExpression;
	using ContextItemExpression = net.sf.saxon.expr.ContextItemExpression;
	using Expression = net.sf.saxon.expr.Expression;
	using ExpressionParser = net.sf.saxon.expr.ExpressionParser;
	using ExpressionVisitor = net.sf.saxon.expr.ExpressionVisitor;
	using PathExpression = net.sf.saxon.expr.PathExpression;
	using StaticContext = net.sf.saxon.expr.StaticContext;
	using Token = net.sf.saxon.expr.Token;
	using Tokenizer = net.sf.saxon.expr.Tokenizer;
	using DocumentSorter = net.sf.saxon.sort.DocumentSorter;
	using Axis = net.sf.saxon.om.Axis;
	using AnyNodeTest = net.sf.saxon.pattern.AnyNodeTest;
	using NodeTest = net.sf.saxon.pattern.NodeTest;
	using NodeKindTest = net.sf.saxon.pattern.NodeKindTest;
	using XPathException = net.sf.saxon.trans.XPathException;
	using Type = net.sf.saxon.type.Type;
	using ArrayList = java.util.ArrayList;
	using List = java.util.List;

	/// <summary>
	/// This class extends the basic XPath parser to recognize the syntax allowed
	/// in a selection expression
	/// </summary>

	public class SelectionParser : ExpressionParser
	{

		/// <summary>
		/// Parse a selection expression, by parsing it as a union of paths, and distilling
		/// the resulting expression tree into a Selection object
		/// </summary>

		public virtual Selection parseSelector(string expression, StaticContext env, bool isField)
		{
			bool field = isField;
			// The environment, name checker and tokenizer are parser state that the private
			// overload and the inherited step parsing read, so they must be set before parsing
			// starts.
			this.env = env;
			this.nameChecker = env.getConfiguration().getNameChecker();
			t = new Tokenizer();
			try
			{
				t.tokenize(expression, 0, -1, 1);
			}
			catch (XPathException err)
			{
				// A tokenizing failure is reported through grumble with its message, like any
				// other syntax error.
				grumble(err.Message);
			}
			Selection selection = parseSelector(field);
			// Once the union is parsed, any token still present is trailing content. For example,
			// in "a b" the parse stops after "a" and the name "b" is reported.
			if (t.currentToken != Token.EOF)
			{
				grumble("Unexpected token " + currentTokenDisplay() + " beyond end of expression");
			}
			return selection;
		}

		/// <summary>
		/// Parse the selection rule. This consists of a union of path expressions, each made
		/// up of axis steps only.
		/// </summary>

		private Selection parseSelector(bool isField)
		{
			// Branches are combined from the left, so "a|b|c" becomes Union(Union(a, b), c).
			Selection result = null;
			do
			{
				PathSelection path = parsePathSelector();
				// A path that ends in an attribute step is accepted only for a field. In a
				// selector it is rejected.
				if (path.getAttributeTest() != null && !isField)
				{
					grumble("Expression in selector must not select attribute nodes");
				}
				if (result == null)
				{
					result = path;
				}
				else
				{
					result = new UnionSelection(result, path);
				}
				// A "|" token means another branch follows. Any other token ends the union and is
				// left for the caller to check.
				if (t.currentToken == Token.UNION)
				{
					nextToken();
				}
				else
				{
					break;
				}
			} while (true);
			return result;
		}

		/// <summary>
		/// Parse a path expression occurring within a selector. A path a series of steps
		/// separated by "/" or "//".
		/// </summary>

		private PathSelection parsePathSelector()
		{
			// The inherited relative-path parser builds the steps through the restricted
			// parseStepExpression override below.
			Expression cexp = parseRelativePath();
			ExpressionVisitor visitor = ExpressionVisitor.make(env);
			cexp = cexp.simplify(visitor);
			cexp = cexp.typeCheck(visitor, NodeKindTest.ELEMENT);
			// A document-order sorting wrapper is removed so that makePathSelection sees the
			// underlying PathExpression chain of steps.
			if (cexp is DocumentSorter)
			{
				cexp = ((DocumentSorter)cexp).getBaseExpression();
			}
			try
			{
				// Passing no failure list makes makePathSelection throw on an invalid path, and
				// that exception is turned into a grumble here.
				return makePathSelection(cexp, null);
			}
			catch (XPathException err)
			{
				grumble(err.Message);
				return null;
			}
		}

		/// <summary>
		/// Make a PathSelection object given a static pattern object. Return null if no such
		/// object can be constructed.
		/// </summary>
		/// <param name="path">The expression that selects this element </param>
		/// <param name="reasonForFailure">List used to return a reason for failure  </param>
		/// <returns> the PathSelection object, or null if it could not be constructed.</returns>
		/// <exception cref="XPathException"> if an error occurs creating the expression </exception>

		public static PathSelection makePathSelection(Expression path, List reasonForFailure)
		{
			// The unmodified expression is kept and passed to PathSelection, which uses it for
			// type checking, item type and explain output.
			Expression first = path;
			// A path that is just "." gives no node tests and the descendant axis.
			if (path is ContextItemExpression)
			{
				NodeTest[] emptyTests = new NodeTest[0];
				return new PathSelection(emptyTests, Axis.DESCENDANT, null, first);
			}
			// Unless a leading descendant step changes it, the path is matched on the child axis,
			// which requires an exact number of ancestor levels.
			int initialAxis = Axis.CHILD;
			ArrayList nodeTestList = new ArrayList(5);
			// Stays true until the first axis step is consumed. Context-item steps such as a
			// leading "." do not clear it, so "./descendant::a" still counts as starting with a
			// descendant step.
			bool atStart = true;
			// Each iteration takes the first step of the chain and continues with the remaining
			// steps. The loop ends when a single step is left, and that step is handled after the
			// loop.
			while (path is PathExpression)
			{
				Expression step = ((PathExpression)path).getFirstStep();
				if (!(step is ContextItemExpression))
				{
					if (!(step is AxisExpression))
					{
						if (reasonForFailure == null)
						{
							throw new XPathException("Path must consist entirely of axis steps");
						}
						reasonForFailure.add("Path must consist entirely of axis steps");
						return null;
					}
					AxisExpression axisExp = (AxisExpression)step;
					// A descendant-or-self step at the start changes only the initial axis and
					// adds no test; the next step supplies the test. Anywhere later it is
					// rejected.
					if (axisExp.getAxis() == Axis.DESCENDANT_OR_SELF)
					{
						if (atStart)
						{
							initialAxis = Axis.DESCENDANT_OR_SELF;
						}
						else
						{
							if (reasonForFailure == null)
							{
								throw new XPathException("// operator may be used only at the start of the path");
							}
							reasonForFailure.add("// operator may be used only at the start of the path");
							return null;
						}
						atStart = false;
					}
					else if (axisExp.getAxis() == Axis.DESCENDANT)
					{
						if (atStart)
						{
							initialAxis = Axis.DESCENDANT;
							NodeTest descTest = axisExp.getNodeTest();
							nodeTestList.add(descTest == null ? AnyNodeTest.getInstance() : descTest);
						}
						else
						{
							if (reasonForFailure == null)
							{
								throw new XPathException("// operator may be used only at the start of the path");
							}
							reasonForFailure.add("// operator may be used only at the start of the path");
							return null;
						}
						atStart = false;
					}
					else if (axisExp.getAxis() == Axis.ATTRIBUTE)
					{
						// An attribute step found inside the chain is not the last step, so it is
						// rejected. Each failure here either throws or records its message and
						// returns null, depending on whether a list was supplied.
						if (reasonForFailure == null)
						{
							throw new XPathException("attribute axis may be used only at the end of the path");
						}
						reasonForFailure.add("attribute axis may be used only at the end of the path");
						return null;
					}
					else if (axisExp.getAxis() != Axis.CHILD)
					{
						if (reasonForFailure == null)
						{
							throw new XPathException("invalid axis in selector");
						}
						reasonForFailure.add("invalid axis in selector");
						return null;
					}
					else
					{
						// A child step adds its node test in order. For "a/b/@c", the tests become
						// [a, b] and the attribute step is left for the final-step handling.
						nodeTestList.add(axisExp.getNodeTest());
						atStart = false;
					}
				}
				path = ((PathExpression)path).getRemainingSteps();
			}
			// The last step decides whether the path selects attributes. Only an attribute last
			// step sets attributeTest, and it is kept out of the element tests.
			NodeTest attributeTest = null;
			if (path is ContextItemExpression)
			{
			}
			else if (path is AxisExpression)
			{
				AxisExpression axisExp = (AxisExpression)path;
				if (axisExp.getAxis() == Axis.ATTRIBUTE)
				{
					attributeTest = axisExp.getNodeTest();
					if (attributeTest == null)
					{
						// An attribute step with no node test matches any attribute name.
						attributeTest = AnyNodeTest.getInstance();
					}
				}
				else if (atStart && axisExp.getAxis() == Axis.DESCENDANT)
				{
					NodeTest test = axisExp.getNodeTest();
					if (test == null)
					{
						test = AnyNodeTest.getInstance();
					}
					nodeTestList.add(test);
					initialAxis = Axis.DESCENDANT;
				}
				else if (atStart && axisExp.getAxis() == Axis.DESCENDANT_OR_SELF)
				{
					NodeTest test = axisExp.getNodeTest();
					if (test == null)
					{
						test = AnyNodeTest.getInstance();
					}
					nodeTestList.add(test);
					initialAxis = Axis.DESCENDANT_OR_SELF;
				}
				else if (axisExp.getAxis() == Axis.CHILD)
				{
					NodeTest test = axisExp.getNodeTest();
					if (test == null)
					{
						test = AnyNodeTest.getInstance();
					}
					nodeTestList.add(test);
				}
				else
				{
					if (reasonForFailure == null)
					{
						throw new XPathException("invalid axis in selector");
					}
					reasonForFailure.add("invalid axis in selector");
					return null;
				}
			}
			else
			{
				// A last step that is neither an axis step nor "." means the path contains some
				// other kind of expression.
				if (reasonForFailure == null)
				{
					throw new XPathException("Path must consist entirely of axis steps");
				}
				reasonForFailure.add("Path must consist entirely of axis steps");
				return null;
			}
			// With the example "a/b/@c", the result is tests [a, b], the child axis and the
			// attribute test c.
			NodeTest[] nodeTests = (NodeTest[]) nodeTestList.toArray(new NodeTest[nodeTestList.size()]);
			return new PathSelection(nodeTests, initialAxis, attributeTest, first);
		}


		/// <summary>
		/// Parse either an abbreviated or unabbreviated axis step.
		/// </summary>

		protected internal override Expression parseStepExpression()
		{
			// The accepted step forms are "@test", "axis::test", "." and a bare name test, which
			// means a child element step. Any other form is reported as an error.
			switch (t.currentToken)
			{
			case net.sf.saxon.expr.Token.AT :
				nextToken();
				switch (t.currentToken)
				{
				case net.sf.saxon.expr.Token.NAME :
				case net.sf.saxon.expr.Token.STAR :
				case net.sf.saxon.expr.Token.PREFIX :
					// Both "@name" and "@*" build an attribute-axis step with a node test for the
					// attribute kind.
					NodeTest test = parseNodeTest(Type.ATTRIBUTE);
					return new AxisExpression(Axis.ATTRIBUTE, test);

				default:
					grumble("Unexpected token " + currentTokenDisplay() + " after axis name");
					return null;

				}

			case net.sf.saxon.expr.Token.AXIS :
				byte axis = Axis.getAxisNumber(t.currentTokenValue);
				// Other axis names are reported here, so the later flattening only sees child and
				// attribute steps from an explicit axis.
				if (axis != Axis.CHILD && axis != Axis.ATTRIBUTE)
				{
					grumble("Only the child and attribute axes are permitted");
				}
				// The principal node type makes the test after "child::" look for elements and the
				// test after "attribute::" look for attributes.
				short nodeType = Axis.principalNodeType[axis];
				nextToken();
				switch (t.currentToken)
				{
				case net.sf.saxon.expr.Token.NAME :
				case net.sf.saxon.expr.Token.STAR :
				case net.sf.saxon.expr.Token.PREFIX :
					return new AxisExpression(axis, parseNodeTest(nodeType));

				default:
					grumble("Unexpected token " + currentTokenDisplay() + " after axis name");
					return null;

				}

			case net.sf.saxon.expr.Token.DOT :
				nextToken();
				// A "." step becomes a context-item expression, which makePathSelection skips
				// without adding a test.
				return new ContextItemExpression();

			case net.sf.saxon.expr.Token.NAME :
			case net.sf.saxon.expr.Token.STAR :
			case net.sf.saxon.expr.Token.PREFIX :
				return new AxisExpression(Axis.CHILD, parseNodeTest(Type.ELEMENT));

			default:
				grumble("Unexpected token " + currentTokenDisplay() + " in path expression");
				return null;

			}
		}
	}

}
