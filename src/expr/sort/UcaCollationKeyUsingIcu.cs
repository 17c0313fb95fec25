/*
 * A collation key that wraps an ICU key built from a source string and key bytes. Comparison,
 * hashing, equality and byte output all delegate to the wrapped ICU key.
 */
using System;
using System.ComponentModel;
using CollationKey = com.ibm.icu.text.CollationKey;
using String = java.lang.String;
namespace com.weldelia.expr.sort
{
    public class UcaCollationKeyUsingIcu : java.text.CollationKey
    {

        public virtual CollationKey getKey()
        {
            return this.ucaKey;
        }

        public override int compareTo(java.text.CollationKey target)
        {
            // Expects target to be another UcaCollationKeyUsingIcu, and the cast fails for any
            // other key type.
            return this.ucaKey.compareTo(((UcaCollationKeyUsingIcu)target).getKey());
        }

        internal UcaCollationKeyUsingIcu(string src, string keyString) : base(src)
        {
            // The key bytes come from keyString through Java's String.getBytes, and src goes both
            // to the base class and to the ICU key.
            this.ucaKey = new CollationKey(src, String.instancehelper_getBytes(keyString));
        }

        public override byte[] toByteArray()
        {
            return this.ucaKey.toByteArray();
        }

        public override int hashCode()
        {
            return this.ucaKey.hashCode();
        }

        public override bool equals(object @object)
        {
            return @object is UcaCollationKeyUsingIcu && this.ucaKey.equals(((UcaCollationKeyUsingIcu)@object).ucaKey);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override int compareTo(object obj)
        {
            return this.compareTo((java.text.CollationKey)obj);
        }

        private CollationKey ucaKey;

    }
}
