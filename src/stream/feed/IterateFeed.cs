/*
 * Streams items through an IterateInstr. open evaluates the initial expression and pushes a new
 * context whose current iterator is a ManualIterator. append makes each incoming item that
 * iterator's context item, evaluates the controlled step and forwards every result item
 * downstream. close runs the on-completion expression unless a break was seen, then pops the
 * context. Because the context lives on the shared stack, each open must be followed by a close.
 */
using IKVM.Attributes;
using System.Runtime.CompilerServices;
using java.util;
using com.weldelia.xslt3.instruct;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;

namespace com.weldelia.stream.feed
{

    public class IterateFeed : ItemFeed {
        internal Expression step;
        internal XPathContext localContext;
        internal ManualIterator manual;
        internal bool broken;

        [LineNumberTable(new byte[] { 159, 174, 107, 113 })]
        [Signature("(Lnet/sf/saxon/expr/Expression;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)V")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IterateFeed(Expression expr, Feed result, Stack contextStack)
            : base(expr, result, contextStack) {
            // The step is the controlled expression of the context-switching expression, and it is
            // evaluated once for each appended item.
            step = ((ContextSwitchingExpression)expr).getControlledExpression();
        }

        [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable(new byte[] { 159, 186, 102, 103, 103, 118, 108, 107, 113, 114 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void open() {
            base.open();
            // Resetting the flag lets a feed that is opened again after an earlier break process
            // items.
            broken = false;
            XPathContext context = getContext();
            ((IterateInstr)getExpression()).getInitialExpression().process(context);
            // A separate context keeps the manual iterator's item and position from replacing
            // those of the outer context.
            localContext = context.newContext();
            manual = new ManualIterator();
            localContext.setCurrentIterator(manual);
            // close peeks at and pops this same context.
            getContextStack().push(localContext);
        }

        [LineNumberTable(new byte[] { 12, 168, 129, 108, 107, 146, 103, 99, 130, 108, 130, 113, 213, 167 })]
        [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void append(Item item) {
            // After a break, every later item is dropped without being evaluated.
            if (broken) {
                return;
            }
            manual.setContextItem(item);
            // The position advances once for each appended item, including items whose step yields
            // nothing.
            manual.incrementPosition();
            SequenceIterator iterator = step.iterate(localContext);
            while (true) {
                Item next = iterator.next();
                if (next == null) {
                    break;
                }
                getResult().append(next);
            }
            // A break shows up as a pending tail call to the function named
            // BreakInstr.SAXON_BREAK. The cast requires the local context to be an
            // XPathContextMajor.
            UserFunction tailCall = ((XPathContextMajor)localContext).getTailCallFunction();
            if (tailCall != null && tailCall.getFunctionName().equals(BreakInstr.SAXON_BREAK)) {
                broken = true;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 46, 136, 159, 6, 108, 102 })]
        [ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void close() {
            // The peeked context is the one pushed in open, so the on-completion expression sees
            // the state left by the last iteration; after a break it is skipped.
            if (!broken) {
                ((IterateInstr)getExpression()).getOnCompletionExpression().process((XPathContext)getContextStack().peek());
            }
            // The context is popped before base.close so the stack matches what open found.
            getContextStack().pop();
            base.close();
        }
    }
}
