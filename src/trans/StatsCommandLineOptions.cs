/*
 * Fills the xsl, s, o and repeat options from the no-namespace attributes of the same names on a
 * given node. An option that already has a value keeps it, so the attributes only supply values
 * that are still missing.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using net.sf.saxon.om;
using net.sf.saxon.trans;

namespace com.weldelia.trans {
    public class StatsCommandLineOptions : CommandLineOptions {
        
        [LineNumberTable((ushort)13)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StatsCommandLineOptions() {
        }
        
        [LineNumberTable(new byte[] {
            159, 161, 113, 112, 140, 113, 112, 140, 
            113, 112, 140, 113, 112, 142
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void setStatsOptions(NodeInfo node) {
            // A missing attribute yields null and leaves the option untouched.
            string attributeValue = node.getAttributeValue("", "xsl");
            if (attributeValue != null && this.getOptionValue("xsl") == null)
                this.setOptionValue("xsl", attributeValue);
            string source = node.getAttributeValue("", "s");
            if (source != null && this.getOptionValue("s") == null)
                this.setOptionValue("s", source);
            string output = node.getAttributeValue("", "o");
            if (output != null && this.getOptionValue("o") == null)
                this.setOptionValue("o", output);
            string repeat = node.getAttributeValue("", "repeat");
            if (repeat != null && this.getOptionValue("repeat") == null)
                this.setOptionValue("repeat", repeat);
        }
        
        [LineNumberTable(new byte[] {
            159, 157, 110
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setOptionValue(string name, string value) {
            // Writes straight into namedOptions and replaces any existing value. The guards in
            // setStatsOptions are what prevent overwriting.
            this.namedOptions.put(name, value);
        }
    }
}
