/*
 * Converts text content to bytes by normalizing its whitespace and decoding the result as base64.
 */
namespace com.weldelia.serialize {
  /**
     * A BinaryEmitter that produces base64binary output
     */
  
  public class Base64BinaryEmitter : BinaryEmitter {
    public Base64BinaryEmitter() {
    }
    
    protected internal override byte[] textNodeToBinary(java.lang.CharSequence chars)  {
      return new net.sf.saxon.value.Base64BinaryValue(net.sf.saxon.value.Whitespace.normalizeWhitespace(chars)).getBinaryValue();
    }
  }
}
