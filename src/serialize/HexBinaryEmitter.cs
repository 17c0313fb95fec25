using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.serialize;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.serialize
{
    /// <summary>
    /// A binary emitter that decodes the text content of the result as hexadecimal.
    /// </summary>
    public class HexBinaryEmitter : BinaryEmitter
    {
        [LineNumberTable(13)]
        public HexBinaryEmitter()
        {
        }

        [LineNumberTable(16)]
        protected internal override byte[] textNodeToBinary(java.lang.CharSequence chars)
        {
            // Leading and trailing whitespace is trimmed first, so a text node padded with
            // newlines still decodes; an invalid hex string makes the HexBinaryValue constructor
            // fail.
            return new net.sf.saxon.value.HexBinaryValue(Whitespace.trimWhitespace(chars)).getBinaryValue();
        }
    }
}
