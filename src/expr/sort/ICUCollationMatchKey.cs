/*
 * Wraps an ICU collation key so it can act as a Saxon atomic match key. Ordering, equality and
 * hash code all come from the wrapped key, and asAtomic exposes the key's bytes as a base64Binary
 * value.
 */
using System;
using IKVM.Attributes;
namespace com.weldelia.expr.sort{
[Implements(new string[] {
 "net.sf.saxon.expr.sort.AtomicMatchKey",
"java.lang.Comparable"
})]
public class ICUCollationMatchKey : java.lang.Object, net.sf.saxon.expr.sort.AtomicMatchKey, java.lang.Comparable{
private com.ibm.icu.text.CollationKey key;
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[LineNumberTable(new byte[] {
 159, 166, 104, 103
})]
public ICUCollationMatchKey (com.ibm.icu.text.CollationKey key){
this.key = key;
}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[LineNumberTable(new byte[] {
 159, 171, 104, 153
})]
public virtual int compareTo(object o){
// Any argument that is not an ICUCollationMatchKey, null included, throws ClassCastException
// instead of getting an order.
if (o is ICUCollationMatchKey)
return key.compareTo(((ICUCollationMatchKey) o).key);
throw new java.lang.ClassCastException();
}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[LineNumberTable(38)]
public override int hashCode(){
return key.hashCode();
}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[LineNumberTable(43)]
public override bool equals(object o){
return o is ICUCollationMatchKey && key.equals(((ICUCollationMatchKey) o).key);
}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[LineNumberTable(52)]
public virtual net.sf.saxon.value.AtomicValue asAtomic(){
// A new base64Binary value is built from the key's byte form on each call.
return new net.sf.saxon.value.Base64BinaryValue(key.toByteArray());
}
[HideFromJava]
int System.IComparable.CompareTo(object other){
return this.compareTo(other);
}
}
}
