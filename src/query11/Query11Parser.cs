/*
 * Extends the query parser with XQuery 1.1 syntax: literal function items written name#arity,
 * function item types, dynamic function calls, inline functions with closures, try/catch, group
 * by, outer for, namespace constructors, context item declarations and decimal-format
 * declarations. Most of these entry points first call checkLanguageVersion, which fails unless the
 * prolog declared version "1.1". Inline functions share state through inlineFunctionStack:
 * parseInlineFunction pushes a record and hides the enclosing range variables, findRangeVariable
 * turns each outer variable the body uses into an extra closure parameter on that record, and
 * parseInlineFunction then binds those parameters with partial-apply. Grouping runs in two steps:
 * parseGroupByClause records a GroupByClause, and processGroupingExpression later rewrites the
 * for, let and group-by clauses into one ForEachGroup.
 */
using System;
using java.util;
using com.weldelia.hof;
using com.weldelia.extra;
using net.sf.saxon.functions;
using net.sf.saxon.instruct;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.expr;
using net.sf.saxon.trans;
using net.sf.saxon.query;
using net.sf.saxon.value;
using net.sf.saxon.sort;
using Type=net.sf.saxon.type.Type;
using net.sf.saxon.type;

namespace com.weldelia.query11
{
    /// <summary>
    /// Overrides hooks of QueryParser, so the base parser decides when each method runs; each
    /// override expects the tokenizer to be positioned as described in its own comments.
    /// </summary>
    public class Query11Parser : QueryParser
    {
        /*@NotNull*/ internal Stack inlineFunctionStack = new Stack();
        /// <summary>
        /// Set by parseDefaultDecimalFormat so that a second default decimal-format declaration in
        /// the same parser raises XQST0096; nothing in this class resets it.
        /// </summary>
        internal bool foundDefaultDecimalFormat = false;

        /**
        * Check that the language version is declared to be 1.1
        */
        private void checkLanguageVersion() 
          {
              // The test is an exact string comparison, so any declared version other than "1.1",
              // or no declaration at all, is rejected; isNamespaceTestAllowed depends on this
              // failure arriving as an XPathException.
              if ( !"1.1".Equals(queryVersion)) 
                {
                    grumble("To use XQuery 1.1 syntax, you must declare the XQuery version as 1.1 in the prolog");
                }
          }

         /// <summary>
         /// Walks the expression tree depth-first and calls fixup on every variable reference whose
         /// binding is oldBinding, so it points to newBinding instead; other expressions are
         /// searched through their sub-expressions. processGroupingExpression uses this to move
         /// key-expression references from the for variable to the per-item let.
         /// </summary>
         private static void rebindReferences(/*@Nullable*/ Expression exp, /*@NotNull*/ Binding oldBinding, /*@NotNull*/ Binding newBinding) 
         {
            if (exp is VariableReference && ((VariableReference)exp).getBinding() == oldBinding) {
                ((VariableReference)exp).fixup(newBinding);
            } else {
                Iterator iter = exp.iterateSubExpressions();
                while (iter.hasNext()) {
                    rebindReferences((Expression)iter.next(), oldBinding, newBinding);
                }
            }
        }

        /// <summary>
        /// Reads the (name = "literal")* list of a decimal-format declaration into a fresh
        /// DecimalSymbols and registers it with precedence 0, as the default format when name is
        /// null and as a named format otherwise. For example, decimal-format f decimal-separator =
        /// "," stores the code point of ',' in decimalSeparator under the name f.
        /// </summary>
        private void parseDecimalFormatProperties(StructuredQName name) 
          {

            //     ( DecimalFormatParam "=" StringLiteral)*

            DecimalFormatManager dfm = env.getDecimalFormatManager();
            DecimalSymbols symbols = new DecimalSymbols();

            // Records each property name seen so that a repeated property such as two zero-digit
            // settings raises XQST8888.
            HashSet declaredNames = new HashSet(10);
            // The loop stops with the semicolon as the current token and leaves it for the caller
            // to consume.
            while (t.currentToken != Token.SEMICOLON) {
                String propertyName = t.currentTokenValue;
                nextToken();
                expect(Token.EQUALS);
                nextToken();
                expect(Token.STRING_LITERAL);
                String value = t.currentTokenValue;
                nextToken();
                // The duplicate check runs only after the name, the '=' and the string literal
                // have all been consumed, so the error follows a fully read pair.
                if (declaredNames.contains(propertyName)) {
                    grumble("Property name " + propertyName + " is defined more than once", "XQST8888");
                }
                declaredNames.add(propertyName);

                // Separator, sign, digit and percent properties must be one character and go
                // through checkSingleChar; infinity and NaN keep the whole string.
                if ("decimal-separator".Equals(propertyName)) {
        			symbols.decimalSeparator = checkSingleChar(propertyName, value);
        		} else if ("grouping-separator".Equals(propertyName)) {
        			symbols.groupingSeparator = checkSingleChar(propertyName, value);
        		} else if ("infinity".Equals(propertyName)) {
        			symbols.infinity = value;
        		} else if ("minus-sign".Equals(propertyName)) {
        			symbols.minusSign = checkSingleChar(propertyName, value);
        		} else if ("NaN".Equals(propertyName)) {
        			symbols.NaN = value;
        		} else if ("percent".Equals(propertyName)) {
        			symbols.percent = checkSingleChar(propertyName, value);
        		} else if ("per-mille".Equals(propertyName)) {
        			symbols.permill = checkSingleChar(propertyName, value);
        		} else if ("zero-digit".Equals(propertyName)) {
        			symbols.zeroDigit = checkSingleChar(propertyName, value);
        		} else if ("digit".Equals(propertyName)) {
        			symbols.digit = checkSingleChar(propertyName, value);
        		} else if ("pattern-separator".Equals(propertyName)) {
        			symbols.patternSeparator = checkSingleChar(propertyName, value);
        		} else {
        			// Any property name not listed above is rejected here, and name matching is
        			// case-sensitive ("NaN" but "infinity").
        			grumble("Unknown decimal-format property: " + propertyName);
        		}
                
            }

            // Checked after every pair is read, so the zero-digit value, whether set or left at
            // its default, is validated only once.
            if (!symbols.isValidZeroDigit()) {
                grumble("Value of zero-digit property must be a Unicode digit with value zero");
            }

            // This checks that no character is used twice except where allowed
            try {
                // The message from checkDistinctRoles is reported again under error code XQST0098.
                symbols.checkDistinctRoles();
            } catch (XPathException e) {
                grumble(e.getMessage(), "XQST0098");
            }

            if (name == null) {
                dfm.setDefaultDecimalFormat(symbols, 0);
            } else {
                dfm.setNamedDecimalFormat(name, symbols, 0);
            }

            
        }

