/*
 * Collects text content. Every characters event is appended to a buffer that the caller passes in
 * and keeps, so the caller reads the accumulated string from its own reference. All other events
 * are left to Checker.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using net.sf.saxon.om;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.type;
using net.sf.saxon.tree.util;

namespace com.weldelia.stream.watch
{
    public class StringValueAccumulator : com.weldelia.validate.Checker
    {
        /// <summary>
        /// Shared with the caller. Nothing here copies or clears it, so text from successive calls
        /// is joined in arrival order.
        /// </summary>
        private net.sf.saxon.tree.util.FastStringBuffer buffer;
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 159, 159, 104, 103 })]
        public StringValueAccumulator(net.sf.saxon.tree.util.FastStringBuffer buffer)

        {
            this.buffer = buffer;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable(new byte[] {159, 137, 139, 124})]
        public override void characters(java.lang.CharSequence chars, int locationId, int properties)
        {
            // The location and properties arguments are ignored; only the characters are kept.
            this.buffer.append(chars);
        }
    }
}
