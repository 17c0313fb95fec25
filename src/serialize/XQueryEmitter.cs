/*
 * Escapes text after marking the brace-enclosed expressions inside it. A zero character is placed
 * before the brace that opens an expression and before the brace that closes it. Quoted string
 * literals inside an expression are bracketed the same way. The marked text then goes to the base
 * emitter's escaping.
 */
using java.lang;
using net.sf.saxon.trans;
using net.sf.saxon.tree.util;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.serialize
{
	public class XQueryEmitter : net.sf.saxon.serialize.XMLEmitter
	{
		[LineNumberTable(16)]
		public XQueryEmitter()
		{
		}

        [Throws(new string[]
		{
			"java.io.IOException", 
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[]
		{
			159, 135, 76, 98, 122, 125, 123, 127,
			9, 98, 109, 105, 98, 109, 111, 104,
			134, 105, 127, 2, 102, 104, 107, 108,
			104, 134, 105, 127, 2, 102, 104, 134,
			233, 37, 235, 93, 127, 2
		})]
		protected internal override void writeEscape(CharSequence chars, bool inAttribute)
		{
			bool inExpression = false;
			net.sf.saxon.tree.util.FastStringBuffer fastStringBuffer = new net.sf.saxon.tree.util.FastStringBuffer(chars.length());
			int i = 0;
			while (i < chars.length())
			{
				int c = chars.charAt(i);
				// A brace directly followed by another brace does not open an expression, but a
				// brace that is the last character does.
				if (!inExpression && c == '{' && (i + 1 >= chars.length() || chars.charAt(i + 1) != '{'))
				{
					inExpression = true;
					fastStringBuffer.append('\0');
				}
				else if (inExpression && c == '}')
				{
					inExpression = false;
					fastStringBuffer.append('\0');
				}
				else if (inExpression && c == '"' && i + 1 < chars.length())
				{
					// Copies the literal, opening quote included, so a closing brace inside it
					// cannot end the expression. For example, {"a}"} becomes \0{\0"a}\0"\0}. The
					// loop stops after reading the closing quote; i-- and the shared append below
					// then write that quote after the second marker.
					fastStringBuffer.append('\0');
					i++;
					do
					{
						fastStringBuffer.append((char)c);
						c = chars.charAt(i++);
					}
					while (c != '"' && i < chars.length());
					fastStringBuffer.append('\0');
					i--;
				}
				else if (inExpression && c == '\'' && i + 1 < chars.length())
				{
					// Apostrophe-delimited literals get the same handling. A quote that is the
					// last character is copied as plain text.
					fastStringBuffer.append('\0');
					i++;
					do
					{
						fastStringBuffer.append((char)c);
						c = chars.charAt(i++);
					}
					while (c != '\'' && i < chars.length());
					fastStringBuffer.append('\0');
					i--;
				}
				// Every branch falls through to here, so the current character is always written
				// after any marker.
				fastStringBuffer.append((char)c);
				i++;
			}
			base.writeEscape(CharSequence.Cast(fastStringBuffer), inAttribute);
		}
	}
}
