/*
 * Extends the base XQuery parser with XQuery 3.0 constructs and update syntax. The constructor
 * records the requested query version and whether update syntax is accepted, and 3.0-specific
 * overrides such as try/catch, switch, window, group-by and count call checkLanguageVersion first,
 * so they are rejected unless the version is XQUERY30. parseExprSingle sends update expressions to
 * UpdateParser, and higher-order function forms go to XPath30Parser once checkHofFeature finds the
 * feature is not prohibited. Per-parser flags and sets catch repeated prolog declarations, and
 * inlineFunctionStack is shared with XPath30Parser so variable lookup can reach enclosing
 * inline-function scopes.
 */
using System;
using System.Runtime.CompilerServices;
using com.weldelia.serialize;
using com.weldelia.update;
using com.weldelia.expr.flwor;
namespace com.weldelia.expr
{
	/// <summary>
	/// This subclass of the QueryParser handles extensions to the XQuery syntax.
	/// </summary>
	public class ExtendedXQueryParser : net.sf.saxon.query.QueryParser
	{
		/// <summary>
		/// Set from the constructor's updating argument. It gates UpdateParser dispatch in
		/// parseExprSingle, the revalidation declaration, and the bit 8 added in
		/// getPermittedFunctions.
		/// </summary>
		private bool acceptUpdateSyntax = false;
		/// <summary>
		/// Set by the first default decimal-format declaration, so a second one in the same parser
		/// raises XQST0111.
		/// </summary>
		private bool foundDefaultDecimalFormat;
		/// <summary>
		/// Passed to XPath30Parser when inline functions are parsed and searched by
		/// findRangeVariable. A name not bound in the current scope can therefore resolve to a
		/// range variable of an enclosing one.
		/// </summary>
		private java.util.Stack inlineFunctionStack = new java.util.Stack();
		/// <summary>
		/// Full QNames of output declarations already handled; meeting the same QName again raises
		/// XQST0110.
		/// </summary>
		private java.util.Set outputPropertiesSeen = new java.util.HashSet(4);
		/// <summary>
		/// Set by the first revalidation declaration; a second one raises XUST0003.
		/// </summary>
		private bool foundRevalidationDeclaration;
		/// <summary>
		/// Set by the first context item declaration; a second one in this parser raises XQST0099.
		/// </summary>
		private bool foundContextItemDeclaration;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void EmptyStaticInitializer()
		{
		}

