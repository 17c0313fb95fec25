using System.Runtime.CompilerServices;
using IKVM.Attributes;
using ikvm.@internal;
using ikvm.runtime;
using java.lang;
using net.sf.saxon.pull;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.pull
{
    public class DocumentEventIgnorer : PullFilter
    {
        [LineNumberTable(new byte[] {159, 156, 105})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DocumentEventIgnorer(PullProvider @base)
            : base(@base)
        {
        }

        [LineNumberTable(new byte[] {159, 172, 108, 114})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[] {
            "net.sf.saxon.trans.XPathException"
        })]
        public override int next()
        {
            do
            {
                this.currentEvent = base.next();
            } while (this.currentEvent == 2 || this.currentEvent == 3);
            return this.currentEvent;
        }
    }
}
