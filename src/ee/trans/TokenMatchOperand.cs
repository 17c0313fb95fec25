using System;
using IKVM.Attributes;
using com.weldelia.ee.stream;
using com.weldelia.ee.stream.adjunct;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
using com.weldelia.ee.trans;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.expr.sort;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.z;
using net.sf.saxon.value;
using net.sf.saxon.trans;

namespace com.weldelia.ee.trans
{
 [Signature("Lcom/weldelia/ee/trans/Characteristic<Lnet/sf/saxon/z/IntSet;>;")]
 public partial class TokenMatchOperand : Characteristic
 {

/**
* An TokenMatchOperand is a run-time characteristic of a streamed variable binding
* or function call, whose value is a set of hash codes of tokens, each token being taken from the string
* value of an item obtained from the evaluation of an expression. This is required, for example, when evaluating a call to
* the XSLT current-grouping-key() function when xsl:for-each-group is used with group-by evaluated as a space-separated list.
*
* <p> The value of the characteristic is an IntSet, which is the union of the hash codes of the collation keys of
* all the whitespace-separated tokens in the strings contained in the sequence that results from evaluating the embedded expression</p>
*
* <p>For example, if the expression evaluates to the sequence <code>("foo", " ", "bar bar", "foo")</code>, the result
* of evaluating the characteristic is the set comprising the hash codes of the collation keys of <code>foo</code> and <code>bar</code>.</p>
*/

    /**
    * Create an TokenMatchOperand
    *
    * @param exp the expression whose string value is to be matched
    */

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [LineNumberTable(new byte[] {159, 179, 104, 103})]
    public TokenMatchOperand(Expression exp) 
      {
        this.exp = exp;
    }

    /**
    * Evaluate the characteristic.
    *
    * @param context the XPath evaluation context
    * @return the hash codes of the collation keys of the tokens, as an IntSet.
    * @throws XPathException if any failure occurs
    */
    [Throws(new string[] {"net.sf.saxon.trans.XPathException"} )]
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    [LineNumberTable(new byte[] {159, 184, 109, 102, 102, 242, 70})]
    public override IntSet evaluate(XPathContext context) 
      {
        SequenceIterator tokens = this.exp.iterate(context);
        // The set drops duplicates, so a token repeated across items or within one string adds
        // only one hash code; an empty sequence or all-whitespace strings give an empty set.
        IntHashSet result = new IntHashSet();
        // The codepoint collator makes keys compare by Unicode codepoints, so tokens that differ
        // only in case give different keys.
        CodepointCollator collator = CodepointCollator.getInstance();
        tokens.forEachOrFail(
          new TokenMatchOperand.TokenCollector(result, collator));
        return result;
}

[LineNumberTable(56)]
    public override  int hashCode()
    {
        // Hashing only the expression is consistent with equals, which compares nothing else.
        return this.exp.hashCode();
    }
    
    [LineNumberTable(new byte[] {11, 121, 43})]
    public override  bool equals(object obj)
    {
        if (obj is TokenMatchOperand)
        {
            // Equality is structural via isEqual, so two characteristics built from equal
            // expressions are interchangeable.
            if (this.exp.isEqual(((TokenMatchOperand) obj).exp))
            {
                return true;
            }
        }
        return false;
    }
    
    [LineNumberTable(67)]
    public override  string toString()
    {
        return this.exp.toString();
    }
    
    [Throws(new string[] {"net.sf.saxon.trans.XPathException"} )]
    [Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Synthetic)]
    [LineNumberTable(new byte[] {159, 188, 127, 5, 180})]
    private static void addTokens(IntHashSet result, StringCollator collator, Item item)
    {
        java.lang.CharSequence value = item.getStringValueCS();
        // Splitting on whitespace means leading, trailing and repeated spaces give no empty
        // tokens: " bar  bar " yields bar twice.
        Whitespace.Tokenizer tokenizer = new Whitespace.Tokenizer(value);
        tokenizer.forEach(
            new TokenMatchOperand.TokenHasher(result, collator));
    }
    
    [Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Synthetic)]
    [LineNumberTable(new byte[] {159, 190, 127, 17})]
    private static void addToken(IntHashSet result, StringCollator collator, StringValue token)
    {
        java.lang.CharSequence value = token.getStringValueCS();
        // Only the hash code of the collation key is stored, so two different tokens that share a
        // hash become indistinguishable in the set.
        result.add(
          java.lang.Object.instancehelper_hashCode(collator.getCollationKey(value)));
    }

    [Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Synthetic)]
    private sealed partial class TokenCollector : ItemConsumer
 {
      private readonly IntHashSet result;
      private readonly StringCollator collator;
      internal TokenCollector(IntHashSet result, StringCollator collator)
      {
          this.result = result;
          this.collator = collator;
      }
      
      [Throws(new string[] {"net.sf.saxon.trans.XPathException"} )]
      public  void accept(Item value)
      {
          TokenMatchOperand.addTokens(this.result, this.collator, value);
      }

  }

  [Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Synthetic)]
        private sealed partial class TokenHasher : java.util.function.Consumer
  {
      private readonly IntHashSet result;
      private readonly StringCollator collator;
      internal TokenHasher(IntHashSet result, StringCollator collator)
      {
          this.result = result;
          this.collator = collator;
      }
      
      public void accept(object head)
      {
          // The tokenizer supplies its tokens as StringValue instances, so the cast is expected to
          // hold.
          TokenMatchOperand.addToken(this.result, this.collator, (StringValue) head);
      }
      
      public java.util.function.Consumer andThen(java.util.function.Consumer after)
      {
          return java.util.function.Consumer.__DefaultMethods.andThen(this, after);
      }
  }
 
 }
}