		/// <summary>
		/// Resets every flag and collection, then stores the version string and the update switch.
		/// Only the exact XQUERY30 value sets languageVersion to 3.0 and enables XPath 3.0 syntax;
		/// any other version keeps the base class defaults.
		/// </summary>
		public ExtendedXQueryParser(string queryVersion, bool updating) : base()
		{
			acceptUpdateSyntax = false;
			foundDefaultDecimalFormat = false;
			inlineFunctionStack = new java.util.Stack();
			outputPropertiesSeen = new java.util.HashSet(4);
			foundRevalidationDeclaration = false;
			foundContextItemDeclaration = false;
			this.queryVersion = queryVersion;
			acceptUpdateSyntax = updating;
			if (java.lang.String.instancehelper_equals(queryVersion, XQUERY30))
			{
				languageVersion = net.sf.saxon.value.DecimalValue.THREE;
				allowXPath30Syntax = true;
			}
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		private void checkLanguageVersion()
		{
			// Compares with the queryVersion given to the constructor. Any other value makes
			// grumble report the 3.0 construct currently being parsed.
			if (!java.lang.String.instancehelper_equals(XQUERY30, queryVersion))
			{
				grumble("To use XQuery 3.0 syntax, you must request XQuery version 3.0 both in the prolog and in the command line or API");
			}
		}

		protected internal override bool isReservedInQuery(string uri)
		{
			// For XQuery 3.0 the 3.0 list of reserved namespaces applies; every other version uses
			// the base class rule.
			if (java.lang.String.instancehelper_equals(queryVersion, XQUERY30))
			{
				return net.sf.saxon.lib.NamespaceConstant.isReservedInQuery30(uri);
			}
			return base.isReservedInQuery(uri);
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		public override net.sf.saxon.expr.Expression parseExprSingle()
		{
			// Update expressions are recognized only when update syntax is accepted; otherwise
			// every token, including these six, goes to the base parser. Each of tokens 111 to 115
			// and 219 selects one UpdateParser routine, which receives this parser so it can go on
			// reading tokens.
			if (acceptUpdateSyntax)
			{
				int token = t.currentToken;
				if (token != 111)
				{
					if (token != 112)
					{
						if (token != 113)
						{
							if (token != 114)
							{
								if (token != 115)
								{
									if (token != 219)
									{
										return base.parseExprSingle();
									}
									return UpdateParser.parseTransformExpression(this);
								}
								return UpdateParser.parseRenameExpression(this);
							}
							return UpdateParser.parseReplaceValueExpression(this);
						}
						return UpdateParser.parseReplaceNodeExpression(this);
					}
					return UpdateParser.parseDeleteExpression(this);
				}
				return UpdateParser.parseInsertExpression(this);
			}
			return base.parseExprSingle();
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		private void checkHofFeature()
		{
			if (((net.sf.saxon.query.QueryModule)getStaticContext()).getFeaturesProhibited().contains(makeStructuredQName("higher-order-function", "http://www.w3.org/2012/xquery")))
			{
				java.lang.StringBuilder message = new java.lang.StringBuilder().append("The higher order function feature is disabled but is used on line number: ");
				grumble(message.append(getTokenizer().getLineNumber()).toString(), "XQST0129");
			}
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		private net.sf.saxon.om.StructuredQName readVariableName()
		{
			// Requires token 21 followed by name token 201 and consumes both. The name is resolved
			// with an empty default namespace, so an unprefixed variable name is in no namespace.
			// The tokenizer is left on the token after the name.
			expect(21);
			nextToken();
			expect(201);
			string name = t.currentTokenValue;
			nextToken();
			return makeStructuredQName(name, "");
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		private void parseDecimalFormatProperties(net.sf.saxon.om.StructuredQName name)
		{
			// Kept so that consistency errors found after the loop point at the start of the whole
			// property list, not at its last property.
			int startOffset = t.currentTokenStartOffset;
			net.sf.saxon.trans.DecimalFormatManager manager = env.getDecimalFormatManager();
			// A null name selects the default format; a named format comes from
			// obtainNamedDecimalFormat. The properties below modify whichever symbol set is
			// returned.
			net.sf.saxon.trans.DecimalSymbols symbols = ((name == null) ? manager.getDefaultDecimalFormat() : manager.obtainNamedDecimalFormat(name));
			symbols.setHostLanguage(51);
			// Property names already given in this declaration. A repeat is reported as XQST0114
			// at its own offset before its value is read.
			java.util.HashSet seen = new java.util.HashSet(10);
			// Reads triples of property name, token 6 and a token 202 value until token 149 is
			// current.
			while (t.currentToken != 149)
			{
				int offset = t.currentTokenStartOffset;
				string format = t.currentTokenValue;
				if (seen.contains(format))
				{
					grumble("Property name " + format + " is defined more than once", "XQST0114", offset);
				}
				nextToken();
				expect(6);
				nextToken();
				expect(202);
				string text = t.currentTokenValue;
				nextToken();
				// The name is recorded only after its value has been read, so a duplicate is
				// detected on its second occurrence.
				seen.add(format);
				if (java.lang.String.instancehelper_equals(format, "decimal-separator"))
				{
					symbols.setDecimalSeparator(text);
				}
				else if (java.lang.String.instancehelper_equals(format, "grouping-separator"))
				{
					symbols.setGroupingSeparator(text);
				}
				else if (java.lang.String.instancehelper_equals(format, "infinity"))
				{
					symbols.setInfinity(text);
				}
				else if (java.lang.String.instancehelper_equals(format, "minus-sign"))
				{
					symbols.setMinusSign(text);
				}
				else if (java.lang.String.instancehelper_equals(format, "NaN"))
				{
					symbols.setNaN(text);
				}
				else if (java.lang.String.instancehelper_equals(format, "percent"))
				{
					symbols.setPercent(text);
				}
				else if (java.lang.String.instancehelper_equals(format, "per-mille"))
				{
					symbols.setPerMille(text);
				}
				else if (java.lang.String.instancehelper_equals(format, "zero-digit"))
				{
					// If setZeroDigit rejects the value, the same exception is rethrown with its
					// code changed to XQST0097 and its message kept.
					try
					{
						symbols.setZeroDigit(text);
					}
					catch (net.sf.saxon.trans.XPathException e)
					{
						e.setErrorCode("XQST0097");
						throw;
					}
				}
				else if (java.lang.String.instancehelper_equals(format, "digit"))
				{
					symbols.setDigit(text);
				}
				else
				{
					// Any property name outside the recognized list is reported as XPST0003 at
					// that property's offset.
					if (!java.lang.String.instancehelper_equals(format, "pattern-separator"))
					{
						grumble("Unknown decimal-format property: " + format, "XPST0003", offset);
						continue;
					}
					symbols.setPatternSeparator(text);
				}
			}
			// After all properties are applied, checkConsistency examines the whole symbol set.
			// Its message is reported again under XQST0098 at startOffset.
			try
			{
				symbols.checkConsistency(name);
			}
			catch (net.sf.saxon.trans.XPathException e)
			{
				grumble(e.getMessage(), "XQST0098", startOffset);
			}
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		private void checkXQueryUpdate()
		{
			// Guards update-only prolog declarations such as revalidation.
			if (!acceptUpdateSyntax)
			{
				grumble("XQuery update syntax encountered in a non-updating query");
			}
		}

		public override net.sf.saxon.query.QueryParser newParser()
		{
			// The new parser gets the same version and update setting, so it accepts the same
			// syntax. Its duplicate-tracking flags and sets start empty.
			return new ExtendedXQueryParser(queryVersion, acceptUpdateSyntax);
		}

		public override int getPermittedFunctions()
		{
			// Builds a bit mask. Bit 1 is always set, 16 is added for XQuery 3.0, and 8 is added
			// when update syntax is accepted. For example, an updating 3.0 parser returns 1|16|8 =
			// 25, and a non-updating parser of another version returns 1.
			int num = 1;
			if (java.lang.String.instancehelper_equals(queryVersion, XQUERY30))
			{
				num |= 16;
			}
			if (acceptUpdateSyntax)
			{
				num |= 8;
			}
			return num;
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		protected internal override java.util.Map parseAnnotations()
		{
			// Reads annotations in a loop that continues while token 98 follows one, and collects
			// them in a map keyed by QName. Duplicates are reported, and each new annotation is
			// checked with Annotation.mutuallyExclusive against every earlier one.
			checkLanguageVersion();
			java.util.HashMap hashMap = new java.util.HashMap();
			int num = 0;
			while (true)
			{
				// The tokenizer is switched to state 1 to read the annotation name, then back to
				// state 0 once name token 201 has been confirmed.
				t.setState(1);
				nextToken();
				expect(201);
				t.setState(0);
				net.sf.saxon.om.StructuredQName structuredQName;
				string text;
				if (java.lang.String.instancehelper_indexOf(t.currentTokenValue, 58) < 0)
				{
					text = "http://www.w3.org/2012/xquery";
					structuredQName = new net.sf.saxon.om.StructuredQName("", text, t.currentTokenValue);
				}
				else
				{
					structuredQName = makeStructuredQName(t.currentTokenValue, "");
					text = structuredQName.getURI();
				}
				Annotation30 annotation = new Annotation30(structuredQName);
				if (hashMap.get(structuredQName) != null)
				{
					grumble("Annotation " + structuredQName.getDisplayName() + " appears more than once");
				}
				// In that namespace only private, public, updating and simple are accepted, and
				// each gets an Int64 parameter holding num, which is 0 here. Other names must be
				// in a namespace that is neither reserved nor empty; both cases are reported as
				// XQST0045.
				if (java.lang.String.instancehelper_equals(text, "http://www.w3.org/2012/xquery"))
				{
					if (!structuredQName.equals(net.sf.saxon.query.Annotation.PRIVATE) && !structuredQName.equals(net.sf.saxon.query.Annotation.PUBLIC) && !structuredQName.equals(net.sf.saxon.query.Annotation.UPDATING) && !structuredQName.equals(net.sf.saxon.query.Annotation.SIMPLE))
					{
						grumble("Unrecognized variable or function annotation " + structuredQName.getDisplayName());
					}
					annotation.addAnnotationParameter(new net.sf.saxon.value.Int64Value((long)num));
				}
				else if (isReservedInQuery(text))
				{
					grumble("The annotation " + t.currentTokenValue + " is in a reserved namespace", "XQST0045");
				}
				else if (java.lang.String.instancehelper_equals(text, ""))
				{
					grumble("The annotation " + t.currentTokenValue + " is in no namespace", "XQST0045");
				}
				java.util.Iterator iterator = ((java.util.Map)hashMap).values().iterator();
				while (iterator.hasNext())
				{
					net.sf.saxon.query.Annotation other = (net.sf.saxon.query.Annotation)iterator.next();
					if (net.sf.saxon.query.Annotation.mutuallyExclusive(annotation, other))
					{
						grumble("The annotations %" + annotation.getAnnotationQName().getDisplayName() + " and %" + other.getAnnotationQName().getDisplayName() + " cannot both be present on the same function or variable");
					}
				}
				// The annotation is stored only after the checks, so it is compared with earlier
				// annotations and never with itself.
				hashMap.put(structuredQName, annotation);
				nextToken();
				// Token 5 opens an optional parameter list. Token 204 appearing straight away
				// means the list is empty, and that is reported.
				if (t.currentToken == 5)
				{
					nextToken();
					if (t.currentToken == 204)
					{
						grumble("Annotation parameter list cannot be empty");
					}
					while (true)
					{
						// Each parameter is parsed as a full expression but must turn out to be a
						// Literal whose value is a string or number; such values are appended in
						// order. Token 204 closes the list; otherwise token 7 must separate
						// parameters.
						net.sf.saxon.expr.Expression expression = parseExprSingle();
						if (expression is net.sf.saxon.expr.Literal)
						{
							net.sf.saxon.om.GroundedValue value = ((net.sf.saxon.expr.Literal)expression).getValue();
							if (value is net.sf.saxon.value.StringValue || value is net.sf.saxon.value.NumericValue)
							{
								annotation.addAnnotationParameter((net.sf.saxon.value.AtomicValue)value);
							}
							else
							{
								grumble("Annotation parameter must be a string or number");
							}
						}
						else
						{
							grumble("Annotation parameter must be a literal");
						}
						if (t.currentToken == 204)
						{
							nextToken();
							break;
						}
						expect(7);
						nextToken();
					}
				}
				// When no further token 98 follows, the map holds every annotation read in this
				// call.
				if (t.currentToken != 98)
				{
					return hashMap;
				}
			}
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		protected internal override void parseOutputDeclaration(net.sf.saxon.om.StructuredQName varName, string value)
		{
			checkLanguageVersion();
			// Output declarations are accepted only in a main module (XQST0108). Each QName is
			// accepted once (XQST0110), checked against outputPropertiesSeen before the name is
			// added.
			if (!((net.sf.saxon.query.QueryModule)env).isMainModule())
			{
				grumble("Output declarations must not appear in a library module", "XQST0108");
			}
			string localPart = varName.getLocalPart();
			if (outputPropertiesSeen.contains(varName))
			{
				grumble("Duplicate output declaration (" + varName + ")", "XQST0110");
			}
			outputPropertiesSeen.add(varName);
			// parameter-document is handled here. The value is resolved as a URI against the
			// static base URI using the configuration's URIResolver, and the document is built.
			// SerializationParamsHandler then reads its serialization parameters, and each one is
			// written into the executable's default output properties, replacing any earlier
			// value. A TransformerException from the resolver is rethrown as an XPathException.
			if (java.lang.String.instancehelper_equals(localPart, "parameter-document"))
			{
				string text = value;
				javax.xml.transform.Source source;
				try
				{
					source = env.getConfiguration().getURIResolver().resolve(text, env.getBaseURI());
				}
				catch (javax.xml.transform.TransformerException e)
				{
					throw net.sf.saxon.trans.XPathException.makeXPathException(e);
				}
				net.sf.saxon.lib.ParseOptions options = new net.sf.saxon.lib.ParseOptions();
				options.setSchemaValidationMode(2);
				net.sf.saxon.om.DocumentInfo documentInfo = env.getConfiguration().buildDocument(source);
				SerializationParamsHandler serializationParamsHandler = new SerializationParamsHandler();
				serializationParamsHandler.setSerializationParams(documentInfo);
				java.util.Properties serializationProperties = serializationParamsHandler.getSerializationProperties();
				java.util.Properties defaultOutputProperties = getExecutable().getDefaultOutputProperties();
				java.util.Iterator iterator = serializationProperties.stringPropertyNames().iterator();
				while (iterator.hasNext())
				{
					string key = (string)iterator.next();
					defaultOutputProperties.setProperty(key, serializationProperties.getProperty(key));
				}
				return;
			}
			// Any other local name is passed, with its value and the static namespace resolver, to
			// ResultDocument.setSerializationProperty, which sets it in the same default output
			// properties.
			java.util.Properties defaultOutputProperties2 = getExecutable().getDefaultOutputProperties();
			net.sf.saxon.expr.instruct.ResultDocument.setSerializationProperty(defaultOutputProperties2, "", localPart, value, env.getNamespaceResolver(), false, env.getConfiguration());
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		protected internal override net.sf.saxon.expr.Expression parseLiteralFunctionItem()
		{
			// Function literals, function item types, dynamic calls and inline functions all
			// require XQuery 3.0 and an allowed higher-order-function feature before XPath30Parser
			// parses them.
			checkLanguageVersion();
			checkHofFeature();
			return XPath30Parser.parseLiteralFunctionItem(this);
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		protected internal override net.sf.saxon.type.ItemType parseFunctionItemType()
		{
			checkLanguageVersion();
			checkHofFeature();
			return XPath30Parser.parseFunctionItemType(this);
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		public override net.sf.saxon.expr.Expression parseFunctionArgument()
		{
			// Token 213 in an argument position is consumed and returned as null instead of an
			// expression. This form needs XQuery 3.0.
			if (t.currentToken == 213)
			{
				checkLanguageVersion();
				nextToken();
				return null;
			}
			return base.parseFunctionArgument();
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		protected internal override net.sf.saxon.type.ItemType parseMapItemType()
		{
			checkLanguageVersion();
			return XPath30Parser.parseMapItemType(this);
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		protected internal override net.sf.saxon.type.ItemType parseParenthesizedItemType()
		{
			// Consumes the opening token, parses the enclosed item type, then requires token 204
			// and moves past it.
			checkLanguageVersion();
			nextToken();
			net.sf.saxon.type.ItemType result = parseItemType();
			expect(204);
			nextToken();
			return result;
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		protected internal override net.sf.saxon.expr.Expression parseDynamicFunctionCall(net.sf.saxon.expr.Expression functionItem)
		{
			checkLanguageVersion();
			checkHofFeature();
			return XPath30Parser.parseDynamicFunctionCall(functionItem, this);
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		protected internal override net.sf.saxon.expr.Expression parseInlineFunction(java.util.Map annotations)
		{
			checkLanguageVersion();
			checkHofFeature();
			return XPath30Parser.parseInlineFunction(this, inlineFunctionStack, annotations);
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		protected internal override net.sf.saxon.expr.Expression makeCurriedFunction(int offset, net.sf.saxon.om.StructuredQName name, net.sf.saxon.expr.Expression[] args, net.sf.saxon.z.IntSet placeMarkers)
		{
			// Delegates with no version check, passing this parser and the static context so
			// XPath30Parser can build the function from the name, the arguments and placeMarkers.
			return XPath30Parser.makeCurriedFunction(this, env, offset, name, args, placeMarkers);
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		protected internal override net.sf.saxon.expr.Expression parseMapExpression()
		{
			checkLanguageVersion();
			return XPath30Parser.parseMapExpression(this);
		}

		protected internal override net.sf.saxon.expr.Binding findRangeVariable(net.sf.saxon.om.StructuredQName qName)
		{
			// Bindings in the current scope are tried first. Only when none matches does
			// XPath30Parser search the scopes recorded on inlineFunctionStack.
			net.sf.saxon.expr.Binding binding = base.findRangeVariable(qName);
			if (binding != null)
			{
				return binding;
			}
			return XPath30Parser.findOuterRangeVariable(qName, inlineFunctionStack, env);
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		protected internal override net.sf.saxon.expr.Expression parseTryCatchExpression()
		{
			// Parses the try body in braces, then one or more catch clauses. Each clause's name
			// tests are collected, combined into a UnionQNameTest when there is more than one, and
			// stored with the clause's expression on the TryCatch.
			checkLanguageVersion();
			int currentTokenStartOffset = t.currentTokenStartOffset;
			nextToken();
			TryCatch tryCatch = new TryCatch(parseExpression());
			setLocation(tryCatch, currentTokenStartOffset);
			expect(215);
			lookAhead();
			nextToken();
			// num becomes 1 once any catch clause has been read; if it is still 0 afterwards, the
			// missing catch is reported.
			int num = 0;
			java.util.ArrayList arrayList = new java.util.ArrayList();
			while (isKeyword("catch"))
			{
				arrayList.clear();
				num = 1;
				int num2 = 0;
				do
				{
					nextToken();
					string text = t.currentTokenValue;
					int currentToken = t.currentToken;
					// Tokens 17 and 207 add a test that matches any name. Tokens 60 and 201 add a
					// name test, 208 adds a namespace test, and 70 followed by a name adds a
					// local-name test. Any other token reports an error and yields a null result.
					if (currentToken == 17 || currentToken == 207)
					{
						nextToken();
						arrayList.add(net.sf.saxon.pattern.AnyNodeTest.getInstance());
					}
					else if (currentToken == 60)
					{
						nextToken();
						arrayList.add(makeNameTest(1, text, false));
						num2 = 1;
					}
					else if (currentToken == 201)
					{
						nextToken();
						arrayList.add(makeNameTest(1, text, false));
					}
					else if (currentToken == 208)
					{
						nextToken();
						arrayList.add(makeNamespaceTest(1, text));
					}
					else if (currentToken == 70)
					{
						nextToken();
						text = t.currentTokenValue;
						if (t.currentToken == 60)
						{
							num2 = 1;
						}
						else if (t.currentToken != 201)
						{
							grumble("Expected name after '*:'");
						}
						nextToken();
						arrayList.add(makeLocalNameTest(1, text));
					}
					else
					{
						grumble("Unrecognized name test");
						return null;
					}
				}
				while (t.currentToken == 1 && !java.lang.String.instancehelper_equals(t.currentTokenValue, "union"));
				// num2 is 1 when any test in this clause came from token 60, either directly or
				// after token 70. In that case the expect(59) step is skipped.
				if (num2 == 0)
				{
					expect(59);
					nextToken();
				}
				net.sf.saxon.pattern.QNameTest test;
				if (arrayList.size() == 1)
				{
					test = (net.sf.saxon.pattern.QNameTest)arrayList.get(0);
				}
				else
				{
					test = new net.sf.saxon.pattern.UnionQNameTest(arrayList);
				}
				// catchDepth is raised only while a catch body is parsed and is lowered after its
				// closing token 215 has been passed.
				catchDepth++;
				net.sf.saxon.expr.Expression catchExpression = parseExpression();
				tryCatch.addCatchExpression(test, catchExpression);
				expect(215);
				lookAhead();
				nextToken();
				catchDepth--;
			}
			if (num == 0)
			{
				grumble("After try{}, expected 'catch'");
			}
			return tryCatch;
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		protected internal override void checkForClauseAllowingEmpty(net.sf.saxon.expr.flwor.ForClause clause)
		{
			// If the range variable's declared type does not allow an empty sequence, a warning is
			// issued. The binding sequence is then wrapped in one-or-more, so an empty input
			// raises a dynamic error instead of being bound.
			net.sf.saxon.value.SequenceType requiredType = clause.getRangeVariable().getRequiredType();
			if (!net.sf.saxon.value.Cardinality.allowsZero(requiredType.getCardinality()))
			{
				warning("When 'allowing empty' is specified, the occurrence indicator on the range variable type should be '?'");
				clause.setSequence(net.sf.saxon.functions.SystemFunctionCall.makeSystemFunction("one-or-more", new net.sf.saxon.expr.Expression[]
					{
						clause.getSequence()
					}));
			}
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		protected internal override void parseCountClause(java.util.List clauseList)
		{
			// Creates one CountClause per variable and adds each to clauseList before its name is
			// read. Each variable is typed as any sequence and declared as a range variable. The
			// loop continues while token 7 follows a name.
			checkLanguageVersion();
			CountClause countClause;
			do
			{
				countClause = new CountClause();
				clauseList.add(countClause);
				nextToken();
				expect(21);
				nextToken();
				expect(201);
				string currentTokenValue = t.currentTokenValue;
				net.sf.saxon.om.StructuredQName variableQName = makeStructuredQName(currentTokenValue, "");
				net.sf.saxon.value.SequenceType type = net.sf.saxon.value.SequenceType.ANY_SEQUENCE;
				nextToken();
				net.sf.saxon.expr.flwor.LocalVariableBinding localVariableBinding = new net.sf.saxon.expr.flwor.LocalVariableBinding(variableQName, type);
				countClause.setRangeVariable(localVariableBinding);
				declareRangeVariable(localVariableBinding);
			} while (t.currentToken == 7);
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		protected internal override void parseGroupByClause(java.util.List clauseList)
		{
			// Builds the GroupByClause in three passes: it reads the grouping keys, resolves them
			// to earlier bindings, and then creates fresh bindings for every variable visible
			// after grouping.
			checkLanguageVersion();
			GroupByClause groupByClause = new GroupByClause(env.getConfiguration());
			java.util.ArrayList arrayList = new java.util.ArrayList();
			java.util.ArrayList arrayList2 = new java.util.ArrayList();
			nextToken();
			while (true)
			{
				net.sf.saxon.om.StructuredQName structuredQName = readVariableName();
				// When token 58 follows the name, the key has its own expression. A LetClause,
				// optionally typed after token 71, is added to clauseList, so the lookup below
				// finds it. Its expression is parsed before the new variable is declared, so it
				// cannot refer to that variable.
				if (t.currentToken == 58)
				{
					net.sf.saxon.expr.flwor.LetClause letClause = new net.sf.saxon.expr.flwor.LetClause();
					clauseList.add(letClause);
					nextToken();
					net.sf.saxon.value.SequenceType sequenceType = net.sf.saxon.value.SequenceType.ANY_SEQUENCE;
					if (t.currentToken == 71)
					{
						nextToken();
						sequenceType = parseSequenceType();
					}
					net.sf.saxon.expr.flwor.LocalVariableBinding localVariableBinding = new net.sf.saxon.expr.flwor.LocalVariableBinding(structuredQName, sequenceType);
					letClause.setSequence(parseExprSingle());
					letClause.setRangeVariable(localVariableBinding);
					declareRangeVariable(localVariableBinding);
				}
				arrayList.add(structuredQName);
				// Each key gets a collation: either the token 202 value after "collation" or the
				// static default. This keeps arrayList2 aligned index by index with the key names
				// in arrayList.
				if (isKeyword("collation"))
				{
					nextToken();
					expect(202);
					arrayList2.add(t.currentTokenValue);
					nextToken();
				}
				else
				{
					arrayList2.add(env.getDefaultCollationName());
				}
				if (t.currentToken != 7)
				{
					break;
				}
				nextToken();
			}
			net.sf.saxon.expr.flwor.TupleExpression tupleExpression = new net.sf.saxon.expr.flwor.TupleExpression();
			net.sf.saxon.expr.flwor.TupleExpression tupleExpression2 = new net.sf.saxon.expr.flwor.TupleExpression();
			java.util.ArrayList arrayList3 = new java.util.ArrayList();
			java.util.ArrayList arrayList4 = new java.util.ArrayList();
			java.util.ArrayList arrayList5 = new java.util.ArrayList();
			java.util.Iterator iterator = arrayList.iterator();
			while (iterator.hasNext())
			{
				net.sf.saxon.om.StructuredQName structuredQName2 = (net.sf.saxon.om.StructuredQName)iterator.next();
				bool flag = false;
				// Searches clauses from the last back to the first, so the most recent binding of
				// a name wins. A match adds the binding to arrayList5 and a reference to it to the
				// grouping tuple; a name with no match raises XQST0094.
				int i = clauseList.size() - 1;
				while (i >= 0 && !flag)
				{
					net.sf.saxon.expr.flwor.LocalVariableBinding[] rangeVariables = ((net.sf.saxon.expr.flwor.Clause)clauseList.get(i)).getRangeVariables();
					int num = rangeVariables.Length;
					int num2 = 0;
					while (num2 < num)
					{
						net.sf.saxon.expr.flwor.LocalVariableBinding localVariableBinding2 = rangeVariables[num2];
						if (structuredQName2.equals(localVariableBinding2.getVariableQName()))
						{
							arrayList5.add(localVariableBinding2);
							arrayList3.add(new net.sf.saxon.expr.LocalVariableReference(localVariableBinding2));
							flag = true;
							break;
						}
						num2++;
					}
					i += -1;
				}
				if (!flag)
				{
					grumble("The grouping variable " + structuredQName2.getDisplayName() + " must be the name of a variable bound earlier in the FLWOR expression", "XQST0094");
				}
			}
			tupleExpression.setVariables(arrayList3);
			groupByClause.setGroupingTupleExpression(tupleExpression);
			java.util.ArrayList arrayList6 = new java.util.ArrayList();
			// Every binding in the FLWOR that is not a grouping key becomes a retained variable,
			// again collected from the last clause backwards.
			int j = clauseList.size() - 1;
			while (j >= 0)
			{
				net.sf.saxon.expr.flwor.LocalVariableBinding[] rangeVariables2 = ((net.sf.saxon.expr.flwor.Clause)clauseList.get(j)).getRangeVariables();
				int num3 = rangeVariables2.Length;
				int num4 = 0;
				while (num4 < num3)
				{
					net.sf.saxon.expr.flwor.LocalVariableBinding localVariableBinding3 = rangeVariables2[num4];
					if (!arrayList5.contains(localVariableBinding3))
					{
						arrayList6.add(localVariableBinding3);
						arrayList4.add(new net.sf.saxon.expr.LocalVariableReference(localVariableBinding3));
					}
					num4++;
				}
				j += -1;
			}
			tupleExpression2.setVariables(arrayList4);
			groupByClause.setRetainedTupleExpression(tupleExpression2);
			int num5 = 0;
			// The new bindings list the grouping keys first, with their declared type, then the
			// retained variables, retyped from their primary type with occurrence code 57344.
			// Example: for $x in X let $y := Y group by $x gives grouping tuple ($x), retained
			// tuple ($y) and bindings [$x', $y'].
			net.sf.saxon.expr.flwor.LocalVariableBinding[] array = new net.sf.saxon.expr.flwor.LocalVariableBinding[arrayList5.size() + arrayList6.size()];
			java.util.Iterator iterator2 = arrayList5.iterator();
			while (iterator2.hasNext())
			{
				net.sf.saxon.expr.flwor.LocalVariableBinding localVariableBinding4 = (net.sf.saxon.expr.flwor.LocalVariableBinding)iterator2.next();
				array[num5] = new net.sf.saxon.expr.flwor.LocalVariableBinding(localVariableBinding4.getVariableQName(), localVariableBinding4.getRequiredType());
				num5++;
			}
			iterator2 = arrayList6.iterator();
			while (iterator2.hasNext())
			{
				net.sf.saxon.expr.flwor.LocalVariableBinding localVariableBinding5 = (net.sf.saxon.expr.flwor.LocalVariableBinding)iterator2.next();
				net.sf.saxon.type.ItemType primaryType = localVariableBinding5.getRequiredType().getPrimaryType();
				array[num5] = new net.sf.saxon.expr.flwor.LocalVariableBinding(localVariableBinding5.getVariableQName(), net.sf.saxon.value.SequenceType.makeSequenceType(primaryType, 57344));
				num5++;
			}
			// Retained variables are declared first, from index arrayList5.size() to the end, and
			// the grouping keys after them, from index 0.
			for (int k = arrayList5.size(); k < array.Length; k++)
			{
				declareRangeVariable(array[k]);
			}
			for (int l = 0; l < arrayList5.size(); l++)
			{
				declareRangeVariable(array[l]);
			}
			groupByClause.setVariableBindings(array);
			// Builds one comparer per key over any atomic type using that key's collation. A
			// collation name unknown to the static context raises XQST0076.
			net.sf.saxon.expr.sort.GenericAtomicComparer[] array2 = new net.sf.saxon.expr.sort.GenericAtomicComparer[arrayList2.size()];
			net.sf.saxon.expr.XPathContext xPathContext = env.makeEarlyEvaluationContext();
			for (int m = 0; m < array2.Length; m++)
			{
				net.sf.saxon.lib.StringCollator collation = env.getCollation((string)arrayList2.get(m));
				if (collation == null)
				{
					grumble("Unknown collation '" + (string)arrayList2.get(m) + "'", "XQST0076");
				}
				array2[m] = (net.sf.saxon.expr.sort.GenericAtomicComparer)net.sf.saxon.expr.sort.GenericAtomicComparer.makeAtomicComparer(net.sf.saxon.type.BuiltInAtomicType.ANY_ATOMIC, net.sf.saxon.type.BuiltInAtomicType.ANY_ATOMIC, collation, xPathContext);
			}
			groupByClause.setComparers(array2);
			// The clause is appended last, after any LetClause created for a key.
			clauseList.add(groupByClause);
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		protected internal override void parseWindowClause(java.util.List clauseList)
		{
			checkLanguageVersion();
			WindowClause windowClause = new WindowClause();
			// Token 74 marks a sliding window; any other token makes the clause tumbling. Either
			// way "window" must follow.
			windowClause.setIsSlidingWindow(t.currentToken == 74);
			nextToken();
			if (!isKeyword("window"))
			{
				grumble("after 'sliding' or 'tumbling', expected 'window', but found " + currentTokenDisplay());
			}
			nextToken();
			net.sf.saxon.om.StructuredQName structuredQName = readVariableName();
			net.sf.saxon.value.SequenceType sequenceType = net.sf.saxon.value.SequenceType.ANY_SEQUENCE;
			if (t.currentToken == 71)
			{
				nextToken();
				sequenceType = parseSequenceType();
			}
			net.sf.saxon.expr.flwor.LocalVariableBinding localVariableBinding = new net.sf.saxon.expr.flwor.LocalVariableBinding(structuredQName, sequenceType);
			// Binding slots are fixed. Slot 0 is the window variable, slots 1 to 4 are the start
			// item, position, previous and next variables, and slots 5 to 8 are the same four for
			// the end condition. Item variables are single items, positions are single integers,
			// and previous and next are optional items.
			windowClause.setVariableBinding(0, localVariableBinding);
			net.sf.saxon.value.SequenceType sequenceType2 = net.sf.saxon.value.SequenceType.SINGLE_ITEM;
			net.sf.saxon.value.SequenceType sequenceType3 = net.sf.saxon.value.SequenceType.OPTIONAL_ITEM;
			expect(31);
			nextToken();
			windowClause.setSequence(parseExprSingle());
			if (!isKeyword("start"))
			{
				grumble("in window clause, expected 'start', but found " + currentTokenDisplay());
			}
			// Tokenizer state 1 is used while the optional start variables and keywords are read,
			// and state 0 is restored before the when expression is parsed.
			t.setState(1);
			nextToken();
			if (t.currentToken == 21)
			{
				// Each start variable is declared as soon as it is read, so the start condition
				// and everything parsed later can refer to it.
				net.sf.saxon.expr.flwor.LocalVariableBinding localVariableBinding2 = new net.sf.saxon.expr.flwor.LocalVariableBinding(readVariableName(), sequenceType2);
				windowClause.setVariableBinding(1, localVariableBinding2);
				declareRangeVariable(localVariableBinding2);
			}
			if (isKeyword("at"))
			{
				nextToken();
				net.sf.saxon.expr.flwor.LocalVariableBinding localVariableBinding3 = new net.sf.saxon.expr.flwor.LocalVariableBinding(readVariableName(), net.sf.saxon.value.SequenceType.SINGLE_INTEGER);
				windowClause.setVariableBinding(2, localVariableBinding3);
				declareRangeVariable(localVariableBinding3);
			}
			if (isKeyword("previous"))
			{
				nextToken();
				net.sf.saxon.expr.flwor.LocalVariableBinding localVariableBinding4 = new net.sf.saxon.expr.flwor.LocalVariableBinding(readVariableName(), sequenceType3);
				windowClause.setVariableBinding(3, localVariableBinding4);
				declareRangeVariable(localVariableBinding4);
			}
			if (isKeyword("next"))
			{
				nextToken();
				net.sf.saxon.expr.flwor.LocalVariableBinding localVariableBinding5 = new net.sf.saxon.expr.flwor.LocalVariableBinding(readVariableName(), sequenceType3);
				windowClause.setVariableBinding(4, localVariableBinding5);
				declareRangeVariable(localVariableBinding5);
			}
			if (!isKeyword("when"))
			{
				grumble("Expected 'when' condition for window start, but found " + currentTokenDisplay());
			}
			t.setState(0);
			nextToken();
			windowClause.setStartCondition(parseExprSingle());
			// "only" turns off inclusion of windows that are still open when the input ends.
			if (isKeyword("only"))
			{
				windowClause.setIncludeUnclosedWindows(false);
				nextToken();
			}
			// The end part follows the same pattern in slots 5 to 8. It is optional for a tumbling
			// window and required for a sliding one.
			if (isKeyword("end"))
			{
				t.setState(1);
				nextToken();
				if (t.currentToken == 21)
				{
					net.sf.saxon.expr.flwor.LocalVariableBinding localVariableBinding6 = new net.sf.saxon.expr.flwor.LocalVariableBinding(readVariableName(), sequenceType2);
					windowClause.setVariableBinding(5, localVariableBinding6);
					declareRangeVariable(localVariableBinding6);
				}
				if (isKeyword("at"))
				{
					nextToken();
					net.sf.saxon.expr.flwor.LocalVariableBinding localVariableBinding7 = new net.sf.saxon.expr.flwor.LocalVariableBinding(readVariableName(), net.sf.saxon.value.SequenceType.SINGLE_INTEGER);
					windowClause.setVariableBinding(6, localVariableBinding7);
					declareRangeVariable(localVariableBinding7);
				}
				if (isKeyword("previous"))
				{
					nextToken();
					net.sf.saxon.expr.flwor.LocalVariableBinding localVariableBinding8 = new net.sf.saxon.expr.flwor.LocalVariableBinding(readVariableName(), sequenceType3);
					windowClause.setVariableBinding(7, localVariableBinding8);
					declareRangeVariable(localVariableBinding8);
				}
				if (isKeyword("next"))
				{
					nextToken();
					net.sf.saxon.expr.flwor.LocalVariableBinding localVariableBinding9 = new net.sf.saxon.expr.flwor.LocalVariableBinding(readVariableName(), sequenceType3);
					windowClause.setVariableBinding(8, localVariableBinding9);
					declareRangeVariable(localVariableBinding9);
				}
				if (!isKeyword("when"))
				{
					grumble("Expected 'when' condition for window end, but found " + currentTokenDisplay());
				}
				t.setState(0);
				nextToken();
				windowClause.setEndCondition(parseExprSingle());
			}
			else if (windowClause.isSlidingWindow())
			{
				grumble("A sliding window requires an end condition");
			}
			// The window variable itself is declared only after both conditions are parsed, so the
			// conditions are read without it in scope.
			declareRangeVariable(localVariableBinding);
			clauseList.add(windowClause);
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		protected internal override net.sf.saxon.expr.Expression parseNamespaceConstructor(int offset)
		{
			// Reads the prefix expression in braces, then the content in a second pair of braces;
			// empty content leaves content null. The NamespaceConstructor gets its value through
			// makeSimpleContent and is wrapped by makeTracer with code 175.
			checkLanguageVersion();
			nextToken();
			net.sf.saxon.expr.Expression newNameExp = parseExpression();
			expect(215);
			lookAhead();
			nextToken();
			expect(59);
			t.setState(0);
			nextToken();
			net.sf.saxon.expr.Expression content = null;
			if (t.currentToken != 215)
			{
				content = parseExpression();
				expect(215);
			}
			lookAhead();
			nextToken();
			net.sf.saxon.expr.instruct.NamespaceConstructor namespaceConstructor = new net.sf.saxon.expr.instruct.NamespaceConstructor(newNameExp);
			setLocation(namespaceConstructor);
			makeSimpleContent(content, namespaceConstructor, offset);
			return makeTracer(offset, namespaceConstructor, 175, null);
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		protected internal override net.sf.saxon.expr.Expression parseNamedNamespaceConstructor(int offset)
		{
			checkLanguageVersion();
			// The current token value is the prefix and must be a valid NCName. It becomes a
			// StringLiteral name, and the content that follows is read as in
			// parseNamespaceConstructor.
			string currentTokenValue = t.currentTokenValue;
			java.lang.CharSequence chars = java.lang.CharSequence.Cast(currentTokenValue);
			if (!nameChecker.isValidNCName(chars))
			{
				grumble("Invalid namespace prefix " + net.sf.saxon.trans.Err.wrap(chars));
			}
			net.sf.saxon.expr.Expression newNameExp = new net.sf.saxon.expr.StringLiteral(chars);
			net.sf.saxon.expr.Expression content = null;
			nextToken();
			if (t.currentToken != 215)
			{
				content = parseExpression();
				expect(215);
			}
			lookAhead();
			nextToken();
			net.sf.saxon.expr.instruct.NamespaceConstructor namespaceConstructor = new net.sf.saxon.expr.instruct.NamespaceConstructor(newNameExp);
			makeSimpleContent(content, namespaceConstructor, offset);
			return makeTracer(offset, namespaceConstructor, 175, null);
		}

		protected internal override bool isNamespaceTestAllowed()
		{
			// Namespace tests are enabled only when the parser was created for XQUERY30.
			return java.lang.String.instancehelper_equals(XQUERY30, queryVersion);
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		protected internal override net.sf.saxon.expr.Expression parseSwitchExpression()
		{
			checkLanguageVersion();
			int currentTokenStartOffset = t.currentTokenStartOffset;
			nextToken();
			// The operand is parsed in full and must be followed by token 204.
			net.sf.saxon.expr.Expression expression = parseExpression();
			expect(204);
			nextToken();
			java.util.ArrayList arrayList = new java.util.ArrayList(10);
			java.util.ArrayList arrayList2 = new java.util.ArrayList(10);
			net.sf.saxon.expr.LetExpression letExpression = makeLetExpression();
			letExpression.setRequiredType(net.sf.saxon.value.SequenceType.OPTIONAL_ATOMIC);
			letExpression.setVariableQName(new net.sf.saxon.om.StructuredQName("zz", "http://saxon.sf.net/", "zz_switchVar"));
			letExpression.setSequence(net.sf.saxon.expr.Atomizer.makeAtomizer(expression));
			while (true)
			{
				java.util.ArrayList arrayList3 = new java.util.ArrayList(4);
				expect(67);
				do
				{
					nextToken();
					net.sf.saxon.expr.Expression item = parseExprSingle();
					arrayList3.add(item);
				}
				while (t.currentToken == 67);
				expect(25);
				nextToken();
				net.sf.saxon.expr.Expression action = parseExprSingle();
				// Each case operand becomes an EquivalenceComparison with operator 50, and several
				// operands for one return are joined with OrExpression. Example: case 1 case 2
				// return "a" case 3 return "b" default return "c" gives conditions (v,1) or (v,2),
				// then (v,3), then true, with actions "a", "b", "c".
				for (int i = 0; i < arrayList3.size(); i++)
				{
					EquivalenceComparison equivalenceComparison = new EquivalenceComparison(new net.sf.saxon.expr.VariableReference(letExpression), 50, (net.sf.saxon.expr.Expression)arrayList3.get(i));
					if (i == 0)
					{
						arrayList.add(equivalenceComparison);
						arrayList2.add(action);
					}
					else
					{
						net.sf.saxon.expr.OrExpression orExpression = new net.sf.saxon.expr.OrExpression((net.sf.saxon.expr.Expression)arrayList.remove(arrayList.size() - 1), equivalenceComparison);
						arrayList.add(orExpression);
					}
				}
				if (t.currentToken != 67)
				{
					break;
				}
			}
			expect(212);
			nextToken();
			expect(25);
			nextToken();
			net.sf.saxon.expr.Expression expression2 = parseExprSingle();
			// The default branch is a literal true condition placed last, so Choose reaches it
			// only when no case matched.
			arrayList.add(net.sf.saxon.expr.Literal.makeLiteral(net.sf.saxon.value.BooleanValue.TRUE));
			arrayList2.add(expression2);
			net.sf.saxon.expr.instruct.Choose choose = new net.sf.saxon.expr.instruct.Choose((net.sf.saxon.expr.Expression[])arrayList.toArray(new net.sf.saxon.expr.Expression[arrayList.size()]), (net.sf.saxon.expr.Expression[])arrayList2.toArray(new net.sf.saxon.expr.Expression[arrayList.size()]));
			letExpression.setAction(choose);
			return makeTracer(currentTokenStartOffset, letExpression, 2026, null);
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		protected internal override void parseContextItemDeclaration()
		{
			checkLanguageVersion();
			// Reads the "item" keyword and rejects a second declaration with XQST0099 at the
			// declaration's offset.
			int currentTokenStartOffset = t.currentTokenStartOffset;
			nextToken();
			if (!isKeyword("item"))
			{
				grumble("After 'declare context', expected 'item'");
			}
			if (foundContextItemDeclaration)
			{
				grumble("More than one context item declaration found", "XQST0099", currentTokenStartOffset);
			}
			foundContextItemDeclaration = true;
			net.sf.saxon.expr.instruct.GlobalVariable globalVariable = new net.sf.saxon.expr.instruct.GlobalVariable();
			globalVariable.setExecutable(getExecutable());
			globalVariable.setLineNumber(t.getLineNumber());
			globalVariable.setSystemId(env.getSystemId());
			net.sf.saxon.om.StructuredQName structuredQName = new net.sf.saxon.om.StructuredQName("saxon", "http://saxon.sf.net/", "context-item");
			globalVariable.setVariableQName(structuredQName);
			t.setState(1);
			nextToken();
			net.sf.saxon.value.SequenceType sequenceType = net.sf.saxon.value.SequenceType.SINGLE_ITEM;
			if (t.currentToken == 71)
			{
				t.setState(2);
				nextToken();
				net.sf.saxon.type.ItemType itemType = parseItemType();
				sequenceType = net.sf.saxon.value.SequenceType.makeSequenceType(itemType, 16384);
			}
			globalVariable.setRequiredType(sequenceType);
			// Token 58 introduces an initializing expression, which is allowed only in a main
			// module (XQST0113).
			if (t.currentToken == 58)
			{
				if (!((net.sf.saxon.query.QueryModule)env).isMainModule())
				{
					grumble("The context item must not be initialized in a library module", "XQST0113");
				}
				t.setState(0);
				nextToken();
				net.sf.saxon.expr.Expression expression = parseExprSingle();
				globalVariable.setSelectExpression(makeTracer(currentTokenStartOffset, expression, 205, structuredQName));
			}
			else if (t.currentToken == 201 && java.lang.String.instancehelper_equals("external", t.currentTokenValue))
			{
				// For external, the variable is replaced by a GlobalParam with the same
				// executable, location, name and type. A default value is again allowed only in a
				// main module. A main module without one gets an ErrorExpression whose evaluation
				// raises XPDY0002.
				net.sf.saxon.expr.instruct.GlobalParam globalParam = new net.sf.saxon.expr.instruct.GlobalParam();
				globalParam.setExecutable(globalVariable.getExecutable());
				globalParam.setLineNumber(globalVariable.getLineNumber());
				globalParam.setSystemId(globalVariable.getSystemId());
				globalParam.setVariableQName(globalVariable.getVariableQName());
				globalParam.setRequiredType(globalVariable.getRequiredType());
				globalVariable = globalParam;
				nextToken();
				if (t.currentToken == 58)
				{
					if (!((net.sf.saxon.query.QueryModule)env).isMainModule())
					{
						grumble("The context item must not be initialized in a library module", "XQST0113");
					}
					t.setState(0);
					nextToken();
					net.sf.saxon.expr.Expression selectExpression = parseExprSingle();
					((net.sf.saxon.expr.instruct.GlobalParam)globalVariable).setSelectExpression(makeTracer(currentTokenStartOffset, selectExpression, 205, structuredQName));
				}
				else if (((net.sf.saxon.query.QueryModule)env).isMainModule())
				{
					((net.sf.saxon.expr.instruct.GlobalParam)globalVariable).setSelectExpression(new net.sf.saxon.expr.ErrorExpression(new net.sf.saxon.trans.XPathException("Required external context item not supplied", "XPDY0002")));
				}
			}
			else
			{
				grumble("Expected ':=' or 'external' in context item declaration");
			}
			// If the executable already names an initial context item variable, this declaration
			// is merged into that variable instead of being declared again. The merge only happens
			// when the existing type is not AnyItemType.
			net.sf.saxon.expr.instruct.Executable executable = getExecutable();
			if (executable.getInitialContextItemVariableName() != null)
			{
				net.sf.saxon.expr.instruct.GlobalVariable globalVariable2 = executable.getGlobalVariable(structuredQName);
				net.sf.saxon.type.ItemType primaryType = globalVariable2.getRequiredType().getPrimaryType();
				if (primaryType != net.sf.saxon.type.AnyItemType.getInstance())
				{
					net.sf.saxon.type.TypeHierarchy typeHierarchy = env.getConfiguration().getTypeHierarchy();
					// relationship compares this declaration's type with the existing one. Results
					// 0 and 1 keep the existing variable and give it this initializer if it has
					// none. Result 4 is reported as XPTY0004. Result 2 registers this variable,
					// which takes over the existing initializer if it lacks one.
					int num = typeHierarchy.relationship(sequenceType.getPrimaryType(), primaryType);
					if (num == 0 || num == 1)
					{
						if (globalVariable.getSelectExpression() != null && globalVariable2.getSelectExpression() == null)
						{
							globalVariable2.setSelectExpression(globalVariable.getSelectExpression());
						}
					}
					else if (num == 4)
					{
						grumble("Different modules specify incompatible requirements for the type of the initial context item", "XPTY0004");
					}
					else if (num == 2)
					{
						if (globalVariable.getSelectExpression() == null && globalVariable2.getSelectExpression() != null)
						{
							globalVariable.setSelectExpression(globalVariable2.getSelectExpression());
						}
						executable.registerGlobalVariable(globalVariable);
					}
					else
					{
						// Any other result is accepted only when both types are NodeTests. They
						// are then combined with CombinedNodeTest operator 23 into the existing
						// variable's type, using occurrence code 16384, and this initializer is
						// copied over if the existing variable lacks one.
						if (!(sequenceType.getPrimaryType() is net.sf.saxon.pattern.NodeTest) || !(primaryType is net.sf.saxon.pattern.NodeTest))
						{
							string value = "Overlapping types found that are not NodeTests";
							throw new java.lang.AssertionError(value);
						}
						net.sf.saxon.pattern.CombinedNodeTest combinedNodeTest = new net.sf.saxon.pattern.CombinedNodeTest((net.sf.saxon.pattern.NodeTest)sequenceType.getPrimaryType(), 23, (net.sf.saxon.pattern.NodeTest)primaryType);
						globalVariable2.setRequiredType(net.sf.saxon.value.SequenceType.makeSequenceType(combinedNodeTest, 16384));
						if (globalVariable.getSelectExpression() != null && globalVariable2.getSelectExpression() == null)
						{
							globalVariable2.setSelectExpression(globalVariable.getSelectExpression());
						}
					}
				}
			}
			else
			{
				// For the first declaration, the variable is declared in the module, with failures
				// reported again through grumble under their own code. It is then recorded as the
				// initial context item variable and registered with the executable.
				net.sf.saxon.query.QueryModule queryModule = (net.sf.saxon.query.QueryModule)env;
				try
				{
					queryModule.declareVariable(globalVariable);
				}
				catch (net.sf.saxon.trans.XPathException ex)
				{
					grumble(ex.getMessage(), ex.getErrorCodeQName(), -1);
				}
				executable.setInitialContextItemVariableName(structuredQName);
				executable.registerGlobalVariable(globalVariable);
			}
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		protected internal override void parseDecimalFormatDeclaration()
		{
			nextToken();
			expect(201);
			net.sf.saxon.om.StructuredQName structuredQName = makeStructuredQName(t.currentTokenValue, "");
			// A name already known to the decimal format manager raises XQST0111 before any
			// properties are read.
			if (env.getDecimalFormatManager().getNamedDecimalFormat(structuredQName) != null)
			{
				grumble("Duplicate declaration of decimal-format " + structuredQName.getDisplayName(), "XQST0111");
			}
			nextToken();
			parseDecimalFormatProperties(structuredQName);
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		protected internal override void parseDefaultDecimalFormat()
		{
			// Default format properties go to the manager's default symbol set through a null
			// name.
			if (foundDefaultDecimalFormat)
			{
				grumble("Duplicate declaration of default decimal-format", "XQST0111");
			}
			foundDefaultDecimalFormat = true;
			parseDecimalFormatProperties(null);
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		protected internal override void parseRevalidationDeclaration()
		{
			// Allowed only when update syntax is accepted, and only once per parser (XUST0003).
			checkXQueryUpdate();
			if (foundRevalidationDeclaration)
			{
				grumble("declare revalidation appears more than once", "XUST0003");
			}
			foundRevalidationDeclaration = true;
			nextToken();
			expect(201);
			int revalidationMode;
			// strict, lax and skip map to modes 1, 2 and 4. Any other word is reported, and 4 is
			// kept as the value passed to setRevalidationMode.
			if (java.lang.String.instancehelper_equals("strict", t.currentTokenValue))
			{
				revalidationMode = 1;
			}
			else if (java.lang.String.instancehelper_equals("lax", t.currentTokenValue))
			{
				revalidationMode = 2;
			}
			else if (java.lang.String.instancehelper_equals("skip", t.currentTokenValue))
			{
				revalidationMode = 4;
			}
			else
			{
				grumble("revalidation mode must be 'strict', 'lax', or 'skip'");
				revalidationMode = 4;
			}
			((net.sf.saxon.query.QueryModule)env).setRevalidationMode(revalidationMode);
			nextToken();
		}

		///<exception cref="net.sf.saxon.trans.XPathException"></exception>
		protected internal override void parseUpdatingFunctionDeclaration()
		{
			// Builds an annotation map that holds only UPDATING, after Annotation30.EnsureLoaded,
			// and passes it to the base parseFunctionDeclaration.
			java.util.HashMap hashMap = new java.util.HashMap();
			Annotation30.EnsureLoaded();
			Annotation30 annotation = new Annotation30(net.sf.saxon.query.Annotation.UPDATING);
			hashMap.put(net.sf.saxon.query.Annotation.UPDATING, annotation);
			parseFunctionDeclaration(hashMap);
		}
	}
}
