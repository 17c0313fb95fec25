/*
 * Writes a character reference for a code point in decimal notation, through one shared instance,
 * since the class keeps no state and its constructor is private.
 */
using java.io;
using CharacterReferenceGenerator = net.sf.saxon.serialize.CharacterReferenceGenerator;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.serialize
{
    /// <summary>
    /// DecimalCharacterReferenceGenerator
    /// A character reference generator that produces character references in decimal form.
    /// </summary>
    public class DecimalCharacterReferenceGenerator : java.lang.Object , CharacterReferenceGenerator
    {
        internal static DecimalCharacterReferenceGenerator instance = new DecimalCharacterReferenceGenerator();

        [HideFromJava]
        public static DecimalCharacterReferenceGenerator THE_INSTANCE => instance;

        [LineNumberTable(new byte[] { 159, 157, 104 })]
        private DecimalCharacterReferenceGenerator()
                    {
                    }

        /// <exception cref="java.io.IOException"><preliminary/></exception>
        [LineNumberTable(new byte[] { 159, 161, 107, 108, 106 })]
        public virtual void outputCharacterReference(int charval, Writer writer)
        {
            // For example, charval 233 is written as "&#233;".
            writer.write("&#");
            // Integer.toString gives the full code point, so a character outside the Basic
            // Multilingual Plane, such as 128512, comes out as one reference rather than a
            // surrogate pair.
            writer.write(java.lang.Integer.toString(charval));
            // Writer.write(int) emits a single character, here the closing semicolon.
            writer.write(59);
            }
        }
}
