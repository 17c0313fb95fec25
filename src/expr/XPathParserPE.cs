namespace com.weldelia.expr
{
	using InlineFunction = com.weldelia.functions.hof.InlineFunction;
	using FunctionLiteral = com.weldelia.functions.hof.FunctionLiteral;
	using PartialApply = com.weldelia.functions.hof.PartialApply;
	using UserFunctionReference = com.weldelia.functions.hof.UserFunctionReference;
	using Tokenizer = net.sf.saxon.expr.parser.Tokenizer;
	using XPathParser = net.sf.saxon.expr.parser.XPathParser;
	using Token = net.sf.saxon.expr.parser.Token;
	using QNameParser = net.sf.saxon.om.QNameParser;
	using Function = net.sf.saxon.om.Function;
	using StructuredQName = net.sf.saxon.om.StructuredQName;
	using NamespaceConstant = net.sf.saxon.lib.NamespaceConstant;
	using StandardFunction = net.sf.saxon.functions.StandardFunction;
	using SystemFunction = net.sf.saxon.functions.SystemFunction;
	using XPathException = net.sf.saxon.trans.XPathException;
	using Expression = net.sf.saxon.expr.Expression;
	using Literal = net.sf.saxon.expr.Literal;
	using LocalBinding = net.sf.saxon.expr.LocalBinding;
	using LocalVariableReference = net.sf.saxon.expr.LocalVariableReference;
	using StaticContext = net.sf.saxon.expr.StaticContext;
	using VariableReference = net.sf.saxon.expr.VariableReference;
	using Binding = net.sf.saxon.expr.Binding;
	using ExpressionTool = net.sf.saxon.expr.parser.ExpressionTool;
	using RetainedStaticContext = net.sf.saxon.expr.parser.RetainedStaticContext;
	using UserFunction = net.sf.saxon.expr.instruct.UserFunction;
	using SlotManager = net.sf.saxon.expr.instruct.SlotManager;
	using UserFunctionParameter = net.sf.saxon.expr.instruct.UserFunctionParameter;
	using SymbolicName = net.sf.saxon.trans.SymbolicName;
	using AnyFunctionType = net.sf.saxon.type.AnyFunctionType;
	using ItemType = net.sf.saxon.type.ItemType;
	using SpecificFunctionType = net.sf.saxon.type.SpecificFunctionType;
	using Annotation = net.sf.saxon.query.Annotation;
	using ExpressionContext = net.sf.saxon.style.ExpressionContext;
	using SourceBinding = net.sf.saxon.style.SourceBinding;
	using QNameValue = net.sf.saxon.value.QNameValue;
	using SequenceType = net.sf.saxon.value.SequenceType;
	using Arrays = java.util.Arrays;
	using List = java.util.List;
	using Stack = java.util.Stack;
	using Vector = java.util.Vector;


	/// <summary>
	/// Extension of XPathParser to handle higher-order function constructs.
	/// </summary>
	public class XPathParserPE : net.sf.saxon.expr.parser.XPathParser
	{
		private Stack inlineFunctionStack;

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public static Expression parseNamedFunctionReference(XPathParser p)
		{
			Tokenizer t = p.getTokenizer();
			// the "#" has already been read; now read the function name
			string nameString = t.currentTokenValue;
			// The offset of the name is kept so that errors about the name or lookup point at the
			// name, not at the arity.
			int nameOffset = t.currentTokenStartOffset;
			StaticContext env = p.getStaticContext();
			p.nextToken();
			// read the arity
			p.expect(net.sf.saxon.expr.parser.Token.NUMBER);
			net.sf.saxon.value.NumericValue arityValue = net.sf.saxon.value.NumericValue.parseNumber(t.currentTokenValue);
			if (!(arityValue is net.sf.saxon.value.IntegerValue))
			{
				p.grumble("Number following '#' must be an integer");
			}
			// The arity must fit in a non-negative int because it is narrowed to int in the next
			// step; for example "f#-1" is rejected here.
			if (arityValue.compareTo(0) < 0 || arityValue.compareTo(int.MaxValue) > 0)
			{
				p.grumble("Number following '#' is out of range", "FOAR0002");
			}
			int arity = (int)arityValue.longValue();
			p.nextToken();
			// now resolve the name and construct the function item
			StructuredQName fName = null;
			p.getQNameParser().setDefaultNamespace(env.getDefaultFunctionNamespace());
			try
			{
				fName = p.getQNameParser().parse(nameString);
				// Reserved names apply only to unprefixed names, since a prefixed name cannot
				// clash with a language keyword.
				if (string.Empty.Equals(fName.getPrefix()))
				{
					if (env.getXPathVersion() == 31 && XPathParser.isReservedFunctionName31(fName.getLocalPart()))
					{
						p.grumble("The unprefixed function name '" + fName.getLocalPart() + "' is reserved in XPath 3.1");
					}
					else
					{
						if (env.getXPathVersion() == 30 && XPathParser.isReservedFunctionName30(fName.getLocalPart()))
						{
							p.grumble("The unprefixed function name '" + fName.getLocalPart() + "' is reserved in XPath 3.0");
						}
					}
				}
			}
			catch (XPathException e)
			{
				p.grumble(java.lang.Throwable.instancehelper_getMessage(e), e.getErrorCodeLocalPart());
			}
			Function fitem = null;
			try
			{
				net.sf.saxon.functions.FunctionLibrary lib = env.getFunctionLibrary();
				SymbolicName symbolicName = new SymbolicName(158, fName, arity);
				fitem = lib.getFunctionItem(symbolicName, env);
				if (fitem == null)
				{
					p.grumble("Function " + fName.getClarkName() + '#' + arity + " not found", "XPST0017", nameOffset);
				}
			}
			catch (XPathException e)
			{
				p.grumble(java.lang.Throwable.instancehelper_getMessage(e), "XPST0017", nameOffset);
			}
			// Context-dependent standard functions are compiled as a function-lookup call carrying
			// the retained static context, so the function item they produce sees the static
			// context of this reference.
			if (fName.hasURI(NamespaceConstant.FN))
			{
				net.sf.saxon.functions.StandardFunction.Entry e = net.sf.saxon.functions.StandardFunction.getFunction(fName.getLocalPart(), arity);
				if (e != null && (e.properties & 6204) != 0)
				{
					// If a function library (such as BuiltInFunctionLibrary) registers context-sensitive functions,
					// preferably it should return null for any context-sensitive function such as static-base-uri()#0
					// unless it retains the necessary information. We cannot rely on this happening, hence the test here.
					net.sf.saxon.expr.parser.RetainedStaticContext rsc = new net.sf.saxon.expr.parser.RetainedStaticContext(env);
					return SystemFunction.makeCall("function-lookup", rsc, new Expression[] { Literal.makeLiteral(new QNameValue(fName, net.sf.saxon.type.BuiltInAtomicType.QNAME)), Literal.makeLiteral(net.sf.saxon.value.Int64Value.makeIntegerValue(arity)) });
				}
			}
			Expression fitemExp = makeNamedFunctionReference(fName, fitem);
			p.setLocation(fitemExp, nameOffset);
			return fitemExp;
		}

		public XPathParserPE()
		{
			inlineFunctionStack = new Stack();
			allowXPath30Syntax = true;
		}

		/// <summary>The function itemtype ::= "function" "(" ")" |
		/// "function" "(" SequenceType ("," SequenceType)* ")" "as" SequenceType.
		/// The "function" keyword has already been read</summary>
		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public static ItemType parseFunctionItemType(XPathParser p)
		{
			Tokenizer t = p.getTokenizer();
			p.nextToken();
			java.util.ArrayList argTypes = new java.util.ArrayList(3);
			// "function(*)" is the general function type; the star may arrive as either STAR or
			// MULT depending on tokenizer state.
			if (t.currentToken == net.sf.saxon.expr.parser.Token.STAR || t.currentToken == net.sf.saxon.expr.parser.Token.MULT)
			{
				// Expression parser will have allowed '(' '*' ')' or '(' '×' ')' now regonised as a MULT token
				p.nextToken();
				p.expect(net.sf.saxon.expr.parser.Token.RPAR);
				p.nextToken();
				return AnyFunctionType.getInstance();
			}
			while (t.currentToken != net.sf.saxon.expr.parser.Token.RPAR)
			{
				// parseSequenceType leaves the tokenizer on the token that follows the type, which
				// is why ',' or ')' is checked right after.
				SequenceType type = p.parseSequenceType();
				((List)argTypes).add(type);
				// reads the comma at the end
				if (t.currentToken == net.sf.saxon.expr.parser.Token.RPAR)
				{
					break;
				}
				if (t.currentToken == net.sf.saxon.expr.parser.Token.COMMA)
				{
					p.nextToken();
				}
				else
				{
					p.grumble("Expected ',' or ')' after function argument type, found '" + net.sf.saxon.expr.parser.Token.tokens[t.currentToken] + '\'');
				}
			}
			// Skips the ")" so the optional "as" clause can be checked.
			p.nextToken();
			if (t.currentToken == net.sf.saxon.expr.parser.Token.AS)
			{
				p.nextToken();
				net.sf.saxon.value.SequenceType resultType = p.parseSequenceType();
				net.sf.saxon.value.SequenceType[] resultArray = new net.sf.saxon.value.SequenceType[((List)argTypes).size()];
				resultArray = (SequenceType[])((List)argTypes).toArray(resultArray);
				return new net.sf.saxon.type.SpecificFunctionType(resultArray, resultType);
			}
			else
			{
				// An empty argument list with no "as" is the old general form and is rejected in
				// favour of "function(*)".
				if (((List)argTypes).isEmpty())
				{
					p.grumble("function() is no longer allowed for a general function type: must be function(*)");
					return null;
				}
				else
				{
					p.grumble("Result type must be given if an argument type is given: expected 'as (type)'");
					return null;
				}
			}
		}

		/// <summary>Curry an expression using the syntax populated with "?" markers</summary>
		/// <param name="functionExp">the function to be curried</param>
		/// <param name="args">the arguments from which to create the curried function, with null in place of the placemarkers</param>
		/// <param name="placeMarkers">indicates locations of the placemarkers within the argument list</param>
		/// <returns>an expression that returns the curried function as its value</returns>
		public static Expression curryFunction(Expression functionExp, Expression[] args, net.sf.saxon.z.IntSet placeMarkers)
		{
			// Each place-marker position is nulled, so any argument parsed there is discarded and
			// left open in the result.
			net.sf.saxon.z.IntIterator iter = placeMarkers.iterator();
			while (iter.hasNext())
			{
				args[iter.next()] = null;
			}
			return new PartialApply(functionExp, args);
		}

		/// <summary>Parse an inline function definition</summary>
		/// <param name="p">the parser</param>
		/// <param name="inlineFunctionStack">a stack holding a record of the outer range variables accessed within an
		/// inline function</param>
		/// <param name="annotations">a list containing any annotations defined in this inline function.</param>
		/// <returns>the resulting expression</returns>
		/// <exception cref="net.sf.saxon.trans.XPathException">if there is a syntax error</exception>
		public static Expression parseInlineFunction(XPathParser p, Stack inlineFunctionStack, List annotations)
		{
			// current token is "function"
			net.sf.saxon.expr.parser.Tokenizer t = p.getTokenizer();
			int startOffset = t.currentTokenStartOffset;
			InlineFunctionDetails details = new InlineFunctionDetails();
			// The enclosing range variables are saved here before being cleared, both so they can
			// be restored after the body and so references in the body can be resolved as captured
			// outer variables.
			details.outerVariables = new Stack();
			java.util.Iterator rangeVariables = ((Vector)p.getRangeVariables()).iterator();
			while (rangeVariables.hasNext())
			{
				details.outerVariables.push((LocalBinding)rangeVariables.next());
			}
			details.outerVariablesUsed = new java.util.ArrayList(4);
			details.implicitParams = new java.util.ArrayList(4);
			// The details are pushed before any parameter or body is parsed, so findRangeVariable
			// can record captures against this function while the body is read.
			inlineFunctionStack.push(details);
			// the range variables of the containing expression(s) are no longer in scope
			p.setRangeVariables(new Stack());
			p.nextToken();
			// read the "("
			// get the arguments
			java.util.HashSet argNames = new java.util.HashSet(8);
			java.util.ArrayList args = new java.util.ArrayList(8);
			SequenceType resultType = SequenceType.ANY_SEQUENCE;
			// Explicit parameters take slots 0 to n-1 in declaration order; implicit parameters
			// are appended after them.
			int slot = 0;
			while (t.currentToken != net.sf.saxon.expr.parser.Token.RPAR)
			{
				p.expect(net.sf.saxon.expr.parser.Token.DOLLAR);
				p.nextToken();
				p.expect(net.sf.saxon.expr.parser.Token.NAME);
				string argName = t.currentTokenValue;
				StructuredQName qName = p.makeStructuredQName(argName, string.Empty);
				// Names are compared as expanded QNames, so two prefixes bound to the same
				// namespace with the same local part count as duplicates.
				if (argNames.contains(qName))
				{
					p.grumble("Duplicate parameter name " + net.sf.saxon.trans.Err.wrap(t.currentTokenValue, net.sf.saxon.trans.Err.VARIABLE), "XQST0039");
				}
				argNames.add(qName);
				// reads the token after the variable name, which should be 'as' or ',' or ')'
				SequenceType type = SequenceType.ANY_SEQUENCE;
				p.nextToken();
				if (t.currentToken == net.sf.saxon.expr.parser.Token.AS)
				{
					p.nextToken();
					type = p.parseSequenceType();
				}
				net.sf.saxon.expr.instruct.UserFunctionParameter param = new net.sf.saxon.expr.instruct.UserFunctionParameter();
				param.setRequiredType(type);
				param.setVariableQName(qName);
				param.setSlotNumber(slot++);
				args.add(param);
				// Declared as a range variable so references in the body resolve to the parameter
				// itself rather than to an outer variable.
				p.declareRangeVariable(param);
				// now the ',' or ')'
				if (t.currentToken == net.sf.saxon.expr.parser.Token.RPAR)
				{
					break;
				}
				else
				{
					if (t.currentToken == net.sf.saxon.expr.parser.Token.COMMA)
					{
						p.nextToken();
					}
					else
					{
						p.grumble("Expected ',' or ')' after function argument, found '" + net.sf.saxon.expr.parser.Token.tokens[t.currentToken] + '\'');
					}
				}
			}
			// After ")" the next word may be "as", so the tokenizer must read a bare name instead
			// of treating it as an operator or an element name.
			t.setState(net.sf.saxon.expr.parser.Tokenizer.BARE_NAME_STATE);
			p.nextToken();
			if (t.currentToken == net.sf.saxon.expr.parser.Token.AS)
			{
				t.setState(net.sf.saxon.expr.parser.Tokenizer.SEQUENCE_TYPE_STATE);
				p.nextToken();
				// return type
				resultType = p.parseSequenceType();
			}
			// Expects the token that opens the function body.
			p.expect(59);
			t.setState(net.sf.saxon.expr.parser.Tokenizer.DEFAULT_STATE);
			p.nextToken();
			Expression body;
			// An empty body "{}" is accepted only when XPath 3.1 syntax is allowed, and it returns
			// the empty sequence.
			if (t.currentToken == net.sf.saxon.expr.parser.Token.RCURLY && p.isAllowXPath31Syntax())
			{
				t.lookAhead();
				p.nextToken();
				body = Literal.makeEmptySequence();
			}
			else
			{
				body = p.parseExpression();
				p.expect(net.sf.saxon.expr.parser.Token.RCURLY);
				t.lookAhead();
				// incomplete read - for internal namespaces after "}"
				p.nextToken();
			}
			body.setRetainedStaticContext(p.getStaticContext().makeRetainedStaticContext());
			// Each parameter was declared once, so undeclaring this many removes exactly this
			// function's parameters.
			int numberOfArgs = argNames.size();
			for (int i = 0; i < numberOfArgs; i++)
			{
				p.undeclareRangeVariable();
			}
			// reinstate those masked by any outer function which encloses this one
			List implicitArgs = details.implicitParams;
			// If there are outer variables referenced in the function, turn the closure into an ExpressionClosureFunction.
			// This additional step is necessary at the moment to handle the XQuery 1.0 hoisting behaviour
			if (!implicitArgs.isEmpty())
			{
				int usedVariables = implicitArgs.size();
				UserFunction fn = new UserFunction();
				fn.setPackageData(p.getStaticContext().getPackageData());
				fn.setBody(body);
				fn.setAnnotations(annotations);
				// For example, two declared parameters and one captured variable give three
				// parameters, in slots 0, 1 and 2.
				int totalArgs = args.size() + usedVariables;
				UserFunctionParameter[] allArgs = new UserFunctionParameter[totalArgs];
				for (int i = 0; i < args.size(); i++)
				{
					allArgs[i] = (UserFunctionParameter)args.get(i);
				}
				int k = args.size();
				java.util.Iterator implicitIter = implicitArgs.iterator();
				while (implicitIter.hasNext())
				{
					allArgs[k++] = (UserFunctionParameter)implicitIter.next();
				}
				fn.setParameterDefinitions(allArgs);
				fn.setResultType(resultType);
				SlotManager stackFrameMap = p.getStaticContext().getConfiguration().makeSlotManager();
				// Slots are reallocated through the SlotManager so that the explicit and implicit
				// parameters together occupy the first totalArgs slots, in order.
				for (int i = 0; i < totalArgs; i++)
				{
					int nextSlot = stackFrameMap.allocateSlotNumber(allArgs[i].getVariableQName());
					allArgs[i].setSlotNumber(nextSlot);
				}
				// Local variables inside the body are placed after the parameter slots.
				ExpressionTool.allocateSlots(body, totalArgs, stackFrameMap);
				fn.setStackFrameMap(stackFrameMap);
				InlineFunction inlineFunction = new InlineFunction(fn);
				FunctionLiteral closure = new FunctionLiteral(inlineFunction);
				p.setLocation(closure, startOffset);
				// at run-time, we will need to supply values for the implicit arguments (outer values used in the function)
				net.sf.saxon.expr.Expression[] partialArgs = new Expression[totalArgs];
				// Null entries mark the declared parameters as still open, so the partial
				// application keeps the function's declared arity.
				for (int i = 0; i < numberOfArgs; i++)
				{
					partialArgs[i] = null;
				}
				for (int i = 0; i < implicitArgs.size(); i++)
				{
					UserFunctionParameter uses = (UserFunctionParameter)implicitArgs.get(i);
					// if this is a binding of an XSLT variable, there is not actually a physical variable. So we create a dummy variable.
					LocalBinding binding = (LocalBinding)details.outerVariablesUsed.get(i);
					LocalVariableReference reference;
					if (binding is TemporaryXSLTVariableBinding)
					{
						reference = new LocalVariableReference(binding);
						((TemporaryXSLTVariableBinding)binding).declaration.registerReference(reference);
					}
					else
					{
						reference = new LocalVariableReference(binding);
					}
					reference.setStaticType(binding.getRequiredType(), null, 0);
					// The implicit parameter takes the declared type of the outer binding, so the
					// function signature matches the value passed in.
					uses.setRequiredType(binding.getRequiredType());
					partialArgs[i + numberOfArgs] = reference;
				}
				Expression result = new PartialApply(closure, partialArgs);
				p.setLocation(result, startOffset);
				// The outer range variables are restored and this function's record is popped only
				// after the closure is built; the same order is kept in both branches.
				p.setRangeVariables(details.outerVariables);
				inlineFunctionStack.pop();
				return result;
			}
			else
			{
				// there are no free variables in the function body.
				// we can therefore construct a closure now, using the original
				// function definition, without any need to bind variables.
				UserFunction fn = new UserFunction();
				fn.setPackageData(p.getStaticContext().getPackageData());
				fn.setBody(body);
				fn.setAnnotations(annotations);
				net.sf.saxon.expr.instruct.UserFunctionParameter[] paramArray = (UserFunctionParameter[])args.toArray(new UserFunctionParameter[args.size()]);
				fn.setParameterDefinitions(paramArray);
				fn.setResultType(resultType);
				net.sf.saxon.expr.instruct.SlotManager stackFrameMap = p.getStaticContext().getConfiguration().makeSlotManager();
				foreach (UserFunctionParameter param in paramArray)
				{
					stackFrameMap.allocateSlotNumber(param.getVariableQName());
				}
				// With no captures, the parameters keep their declared positions and the body's
				// locals start after them.
				net.sf.saxon.expr.parser.ExpressionTool.allocateSlots(body, args.size(), stackFrameMap);
				fn.setStackFrameMap(stackFrameMap);
				InlineFunction inlineFunction = new InlineFunction(fn);
				FunctionLiteral closure = new FunctionLiteral(inlineFunction);
				p.setLocation(closure, startOffset);
				p.setRangeVariables(details.outerVariables);
				inlineFunctionStack.pop();
				return closure;
			}
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public static Expression makeCurriedFunction(XPathParser parser, StaticContext env, int offset, StructuredQName name, net.sf.saxon.expr.Expression[] args, net.sf.saxon.z.IntSet placeMarkers)
		{
			net.sf.saxon.functions.FunctionLibrary lib = env.getFunctionLibrary();
			// The arity used for the lookup counts place markers as well, so "f(1, ?)" looks up f
			// with two arguments.
			SymbolicName symbolicName = new SymbolicName(158, name, args.Length);
			Function fitem = lib.getFunctionItem(symbolicName, env);
			if (fitem == null)
			{
				return parser.reportMissingFunction(offset, name, args);
			}
			Expression fitemExp = makeNamedFunctionReference(name, fitem);
			parser.setLocation(fitemExp, offset);
			return curryFunction(fitemExp, args, placeMarkers);
		}

		/// <summary>Search for a declaration of a range variable that is in scope, but not in the current function</summary>
		/// <param name="qName">the name of the range variable</param>
		/// <param name="inlineFunctionStack">the stack representing the inline functions that are inside the
		/// range variable of interest</param>
		/// <param name="env">the static context (needed only to determine the findOuterRangeVariable case)</param>
		/// <returns>the local binding that will implicitly bind the range variable within the inline function, if suich a variable
		/// exists. Returns null if not.</returns>
		public static LocalBinding findOuterRangeVariable(StructuredQName qName, Stack inlineFunctionStack, StaticContext env)
		{
			LocalBinding b = findOuterXPathRangeVariable(qName, inlineFunctionStack);
			if (b != null)
			{
				return b;
			}
			// XSLT local variables are not XPath range variables, so they never appear in
			// outerVariables and need their own lookup through the style element.
			if (env is ExpressionContext && !inlineFunctionStack.isEmpty())
			{
				// we are compiling an XSLT closure # the separation of concerns is unpleasing!
				b = findOuterXSLTVariable(qName, inlineFunctionStack, env);
			}
			return b;
		}

		private static Expression makeNamedFunctionReference(StructuredQName fName, Function fitem)
		{
			// User functions get a UserFunctionReference, except those in the XSLT namespace,
			// which are wrapped as plain function literals.
			if (fitem is UserFunction && !fName.hasURI(NamespaceConstant.XSLT))
			{
				return new UserFunctionReference((UserFunction)fitem);
			}
			else
			{
				return new com.weldelia.functions.hof.FunctionLiteral(fitem);
			}
		}

		/// <summary>Search for a declaration of a range variable that is in scope, but not in the current function</summary>
		/// <param name="qName">the name of the range variable</param>
		/// <param name="inlineFunctionStack">the stack representing the inline functions that are inside the
		/// range variable of interest</param>
		/// <returns>the local binding that will implicitly bind the range variable within the inline function, if suich a variable
		/// exists. Returns null if not.</returns>
		private static net.sf.saxon.expr.LocalBinding findOuterXPathRangeVariable(net.sf.saxon.om.StructuredQName qName, Stack inlineFunctionStack)
		{
			// we are within at least one inline function. Search for a function that has this
			// variable within its scope
			int level = inlineFunctionStack.size() - 1;
			while (level >= 0)
			{
				InlineFunctionDetails details = (InlineFunctionDetails)inlineFunctionStack.elementAt(level);
				Stack outerBindings = details.outerVariables;
				for (int v = outerBindings.size() - 1; v >= 0; v--)
				{
					object outerVar = outerBindings.elementAt(v);
					// Outer bindings are scanned from the top of the stack down, so the most
					// recently declared variable of a given name wins, matching normal shadowing.
					if (((LocalBinding)outerVar).getVariableQName().equals(qName))
					{
						// we need to allocate slots in every inline function between this one and the
						// one that bound the variable
						int j = level;
						// Every inline function from the level that sees the variable up to the
						// innermost one needs its own implicit parameter, because each closure can
						// only pass on values it has itself received as arguments.
						while (j <= inlineFunctionStack.size() - 1)
						{
							// allocate a slot in function j
							details = (InlineFunctionDetails)inlineFunctionStack.elementAt(j);
							bool duplicate = false;
							for (int jj = 0; jj < details.outerVariablesUsed.size(); jj++)
							{
								// Reference equality is used here: a match means this function
								// already captured the same binding, so its existing implicit
								// parameter is reused and the next level chains from that instead
								// of a new one.
								if (details.outerVariablesUsed.get(jj) == outerVar)
								{
									outerVar = details.implicitParams.get(jj);
									duplicate = true;
									break;
								}
							}
							if (!duplicate)
							{
								// outerVariablesUsed and implicitParams are appended together and
								// must stay index-aligned; parseInlineFunction pairs entry i of
								// one with entry i of the other when it builds the partial
								// application.
								details.outerVariablesUsed.add((LocalBinding)outerVar);
								UserFunctionParameter implicitParameter = new UserFunctionParameter();
								implicitParameter.setVariableQName(qName);
								implicitParameter.setRequiredType(((LocalBinding)outerVar).getRequiredType());
								details.implicitParams.add(implicitParameter);
								// The next inner function captures this new parameter rather than
								// the original binding, so each level binds to its immediate
								// parent.
								outerVar = implicitParameter;
							}
							j++;
						}
						// The binding returned is the implicit parameter of the innermost
						// function, which is what a reference in the body being parsed must
						// resolve to.
						return (LocalBinding)outerVar;
					}
				}
				// The variable may not be an outer variable at this level but already an implicit
				// parameter of it, captured earlier for another reference; if so it is threaded
				// inward from here.
				net.sf.saxon.expr.LocalBinding newBinding = bindParametersInNestedFunctions(qName, inlineFunctionStack, level);
				if (newBinding != null)
				{
					return newBinding;
				}
				level--;
			}
			return null;
		}

		private static net.sf.saxon.expr.LocalBinding findOuterXSLTVariable(net.sf.saxon.om.StructuredQName qName, Stack inlineFunctionStack, net.sf.saxon.expr.StaticContext env)
		{
			// this is an XSLT closure. There are no range variables defined in XPath. Need to allocate a slot for the variable reference
			// XPath 3.0 Note: inline function parameters must be handled separately
			net.sf.saxon.style.SourceBinding sourceBinding = ((net.sf.saxon.style.ExpressionContext)env).getStyleElement().bindLocalVariable(qName);
			if (sourceBinding != null)
			{
				// XSLT variables are outside every inline function, so the capture is recorded at
				// level 0, the outermost function, and then threaded inward.
				InlineFunctionDetails details = (InlineFunctionDetails)inlineFunctionStack.get(0);
				// does the variable already have a slot allocated?
				bool old = false;
				// Matching here is by name, unlike the XPath search, because each lookup creates a
				// fresh TemporaryXSLTVariableBinding and identity would never repeat.
				for (int jj = 0; jj < details.outerVariablesUsed.size(); jj++)
				{
					if (((LocalBinding)details.outerVariablesUsed.get(jj)).getVariableQName().equals(qName))
					{
						old = true;
						break;
					}
				}
				if (!old)
				{
					// The temporary binding stands in for the XSLT variable so the outer call site
					// can build a LocalVariableReference to it.
					details.outerVariablesUsed.add(new TemporaryXSLTVariableBinding(sourceBinding));
					UserFunctionParameter implicitParameter = new UserFunctionParameter();
					implicitParameter.setVariableQName(qName);
					implicitParameter.setRequiredType(sourceBinding.getInferredType(true));
					details.implicitParams.add(implicitParameter);
				}
				// search for the implicit parameter that was just added
				net.sf.saxon.expr.LocalBinding newBinding = bindParametersInNestedFunctions(qName, inlineFunctionStack, 0);
				if (newBinding != null)
				{
					return newBinding;
				}
			}
			return null;
		}

		/// <summary>Take an outer parameter and copy it to all inline functions nested within</summary>
		/// <param name="qName">the name of the parameter</param>
		/// <param name="inlineFunctionStack">the stack of nested inline functions</param>
		/// <param name="level">the level in the stack containing the parameter in scope</param>
		/// <returns>the rebound parameter in the innermost function nested within the given level</returns>
		private static net.sf.saxon.expr.LocalBinding bindParametersInNestedFunctions(net.sf.saxon.om.StructuredQName qName, Stack inlineFunctionStack, int level)
		{
			InlineFunctionDetails details = (InlineFunctionDetails)inlineFunctionStack.get(level);
			List parameters = details.implicitParams;
			for (java.util.Iterator iter2 = parameters.iterator(); iter2.hasNext(); )
			{
				UserFunctionParameter up = (UserFunctionParameter)iter2.next();
				if (up.getVariableQName().equals(qName))
				{
					// This variable is implicitly declared in this function; rebind the variable in all the nested functions
					object outer = up;
					// Starts one level below the given level, since that level already holds the parameter; each
					// deeper level receives a parameter bound to the one above it.
					for (int j = level + 1; j <= inlineFunctionStack.size() - 1; j++)
					{
						details = (InlineFunctionDetails)inlineFunctionStack.get(j);
						bool duplicate = false;
						for (int jj = 0; jj < details.outerVariablesUsed.size(); jj++)
						{
							if (details.outerVariablesUsed.get(jj) == up)
							{
								outer = details.implicitParams.get(jj);
								duplicate = true;
								break;
							}
						}
						if (!duplicate)
						{
							details.outerVariablesUsed.add(up);
							UserFunctionParameter implicitParameter = new UserFunctionParameter();
							implicitParameter.setVariableQName(qName);
							implicitParameter.setRequiredType(up.getRequiredType());
							details.implicitParams.add(implicitParameter);
							outer = implicitParameter;
						}
					}
					// outer is initialised to the matching parameter, so when d is already the
					// innermost level that parameter itself is returned.
					if (outer != null)
					{
						return (LocalBinding)outer;
					}
				}
			}
			return null;
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		protected internal override Expression parseNamedFunctionReference()
		{
			checkLanguageVersion30();
			checkHofFeature();
			return parseNamedFunctionReference(this);
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		protected internal override ItemType parseFunctionItemType()
		{
			checkLanguageVersion30();
			checkHofFeature();
			return parseFunctionItemType(this);
		}

		/// <summary>Parse an argument in a function call - which in XPath 3.0 also allows "?".</summary>
		/// <returns>the resulting subexpression</returns>
		/// <exception cref="net.sf.saxon.trans.XPathException">if a static error is encountered</exception>
		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override Expression parseFunctionArgument()
		{
			// "?" is a placeholder only when it is followed directly by "," or ")"; otherwise it
			// is parsed as an ordinary argument.
			if (t.currentToken == net.sf.saxon.expr.parser.Token.QMARK)
			{
				checkLanguageVersion30();
				int next = t.peekAhead();
				if (next == net.sf.saxon.expr.parser.Token.COMMA || next == net.sf.saxon.expr.parser.Token.RPAR)
				{
					// argument placeholder
					nextToken();
					// A null argument marks the placeholder position for the caller.
					return null;
				}
			}
			// otherwise fall through
			return base.parseFunctionArgument();
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		protected internal override Expression parseInlineFunction(List annotations)
		{
			checkLanguageVersion30();
			checkHofFeature();
			return parseInlineFunction(this, inlineFunctionStack, annotations);
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		protected internal override Expression makeCurriedFunction(int offset, StructuredQName name, Expression[] args, net.sf.saxon.z.IntSet placeMarkers)
		{
			checkHofFeature();
			return makeCurriedFunction(this, env, offset, name, args, placeMarkers);
		}

		protected internal override LocalBinding findRangeVariable(StructuredQName qName)
		{
			// Variables in the current scope are searched first; only names not found there are
			// treated as captured from outside an inline function.
			LocalBinding binding = base.findRangeVariable(qName);
			if (binding != null)
			{
				return binding;
			}
			return findOuterRangeVariable(qName, inlineFunctionStack, env);
		}

		protected internal override Expression createDynamicCurriedFunction(Expression functionItem, java.util.ArrayList args, net.sf.saxon.z.IntSet placeMarkers)
		{
			Expression[] finalArgs = new Expression[args.size()];
			args.toArray(finalArgs);
			Expression cObject = curryFunction(functionItem, finalArgs, placeMarkers);
			// The location is taken from the current token, which is the one that follows the
			// argument list.
			setLocation(cObject, t.currentTokenStartOffset);
			return cObject;
		}

		public class InlineFunctionDetails : java.lang.Object
		{
			/// <summary>Original range variables for inline functions</summary>
			internal Stack outerVariables;

			/// <summary>Outer variables accessed by an inline function</summary>
			internal List outerVariablesUsed;

			/// <summary>Implicit parameters for each inline function</summary>
			internal List implicitParams;

			public InlineFunctionDetails()
			{
			}
		}

		/// <summary>
		/// This variable is needed if an expression containing an inner function references a variable in XSLT scope # it
		/// creates a dummy binding to be used when the variable is presented as an argument to the partially-applied function
		/// </summary>
		public class TemporaryXSLTVariableBinding : java.lang.Object, LocalBinding, Binding
		{
			internal net.sf.saxon.style.SourceBinding declaration;

			public TemporaryXSLTVariableBinding(net.sf.saxon.style.SourceBinding decl)
			{
				declaration = decl;
			}

			public virtual net.sf.saxon.value.SequenceType getRequiredType()
			{
				// The type is the inferred type of the XSLT declaration, so it matches the
				// implicit parameter created for the same variable.
				return declaration.getInferredType(true);
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"/>
			public virtual net.sf.saxon.om.Sequence evaluateVariable(net.sf.saxon.expr.XPathContext context)
			{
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

			public virtual StructuredQName getVariableQName()
			{
				return declaration.getVariableQName();
			}

			public virtual void addReference(VariableReference @ref, bool isLoopingReference)
			{
			}

			public virtual net.sf.saxon.value.IntegerValue[] getIntegerBoundsForVariable()
			{
				return null;
			}
		}
	}
}
