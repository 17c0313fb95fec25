/*
 * Reads a mode-declaring element's "streamable" and "name" attributes and, when streamable is
 * "yes", marks the matching mode in the principal stylesheet's rule manager as streamable. All of
 * its effect happens while attributes are prepared: the element is not an instruction, validation
 * does nothing, and compilation yields no expression.
 */
using ikvm.@internal;
using ikvm.runtime;
#pragma warning disable 108, 109

namespace com.weldelia.xsltextn
{
    [global::System.Serializable]
    public class SaxonMode : global::net.sf.saxon.style.StyleElement
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Runtime.CompilerServices.SpecialName]
        public static void __clinit()
        {
        }

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.LineNumberTable(21)]
        public SaxonMode()
        {
        }

        /// <summary>
        /// Reports that this element is not an instruction.
        /// </summary>
        public override bool isInstruction()
        {
            return false;
        }
        
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [global::IKVM.Attributes.LineNumberTable(new byte[] { 
            159, 179, 98, 135, 110, 104, 110, 113, 127, 1, 
            113, 103, 113, 135, 144, 118, 127, 1, 145, 255, 37, 69, 
            229, 60, 98, 178, 5, 98, 168, 101, 231, 40, 233, 91, 
            134, 107, 151, 153, 136
         })]
        [global::IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
        protected internal override void prepareAttributes()
        {
            // Stays 0 unless a "streamable" attribute says "yes"; a missing attribute therefore
            // leaves the mode untouched.
            int streamable = 0;
            global::net.sf.saxon.om.AttributeCollection attributeList = getAttributeList();
            int index = 0;
            while (true)
            {
                if (index >= attributeList.getLength())
                {
                    break;
                }

                int nameCode = attributeList.getNameCode(index);
                // Names come back in Clark form, so only attributes with no namespace match the
                // bare strings "streamable" and "name" below.
                string clarkName = getNamePool().getClarkName(nameCode);
                if (java.lang.String.instancehelper_equals(clarkName, "streamable"))
                {
                    object value = attributeList.getValue(index);
                    global::java.lang.CharSequence charSequence = global::java.lang.CharSequence.Cast(value);
                    // Values are trimmed before comparison, so " yes " is accepted, but the match
                    // is case-sensitive, so "YES" falls through to the error.
                    string text = global::net.sf.saxon.value.Whitespace.trim(charSequence);
                    if (java.lang.String.instancehelper_equals(text, "yes"))
                    {
                        streamable = 1;
                    }
                    else if (java.lang.String.instancehelper_equals(text, "no"))
                    {
                        streamable = 0;
                    }
                    else
                    {
                        // Reporting the error does not stop the loop, and the flag keeps whatever
                        // value an earlier attribute set.
                        compileError("streamable must be 'yes' or 'no'", "XTSE0020");
                    }
                }
                else if (java.lang.String.instancehelper_equals(clarkName, "name"))
                {
                    object value = attributeList.getValue(index);
                    global::java.lang.CharSequence charSequence = global::java.lang.CharSequence.Cast(value);
                    string text = global::net.sf.saxon.value.Whitespace.trim(charSequence);
                    // "#default" leaves the object name unset, which later selects the default
                    // mode instead of a named one.
                    if (!java.lang.String.instancehelper_equals(text, "#default"))
                    {
                        try
                        {
                            // makeQName resolves any prefix against the element's in-scope
                            // namespaces; an unbound prefix surfaces as a NamespaceException and
                            // is reported as XTSE0280.
                            setObjectName(makeQName(text));
                        }
                        catch (global::net.sf.saxon.om.NamespaceException e)
                        {
                            compileError(e.getMessage(), "XTSE0280");
                        }
                        catch (global::net.sf.saxon.trans.XPathException e)
                        {
                            compileError(e);
                        }
                    }
                }
                else
                {
                    // Every attribute other than the two handled above is passed to
                    // checkUnknownAttribute.
                    checkUnknownAttribute(nameCode);
                }

                index++;
            }

            // The mode is looked up only after the loop, so the result is the same whether "name"
            // comes before or after "streamable".
            if (streamable != 0)
            {
                global::net.sf.saxon.trans.Mode mode;
                if (getObjectName() == null)
                {
                    mode = getPrincipalStylesheet().getRuleManager().getDefaultMode();
                }
                else
                {
                    mode = getPrincipalStylesheet().getRuleManager().getMode(getObjectName(), true);
                }

                // Only ever sets streamable to true; streamable="no" never clears a flag set
                // elsewhere.
                mode.setStreamable(true);
            }
        }

        /// <summary>
        /// No checks beyond those done while preparing attributes.
        /// </summary>
        [global::IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
        public override void validate()
        {
        }
        
        [global::IKVM.Attributes.Throws("net.sf.saxon.trans.XPathException")]
        public override global::net.sf.saxon.expr.Expression compile(global::net.sf.saxon.style.Compilation exec, global::net.sf.saxon.style.ComponentDeclaration decl)
        {
            // Returning null means this element adds no executable expression to the compiled
            // stylesheet.
            return null;
        }

        [global::IKVM.Attributes.HideFromJava]
        static SaxonMode()
        {
            // Runs the base element's static initializer before this class is used.
            global::net.sf.saxon.style.StyleElement.__clinit();
        }

        [global::IKVM.Attributes.HideFromJava]
        protected SaxonMode(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
