/*
 * Converts a sequence type between a map form and a compact text form, in both directions. The map
 * uses the keys "o" and "p" plus single-letter keys. unmarshal walks the map recursively and
 * writes the text. marshal creates a private instance that holds the text and a read cursor.
 * parseType then rebuilds the map recursively, using next and expect, which advance that same
 * cursor. main sends sample XPath sequence types through parser, map, text, map and text again,
 * and prints every stage.
 */
namespace com.weldelia.ee.extfn{
using com.weldelia.config;
using com.weldelia.expr;
using java.lang;
using java.util;
using net.sf.saxon.ma.arrays;
using net.sf.saxon.expr.parser;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.serialize.charcode;
using net.sf.saxon.sxpath;
using net.sf.saxon.trans;
using net.sf.saxon.value;
using JavaString = java.lang.String;

public class ExperimentalSequenceTypeMarshaller : Object
{
	/// <summary>
	/// Text being parsed, set once by the constructor for a single marshal call.
	/// </summary>
	private string input;

	/// <summary>
	/// Read cursor into input, shared by parseType, next, expect, nextU and readUntil; each
	/// advances it past what it consumes.
	/// </summary>
	private int position;

/// <summary>
/// Writes the occurrence (defaulting to "1" when absent) and the primary with no separator, then a
/// space. Each other entry follows in map iteration order as its key letter plus its text or
/// bracketed nested form, ending in a space. For example {o:"?", p:"X", k:{p:"Y"}} gives "?X k[1Y ]
/// ". Any key outside o, p, n, c, t, k, r, v, e, a, u throws IllegalStateException.
/// </summary>
public static StringValue unmarshal(MapItem type)
	{
		StringBuilder stringBuilder = new StringBuilder();
		StringValue occurrence = (StringValue) type.get(new StringValue(CharSequence.Cast("o")));
		stringBuilder.append(occurrence != null ? occurrence.getStringValue() : "1");
		StringValue primary = (StringValue) type.get(new StringValue(CharSequence.Cast("p")));
		stringBuilder.append(primary != null ? primary.getStringValue() : "");
		stringBuilder.append(" ");
		Iterator iterator = type.keyValuePairs().iterator();
		while (iterator.hasNext())
		{
			KeyValuePair keyValuePair = (KeyValuePair) iterator.next();
			string text = keyValuePair.key.getStringValue();
			switch (text)
			{
				case "o":
				case "p":
				{
					// o and p were already written at the head, so they are skipped here.
					continue;
				}
				case "n":
				case "c":
				case "t":
				{
					stringBuilder.append(text);
					// parseType reads this value back only up to the next space, so the round trip
					// depends on it containing none.
					stringBuilder.append(((StringValue) keyValuePair.value).getStringValue());
					stringBuilder.append(" ");
					break;
				}
				case "k":
				case "r":
				case "v":
				case "e":
				{
					stringBuilder.append(text);
					stringBuilder.append('[');
					stringBuilder.append(unmarshal((MapItem) keyValuePair.value).getStringValue());
					stringBuilder.append(']');
					stringBuilder.append(" ");
					break;
				}
				case "a":
				case "u":
				{
					stringBuilder.append(text);
					stringBuilder.append('[');
					bool flag = true;
					Iterator enumerator2 = ((ArrayItem) keyValuePair.value).members().iterator();
					while (enumerator2.hasNext())
					{
						GroundedValue groundedValue = (GroundedValue) enumerator2.next();
						if (flag)
						{
							flag = false;
						}
						else
						{
							// Members are joined by commas with no spaces; each nested form
							// already ends in a space, giving e.g. "a[1X ,1Y ]".
							stringBuilder.append(",");
						}
						stringBuilder.append(unmarshal((MapItem) groundedValue).getStringValue());
					}
					stringBuilder.append(']');
					stringBuilder.append(" ");
					break;
				}
				
                default:
                 throw new IllegalStateException("Unexpected key '" + text + "'");
				
			}
		}
		return new StringValue(CharSequence.Cast(stringBuilder.toString()));
	}

private ExperimentalSequenceTypeMarshaller(string input)
	{
		this.position = 0;
		this.input = input;
	}

/// <summary>
/// Reads one type at the cursor: first character is the occurrence, text up to the next space (or
/// end) is the primary, then keyed entries until ',' or ']' or end of input. It returns on ',' or
/// ']' without consuming it, so the caller's bracket or array handling sees that character.
/// </summary>
private MapItem parseType()
	{
		DictionaryMap dictionaryMap = new DictionaryMap();
		int num = this.next();
		dictionaryMap.initialPut("o", new StringValue(CharSequence.Cast("" + (char)num)));
		// 32 is a space; with none left, the primary runs to the end of the input.
		int num2 = JavaString.instancehelper_indexOf(this.input, 32, this.position);
		if (num2 == -1)
		{
			num2 = JavaString.instancehelper_length(this.input);
		}
		dictionaryMap.initialPut("p", new StringValue(CharSequence.Cast(JavaString.instancehelper_substring(this.input, this.position, num2))));
		// Skips the space after the primary; if this passes the end, the loop simply ends and the
		// map is returned.
		this.position = num2 + 1;
		while (this.position < JavaString.instancehelper_length(this.input))
		{
			int num3 = JavaString.instancehelper_charAt(this.input, this.position);
			if (num3 == 32)
			{
				this.position++;
				continue;
			}
			// 44 is ',' and 93 is ']', which close a nested type.
			if (num3 == 44 || num3 == 93)
			{
				return dictionaryMap;
			}
			// ASCII codes for a, c, e, k, n, r, t, u, v.
			if (num3 == 97 || num3 == 99 || num3 == 101 || num3 == 107 || num3 == 110 || num3 == 114 || num3 == 116 || num3 == 117 || num3 == 118)
			{
				if (num3 == 99 || num3 == 110 || num3 == 116)
				{
					this.position++;
					num2 = JavaString.instancehelper_indexOf(this.input, 32, this.position);
					if (num2 == -1)
					{
						num2 = JavaString.instancehelper_length(this.input);
					}
					dictionaryMap.initialPut("" + (char)num3, new StringValue(CharSequence.Cast(JavaString.instancehelper_substring(this.input, this.position, num2))));
					this.position = num2 + 1;
				}
				else if (num3 == 101 || num3 == 107 || num3 == 114 || num3 == 118)
				{
					this.position++;
					// e, k, r and v hold one nested type in brackets; the increment after ']'
					// skips the space unmarshal writes there.
					this.expect('[');
					MapItem mapItem = this.parseType();
					this.expect(']');
					dictionaryMap.initialPut("" + (char)num3, mapItem);
					this.position++;
				}
				else
				{
					this.position++;
					this.expect('[');
					ArrayList arrayList = new ArrayList();
					// "[]" produces an empty array item.
					if (JavaString.instancehelper_charAt(this.input, this.position) == ']')
					{
						this.position++;
						dictionaryMap.initialPut("" + (char)num3, new SimpleArrayItem(arrayList));
					}
					else
					{
						while (true)
						{
							((List)arrayList).add(this.parseType());
							// The inner parseType stopped on ',' or ']'; a ',' means another
							// member follows.
							if (JavaString.instancehelper_charAt(this.input, this.position) != ',')
							{
								break;
							}
							this.position++;
						}
						this.expect(']');
						dictionaryMap.initialPut("" + (char)num3, new SimpleArrayItem(arrayList));
					}
				}
				continue;
			}
			throw new IllegalStateException("Expected one of n|c|t|k|r|v|a|u, found '" + (char)num3 + "'");
		}
		return dictionaryMap;
	}

/// <summary>
/// Returns the next UTF-16 unit and advances, or -1 at end of input without advancing.
/// </summary>
private int next()
	{
		if (this.position >= JavaString.instancehelper_length(this.input))
		{
			return -1;
		}
		return JavaString.instancehelper_charAt(this.input, this.position++);
	}

/// <summary>
/// Consumes one character and throws if it differs from c; the found value is reported as its
/// numeric code, -1 at end.
/// </summary>
private void expect(char c)
	{
		int num = (int)c;
		int num2 = this.next();
		if (num2 != num)
		{
			throw new IllegalStateException("Expected '" + (char)num + "', found '" + num2 + "'");
		}
	}

/// <summary>
/// A fresh instance per call keeps the cursor from carrying over between calls.
/// </summary>
public static MapItem marshal(StringValue type)
	{
		string stringValue = type.getStringValue();
		ExperimentalSequenceTypeMarshaller experimentalSequenceTypeMarshaller = new ExperimentalSequenceTypeMarshaller(stringValue);
		return experimentalSequenceTypeMarshaller.parseType();
	}

/// <summary>
/// Returns a whole code point: a high surrogate consumes the following unit as its low half and the
/// two are combined; -1 at end.
/// </summary>
private int nextU()
	{
		if (this.position >= JavaString.instancehelper_length(this.input))
		{
			return -1;
		}
		int num = JavaString.instancehelper_charAt(this.input, this.position++);
		if (UTF16CharacterSet.isHighSurrogate(num))
		{
			int lowSurrogate = JavaString.instancehelper_charAt(this.input, this.position++);
			return UTF16CharacterSet.combinePair((char)num, (char)lowSurrogate);
		}
		return num;
	}

/// <summary>
/// Collects characters up to but not including c, leaving position on c; if c never appears,
/// returns the remainder with position at the end.
/// </summary>
private string readUntil(char c)
	{
		int num = (int)c;
		StringBuilder stringBuilder = new StringBuilder();
		while (this.position < JavaString.instancehelper_length(this.input))
		{
			int num2 = JavaString.instancehelper_charAt(this.input, this.position);
			if (num2 == num)
			{
				return stringBuilder.toString();
			}
			stringBuilder.append((char)num2);
			this.position++;
		}
		return stringBuilder.toString();
	}

/// <summary>
/// Parses each sample with namespace prefix foo bound, converts it with makeMap, then runs
/// unmarshal, marshal and unmarshal again, printing five stages joined by " =&gt; " so both text
/// forms can be compared.
/// </summary>
public static void main(string[] args)
	{
		EnterpriseConfiguration enterpriseConfiguration = new EnterpriseConfiguration();
		IndependentContext independentContext = new IndependentContext(enterpriseConfiguration);
		independentContext.declareNamespace("foo", "http://foo.com/");
		XPathParser xPathParser = new XPathParser();
		xPathParser.setParserExtension(new HofParserExtension());
		xPathParser.setLanguage(0, 31);
		string[] array = new string[]
		{
			"item()",
			"item()*",
			"xs:anyAtomicType?",
			"xs:string*",
			"xs:integer+",
			"node()",
			"element(foo)",
			"element(foo:bar)",
			"xs:numeric*",
			"xs:dayTimeDuration",
			"map(*)",
			"map(xs:string, node()*)",
			"array(*)",
			"array(array(xs:integer*))",
			"empty-sequence()",
			"function(*)",
			"function(xs:int, xs:int) as xs:date",
			"function(xs:int) as (function() as xs:date*)*",
			"document-node(element(foo, xs:integer))?"
		};
		string[] array2 = array;
		int num = array2.Length;
		for (int i = 0; i < num; i++)
		{
			string text = array2[i];
			SequenceType sequenceType = xPathParser.parseSequenceType(text, independentContext);
			MapItem mapItem = ExperimentalXPathCompiler.makeMap(sequenceType);
			string text2 = Err.depict(mapItem).toString();
			string stringValue = unmarshal(mapItem).getStringValue();
			MapItem mapItem2 = marshal(new StringValue(CharSequence.Cast(stringValue)));
			string text3 = Err.depict(mapItem2).toString();
			string stringValue2 = unmarshal(mapItem2).getStringValue();
			java.lang.System.@out.println(new StringBuilder().append(text).append(" => ").append(text2).append(" => ").append(stringValue).append(" => ").append(text3)
									.append(" => ").append(stringValue2)
									.toString());
		}
	}
}
}
