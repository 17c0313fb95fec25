/*
 * Adds XPath 3.0 constructs to the Saxon expression parser: function literals written as
 * name#arity, inline functions, dynamic calls with argument placeholders, map constructors, and
 * function, map and parenthesized item types. Most of the overrides first call
 * checkLanguageVersion and then hand off to a public static worker. Each worker takes the parser
 * as an argument and drives its tokenizer directly. Inline functions share state through
 * inlineFunctionStack: parseInlineFunction pushes a details record, and findRangeVariable falls
 * back to findOuterRangeVariable, which turns references to variables of enclosing scopes into
 * implicit parameters. parseInlineFunction then binds those parameters through a PartialApply, the
 * same node that curryFunction builds for placeholder arguments.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.functions.hof;
using com.weldelia.functions.map;
using com.weldelia.expr;

namespace com.weldelia.expr
{

	public class XPath30Parser : net.sf.saxon.expr.parser.ExpressionParser
	{
		[LineNumberTable(new byte[] { 159, 189, 232, 61, 107, 171, 107, 107, 103 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public XPath30Parser()
		{
			// Each parser instance owns one inline-function stack. It starts empty, and
			// parseInlineFunction pushes and pops it in strict nesting.
			inlineFunctionStack = new java.util.Stack();
			// checkLanguageVersion reads this private string field, not the decimal version that
			// is assigned to the base class field on the next line.
			languageVersion = "3.0";
			base.languageVersion = net.sf.saxon.value.DecimalValue.THREE;
			languageVersion = "3.0";
			allowXPath30Syntax = true;
		}
		/// <summary>
		/// Record kept on inlineFunctionStack while one inline function's body is parsed.
		/// outerVariablesUsed and implicitParams are parallel lists: entry l of the first is a
		/// binding from an enclosing scope, and entry l of the second is the parameter that stands
		/// for it inside this function.
		/// </summary>
		public class InlineFunctionDetails : java.lang.Object
		{
			/// <summary>
			/// Range variables that were in scope where the inline function began.
			/// parseInlineFunction puts them back on the parser once the body is done.
			/// </summary>
			[Signature("Ljava/util/Stack<Lnet/sf/saxon/expr/Binding;>;")]
			internal java.util.Stack outerVariables;
			[Signature("Ljava/util/List<Lnet/sf/saxon/expr/Binding;>;")]
			internal java.util.List outerVariablesUsed;
			[Signature("Ljava/util/List<Lnet/sf/saxon/expr/instruct/UserFunctionParameter;>;")]
			internal java.util.List implicitParams;
			[LineNumberTable(356)]
			public InlineFunctionDetails()
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Initialize()
		{
		}

		/// <summary>
		/// The innermost inline function is on top. findOuterRangeVariable reads the stack by
		/// index, where index 0 is the outermost function.
		/// </summary>
		[Signature("Ljava/util/Stack<Lcom/weldelia/expr/XPath30Parser$InlineFunctionDetails;>;")]
		private java.util.Stack inlineFunctionStack;

		/// <summary>
		/// Read only by checkLanguageVersion, which grumbles unless the value equals "3.0".
		/// </summary>
		private string languageVersion;

		[LineNumberTable(new byte[] 
		{ 28, 103, 103, 135, 199, 102, 107, 109, 105, 139, 
			124, 144, 106, 166, 109, 205, 223, 12, 226, 61, 
			97, 127, 1, 162, 107, 170, 223, 1, 226, 61, 98, 
			115, 162, 241, 70, 118, 112, 100, 108, 104, 117, 
			113, 115, 104, 227, 69, 131, 104, 110, 100, 223, 
			60, 2, 98, 147, 105, 105
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public static net.sf.saxon.expr.Expression parseLiteralFunctionItem(net.sf.saxon.expr.parser.ExpressionParser p)
		{
			// Parses a named function reference. On entry the current token holds the function
			// name, and the name's start offset is kept for error locations and for the returned
			// literal.
			net.sf.saxon.expr.parser.Tokenizer tokenizer = p.getTokenizer();
			string fName = tokenizer.currentTokenValue;
			int position = tokenizer.currentTokenStartOffset;
			net.sf.saxon.expr.StaticContext env = p.getStaticContext();
			p.nextToken();
			// The token after the name must be 209, and the value of the token that follows is
			// parsed as the arity.
			p.expect(209);
			net.sf.saxon.value.NumericValue num = net.sf.saxon.value.NumericValue.parseNumber(tokenizer.currentTokenValue);
			if (!(num is net.sf.saxon.value.IntegerValue))
			{
				p.grumble("Number following '#' must be an integer");
			}
			// The arity must be a non-negative value that fits in an int so the cast below cannot
			// wrap. For example, 3 passes, while 2147483648 is reported with FOAR0002.
			if (num.compareTo(0L) < 0L || num.compareTo(2147483647L) > 0L)
			{
				p.grumble("Number following '#' is out of range", "FOAR0002");
			}
			int arity = (int)num.longValue();
			p.nextToken();
			net.sf.saxon.om.StructuredQName fname;
			// A name in Clark form, starting with a brace, already carries its namespace URI and
			// skips prefix resolution.
			if (fName.StartsWith("{", StringComparison.Ordinal))
			{
				fname = net.sf.saxon.om.StructuredQName.fromClarkName(fName);
			}
			else
			{
				string[] parts;
				try
				{
					net.sf.saxon.om.NameChecker checker = p.getNameChecker();
					parts = checker.getQNameParts(java.lang.CharSequence.Cast(fName));
				}
				catch (net.sf.saxon.om.QNameException)
				{
					p.grumble("Function name is not a valid QName: " + fName);
					return null;
				}
				string uri;
				// An unprefixed name takes the static context's default function namespace. A
				// prefixed name is looked up, and an unknown prefix is reported as XPST0081 at the
				// name's offset.
				if (parts[0].Length == 0)
				{
					uri = env.getDefaultFunctionNamespace();
				}
				else
				{
					try
					{
						uri = env.getURIForPrefix(parts[0]);
					}
					catch (net.sf.saxon.trans.XPathException exception2)
					{
						p.grumble(exception2.getMessage(), "XPST0081", position);
						return null;
					}
				}
				fname = new net.sf.saxon.om.StructuredQName(parts[0], uri, parts[1]);
			}
			net.sf.saxon.functions.StandardFunction.Entry f;
			net.sf.saxon.expr.Expression[] fnameStr;
			com.weldelia.functions.hof.FunctionLookup lookup;
			// A function in the standard XPath functions namespace whose StandardFunction entry
			// has any bit of mask 60 set is not fixed at parse time. It becomes a function-lookup
			// call that carries the name and arity as literals and is bound to this static
			// context.
			if (fname.getURI().Equals("http://www.w3.org/2005/xpath-functions"))
			{
				f = net.sf.saxon.functions.StandardFunction.getFunction(fname.getLocalPart(), arity);
				if (f != null && (f.properties & 60) != 0)
				{
					fnameStr = new net.sf.saxon.expr.Expression[]
					{
					net.sf.saxon.expr.Literal.makeLiteral(new net.sf.saxon.value.QNameValue(fname, net.sf.saxon.type.BuiltInAtomicType.QNAME)),
					net.sf.saxon.expr.Literal.makeLiteral(net.sf.saxon.value.Int64Value.makeIntegerValue((long)arity))
					};
					lookup = (com.weldelia.functions.hof.FunctionLookup)net.sf.saxon.functions.SystemFunctionCall.makeSystemFunction("function-lookup", fnameStr);
					lookup.bindStaticContext(env);
					return lookup;
				}
			}
			// Every other name goes through the static context's function library. A null result
			// or a lookup error is reported as XPST0017 at the name's offset, with a message such
			// as "Function {uri}f#2 not found".
			net.sf.saxon.om.FunctionItem func = null;
			try
			{
				net.sf.saxon.functions.FunctionLibrary library = env.getFunctionLibrary();
				func = library.getFunctionItem(fname, arity, env);
				if (func == null)
				{
					p.grumble("Function " + fname.getClarkName() + "#" + arity + " not found", "XPST0017", position);
				}
			}
			catch (net.sf.saxon.trans.XPathException exception3)
			{
				p.grumble(exception3.getMessage(), "XPST0017", position);
			}
			// The item that was found is wrapped in a function literal located at the name's
			// offset.
			com.weldelia.functions.hof.FunctionLiteral literal = new com.weldelia.functions.hof.FunctionLiteral(func);
			p.setLocation(literal, position);
			return literal;
		}

		[LineNumberTable(new byte[] 
		{ 121, 103, 102, 167, 151, 102, 107, 102, 136, 112,
			103, 104, 109, 98, 105, 136, 191, 19, 101, 102,
			106, 102, 103, 109, 111, 107, 104, 107, 130, 107
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public static net.sf.saxon.type.ItemType parseFunctionItemType(net.sf.saxon.expr.parser.ExpressionParser p)
		{
			// Parses the rest of a function item type after skipping the current token. Token 207
			// or 17 right after it gives the general function type, provided token 204 follows.
			net.sf.saxon.expr.parser.Tokenizer t = p.getTokenizer();
			p.nextToken();
			// Argument types are collected in order. Each one must be followed by 204, which ends
			// the list, or by 7, which moves on to the next type.
			java.util.List argTypes = new java.util.ArrayList(3);
			if (t.currentToken == 207 || t.currentToken == 17)
			{
				p.nextToken();
				p.expect(204);
				p.nextToken();
				return net.sf.saxon.type.AnyFunctionType.getInstance();
			}
			while (t.currentToken != 204)
			{
				net.sf.saxon.value.SequenceType argType = p.parseSequenceType();
				argTypes.add(argType);
				if (t.currentToken == 204)
				{
					break;
				}
				if (t.currentToken == 7)
				{
					p.nextToken();
				}
				else
				{
					p.grumble("Expected ',' or ')' after function argument type, found '" + net.sf.saxon.expr.parser.Token.tokens[t.currentToken] + "'");
				}
			}
			// After 204, the argument list becomes a specific function type only when token 71 and
			// a result type follow. For example, two argument types plus a result type give a
			// SpecificFunctionType with a two-element array, and zero argument types plus a result
			// type give an empty array.
			p.nextToken();
			if (t.currentToken == 71)
			{
				p.nextToken();
				net.sf.saxon.value.SequenceType resultType = p.parseSequenceType();
				net.sf.saxon.value.SequenceType[] argTypeArray = new net.sf.saxon.value.SequenceType[argTypes.size()];
				argTypeArray = (net.sf.saxon.value.SequenceType[])argTypes.toArray(argTypeArray);
				return new SpecificFunctionType(argTypeArray, resultType);
			}
			// Without a result type, both a non-empty and an empty argument list are errors, each
			// with its own message, and null is returned after reporting.
			if (!argTypes.isEmpty())
			{
				p.grumble("Result type must be given if an argument type is given: expected 'as (type)'");
				return null;
			}
			p.grumble("function() is no longer allowed for a general function type: must be function(*)");
			return null;
		}

		[LineNumberTable(new byte[] 
		{ 160, 130, 103, 102, 151, 102, 107, 102, 134, 103,
			103, 102, 103, 107, 102, 104, 107, 130
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public static net.sf.saxon.type.ItemType parseMapItemType(net.sf.saxon.expr.parser.ExpressionParser p)
		{
			// Opens the same way as parseFunctionItemType: token 207 or 17 followed by 204 yields
			// the type that accepts any map.
			net.sf.saxon.expr.parser.Tokenizer t = p.getTokenizer();
			p.nextToken();
			if (t.currentToken == 207 || t.currentToken == 17)
			{
				p.nextToken();
				p.expect(204);
				p.nextToken();
				return MapType.ANY_MAP_TYPE;
			}
			// Otherwise the form is a key item type, token 7, a value sequence type and token 204.
			// The closing token is consumed before the key is checked, so a non-atomic key type is
			// reported only after the whole test has been read.
			net.sf.saxon.type.ItemType keyType = p.parseItemType();
			p.expect(7);
			p.nextToken();
			net.sf.saxon.value.SequenceType valueType = p.parseSequenceType();
			p.expect(204);
			p.nextToken();
			if (!(keyType is net.sf.saxon.type.AtomicType))
			{
				p.grumble("Key type of a map must be atomic");
				return null;
			}
			return new MapType((net.sf.saxon.type.AtomicType)keyType, valueType);
		}

		[LineNumberTable(new byte[] 
		{
			160, 183, 135, 103, 136, 162, 102, 141, 104, 132,
			99, 134, 109, 135, 105, 105, 198, 98, 139, 166,
			102, 104, 109, 105, 103, 142, 111, 137, 118, 105,
			105, 105, 121, 41, 168, 179, 109, 105
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public static net.sf.saxon.expr.Expression parseDynamicFunctionCall(net.sf.saxon.expr.Expression functionItem, net.sf.saxon.expr.parser.ExpressionParser p)
		{
			// Parses the argument list of a call applied to a function expression that has already
			// been parsed. The current token's offset is used for the location and for tracing.
			net.sf.saxon.expr.parser.Tokenizer t = p.getTokenizer();
			int offset = t.currentTokenStartOffset;
			java.util.List args = new java.util.ArrayList(10);
			net.sf.saxon.z.IntSet placeMarkers = null;
			p.nextToken();
			// A closing token 204 straight away means zero arguments. Otherwise, arguments
			// separated by token 7 are read until some other token appears, and that token must be
			// 204.
			if (t.currentToken != 204)
			{
				for (;;)
				{
					net.sf.saxon.expr.Expression arg = p.parseFunctionArgument();
					// A null argument is a placeholder (see parseFunctionArgument). Its index is
					// recorded, and an empty-sequence literal keeps later indexes aligned. For
					// three arguments where the second is a placeholder, the list becomes [a1, (),
					// a3] with marker set {1}.
					if (arg == null)
					{
						if (placeMarkers == null)
						{
							placeMarkers = new net.sf.saxon.z.IntArraySet();
						}
						placeMarkers.add(args.size());
						arg = net.sf.saxon.expr.Literal.makeEmptySequence();
					}
					args.add(arg);
					if (t.currentToken != 7)
					{
						break;
					}
					p.nextToken();
				}
				p.expect(204);
			}
			p.nextToken();
			// Any placeholder turns the call into a partial application, built by curryFunction,
			// instead of a direct call.
			if (placeMarkers != null)
			{
				net.sf.saxon.expr.Expression[] arraySuppliedArgs = new net.sf.saxon.expr.Expression[args.size()];
				args.toArray(arraySuppliedArgs);
				return curryFunction(functionItem, arraySuppliedArgs, placeMarkers);
			}
			// The function expression is inserted as argument 0 of a call named saxon:call, so a
			// call written with n arguments has n+1 children.
			args.add(0, functionItem);
			net.sf.saxon.expr.Expression[] arrayAllArgs = new net.sf.saxon.expr.Expression[args.size()];
			args.toArray(arrayAllArgs);
			// The call expression comes from a fresh DynamicFunctionCallDefinition and is tied to
			// the function expression's container before being wrapped in an
			// IntegratedFunctionCall.
			com.weldelia.functions.hof.DynamicFunctionCallDefinition definition = new com.weldelia.functions.hof.DynamicFunctionCallDefinition();
			com.weldelia.functions.hof.DynamicFunctionCallDefinition.DynamicFunctionCall call = (com.weldelia.functions.hof.DynamicFunctionCallDefinition.DynamicFunctionCall)definition.makeCallExpression();
			call.setDefinition(definition, functionItem.getContainer());
			net.sf.saxon.functions.IntegratedFunctionCall dynamicCall = new net.sf.saxon.functions.IntegratedFunctionCall(call);
			net.sf.saxon.om.StructuredQName fName = new net.sf.saxon.om.StructuredQName("saxon", "http://saxon.sf.net/", "call");
			dynamicCall.setFunctionName(fName);
			dynamicCall.setArguments(arrayAllArgs);
			p.setLocation(dynamicCall, offset);
			net.sf.saxon.expr.Expression[] arguments = arrayAllArgs;
			// Each argument, including the function expression at index 0, is adopted as a child
			// of the wrapper. The wrapper is then passed to makeTracer with code 2009, the name
			// and the offset.
			for (int i = 0; i < arguments.Length; i++)
			{
				dynamicCall.adoptChildExpression(arguments[i]);
			}
			return p.makeTracer(offset, dynamicCall, 2009, fName);
		}

		[Signature("(Lnet/sf/saxon/expr/parser/ExpressionParser;Ljava/util/Stack<Lcom/weldelia/expr/XPath30Parser$InlineFunctionDetails;>;Ljava/util/Map<Lnet/sf/saxon/om/StructuredQName;Lnet/sf/saxon/query/Annotation;>;)Lnet/sf/saxon/expr/Expression;")]
		[LineNumberTable(new byte[]
		{
			161, 51, 103, 135, 102, 108, 108, 108, 104, 107,
			102, 103, 104, 103, 99, 176, 104, 102, 107, 104,
			111, 106, 159, 39, 105, 103, 102, 106, 102, 168,
			103, 105, 105, 111, 106, 104, 109, 98, 105, 136,
			191, 19, 101, 103, 102, 106, 103, 102, 136, 104,
			103, 102, 104, 107, 102, 134, 104, 105, 38, 232,
			74, 104, 108, 105, 103, 105, 104, 108, 105, 110,
			51, 168, 105, 127, 1, 109, 98, 105, 105, 114,
			105, 115, 12, 232, 69, 108, 137, 103, 105, 137,
			105, 137, 105, 105, 137, 105, 105, 38, 168, 113,
			112, 148, 105, 105, 250, 69, 137, 112, 110, 234,
			49, 235, 81, 139, 165, 103, 105, 122, 105, 105,
			114, 121, 47, 200, 113, 137, 103, 105, 137, 105,
			137, 137, 105, 105, 228, 72, 108, 103
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static net.sf.saxon.expr.Expression parseInlineFunction(net.sf.saxon.expr.parser.ExpressionParser p, java.util.Stack inlineFunctionStack, java.util.Map annotations)
		{
			// Parses an inline function from its parameter list to the end of its body. The
			// enclosing range variables are saved in a new details record pushed onto the stack,
			// and the parser gets an empty range-variable stack. As a result, names in the body
			// that are not declared inside the function reach findOuterRangeVariable through
			// findRangeVariable.
			net.sf.saxon.expr.parser.Tokenizer t = p.getTokenizer();
			int start = t.currentTokenStartOffset;
			InlineFunctionDetails details = new InlineFunctionDetails();
			details.outerVariables = p.getRangeVariables();
			details.outerVariablesUsed = new java.util.ArrayList(4);
			details.implicitParams = new java.util.ArrayList(4);
			inlineFunctionStack.push(details);
			p.setRangeVariables(new java.util.Stack());
			p.nextToken();
			// names detects duplicate parameters, and slot counts up from 0 in declaration order.
			java.util.HashSet names = new java.util.HashSet(8);
			java.util.List parameterDefinitions = new java.util.ArrayList(8);
			net.sf.saxon.value.SequenceType resultType = net.sf.saxon.value.SequenceType.ANY_SEQUENCE;
			int slot = 0;
			// Each parameter is token 21, then a 201 token holding its name, then optionally token
			// 71 and a sequence type. Without that type the parameter accepts any sequence, and a
			// repeated name is reported as XQST0039.
			while (t.currentToken != 204)
			{
				p.expect(21);
				p.nextToken();
				p.expect(201);
				string varName = t.currentTokenValue;
				net.sf.saxon.om.StructuredQName varQName = p.makeStructuredQName(varName, "");
				if (names.contains(varQName))
				{
					p.grumble("Duplicate parameter name " + net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(t.currentTokenValue), 5), "XQST0039");
				}
				names.add(varQName);
				net.sf.saxon.value.SequenceType type = net.sf.saxon.value.SequenceType.ANY_SEQUENCE;
				p.nextToken();
				if (t.currentToken == 71)
				{
					p.nextToken();
					type = p.parseSequenceType();
				}
				net.sf.saxon.expr.instruct.UserFunctionParameter var = new net.sf.saxon.expr.instruct.UserFunctionParameter();
				var.setRequiredType(type);
				var.setVariableQName(varQName);
				var.setSlotNumber(slot++);
				parameterDefinitions.add(var);
				// Declaring the parameter as a range variable lets the body resolve it locally
				// instead of through the outer-variable lookup.
				p.declareRangeVariable(var);
				if (t.currentToken == 204)
				{
					break;
				}
				if (t.currentToken == 7)
				{
					p.nextToken();
				}
				else
				{
					p.grumble("Expected ',' or ')' after function argument, found '" + net.sf.saxon.expr.parser.Token.tokens[t.currentToken] + "'");
				}
			}
			// The tokenizer state is switched around the optional token 71 and result type. It is
			// reset to 0 before the token after 59 is read, and then the body is parsed, which
			// must end at token 215.
			t.setState(1);
			p.nextToken();
			if (t.currentToken == 71)
			{
				t.setState(2);
				p.nextToken();
				resultType = p.parseSequenceType();
			}
			p.expect(59);
			t.setState(0);
			p.nextToken();
			net.sf.saxon.expr.Expression exp = p.parseExpression();
			p.expect(215);
			t.lookAhead();
			p.nextToken();
			// Only the declared parameters are undeclared here. arity counts distinct parameter
			// names.
			int arity = names.size();
			for (int i = 0; i < arity; i++)
			{
				p.undeclareRangeVariable();
			}
			java.util.List implicitParams = details.implicitParams;
			net.sf.saxon.expr.Expression inlineFunction;
			// A non-empty implicitParams list means the body referred to variables from enclosing
			// scopes. The function is then built with the declared parameters followed by the
			// implicit ones. For example, one declared $a plus a captured $x gives argList [$a,
			// $x'] and numberOfFixedArgs 2.
			if (!implicitParams.isEmpty())
			{
				net.sf.saxon.expr.instruct.UserFunction result = new net.sf.saxon.expr.instruct.UserFunction();
				result.setBody(exp);
				result.setAnnotationMap(annotations);
				int numberOfFixedArgs = parameterDefinitions.size() + implicitParams.size();
				net.sf.saxon.expr.instruct.UserFunctionParameter[] argList = new net.sf.saxon.expr.instruct.UserFunctionParameter[numberOfFixedArgs];
				for (int k = 0; k < parameterDefinitions.size(); k++)
				{
					argList[k] = (net.sf.saxon.expr.instruct.UserFunctionParameter)parameterDefinitions.get(k);
				}
				int j = parameterDefinitions.size();
				java.util.Iterator iterator = implicitParams.iterator();
				while (iterator.hasNext())
				{
					net.sf.saxon.expr.instruct.UserFunctionParameter up = (net.sf.saxon.expr.instruct.UserFunctionParameter)iterator.next();
					argList[j++] = up;
				}
				result.setParameterDefinitions(argList);
				result.setResultType(resultType);
				// Every parameter gets a slot from a new slot manager in argList order.
				// allocateSlots is then given the same manager and the parameter count for the
				// body's own variables.
				net.sf.saxon.expr.instruct.SlotManager outerSlotManager = p.getStaticContext().getConfiguration().makeSlotManager();
				for (int i = 0; i < numberOfFixedArgs; i++)
				{
					int slotNumber = outerSlotManager.allocateSlotNumber(argList[i].getVariableQName());
					argList[i].setSlotNumber(slotNumber);
				}
				net.sf.saxon.expr.parser.ExpressionTool.allocateSlots(exp, numberOfFixedArgs, outerSlotManager);
				result.setStackFrameMap(outerSlotManager);
				net.sf.saxon.expr.UserFunctionCall functionCall = new net.sf.saxon.expr.UserFunctionCall();
				functionCall.setFunction(result);
				functionCall.setStaticType(resultType);
				// The call's arguments are references to supplied parameters 0 to n-1, so
				// arguments given to the item pass straight through to the user function.
				net.sf.saxon.expr.Expression[] args = makeDynamicParams(numberOfFixedArgs);
				functionCall.setArguments(args);
				com.weldelia.functions.hof.UserFunctionItem closure = new com.weldelia.functions.hof.UserFunctionItem(functionCall);
				com.weldelia.functions.hof.FunctionLiteral flit = new com.weldelia.functions.hof.FunctionLiteral(closure);
				p.setLocation(flit, start);
				// The first arity entries of boundArgs stay null as the open positions, and entry
				// arity+i holds a reference to the outer binding for implicit parameter i. In the
				// example above, boundArgs is [null, $x], so the result still takes one argument.
				net.sf.saxon.expr.Expression[] boundArgs = new net.sf.saxon.expr.Expression[numberOfFixedArgs];
				for (int i = 0; i < arity; i++)
				{
					boundArgs[i] = null;
				}
				for (int i = 0; i < implicitParams.size(); i++)
				{
					net.sf.saxon.expr.instruct.UserFunctionParameter up = (net.sf.saxon.expr.instruct.UserFunctionParameter)implicitParams.get(i);
					net.sf.saxon.expr.Binding binding = (net.sf.saxon.expr.Binding)details.outerVariablesUsed.get(i);
					net.sf.saxon.expr.VariableReference reference;
					// An XSLT variable found through the stylesheet gets a local reference that is
					// registered with its declaration, and any other binding gets a plain variable
					// reference. The implicit parameter's required type is replaced by the outer
					// binding's type.
					if (binding is XPath30Parser.TemporaryXSLTVariableBinding)
					{
						reference = new net.sf.saxon.expr.LocalVariableReference(binding);
						((XPath30Parser.TemporaryXSLTVariableBinding)binding).declaration.registerReference((net.sf.saxon.expr.LocalVariableReference)reference);
					}
					else
					{
						reference = new net.sf.saxon.expr.VariableReference(binding);
					}
					reference.setStaticType(binding.getRequiredType(), null, 0);
					up.setRequiredType(binding.getRequiredType());
					boundArgs[i + arity] = reference;
				}
				inlineFunction = new com.weldelia.functions.hof.PartialApply(flit, boundArgs);
			}
			else
			{
				// With no captured variables, the function literal is returned directly, with only
				// the declared parameters and arity supplied-parameter references.
				net.sf.saxon.expr.instruct.UserFunction uf = new net.sf.saxon.expr.instruct.UserFunction();
				uf.setBody(exp);
				uf.setAnnotationMap(annotations);
				net.sf.saxon.expr.instruct.UserFunctionParameter[] arrayDefinitions = (net.sf.saxon.expr.instruct.UserFunctionParameter[])parameterDefinitions.toArray(new net.sf.saxon.expr.instruct.UserFunctionParameter[parameterDefinitions.size()]);
				uf.setParameterDefinitions(arrayDefinitions);
				uf.setResultType(resultType);
				net.sf.saxon.expr.instruct.SlotManager frame = p.getStaticContext().getConfiguration().makeSlotManager();
				net.sf.saxon.expr.instruct.UserFunctionParameter[] array = arrayDefinitions;
				for (int i = 0; i < array.Length; i++)
				{
					net.sf.saxon.expr.instruct.UserFunctionParameter qp = array[i];
					frame.allocateSlotNumber(qp.getVariableQName());
				}
				net.sf.saxon.expr.parser.ExpressionTool.allocateSlots(exp, parameterDefinitions.size(), frame);
				uf.setStackFrameMap(frame);
				net.sf.saxon.expr.UserFunctionCall functionCall2 = new net.sf.saxon.expr.UserFunctionCall();
				functionCall2.setFunction(uf);
				functionCall2.setStaticType(resultType);
				net.sf.saxon.expr.Expression[] args2 = makeDynamicParams(arity);
				functionCall2.setArguments(args2);
				com.weldelia.functions.hof.UserFunctionItem closure2 = new com.weldelia.functions.hof.UserFunctionItem(functionCall2);
				com.weldelia.functions.hof.FunctionLiteral flit2 = new com.weldelia.functions.hof.FunctionLiteral(closure2);
				p.setLocation(flit2, start);
				inlineFunction = flit2;
			}
			// Restoring the saved range variables and popping the stack must come after the body
			// is fully parsed, so that an enclosing inline function sees its own scope and details
			// record again.
			p.setRangeVariables(details.outerVariables);
			inlineFunctionStack.pop();
			return inlineFunction;
		}

		[LineNumberTable(new byte[] { 162, 0, 103, 108, 163, 141, 104, 146, 118, 104 })]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static net.sf.saxon.expr.Expression makeCurriedFunction(net.sf.saxon.expr.parser.ExpressionParser parser, net.sf.saxon.expr.StaticContext env, int offset, net.sf.saxon.om.StructuredQName name, net.sf.saxon.expr.Expression[] args, net.sf.saxon.z.IntSet placeMarkers)
		{
			// Handles a static call with placeholders. The function is looked up with an arity
			// equal to the full argument count, placeholders included, and a missing function
			// yields whatever reportMissingFunction returns.
			net.sf.saxon.functions.FunctionLibrary lib = env.getFunctionLibrary();
			net.sf.saxon.om.FunctionItem item = lib.getFunctionItem(name, args.Length, env);
			if (item == null)
			{
				return parser.reportMissingFunction(offset, name, args);
			}
			if (item is com.weldelia.functions.hof.UserFunctionItem)
			{
				// For a user function item, the location is set on its inner call as well as on
				// the literal.
				parser.setLocation(((com.weldelia.functions.hof.UserFunctionItem)item).getUserFunctionCall(), offset);
			}
			com.weldelia.functions.hof.FunctionLiteral literal = new com.weldelia.functions.hof.FunctionLiteral((net.sf.saxon.om.FunctionItem)net.sf.saxon.om.SequenceTool.toGroundedValue(item));
			parser.setLocation(literal, offset);
			return curryFunction(literal, args, placeMarkers);
		}

		[LineNumberTable(new byte[]
		{
			162, 50, 103, 102, 103, 103, 102, 112, 104, 104,
			102, 104, 114, 119, 105, 109, 130, 103, 134, 101,
			102, 102, 103, 109, 116
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal static net.sf.saxon.expr.Expression parseMapExpression(net.sf.saxon.expr.parser.ExpressionParser parser)
		{
			// Parses a map constructor body up to token 215. Each entry is a key, token 58 and a
			// value, each parsed as a single expression, and entries are separated by token 7.
			net.sf.saxon.expr.parser.Tokenizer t = parser.getTokenizer();
			java.util.List itemList = new java.util.ArrayList();
			net.sf.saxon.expr.StaticContext env = parser.getStaticContext();
			net.sf.saxon.expr.Container container = parser.getDefaultContainer();
			parser.nextToken();
			while (t.currentToken != 215)
			{
				net.sf.saxon.expr.Expression key = parser.parseExprSingle();
				parser.expect(58);
				parser.nextToken();
				net.sf.saxon.expr.Expression value = parser.parseExprSingle();
				net.sf.saxon.expr.Expression[] pair = new net.sf.saxon.expr.Expression[]
				{
					key, value
				};
				// Each key/value pair is bound through the function library to the two-argument
				// MapEntry function, using the parser's default container.
				net.sf.saxon.expr.Expression entry = env.getFunctionLibrary().bind(com.weldelia.functions.map.MapEntry.FUNCTION_NAME, 2, pair, env, container);
				itemList.add(entry);
				if (t.currentToken == 215)
				{
					break;
				}
				parser.expect(7);
				parser.nextToken();
			}
			t.lookAhead();
			parser.nextToken();
			// The entry calls become the children of one Block, which is the single argument of
			// MapNew. Three entries give three children, and a constructor with no entries gives
			// an empty block.
			net.sf.saxon.expr.instruct.Block block = new net.sf.saxon.expr.instruct.Block();
			net.sf.saxon.expr.Expression[] itemArray = new net.sf.saxon.expr.Expression[itemList.size()];
			block.setChildren((net.sf.saxon.expr.Expression[])itemList.toArray(itemArray));
			net.sf.saxon.expr.Expression call = env.getFunctionLibrary().bind(com.weldelia.functions.map.MapNew.FUNCTION_NAME, 1, new net.sf.saxon.expr.Expression[]
			{
				block
			}, env, container);
			return call;
		}

		[Signature("(Lnet/sf/saxon/om/StructuredQName;Ljava/util/Stack<Lcom/weldelia/expr/XPath30Parser$InlineFunctionDetails;>;Lnet/sf/saxon/expr/StaticContext;)Lnet/sf/saxon/expr/Binding;")]
		[LineNumberTable(new byte[]
		{
			160, 99, 112, 109, 103, 112, 110, 119, 114, 110,
			99, 116, 145, 116, 99, 226, 59, 232, 72, 132,
			110, 103, 104, 127, 5, 110, 228, 46, 235, 85,
			249, 40, 233, 61, 233, 96, 107, 115, 99, 103,
			127, 3, 99, 115, 159, 1, 117, 99, 226, 59,
			232, 72, 132, 116, 103, 104, 111, 111, 132, 101,
			100, 217
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static net.sf.saxon.expr.Binding findOuterRangeVariable(net.sf.saxon.om.StructuredQName qName, java.util.Stack inlineFunctionStack, net.sf.saxon.expr.StaticContext env)
		{
			// Searches enclosing scopes from the innermost inline function outward. Level i's
			// outerVariables are the variables that were visible where that function began, and
			// they are scanned from the most recently declared.
			for (int i = inlineFunctionStack.size() - 1; i >= 0; i--)
			{
				InlineFunctionDetails details = (InlineFunctionDetails)inlineFunctionStack.get(i);
				java.util.Stack outer = details.outerVariables;
				for (int j = outer.size() - 1; j >= 0; j--)
				{
					net.sf.saxon.expr.Binding b = (net.sf.saxon.expr.Binding)outer.elementAt(j);
					if (b.getVariableQName().equals(qName))
					{
						// Once a binding is found at level i, it is threaded inward through every
						// level from i to the innermost. At each level it either matches an
						// existing outerVariablesUsed entry, which reuses that level's implicit
						// parameter, or it is recorded along with a new implicit parameter of the
						// same name and type. The parameter made at one level is what the next
						// level captures. For example, $x declared outside two nested functions
						// yields P0 in the outer one and P1 in the inner one, and P1 is returned.
						for (int k = i; k <= inlineFunctionStack.size() - 1; k++)
						{
							details = (InlineFunctionDetails)inlineFunctionStack.get(k);
							bool skip = false;
							for (int l = 0; l < details.outerVariablesUsed.size(); l++)
							{
								if (details.outerVariablesUsed.get(l) == b)
								{
									b = (net.sf.saxon.expr.Binding)details.implicitParams.get(l);
									skip = true;
									break;
								}
							}
							if (!skip)
							{
								details.outerVariablesUsed.add(b);
								net.sf.saxon.expr.instruct.UserFunctionParameter var = new net.sf.saxon.expr.instruct.UserFunctionParameter();
								var.setVariableQName(qName);
								var.setRequiredType(b.getRequiredType());
								details.implicitParams.add(var);
								b = var;
							}
						}
						return b;
					}
				}
			}
			// When the stack holds no match and the static context is an XSLT expression context,
			// the name is tried as a local variable of the style element. Each level, outermost
			// first, either reuses an implicit parameter with the same name or records a
			// TemporaryXSLTVariableBinding plus a new parameter typed from the declaration's
			// inferred type. The parameter of the last level visited is returned.
			if (env is net.sf.saxon.style.ExpressionContext)
			{
				net.sf.saxon.style.SourceBinding sb = ((net.sf.saxon.style.ExpressionContext)env).getStyleElement().bindLocalVariable(qName);
				net.sf.saxon.expr.Binding found = null;
				if (sb != null)
				{
					java.util.Iterator iterator = inlineFunctionStack.iterator();
					while (iterator.hasNext())
					{
						InlineFunctionDetails details = (InlineFunctionDetails)iterator.next();
						bool skip = false;
						for (int l = 0; l < details.outerVariablesUsed.size(); l++)
						{
							if (((net.sf.saxon.expr.Binding)details.outerVariablesUsed.get(l)).getVariableQName().equals(qName))
							{
								found = (net.sf.saxon.expr.Binding)details.implicitParams.get(l);
								skip = true;
								break;
							}
						}
						if (!skip)
						{
							details.outerVariablesUsed.add(new XPath30Parser.TemporaryXSLTVariableBinding(sb));
							net.sf.saxon.expr.instruct.UserFunctionParameter var = new net.sf.saxon.expr.instruct.UserFunctionParameter();
							var.setVariableQName(qName);
							var.setRequiredType(sb.getInferredType(true));
							details.implicitParams.add(var);
							found = var;
						}
					}
					if (found != null)
					{
						return found;
					}
				}
			}
			// Returns null when neither lookup succeeds, including the XSLT case when the stack is
			// empty.
			return null;
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[] { 162, 171, 114, 139 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void checkLanguageVersion()
		{
			// Reports through grumble unless the version string is "3.0". isNamespaceTestAllowed
			// treats an XPathException raised here as "not allowed".
			if (!"3.0".Equals(this.languageVersion))
			{
				this.grumble("To use XPath 3.0 syntax, you must configure the XPath parser to handle it");
			}
		}

		[LineNumberTable(new byte[] { 162, 26, 103, 104, 139 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static net.sf.saxon.expr.Expression curryFunction(net.sf.saxon.expr.Expression functionExp, net.sf.saxon.expr.Expression[] args, net.sf.saxon.z.IntSet placeMarkers)
		{
			// Overwrites the marked positions of args in place, so the caller's array changes as
			// well. For example, [a1, (), a3] with markers {1} becomes [a1, null, a3] before it is
			// wrapped in the PartialApply.
			net.sf.saxon.z.IntIterator i = placeMarkers.iterator();
			while (i.hasNext())
			{
				int arg = i.next();
				args[arg] = null;
			}
			return new com.weldelia.functions.hof.PartialApply(functionExp, args);
		}

		[LineNumberTable(new byte[] { 161, 226, 103, 102, 41, 166 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		private static net.sf.saxon.expr.Expression[] makeDynamicParams(int numParams)
		{
			// Entry i is a reference to supplied parameter i, so 2 gives references to parameters
			// 0 and 1, and 0 gives an empty array.
			net.sf.saxon.expr.Expression[] args = new net.sf.saxon.expr.Expression[numParams];
			for (int i = 0; i < numParams; i++)
			{
				args[i] = new net.sf.saxon.expr.SuppliedParameterReference(i);
			}
			return args;
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(13)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override net.sf.saxon.expr.Expression parseLiteralFunctionItem()
		{
			this.checkLanguageVersion();
			return parseLiteralFunctionItem(this);
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(116)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override net.sf.saxon.type.ItemType parseFunctionItemType()
		{
			this.checkLanguageVersion();
			return parseFunctionItemType(this);
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[] { 160, 107, 114, 102, 130 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.expr.Expression parseFunctionArgument()
		{
			// Token 213 in argument position is consumed and signalled by returning null, which
			// parseDynamicFunctionCall turns into a placeholder. Any other token is parsed by the
			// base class.
			if (this.t.currentToken == 213)
			{
				this.nextToken();
				return null;
			}
			return base.parseFunctionArgument();
		}

		[LineNumberTable(new byte[] { 160, 125, 102 })]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override net.sf.saxon.type.ItemType parseMapItemType()
		{
			this.checkLanguageVersion();
			return parseMapItemType(this);
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[] { 160, 160, 102, 102, 103, 107, 102 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override net.sf.saxon.type.ItemType parseParenthesizedItemType()
		{
			this.checkLanguageVersion();
			// Skips the opening token, parses one item type, requires token 204 after it and
			// returns the inner type unchanged.
			this.nextToken();
			net.sf.saxon.type.ItemType primary = this.parseItemType();
			this.expect(204);
			this.nextToken();
			return primary;
		}

		[LineNumberTable(new byte[] { 160, 177, 102 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		protected internal override net.sf.saxon.expr.Expression parseDynamicFunctionCall(net.sf.saxon.expr.Expression functionItem)
		{
			this.checkLanguageVersion();
			return parseDynamicFunctionCall(functionItem, this);
		}

		[LineNumberTable(new byte[] { 161, 43, 102 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[Signature("(Ljava/util/Map<Lnet/sf/saxon/om/StructuredQName;Lnet/sf/saxon/query/Annotation;>;)Lnet/sf/saxon/expr/Expression;")]
		protected internal override net.sf.saxon.expr.Expression parseInlineFunction(java.util.Map annotations)
		{
			this.checkLanguageVersion();
			return parseInlineFunction(this, this.inlineFunctionStack, annotations);
		}

		[LineNumberTable(new byte[] { 162, 111, 102 })]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override net.sf.saxon.expr.Expression makeCurriedFunction(int offset, net.sf.saxon.om.StructuredQName name, net.sf.saxon.expr.Expression[] args, net.sf.saxon.z.IntSet placeMarkers)
		{
			// Passes the parser's static context. Unlike the parse overrides, this one makes no
			// language-version check.
			return makeCurriedFunction(this, this.env, offset, name, args, placeMarkers);
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[] { 162, 44, 102 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override net.sf.saxon.expr.Expression parseMapExpression()
		{
			this.checkLanguageVersion();
			return parseMapExpression(this);
		}

		[LineNumberTable(new byte[] { 162, 90, 104, 99, 130 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override net.sf.saxon.expr.Binding findRangeVariable(net.sf.saxon.om.StructuredQName qName)
		{
			// Variables of the current scope take precedence. Only a miss consults enclosing
			// inline functions, and that lookup may add implicit parameters to the details records
			// as a side effect.
			net.sf.saxon.expr.Binding b = base.findRangeVariable(qName);
			if (b != null)
			{
				return b;
			}
			return findOuterRangeVariable(qName, this.inlineFunctionStack, this.env);
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[] { 162, 184, 177, 2, 97, 130 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override bool isNamespaceTestAllowed()
		{
			try
			{
				this.checkLanguageVersion();
			}
			catch (net.sf.saxon.trans.XPathException)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Presents an XSLT variable declaration as a Binding so it can sit in outerVariablesUsed.
		/// Its name and type come from the declaration, and it reports itself as neither global nor
		/// assignable.
		/// </summary>
		public class TemporaryXSLTVariableBinding : java.lang.Object, net.sf.saxon.expr.Binding
		{
			[LineNumberTable(new byte[] { 160, 251, 104, 103 })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public TemporaryXSLTVariableBinding(net.sf.saxon.style.SourceBinding decl)
			{

				this.declaration = decl;
			}

			[LineNumberTable(370)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual net.sf.saxon.value.SequenceType getRequiredType()
			{
				return this.declaration.getInferredType(true);
			}

			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			[LineNumberTable(374)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual net.sf.saxon.om.Sequence evaluateVariable(net.sf.saxon.expr.XPathContext context)
			{
				// Evaluating through this binding is not supported and always throws.
				throw new java.lang.UnsupportedOperationException();
			}

			public virtual bool isGlobal()
			{
				return false;
			}

			public virtual bool isAssignable()
			{
				return false;
			}

			public virtual int getLocalSlotNumber()
			{
				return 0;
			}

			[LineNumberTable(390)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual net.sf.saxon.om.StructuredQName getVariableQName()
			{
				return this.declaration.getVariableQName();
			}

			/// <summary>
			/// References are not counted here; parseInlineFunction registers the local reference
			/// on the declaration instead.
			/// </summary>
			public virtual void addReference(bool isLoopingReference)
			{
			}

			public virtual net.sf.saxon.value.IntegerValue[] getIntegerBoundsForVariable()
			{
				return null;
			}

			internal net.sf.saxon.style.SourceBinding declaration;
		}
	}
}
