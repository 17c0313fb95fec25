/*
 * Wraps an ICU collation key as a java.text.CollationKey: it is built from the bytes of a
 * precomputed key text, and comparison and byte export go to that ICU key.
 */
namespace com.weldelia.expr.sort {
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using ikvm.extensions;
    
    
public class UCACollationKey : java.text.CollationKey
{
    
    private com.ibm.icu.text.CollationKey ucaKey;
    
[MethodImpl(MethodImplOptions.NoInlining)]
internal UCACollationKey(string source, string keyText): base(source) {
        com.ibm.icu.text.CollationKey.__clinit();
        // The source string goes to both the base class and the ICU key, but ordering depends only
        // on keyText's bytes.
        ucaKey = new com.ibm.icu.text.CollationKey(source, java.lang.String.instancehelper_getBytes(keyText));
    }
    
    public virtual com.ibm.icu.text.CollationKey getKey() {
        return ucaKey;
    }
    
[MethodImpl(MethodImplOptions.NoInlining)]
public override int compareTo(java.text.CollationKey target) {
        // The target must be a UCACollationKey; any other key type fails the cast.
        return this.ucaKey.compareTo(((UCACollationKey) target).getKey());
    }
    
[MethodImpl(MethodImplOptions.NoInlining)]
public override byte[] toByteArray() {
        return this.ucaKey.toByteArray();
    }
    
[EditorBrowsable(EditorBrowsableState.Never)]
[MethodImpl(MethodImplOptions.NoInlining)]
public override int compareTo(object obj) {
        return (this).compareTo((java.text.CollationKey) obj);
    }
}
}
