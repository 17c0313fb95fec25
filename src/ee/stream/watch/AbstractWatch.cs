/*
 * Serves as the base for watches that match nodes of a streamed tree. It stores the pipeline
 * configuration and the namespace resolver used for the watch expression's prefixes, and leaves
 * node matching, anchor-node handling and the start and end of selected parent nodes to
 * subclasses. The open, processItem and close hooks do nothing here, so subclasses override only
 * the ones they need, and getReceiver always throws.
 */
namespace com.weldelia.ee.stream.watch;

using com.weldelia.ee.stream.om;
using IKVM.Attributes;
using java.lang;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.type;
using System.Runtime.CompilerServices;

public abstract class AbstractWatch : Object, Watch {
        
    /// <summary>
    /// Null until setPipelineConfiguration is called; this base class only stores it and hands it
    /// back.
    /// </summary>
    private PipelineConfiguration pipe;

    /**
 * The namespace resolver used to resolve the prefixes used in the watch expression
 */

    private NamespaceResolver namespaceResolver;

    [HideFromJava]
    public abstract bool matchesNode(FleetingNode node, XPathContext context);

    [HideFromJava]
    public abstract bool matchesNodesOfKind(UType type);

    [HideFromJava]
    public abstract void setAnchorNode(FleetingParentNode node);

    [HideFromJava]
    public abstract FleetingParentNode getAnchorNode();

    [HideFromJava]
    public abstract Receiver startSelectedParentNode(FleetingParentNode node, Location location);

    [HideFromJava]
    public abstract void endSelectedParentNode(Location location);

    /**
 * Specify the pipeline configuration
 * @param pipe the pipeline configuration
 */

    public void setPipelineConfiguration(PipelineConfiguration pipe) {
            this.pipe = pipe;
        }

    [LineNumberTable(new byte[] {159, 162, 104})]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public AbstractWatch()
    {
    }

    public PipelineConfiguration getPipelineConfiguration() {
            return this.pipe;
        }

    public void setNamespaceResolver(NamespaceResolver resolver) {
            namespaceResolver = resolver;
        }

    public NamespaceResolver getNamespaceResolver() {
            return namespaceResolver;
        }

    /// <summary>
    /// Start of the open–processItem–close sequence; all three are empty here.
    /// </summary>
    [ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
    public virtual void open(Terminator terminator) {
    }

    [ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
    public virtual void processItem(Item item) {
    }

    [ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
    public virtual void close() {
    }

    [LineNumberTable(102)]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual SequenceReceiver getReceiver() {
        // The base class supplies no receiver, so any watch that offers one has to override this
        // method.
        throw new UnsupportedOperationException();
    }
        
}