        /*@NotNull*/ private int checkSingleChar(String propertyName, String value) 
          {
            // StringValue.expand returns code points rather than UTF-16 units, so a character
            // outside the BMP still counts as one; an empty string gives length 0 and is rejected
            // with XQST0097.
            int[] chars = net.sf.saxon.value.StringValue.expand(value);
            if (chars.Length != 1) {
                grumble("Decimal-format property " + propertyName + " must be a single character", "XQST0097");
            }
            return chars[0];
        }



        /*@NotNull*/
        public override QueryParser newParser() {
            // The new parser inherits queryVersion, so it applies the same 1.1 checks as this one.
            Query11Parser qp = new Query11Parser();
            qp.queryVersion = queryVersion;
            return qp;
        }

        public override int getPermittedFunctions() {
            return 17;
        }

        /**
        * Parse a literal function item (in XQuery). This is used when the token after "#"
        * is not "(" (which is used to denote the anonymous inline function item).
        */

        /*@NotNull*/ protected internal override Expression parseLiteralFunctionItem() 
          {
            // Called with the function name as the current token; the token after it must be a
            // NUMBER giving the arity. For fn:concat#3 the name is "fn:concat", the number "3",
            // and the arity 3.
            checkLanguageVersion();
            String functionName = t.currentTokenValue;
            int offset = t.currentTokenStartOffset;
            nextToken();
            expect(Token.NUMBER);
            NumericValue nv = NumericValue.parseNumber(t.currentTokenValue);
            // A number such as 2.5 or 1e0 parses to a non-integer value and is rejected.
            if (!(nv is IntegerValue)) {
                grumble("Number following '#' must be an integer");
            }
            // The integer is narrowed from long to int with a cast.
            int arity = (int)((IntegerValue)nv).longValue();
            nextToken();

            // parse the function name
            String[] parts;
            // Splits the lexical QName into prefix and local part; an invalid name is reported and
            // null returned.
            try {
                parts = nameChecker.getQNameParts(functionName);
            } catch (QNameException) {
                grumble("Function name is not a valid QName: " + functionName);
                return null;
            }

            String uri;
            // An unprefixed name such as concat#3 resolves to the default function namespace; a
            // prefixed name resolves through the static context, and an unknown prefix gives
            // XPST0081.
            if (parts[0].Length==0) {
                uri = env.getDefaultFunctionNamespace();
            } else {
                try {
                    uri = env.getURIForPrefix(parts[0]);
                } catch (XPathException err) {
                    grumble(err.getMessage(), "XPST0081");
                    return null;
                }
            }

            StructuredQName functionNameCode = new StructuredQName(parts[0], uri, parts[1]);

            // check that schema awareness is enabled if the type appears explicitly
            if (uri.Equals(NamespaceConstant.SCHEMA)) {
                ItemType itemType = Type.getBuiltInItemType(uri, parts[1]);
                if (itemType is BuiltInAtomicType && !env.isAllowedBuiltInType((BuiltInAtomicType)itemType)) {
                    grumble("The type " + functionName + " is not recognized by a Basic XSLT Processor. ", "XPST0080");
                    return null;
                }
            }

            // bind the function
            AbstractFunctionItem fi = null;
            // Binding finds the function with the given name and arity; failure is reported as
            // XPST0017.
            try {
                fi = AbstractFunctionItem.bind(functionNameCode, arity, env);
            } catch (XPathException err) {
                grumble(err.getMessage(), "XPST0017");
            }
            FunctionItemExpression functionItem = new FunctionItemExpression(fi);
            // The location points at the start of the function name token saved before the arity
            // was read.
            setLocation(functionItem, offset);
            return functionItem;
        }


        /**
        * Parse an Item Type (in XQuery and XSLT invocations)
        * @return FunctionItemType if the item isa a function item type
        */

        protected internal override net.sf.saxon.type.ItemType parseFunctionItemType() 
          {
            // Entered with "(" as the current token, which is consumed first; it then reads
            // comma-separated sequence types up to ")". For example, function(xs:int, xs:string)
            // as xs:boolean gives a FunctionType with two argument types, and an empty list with
            // no "as" gives AnyFunctionType.
            checkLanguageVersion();
            nextToken();
            ArrayList argTypes = new ArrayList(3);
            while (true) {
                // Checked before parsing any type so that an empty argument list is accepted.
                if (t.currentToken == Token.RPAR) {
                    break;
                }
                SequenceType argType = parseSequenceType();
                argTypes.add(argType);
                if (t.currentToken == Token.RPAR) {
                    break;
                } else if (t.currentToken == Token.COMMA) {
                    nextToken();
                    continue;
                } else {
                    grumble("Expected ',' or ')' after function argument type, found '" +
                            Token.tokens[t.currentToken] + '\'');
                }
            }
            // Consumes the closing ")" that ended the loop.
            nextToken();
            if (t.currentToken == Token.AS) {
                nextToken();
                SequenceType resultType = parseSequenceType();
                SequenceType[] argArray = new SequenceType[argTypes.size()];
                argArray = (SequenceType[])argTypes.toArray(argArray);
                return new FunctionType(argArray, resultType);
            } else if (!argTypes.isEmpty())  {
                grumble("Result type must be given if an argument type is given: expected 'as (type)'");
                return null;
            } else {
                return AnyFunctionType.getInstance();
            }
        }

