/*
 * XORs each character with a fixed mask; mangle and unmangle do the same thing, since applying the
 * same XOR twice restores the input.
 */
namespace com.weldelia.ptree {
[IKVM.Attributes.Implements(new string[]{"com.weldelia.ptree.TextMangler"})]
public class TextObfuscator : java.lang.Object, TextMangler{
private int mask;

public TextObfuscator(int mask) {
// Keeps only the low seven bits, so 200 becomes 72 and higher character bits never change.
this.mask = mask & 127;
}
public virtual java.lang.CharSequence mangle(java.lang.CharSequence input)
{
net.sf.saxon.tree.util.FastStringBuffer  fsb;
int  i;
fsb = new net.sf.saxon.tree.util.FastStringBuffer(input.length());
for (i = 0; i < input.length(); i++) {
fsb.append((char)(input.charAt(i) ^ this.mask));
}
return java.lang.CharSequence.Cast(fsb);
}

public virtual java.lang.CharSequence unmangle(java.lang.CharSequence input)
{
net.sf.saxon.tree.util.FastStringBuffer  fsb;
int  i;
fsb = new net.sf.saxon.tree.util.FastStringBuffer(input.length());
for (i = 0; i < input.length(); i++) {
fsb.append((char)(input.charAt(i) ^ this.mask));
}
return java.lang.CharSequence.Cast(fsb);
}
}
}
