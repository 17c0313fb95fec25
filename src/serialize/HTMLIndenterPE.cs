/*
 * Extends Saxon's HTML indenter so the indent width and the line-break width come from
 * serialization properties instead of fixed values. setOutputProperties parses both values into
 * fields, and the overridden getIndentation and getLineLength hooks hand them back to the base
 * indenter.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.serialize;
using Receiver = net.sf.saxon.@event.Receiver;
using Properties = java.util.Properties;

namespace com.weldelia.serialize
{
    /// <summary>
    /// HTMLIndenterPE is similar to net.sf.saxon.serialize.HTMLIndenter in Saxon,
    /// but it indents with the value of indent-spaces rather than hard-coding with the value of 1.
    /// It also uses the value of line-length to determine the point at which to break lines.
    /// </summary>
    public class HTMLIndenterPE : HTMLIndenter
    {
        private int indentSpaces;

        private int lineLength;

        [LineNumberTable(new byte[] { 
            159, 161, 234, 60, 103, 200
        })]
        public HTMLIndenterPE(Receiver next, string method)
            : base(next,method)
        {
            // Defaults of 3 spaces and 80 columns hold until setOutputProperties runs.
            this.indentSpaces = 3;
            this.lineLength = 80;
        }

        [LineNumberTable(new byte[] { 
            159, 171, 103, 108, 99, 169, 183, 2, 
            97, 199, 108, 99, 170, 183, 2, 97, 200
        })]
        public override void setOutputProperties(Properties props)
        {
            base.setOutputProperties(props);
            string indentSpaceString = props.getProperty("{http://saxon.sf.net/}indent-spaces");
            // A missing or non-numeric value resets the width to the default rather than keeping
            // an earlier setting: "4" gives 4, while "four" or no property gives 3.
            if (indentSpaceString == null)
            {
                this.indentSpaces = 3;
            }
            else
            {
                try
                {
                    this.indentSpaces = java.lang.Integer.parseInt(indentSpaceString);
                }
                catch (java.lang.NumberFormatException)
                {
                    this.indentSpaces = 3;
                }
            }
            // Line length follows the same rule: "120" gives 120, and a missing or unparsable
            // value gives 80.
            string lineLengthString = props.getProperty("{http://saxon.sf.net/}line-length");
            if (lineLengthString == null)
            {
                this.lineLength = 80;
            }
            else
            {
                try
                {
                    // The parsed value is stored as it is, with no range check applied here.
                    this.lineLength = java.lang.Integer.parseInt(lineLengthString);
                }
                catch (java.lang.NumberFormatException)
                {
                    this.lineLength = 80;
                }
            }
        }

        protected internal override int getIndentation()
        {
            return this.indentSpaces;
        }

        protected internal override int getLineLength()
        {
            return this.lineLength;
        }
    }
}