        /// <summary>
        /// Handles an item type wrapped in parentheses: consumes "(", parses one item type, and
        /// requires and consumes ")".
        /// </summary>
        protected internal override net.sf.saxon.type.ItemType parseParenthesizedItemType() 
          {
              checkLanguageVersion();
              nextToken();
              net.sf.saxon.type.ItemType it = parseItemType();
              expect(Token.RPAR);
              nextToken();
              return it;
        }
        /**
        * Parse the rest of a primary (value) expression after the leading "("
        */

        /*@NotNull*/ protected internal override Expression parseDynamicFunctionCall(Expression functionItem) 
          {
            // Entered with "(" after an expression that yields a function item. The function item
            // becomes argument 0 and the call arguments follow, so $f(1, 2) turns into
            // saxon:call($f, 1, 2) with three arguments.
            checkLanguageVersion();
            int offset = t.currentTokenStartOffset;
            ArrayList args = new ArrayList(10);
            args.add(functionItem);
            nextToken();
            // An empty argument list leaves only the function item in args, and the closing ")" is
            // then consumed below without an explicit expect.
            if (t.currentToken != Token.RPAR) {
                Expression exp = parseExprSingle();
                args.add(exp);
                while (t.currentToken == Token.COMMA) {
                    nextToken();
                    exp = parseExprSingle();
                    args.add(exp);
                }
                expect(Token.RPAR);
            }
            nextToken();
            Expression[] staticArgs = new Expression[args.size()];
            args.toArray(staticArgs);
            // The call is built as an integrated extension call whose definition is a dynamic
            // function call; the definition must be set on the call expression before it is
            // wrapped.
            DynamicFunctionCallDefinition definition = new DynamicFunctionCallDefinition();
            DynamicFunctionCallDefinition.DynamicFunctionCall efc = (DynamicFunctionCallDefinition.DynamicFunctionCall)definition.makeCallExpression();
            efc.setDefinition(definition);
            IntegratedFunctionCall iFC = new IntegratedFunctionCall(efc);      // fake the function name
            // Giving the wrapper the name saxon:call lets diagnostics and tracing show that name.
            StructuredQName fname = new StructuredQName("saxon", NamespaceConstant.SAXON, "call");
            iFC.setFunctionName(fname);
            iFC.setArguments(staticArgs);
            setLocation(iFC, offset);
            // Each argument is adopted so that its parent link points at the new call expression.
            for (int i = 0; i < staticArgs.Length; i++) {
                iFC.adoptChildExpression(staticArgs[i]);
            }

            // This line taken from parseExtensionFunctionCall to use the trace function:
            return makeTracer(offset, iFC, 2009, fname);
        }

        /**
        * Parse InlineFunctionDeclaration : Only applies to XQuery 1.1.
        */

