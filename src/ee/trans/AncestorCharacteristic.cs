using System;
using System.Text;
using IKVM.Attributes;
using com.weldelia.ee.stream;
using com.weldelia.ee.stream.adjunct;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
using com.weldelia.ee.trans;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;

namespace com.weldelia.ee.trans
{
 /**
 * An AncestorCharacteristic is a run-time characteristic of a streamed variable binding
 * or function call, whose value is the result of evaluating a pattern against the
 * parent of the current item or each of the item's ancestors. This is required, for example, when evaluating a call to
 * the XSLT current-group() function, when the relevant part of the state is the result
 * of a test such as position() = last() or position() eq 1.
 *
 * <p> The value of the characteristic is a Boolean, indicating whether the ancestor test
 * is satisfied.</p>
 */
 [Signature("Lcom/weldelia/ee/trans/Characteristic<Ljava/lang/Boolean;>;")]
 public partial class AncestorCharacteristic : Characteristic
 {
    private Pattern pattern;
    private bool isParent;

/**
* Construct an AncestorCharacteristic from a pattern
*
* @param pattern the pattern to be evaluated: the subject is checked against this pattern
* @param isParent true if the pattern is to be evaluated against the parent; false if
* against the ancestor nodes
*/
[LineNumberTable(new byte[] {159, 136, 162, 104, 103, 103})]
public AncestorCharacteristic(Pattern pattern, bool isParent) 
  {
    this.pattern = pattern;
    this.isParent = isParent;
}

/**
* Evaluate the Boolean value of the characteristic
*
* @param context the XPath execution context
* @return the value of the characteristic adjunct
* @throws XPathException if any failure occurs
*/
[Throws(new string[] {"net.sf.saxon.trans.XPathException"} )]
[LineNumberTable(new byte[] {159, 182, 103, 104, 137, 104, 159, 0, 103, 99, 111, 137, 137})]
public override java.lang.Boolean evaluate(XPathContext context) 
  {
    Item item = context.getContextItem();
    // Atomic values and function items have no ancestors, so the test is simply false.
    if (!(item is NodeInfo))
    {
        return java.lang.Boolean.valueOf(false);
    }
    if (this.isParent)
    {
        // The parent may be null for a root node; the pattern decides how to treat it.
        return java.lang.Boolean.valueOf(this.pattern.matches(((NodeInfo) item).getParent(), context));
    }
    NodeInfo currentNode = ((NodeInfo) item).getParent();
    // The walk starts at the item's parent, so the item itself never counts as its own ancestor,
    // and it stops once getParent returns null above the root.
    while (currentNode != null)
    {
        if (this.pattern.matches(currentNode, context))
        {
            return java.lang.Boolean.valueOf(true);
        }
        currentNode = currentNode.getParent();
    }
    return java.lang.Boolean.valueOf(false);
}

[LineNumberTable(60)]
public override  int hashCode()
{
    // The different constants keep the parent and ancestor forms of one pattern apart, for example
    // pattern hash 10 gives 10^8484 for parent and 10^7373 for ancestor.
    return this.pattern.hashCode() ^ (!this.isParent ? 7373 : 8484);
}

[LineNumberTable(new byte[] {21, 121, 62})]
public override  bool equals(object obj)
{
    if (obj is AncestorCharacteristic)
    {
        AncestorCharacteristic other = (AncestorCharacteristic) obj;
        // Patterns are compared with isEqual, not equals, so structurally equal patterns make
        // equal characteristics, consistent with hashCode.
        if (this.pattern.isEqual(other.pattern))
        {
            if (this.isParent == other.isParent)
            {
                return true;
            }
        }
    }
    return false;
}

[LineNumberTable(78)]
public override  string toString()
{
    // The suffix shows the mode: "/" for the parent test and "//" for the ancestor test.
 return (new java.lang.StringBuilder()).append((object) this.pattern).append(!this.isParent ? "//" : "/").toString();
}
 }
}
