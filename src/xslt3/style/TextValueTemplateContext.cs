namespace com.weldelia.xslt3.style;


using net.sf.saxon.expr;

using net.sf.saxon.om;

using net.sf.saxon.style;


using net.sf.saxon.tree.iter;

using java.lang;

/// <summary>
/// In the context of constructing a temporary tree for a text value template,
/// we create a TextValueTemplateContext to handle the resolution of variable references.
/// </summary>
public class TextValueTemplateContext : ExpressionContext
{


    internal TextValueTemplateNode textNode;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="parent">the stylesheet element containing the TVT</param>
    /// <param name="textNode">the particular TVT being translated</param>

    public TextValueTemplateContext(StyleElement parent, TextValueTemplateNode textNode) : base(parent, null)
    {
        this.textNode = textNode;
    }




    /// <summary>
    /// Handle local variables within the text value template
    /// </summary>
    /// <param name="qName">the name of the variable being referenced</param>
    /// <returns>an expression representing the variable reference</returns>
    /// <exception cref="net.sf.saxon.trans.XPathException">if the variable cannot be bound</exception>

    public override Expression bindVariable(StructuredQName qName)
    {
        // Local bindings are tried first, so a local variable shadows a global variable or
        // parameter of the same name.
        SourceBinding binding = bindLocalVariable(qName);
        if (binding == null)
        {
            // non-local reference, e.g. global variable or parameter
            return base.bindVariable(qName);
        }
        LocalVariableReference @ref = new LocalVariableReference(qName);
        // The reference is registered with its binding so the declaring variable knows about every
        // use of it.
        binding.registerReference(@ref);
        return @ref;
    }

    private SourceBinding bindLocalVariable(StructuredQName qName)
    {

        TextValueTemplateNode start = textNode;
        // Only preceding siblings are searched, nearest first, so the closest declaration wins.
        // Variables declared beside an ancestor are not seen by this loop and fall through to
        // base.bindVariable.
        AxisIterator iter = start.iterateAxis(AxisInfo.PRECEDING_SIBLING);
        while (true)
        {
            NodeInfo curr = iter.next();
            if (curr == null)
            {
                break;
            }
            // Siblings that are not variable declarations are skipped.
            if (curr is XSLGeneralVariable)
            {
                SourceBinding sourceBinding = ((XSLGeneralVariable)curr).getBindingInformation(qName);
                if (sourceBinding != null)
                {
                    return sourceBinding;
                }
            }
        }
        // A null result means there is no local binding, and the caller then uses
        // base.bindVariable.
        return null;
    }
}