        /*@NotNull*/ protected internal override Expression parseInlineFunction()
          {
            // Parses function($p as T, ...) as R { body }. The enclosing range variables are saved
            // in a new InlineFunctionDetails record and replaced by an empty stack, so inside the
            // body only the parameters are found directly and every outer name goes through
            // findRangeVariable.
            checkLanguageVersion();
            int start = t.currentTokenStartOffset;
            InlineFunctionDetails details = new InlineFunctionDetails();
            details.outerVariables = rangeVariables;
            details.outerVariablesUsed = new ArrayList(4);
            details.implicitParams = new ArrayList(4);
            // The record must be on the stack before the body is parsed, because findRangeVariable
            // adds closure parameters to the innermost record while the body is parsed.
            inlineFunctionStack.push(details);
            rangeVariables = new Stack();
            nextToken();
            HashSet declaredNames = new HashSet(8);
            ArrayList paramList = new ArrayList(8);
            SequenceType resultType = SequenceType.ANY_SEQUENCE;
            // Each pass reads one "$name (as Type)?" parameter; a parameter with no type accepts
            // any sequence.
            while (t.currentToken != Token.RPAR) {
                expect(Token.DOLLAR);
                nextToken();
                expect(Token.NAME);
                String paramName = t.currentTokenValue;
                StructuredQName qName = makeStructuredQName(paramName, false);
                // Repeating a parameter name is reported as XQST0039.
                if (declaredNames.contains(qName)) {
                    grumble("Duplicate parameter name " + net.sf.saxon.trans.Err.wrap(t.currentTokenValue, Err.VARIABLE), "XQST0039");
                }
                declaredNames.add(qName);
                SequenceType paramType = SequenceType.ANY_SEQUENCE;
                nextToken();
                if (t.currentToken == Token.AS) {
                    nextToken();
                    paramType = parseSequenceType();
                }
                UserFunctionParameter param = new UserFunctionParameter();
                param.setRequiredType(paramType);
                param.setVariableQName(qName);
                paramList.add(param);
                // Declared right away so that the body, and no outer variable of the same name,
                // resolves the name to this parameter.
                declareRangeVariable(param);
                if (t.currentToken == Token.RPAR) {
                    break;
                } else if (t.currentToken == Token.COMMA) {
                    nextToken();
                    continue;
                } else {
                    grumble("Expected ',' or ')' after function argument, found '" +
                            Token.tokens[t.currentToken] + '\'');
                }
            }
            // The tokenizer state is switched by hand: bare-name state so "as" is seen as a
            // keyword, sequence-type state for the result type, then default state for the body.
            t.setState(Tokenizer.BARE_NAME_STATE);
            nextToken();
            if (t.currentToken == Token.AS) {
                t.setState(Tokenizer.SEQUENCE_TYPE_STATE);
                nextToken();
                resultType = parseSequenceType();
            }
            expect(Token.LCURLY);
            t.setState(Tokenizer.DEFAULT_STATE);
            nextToken();
            Expression body = parseExpression();
            expect(Token.RCURLY);
            // lookAhead is needed after the closing brace before the token that follows the
            // function can be read.
            t.lookAhead();
            nextToken();
            // Removes exactly the parameters declared above from the range variable stack, in
            // reverse order of declaration.
            int numberOfArgs = declaredNames.size();
            for (int i = 0; i < numberOfArgs; i++) {
                undeclareRangeVariable();
            }

            // Now we need to construct a UserFunction to implement the body of the function. We can't actually
            // compile the body until we've analyzed the free variables, so we need to do a lot of delayed compilation

            List implicitParams = details.implicitParams;
            // implicitParams is non-empty only if findRangeVariable found outer variables used in
            // the body; the function is then compiled with those as extra trailing parameters and
            // partially applied to their outer values.
            if (!implicitParams.isEmpty()) {
                // we've got a partially-applied function, that is, a closure
                int partialArgs = implicitParams.size();
                UserFunction uf = new UserFunction();
                uf.setBody(body);
                // Explicit parameters come first and implicit ones after them. For function($x) {
                // $x + $y } with $y declared outside, totalArgs is 1 + 1 = 2, $x gets slot 0 and
                // $y slot 1.
                int totalArgs = paramList.size() + partialArgs;
                UserFunctionParameter[] allParams = new UserFunctionParameter[totalArgs];
                for (int i = 0; i < paramList.size(); i++) {
                    allParams[i] = (UserFunctionParameter)paramList.get(i);
                }
                int ii = paramList.size();
                Iterator implicitIter = implicitParams.iterator();
                while (implicitIter.hasNext()) { 
                    allParams[ii++] = (UserFunctionParameter)implicitIter.next();
                }
                uf.setParameterDefinitions(allParams);
                uf.setResultType(resultType);
                SlotManager allocator = env.getConfiguration().makeSlotManager();
                for (int i = 0; i < totalArgs; i++) {
                    int slot = allocator.allocateSlotNumber(allParams[i].getVariableQName());
                    allParams[i].setSlotNumber(slot);
                }
                // Slots for local variables inside the body are numbered from totalArgs upward,
                // after the parameter slots.
                ExpressionTool.allocateSlots(body, totalArgs, allocator);
                uf.setStackFrameMap(allocator);
                UserFunctionCall ufc = new UserFunctionCall();
                ufc.setFunction(uf);
                ufc.setStaticType(resultType);
                // Argument i of the call simply forwards the i-th value supplied to the function
                // item, in the same order as allParams.
                SuppliedParameterReference[] arguments = new SuppliedParameterReference[totalArgs];
                for (int i = 0; i < totalArgs; i++) {
                    arguments[i] = new SuppliedParameterReference(i);
                }
                ufc.setArguments(arguments);
                UserFunctionItem ufi = new UserFunctionItem(ufc);
                FunctionItemExpression expr = new FunctionItemExpression(ufi);
                setLocation(expr, start);
                Expression pexp = expr;
                // Now bind the variables
                Literal pp = new Literal(Int64Value.makeIntegerValue(paramList.size() + 1));
                for (int jj=0; jj<implicitParams.size(); jj++) 
                  {
                    UserFunctionParameter param = (UserFunctionParameter)implicitParams.get(jj);
                    // outerVariablesUsed and implicitParams are filled in step by
                    // findRangeVariable, so entry jj of one is the outer binding whose value
                    // supplies entry jj of the other.
                    Binding binding = (Binding)details.outerVariablesUsed.get(jj) ;
                    VariableReference vr = new VariableReference(binding);
                    vr.setStaticType(binding.getRequiredType(), null, 0);
                    // The closure parameter takes the declared type of the outer variable, and the
                    // reference passed to partial-apply gets the same static type.
                    param.setRequiredType(binding.getRequiredType());
                    pexp = SystemFunction.makeSystemFunction("partial-apply", new Expression[]{pexp, vr, pp});
                }
                // Restoring the outer range variables and popping the record must happen on both
                // branches; otherwise later lookups would search the wrong scopes.
                rangeVariables = details.outerVariables;
                inlineFunctionStack.pop();
                return pexp;
            } else {
                // No outer variables were used, so the function item wraps the user function
                // directly and needs no partial application.
                UserFunction uf = new UserFunction();
                uf.setBody(body);
                UserFunctionParameter[] pars = (UserFunctionParameter[])paramList.toArray(new UserFunctionParameter[paramList.size()]);
                uf.setParameterDefinitions(pars);
                uf.setResultType(resultType);
                SlotManager allocator = env.getConfiguration().makeSlotManager();
                // Parameter slots are allocated in parameter order, so parameter i gets slot i.
                for (int i = 0; i < pars.Length; i++) {
                    allocator.allocateSlotNumber(pars[i].getVariableQName());
                }
                ExpressionTool.allocateSlots(body, paramList.size(), allocator);
                uf.setStackFrameMap(allocator);
                UserFunctionCall ufc = new UserFunctionCall();
                ufc.setFunction(uf);
                ufc.setStaticType(resultType);
                // numberOfArgs is the count of distinct parameter names, so each declared
                // parameter gets one forwarding argument.
                SuppliedParameterReference[] arguments = new SuppliedParameterReference[numberOfArgs];
                for (int i = 0; i < numberOfArgs; i++) {
                    arguments[i] = new SuppliedParameterReference(i);
                }
                ufc.setArguments(arguments);
                UserFunctionItem ufi = new UserFunctionItem(ufc);
                FunctionItemExpression expr = new FunctionItemExpression(ufi);
                setLocation(expr, start);
                rangeVariables = details.outerVariables;
                inlineFunctionStack.pop();
                return expr;
            }
        }

