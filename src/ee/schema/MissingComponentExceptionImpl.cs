/*
 * Exception for an unresolved schema component reference; it keeps the reference so getMessage can
 * build a detailed message, while the constructor supplies a short fallback message from the
 * target's display name.
 */
using IKVM.Attributes;
using java.lang;
using net.sf.saxon.expr.parser;
using net.sf.saxon.type;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace com.weldelia.ee.schema
{
    [Serializable]
    public class MissingComponentExceptionImpl : MissingComponentException
    {
        /// <summary>
        /// Set once by the constructor and read by getComponentReference and getMessage.
        /// </summary>
        private ComponentReference reference;

        /// <summary>
        /// The base message names the target by its display name, or ends with an empty name when
        /// the reference has no target name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MissingComponentExceptionImpl(ComponentReference @ref) : base(new StringBuilder().append("Unresolved reference to schema component ").append(((@ref.getTargetComponentName() != null) ? @ref.getTargetComponentName().getDisplayName() : "")).toString())
        {
            this.reference = @ref;
        }

        public virtual ComponentReference getComponentReference()
        {
            return this.reference;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string getMessage()
        {
            string result;
            // A step here can fail, for example on a null target name or system ID; a failure that
            // maps to a Java exception falls through to the short base message.
            try
            {
                string text = SymbolSpace.getSymbolSpaceName(this.reference.getSymbolSpace());
                string eQName = this.reference.getTargetComponentName().getEQName();
                string systemId = this.reference.getSystemId();
                if (systemId.EndsWith("override.xsl"))
                {
                }
                result = new StringBuilder().append("The schema contains an unresolved reference to ").append(text).append(' ').append(eQName).append(" at line ").append(this.reference.getLineNumber()).append(" in ").append(this.reference.getSystemId()).toString();
                return result;
            }
            catch (System.Exception ex)
            {
                // Failures with no Java exception mapping are rethrown unchanged.
                if (global::IKVM.Runtime.ByteCodeHelper.MapException<java.lang.Exception>(ex, global::IKVM.Runtime.ByteCodeHelper.MapFlags.Unused) == null)
                {
                    throw;
                }
            }
            result = base.getMessage();
            return result;
        }

        /// <summary>
        /// Serialization constructor; it does not restore the reference field, so that field stays
        /// null.
        /// </summary>
        [HideFromJava]
        protected MissingComponentExceptionImpl(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
