/*
 * Forwards Saxon receiver events to the next receiver, but rewrites text content by inserting an
 * asterisk after every tenth character before passing it on.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using net.sf.saxon.@event;
using net.sf.saxon.expr.parser;
using net.sf.saxon.tree.util;
using java.lang;

namespace com.weldelia.config {
    public class EvaluationNuisance : ProxyReceiver
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EvaluationNuisance(Receiver next)
            : base(next)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
        public override void characters(CharSequence chars, Location locationId, int properties)
        {
            FastStringBuffer stringBuffer = new FastStringBuffer(chars.length());
            int num = 0;
            while (num < chars.length())
            {
                stringBuffer.append(chars.charAt(num));
                // Index 9, 19, 29 and so on ends each group of ten, so a 25-character input
                // forwards 27 characters, with asterisks after the tenth and twentieth.
                if (num % 10 == 9)
                    stringBuffer.append('*');
                ++num;
            }
            // Downstream receivers get only the starred copy, not the original characters.
            base.characters(stringBuffer, locationId, properties);
        }
    }
}
