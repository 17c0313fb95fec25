/*
 * Base class for generated compiled-expression code, whose subclasses supply their logic by
 * overriding process or iterate. The other evaluation entry points are built on iterate. process
 * appends each item from iterate to the context's receiver, while iterate captures what process
 * writes into a sequence outputter. Because each default calls the other, a subclass must override
 * at least one of them.
 */
using IKVM.Attributes;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;
namespace com.weldelia.ee.bytecode{
public abstract class GeneratedCode : java.lang.Object
{
    /// <summary>
    /// Set through setConfiguration and read back only through getConfiguration.
    /// </summary>
    private Configuration config;
    [LineNumberTable(new byte[]
    {
        37, 104, 135, 106, 139
    })]
    [Throws("net.sf.saxon.trans.XPathException")]
    public virtual void process(XPathContext context)
    {
        SequenceIterator iter = this.iterate(context);
        SequenceReceiver output = context.getReceiver();
        while (true)
        {
            Item item;
            if ((item = iter.next()) == null)
            {
                break;
            }
            output.append(item, 0, 2);
        }
    }
    [LineNumberTable(new byte[]
    {
        19, 103, 103, 105, 103, 103, 103, 102
    })]
    [Throws("net.sf.saxon.trans.XPathException")]
    public virtual SequenceIterator iterate(XPathContext context)
    {
        // The caller's receiver is saved and restored around process, so only this call's output
        // goes into the temporary outputter.
        Controller controller = context.getController();
        SequenceReceiver saveReceiver = context.getReceiver();
        SequenceOutputter seq = controller.allocateSequenceOutputter(20);
        context.setReceiver(seq);
        this.process(context);
        context.setReceiver(saveReceiver);
        // The outputter is closed before its contents are iterated.
        seq.close();
        return seq.iterate();
    }
    /// <summary>
    /// Subclasses must implement both boolean evaluations; the SequenceIterator form is the one
    /// called by compiled castable-to-list code.
    /// </summary>
    public abstract bool effectiveBooleanValue(AtomicValue av);
    public abstract bool effectiveBooleanValue(SequenceIterator si);
    [LineNumberTable(23)]
    public GeneratedCode()
    {
    }
    public void setConfiguration(Configuration config)
    {
        this.config = config;
    }
    public Configuration getConfiguration()
    {
        return this.config;
    }
    [LineNumberTable(57)]
    [Throws("net.sf.saxon.trans.XPathException")]
    public void dynamicError(string message, string code)
    {
        // Always throws, so a call never returns normally.
        throw new XPathException(message, code);
    }
    [LineNumberTable(103)]
    [Throws("net.sf.saxon.trans.XPathException")]
    public virtual Item evaluateItem(XPathContext context)
    {
        // Returns the first item, or null when the sequence is empty, leaving any further items
        // unread.
        return this.iterate(context).next();
    }
    [LineNumberTable(115)]
    [Throws("net.sf.saxon.trans.XPathException")]
    public virtual bool effectiveBooleanValue(XPathContext context)
    {
        return ExpressionTool.effectiveBooleanValue(this.iterate(context));
    }
}
}
