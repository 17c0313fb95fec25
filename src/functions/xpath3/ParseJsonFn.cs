/*
 * Parses a JSON string into XPath values: objects become string-keyed maps, arrays become maps
 * keyed by 1-based integers, strings become string values, numbers become doubles, true and false
 * become booleans, and null gives no item. Both evaluateItem and call read the input and an
 * optional options map and pass them to evalParseJson. evalParseJson turns the options into bit
 * flags, primes a JsonTokenizer and starts a recursive descent in parseJson. parseJson,
 * parseObject and parseArray share one tokenizer and its current token; each consumes the tokens
 * of one value and leaves that value's last token current. Every syntax error goes through
 * grumble, which throws an XPathException with code FOJS0001.
 */
using System;
namespace com.weldelia.functions.xpath3
{
	[Serializable]
	[global::IKVM.Attributes.ImplementsAttribute(new string[]
	{
		"net.sf.saxon.expr.Callable"
	})]
	public class ParseJsonFn : net.sf.saxon.functions.SystemFunctionCall, net.sf.saxon.expr.Callable
	{
		// Flag bit set when the unescape option is "true"; string values and property names then
		// have their backslash escapes decoded.
		private const int UNESCAPE = 1;

		// Flag bit that lets the top-level value be something other than an object or array; the
		// ECMA-262 and liberal specs both set it.
		private const int ALLOW_ANY_TOP_LEVEL = 2;

		// Flag bit for the liberal spec. It permits trailing commas and unknown or malformed
		// escapes, and skips the leading-sign, leading-zero and XML character checks.
		private const int LIBERAL = 4;

		// Collation name that parseArray attaches to every map it builds.
		public const string PSEUDO_COLLATION = "http://saxon.sf.net/json/array-collation";

