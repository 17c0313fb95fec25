/*
 * Extends the Saxon XPath parser with higher-order-function syntax: named function references
 * (name#arity), inline and simple inline functions, partial application with argument place
 * markers, function item types, and extended item types (type aliases, tuple and union types). It
 * also checks the types in XQuery external function declarations. Inline functions are parsed
 * inside a stack of InlineFunctionDetails, one entry per nesting level. While a body is parsed,
 * the parser's range variables are cleared, so a reference to an outer variable reaches
 * findOuterRangeVariable, which turns that variable into an implicit parameter on every level it
 * crosses. makeInlineFunctionValue then compiles the body into a UserFunction and, when anything
 * was captured, wraps it in a PartialApply that binds the implicit parameters to the outer
 * variables.
 */
using IKVM.Attributes;
using ikvm.@internal;
using java.lang;
using java.util;
using System.Runtime.CompilerServices;
using com.weldelia.functions.hof;
using com.weldelia.functions.registry;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.expr
{
	
	/// <summary>
	/// The only instance state is inlineFunctionStack. parseInlineFunction and
	/// parseSimpleInlineFunction push an entry before parsing a body and pop it after building the
	/// function value, so nested inline functions share one stack.
	/// </summary>
	public class HofParserExtension : net.sf.saxon.expr.parser.ParserExtension
	{
		/// <summary>
		/// Set once from the class's assertion status. When false, the catch block in
		/// parseNamedFunctionReference asserts that a QName was still produced.
		/// </summary>
		internal static bool assertionsDisabled;

		static HofParserExtension()
		{
			assertionsDisabled = !ClassLiteral<HofParserExtension>.Value.desiredAssertionStatus();
		}

        [LineNumberTable(new byte[]
		{
			159,
			186,
			8,
			171
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public HofParserExtension()
        {
            // Starts empty. Its depth equals the nesting depth of the inline functions being
            // parsed at any moment.
            this.inlineFunctionStack = new Stack();
        }
		
		[LineNumberTable(new byte[]
		{
			75,
			181,
			115,
			104,
			142
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static net.sf.saxon.expr.Expression makeNamedFunctionReference(net.sf.saxon.om.StructuredQName qName, net.sf.saxon.om.Function fi)
		{
			// A user function outside the XSLT namespace becomes a UserFunctionReference. A user
			// function in the XSLT namespace falls through to FunctionLiteral.
			if (fi is net.sf.saxon.expr.instruct.UserFunction && !qName.hasURI(NamespaceConstant.XSLT))
			{
				return new UserFunctionReference((net.sf.saxon.expr.instruct.UserFunction)fi);
			}
			// An item of the unresolved XQuery function type supplies its own reference expression
			// instead of being wrapped.
			if (fi is com.weldelia.functions.hof.UnresolvedXQueryFunctionItem)
			{
				return ((com.weldelia.functions.hof.UnresolvedXQueryFunctionItem)fi).getFunctionReference();
			}
			// Any other function item, such as a built-in system function, is embedded as a
			// constant literal.
			return new FunctionLiteral(fi);
		}
		
		[LineNumberTable(new byte[]
		{
			160,
			135,
			103,
			102,
			103,
			103,
			103,
			131,
			107,
			104,
			123,
			159,
			25,
			105,
			102,
			109,
			102,
			137,
			103,
			106,
			102,
			136,
			105,
			109,
			101,
			105,
			102,
			119,
			99,
			102,
			107,
			162,
			191,
			19,
			101,
			102,
			104,
			107,
			130
		})]
		[ThrowsAttribute(typeof(net.sf.saxon.trans.XPathException))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private net.sf.saxon.type.ItemType parseTupleType(net.sf.saxon.expr.parser.XPathParser p)
		{
			// The first nextToken steps past the token that parseExtendedItemType matched, leaving
			// the tokenizer on the first field name.
			net.sf.saxon.expr.parser.Tokenizer t = p.getTokenizer();
			p.nextToken();
			// names and types are parallel lists, where types[i] is the declared type of names[i].
			// Example: tuple(a, b? as xs:int, *) gives names [a, b], types [item()*, xs:int], the
			// set {b}, and extensible true.
			ArrayList names = new ArrayList(6);
			ArrayList types = new ArrayList(6);
			HashSet requiredNames = new HashSet(6);
			int extensible = 0;
			for (; ; )
			{
				p.expect(net.sf.saxon.expr.parser.Token.NAME);
				string tokenValue = t.currentTokenValue;
				// Field names must be NCNames, so a prefixed name such as p:x is reported.
				if (!NameChecker.isValidNCName(java.lang.CharSequence.Cast(tokenValue)))
				{
					p.grumble(new StringBuilder().append(Err.wrap(java.lang.CharSequence.Cast(tokenValue))).append(" is not a valid NCName").toString());
				}
				names.add(tokenValue);
				p.nextToken();
				// A "?" directly after the name adds that name to the set passed to TupleItemType
				// as its third argument.
				if (t.currentToken == net.sf.saxon.expr.parser.Token.QMARK)
				{
					p.nextToken();
					requiredNames.add(tokenValue);
				}
				net.sf.saxon.value.SequenceType type = net.sf.saxon.value.SequenceType.ANY_SEQUENCE;
				// Without the type-introducing token compared here, the field keeps the default
				// type ANY_SEQUENCE.
				if (t.currentToken == 75)
				{
					p.nextToken();
					type = p.parseSequenceType();
				}
				types.add(type);
				if (t.currentToken == net.sf.saxon.expr.parser.Token.RPAR)
				{
					break;
				}
				if (t.currentToken != net.sf.saxon.expr.parser.Token.COMMA)
				{
					p.grumble(new StringBuilder().append("Expected ',' or ')' after field in tuple type, found '").append(net.sf.saxon.expr.parser.Token.debugNames[t.currentToken]).append('\'').toString());
				}
				else
				{
					p.nextToken();
					// After a comma, either another field follows or a star does (in either token
					// form). The star marks the type extensible and must be followed at once by
					// ")".
					if (t.currentToken != net.sf.saxon.expr.parser.Token.STAR && t.currentToken != net.sf.saxon.expr.parser.Token.MULT)
					{
						continue;
					}
					extensible = 1;
					p.nextToken();
					p.expect(net.sf.saxon.expr.parser.Token.RPAR);
					break;
				}
			}
			// Consumes the closing parenthesis on both ways out of the loop.
			p.nextToken();
			if (names.isEmpty())
			{
				p.grumble("Tuple type must contain at least one field");
				return null;
			}
			return new net.sf.saxon.ma.map.TupleItemType(names, types, requiredNames, extensible != 0);
		}
		
		[LineNumberTable(new byte[]
		{
			160,
			189,
			151,
			103,
			102,
			167,
			107,
			127,
			4,
			106,
			105,
			144,
			159,
			16,
			102,
			109,
			98,
			105,
			136,
			191,
			19,
			101,
			102,
			115
		})]
		[ThrowsAttribute(typeof(net.sf.saxon.trans.XPathException))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual net.sf.saxon.type.ItemType parseUnionType(net.sf.saxon.expr.parser.XPathParser p)
		{
			// The configuration's licensed-feature check runs before any tokens of the union type
			// are consumed.
			p.getStaticContext().getConfiguration().checkLicensedFeature(1, "union types", -1);
			net.sf.saxon.expr.parser.Tokenizer t = p.getTokenizer();
			p.nextToken();
			// Member types are collected in declaration order. Example: union(xs:integer,
			// xs:string) yields two atomic members.
			ArrayList memberTypes = new ArrayList(6);
			object names;
			net.sf.saxon.om.StructuredQName name;
			net.sf.saxon.type.ItemType type;
			for (; ; )
			{
				p.expect(net.sf.saxon.expr.parser.Token.NAME);
				net.sf.saxon.om.QNameParser qp = p.getQNameParser();
				names = t.currentTokenValue;
				// Member names are full QNames resolved through the parser's QName parser, unlike
				// tuple field names, which must be NCNames.
				name = qp.parse(java.lang.CharSequence.Cast(names));
				type = p.getPlainType(name);
				if (type is net.sf.saxon.type.AtomicType)
				{
					memberTypes.add((net.sf.saxon.type.AtomicType)type);
				}
				else
				{
					// The message can still use currentTokenValue because nextToken has not yet
					// moved past the member name.
					p.grumble(new StringBuilder().append("Type ").append(t.currentTokenValue).append(" exists, but is not atomic").toString());
				}
				p.nextToken();
				if (t.currentToken == net.sf.saxon.expr.parser.Token.RPAR)
				{
					break;
				}
				if (t.currentToken != net.sf.saxon.expr.parser.Token.COMMA)
				{
					p.grumble(new StringBuilder().append("Expected ',' or ')' after member name in union type, found '").append(net.sf.saxon.expr.parser.Token.debugNames[t.currentToken]).append('\'').toString());
				}
				else
				{
					p.nextToken();
				}
			}
			p.nextToken();
			// The configuration builds the union type. If it returns null, the result falls back
			// to xs:anyAtomicType.
			net.sf.saxon.type.ItemType unionType = p.getStaticContext().getConfiguration().makeUserUnionType(memberTypes);
			net.sf.saxon.type.ItemType agg = unionType != null ? unionType : net.sf.saxon.type.BuiltInAtomicType.ANY_ATOMIC;
			return agg;
		}

        [LineNumberTable(new byte[]
		{
			160,
			88,
			103,
			141,
			107,
			102,
			107,
			127,
			3,
			110,
			100,
			159,
			16,
			102,
			99,
			156,
			106,
			156,
			138
		})]
		[ThrowsAttribute(typeof(net.sf.saxon.trans.XPathException))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.type.ItemType parseExtendedItemType(net.sf.saxon.expr.parser.XPathParser p)
		{
			// Dispatches on the current token. It returns null when the token starts none of the
			// extended forms, leaving the caller to handle that token.
			net.sf.saxon.expr.parser.Tokenizer t = p.getTokenizer();

			// Type-alias branch: the name after this token must already be declared in the static
			// context.
			if (t.currentToken == 48)
			{
				p.checkSyntaxExtensions("type alias");
				p.nextToken();
				p.expect(net.sf.saxon.expr.parser.Token.NAME);
				net.sf.saxon.om.QNameParser qp = p.getQNameParser();
				object tokenValue = t.currentTokenValue;
				net.sf.saxon.om.StructuredQName name = qp.parse(java.lang.CharSequence.Cast(tokenValue));
				net.sf.saxon.type.ItemType alias = p.getStaticContext().resolveTypeAlias(name);
				if (alias == null)
				{
					p.grumble(new StringBuilder().append("The type alias ~").append(name.getDisplayName()).append(" has not been defined").toString());
				}
				p.nextToken();
				return alias;
			}
			// tuple and union are recognised by the token's text, so both share the token kind
			// compared here.
			if (t.currentToken == 69 && java.lang.String.instancehelper_equals(t.currentTokenValue, "tuple"))
			{
				return this.parseTupleType(p);
			}
			if (t.currentToken == 69 && java.lang.String.instancehelper_equals(t.currentTokenValue, "union"))
			{
				return this.parseUnionType(p);
			}
			return null;
		}
		
		[LineNumberTable(new byte[]
		{
			161,
			128,
			135,
			102,
			127,
			21,
			113,
			104,
			103,
			104,
			134,
			205,
			108,
			115,
			199,
			104,
			108,
			105,
			107,
			105,
			109,
			50,
			168,
			104,
			127,
			1,
			109,
			98,
			104,
			114,
			105,
			115,
			12,
			232,
			69,
			108,
			104,
			136,
			105,
			104,
			38,
			168,
			113,
			112,
			148,
			105,
			105,
			149,
			137,
			112,
			110,
			233,
			52,
			235,
			78,
			139,
			165,
			115,
			136,
			114,
			121,
			47,
			200,
			112,
			104,
			168,
			205,
			150
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static net.sf.saxon.expr.Expression makeInlineFunctionValue(net.sf.saxon.expr.parser.XPathParser p, net.sf.saxon.query.AnnotationList annotations, HofParserExtension.InlineFunctionDetails details, java.util.List @params, net.sf.saxon.value.SequenceType resultType, net.sf.saxon.expr.Expression body)
		{
			// Counted before any implicit parameters are appended. This is the arity callers of
			// the resulting function see.
			int numberOfFormalArgs = @params.size();
			net.sf.saxon.expr.instruct.UserFunction userFunction = new net.sf.saxon.expr.instruct.UserFunction();
			// The anonymous function gets a QName whose local part is "f_" followed by the
			// function object's hash code.
			userFunction.setFunctionName(new net.sf.saxon.om.StructuredQName("anon", "http://ns.weldelia.com/anonymous-type", new StringBuilder().append("f_").append(java.lang.Object.instancehelper_hashCode(userFunction)).toString()));
			userFunction.setPackageData(p.getStaticContext().getPackageData());
			userFunction.setBody(body);
			userFunction.setAnnotations(annotations);
			userFunction.setResultType(resultType);
			userFunction.incrementReferenceCount();

			// Inside a stylesheet package the function gets a private component with defaulted
			// visibility. That component is added to the package only at the end, once the
			// parameters and slots are set.
			object pack = userFunction.getPackageData();
			if (pack is net.sf.saxon.style.StylesheetPackage)
			{
				net.sf.saxon.style.StylesheetPackage pkg = (net.sf.saxon.style.StylesheetPackage)pack;
				net.sf.saxon.expr.Component component = net.sf.saxon.expr.Component.makeComponent(userFunction, net.sf.saxon.trans.Visibility.PRIVATE, net.sf.saxon.trans.VisibilityProvenance.DEFAULTED, pkg, pkg);
				userFunction.setDeclaringComponent(component);
			}
			// implicitParams and details.outerVariablesUsed are parallel lists: implicitParams[k]
			// stands, inside the body, for outerVariablesUsed[k].
			java.util.List implicitParams = details.implicitParams;
			net.sf.saxon.expr.Expression expression;
			if (!implicitParams.isEmpty())
			{
				int numberOfImplicitParams = implicitParams.size();
				// Parameters are ordered formals first, then implicits. Example: function($a, $b)
				// that uses an outer $x gives allParams [$a, $b, $x'].
				int numberOfArgs = @params.size() + numberOfImplicitParams;
				net.sf.saxon.expr.instruct.UserFunctionParameter[] allParams = new net.sf.saxon.expr.instruct.UserFunctionParameter[numberOfArgs];
				for (int m = 0; m < @params.size(); m++)
				{
					allParams[m] = (net.sf.saxon.expr.instruct.UserFunctionParameter)@params.get(m);
				}
				int i = @params.size();
				java.util.Iterator tempIterator;
				for (tempIterator = implicitParams.iterator(); tempIterator.hasNext(); ++i)
				{
					net.sf.saxon.expr.instruct.UserFunctionParameter implicitParam = (net.sf.saxon.expr.instruct.UserFunctionParameter)tempIterator.next();
					allParams[i] = implicitParam;
				}
				userFunction.setParameterDefinitions(allParams);
				net.sf.saxon.expr.instruct.SlotManager slotManager = p.getStaticContext().getConfiguration().makeSlotManager();
				for (int n = 0; n < numberOfArgs; n++)
				{
					// Slots are reassigned here in parameter order, replacing the numbers set
					// during parsing. In the example, $a, $b and $x' get slots 0, 1 and 2.
					int slotNumber = slotManager.allocateSlotNumber(allParams[n].getVariableQName());
					allParams[n].setSlotNumber(slotNumber);
				}
				// Variables local to the body are numbered after the numberOfArgs parameter slots,
				// so they start at 3 in the example.
				net.sf.saxon.expr.parser.ExpressionTool.allocateSlots(body, numberOfArgs, slotManager);
				userFunction.setStackFrameMap(slotManager);
				// The reference covers the full parameter list, formals plus implicits.
				net.sf.saxon.expr.Expression functionReference = new UserFunctionReference(userFunction);
				net.sf.saxon.expr.Expression[] staticArgs = new net.sf.saxon.expr.Expression[numberOfArgs];
				// Formal positions are left null. In the example, staticArgs becomes [null, null,
				// reference to $x].
				for (int k = 0; k < numberOfFormalArgs; k++)
				{
					staticArgs[k] = null;
				}
				for (int k = 0; k < details.implicitParams.size(); k++)
				{
					net.sf.saxon.expr.instruct.UserFunctionParameter param = (net.sf.saxon.expr.instruct.UserFunctionParameter)details.implicitParams.get(k);
					net.sf.saxon.expr.LocalBinding binding = (net.sf.saxon.expr.LocalBinding)details.outerVariablesUsed.get(k);
					net.sf.saxon.expr.LocalVariableReference arg;
					// For an XSLT variable, the new reference is also registered with the
					// variable's declaration, because the TemporaryXSLTVariableBinding ignores
					// addReference.
					if (binding is HofParserExtension.TemporaryXSLTVariableBinding)
					{
						arg = new net.sf.saxon.expr.LocalVariableReference(binding);
						((HofParserExtension.TemporaryXSLTVariableBinding)binding).declaration.registerReference(arg);
					}
					else
					{
						arg = new net.sf.saxon.expr.LocalVariableReference(binding);
					}
					// The reference and the matching implicit parameter both take the outer
					// binding's required type.
					arg.setStaticType(binding.getRequiredType(), null, 0);
					param.setRequiredType(binding.getRequiredType());
					staticArgs[k + numberOfFormalArgs] = arg;
				}
				expression = new com.weldelia.functions.hof.PartialApply(functionReference, staticArgs);
			}
			else
			{
				// With no captured variables, the UserFunctionReference itself is the result. Its
				// parameters take the first slots in declaration order.
				net.sf.saxon.expr.instruct.UserFunctionParameter[] paramArray = (net.sf.saxon.expr.instruct.UserFunctionParameter[])@params.toArray(new net.sf.saxon.expr.instruct.UserFunctionParameter[0]);
				userFunction.setParameterDefinitions(paramArray);
				net.sf.saxon.expr.instruct.SlotManager slotManager = p.getStaticContext().getConfiguration().makeSlotManager();
				foreach (net.sf.saxon.expr.instruct.UserFunctionParameter param in paramArray)
				{
					slotManager.allocateSlotNumber(param.getVariableQName());
				}
				net.sf.saxon.expr.parser.ExpressionTool.allocateSlots(body, @params.size(), slotManager);
				userFunction.setStackFrameMap(slotManager);
				expression = new UserFunctionReference(userFunction);
			}

			if (userFunction.getPackageData() is net.sf.saxon.style.StylesheetPackage)
			{
				((net.sf.saxon.style.StylesheetPackage)userFunction.getPackageData()).addComponent(userFunction.getDeclaringComponent());
			}
			return expression;
		}
		
		[LineNumberTable(new byte[]
		{
			162,
			43,
			103,
			104,
			139
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static net.sf.saxon.expr.Expression curryFunction(net.sf.saxon.expr.Expression functionExp, net.sf.saxon.expr.Expression[] args, net.sf.saxon.z.IntSet placeMarkers)
		{
			// Mutates the caller's array: every index in placeMarkers is overwritten with null.
			// Example: f(1, ?, 3) with placeMarkers {1} gives [1, null, 3], leaving only the
			// second position open.
			net.sf.saxon.z.IntIterator tempIterator;
			for (tempIterator = placeMarkers.iterator(); tempIterator.hasNext(); )
			{
				int i = tempIterator.next();
				args[i] = null;
			}
			net.sf.saxon.expr.Expression expression = new PartialApply(functionExp, args);
			return expression;
		}
		
		[LineNumberTable(new byte[]
		{
			162,
			81,
			104,
			99,
			162,
			112,
			137
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static net.sf.saxon.expr.LocalBinding findOuterRangeVariable(net.sf.saxon.om.StructuredQName qName, Stack inlineFunctionStack, net.sf.saxon.expr.StaticContext env)
		{
			// Enclosing inline functions' XPath range variables are searched first. The XSLT
			// lookup runs only in an XSLT expression context and only while at least one inline
			// function is being parsed. The result is null when neither search finds the name.
			net.sf.saxon.expr.LocalBinding binding = HofParserExtension.findOuterXPathRangeVariable(qName, inlineFunctionStack);
			if (binding != null)
			{
				return binding;
			}
			if (env is net.sf.saxon.style.ExpressionContext && !((java.util.Vector)inlineFunctionStack).isEmpty())
			{
				binding = HofParserExtension.findOuterXSLTVariable(qName, inlineFunctionStack, env);
			}
			return binding;
		}
		
		[LineNumberTable(new byte[]
		{
			162,
			100,
			112,
			109,
			103,
			112,
			110,
			119,
			114,
			110,
			99,
			116,
			145,
			116,
			99,
			226,
			59,
			232,
			72,
			132,
			110,
			103,
			104,
			127,
			2,
			110,
			228,
			46,
			235,
			85,
			246,
			40,
			233,
			91,
			106,
			100,
			227,
			32,
			233,
			99
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static net.sf.saxon.expr.LocalBinding findOuterXPathRangeVariable(net.sf.saxon.om.StructuredQName name, Stack inlineFunctionStack)
		{
			// Walks from the innermost inline function (top of the stack) outward. The
			// outerVariables of level L are the range variables that were in scope where function
			// L began.
			for (int level = ((java.util.Vector)inlineFunctionStack).size() - 1; level >= 0; level--)
			{
				HofParserExtension.InlineFunctionDetails details = (HofParserExtension.InlineFunctionDetails)((java.util.Vector)inlineFunctionStack).get(level);
				object outerVariables = details.outerVariables;
				for (int i = ((java.util.Vector)outerVariables).size() - 1; i >= 0; i += -1)
				{
					object binding = (net.sf.saxon.expr.LocalBinding)((java.util.Vector)outerVariables).elementAt(i);
					// When the name is found at level L, the binding is threaded inward through
					// every level from L to the innermost. Each level captures the previous
					// level's binding as an implicit parameter. Example: with let $x and the body
					// function A { function B { $x } }, the stack is [A, B]; A gets $x' for $x, B
					// gets $x'' for $x', and $x'' is returned.
					if (((net.sf.saxon.expr.LocalBinding)binding).getVariableQName().equals(name))
					{
						for (int n = level; n <= ((java.util.Vector)inlineFunctionStack).size() - 1; n++)
						{
							HofParserExtension.InlineFunctionDetails inner = (HofParserExtension.InlineFunctionDetails)((java.util.Vector)inlineFunctionStack).get(n);
							bool found = false;
							for (int j = 0; j < inner.outerVariablesUsed.size(); j++)
							{
								// Matching is by object identity, so repeated references to the
								// same binding at one level reuse a single implicit parameter.
								if (inner.outerVariablesUsed.get(j) == binding)
								{
									binding = (net.sf.saxon.expr.LocalBinding)inner.implicitParams.get(j);
									found = true;
									break;
								}
							}
							if (!found)
							{
								inner.outerVariablesUsed.add(binding);
								net.sf.saxon.expr.instruct.UserFunctionParameter param = new net.sf.saxon.expr.instruct.UserFunctionParameter();
								param.setVariableQName(name);
								param.setRequiredType(((net.sf.saxon.expr.Binding)binding).getRequiredType());
								inner.implicitParams.add(param);
								binding = param;
							}
						}
						return (net.sf.saxon.expr.LocalBinding)binding;
					}
				}
				// If the name is not among this level's outer variables, it may already be an
				// implicit parameter here. In that case that parameter is threaded inward before
				// the search moves further out.
				net.sf.saxon.expr.LocalBinding nestedBinding = HofParserExtension.bindParametersInNestedFunctions(name, inlineFunctionStack, level);
				if (nestedBinding != null)
				{
					return nestedBinding;
				}
			}
			return null;
		}
		
		[LineNumberTable(new byte[]
		{
			162,
			200,
			114,
			102,
			141,
			98,
			112,
			158,
			98,
			226,
			60,
			230,
			71,
			131,
			114,
			103,
			104,
			110,
			206,
			106,
			100,
			163
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static net.sf.saxon.expr.LocalBinding findOuterXSLTVariable(net.sf.saxon.om.StructuredQName name, Stack inlineFunctionStack, net.sf.saxon.expr.StaticContext env)
		{
			// Resolves the name through the local variable binding of the XSLT element that holds
			// the expression.
			net.sf.saxon.style.SourceBinding binding = ((net.sf.saxon.style.ExpressionContext)env).getStyleElement().bindLocalVariable(name);
			if (binding != null)
			{
				// The XSLT variable is captured at level 0, the outermost inline function.
				// Deduplication here compares names, not binding objects.
				HofParserExtension.InlineFunctionDetails details = (HofParserExtension.InlineFunctionDetails)((java.util.Vector)inlineFunctionStack).get(0);
				bool found = false;
				for (int i = 0; i < details.outerVariablesUsed.size(); i++)
				{
					if (((net.sf.saxon.expr.LocalBinding)details.outerVariablesUsed.get(i)).getVariableQName().equals(name))
					{
						found = true;
						break;
					}
				}
				if (!found)
				{
					// The SourceBinding is wrapped so it can sit in outerVariablesUsed beside
					// LocalBindings. The implicit parameter takes the declaration's inferred type.
					details.outerVariablesUsed.add(new HofParserExtension.TemporaryXSLTVariableBinding(binding));
					net.sf.saxon.expr.instruct.UserFunctionParameter param = new net.sf.saxon.expr.instruct.UserFunctionParameter();
					param.setVariableQName(name);
					param.setRequiredType(binding.getInferredType(true));
					details.implicitParams.add(param);
				}
				// Threads level 0's implicit parameter with this name into the nested levels and
				// returns what bindParametersInNestedFunctions yields.
				net.sf.saxon.expr.LocalBinding innerBinding = HofParserExtension.bindParametersInNestedFunctions(name, inlineFunctionStack, 0);
				if (innerBinding != null)
				{
					return innerBinding;
				}
			}
			return null;
		}
		
		[LineNumberTable(new byte[]
		{
			162,
			153,
			109,
			103,
			126,
			209,
			99,
			116,
			110,
			99,
			116,
			144,
			116,
			99,
			226,
			59,
			232,
			72,
			132,
			109,
			103,
			104,
			109,
			110,
			228,
			46,
			235,
			85,
			100,
			182,
			101
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static net.sf.saxon.expr.LocalBinding bindParametersInNestedFunctions(net.sf.saxon.om.StructuredQName name, Stack inlineFunctionStack, int level)
		{
			// Looks for an implicit parameter already named name at the given level. Returns null
			// if there is none.
			HofParserExtension.InlineFunctionDetails details = (HofParserExtension.InlineFunctionDetails)((java.util.Vector)inlineFunctionStack).get(level);
			java.util.List implicitParams = details.implicitParams;
			java.util.Iterator tempIterator;
			for (tempIterator = implicitParams.iterator(); tempIterator.hasNext(); )
			{
				net.sf.saxon.expr.instruct.UserFunctionParameter param = (net.sf.saxon.expr.instruct.UserFunctionParameter)tempIterator.next();
				if (param.getVariableQName().equals(name))
				{
					object val = param;
					// For each deeper level, it looks for an entry in outerVariablesUsed that is
					// this level's param itself (by identity). If none exists, it adds one,
					// together with a new parameter of the same name and type. The parameter found
					// or made at the innermost level is returned.
					for (int i = level + 1; i <= ((java.util.Vector)inlineFunctionStack).size() - 1; i++)
					{
						details = (HofParserExtension.InlineFunctionDetails)((java.util.Vector)inlineFunctionStack).get(i);
						bool found = false;
						for (int j = 0; j < details.outerVariablesUsed.size(); j++)
						{
							if (details.outerVariablesUsed.get(j) == param)
							{
								val = (net.sf.saxon.expr.LocalBinding)details.implicitParams.get(j);
								found = true;
								break;
							}
						}
						if (!found)
						{
							details.outerVariablesUsed.add(param);
							net.sf.saxon.expr.instruct.UserFunctionParameter nestedParam = new net.sf.saxon.expr.instruct.UserFunctionParameter();
							nestedParam.setVariableQName(name);
							nestedParam.setRequiredType(param.getRequiredType());
							details.implicitParams.add(nestedParam);
							val = nestedParam;
						}
					}
					return (net.sf.saxon.expr.LocalBinding)val;
				}
			}
			return null;
		}
		
		[LineNumberTable(new byte[]
		{
			8,
			103,
			103,
			135,
			199,
			102,
			107,
			109,
			105,
			139,
			124,
			144,
			106,
			102,
			131,
			145,
			127,
			1,
			115,
			110,
			255,
			37,
			70,
			226,
			61,
			98,
			116,
			182,
			131,
			104,
			107,
			108,
			100,
			223,
			60,
			2,
			98,
			243,
			70,
			125,
			110,
			179,
			114,
			109,
			127,
			2,
			43,
			230,
			69,
			107,
			105
		})]
		[ThrowsAttribute(typeof(net.sf.saxon.trans.XPathException))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.expr.Expression parseNamedFunctionReference(net.sf.saxon.expr.parser.XPathParser p)
		{
			// Entered with the function name as the current token. Its text and start offset are
			// saved before moving on to the arity number.
			net.sf.saxon.expr.parser.Tokenizer t = p.getTokenizer();
			string nameString = t.currentTokenValue;
			int startOffset = t.currentTokenStartOffset;
			net.sf.saxon.expr.StaticContext env = p.getStaticContext();
			p.nextToken();
			p.expect(net.sf.saxon.expr.parser.Token.NUMBER);
			net.sf.saxon.value.NumericValue numberPartOfName = net.sf.saxon.value.NumericValue.parseNumber(t.currentTokenValue);
			if (!(numberPartOfName is net.sf.saxon.value.IntegerValue))
			{
				p.grumble("Number following '#' must be an integer");
			}
			// The arity must lie between 0 and 2147483647 (the int range); anything else is
			// reported with FOAR0002.
			if (numberPartOfName.compareTo(0L) < 0 || numberPartOfName.compareTo(2147483647L) > 0)
			{
				p.grumble("Number following '#' is out of range", "FOAR0002");
			}
			int arity = (int)numberPartOfName.longValue();
			p.nextToken();
			net.sf.saxon.om.StructuredQName qName = null;
			// Unprefixed names resolve in the static context's default function namespace.
			p.getQNameParser().setDefaultNamespace(env.getDefaultFunctionNamespace());
			try
			{
				net.sf.saxon.om.QNameParser qp = p.getQNameParser();
				object tokenValue = nameString;
				qName = qp.parse(java.lang.CharSequence.Cast(tokenValue));
				if (java.lang.String.instancehelper_equals(qName.getPrefix(), "") && net.sf.saxon.expr.parser.XPathParser.isReservedFunctionName31(qName.getLocalPart()))
				{
					p.grumble(new StringBuilder().append("The unprefixed function name '").append(qName.getLocalPart()).append("' is reserved in XPath 3.1").toString());
				}
			}
			catch (net.sf.saxon.trans.XPathException err)
			{
				// A failed QName parse is reported through grumble with the error's own code.
				p.grumble(java.lang.Throwable.instancehelper_getMessage(err), err.getErrorCodeLocalPart());
				if (!HofParserExtension.assertionsDisabled && qName == null)
				{
					throw new java.lang.AssertionError();
				}
			}
			net.sf.saxon.om.Function fi = null;
			try
			{
				net.sf.saxon.functions.FunctionLibrary lib = env.getFunctionLibrary();
				net.sf.saxon.trans.SymbolicName.F sn = new net.sf.saxon.trans.SymbolicName.F(qName, arity);
				// Lookup is by name and arity together, so concat#2 and concat#3 are different
				// keys.
				fi = lib.getFunctionItem(sn, env);
				if (fi == null)
				{
					p.grumble(new StringBuilder().append("Function ").append(qName.getEQName()).append("#").append(arity).append(" not found").toString(), "XPST0017", startOffset);
				}
			}
			catch (net.sf.saxon.trans.XPathException err)
			{
				p.grumble(java.lang.Throwable.instancehelper_getMessage(err), "XPST0017", startOffset);
			}
			// An fn-namespace system function whose built-in entry has any property flag in the
			// tested mask is not turned into a literal. Instead the reference becomes a call to
			// function-lookup(QName, arity), so the lookup happens at evaluation.
			if (qName.hasURI(NamespaceConstant.FN) && fi is net.sf.saxon.functions.SystemFunction)
			{
				net.sf.saxon.functions.registry.BuiltInFunctionSet.Entry details = ((net.sf.saxon.functions.SystemFunction)fi).getDetails();
				if (details != null && (details.properties & 22588) != 0)
				{
					net.sf.saxon.functions.SystemFunction lookup = XPath31HOFunctionSet.getInstance().makeFunction("function-lookup", 2);
					lookup.setRetainedStaticContext(env.makeRetainedStaticContext());
					return lookup.makeFunctionCall(new net.sf.saxon.expr.Expression[]
					{
						net.sf.saxon.expr.Literal.makeLiteral(new QNameValue(qName, net.sf.saxon.type.BuiltInAtomicType.QNAME)),
						net.sf.saxon.expr.Literal.makeLiteral(net.sf.saxon.value.Int64Value.makeIntegerValue((long)arity))
					});
				}
			}
			// All other cases go through makeNamedFunctionReference, with the location set where
			// the name began.
			net.sf.saxon.expr.Expression expression = HofParserExtension.makeNamedFunctionReference(qName, fi);
			p.setLocation(expression, startOffset);
			return expression;
		}
		
		[LineNumberTable(new byte[]
		{
			97,
			103,
			102,
			167,
			151,
			102,
			107,
			102,
			104,
			136,
			169,
			112,
			103,
			104,
			109,
			98,
			105,
			136,
			191,
			19,
			101,
			102,
			106,
			102,
			103,
			109,
			111,
			108,
			104,
			107,
			130,
			107
		})]
		[ThrowsAttribute(typeof(net.sf.saxon.trans.XPathException))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.type.ItemType parseFunctionItemType(net.sf.saxon.expr.parser.XPathParser p, net.sf.saxon.query.AnnotationList annotations)
		{
			// Steps past the token that began the function type, onto either the first argument
			// type or "*".
			net.sf.saxon.expr.parser.Tokenizer t = p.getTokenizer();
			p.nextToken();
			ArrayList argTypes = new ArrayList(3);
			// function(*) has no argument or result types; any annotations are kept as assertions.
			if (t.currentToken == net.sf.saxon.expr.parser.Token.STAR || t.currentToken == net.sf.saxon.expr.parser.Token.MULT)
			{
				p.nextToken();
				p.expect(net.sf.saxon.expr.parser.Token.RPAR);
				p.nextToken();
				if (annotations.isEmpty())
				{
					return net.sf.saxon.type.AnyFunctionType.getInstance();
				}
				return new net.sf.saxon.type.AnyFunctionTypeWithAssertions(annotations);
			}
			else
			{
				// Otherwise argument types are read up to ")". A bare function() reaches the
				// checks below with argTypes empty.
				while (t.currentToken != net.sf.saxon.expr.parser.Token.RPAR)
				{
					net.sf.saxon.value.SequenceType st = p.parseSequenceType();
					argTypes.add(st);
					if (t.currentToken == net.sf.saxon.expr.parser.Token.RPAR)
					{
						break;
					}
					if (t.currentToken != net.sf.saxon.expr.parser.Token.COMMA)
					{
						p.grumble(new StringBuilder().append("Expected ',' or ')' after function argument type, found '").append(net.sf.saxon.expr.parser.Token.debugNames[t.currentToken]).append('\'').toString());
					}
					else
					{
						p.nextToken();
					}
				}
				p.nextToken();
				// An "as" clause is required. Example: function(xs:int) as xs:string gives a
				// SpecificFunctionType with one argument type.
				if (t.currentToken == net.sf.saxon.expr.parser.Token.AS)
				{
					p.nextToken();
					net.sf.saxon.value.SequenceType resultType = p.parseSequenceType();
					net.sf.saxon.value.SequenceType[] resultTypeArray = new net.sf.saxon.value.SequenceType[argTypes.size()];
					resultTypeArray = (net.sf.saxon.value.SequenceType[])argTypes.toArray(resultTypeArray);
					return new net.sf.saxon.type.SpecificFunctionType(resultTypeArray, resultType, annotations);
				}
				if (!argTypes.isEmpty())
				{
					p.grumble("Result type must be given if an argument type is given: expected 'as (type)'");
					return null;
				}
				p.grumble("function() is no longer allowed for a general function type: must be function(*)");
				return null;
			}
		}
		
		[LineNumberTable(new byte[]
		{
			160,
			120,
			103,
			104,
			112,
			107,
			113
		})]
		[ThrowsAttribute(typeof(net.sf.saxon.trans.XPathException))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.expr.Expression parseTildePattern(net.sf.saxon.expr.parser.XPathParser p)
		{
			// Builds .[. instance of T], where T is the extended item type at the current token,
			// so only context items of exactly one item of type T are kept.
			p.getTokenizer();
			net.sf.saxon.type.ItemType childType = this.parseExtendedItemType(p);
			net.sf.saxon.expr.InstanceOfExpression instanceOfChild = new net.sf.saxon.expr.InstanceOfExpression(new net.sf.saxon.expr.ContextItemExpression(), net.sf.saxon.value.SequenceType.makeSequenceType(childType, net.sf.saxon.expr.StaticProperty.EXACTLY_ONE));
			net.sf.saxon.expr.FilterExpression filterExpression = new net.sf.saxon.expr.FilterExpression(new net.sf.saxon.expr.ContextItemExpression(), instanceOfChild);
			return filterExpression;
		}
		
		public override net.sf.saxon.expr.Expression makeArgumentPlaceMarker(net.sf.saxon.expr.parser.XPathParser p)
		{
			return null;
		}
		
		[LineNumberTable(new byte[]
		{
			161,
			32,
			103,
			135,
			102,
			107,
			127,
			2,
			110,
			98,
			108,
			108,
			109,
			107,
			102,
			104,
			104,
			103,
			99,
			176,
			104,
			102,
			107,
			104,
			111,
			107,
			159,
			39,
			106,
			103,
			102,
			106,
			102,
			168,
			103,
			105,
			105,
			111,
			106,
			104,
			109,
			98,
			105,
			136,
			191,
			19,
			101,
			103,
			102,
			106,
			103,
			102,
			136,
			104,
			103,
			134,
			117,
			102,
			102,
			137,
			104,
			107,
			102,
			134,
			146,
			105,
			105,
			38,
			200,
			144,
			137,
			108,
			108
		})]
		[ThrowsAttribute(typeof(net.sf.saxon.trans.XPathException))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal override net.sf.saxon.expr.Expression parseInlineFunction(net.sf.saxon.expr.parser.XPathParser p, net.sf.saxon.query.AnnotationList annotations)
		{
			// Saved before any token is consumed, so the function value's location points at the
			// start of the inline function.
			net.sf.saxon.expr.parser.Tokenizer t = p.getTokenizer();
			int startOff = t.currentTokenStartOffset;
			HofParserExtension.InlineFunctionDetails details = new HofParserExtension.InlineFunctionDetails();
			details.outerVariables = new Stack();
			java.util.Iterator tempIterator;
			// Copies the current range variables into a new stack in the same order. This copy is
			// what outer-variable lookup searches and what is restored at the end.
			for (tempIterator = ((Stack)p.getRangeVariables()).iterator(); tempIterator.hasNext(); )
			{
				net.sf.saxon.expr.LocalBinding binding = (net.sf.saxon.expr.LocalBinding)tempIterator.next();
				details.outerVariables.push(binding);
			}
			details.outerVariablesUsed = new ArrayList(4);
			details.implicitParams = new ArrayList(4);
			// Pushed before the range variables are cleared, so any reference to an enclosing
			// variable reaches findOuterRangeVariable with this level on top.
			this.inlineFunctionStack.push(details);
			// With an empty range-variable stack, only this function's parameters and its
			// body-local variables are found directly.
			p.setRangeVariables(new Stack());
			p.nextToken();
			HashSet paramNames = new HashSet(8);
			ArrayList paramList = new ArrayList(8);
			net.sf.saxon.value.SequenceType resultType = net.sf.saxon.value.SequenceType.ANY_SEQUENCE;
			int slotNumber = 0;
			// Reads each "$name [as type]", separated by commas. Duplicate names are reported as
			// XQST0039, and slots 0, 1, ... follow declaration order.
			while (t.currentToken != net.sf.saxon.expr.parser.Token.RPAR)
			{
				p.expect(net.sf.saxon.expr.parser.Token.DOLLAR);
				p.nextToken();
				p.expect(net.sf.saxon.expr.parser.Token.NAME);
				string vname = t.currentTokenValue;
			    // Parameter names are built with an empty default namespace, so unprefixed ones
			    // have no namespace.
			    net.sf.saxon.om.StructuredQName argName = p.makeStructuredQName(vname, "");
				if (paramNames.contains(argName))
				{
					p.grumble(new StringBuilder().append("Duplicate parameter name ").append(Err.wrap(java.lang.CharSequence.Cast(t.currentTokenValue), 5)).toString(), "XQST0039");
				}
				paramNames.add(argName);
				net.sf.saxon.value.SequenceType paramType = net.sf.saxon.value.SequenceType.ANY_SEQUENCE;
				p.nextToken();
				if (t.currentToken == net.sf.saxon.expr.parser.Token.AS)
				{
					p.nextToken();
					paramType = p.parseSequenceType();
				}
				net.sf.saxon.expr.instruct.UserFunctionParameter param = new net.sf.saxon.expr.instruct.UserFunctionParameter();
				param.setRequiredType(paramType);
				param.setVariableQName(argName);
				param.setSlotNumber(slotNumber++);
				paramList.add(param);
				// Declaring the parameter lets the body refer to it as an ordinary range variable.
				p.declareRangeVariable(param);
				if (t.currentToken == net.sf.saxon.expr.parser.Token.RPAR)
				{
					break;
				}
				if (t.currentToken != net.sf.saxon.expr.parser.Token.COMMA)
				{
					p.grumble(new StringBuilder().append("Expected ',' or ')' after function argument, found '").append(net.sf.saxon.expr.parser.Token.debugNames[t.currentToken]).append('\'').toString());
				}
				else
				{
					p.nextToken();
				}
			}
			t.setState(1);
			p.nextToken();
			if (t.currentToken == net.sf.saxon.expr.parser.Token.AS)
			{
				t.setState(2);
				p.nextToken();
				resultType = p.parseSequenceType();
			}
			p.expect(59);
			t.setState(0);
			p.nextToken();
			net.sf.saxon.expr.Expression body;
			// An empty body {} is accepted only when XPath 3.1 syntax is allowed, and it becomes
			// the empty sequence.
			if (t.currentToken == net.sf.saxon.expr.parser.Token.RCURLY && p.isAllowXPath31Syntax())
			{
				t.lookAhead();
				p.nextToken();
                body = net.sf.saxon.expr.Literal.makeEmptySequence();
			}
			else
			{
				body = p.parseExpression();
				p.expect(net.sf.saxon.expr.parser.Token.RCURLY);
				t.lookAhead();
				p.nextToken();
			}
			net.sf.saxon.expr.parser.ExpressionTool.setDeepRetainedStaticContext(body, p.getStaticContext().makeRetainedStaticContext());
			// Undeclares one range variable per distinct parameter name, matching the declarations
			// made above.
			int numberOfFormalArgs = paramNames.size();
			for (int i = 0; i < numberOfFormalArgs; i++)
			{
				p.undeclareRangeVariable();
			}
			// Must run before the pop, because details still holds the implicit parameters
			// collected while the body was parsed.
			net.sf.saxon.expr.Expression closure = HofParserExtension.makeInlineFunctionValue(p, annotations, details, paramList, resultType, body);
			p.setLocation(closure, startOff);
			// Restores the saved range variables and then pops this level, reversing the setup
			// steps.
			p.setRangeVariables(details.outerVariables);
			this.inlineFunctionStack.pop();
			return closure;
		}

        [LineNumberTable(new byte[]
		{
			161,
			217,
			107,
			102,
			103,
			135,
			102,
			107,
			127,
			2,
			110,
			98,
			108,
			108,
			109,
			107,
			102,
			104,
			135,
			150,
			103,
			108,
			105,
			104,
			138,
			104,
			107,
			102,
			102,
			146,
			105,
			107,
			148,
			137,
			108,
			108
		})]
		[ThrowsAttribute(typeof(net.sf.saxon.trans.XPathException))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.expr.Expression parseSimpleInlineFunction(net.sf.saxon.expr.parser.XPathParser p)
		{
			p.checkSyntaxExtensions("simple inline function");
			p.checkHofFeature();
			net.sf.saxon.expr.parser.Tokenizer t = p.getTokenizer();
			int startOff = t.currentTokenStartOffset;
			HofParserExtension.InlineFunctionDetails details = new HofParserExtension.InlineFunctionDetails();
			details.outerVariables = new Stack();
			java.util.Iterator tempIterator;
			for (tempIterator = ((Stack)p.getRangeVariables()).iterator(); tempIterator.hasNext(); )
			{
				net.sf.saxon.expr.LocalBinding binding = (net.sf.saxon.expr.LocalBinding)tempIterator.next();
				details.outerVariables.push(binding);
			}
			details.outerVariablesUsed = new ArrayList(4);
			details.implicitParams = new ArrayList(4);
			this.inlineFunctionStack.push(details);
			p.setRangeVariables(new Stack());
			p.nextToken();
			ArrayList paramList = new ArrayList(8);
			net.sf.saxon.value.SequenceType resultType = net.sf.saxon.value.SequenceType.ANY_SEQUENCE;

            // The simple inline function has one formal parameter, named dot in the Saxon
            // namespace, typed as a single item, in slot 0.
            net.sf.saxon.om.StructuredQName dotName = new net.sf.saxon.om.StructuredQName("saxon", NamespaceConstant.SAXON, "dot");
			net.sf.saxon.expr.instruct.UserFunctionParameter dotParam = new net.sf.saxon.expr.instruct.UserFunctionParameter();
			dotParam.setRequiredType(net.sf.saxon.value.SequenceType.SINGLE_ITEM);
			dotParam.setVariableQName(dotName);
			dotParam.setSlotNumber(0);
			paramList.add(dotParam);

			// The body is read up to "}". dotParam is not declared as a range variable, so the
			// body cannot refer to it by name.
			net.sf.saxon.expr.Expression body = p.parseExpression();
			p.expect(net.sf.saxon.expr.parser.Token.RCURLY);
			t.lookAhead();
			p.nextToken();
			body.setRetainedStaticContext(p.getStaticContext().makeRetainedStaticContext());

			net.sf.saxon.expr.LocalVariableReference contextArg = new net.sf.saxon.expr.LocalVariableReference(dotParam);
			// The ForEach over the single-item parameter makes that item the context item for the
			// body. Example: applying the function to 5 evaluates the body with . equal to 5.
			net.sf.saxon.expr.instruct.ForEach @foreach = new net.sf.saxon.expr.instruct.ForEach(contextArg, body);

			// Passes no annotations, and the result type stays ANY_SEQUENCE.
			net.sf.saxon.expr.Expression closure = HofParserExtension.makeInlineFunctionValue(p, net.sf.saxon.query.AnnotationList.EMPTY, details, paramList, resultType, @foreach);
			p.setLocation(closure, startOff);
			p.setRangeVariables(details.outerVariables);
			this.inlineFunctionStack.pop();
			return closure;
		}
		
		[LineNumberTable(new byte[]
		{
			162,
			18,
			103,
			103,
			106,
			105,
			163,
			146,
			105,
			105
		})]
		[ThrowsAttribute(typeof(net.sf.saxon.trans.XPathException))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.expr.Expression makeCurriedFunction(net.sf.saxon.expr.parser.XPathParser parser, int offset, net.sf.saxon.om.StructuredQName name, net.sf.saxon.expr.Expression[] args, net.sf.saxon.z.IntSet placeMarkers)
		{
			net.sf.saxon.expr.StaticContext env = parser.getStaticContext();
			net.sf.saxon.functions.FunctionLibrary lib = env.getFunctionLibrary();
			// The arity counts every argument, including place markers, so f(?, 2) looks up f#2.
			net.sf.saxon.trans.SymbolicName.F sn = new net.sf.saxon.trans.SymbolicName.F(name, args.Length);
			net.sf.saxon.om.Function fi = lib.getFunctionItem(sn, env);
			if (fi == null)
			{
				return parser.reportMissingFunction(offset, name, args, new ArrayList());
			}
			// The reference is resolved the same way as for name#arity, then curryFunction nulls
			// the place-marker positions.
			net.sf.saxon.expr.Expression functionExp = HofParserExtension.makeNamedFunctionReference(name, fi);
			parser.setLocation(functionExp, offset);
			return HofParserExtension.curryFunction(functionExp, args, placeMarkers);
		}
		
		[LineNumberTable(688)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.expr.LocalBinding findOuterRangeVariable(net.sf.saxon.expr.parser.XPathParser p, net.sf.saxon.om.StructuredQName qName)
		{
			// Instance entry point used by the parser. It supplies this instance's stack and the
			// parser's static context to the static lookup.
			return HofParserExtension.findOuterRangeVariable(qName, this.inlineFunctionStack, p.getStaticContext());
		}
		
		[LineNumberTable(new byte[]
		{
			162,
			232,
			108,
			104,
			106,
			114
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.expr.Expression createDynamicCurriedFunction(net.sf.saxon.expr.parser.XPathParser p, net.sf.saxon.expr.Expression functionItem, ArrayList args, net.sf.saxon.z.IntSet placeMarkers)
		{
			// Copies the argument list into an array, which curryFunction then edits in place.
			net.sf.saxon.expr.Expression[] rargs = new net.sf.saxon.expr.Expression[args.size()];
			net.sf.saxon.expr.Expression[] array = (net.sf.saxon.expr.Expression[])args.toArray(rargs);
			net.sf.saxon.expr.Expression newArgs = HofParserExtension.curryFunction(functionItem, array, placeMarkers);
			// The location is the current token's offset at the time of the call.
			p.setLocation(newArgs, p.getTokenizer().currentTokenStartOffset);
			return newArgs;
		}
		
		[LineNumberTable(new byte[]
		{
			162,
			240,
			108,
			114,
			110,
			159,
			16,
			110,
			99,
			159,
			21,
			108,
			121,
			113,
			154,
			239,
			61,
			229,
			70,
			112,
			127,
			0,
			127,
			3,
			157,
			242,
			61,
			5,
			235,
			73
		})]
		[ThrowsAttribute(typeof(net.sf.saxon.trans.XPathException))]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void handleExternalFunctionDeclaration(net.sf.saxon.query.XQueryParser p, net.sf.saxon.query.XQueryFunction func)
		{
			// The static context is cast to QueryModule, so this applies only to parsers whose
			// context is a query module.
			net.sf.saxon.query.QueryModule env = (net.sf.saxon.query.QueryModule)p.getStaticContext();
			net.sf.saxon.trans.SymbolicName.F sn = new net.sf.saxon.trans.SymbolicName.F(func.getFunctionName(), func.getNumberOfArguments());
			// Two separate checks both report XPST0017: the name and arity are unavailable, or no
			// function item is returned.
			if (!env.getFunctionLibrary().isAvailable(sn))
			{
				p.grumble(new StringBuilder().append("External function ").append(sn).append(" is not available").toString(), "XPST0017");
			}
			net.sf.saxon.om.Function externalFunction = env.getFunctionLibrary().getFunctionItem(sn, env);
			if (externalFunction == null)
			{
				p.grumble(new StringBuilder().append("External function ").append(sn).append(" is not available").toString(), "XPST0017");
			}
			else
			{
				net.sf.saxon.type.TypeHierarchy th = env.getConfiguration().getTypeHierarchy();
				// Types must be identical under isSameType, not merely compatible. The result type
				// is checked first, then each argument by position up to the actual function's
				// arity.
				if (!externalFunction.getFunctionItemType().getResultType().isSameType(func.getResultType(), th))
				{
					p.grumble(new StringBuilder().append("The declared return type of the external function (").append(externalFunction.getFunctionItemType().getResultType()).append(") does not match the return type of the actual function (").append(func.getResultType()).toString());
				}
				for (int i = 0; i < externalFunction.getArity(); i++)
				{
					if (!externalFunction.getFunctionItemType().getArgumentTypes()[i].isSameType(func.getArgumentTypes()[i], th))
					{
						p.grumble(new StringBuilder().append("The declared type of argument ").append(i).append(" of the external function (").append(externalFunction.getFunctionItemType().getArgumentTypes()[i]).append(") does not match the argument type of the actual function (").append(func.getArgumentTypes()[i]).toString());
					}
				}
			}
		}

        /// <summary>
        /// Stack of InlineFunctionDetails with the innermost inline function on top. The static
        /// lookup methods receive it as an argument.
        /// </summary>
        protected internal Stack inlineFunctionStack;
		/// <summary>
		/// Capture record for one inline function being parsed.
		/// </summary>
		public class InlineFunctionDetails : java.lang.Object
		{
			[LineNumberTable(344)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public InlineFunctionDetails()
			{
			}

			/// <summary>
			/// Range variables in scope where the function began. They are searched for outer names
			/// and restored when parsing ends.
			/// </summary>
			internal Stack outerVariables;
			/// <summary>
			/// Outer bindings captured so far; entry j pairs with implicitParams[j].
			/// </summary>
			internal java.util.List outerVariablesUsed;
			/// <summary>
			/// Extra parameters appended after the formal ones, one for each captured binding.
			/// </summary>
			internal java.util.List implicitParams;
		}
		
		/// <summary>
		/// Lets an XSLT SourceBinding be recorded as a captured LocalBinding, taking its name and
		/// type from the declaration.
		/// </summary>
		[ImplementsAttribute(new string[]
		{
			"net.sf.saxon.expr.LocalBinding"
		})]
		public class TemporaryXSLTVariableBinding : java.lang.Object, net.sf.saxon.expr.LocalBinding, net.sf.saxon.expr.Binding
		{
			[LineNumberTable(new byte[]
		    {
				160,
				239,
				104,
				103
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public TemporaryXSLTVariableBinding(net.sf.saxon.style.SourceBinding decl)
			{
				this.declaration = decl;
			}

			[LineNumberTable(358)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual net.sf.saxon.value.SequenceType getRequiredType()
			{
				// Uses the declaration's inferred type, the same call findOuterXSLTVariable uses
				// for the implicit parameter's type.
				return this.declaration.getInferredType(true);
			}
			
			[LineNumberTable(362)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual net.sf.saxon.om.Sequence evaluateVariable(net.sf.saxon.expr.XPathContext context)
			{
				// Throws UnsupportedOperationException on every call.
				throw new UnsupportedOperationException();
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
			
			[LineNumberTable(379)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual net.sf.saxon.om.StructuredQName getVariableQName()
			{
				return this.declaration.getVariableQName();
			}

			// Ignores references; makeInlineFunctionValue registers them with the declaration
			// directly.
			public virtual void addReference(net.sf.saxon.expr.VariableReference @ref, bool isLoopingReference)
			{
			}

			public virtual net.sf.saxon.value.IntegerValue[] getIntegerBoundsForVariable()
			{
				return null;
			}

			public virtual void setIndexedVariable()
			{
			}

			public virtual bool isIndexedVariable()
			{
				return false;
			}

			internal net.sf.saxon.style.SourceBinding declaration;
		}
	}
}