        /*@Nullable*/ protected internal override Binding findRangeVariable(StructuredQName qName) 
          {
            // Variables in the current scope, including inline-function parameters, are found by
            // the base lookup first; only if that fails are the scopes hidden by enclosing inline
            // functions searched.
            Binding binding = base.findRangeVariable(qName);
            if (binding != null) {
                return binding;
            }
            // Levels are searched from the innermost inline function outward, and within a level
            // from the most recently declared variable, so the nearest declaration of a name
            // shadows outer ones.
            for (int nestingLevel = inlineFunctionStack.size() - 1; nestingLevel >= 0; nestingLevel--) {
                InlineFunctionDetails top = (InlineFunctionDetails)inlineFunctionStack.get(nestingLevel);
                Stack outerVariables = (Stack)top.outerVariables;
                for (int v = outerVariables.size() - 1; v >= 0; v--) {
                    Binding b = (Binding)outerVariables.elementAt(v);
                    if (b.getVariableQName().equals(qName)) {
                        // we've found a reference to a variable declared outside this inline function
                        // Check that the binding isn't to an enclosing inline function (we track corrections
                        // to the binding)
                        Binding actual = b;
                        // The found binding is carried from the level where it was found in to the
                        // innermost function. At each level it is replaced by that level's closure
                        // parameter, which is reused if the binding was captured before and
                        // created otherwise. For $v declared outside g, with f nested in g, the
                        // search finds $v at level 0, g gets parameter p1 for $v, f gets p2 for
                        // p1, and p2 is returned.
                        for (int i = nestingLevel; i <= inlineFunctionStack.size() - 1; i++) {
                            top = (InlineFunctionDetails)inlineFunctionStack.get(i);
                            bool found = false;
                            for (int a = 0; a < top.outerVariablesUsed.size(); a++) {
                                // Identity comparison: the same binding object must already be
                                // recorded for an existing closure parameter to be reused, so
                                // repeated references share one parameter.
                                if (top.outerVariablesUsed.get(a) == actual) {
                                    actual = (Binding)top.implicitParams.get(a);
                                    found = true;
                                    break;
                                }
                            }
                            if (!found) {
                                // record that this inline function directly uses the binding
                                top.outerVariablesUsed.add( actual);
                                // create a parameter for the required closure
                                UserFunctionParameter closureParam = new UserFunctionParameter();
                                closureParam.setVariableQName(qName);
                                closureParam.setRequiredType(actual.getRequiredType());
                                top.implicitParams.add( closureParam);
                                // The new closure parameter becomes the binding that the next
                                // inner level must capture in turn.
                                actual = closureParam;
                            }
                        }
                        return actual; // an enclosing binding isn't null
                    }
                }
                }
            // Returned when the name is bound neither in the current scope nor in any scope hidden
            // by an inline function.
            return null;
        }

        /// <summary>
        /// Entered with "try {" consumed; parses the protected expression and its closing brace,
        /// then one or more catch clauses, each with a union of error-name tests and a braced
        /// handler.
        /// </summary>
        protected internal override Expression parseTryCatchExpression() 
          {
              checkLanguageVersion();
              int offset = t.currentTokenStartOffset;
              nextToken();
              Expression tryExpr = parseExpression();
              TryCatch trycatch = new TryCatch(tryExpr);
              setLocation(trycatch, offset);
              expect(Token.RCURLY);
              lookAhead();
              nextToken();
              int catchCount = 0;
              ArrayList alternatives = new ArrayList();
              // catchCount only records that at least one catch was seen; alternatives is reset so
              // each catch clause gets its own name tests.
              while (isKeyword("catch")) {
                  catchCount = 1;
                  alternatives = new ArrayList();

                  // parse the name test
                  bool allNamesWildcards = false;
                  // Each pass reads one name test; tests are separated by the "|" symbol, and the
                  // keyword "union" shares the UNION token but does not continue the list.
                  do {
                      nextToken();
                      String name = t.currentTokenValue;
                      switch (t.currentToken) {
                          case Token.NAME:
                              nextToken();
                              alternatives.add(makeNameTest(Type.ELEMENT, name, false));
                              break;
                          // KEYWORD_CURLY is a name whose token already includes the following
                          // "{", so allNamesWildcards is set to skip the separate expect of the
                          // opening brace.
                          case Token.KEYWORD_CURLY:
                              nextToken();
                              alternatives.add(makeNameTest(Type.ELEMENT, name, false));
                              allNamesWildcards = true;
                              break;
                          // "*:local" matches a local name in any namespace; the local name may
                          // also come with the brace already attached.
                          case Token.SUFFIX:
                              nextToken();
                              name = t.currentTokenValue;
                              if (t.currentToken == Token.NAME) {
                                  //ok
                              } else if (t.currentToken == Token.KEYWORD_CURLY) {
                                  allNamesWildcards = true;
                              } else {
                                  grumble("Expected name after '*:'");
                              }
                              nextToken();
                              alternatives.add(makeLocalNameTest(Type.ELEMENT, name));
                              break;
                          // A bare "*" matches any error name.
                          case Token.MULT:
                          case Token.STAR:
                              nextToken();
                              alternatives.add(AnyNodeTest.getInstance());
                              break;
                          // "prefix:*" matches every name in the namespace bound to that prefix.
                          case Token.PREFIX:
                              nextToken();
                              alternatives.add(makeNamespaceTest(Type.ELEMENT, name));
                              break;
                          default:
                              grumble("Unrecognized name test");
                              return null;
                      }
                  } while (t.currentToken == Token.UNION && !"union".Equals(t.currentTokenValue));

                  // parse the catch expression
                  if (!allNamesWildcards) {
                      expect(Token.LCURLY);
                      nextToken();
                  }
                  QNameTest alternative;
                  // A single test is used as it is; several are combined so that the handler runs
                  // if any of them matches.
                  if (alternatives.size() == 1) {
                      alternative = (QNameTest)alternatives.get(0);
                  } else {
                      alternative = new UnionQNameTest(alternatives);
                  }
                  Expression catchExpr = parseExpression();
                  trycatch.addCatchExpression(alternative, catchExpr);
                  expect(Token.RCURLY);
                  lookAhead();
                  nextToken();
              }
              // A try expression without any catch clause is rejected.
              if (catchCount == 0) {
                  grumble("After try{}, expected 'catch'");
              }
              return trycatch;

        }


