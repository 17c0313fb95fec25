namespace com.weldelia.xslt3.style;


using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.style;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.linked;
using net.sf.saxon.type;
using net.sf.saxon.value;
using java.lang;

/// <summary>
/// A text node within a stylesheet containing a value template.
/// </summary>
public class TextValueTemplateNode : TextImpl
{

    /// <summary>
    /// This stays null until validate completes.
    /// </summary>
    private Expression contentExp = null;
    private TextValueTemplateContext staticContext = null;

    public TextValueTemplateNode(string value) : base(value)
    {
    }


    /// <summary>
    /// Validate the contents of the text node as an attribute value template
    /// </summary>
    /// <exception cref="XPathException"></exception>
    public virtual void validate()
    {

        // The text is parsed by the attribute value template rules, so only its braced parts are
        // compiled as expressions.
        contentExp = AttributeValueTemplate.make(getStringValue(), getStaticContext());
        // ValueOf turns the computed string into a text node in the result tree.
        contentExp = new ValueOf(contentExp, false, true);
        // The retained static context is attached before typeCheck, so the checked expression
        // carries the parent's context.
        contentExp.setRetainedStaticContext(((StyleElement)getParent()).makeRetainedStaticContext());
        contentExp = ((StyleElement)getParent()).typeCheck("tvt", contentExp);

    }

    /// <summary>
    /// Get the content expression of the text node (which will contain the compiled
    /// representation of the attribute value template); return null if the
    /// content has not yet been validated (or if validation crashed)
    /// </summary>
    public virtual Expression getContentExpression()
    {
        return contentExp;
    }

    /// <summary>
    /// Get a partial static context for this node, which can be used to compile XPath expressions
    /// occurring within the attribute value template
    /// </summary>

    public virtual TextValueTemplateContext getStaticContext()
    {
        // The context is created once and then reused. The parent must be a StyleElement, or the
        // cast fails.
        if (staticContext == null)
        {
            staticContext = new TextValueTemplateContext((StyleElement)getParent(), this);
        }
        return staticContext;
    }
}
