/*
 * Parses the XQuery 3.0 syntax that the base QueryParser hands off through its overridable hooks:
 * annotations, try/catch, switch, group by, window and count clauses, namespace constructors,
 * context item declarations and decimal formats. Most 3.0-only hooks first call
 * checkLanguageVersion, which rejects the syntax unless queryVersion is XQUERY30. Function items,
 * map types, inline functions and curried calls are passed to static helpers on XPath30Parser
 * along with this parser. inlineFunctionStack is shared with those helpers so that variables of
 * enclosing functions can be resolved. The FLWOR clause parsers append to the caller's clause list
 * and declare each new range variable as soon as it is bound.
 */
using com.weldelia.expr.flwor;
using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.@flwor;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.expr.sort;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.query;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.expr
{
	/// <summary>
	/// XQuery parser subclass that switches on 3.0 constructs; each instance starts out as an
	/// XQUERY30 parser with no default decimal format seen.
	/// </summary>
	public class Query30Parser : QueryParser
	{
		public Query30Parser()
		{
			this.foundDefaultDecimalFormat = false;
			this.inlineFunctionStack = new Stack();
			this.queryVersion = QueryParser.XQUERY30;
		}

		/// <summary>
		/// Raises the given error through grumble whenever queryVersion is anything other than
		/// XQUERY30, so every 3.0 construct routed through here fails under an older version.
		/// </summary>
		private void checkLanguageVersion()
		{
			if (!String.instancehelper_equals(QueryParser.XQUERY30, (object)this.queryVersion))
			{
				this.grumble("To use XQuery 3.0 syntax, you must request XQuery version 3.0 both in the prolog and in the command line or API");
			}
		}

		/// <summary>
		/// Requires token 21 followed by token 201 and turns the text of the second into a
		/// StructuredQName. On return, the current token is the one after the name.
		/// </summary>
		private StructuredQName readVariableName()
		{
			this.expect(21);
			this.nextToken();
			this.expect(201);
			string currentTokenValue = this.t.currentTokenValue;
			this.nextToken();
			return this.makeStructuredQName(currentTokenValue, false);
		}

		/// <summary>
		/// Reads property/value pairs until token 149, filling a fresh DecimalSymbols, then
		/// registers it as the default format when qName is null or under qName otherwise.
		/// </summary>
		private void parseDecimalFormatProperties(StructuredQName qName)
		{
			// Offset of the first property, used to place the XQST0098 error raised after the
			// loop.
			int currentTokenStartOffset = this.t.currentTokenStartOffset;
			DecimalFormatManager decimalFormatManager = this.env.getDecimalFormatManager();
			DecimalSymbols decimalSymbols = new DecimalSymbols();
			// Names seen so far, so a repeated property such as two zero-digit entries triggers
			// XQST8888.
			HashSet hashSet = new HashSet(10);
			for (;;)
			{
				if (this.t.currentToken == 149)
				{
					break;
				}
				int currentTokenStartOffset2 = this.t.currentTokenStartOffset;
				string currentTokenValue = this.t.currentTokenValue;
				if (((Set)hashSet).contains((object)currentTokenValue))
				{
					this.grumble("Property name " + currentTokenValue + " is defined more than once", "XQST8888", currentTokenStartOffset2);
				}
				this.nextToken();
				this.expect(6);
				this.nextToken();
				this.expect(202);
				string currentTokenValue2 = this.t.currentTokenValue;
				this.nextToken();
				((Set)hashSet).add((object)currentTokenValue);
				// Most properties must be a single character and are stored as a code point by
				// checkSingleChar; infinity and NaN keep their whole string value.
				if (String.instancehelper_equals(currentTokenValue, "decimal-separator"))
				{
					decimalSymbols.decimalSeparator = this.checkSingleChar(currentTokenValue, currentTokenValue2, currentTokenStartOffset2);
				}
				else if (String.instancehelper_equals(currentTokenValue, "grouping-separator"))
				{
					decimalSymbols.groupingSeparator = this.checkSingleChar(currentTokenValue, currentTokenValue2, currentTokenStartOffset2);
				}
				else if (String.instancehelper_equals(currentTokenValue, "infinity"))
				{
					decimalSymbols.infinity = currentTokenValue2;
				}
				else if (String.instancehelper_equals(currentTokenValue, "minus-sign"))
				{
					decimalSymbols.minusSign = this.checkSingleChar(currentTokenValue, currentTokenValue2, currentTokenStartOffset2);
				}
				else if (String.instancehelper_equals(currentTokenValue, "NaN"))
				{
					decimalSymbols.NaN = currentTokenValue2;
				}
				else if (String.instancehelper_equals(currentTokenValue, "percent"))
				{
					decimalSymbols.percent = this.checkSingleChar(currentTokenValue, currentTokenValue2, currentTokenStartOffset2);
				}
				else if (String.instancehelper_equals(currentTokenValue, "per-mille"))
				{
					decimalSymbols.permill = this.checkSingleChar(currentTokenValue, currentTokenValue2, currentTokenStartOffset2);
				}
				else if (String.instancehelper_equals(currentTokenValue, "zero-digit"))
				{
					decimalSymbols.zeroDigit = this.checkSingleChar(currentTokenValue, currentTokenValue2, currentTokenStartOffset2);
					// Only zero-digit gets an extra check, that the character is a Unicode digit
					// with value zero.
					if (!decimalSymbols.isValidZeroDigit())
					{
						this.grumble("Value of zero-digit property must be a Unicode digit with value zero", "XQST0097", currentTokenStartOffset2);
					}
				}
				else if (String.instancehelper_equals(currentTokenValue, "digit"))
				{
					decimalSymbols.digit = this.checkSingleChar(currentTokenValue, currentTokenValue2, currentTokenStartOffset2);
				}
				else if (String.instancehelper_equals(currentTokenValue, "pattern-separator"))
				{
					decimalSymbols.patternSeparator = this.checkSingleChar(currentTokenValue, currentTokenValue2, currentTokenStartOffset2);
				}
				else
				{
					this.grumble("Unknown decimal-format property: " + currentTokenValue, "XPST0003", currentTokenStartOffset2);
				}
			}
			// Role clashes, such as one character used for two properties, can only be found once
			// every property has been read, so this check waits until after the loop.
			try
			{
				decimalSymbols.checkDistinctRoles();
			}
			catch (XPathException ex)
			{
				this.grumble(ex.getMessage(), "XQST0098", currentTokenStartOffset);
			}
			if (qName == null)
			{
				decimalFormatManager.setDefaultDecimalFormat(decimalSymbols, 0);
				return;
			}
			decimalFormatManager.setNamedDecimalFormat(qName, decimalSymbols, 0);
		}

		/// <summary>
		/// StringValue.expand yields code points, so a character written as a surrogate pair still
		/// counts as one. "," gives [44] and returns 44, while "ab" expands to two entries and
		/// raises XQST0097.
		/// </summary>
		private int checkSingleChar(string propertyName, string value, int offset)
		{
			CharSequence charSequence = value;
			int[] array = StringValue.expand(charSequence);
			if (array.Length != 1)
			{
				this.grumble("Decimal-format property " + propertyName + " must be a single character", "XQST0097", offset);
			}
			return array[0];
		}

		/// <summary>
		/// The child parser inherits this parser's queryVersion, so nested parsing enforces the
		/// same version. It starts with its own empty inline function stack and decimal-format
		/// flag.
		/// </summary>
		public override QueryParser newParser()
		{
			Query30Parser query30Parser = new Query30Parser();
			query30Parser.queryVersion = this.queryVersion;
			return query30Parser;
		}

		public override int getPermittedFunctions()
		{
			return 17;
		}

		/// <summary>
		/// Reads one or more annotations, each a name token after token 98, and returns a bit set:
		/// 2 for private and 4 for nondeterministic.
		/// </summary>
		protected internal override int parseAnnotations()
		{
			this.nextToken();
			this.expect(98);
			this.checkLanguageVersion();
			int num = 0;
			for (;;)
			{
				// Tokenizer state 1 is used while the annotation name is read, and state 0 is
				// restored before the next token.
				this.t.setState(1);
				this.nextToken();
				this.expect(201);
				this.t.setState(0);
				string text;
				StructuredQName structuredQName;
				// A name without character 58 (a colon) is placed in the default function
				// namespace. A prefixed name is resolved through makeStructuredQName.
				if (String.instancehelper_indexOf(this.t.currentTokenValue, 58) < 0)
				{
					text = this.env.getDefaultFunctionNamespace();
					structuredQName = new StructuredQName("", text, this.t.currentTokenValue);
				}
				else
				{
					structuredQName = this.makeStructuredQName(this.t.currentTokenValue, false);
					text = structuredQName.getURI();
				}
				// Only names in the functions namespace are checked. public and deterministic are
				// accepted but set no bit, and annotations in any other namespace are skipped
				// silently.
				if (String.instancehelper_equals(text, "http://www.w3.org/2005/xpath-functions"))
				{
					string localPart = structuredQName.getLocalPart();
					if (String.instancehelper_equals("private", (object)localPart))
					{
						num |= 2;
					}
					else if (!String.instancehelper_equals("public", (object)localPart))
					{
						if (String.instancehelper_equals("nondeterministic", (object)localPart))
						{
							num |= 4;
						}
						else if (!String.instancehelper_equals("deterministic", (object)localPart))
						{
							this.grumble("Unrecognized variable or function annotation " + localPart);
						}
					}
				}
				this.nextToken();
				// Another token 98 starts a further annotation, so "%private %nondeterministic"
				// returns 2 | 4 = 6.
				if (this.t.currentToken != 98)
				{
					break;
				}
			}
			return num;
		}

		protected internal override Expression parseLiteralFunctionItem()
		{
			this.checkLanguageVersion();
			return XPath30Parser.parseLiteralFunctionItem(this);
		}

		protected internal override ItemType parseFunctionItemType()
		{
			this.checkLanguageVersion();
			return XPath30Parser.parseFunctionItemType(this);
		}

		public override Expression parseFunctionArgument()
		{
			// A null return marks an argument position given as token 213 rather than an
			// expression. makeCurriedFunction receives these positions as placeMarkers.
			if (this.t.currentToken == 213)
			{
				this.nextToken();
				return null;
			}
			return base.parseFunctionArgument();
		}

		protected internal override ItemType parseMapItemType()
		{
			this.checkLanguageVersion();
			return XPath30Parser.parseMapItemType(this);
		}

		protected internal override ItemType parseParenthesizedItemType()
		{
			this.checkLanguageVersion();
			this.nextToken();
			ItemType result = this.parseItemType();
			this.expect(204);
			this.nextToken();
			return result;
		}

		protected internal override Expression parseDynamicFunctionCall(Expression functionItem)
		{
			this.checkLanguageVersion();
			return XPath30Parser.parseDynamicFunctionCall(functionItem, this);
		}

		protected internal override Expression parseInlineFunction()
		{
			this.checkLanguageVersion();
			return XPath30Parser.parseInlineFunction(this, this.inlineFunctionStack);
		}

		protected internal override Expression makeCurriedFunction(int offset, StructuredQName name, Expression[] args, IntSet placeMarkers)
		{
			return XPath30Parser.makeCurriedFunction(this, this.env, this.getDefaultContainer(), offset, name, args, placeMarkers);
		}

		protected internal override Expression parseMapExpression()
		{
			this.checkLanguageVersion();
			return XPath30Parser.parseMapExpression(this);
		}

		protected internal override Binding findRangeVariable(StructuredQName qName)
		{
			// Variables in the current scope take precedence. Only when none matches are the
			// scopes of enclosing inline functions searched through inlineFunctionStack.
			Binding binding = base.findRangeVariable(qName);
			if (binding != null)
			{
				return binding;
			}
			return XPath30Parser.findOuterRangeVariable(qName, this.inlineFunctionStack, this.env);
		}

		/// <summary>
		/// Builds a TryCatch from the braced body and then one catch branch per catch keyword. Each
		/// branch pairs a name-test filter with its handler expression.
		/// </summary>
		protected internal override Expression parseTryCatchExpression()
		{
			this.checkLanguageVersion();
			int currentTokenStartOffset = this.t.currentTokenStartOffset;
			this.nextToken();
			Expression body = this.parseExpression();
			TryCatch tryCatch = new TryCatch(body);
			this.setLocation(tryCatch, currentTokenStartOffset);
			this.expect(215);
			// lookAhead before nextToken reads the token after the closing brace, so
			// isKeyword("catch") sees the following word.
			this.lookAhead();
			this.nextToken();
			// Set to 1 once any catch has been parsed; a try with no catch is rejected after the
			// loop.
			int num = 0;
			ArrayList arrayList = new ArrayList();
			while (this.isKeyword("catch"))
			{
				num = 1;
				arrayList = new ArrayList();
				// Set when a name test's token (60) also ends the test list. The separate token 59
				// is then not expected before the handler.
				int num2 = 0;
				do
				{
					this.nextToken();
					string tokenValue = this.t.currentTokenValue;
					int currentToken = this.t.currentToken;
					// Token 17 and token 207 both give a test that matches any name. The remaining
					// tokens give a full name test, a local-name test after token 70, or a
					// namespace test.
					if (currentToken == 17)
					{
						this.nextToken();
						arrayList.add(AnyNodeTest.getInstance());
					}
					else if (currentToken == 60)
					{
						this.nextToken();
						arrayList.add(this.makeNameTest(1, tokenValue, false));
						num2 = 1;
					}
					else if (currentToken == 70)
					{
						this.nextToken();
						tokenValue = this.t.currentTokenValue;
						if (this.t.currentToken == 60)
						{
							num2 = 1;
						}
						else if (this.t.currentToken != 201)
						{
							this.grumble("Expected name after '*:'");
						}
						this.nextToken();
						arrayList.add(this.makeLocalNameTest(1, tokenValue));
					}
					else if (currentToken == 201)
					{
						this.nextToken();
						arrayList.add(this.makeNameTest(1, tokenValue, false));
					}
					else if (currentToken == 207)
					{
						this.nextToken();
						arrayList.add(AnyNodeTest.getInstance());
					}
					else
					{
						if (currentToken != 208)
						{
							this.grumble("Unrecognized name test");
							return null;
						}
						this.nextToken();
						arrayList.add(this.makeNamespaceTest(1, tokenValue));
					}
				}
				while (this.t.currentToken == 1 && !String.instancehelper_equals(this.t.currentTokenValue, "union"));
				if (num2 == 0)
				{
					this.expect(59);
					this.nextToken();
				}
				QNameTest filter;
				// A single test is used as it is. Two tests, as in "catch a | b", are wrapped in a
				// UnionQNameTest over both.
				if (arrayList.size() == 1)
				{
					filter = (QNameTest)arrayList.get(0);
				}
				else
				{
					filter = new UnionQNameTest(arrayList);
				}
				Expression expression = this.parseExpression();
				tryCatch.addCatchExpression(filter, expression);
				this.expect(215);
				this.lookAhead();
				this.nextToken();
			}
			if (num == 0)
			{
				this.grumble("After try{}, expected 'catch'");
			}
			return tryCatch;
		}

		/// <summary>
		/// If the declared type of an "allowing empty" variable does not permit an empty sequence,
		/// the parser warns. It then wraps the binding sequence in one-or-more, so an empty input
		/// fails at run time.
		/// </summary>
		protected internal override void checkForClauseAllowingEmpty(ForClause clause)
		{
			SequenceType requiredType = clause.getRangeVariable().getRequiredType();
			if (!Cardinality.allowsZero(requiredType.getCardinality()))
			{
				this.warning("When 'allowing empty' is specified, the occurrence indicator on the range variable type should be '?'");
				Expression[] arguments = new Expression[]
				{
					clause.getSequence()
				};
				clause.setSequence(SystemFunction.makeSystemFunction("one-or-more", arguments));
			}
		}

		/// <summary>
		/// Each repetition, separated by token 7, adds one CountClause. Its variable is typed as
		/// any sequence and declared at once, so later clauses can reference it.
		/// </summary>
		protected internal override void parseCountClause(List clauseList)
		{
			do
			{
				CountClause countClause = new CountClause();
				clauseList.add(countClause);
				this.nextToken();
				this.expect(21);
				this.nextToken();
				this.expect(201);
				string currentTokenValue = this.t.currentTokenValue;
				StructuredQName qName = this.makeStructuredQName(currentTokenValue, false);
				SequenceType requiredType = SequenceType.ANY_SEQUENCE;
				this.nextToken();
				LocalVariableBinding localVariableBinding = new LocalVariableBinding(qName, requiredType);
				countClause.setRangeVariable(localVariableBinding);
				this.declareRangeVariable(localVariableBinding);
			}
			while (this.t.currentToken == 7);
		}

		/// <summary>
		/// Builds a GroupByClause in three steps. First it reads the grouping keys, then it
		/// resolves them against bindings earlier in the clause list. Finally it re-declares every
		/// visible variable with its post-grouping type.
		/// </summary>
		protected internal override void parseGroupByClause(List clauseList)
		{
			this.checkLanguageVersion();
			GroupByClause groupByClause = new GroupByClause(this.env.getConfiguration());
			// Grouping variable names, in the order written. arrayList2 runs in parallel and holds
			// one collation name per key.
			ArrayList arrayList = new ArrayList();
			ArrayList arrayList2 = new ArrayList();
			this.nextToken();
			for (;;)
			{
				StructuredQName variableName = this.readVariableName();
				// Token 58 after the name means the key is given as an expression. A LetClause is
				// added before the group-by to bind the name, so the lookup below finds it like
				// any other variable.
				if (this.t.currentToken == 58)
				{
					LetClause letClause = new LetClause();
					clauseList.add(letClause);
					this.nextToken();
					SequenceType sequenceType = SequenceType.ANY_SEQUENCE;
					if (this.t.currentToken == 71)
					{
						this.nextToken();
						sequenceType = this.parseSequenceType();
					}
					LocalVariableBinding localVariableBinding = new LocalVariableBinding(variableName, sequenceType);
					letClause.setSequence(this.parseExprSingle());
					letClause.setRangeVariable(localVariableBinding);
					this.declareRangeVariable(localVariableBinding);
				}
				arrayList.add(variableName);
				if (this.isKeyword("collation"))
				{
					this.nextToken();
					this.expect(202);
					arrayList2.add(this.t.currentTokenValue);
					this.nextToken();
				}
				else
				{
					// Keys without an explicit collation use the static default collation, so both
					// lists always have the same length.
					arrayList2.add(this.env.getDefaultCollationName());
				}
				if (this.t.currentToken != 7)
				{
					break;
				}
				this.nextToken();
			}
			TupleExpression tupleExpression = new TupleExpression();
			TupleExpression tupleExpression2 = new TupleExpression();
			ArrayList arrayList3 = new ArrayList();
			ArrayList arrayList4 = new ArrayList();
			ArrayList arrayList5 = new ArrayList();
			Iterator iterator = arrayList.iterator();
			while (iterator.hasNext())
			{
				StructuredQName structuredQName = (StructuredQName)iterator.next();
				bool found = false;
				// Clauses are searched from the most recent backwards, so the latest binding of a
				// reused name wins. found both ends this search and marks the key as resolved.
				for (int j = clauseList.size() - 1; j >= 0 && !found; j += -1)
				{
					LocalVariableBinding[] rangeVariables = ((Clause)clauseList.get(j)).getRangeVariables();
					int num = rangeVariables.Length;
					for (int k = 0; k < num; k++)
					{
						LocalVariableBinding localVariableBinding2 = rangeVariables[k];
						if (structuredQName.equals(localVariableBinding2.getVariableQName()))
						{
							arrayList5.add(localVariableBinding2);
							arrayList3.add(new LocalVariableReference(localVariableBinding2));
							found = true;
							break;
						}
					}
				}
				if (!found)
				{
					this.grumble("The grouping variable " + structuredQName.getDisplayName() + " must be the name of a variable bound earlier in the FLWOR expression", "XQST0094");
				}
			}
			tupleExpression.setVariables(arrayList3);
			groupByClause.setGroupingTupleExpression(tupleExpression);
			// Every other variable bound by any earlier clause is retained. For "for $x ... let $y
			// ... group by $x", the grouping list is [$x] and the retained list is [$y].
			ArrayList arrayList6 = new ArrayList();
			int l = clauseList.size() - 1;
			while (l >= 0)
			{
				LocalVariableBinding[] rangeVariables2 = ((Clause)clauseList.get(l)).getRangeVariables();
				int num2 = rangeVariables2.Length;
				for (int m = 0; m < num2; m++)
				{
					LocalVariableBinding localVariableBinding3 = rangeVariables2[m];
					if (!arrayList5.contains(localVariableBinding3))
					{
						arrayList6.add(localVariableBinding3);
						arrayList4.add(new LocalVariableReference(localVariableBinding3));
					}
				}
				l += -1;
			}
			tupleExpression2.setVariables(arrayList4);
			groupByClause.setRetainedTupleExpression(tupleExpression2);
			// The new bindings, grouping variables first and then retained ones, replace the old
			// ones in scope.
			LocalVariableBinding[] array = new LocalVariableBinding[arrayList5.size() + arrayList6.size()];
			int n = 0;
			Iterator groupingIterator = arrayList5.iterator();
			while (groupingIterator.hasNext())
			{
				LocalVariableBinding localVariableBinding4 = (LocalVariableBinding)groupingIterator.next();
				// A grouping variable keeps its declared type, since each group has a single key
				// value.
				array[n] = new LocalVariableBinding(localVariableBinding4.getVariableQName(), localVariableBinding4.getRequiredType());
				this.declareRangeVariable(array[n]);
				n++;
			}
			Iterator retainedIterator = arrayList6.iterator();
			while (retainedIterator.hasNext())
			{
				LocalVariableBinding localVariableBinding5 = (LocalVariableBinding)retainedIterator.next();
				ItemType primaryType = localVariableBinding5.getRequiredType().getPrimaryType();
				// A retained variable keeps only its primary item type, with cardinality 57344,
				// since it now gathers values from every tuple in the group.
				array[n] = new LocalVariableBinding(localVariableBinding5.getVariableQName(), SequenceType.makeSequenceType(primaryType, 57344));
				this.declareRangeVariable(array[n]);
				n++;
			}
			groupByClause.setVariableBindings(array);
			// One comparer per key, built from that key's collation. An unknown collation name
			// raises XQST0076.
			GenericAtomicComparer[] array2 = new GenericAtomicComparer[arrayList2.size()];
			XPathContext xpathContext = this.env.makeEarlyEvaluationContext();
			for (int num3 = 0; num3 < array2.Length; num3++)
			{
				string collationName = (string)arrayList2.get(num3);
				StringCollator collator = this.env.getCollation(collationName);
				if (collator == null)
				{
					this.grumble("Unknown collation '" + collationName + "'", "XQST0076");
				}
				array2[num3] = (GenericAtomicComparer)GenericAtomicComparer.makeAtomicComparer(BuiltInAtomicType.ANY_ATOMIC, BuiltInAtomicType.ANY_ATOMIC, collator, xpathContext);
			}
			groupByClause.setComparers(array2);
			clauseList.add(groupByClause);
		}

		/// <summary>
		/// Parses a tumbling or sliding window clause into a WindowClause whose variable slots are
		/// filled by index. Slot 0 holds the window variable, slots 1–4 the start variables
		/// (current, position, previous, next) and slots 5–8 the matching end variables.
		/// </summary>
		protected internal override void parseWindowClause(List clauseList)
		{
			this.checkLanguageVersion();
			WindowClause windowClause = new WindowClause();
			// Token 74 marks a sliding window; any other token at this point gives a tumbling
			// window.
			windowClause.setIsSlidingWindow(this.t.currentToken == 74);
			this.nextToken();
			if (!this.isKeyword("window"))
			{
				this.grumble("after 'sliding' or 'tumbling', expected 'window', but found " + this.currentTokenDisplay());
			}
			this.nextToken();
			StructuredQName qName = this.readVariableName();
			SequenceType sequenceType = SequenceType.ANY_SEQUENCE;
			if (this.t.currentToken == 71)
			{
				this.nextToken();
				sequenceType = this.parseSequenceType();
			}
			LocalVariableBinding localVariableBinding = new LocalVariableBinding(qName, sequenceType);
			windowClause.setVariableBinding(0, localVariableBinding);
			// Current-item variables are typed as exactly one item, while previous and next may be
			// empty. Position variables use a single integer type.
			SequenceType sequenceType2 = SequenceType.SINGLE_ITEM;
			SequenceType requiredType = SequenceType.OPTIONAL_ITEM;
			this.expect(31);
			this.nextToken();
			windowClause.setSequence(this.parseExprSingle());
			if (!this.isKeyword("start"))
			{
				this.grumble("in window clause, expected 'start', but found " + this.currentTokenDisplay());
			}
			// Tokenizer state 1 is used while the start and end variables and keywords are read,
			// and state 0 is restored just before each when-condition is parsed.
			this.t.setState(1);
			this.nextToken();
			if (this.t.currentToken == 21)
			{
				// Each start variable is declared as soon as it is read, so the start condition
				// and everything after it can refer to it.
				LocalVariableBinding variable = new LocalVariableBinding(this.readVariableName(), sequenceType2);
				windowClause.setVariableBinding(1, variable);
				this.declareRangeVariable(variable);
			}
			if (this.isKeyword("at"))
			{
				this.nextToken();
				LocalVariableBinding variable = new LocalVariableBinding(this.readVariableName(), SequenceType.SINGLE_INTEGER);
				windowClause.setVariableBinding(2, variable);
				this.declareRangeVariable(variable);
			}
			if (this.isKeyword("previous"))
			{
				this.nextToken();
				LocalVariableBinding variable = new LocalVariableBinding(this.readVariableName(), requiredType);
				windowClause.setVariableBinding(3, variable);
				this.declareRangeVariable(variable);
			}
			if (this.isKeyword("next"))
			{
				this.nextToken();
				LocalVariableBinding variable = new LocalVariableBinding(this.readVariableName(), requiredType);
				windowClause.setVariableBinding(4, variable);
				this.declareRangeVariable(variable);
			}
			if (!this.isKeyword("when"))
			{
				this.grumble("Expected 'when' condition for window start, but found " + this.currentTokenDisplay());
			}
			this.t.setState(0);
			this.nextToken();
			windowClause.setStartCondition(this.parseExprSingle());
			// "only" turns off inclusion of windows whose end condition is never met.
			if (this.isKeyword("only"))
			{
				windowClause.setIncludeUnclosedWindows(false);
				this.nextToken();
			}
			// The end part is optional for tumbling windows, but a sliding window without it is
			// rejected.
			if (this.isKeyword("end"))
			{
				this.t.setState(1);
				this.nextToken();
				if (this.t.currentToken == 21)
				{
					LocalVariableBinding variable = new LocalVariableBinding(this.readVariableName(), sequenceType2);
					windowClause.setVariableBinding(5, variable);
					this.declareRangeVariable(variable);
				}
				if (this.isKeyword("at"))
				{
					this.nextToken();
					LocalVariableBinding variable = new LocalVariableBinding(this.readVariableName(), SequenceType.SINGLE_INTEGER);
					windowClause.setVariableBinding(6, variable);
					this.declareRangeVariable(variable);
				}
				if (this.isKeyword("previous"))
				{
					this.nextToken();
					LocalVariableBinding variable = new LocalVariableBinding(this.readVariableName(), requiredType);
					windowClause.setVariableBinding(7, variable);
					this.declareRangeVariable(variable);
				}
				if (this.isKeyword("next"))
				{
					this.nextToken();
					LocalVariableBinding variable = new LocalVariableBinding(this.readVariableName(), requiredType);
					windowClause.setVariableBinding(8, variable);
					this.declareRangeVariable(variable);
				}
				if (!this.isKeyword("when"))
				{
					this.grumble("Expected 'when' condition for window end, but found " + this.currentTokenDisplay());
				}
				this.t.setState(0);
				this.nextToken();
				windowClause.setEndCondition(this.parseExprSingle());
			}
			else if (windowClause.isSlidingWindow())
			{
				this.grumble("A sliding window requires an end condition");
			}
			// The window variable is declared only after both conditions have been parsed, so it
			// is in scope only for the clauses that follow.
			this.declareRangeVariable(localVariableBinding);
			clauseList.add(windowClause);
		}

		/// <summary>
		/// Computed namespace constructor: a braced prefix expression, then a braced content
		/// expression that may be empty. Empty content is passed to makeSimpleContent as null.
		/// </summary>
		protected internal override Expression parseNamespaceConstructor(int offset)
		{
			this.checkLanguageVersion();
			this.nextToken();
			Expression expression = this.parseExpression();
			this.expect(215);
			this.lookAhead();
			this.nextToken();
			this.expect(59);
			// Token 59 is the one that opens the content part, and state 0 is set before the
			// tokenizer moves past it.
			this.t.setState(0);
			this.nextToken();
			Expression expression2 = null;
			if (this.t.currentToken != 215)
			{
				expression2 = this.parseExpression();
				this.expect(215);
			}
			this.lookAhead();
			this.nextToken();
			NamespaceConstructor namespaceConstructor = new NamespaceConstructor(expression);
			this.makeSimpleContent(expression2, namespaceConstructor, offset);
			return this.makeTracer(offset, namespaceConstructor, 175, null);
		}

		/// <summary>
		/// Namespace constructor with a literal prefix. The current token text must be a valid
		/// NCName and becomes a StringLiteral, and the braced content is handled as in the computed
		/// form.
		/// </summary>
		protected internal override Expression parseNamedNamespaceConstructor(int offset)
		{
			this.checkLanguageVersion();
			string currentTokenValue = this.t.currentTokenValue;
			NameChecker nameChecker = this.nameChecker;
			CharSequence charSequence = currentTokenValue;
			if (!nameChecker.isValidNCName(charSequence))
			{
				this.grumble("Invalid namespace prefix " + Err.wrap(charSequence));
			}
			StringLiteral stringLiteral = new StringLiteral(charSequence);
			Expression expression = null;
			this.nextToken();
			if (this.t.currentToken != 215)
			{
				expression = this.parseExpression();
				this.expect(215);
			}
			this.lookAhead();
			this.nextToken();
			NamespaceConstructor namespaceConstructor = new NamespaceConstructor(stringLiteral);
			this.setLocation(namespaceConstructor);
			this.makeSimpleContent(expression, namespaceConstructor, offset);
			return this.makeTracer(offset, namespaceConstructor, 175, null);
		}

		/// <summary>
		/// Turns the version check's exception into a yes/no answer: namespace tests are allowed
		/// only for XQUERY30.
		/// </summary>
		protected internal override bool isNamespaceTestAllowed()
		{
			try
			{
				this.checkLanguageVersion();
			}
			catch (XPathException)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Turns "switch (e) case a case b return r ... default return d" into a let expression.
		/// The let binds the atomized operand, and a Choose tests each case group in order.
		/// </summary>
		protected internal override Expression parseSwitchExpression()
		{
			this.checkLanguageVersion();
			int currentTokenStartOffset = this.t.currentTokenStartOffset;
			this.nextToken();
			Expression squared = this.parseExpression();
			this.expect(204);
			this.nextToken();
			ArrayList list = new ArrayList(10);
			ArrayList list2 = new ArrayList(10);
			LetExpression theLetExpression = this.makeLetExpression();
			theLetExpression.setRequiredType(SequenceType.OPTIONAL_ATOMIC);
			// The operand is bound once to a fixed variable in the Saxon namespace, so it is
			// evaluated only once however many case values there are.
			theLetExpression.setVariableQName(new StructuredQName("zz", "http://saxon.sf.net/", "zz_switchVar"));
			theLetExpression.setSequence(new Atomizer(squared));
			for (;;)
			{
				ArrayList arrayList = new ArrayList(4);
				this.expect(67);
				do
				{
					this.nextToken();
					Expression caseValue = this.parseExprSingle();
					arrayList.add(caseValue);
				}
				while (this.t.currentToken == 67);
				this.expect(25);
				this.nextToken();
				Expression item = this.parseExprSingle();
				// The first case value in a group starts a new condition and records its return
				// expression. Each further value is OR-ed onto that condition, so "case 1 case 2
				// return 'a'" gives ($v cmp 1) or ($v cmp 2) → 'a'.
				for (int num = 0; num < arrayList.size(); num++)
				{
					EquivalenceComparison o = new EquivalenceComparison(new VariableReference(theLetExpression), 50, (Expression)arrayList.get(num));
					if (num == 0)
					{
						list.add(o);
						list2.add(item);
					}
					else
					{
						Expression item2 = new OrExpression((Expression)list.remove(list.size() - 1), o);
						list.add(item2);
					}
				}
				if (this.t.currentToken != 67)
				{
					break;
				}
			}
			this.expect(212);
			this.nextToken();
			this.expect(25);
			this.nextToken();
			Expression item3 = this.parseExprSingle();
			// The default branch is added last with the condition true, so it applies only when no
			// earlier case matches.
			list.add(new Literal(BooleanValue.TRUE));
			list2.add(item3);
			Choose container = new Choose((Expression[])list.toArray(new Expression[list.size()]), (Expression[])list2.toArray(new Expression[list2.size()]));
			theLetExpression.setAction(container);
			return this.makeTracer(currentTokenStartOffset, theLetExpression, 2026, null);
		}

		/// <summary>
		/// Handles "declare context item". The item is stored as a global variable with a fixed
		/// Saxon name, and the executable records that name as the initial context item.
		/// </summary>
		protected internal override void parseContextItemDeclaration()
		{
			int currentTokenStartOffset = this.t.currentTokenStartOffset;
			this.nextToken();
			if (!this.isKeyword("item"))
			{
				this.grumble("After 'declare context', expected 'item'");
			}
			// Only one such declaration is allowed per executable; a second raises XQST0099.
			if (this.getExecutable().getInitialContextItemVariableName() != null)
			{
				this.grumble("More than one context item declaration found", "XQST0099", currentTokenStartOffset);
			}
			GlobalVariableDefinition globalVariableDefinition = new GlobalVariableDefinition();
			globalVariableDefinition.setLineNumber(this.t.getLineNumber());
			globalVariableDefinition.setSystemId(this.env.getSystemId());
			StructuredQName qName = new StructuredQName("saxon", "http://saxon.sf.net/", "context-item");
			globalVariableDefinition.setVariableQName(qName);
			this.t.setState(1);
			this.nextToken();
			SequenceType sequenceType = SequenceType.ANY_SEQUENCE;
			if (this.t.currentToken == 71)
			{
				this.t.setState(2);
				this.nextToken();
				sequenceType = this.parseSequenceType();
			}
			globalVariableDefinition.setRequiredType(sequenceType);
			// Token 58 gives a fixed value. "external" makes it a parameter, and under XQUERY30 a
			// default value may follow token 58.
			if (this.t.currentToken == 58)
			{
				this.t.setState(0);
				this.nextToken();
				Expression value = this.parseExprSingle();
				globalVariableDefinition.setIsParameter(false);
				globalVariableDefinition.setValueExpression(this.makeTracer(currentTokenStartOffset, value, 204, qName));
			}
			else if (this.t.currentToken == 201 && String.instancehelper_equals("external", (object)this.t.currentTokenValue))
			{
				globalVariableDefinition.setIsParameter(true);
				this.nextToken();
				if (this.t.currentToken == 58 && String.instancehelper_equals(QueryParser.XQUERY30, (object)this.queryVersion))
				{
					this.t.setState(0);
					this.nextToken();
					Expression value = this.parseExprSingle();
					globalVariableDefinition.setValueExpression(this.makeTracer(currentTokenStartOffset, value, 204, qName));
				}
			}
			else
			{
				this.grumble("Expected ':=' or 'external' in context item declaration");
			}
			// The static context is cast to QueryModule in order to register the variable. Any
			// error from that is reported under its own error code.
			QueryModule queryModule = (QueryModule)this.env;
			try
			{
				queryModule.declareVariable(globalVariableDefinition);
			}
			catch (XPathException ex)
			{
				this.grumble(ex.getMessage(), ex.getErrorCodeQName(), -1);
			}
			this.getExecutable().setInitialContextItemVariableName(qName);
		}

		protected internal override void parseDecimalFormatDeclaration()
		{
			// Named decimal format. A name already known to the decimal format manager raises
			// XQST0096 before any properties are read.
			this.nextToken();
			this.expect(201);
			StructuredQName structuredQName = this.makeStructuredQName(this.t.currentTokenValue, false);
			if (this.env.getDecimalFormatManager().getNamedDecimalFormat(structuredQName) != null)
			{
				this.grumble("Duplicate declaration of decimal-format " + structuredQName.getDisplayName(), "XQST0096");
			}
			this.nextToken();
			this.parseDecimalFormatProperties(structuredQName);
		}

		protected internal override void parseDefaultDecimalFormat()
		{
			// The flag allows just one default decimal-format declaration per parser; a second
			// raises XQST0096.
			if (this.foundDefaultDecimalFormat)
			{
				this.grumble("Duplicate declaration of default decimal-format", "XQST0096");
			}
			this.foundDefaultDecimalFormat = true;
			this.parseDecimalFormatProperties(null);
		}

		/// <summary>
		/// Set once the default decimal format has been declared. A child parser from newParser
		/// starts with it cleared.
		/// </summary>
		internal bool foundDefaultDecimalFormat;

		/// <summary>
		/// Stack of enclosing inline function scopes. It is shared with the XPath30Parser helpers,
		/// which use it to parse inline functions and to find outer variables.
		/// </summary>
		internal Stack inlineFunctionStack;
	}
}
