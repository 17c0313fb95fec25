/*
 * Implements a deep-equal function with extra options. The first two arguments are the sequences
 * to compare, the third optionally names a collation, and the fourth is a string of flag
 * characters. One flag character first logs both inputs, serialized as indented XML. The collation
 * is then resolved and the other flags are folded into a bitmask. The work is delegated to Saxon's
 * own DeepEqual.deepEqual, and its answer is wrapped as a boolean value.
 */
using System;
using IKVM.Attributes;
using System.Runtime.CompilerServices;
using java.io;
using java.lang;
using java.util;
using javax.xml.transform;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.sort;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.query;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.functions.extfn
{
    /// <summary>
    /// Expects four arguments, read by index 0 to 3 in call.
    /// </summary>
    public class DeepEqual : SystemFunction
    {
        [LineNumberTable(41)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DeepEqual()
        {
        }

        [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [IKVM.Attributes.Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/Sequence<*>;")]
        [LineNumberTable(new byte[] {
        6, 110, 142, 108, 102, 113, 113, 107, 116, 38, 133, 107, 116, 38, 165, 105,
        104, 116, 107, 100, 127, 3, 108, 136, 106, 99, 127, 0, 134, 127, 0, 138,
        127, 0, 134, 127, 0, 134, 127, 0, 134, 127, 0, 135, 127, 0, 135, 127,
        0, 138, 127, 0, 138, 127, 0, 135, 127, 0, 138, 99, 50, 135
    })]
        public override Sequence call(XPathContext context, Sequence[] arguments)
        {
            // The fourth argument's first item supplies the flags; each recognised character below
            // is looked up independently.
            string flags = arguments[3].head().getStringValue();
            // This character only turns on logging of both inputs. It adds no bit to the mask, so
            // it does not affect the result.
            if (java.lang.String.instancehelper_indexOf(flags, 33) >= 0)
            {
                Logger logger = context.getConfiguration().getLogger();
                Properties options = new Properties();
                options.setProperty("method", "xml");
                options.setProperty("indent", "yes");
                logger.info("DeepEqual: first argument:");
                // Iterates the argument separately from the comparison, which calls iterate()
                // again for its own pass over each input.
                QueryResult.serialize(QueryResult.wrap(arguments[0].iterate(), context.getConfiguration()), logger.asStreamResult(), options);
                logger.info("DeepEqual: second argument:");
                QueryResult.serialize(QueryResult.wrap(arguments[1].iterate(), context.getConfiguration()), logger.asStreamResult(), options);
            }
            Item head = arguments[2].head();
            Configuration configuration = context.getConfiguration();
            // If the third argument is empty, head() gives null and the configuration's default
            // collation name is used instead.
            string text = (head != null) ? head.getStringValue() : configuration.getDefaultCollationName();
            StringCollator collation = configuration.getCollation(text);
            // A name the configuration cannot resolve fails with FOCH0002 instead of falling back
            // to another collation.
            if (collation == null)
            {
                XPathException ex = new XPathException(new StringBuilder().append("Unknown collation ").append(text).toString());
                ex.setErrorCode("FOCH0002");
                throw ex;
            }
            GenericAtomicComparer atomicComparer = new GenericAtomicComparer(collation, context);
            // Letters are case-sensitive and tested independently, so their order and any repeats
            // make no difference, and unrecognised characters are ignored. For example, flags "NC"
            // set 1 and 4, giving a mask of 5.
            int mask = 0;
            if (java.lang.String.instancehelper_contains(flags, "N"))
            {
                mask |= 1;
            }
            if (java.lang.String.instancehelper_contains(flags, "J"))
            {
                mask |= 256;
            }
            if (java.lang.String.instancehelper_contains(flags, "C"))
            {
                mask |= 4;
            }
            if (java.lang.String.instancehelper_contains(flags, "P"))
            {
                mask |= 8;
            }
            if (java.lang.String.instancehelper_contains(flags, "F"))
            {
                mask |= 2;
            }
            if (java.lang.String.instancehelper_contains(flags, "S"))
            {
                mask |= 32;
            }
            if (java.lang.String.instancehelper_contains(flags, "A"))
            {
                mask |= 64;
            }
            if (java.lang.String.instancehelper_contains(flags, "I"))
            {
                mask |= 512;
            }
            if (java.lang.String.instancehelper_contains(flags, "v"))
            {
                mask |= 1024;
            }
            if (java.lang.String.instancehelper_contains(flags, "w"))
            {
                mask |= 16;
            }
            if (java.lang.String.instancehelper_contains(flags, "?"))
            {
                mask |= 128;
            }
            // Compares the two sequences with the collation-aware comparer and the accumulated
            // mask; the boolean is returned as a single BooleanValue item.
            bool res = net.sf.saxon.functions.DeepEqual.deepEqual(arguments[0].iterate(), arguments[1].iterate(), atomicComparer, context, mask);
            return BooleanValue.get(res);
        }
    }
}
