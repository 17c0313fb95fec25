namespace com.weldelia.xslt3.instruct;

using System;

using net.sf.saxon;

using net.sf.saxon.expr;

using net.sf.saxon.expr.parser;

using net.sf.saxon.ma.map;

using net.sf.saxon.om;

using net.sf.saxon.trace;

using net.sf.saxon.trans;

using net.sf.saxon.value;

using java.lang;

using Type = net.sf.saxon.type.Type;

/// <summary>
/// An expression that delivers its content, filtered to remove empty text nodes
/// </summary>

public class WherePopulated : UnaryExpression, ItemMappingFunction
{


    public WherePopulated(Expression @base) : base(@base)
    {
    }

    /// <summary>
    /// Static method to decide whether an item is deemed to be empty
    /// </summary>
    /// <param name="item">the item to be tested</param>
    /// <returns>true if the item is deemed empty</returns>
    public static bool isDeemedEmpty(Item item)
    {
        if (item is NodeInfo)
        {
            int kind = ((NodeInfo)item).getNodeKind();
            switch (kind)
            {
                case Type.DOCUMENT:
                case Type.ELEMENT:
                    // Documents and elements count only their children. An element with attributes
                    // but no children is still deemed empty.
                    return !((NodeInfo)item).hasChildNodes();
                default:
                    // Every other node kind (text, attribute, comment, processing instruction,
                    // namespace) is empty when its string value has zero length.
                    CharSequence value = item.getStringValueCS();
                    return value.length() == 0;
            }
        }
        else if (item is StringValue || item is HexBinaryValue || item is Base64BinaryValue)
        {
            // This odd way of obtaining the value is to deal optimally with CompressedWhitespace. An alternative
            // would be to test isWhite(), but this is cheaper.
            CharSequence value = item.getStringValueCS();
            return value.length() == 0;
        }
        else if (item is MapItem && ((MapItem)item).isEmpty())
        {
            return true;
        }
        return false;
    }


    protected internal override com.weldelia.ee.stream.adjunct.StreamingAdjunct getStreamingAdjunct()
    {
        return new com.weldelia.ee.stream.adjunct.WherePopulatedAdjunct();
    }


    protected internal override OperandRole getOperandRole()
    {
        return new OperandRole(0, OperandUsage.TRANSMISSION);
    }

    /// <summary>
    /// Copy an expression. This makes a deep copy.
    /// </summary>
    /// <returns>the copy of the original expression</returns>
    /// <param name="rebindings">variables that need to be re-bound</param>

    public override Expression copy(RebindingMap rebindings)
    {
        return new WherePopulated(getBaseExpression().copy(rebindings));
    }

    /// <summary>
    /// Get the preferred method of evaluating this expression
    /// </summary>
    /// <returns>the code for evaluation by iteration</returns>
    public override int getImplementationMethod()
    {
        return ITERATE_METHOD;
    }

    /// <summary>
    /// Compute the static cardinality of this expression
    /// </summary>
    /// <returns>the computed cardinality, as one of the values {@link StaticProperty#ALLOWS_ZERO_OR_ONE},
    /// {@link StaticProperty#ALLOWS_ZERO_OR_MORE}, {@link StaticProperty#ALLOWS_ONE_OR_MORE},
    /// {@link StaticProperty#EXACTLY_ONE}</returns>
    protected internal override int computeCardinality()
    {
        // Filtering can remove every item, so zero must be allowed. For example, a base of exactly
        // one becomes zero or one.
        return base.computeCardinality() | StaticProperty.ALLOWS_ZERO;
    }

    /// <summary>
    /// Evaluate the expression. This always returns an iterator, which returns the items
    /// of the base expression that are not deemed empty.
    /// </summary>
    /// <param name="context">the dynamic evaluation context</param>
    /// <returns>a SequenceIterator, which is a wrapper around the base iterator that performs
    /// the filtering</returns>
    /// <exception cref="XPathException">if a dynamic error occurs</exception>

    public override SequenceIterator iterate(XPathContext context)
    {
        return new ItemMappingIterator(getBaseExpression().iterate(context), this);
    }

    /// <summary>
    /// Map one item to another item.
    /// </summary>
    /// <param name="item">The item to be mapped. 
    /// This may be null if the underlying iterator returns a null item;
    /// such a null item must be passed on to the ItemMappingFunction, and the 
    /// result returned by the ItemMappingFunction must be returned by
    /// the ItemMappingIterator.
    /// If the mapping function returns null, it means that the item is to
    /// be omitted from the result.</param>
    /// <returns>the result of the mapping. This must be an instance of Item
    /// (or null to indicate that no item is to be returned). It must not be
    /// an AtomicSequence</returns>
    /// <exception cref="XPathException">if it is inconvenient to throw the exception at
    /// this point, the function can return an ErrorItem, which encapsulates the exception,
    /// and the exception will then be thrown at a later point.</exception>

    public virtual Item mapItem(Item item)
    {
        // A null result tells ItemMappingIterator to drop the item. The items that remain keep
        // their order.
        return isDeemedEmpty(item) ? null : item;
    }

    public override com.weldelia.ee.bytecode.ExpressionCompiler getExpressionCompiler()
    {
        return null;
    }

    /// <summary>
    /// Diagnostic print of the expression structure
    /// </summary>
    /// <param name="out">the Expression presenter used to display the structure</param>

    public override void export(ExpressionPresenter @out)
    {
        // The exported element is named condCont rather than after the class.
        @out.startElement("condCont", this);
        getBaseExpression().export(@out);
        @out.endElement();
    }
}
