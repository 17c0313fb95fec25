// ---- Development notes ---
// This code makes no attempt to localize potential errors in the supplied XPath string. If anything
// looks weird we just switch to the generalXPathParser, which will parse and report error:
// we don't mind the fact that the run will be slower in that case.

using System.Collections.Generic;
using com.weldelia.ee.optim;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.ma.arrays;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.ee.optim
{
	/// <summary>
	/// Builds a Saxon expression tree directly from a short token sequence, without a full grammar
	/// parse, by looking the whole sequence up in a fixed table. It returns null whenever the text
	/// does not fit one of the table's shapes exactly, so the caller must be ready to parse the
	/// expression another way.
	/// </summary>
	public class QuickXPathParser : XPathParser.Accelerator
	{
		/// <summary>
		/// Turns the token values of one recognised token sequence into an expression;
		/// components[i] is the value of the i-th token. A maker may return null to mean "not
		/// handled here", which parse passes straight back to its caller.
		/// </summary>
		internal interface ExpressionMaker
		{
			/// <exception cref="XPathException"/>
			Expression make(IList<string> components, StaticContext env);
		}

		internal sealed class EmptySequenceMaker : QuickXPathParser.ExpressionMaker
		{
			public EmptySequenceMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				// The token values are not consulted; the result depends only on the pattern that
				// matched.
				return QuickXPathParser.makeEmptySequence(args, env);
			}
		}

		internal sealed class EmptyArrayMaker : QuickXPathParser.ExpressionMaker
		{
			public EmptyArrayMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				// The token values are ignored, as in the empty-sequence case.
				return QuickXPathParser.makeEmptyArray(args, env);
			}
		}

		internal sealed class ContextItemMaker : QuickXPathParser.ExpressionMaker
		{
			public ContextItemMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				return new ContextItemExpression();
			}
		}

		internal sealed class ParentMaker : QuickXPathParser.ExpressionMaker
		{
			public ParentMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				// This is a parent step that accepts any node kind, not only elements.
				return new AxisExpression(AxisInfo.PARENT, AnyNodeTest.getInstance());
			}
		}

		internal sealed class ChildElementsMaker : QuickXPathParser.ExpressionMaker
		{
			public ChildElementsMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				// This is a child step restricted to element nodes by kind, with no name test.
				return new AxisExpression(AxisInfo.CHILD, NodeKindTest.ELEMENT);
			}
		}

		internal sealed class StringLiteralMaker : QuickXPathParser.ExpressionMaker
		{
			public StringLiteralMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				// The first token's value is used as the string content.
				string content = args[0];
				return Literal.makeLiteral(StringValue.makeStringValue(content));
			}
		}

		internal sealed class NumericLiteralMaker : QuickXPathParser.ExpressionMaker
		{
			public NumericLiteralMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				// If the text parses to NaN, toNumericLiteral returns null and parse then returns
				// null for the whole expression.
				return QuickXPathParser.toNumericLiteral(args[0]);
			}
		}

		internal sealed class RootMaker : QuickXPathParser.ExpressionMaker
		{
			public RootMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				return new RootExpression();
			}
		}

		internal sealed class KindTestMaker : QuickXPathParser.ExpressionMaker
		{
			public KindTestMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				// The first token's value selects the node kind; every kind this maker builds is
				// matched on the child axis.
				string testname = args[0];
				if (testname.Equals("node"))
				{
					return new AxisExpression(AxisInfo.CHILD, AnyNodeTest.getInstance());
				}
				else if (testname.Equals("element"))
				{
					return new AxisExpression(AxisInfo.CHILD, NodeKindTest.ELEMENT);
				}
				else if (testname.Equals("text"))
				{
					return new AxisExpression(AxisInfo.CHILD, NodeKindTest.TEXT);
				}
				else if (testname.Equals("comment"))
				{
					return new AxisExpression(AxisInfo.CHILD, NodeKindTest.COMMENT);
				}
				else if (testname.Equals("processing-instruction"))
				{
					return new AxisExpression(AxisInfo.CHILD, NodeKindTest.PROCESSING_INSTRUCTION);
				}
				else
				{
					// Any other name is left for the general parser rather than raising an error
					// here.
					return null;
				}
			}
		}

		internal sealed class VariableReferenceMaker : QuickXPathParser.ExpressionMaker
		{
			public VariableReferenceMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				// Index 1 is the second token's value, the name that follows the first token of
				// this two-token pattern; env resolves it to a variable reference.
				StructuredQName var = QuickXPathParser.verifyQName(args[1], env);
				return env.bindVariable(var);
			}
		}

		internal sealed class AttributeMaker : QuickXPathParser.ExpressionMaker
		{
			public AttributeMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				// Attribute names are parsed without a default namespace, so an unprefixed name
				// stays in no namespace.
				StructuredQName @var = QuickXPathParser.verifyQName(args[1], env);
				return new AxisExpression(AxisInfo.ATTRIBUTE, new NameTest(Type.ATTRIBUTE, @var.getURI(), 
					@var.getLocalPart(), env.getConfiguration().getNamePool()));
			}
		}

		internal sealed class AnyAttributeMaker : QuickXPathParser.ExpressionMaker
		{
			public AnyAttributeMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				return new AxisExpression(AxisInfo.ATTRIBUTE, NodeKindTest.ATTRIBUTE);
			}
		}

		internal sealed class ChildElementMaker : QuickXPathParser.ExpressionMaker
		{
			public ChildElementMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				// Element names take the context's default element namespace, so an unprefixed
				// name can still land in a namespace.
				StructuredQName qName = QuickXPathParser.verifyElementQName(args[0], env);
				return new AxisExpression(AxisInfo.CHILD, new NameTest(Type.ELEMENT, qName.getURI(), 
					qName.getLocalPart(), env.getConfiguration().getNamePool()));
			}
		}

		internal sealed class EmptyMapOrArrayMaker : QuickXPathParser.ExpressionMaker
		{
			public EmptyMapOrArrayMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				// The first token's value decides between an empty map and an empty array; both
				// become literals.
				string function = args[0];
				if (function.Equals("map"))
				{
					return Literal.makeLiteral(new HashTrieMap());
				}
				else if (function.Equals("array"))
				{
					return Literal.makeLiteral(SimpleArrayItem.EMPTY_ARRAY);
				}
				else
				{
					// Names other than map and array are left to the general parser.
					return null;
				}
			}
		}

		internal sealed class FunctionCallNoArgsMaker : QuickXPathParser.ExpressionMaker
		{
			public FunctionCallNoArgsMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				// Function names take the default function namespace; the call is then bound with
				// arity 0 through the context's function library.
				StructuredQName var = QuickXPathParser.verifyFunctionQName(args[0], env);
				java.util.List noArgs = new java.util.ArrayList();
				return env.getFunctionLibrary().bind(new SymbolicName.F(var, 0), new Expression[
					0], env, noArgs);
			}
		}

		internal sealed class FunctionCallContextItemMaker : QuickXPathParser.ExpressionMaker
		{
			public FunctionCallContextItemMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				// This pattern has three tokens, with the function name at index 0.
				StructuredQName var = QuickXPathParser.verifyFunctionQName(args[0], env);
				java.util.List noArgs = new java.util.ArrayList();
				ContextItemExpression contextItem = new ContextItemExpression();
				// parse sets a location only on the top expression it returns, so each maker sets
				// locations on the subexpressions it nests itself.
				contextItem.setLocation(env.getContainingLocation());
				return env.getFunctionLibrary().bind(new SymbolicName.F(var, 1), new Expression[]
					{ contextItem }, env, noArgs);
			}
		}

		internal sealed class FunctionCallChildElementMaker : QuickXPathParser.ExpressionMaker
		{
			public FunctionCallChildElementMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				// Index 0 holds the function name and index 1 the element name that becomes its
				// single argument.
				StructuredQName var = QuickXPathParser.verifyFunctionQName(args[0], env);
				StructuredQName elementName = QuickXPathParser.verifyElementQName(args[1], env);
				java.util.List noArgs = new java.util.ArrayList();
				// The argument is a named child-element step, built the same way as in
				// ChildElementMaker.
				Expression arg = new AxisExpression(AxisInfo.CHILD, new NameTest(Type.ELEMENT, elementName
					.getURI(), elementName.getLocalPart(), env.getConfiguration().getNamePool()));
				arg.setLocation(env.getContainingLocation());
				return env.getFunctionLibrary().bind(new SymbolicName.F(var, 1), new Expression[]
					{ arg }, env, noArgs);
			}
		}

		internal sealed class FunctionCallVariableMaker : QuickXPathParser.ExpressionMaker
		{
			public FunctionCallVariableMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				// In this four-token pattern the variable name is the third token's value, at
				// index 2; index 1 is the token before it.
				StructuredQName var = QuickXPathParser.verifyFunctionQName(args[0], env);
				StructuredQName attname = QuickXPathParser.verifyQName(args[2], env);
				java.util.List noArgs = new java.util.ArrayList();
				Expression arg = env.bindVariable(attname);
				arg.setLocation(env.getContainingLocation());
				return env.getFunctionLibrary().bind(new SymbolicName.F(var, 1), new Expression[]
					{ arg }, env, noArgs);
			}
		}

		internal sealed class FunctionCallAttributeMaker : QuickXPathParser.ExpressionMaker
		{
			public FunctionCallAttributeMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				// The attribute name sits at index 2, after the function name and one more token;
				// it is parsed with no default namespace.
				StructuredQName attName = QuickXPathParser.verifyQName(args[2], env);
				AxisExpression attributeExp = new AxisExpression(AxisInfo.ATTRIBUTE, new NameTest
					(Type.ATTRIBUTE, attName.getURI(), attName.getLocalPart(), env.getConfiguration
					().getNamePool()));
				attributeExp.setLocation(env.getContainingLocation());
				// The attribute step is built first and the function name checked second, so a bad
				// attribute name fails before the function name is looked at; either failure makes
				// parse return null.
				StructuredQName var = QuickXPathParser.verifyFunctionQName(args[0], env);
				java.util.List noArgs = new java.util.ArrayList();
				return env.getFunctionLibrary().bind(new SymbolicName.F(var, 1), new Expression[]
					{ attributeExp }, env, noArgs);
			}
		}

		internal sealed class FunctionCallStringMaker : QuickXPathParser.ExpressionMaker
		{
			public FunctionCallStringMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				// Index 1 holds the string token's value, which becomes the single literal
				// argument.
				string value = (string)args[1];
				Literal litArg = Literal.makeLiteral(StringValue.makeStringValue(value));
				litArg.setLocation(env.getContainingLocation());
				StructuredQName var = QuickXPathParser.verifyFunctionQName(args[0], env);
				java.util.List noArgs = new java.util.ArrayList();
				return env.getFunctionLibrary().bind(new SymbolicName.F(var, 1), new Expression[]
					{ litArg }, env, noArgs);
			}
		}

		internal sealed class ChildPathMaker : QuickXPathParser.ExpressionMaker
		{
			public ChildPathMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				// Both ends of the path are named child-element steps, taken from indexes 0 and 2;
				// the token at index 1 separates them.
				StructuredQName elementName = QuickXPathParser.verifyElementQName(args[0], env);
				AxisExpression leftExp = new AxisExpression(AxisInfo.CHILD, new NameTest(Type.ELEMENT
					, elementName.getURI(), elementName.getLocalPart(), env.getConfiguration().getNamePool
					()));
				leftExp.setLocation(env.getContainingLocation());
				StructuredQName elementNameR = QuickXPathParser.verifyElementQName(args[2], env);
				AxisExpression rightExp = new AxisExpression(AxisInfo.CHILD, new NameTest(Type.ELEMENT
					, elementNameR.getURI(), elementNameR.getLocalPart(), env.getConfiguration().getNamePool
					()));
				rightExp.setLocation(env.getContainingLocation());
				// The two steps are joined as left/right; the right step is evaluated relative to
				// each node the left step selects.
				return new SlashExpression(leftExp, rightExp);
			}
		}

		internal sealed class ChildUnionMaker : QuickXPathParser.ExpressionMaker
		{
			public ChildUnionMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				// The operands are built the same way as in ChildPathMaker; only the joining
				// expression differs.
				StructuredQName elementName = QuickXPathParser.verifyElementQName(args[0], env);
				AxisExpression leftExp = new AxisExpression(AxisInfo.CHILD, new NameTest(Type.ELEMENT
					, elementName.getURI(), elementName.getLocalPart(), env.getConfiguration().getNamePool
					()));
				leftExp.setLocation(env.getContainingLocation());
				StructuredQName elementNameR = QuickXPathParser.verifyElementQName(args[2], env);
				AxisExpression rightExp = new AxisExpression(AxisInfo.CHILD, new NameTest(Type.ELEMENT
					, elementNameR.getURI(), elementNameR.getLocalPart(), env.getConfiguration().getNamePool
					()));
				rightExp.setLocation(env.getContainingLocation());
				// A union of the two named child steps.
				return new VennExpression(leftExp, Token.UNION, rightExp);
			}
		}

		internal sealed class ChildAttributePathMaker : QuickXPathParser.ExpressionMaker
		{
			public ChildAttributePathMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				// There are four tokens here: the element name at index 0 and the attribute name
				// at index 3.
				StructuredQName elementNameL = QuickXPathParser.verifyElementQName(args[0], env);
				AxisExpression leftExp = new AxisExpression(AxisInfo.CHILD, new NameTest(Type.ELEMENT
					, elementNameL.getURI(), elementNameL.getLocalPart(), env.getConfiguration().getNamePool
					()));
				leftExp.setLocation(env.getContainingLocation());
				// The attribute name uses no default namespace, unlike the element name at index
				// 0.
				StructuredQName attNameR = QuickXPathParser.verifyQName(args[3], env);
				AxisExpression rightExp = new AxisExpression(AxisInfo.ATTRIBUTE, new NameTest(Type
					.ATTRIBUTE, attNameR.getURI(), attNameR.getLocalPart(), env.getConfiguration().getNamePool
					()));
				rightExp.setLocation(env.getContainingLocation());
				return new SlashExpression(leftExp, rightExp);
			}
		}

		internal sealed class VariableAttributePathMaker : QuickXPathParser.ExpressionMaker
		{
			public VariableAttributePathMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				// In this five-token pattern the variable name is at index 1 and the attribute
				// name at index 4.
				StructuredQName rightName = QuickXPathParser.verifyQName(args[4], env);
				AxisExpression rightExp = new AxisExpression(AxisInfo.ATTRIBUTE, new NameTest(Type
					.ATTRIBUTE, rightName.getURI(), rightName.getLocalPart(), env.getConfiguration(
					).getNamePool()));
				rightExp.setLocation(env.getContainingLocation());
				// The variable is bound after the attribute step is built, so an unknown attribute
				// prefix is reported first.
				StructuredQName var = QuickXPathParser.verifyQName(args[1], env);
				Expression leftExp = env.bindVariable(var);
				leftExp.setLocation(env.getContainingLocation());
				return new SlashExpression(leftExp, rightExp);
			}
		}

		internal sealed class VariableFilterMaker : QuickXPathParser.ExpressionMaker
		{
			public VariableFilterMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				// The variable name is at index 1 and the numeric token at index 3.
				StructuredQName var = QuickXPathParser.verifyQName(args[1], env);
				Expression varRef = env.bindVariable(var);
				varRef.setLocation(env.getContainingLocation());
				// The exact text "1" gets the first-item form. Any other numeral, such as "1.0" or
				// "2", goes to the general filter below.
				if ("1".Equals(args[3]))
				{
					return FirstItemExpression.makeFirstItemExpression(varRef);
				}
				else
				{
					// A numeric predicate inside the filter acts as a position, so a value of 3
					// selects the third item of the variable's value.
					Expression number = QuickXPathParser.toNumericLiteral(args[3]);
					number.setLocation(env.getContainingLocation());
					return new FilterExpression(varRef, number);
				}
			}
		}

		internal sealed class VariableLookupMaker : QuickXPathParser.ExpressionMaker
		{
			public VariableLookupMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				StructuredQName var = QuickXPathParser.verifyQName(args[1], env);
				Expression varRef = env.bindVariable(var);
				varRef.setLocation(env.getContainingLocation());
				// The key text at index 3 is used as a string literal key.
				string field = args[3];
				// Only an NCName is accepted as a key here; anything else returns null.
				if (!NameChecker.isValidNCName(field))
				{
					return null;
				}
				return new LookupExpression(varRef, new StringLiteral(field));
			}
		}

		internal sealed class VariableEqualsStringMaker : QuickXPathParser.ExpressionMaker
		{
			public VariableEqualsStringMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				// In backwards-compatible mode this maker returns null and builds no comparison;
				// the other comparison makers and the plus maker below do the same.
				if (env.isInBackwardsCompatibleMode())
				{
					return null;
				}
				StructuredQName var = QuickXPathParser.verifyQName(args[1], env);
				Expression varRef = env.bindVariable(var);
				varRef.setLocation(env.getContainingLocation());
				// The right-hand operand is the string token's value at index 3.
				StringLiteral val = new StringLiteral(args[3]);
				val.setLocation(env.getContainingLocation());
				return new GeneralComparison20(varRef, Token.EQUALS, val);
			}
		}

		internal sealed class VariableNotEqualsStringMaker : QuickXPathParser.ExpressionMaker
		{
			public VariableNotEqualsStringMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				if (env.isInBackwardsCompatibleMode())
				{
					return null;
				}
				StructuredQName var = QuickXPathParser.verifyQName(args[1], env);
				Expression varRef = env.bindVariable(var);
				varRef.setLocation(env.getContainingLocation());
				StringLiteral val = new StringLiteral(args[3]);
				val.setLocation(env.getContainingLocation());
				return new GeneralComparison20(varRef, Token.NE, val);
			}
		}

		internal sealed class VariableEqualsNumberMaker : QuickXPathParser.ExpressionMaker
		{
			public VariableEqualsNumberMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				if (env.isInBackwardsCompatibleMode())
				{
					return null;
				}
				StructuredQName var = QuickXPathParser.verifyQName(args[1], env);
				Expression varRef = env.bindVariable(var);
				varRef.setLocation(env.getContainingLocation());
				// The number at index 3 becomes the right operand; a NaN parse yields null from
				// toNumericLiteral.
				Expression val = QuickXPathParser.toNumericLiteral(args[3]);
				val.setLocation(env.getContainingLocation());
				return new GeneralComparison20(varRef, Token.EQUALS, val);
			}
		}

		internal sealed class VariableNotEqualsNumberMaker : QuickXPathParser.ExpressionMaker
		{
			public VariableNotEqualsNumberMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				if (env.isInBackwardsCompatibleMode())
				{
					return null;
				}
				StructuredQName var = QuickXPathParser.verifyQName(args[1], env);
				Expression varRef = env.bindVariable(var);
				varRef.setLocation(env.getContainingLocation());
				Expression val = QuickXPathParser.toNumericLiteral(args[3]);
				val.setLocation(env.getContainingLocation());
				return new GeneralComparison20(varRef, Token.NE, val);
			}
		}

		internal sealed class VariablePlusNumberMaker : QuickXPathParser.ExpressionMaker
		{
			public VariablePlusNumberMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				if (env.isInBackwardsCompatibleMode())
				{
					return null;
				}
				StructuredQName var = QuickXPathParser.verifyQName(args[1], env);
				Expression varRef = env.bindVariable(var);
				varRef.setLocation(env.getContainingLocation());
				Expression val = QuickXPathParser.toNumericLiteral(args[3]);
				val.setLocation(env.getContainingLocation());
				// Builds the variable's value plus the numeric literal.
				return new ArithmeticExpression(varRef, Token.PLUS, val);
			}
		}

		internal sealed class AxisStepMaker : QuickXPathParser.ExpressionMaker
		{
			public AxisStepMaker()
			{
			}

			/// <exception cref="XPathException"></exception>
			public Expression make(IList<string> args, StaticContext env)
			{
				// The first token's value is the axis name; AxisInfo maps it to an axis number
				// that indexes isForwards.
				int axis = AxisInfo.getAxisNumber(args[0]);
				// Reverse axes are refused, and so are the attribute and namespace axes, even
				// though they are forwards. Those axes would need a node test other than an
				// element name test.
				if (!AxisInfo.isForwards[axis] || axis == AxisInfo.ATTRIBUTE || axis == AxisInfo.
					NAMESPACE)
				{
					return null;
				}
				// What remains is an element name test on the chosen axis, with the default
				// element namespace applied.
				StructuredQName qName = QuickXPathParser.verifyElementQName(args[1], env);
				return new AxisExpression((byte)axis, new NameTest(Type.ELEMENT, qName.getURI(), 
					qName.getLocalPart(), env.getConfiguration().getNamePool()));
			}
		}

		/// <summary>
		/// Maps the key of a whole token sequence to the maker that handles it; it is filled once
		/// in the static constructor and only read afterwards.
		/// </summary>
		private static IDictionary<long, QuickXPathParser.ExpressionMaker> patterns;

		/// <summary>
		/// Every entry's key is built with the same eight-bits-per-token packing that parse uses on
		/// the tokens it reads, so the two must stay in step. Assigning through the indexer means a
		/// repeated key would silently replace the earlier maker.
		/// </summary>
		static QuickXPathParser()
		{
			patterns = new Dictionary<long, QuickXPathParser.ExpressionMaker>();
			// For example, key(5, 204) is 5 << 8 plus 204, which is 1484.
			patterns[key(5, 204)] = new EmptySequenceMaker();
			patterns[key(4, 203)] = new EmptyArrayMaker();
			patterns[key(205)] = new ContextItemMaker();
			patterns[key(206)] = new ParentMaker();
			patterns[key(207)] = new ChildElementsMaker();
			patterns[key(202)] = new StringLiteralMaker();
			patterns[key(209)] = new NumericLiteralMaker();
			patterns[key(2)] = new RootMaker();
			patterns[key(69, 204)] = new KindTestMaker();
			patterns[key(21, 201)] = new VariableReferenceMaker();
			patterns[key(3, 201)] = new AttributeMaker();
			patterns[key(3, 207)] = new AnyAttributeMaker();
			// A single-token key equals the token code itself, so key(201) is 201.
			patterns[key(201)] = new ChildElementMaker();
			patterns[key(60, 215)] = new EmptyMapOrArrayMaker();
			patterns[key(35, 204)] = new FunctionCallNoArgsMaker();
			patterns[key(35, 205, 204)] = new FunctionCallContextItemMaker();
			patterns[key(35, 201, 204)] = new FunctionCallChildElementMaker();
			patterns[key(35, 21, 201, 204)] = new FunctionCallVariableMaker();
			patterns[key(35, 3, 201, 204)] = new FunctionCallAttributeMaker();
			patterns[key(35, 202, 204)] = new FunctionCallStringMaker();
			patterns[key(201, 2, 201)] = new ChildPathMaker();
			patterns[key(201, 1, 201)] = new ChildUnionMaker();
			patterns[key(201, 2, 3, 201)] = new ChildAttributePathMaker();
			patterns[key(21, 201, 2, 3, 201)] = new VariableAttributePathMaker();
			patterns[key(21, 201, 4, 209, 203)] = new VariableFilterMaker();
			patterns[key(21, 201, 213, 201)] = new VariableLookupMaker();
			patterns[key(21, 201, 6, 202)] = new VariableEqualsStringMaker();
			patterns[key(21, 201, 22, 202)] = new VariableNotEqualsStringMaker();
			patterns[key(21, 201, 6, 209)] = new VariableEqualsNumberMaker();
			patterns[key(21, 201, 22, 209)] = new VariableNotEqualsNumberMaker();
			patterns[key(21, 201, 15, 209)] = new VariablePlusNumberMaker();
			patterns[key(36, 201)] = new AxisStepMaker();
		}

		/// <summary>
		/// Returns an expression for the text from start up to the terminator token, or null if the
		/// text is too long, has too many tokens, has no registered shape, or a maker refuses it or
		/// throws.
		/// </summary>
		public virtual Expression parse(Tokenizer t, StaticContext env, string expression
			, int start, int terminator)
		{
			// When the terminator is a closing brace, the loop stops at that brace. Text after it
			// can remain in the string, so the length test is skipped in that case.
			if (expression.Length - start > 30 && terminator != Token.RCURLY)
			{
				// Pre-emptively give up if the expression is more than approximately 5 tokens
				return null;
			}
			Expression result;
			try
			{
				// Tokenizing begins at start; the loop below reads one token at a time through
				// currentToken and currentTokenValue.
				t.tokenize(expression, start, -1);
				List<int> keys = new List<int>();
				List<string> values = new List<string>();
				while (true)
				{
					// Reaching either end-of-input or the caller's terminator closes the sequence;
					// neither token is recorded.
					if (t.currentToken == Token.EOF || t.currentToken == terminator)
					{
						break;
					}
					// The check runs before each append, so at most seven tokens are collected
					// before giving up. That keeps the packed key within 56 bits, and the longest
					// registered pattern has five tokens.
					if (keys.Count > 6)
					{
						// it can't match the pattern we're looking for, so we can end now
						return null;
					}
					keys.Add(t.currentToken);
					values.Add(t.currentTokenValue);
					t.next();
					// When the tokenizer stops on a closing brace, lookAhead is called on it
					// before the next test of the loop.
					if (t.currentToken == Token.RCURLY)
					{
						t.lookAhead();
					}
				}
				// If input ran out before the terminator appeared, the text does not form a
				// complete expression, so null is returned.
				if (t.currentToken != terminator)
				{
					return null;
				}
				// The collected codes are packed in order, so the same tokens in a different order
				// give a different key.
				long key = QuickXPathParser.key(keys);
				QuickXPathParser.ExpressionMaker maker;
				patterns.TryGetValue(key, out maker);
				// Token sequences with no registered shape go back to the caller as null.
				if (maker == null)
				{
					return null;
				}
				// values is passed in the same order as keys, so a maker's index n is the value of
				// the n-th token of its pattern.
				Expression exp = maker.make(values, env);
				// A maker may decline with null; in that case no location is set, and null is
				// returned.
				if (exp != null)
				{
					exp.setLocation(env.getContainingLocation());
				}
				return exp;
			}
			catch (XPathException)
			{
				// let the general parser sort it out
				result = null;
			}
			// This is reached only when an XPathException from tokenizing or from a maker was
			// caught, so result is always null here.
			return result;
		}

		/// <exception cref="XPathException"></exception>
		private static Expression makeEmptySequence(IList<string> components, StaticContext 
			env)
		{
			return Literal.makeLiteral(EmptySequence.getInstance());
		}

		/// <exception cref="XPathException"></exception>
		private static Expression makeEmptyArray(IList<string> components, StaticContext
			 env)
		{
			return Literal.makeLiteral(SimpleArrayItem.EMPTY_ARRAY);
		}

		/// <exception cref="XPathException"></exception>
		private static Expression toNumericLiteral(string content)
		{
			// A non-numeric string parses to NaN, which is then rejected.
			NumericValue number = NumericValue.parseNumber(content);
			// NaN is treated as "not a number we accept", and the caller receives null instead of
			// a literal.
			if (number.isNaN())
			{
				return null;
			}
			return Literal.makeLiteral(number);
		}

		/// <summary>
		/// Creates a 64-bit key from a sequence of tokens, eight bits per token
		/// </summary>
		private static long key(IList<int> tokens)
		{
			// The list form used by parse must give the same result as the params form used when
			// the table is filled.
			long k = 0L;
			foreach (int t in tokens)
			{
				// Each token shifts earlier ones left by eight bits. For example, 201, 2, 201
				// gives ((201 × 256) + 2) × 256 + 201 = 13173449.
				k = (k << 8) + t;
			}
			return k;
		}

		/// <summary>
		/// Creates a 64-bit key from a sequence of tokens, eight bits per token
		/// </summary>
		private static long key(params int[] tokens)
		{
			// This packing is the same as the list overload; the static constructor uses this
			// form.
			long k = 0L;
			foreach (int t in tokens)
			{
				k = (k << 8) + t;
			}
			return k;
		}

		/// <exception cref="XPathException"/>
		internal static StructuredQName verifyQName(string s, StaticContext env)
		{
			// No default namespace is set here, unlike the element and function variants. This
			// form is used for variable and attribute names; a parse failure throws
			// XPathException, which parse catches.
			QNameParser qp = new QNameParser(env.getNamespaceResolver());
			return qp.parse(s);
		}

		/// <exception cref="XPathException"/>
		internal static StructuredQName verifyElementQName(string s, StaticContext env)
		{
			QNameParser qp = new QNameParser(env.getNamespaceResolver());
			// The default element namespace is applied, so an unprefixed name resolves into that
			// namespace.
			qp.setDefaultNamespace(env.getDefaultElementNamespace());
			return qp.parse(s);
		}

		/// <exception cref="XPathException"/>
		internal static StructuredQName verifyFunctionQName(string s, StaticContext env)
		{
			QNameParser qp = new QNameParser(env.getNamespaceResolver());
			// The default function namespace is applied, so an unprefixed function name resolves
			// into it.
			qp.setDefaultNamespace(env.getDefaultFunctionNamespace());
			return qp.parse(s);
		}

		/// <summary>
		/// The instance holds no state; the pattern table is static and shared by every instance.
		/// </summary>
		public QuickXPathParser()
		{
		}
	}
}