        /// <summary>
        /// Handles "group by $key (collation URI)?". It creates two let bindings: the for
        /// variable's name rebound to current-group(), and the key variable bound to
        /// current-grouping-key(). The key let is nested as the action of the group let. Both are
        /// declared so that later clauses and the return expression resolve to them.
        /// </summary>
        protected internal override void parseGroupByClause(List clauseList) 
          {
            checkLanguageVersion();
            GroupByClause clause = new GroupByClause();
            clause.offset = t.currentTokenStartOffset;
            clauseList.add(clause);
            nextToken();
            expect(Token.DOLLAR);
            nextToken();
            expect(Token.NAME);
            String keyVarName = t.currentTokenValue;


            ExpressionParser.ForClause fc;
            // Grouping is supported only when the first FLWOR clause is a for clause, whose
            // variable is rebound to the group.
            if (!(clauseList.get(0) is ExpressionParser.ForClause))
                 {
                grumble("group-by used without 'for'");
                return;
            } else {
                fc = (ExpressionParser.ForClause)clauseList.get(0);
            }

            LetExpression groupVariable = new LetExpression();
            groupVariable.setVariableQName(fc.rangeVariable.getVariableQName());
            groupVariable.setRequiredType(SequenceType.ANY_SEQUENCE);
            groupVariable.setSequence(SystemFunction.makeSystemFunction("current-group", new Expression[0]));
            setLocation(groupVariable, clause.offset);
            clause.groupVariable = groupVariable;
            declareRangeVariable(groupVariable);

            LetExpression keyVariable = new LetExpression();
            keyVariable.setVariableQName(makeStructuredQName(keyVarName, false));
            keyVariable.setRequiredType(SequenceType.OPTIONAL_ATOMIC);
            keyVariable.setSequence(SystemFunction.makeSystemFunction("current-grouping-key", new Expression[0]));
            setLocation(keyVariable, clause.offset);
            clause.keyVariable = keyVariable;
            // Nesting the key let inside the group let means both are in scope for the action that
            // processGroupingExpression attaches later.
            clause.groupVariable.setAction(keyVariable);
            declareRangeVariable(keyVariable);



            // Consumes the key variable name; an optional collation clause may follow.
            nextToken();
            if (isKeyword("collation")) {
                clause.collationName = readCollationName();
            }
            // A comma here means a second grouping key, which is reported as unsupported.
            if (t.currentToken == Token.COMMA) {
                grumble("Saxon currently allows only one grouping key");
            }
        }

          /*@NotNull*/
        protected internal override /*@NotNull*/ Expression processGroupingExpression(List clauseList, Expression action) 
          {
            // Only the exact shape for, let, group by is accepted. For example, for $x in E let $k
            // := K group by $k return R becomes a ForEachGroup over E that computes K per item
            // with $x bound to that item, then evaluates R with $x as the group and $k as its key.
            if (clauseList.size() == 3 &&
                    (clauseList.get(0) is ExpressionParser.ForClause) &&
                    (clauseList.get(1) is QueryParser.LetClause) &&
              					(clauseList.get(2) is GroupByClause)) {
	            //ok       
            } else {
                grumble("Saxon currently requires a group-by expression to have a single for clause, a single let clause, and a single group-by clause");
            }

            ExpressionParser.ForClause forClause = (ExpressionParser.ForClause)clauseList.get(0);
            QueryParser.LetClause letClause = (QueryParser.LetClause)clauseList.get(1);
            GroupByClause groupByClause = (GroupByClause)clauseList.get(2);

            // The group-by variable must be the one bound by the let clause, because the let's
            // expression is used as the grouping key.
            if (!groupByClause.keyVariable.getVariableQName().equals(letClause.variable.getVariableQName())) {
                grumble("Saxon currently requires the group-by clause to name the same variable as the let clause");
            }

            Expression population = forClause.sequence;
            Expression keyExpression = letClause.variable.getSequence();
            // A missing collation clause leaves collationName null, and that null is what is
            // passed to the collation lookup.
            StringCollator coll = env.getCollation(groupByClause.collationName);

            // target rebinds the for variable's name to the context item, so the key expression
            // sees each item of the population in turn.
            LetExpression target = new LetExpression();
            target.setVariableQName(forClause.rangeVariable.getVariableQName());
            target.setRequiredType(SequenceType.SINGLE_ITEM);
            target
              .setSequence(new ContextItemExpression());
            // The key is atomized and must be empty or a single atomic value; more than one value
            // raises XQDY0095.
            Expression expr2 = new Atomizer(keyExpression);
            RoleLocator role = new RoleLocator(RoleLocator.GROUPING_KEY, "", 0);
            role.setErrorCode("XQDY0095");
            keyExpression = CardinalityChecker.makeCardinalityChecker(expr2, StaticProperty.ALLOWS_ZERO_OR_ONE, role);
            target.setAction(keyExpression);
            setLocation(target, groupByClause.offset);
            // References to the original for variable inside the key expression are moved to
            // target, because the for clause itself no longer exists in the result.
            rebindReferences(keyExpression, forClause.rangeVariable, target);
            // The return expression becomes the action of the key let, which already sits inside
            // the group let.
            groupByClause.keyVariable.setAction(action);

            Expression result = new ForEachGroup(population, groupByClause.groupVariable, 4, target, coll, null, env.getBaseURI(), new SortKeyDefinition[0]);

            setLocation(result, forClause.offset);
            return result;

        }