		[global::IKVM.Attributes.ModifiersAttribute(global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Synthetic)]
		internal static bool AssertionsDisabled;

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::System.Runtime.CompilerServices.SpecialName]
		public static void TriggerClassInit()
		{
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[global::IKVM.Attributes.LineNumberTableAttribute(378)]
		private void grumble(string message)
		{
			// Always throws, so no statement after a grumble call ever runs; the message prefix
			// makes every parse error read "Invalid JSON input: ...".
			string text = new java.lang.StringBuilder().append("Invalid JSON input: ").append(message).toString();
			throw new net.sf.saxon.trans.XPathException(text, "FOJS0001");
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[global::IKVM.Attributes.LineNumberTableAttribute(new byte[]
		{
			24,
			98,
			125,
			132,
			114,
			122,
			132,
			109,
			164,
			104,
			103,
			106,
			109,
			139,
			109,
			139
		})]
		private net.sf.saxon.om.Item evalParseJson(string input, com.weldelia.functions.map.MapItem options, net.sf.saxon.expr.XPathContext context)
		{
			// Example: {"spec":"liberal"} with no unescape key gives 1|2|4 = 7, while
			// {"unescape":"false","spec":"ECMA-262"} gives 2.
			int flags = 0;
			// Only the exact string "true" enables unescaping; a missing key defaults to "true",
			// but "false" or any other value leaves the bit clear.
			if (java.lang.String.instancehelper_equals("true", ParseJsonFn.getOption(options, "unescape", context, "true")))
			{
				flags |= 1;
			}
			string option = ParseJsonFn.getOption(options, "spec", context, "RFC4627");
			if (java.lang.String.instancehelper_equals("ECMA-262", option) || java.lang.String.instancehelper_equals("liberal", option))
			{
				flags |= 2;
			}
			if (java.lang.String.instancehelper_equals("liberal", option))
			{
				flags |= 4;
			}
			ParseJsonFn.JsonTokenizer jsonTokenizer = new ParseJsonFn.JsonTokenizer(this, input);
			// Primes the tokenizer because parseJson works on the token that is already current
			// and does not read one first.
			jsonTokenizer.next();
			net.sf.saxon.om.Item item = this.parseJson(jsonTokenizer, flags, context);
			// Objects and arrays both come back as maps, so this rejects a top-level string,
			// number, boolean or null (null arrives as a null item) unless the spec is ECMA-262 or
			// liberal.
			if (!(item is com.weldelia.functions.map.MapItem) && (flags & 2) == 0)
			{
				this.grumble("Top-level JSON value must be an object or array");
			}
			// parseJson leaves the value's last token current, so one more next() must reach end
			// of input; for example "[1] 2" fails here.
			if (jsonTokenizer.next() != 999)
			{
				this.grumble("Unexpected token beyond end of JSON input");
			}
			// Null when the input is a top-level JSON null accepted under a permissive spec.
			return item;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[global::IKVM.Attributes.LineNumberTableAttribute(new byte[]
		{
			60,
			119,
			105,
			99,
			98,
			104,
			142
		})]
		private static string getOption(com.weldelia.functions.map.MapItem options, string key, net.sf.saxon.expr.XPathContext context, string defaultValue)
		{
			// The options map is keyed by strings, so the plain key is wrapped as a StringValue
			// before lookup.
			net.sf.saxon.value.StringValue keyValue = new net.sf.saxon.value.StringValue(java.lang.CharSequence.Cast(key));
			net.sf.saxon.om.Sequence sequence = options.get(keyValue, context);
			if (sequence == null)
			{
				return defaultValue;
			}
			// Only a single atomic value is read as text; a missing key or any other kind of
			// sequence falls back to defaultValue.
			if (sequence is net.sf.saxon.value.AtomicValue)
			{
				return ((net.sf.saxon.value.AtomicValue)sequence).getStringValue();
			}
			return defaultValue;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[global::IKVM.Attributes.LineNumberTableAttribute(new byte[]
		{
			81,
			159,
			23,
			140,
			140,
			149,
			134,
			134,
			130,
			106,
			108,
			99,
			148,
			153,
			127,
			6
		})]
		private net.sf.saxon.om.Item parseJson(ParseJsonFn.JsonTokenizer tokenizer, int flags, net.sf.saxon.expr.XPathContext context)
		{
			// Codes match the JsonTokenizer constants: 1 '[', 3 '{', 5 string, 6 number, 7 true, 8
			// false, 9 null.
			switch (tokenizer.currentToken)
			{
			case 1:
				return this.parseArray(tokenizer, flags, context);
			case 3:
				return this.parseObject(tokenizer, flags, context);
			case 5:
			{
				// The tokenizer keeps string content raw, so without the unescape bit the JSON
				// "a\n" stays as three characters: a, backslash, n.
				bool unescapeValue = (flags & 1) != 0;
				string text = tokenizer.currentTokenValue.toString();
				if (unescapeValue)
				{
					// The configuration's name checker decides which characters count as valid XML
					// for unescape's checks.
					text = this.unescape(text, context.getConfiguration().getNameChecker(), flags);
				}
				return new net.sf.saxon.value.StringValue(java.lang.CharSequence.Cast(text));
			}
			case 6:
				return this.parseNumericLiteral(tokenizer.currentTokenValue.toString(), flags);
			case 7:
				return net.sf.saxon.value.BooleanValue.TRUE;
			case 8:
				return net.sf.saxon.value.BooleanValue.FALSE;
			case 9:
				// JSON null yields a null item; parseObject and parseArray store it as an empty
				// sequence.
				return null;
			default:
			{
				// Any other token in a value position ends here, for example the ']' in "[1,]"
				// under a non-liberal spec.
				this.grumble(new java.lang.StringBuilder().append("Unexpected symbol: ").append(tokenizer.currentTokenValue.toString()).toString());
				break;
			}
			}
			return null;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[global::IKVM.Attributes.LineNumberTableAttribute(new byte[]
		{
			117,
			106,
			102,
			103,
			103,
			100,
			139,
			106,
			109,
			99,
			150,
			103,
			101,
			159,
			12,
			103,
			107,
			127,
			40,
			103,
			101,
			103,
			135,
			162,
			100,
			130,
			159,
			12,
			101
		})]
		private net.sf.saxon.om.Item parseObject(ParseJsonFn.JsonTokenizer tokenizer, int flags, net.sf.saxon.expr.XPathContext context)
		{
			bool liberal = (flags & 4) != 0;
			com.weldelia.functions.map.ImmutableMap immutableMap = new com.weldelia.functions.map.ImmutableMap();
			// Reads the token after '{'; an immediate '}' gives an empty map.
			int token = tokenizer.next();
			if (token == 4)
			{
				return immutableMap;
			}
			while (true)
			{
				// Every property must start with a string literal; a non-liberal {"a":1,} fails
				// here when it reaches '}' after the comma.
				if (token != 5)
				{
					this.grumble("property name must be a string literal");
				}
				bool unescapeName = (flags & 1) != 0;
				// The name is copied out of the tokenizer's shared buffer before the next call to
				// next() overwrites it.
				string text = tokenizer.currentTokenValue.toString();
				if (unescapeName)
				{
					text = this.unescape(text, context.getConfiguration().getNameChecker(), flags);
				}
				token = tokenizer.next();
				if (token != 10)
				{
					this.grumble(new java.lang.StringBuilder().append("Missing colon after \"").append(text).append("\"").toString());
				}
				// Moves onto the value's first token, which parseJson expects to be current.
				tokenizer.next();
				net.sf.saxon.om.Item item = this.parseJson(tokenizer, flags, context);
				// A JSON null is stored as an empty sequence, so the map never receives a null
				// value.
				net.sf.saxon.om.Sequence value = (item == null)
					? (net.sf.saxon.om.Sequence)net.sf.saxon.value.EmptySequence.getInstance()
					: (net.sf.saxon.om.Sequence)item;
				immutableMap.inSituPut(new net.sf.saxon.value.StringValue(java.lang.CharSequence.Cast(text)), value, context);
				token = tokenizer.next();
				// After a comma, the loop expects another name. In liberal mode a '}' directly
				// after the comma ends the object instead.
				if (token == 11)
				{
					token = tokenizer.next();
					if (liberal && token == 4)
					{
						break;
					}
				}
				else if (token == 4)
				{
					// Returns with '}' current, so the caller's next() moves past it.
					break;
				}
				else
				{
					this.grumble(new java.lang.StringBuilder().append("Unexpected token after value of \"").append(text).append("\" property").toString());
				}
			}
			return immutableMap;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[global::IKVM.Attributes.LineNumberTableAttribute(new byte[]
		{
			160,
			99,
			106,
			102,
			112,
			98,
			103,
			100,
			162,
			107,
			127,
			26,
			103,
			101,
			103,
			135,
			162,
			100,
			130,
			139,
			101
		})]
		private net.sf.saxon.om.Item parseArray(ParseJsonFn.JsonTokenizer tokenizer, int flags, net.sf.saxon.expr.XPathContext context)
		{
			bool liberal = (flags & 4) != 0;
			com.weldelia.functions.map.ImmutableMap immutableMap = new com.weldelia.functions.map.ImmutableMap();
			immutableMap.setCollation("http://saxon.sf.net/json/array-collation", net.sf.saxon.expr.sort.CodepointCollator.getInstance());
			// Keys start at 1: [10,20] gives {1: 10.0e0, 2: 20.0e0}.
			int index = 1;
			// An immediate ']' after '[' gives an empty map.
			int token = tokenizer.next();
			if (token == 2)
			{
				return immutableMap;
			}
			while (true)
			{
				// No extra next() is needed here, because the read before the loop or after the
				// comma has already made the element's first token current.
				net.sf.saxon.om.Item item = this.parseJson(tokenizer, flags, context);
				net.sf.saxon.value.Int64Value key = new net.sf.saxon.value.Int64Value((long)index);
				index++;
				// A null element keeps its index as an empty sequence: [null,1] maps key 1 to an
				// empty sequence and key 2 to 1.0e0.
				net.sf.saxon.om.Sequence value = (item == null)
					? (net.sf.saxon.om.Sequence)net.sf.saxon.value.EmptySequence.getInstance()
					: (net.sf.saxon.om.Sequence)item;
				immutableMap.inSituPut(key, value, context);
				token = tokenizer.next();
				if (token == 11)
				{
					token = tokenizer.next();
					// Liberal mode accepts [1,2,]; in other modes the ']' after the comma goes to
					// parseJson, which raises "Unexpected symbol".
					if (liberal && token == 2)
					{
						break;
					}
				}
				else if (token == 2)
				{
					break;
				}
				else
				{
					this.grumble("Unexpected token after entry in array");
				}
			}
			return immutableMap;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTableAttribute(new byte[]
		{
			160,
			137,
			133,
			109,
			109,
			159,
			34,
			171,
			125,
			126,
			98,
			127,
			7
		})]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		private net.sf.saxon.value.DoubleValue parseNumericLiteral(string literal, int flags)
		{
			net.sf.saxon.value.DoubleValue result;
			try
			{
				// Outside liberal mode, "0", "0.5", "0e3" and "0E3" pass while "012" fails; the
				// checks look only at how the literal starts.
				if ((flags & 4) == 0)
				{
					if (java.lang.String.instancehelper_startsWith(literal, "+"))
					{
						this.grumble("Leading + sign not allowed");
					}
					else
					{
						if (java.lang.String.instancehelper_startsWith(literal, "0") && !java.lang.String.instancehelper_equals(literal, "0") && !java.lang.String.instancehelper_startsWith(literal, "0.") && !java.lang.String.instancehelper_startsWith(literal, "0e") && !java.lang.String.instancehelper_startsWith(literal, "0E"))
						{
							this.grumble("Redundant leading zeroes not allowed");
						}
					}
				}
				// Every JSON number becomes a double, so 1 and 1.0 give the same value; a
				// NumberFormatException from this conversion is reported through grumble.
				double db = net.sf.saxon.type.StringToDouble.getInstance().stringToNumber(java.lang.CharSequence.Cast(literal));
				result = new net.sf.saxon.value.DoubleValue(db);
			}
			catch (java.lang.NumberFormatException ex)
			{
				// The XPathException that grumble throws inside the try is not a
				// NumberFormatException, so this catch lets it through.
				this.grumble(new java.lang.StringBuilder().append("Invalid numeric literal: ").append(java.lang.Throwable.instancehelper_getMessage(ex)).toString());
				return null;
			}
			return result;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTableAttribute(new byte[]
		{
			160,
			164,
			107,
			130,
			106,
			108,
			98,
			110,
			105,
			105,
			111,
			139,
			159,
			69,
			104,
			133,
			104,
			133,
			104,
			133,
			108,
			139,
			103,
			133,
			109,
			139,
			104,
			133,
			104,
			133,
			104,
			133,
			104,
			165,
			110,
			107,
			105,
			100,
			247,
			69,
			226,
			60,
			97,
			99,
			171,
			130,
			99,
			138,
			255,
			9,
			69,
			232,
			5,
			233,
			126,
			108,
			110,
			105,
			105,
			126,
			144,
			108,
			115,
			139,
			114,
			106,
			159,
			7,
			98,
			106,
			255,
			7,
			48,
			233,
			85
		})]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		private string unescape(string literal, net.sf.saxon.om.NameChecker checker, int flags)
		{
			// Quick return when there is no backslash, so nothing needs decoding.
			if (java.lang.String.instancehelper_indexOf(literal, "\\") < 0)
			{
				return literal;
			}
			bool liberal = (flags & 4) != 0;
			// Sized to the literal, because decoding can only shorten the text.
			net.sf.saxon.tree.util.FastStringBuffer fastStringBuffer = new net.sf.saxon.tree.util.FastStringBuffer(java.lang.String.instancehelper_length(literal));
			bool hexEscapeSeen = false;
			for (int i = 0; i < java.lang.String.instancehelper_length(literal); i++)
			{
				int ch = java.lang.String.instancehelper_charAt(literal, i);
				if (ch != 92)
				{
					fastStringBuffer.append((char)ch);
				}
				else
				{
					int current = i;
					i++;
					// A backslash in the last position has no character to escape.
					if (current == java.lang.String.instancehelper_length(literal) - 1)
					{
						this.grumble("String ends in backslash");
					}
					char c = java.lang.String.instancehelper_charAt(literal, i);
					switch (c)
					{
					case '"':
						fastStringBuffer.append("\"");
						break;
					case '/':
						fastStringBuffer.append("/");
						break;
					case '\\':
						fastStringBuffer.append("\\");
						break;
					case 'b':
						// \b and \f are checked against the name checker unless liberal; a checker
						// that rejects them makes "\b" an error.
						if (!liberal && !checker.isValidChar(8))
						{
							this.grumble("Backspace is not allowed in XML 1.0");
						}
						fastStringBuffer.append("\b");
						break;
					case 'f':
						if (!liberal && !checker.isValidChar(12))
						{
							this.grumble("Formfeed is not allowed in XML 1.0");
						}
						fastStringBuffer.append("\f");
						break;
					case 'n':
						fastStringBuffer.append("\n");
						break;
					case 'r':
						fastStringBuffer.append("\r");
						break;
					case 't':
						fastStringBuffer.append("\t");
						break;
					case 'u':
						try
						{
							string text = java.lang.String.instancehelper_substring(literal, i + 1, i + 5);
							int code = java.lang.Integer.parseInt(text, 16);
							fastStringBuffer.append((char)code);
							i += 4;
							// Marks that raw code units were produced, which may be lone
							// surrogates or invalid characters; this turns on the scan below.
							hexEscapeSeen = true;
						}
						catch (java.lang.Exception)
						{
							if (!liberal)
							{
								this.grumble("\\u must be followed by four hex characters");
							}
						}
						break;
					default:
						// For an unknown escape such as "\q", liberal mode keeps the "q" and drops
						// the backslash; other modes raise an error.
						if (liberal)
						{
							fastStringBuffer.append(c);
						}
						else
						{
							this.grumble(new java.lang.StringBuilder().append("Unknown escape sequence \\").append(java.lang.String.instancehelper_charAt(literal, i)).toString());
						}
						break;
					}
				}
			}
			if (hexEscapeSeen && !liberal)
			{
				for (int i = 0; i < fastStringBuffer.length(); i++)
				{
					int ch = fastStringBuffer.charAt(i);
					// A high surrogate must be followed by a low one; the character they form is
					// checked when the low surrogate is reached.
					if (net.sf.saxon.serialize.charcode.UTF16CharacterSet.isHighSurrogate(ch))
					{
						if (i + 1 >= fastStringBuffer.length() || !net.sf.saxon.serialize.charcode.UTF16CharacterSet.isLowSurrogate(fastStringBuffer.charAt(i + 1)))
						{
							this.grumble("Unmatched surrogate pair");
						}
					}
					else
					{
						if (net.sf.saxon.serialize.charcode.UTF16CharacterSet.isLowSurrogate(ch))
						{
							if (i == 0 || !net.sf.saxon.serialize.charcode.UTF16CharacterSet.isHighSurrogate(fastStringBuffer.charAt(i - 1)))
							{
								this.grumble("Unmatched surrogate pair");
							}
							int combined = net.sf.saxon.serialize.charcode.UTF16CharacterSet.combinePair(fastStringBuffer.charAt(i - 1), (char)ch);
							if (!checker.isValidChar(combined))
							{
								this.grumble(new java.lang.StringBuilder().append("Surrogate pair forms an invalid XML character: ").append(java.lang.Integer.toHexString(combined)).toString());
							}
						}
						else
						{
							if (!checker.isValidChar(ch))
							{
								this.grumble(new java.lang.StringBuilder().append("Invalid XML character: \\u").append(java.lang.Integer.toHexString(ch)).toString());
							}
						}
					}
				}
			}
			return fastStringBuffer.toString();
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTableAttribute(new byte[]
		{
			159,
			164,
			230,
			161,
			107
		})]
		public ParseJsonFn()
		{
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTableAttribute(new byte[]
		{
			159,
			180,
			159,
			8,
			105,
			151,
			135
		})]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override net.sf.saxon.om.Item evaluateItem(net.sf.saxon.expr.XPathContext context)
		{
			// The first argument is read as a string; with one argument an empty options map is
			// used, so every option takes its default.
			string input = this.argument[0].evaluateAsString(context).toString();
			com.weldelia.functions.map.MapItem options;
			if (this.getNumberOfArguments() == 2)
			{
				options = (com.weldelia.functions.map.MapItem)this.argument[1].evaluateItem(context);
			}
			else
			{
				options = new com.weldelia.functions.map.ImmutableMap();
			}
			// Can return null for a top-level JSON null, whereas call turns that case into an
			// empty sequence.
			return this.evalParseJson(input, options, context);
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.LineNumberTableAttribute(new byte[]
		{
			10,
			105,
			117,
			135,
			105,
			144,
			134,
			127,
			4
		})]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			// Works on argument sequences that have already been evaluated and takes their first
			// item.
			net.sf.saxon.om.Item item = arguments[0].head();
			// This null check runs only when assertions are enabled.
			if (!ParseJsonFn.AssertionsDisabled && item == null)
			{
				throw new java.lang.AssertionError();
			}
			string stringValue = item.getStringValue();
			com.weldelia.functions.map.MapItem options;
			if (this.getNumberOfArguments() == 2)
			{
				options = (com.weldelia.functions.map.MapItem)arguments[1].head();
			}
			else
			{
				options = new com.weldelia.functions.map.ImmutableMap();
			}
			net.sf.saxon.om.Item result = this.evalParseJson(stringValue, options, context);
			if (result == null)
			{
				return (net.sf.saxon.om.Sequence)net.sf.saxon.value.EmptySequence.getInstance();
			}
			return (net.sf.saxon.om.Sequence)result;
		}

		[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[global::IKVM.Attributes.ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[global::IKVM.Attributes.ModifiersAttribute(global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Synthetic)]
		[global::IKVM.Attributes.LineNumberTableAttribute(22)]
		internal static void RaiseParseError(ParseJsonFn owner, string message)
		{
			// Gives the nested tokenizer a way to raise errors through the owner's private
			// grumble.
			owner.grumble(message);
		}

		[global::IKVM.Attributes.LineNumberTableAttribute(22)]
		static ParseJsonFn()
		{
			net.sf.saxon.functions.SystemFunctionCall.afr();
			ParseJsonFn.AssertionsDisabled = (!ikvm.@internal.ClassLiteral<ParseJsonFn>.Value.desiredAssertionStatus());
		}

		[global::IKVM.Attributes.HideFromJava]
		protected ParseJsonFn(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
		{
		}

		[global::IKVM.Attributes.SourceFile("ParseJsonFn.java")]
		[global::IKVM.Attributes.InnerClass(null, global::IKVM.Attributes.Modifiers.Private)]
		internal sealed class JsonTokenizer : java.lang.Object
		{
			/// <summary>
			/// The whole JSON text; position is the index of the next unread character and only
			/// moves forward.
			/// </summary>
			private string input;

			private int position;

			/// <summary>
			/// Set by next(); the parse methods switch on it to learn which token they are on.
			/// </summary>
			public int currentToken;

			/// <summary>
			/// A shared buffer that string, number and constant tokens overwrite and punctuation
			/// leaves alone, so callers must read it before calling next() again.
			/// </summary>
			public net.sf.saxon.tree.util.FastStringBuffer currentTokenValue;

			/// <summary>
			/// Token codes returned by readToken; the parse methods test the same numbers as
			/// literals.
			/// </summary>
			private const int LSQB = 1;

			private const int RSQB = 2;

			public const int LCURLY = 3;

			public const int RCURLY = 4;

			public const int STRING_LITERAL = 5;

			public const int NUMERIC_LITERAL = 6;

			public const int TRUE = 7;

			public const int FALSE = 8;

			public const int NULL = 9;

			public const int COLON = 10;

			public const int COMMA = 11;

			/// <summary>
			/// End-of-input code that evalParseJson checks after the top-level value.
			/// </summary>
			public const int EOF = 999;

			[global::IKVM.Attributes.ModifiersAttribute(global::IKVM.Attributes.Modifiers.Final | global::IKVM.Attributes.Modifiers.Synthetic)]
			internal ParseJsonFn Owner;

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.LineNumberTableAttribute(new byte[]
			{
				161,
				35,
				239,
				49,
				237,
				80,
				103,
				103
			})]
			public JsonTokenizer(ParseJsonFn owner, string input)
			{
				this.Owner = owner;
				// Reused for every token; 64 is only the starting capacity.
				this.currentTokenValue = new net.sf.saxon.tree.util.FastStringBuffer(64);
				this.input = input;
				this.position = 0;
			}

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.LineNumberTableAttribute(new byte[]
			{
				161,
				41,
				108
			})]
			[global::IKVM.Attributes.ThrowsAttribute(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			public int next()
			{
				// Stores the token as well as returning it, so callers can test the result now or
				// read currentToken later.
				this.currentToken = this.readToken();
				return this.currentToken;
			}

			[global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[global::IKVM.Attributes.ThrowsAttribute(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			[global::IKVM.Attributes.LineNumberTableAttribute(new byte[]
			{
				161,
				46,
				115,
				134,
				120,
				127,
				1,
				166,
				127,
				0,
				159,
				161,
				31,
				130,
				130,
				130,
				130,
				108,
				130,
				127,
				1,
				105,
				130,
				109,
				142,
				115,
				144,
				101,
				130,
				131,
				227,
				76,
				108,
				140,
				115,
				127,
				11,
				109,
				127,
				1,
				226,
				69,
				101,
				194,
				108,
				140,
				115,
				108,
				109,
				127,
				1,
				226,
				69,
				98,
				109,
				110,
				98,
				110,
				98,
				110,
				131,
				191,
				11,
				115,
				159,
				50
			})]
			private int readToken()
			{
				// Empty input, or input left with only whitespace, gives EOF; for "", parseJson
				// then raises "Unexpected symbol".
				if (this.position >= java.lang.String.instancehelper_length(this.input))
				{
					return 999;
				}
				while (net.sf.saxon.value.Whitespace.isWhitespace(java.lang.String.instancehelper_charAt(this.input, this.position)))
				{
					this.position++;
					if (this.position >= java.lang.String.instancehelper_length(this.input))
					{
						return 999;
					}
				}
				int ch = java.lang.String.instancehelper_charAt(this.input, this.position);
				// Position moves past the character before dispatch, so error positions are
				// 1-based: the input "x" reports position 1.
				this.position++;
				switch (ch)
				{
				case 91:
					return 1;
				case 123:
					return 3;
				case 93:
					return 2;
				case 125:
					return 4;
				case 34:
				{
					// The opening and closing quotes are not stored; the content is kept raw, with
					// its backslashes.
					this.currentTokenValue.setLength(0);
					bool escaped = false;
					while (true)
					{
						if (this.position >= java.lang.String.instancehelper_length(this.input))
						{
							// RaiseParseError throws, so the loop never reads past the end.
							ParseJsonFn.RaiseParseError(this.Owner, "Unclosed quotes in string literal");
						}
						int next = java.lang.String.instancehelper_charAt(this.input, this.position);
						this.position++;
						if (next == 34 && !escaped)
						{
							break;
						}
						this.currentTokenValue.append((char)next);
						// A quote closes the literal unless it follows an odd run of backslashes:
						// in a\"b" the \" does not close it, and in a\\" the second backslash
						// clears escaped so the quote closes.
						escaped = next == 92 && !escaped;
					}
					return 5;
				}
				case 58:
					return 10;
				case 44:
					return 11;
				// A number token starts only with '-' or a digit; '+' and '.' cannot begin one
				// here.
				case 45:
				case 48:
				case 49:
				case 50:
				case 51:
				case 52:
				case 53:
				case 54:
				case 55:
				case 56:
				case 57:
				{
					this.currentTokenValue.setLength(0);
					this.currentTokenValue.append((char)ch);
					while (this.position < java.lang.String.instancehelper_length(this.input))
					{
						int next = java.lang.String.instancehelper_charAt(this.input, this.position);
						// Greedily takes digits, '+', '-', '.', 'e' and 'E', and leaves validity
						// to parseNumericLiteral.
						if ((next < 48 || next > 57) && (next != 45 && next != 43 && next != 46 && next != 101 && next != 69))
						{
							break;
						}
						this.currentTokenValue.append((char)next);
						this.position++;
					}
					return 6;
				}
				// f, n and t begin a constant; all following lowercase letters are gathered, so
				// "nulls" fails as an unknown constant instead of reading as null.
				case 102:
				case 110:
				case 116:
				{
					this.currentTokenValue.setLength(0);
					this.currentTokenValue.append((char)ch);
					while (this.position < java.lang.String.instancehelper_length(this.input))
					{
						int next = java.lang.String.instancehelper_charAt(this.input, this.position);
						if (next < 97 || next > 122)
						{
							break;
						}
						this.currentTokenValue.append((char)next);
						this.position++;
					}
					string text = this.currentTokenValue.toString();
					if (java.lang.String.instancehelper_equals(text, "true"))
					{
						return 7;
					}
					if (java.lang.String.instancehelper_equals(text, "false"))
					{
						return 8;
					}
					if (java.lang.String.instancehelper_equals(text, "null"))
					{
						return 9;
					}
					ParseJsonFn.RaiseParseError(this.Owner, new java.lang.StringBuilder().append("Unknown constant ").append(this.currentTokenValue.toString()).toString());
					break;
				}
				}
				// Any other character ends here, and the message gives the character, its hex code
				// and the position.
				ParseJsonFn.RaiseParseError(this.Owner, new java.lang.StringBuilder().append("Unexpected character '").append((char)ch).append("' (\\u").append(java.lang.Integer.toHexString(ch)).append(") at position ").append(this.position).toString());
				return -1;
			}
		}
	}
}
