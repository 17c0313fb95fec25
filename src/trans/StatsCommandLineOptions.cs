using System.Runtime.CompilerServices;
using IKVM.Attributes;
using net.sf.saxon.om;
using net.sf.saxon.trans;

namespace com.weldelia.trans {
    /// <summary>
    /// Command-line options filled in from a performance-test catalog entry.
    /// </summary>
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
            // Catalog attributes only fill gaps: a value already set, such as from the actual
            // command line, takes precedence.
            string attributeValue = node.getAttributeValue("", "xsl");
            if (attributeValue != null && this.getOptionValue("xsl") == null)
                this.setOptionValue("xsl", attributeValue);
            string str1 = node.getAttributeValue("", "s");
            if (str1 != null && this.getOptionValue("s") == null)
                this.setOptionValue("s", str1);
            string str2 = node.getAttributeValue("", "o");
            if (str2 != null && this.getOptionValue("o") == null)
                this.setOptionValue("o", str2);
            string str3 = node.getAttributeValue("", "repeat");
            if (str3 != null && this.getOptionValue("repeat") == null)
                this.setOptionValue("repeat", str3);
        }
        
        [LineNumberTable(new byte[] {
            159, 157, 110
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void setOptionValue(string name, string value) {
            // Writes straight into the options map, skipping whatever checks the public setters
            // apply.
            this.namedOptions.put((object)name, (object)value);
        }
    }
}