        /// <summary>
        /// Parses one or more comma-separated "$var (as Type)? (at $pos)? in Expr" bindings, each
        /// into its own ForClause whose variable is an OuterForExpression typed zero-or-one by
        /// default.
        /// </summary>
        protected internal override void parseOuterForClause(List clauseList) 
          {

            // next token is "$", continue until all variables parsed
            bool allowPositionVar = true;
            do   {
                ExpressionParser.ForClause fc = new ExpressionParser.ForClause();
                // The first clause's offset is taken before the keyword token is consumed; later
                // clauses take theirs after the comma is consumed.
                if (allowPositionVar) {
                    fc.offset = t.currentTokenStartOffset;
                }

                clauseList.add(fc);
                nextToken();
                if (allowPositionVar) {
                    allowPositionVar = false;
                } else {
                    fc.offset = t.currentTokenStartOffset;
                }

                expect(Token.DOLLAR);
                nextToken();
                expect(Token.NAME);
                String var = t.currentTokenValue;

                OuterForExpression rangeVariable = new OuterForExpression();

                StructuredQName varQName = makeStructuredQName(var, false);


                rangeVariable.setVariableQName(varQName);
                rangeVariable.setRequiredType(SequenceType.OPTIONAL_ITEM);
                fc.rangeVariable = rangeVariable;
                nextToken();

                // cardType records whether the declared type required exactly one item; if so, the
                // input sequence gets a check below.
                int cardType = StaticProperty.ALLOWS_ZERO_OR_ONE;
                if (t.currentToken == Token.AS) {
                    nextToken();
                    SequenceType type = parseSequenceType();
                    // A type allowing several items, such as item()*, is narrowed to zero-or-one
                    // with a warning, since each binding holds at most one item.
                    if (net.sf.saxon.value.Cardinality.allowsMany(type.getCardinality())) {
                        warning("Occurrence indicator on range variable allows multiple items");
                        type = SequenceType.makeSequenceType(type.getPrimaryType(), StaticProperty.ALLOWS_ZERO_OR_ONE);
                    }
                    // A type that excludes the empty sequence, such as xs:integer, is widened to
                    // xs:integer? with a warning, and cardType switches so the input sequence must
                    // then hold at least one item.
                    if (!net.sf.saxon.value.Cardinality.allowsZero(type.getCardinality())) {
                        warning(
                                "Occurrence indicator on range variable of 'outer for' should allow an empty sequence");
                        type = SequenceType.makeSequenceType(type.getPrimaryType(), StaticProperty.ALLOWS_ZERO_OR_ONE);
                        cardType = StaticProperty.ALLOWS_ONE;
                    }
                    rangeVariable.setRequiredType(type);
                }

                fc.positionVariable = null;
                if (isKeyword("at")) {
                    nextToken();
                    expect(Token.DOLLAR);
                    nextToken();
                    expect(Token.NAME);
                    PositionVariable positionVariable = new PositionVariable();
                    StructuredQName pvName = makeStructuredQName(t.currentTokenValue, false);
                    // The position variable may not share the range variable's name (XQST0089).
                    if (pvName.equals(varQName)) {
                        grumble("The two variables declared in a single 'for' clause must have different names", "XQST0089");
                    }
                    positionVariable.setVariableQName(pvName);
                    fc.positionVariable = positionVariable;
                    nextToken();
                }

                expect(Token.IN);
                nextToken();
                Expression seq = parseExprSingle();
                // Applies only when the declared type excluded empty: the sequence is wrapped to
                // require one or more items.
                if (cardType != StaticProperty.ALLOWS_ZERO_OR_ONE) {
                    RoleLocator role = new RoleLocator(
                            RoleLocator.VARIABLE, var, 0);
                    seq = CardinalityChecker.makeCardinalityChecker(seq, StaticProperty.ALLOWS_ONE_OR_MORE, role);
                }
                fc.sequence = seq;

                // The variables are declared only after the "in" expression is parsed, so that
                // expression cannot refer to them.
                declareRangeVariable(fc.rangeVariable);
                if (fc.positionVariable != null) {
                    declareRangeVariable(fc.positionVariable);
                }

            } while (t.currentToken == Token.COMMA);
        }

        /*@NotNull*/ protected internal override Expression parseNamespaceConstructor(int offset) 
          {
            // Parses the computed form namespace {prefix} {uri}: the prefix expression, then an
            // optional content expression; empty braces leave contentExp null.
            checkLanguageVersion();
            nextToken();
            Expression prefixExp = parseExpression();
            expect(Token.RCURLY);
            lookAhead();
            nextToken();
            expect(Token.LCURLY);
            t.setState(Tokenizer.DEFAULT_STATE);
            nextToken();
            Expression contentExp = null;
            if (t.currentToken != Token.RCURLY) {
                contentExp = parseExpression();
                expect(Token.RCURLY);
            }
            lookAhead();
            nextToken();

            NamespaceConstructor ns = new NamespaceConstructor(prefixExp);
            makeSimpleContent(contentExp, ns, offset);
            return makeTracer(offset, ns, 161, null);
        }

        /*@NotNull*/ protected internal override Expression parseNamedNamespaceConstructor(int offset) 
          {
            // Parses the form namespace prefix {uri}, with the prefix taken from the current token
            // and checked as an NCName.
            checkLanguageVersion();
            String prefix = t.currentTokenValue;
            if (!nameChecker.isValidNCName(prefix)) {
                grumble("Invalid namespace prefix " + net.sf.saxon.trans.Err.wrap(prefix));
            }
            StringLiteral prefixExp = new StringLiteral(prefix);
            Expression contentExp = null;

            // Empty braces leave contentExp null, just as in the computed form.
            nextToken();
            if (t.currentToken != Token.RCURLY) {
                contentExp = parseExpression();
                expect(Token.RCURLY);
            }
            lookAhead();
            nextToken();

            NamespaceConstructor ns = new NamespaceConstructor(prefixExp);
            makeSimpleContent(contentExp, ns, offset);
            return makeTracer(offset, ns, 161, null);
        }


        /// <summary>
        /// Returns true only when the declared version is 1.1, by turning the failure of
        /// checkLanguageVersion into false.
        /// </summary>
        protected internal override bool isNamespaceTestAllowed() 
          {
              try {
                  checkLanguageVersion();
              } catch (XPathException) {
                  return false;
              }
              return true;
          }

        /**
        ContextItemDecl := "declare" "context" "item"
        ("as" ItemType)? ((":=" VarValue) | ("external" (":=" VarDefaultValue)?))
        */

        protected internal override void parseContextItemDeclaration() 
          {
            // A context item declaration is stored as a global variable named saxon:context-item,
            // and its name is recorded on the executable; that record is what makes a second
            // declaration fail with XQST0099.
            int start = t.currentTokenStartOffset;
            nextToken();
            if (!isKeyword("item")) {
                grumble("After 'declare context', expected 'item'");
            }
            if (env.getExecutable().getInitialContextItemVariableName()!=null) {
                grumble("More than one context item declaration found", "XQST0099");
            }
            GlobalVariableDefinition var = new GlobalVariableDefinition();
            var.setLineNumber(t.getLineNumber());
            var.setSystemId(env.getSystemId());
            StructuredQName fqName = new StructuredQName("saxon", NamespaceConstant.SAXON, "context-item");
            var.setVariableQName(fqName);
            // Bare-name state lets "as", ":=" or "external" be read after "item".
            t.setState(Tokenizer.BARE_NAME_STATE);
            nextToken();
            // With no "as" clause the context item may be any sequence.
            SequenceType type = SequenceType.ANY_SEQUENCE;
            if (t.currentToken == Token.AS) {
                t.setState(Tokenizer.SEQUENCE_TYPE_STATE);
                nextToken();
                type = parseSequenceType();
            }
            var.setRequiredType(type);
            // An initializer makes this an ordinary variable with a fixed value, not an external
            // parameter.
            if (t.currentToken == Token.ASSIGN) {
                t.setState(Tokenizer.DEFAULT_STATE);
                nextToken();
                Expression uninternedExpression = parseExprSingle();
                var.setIsParameter(false);
                var.setValueExpression(makeTracer(start, uninternedExpression, 185, fqName));
            } else if (t.currentToken == Token.NAME) {
                if ("external".Equals(t.currentTokenValue)) {
                    var.setIsParameter(true);
                    nextToken();
                    // An external declaration takes a default value only when the query version is
                    // 1.1.
                    if (t.currentToken == Token.ASSIGN && "1.1".Equals(queryVersion)) {
                        // a variable declared as "external" cannot have a default value in XQuery 1.0
                        t.setState(Tokenizer.DEFAULT_STATE);
                        nextToken();
                        Expression uninternedExpression = parseExprSingle();
                        var.setValueExpression(makeTracer(start, uninternedExpression, 185, fqName));
                    }
                } else {
                    grumble("Context item must either be initialized or be declared as external");
                    return;
                }
            } else {
                grumble("Expected ':=' or 'external' in context item declaration");
            }
            // Errors from declaring the variable in the query module are reported again with their
            // own error code.
            try {
                ((QueryModule)env).declareVariable(var);
            } catch (XPathException e) {
                grumble(e.getMessage(), e.getErrorCodeQName());
            }
            env.getExecutable().setInitialContextItemVariableName(fqName);
        }

        /// <summary>
        /// Parses declare decimal-format Name followed by its properties; a name already known to
        /// the decimal-format manager is a duplicate (XQST0096).
        /// </summary>
        protected internal override void parseDecimalFormatDeclaration() {
            nextToken();
            expect(Token.NAME);
            StructuredQName formatName = makeStructuredQName(t.currentTokenValue, false);
            if (env.getDecimalFormatManager().getNamedDecimalFormat(formatName) != null) {
                grumble("Duplicate declaration of decimal-format " + formatName.getDisplayName(), "XQST0096");
            }
            nextToken();
            parseDecimalFormatProperties(formatName);
        }

        /// <summary>
        /// The default format is parsed without a name, so parseDecimalFormatProperties registers
        /// it as the default.
        /// </summary>
        protected internal override void parseDefaultDecimalFormat() {
            if (foundDefaultDecimalFormat) {
                grumble("Duplicate declaration of default decimal-format", "XQST0096");
            }
            foundDefaultDecimalFormat = true;
            parseDecimalFormatProperties(null);
        }

        /// <summary>
        /// Per-inline-function record on inlineFunctionStack. outerVariables is the range variable
        /// stack hidden when the function began; outerVariablesUsed and implicitParams are parallel
        /// lists where entry i is an outer binding the body uses and the closure parameter that
        /// stands in for it.
        /// </summary>
        private sealed class InlineFunctionDetails
        {
            internal Stack outerVariables;
            internal List outerVariablesUsed;
            internal List implicitParams;
        }

        /// <summary>
        /// FLWOR clause created by parseGroupByClause and used by processGroupingExpression; it
        /// holds the clause's start offset, the group and key let bindings, and an optional
        /// collation name.
        /// </summary>
        private sealed class GroupByClause : ExpressionParser.FLWORClause
        {
            public int offset;
            public LetExpression groupVariable;
            public LetExpression keyVariable;
            public String collationName;

            /// <summary>
            /// Two range variables belong to this clause: the group variable and the key variable.
            /// </summary>
            public int numberOfRangeVariables() {
                return 2;
            }
        }

    }
}
