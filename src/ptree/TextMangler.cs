namespace com.weldelia.ptree {
/// <summary>
/// Turns text into a form not readable at sight and back; a PTree written with one is read with the same.
/// </summary>
public interface TextMangler {
java.lang.CharSequence mangle(java.lang.CharSequence input);

java.lang.CharSequence unmangle(java.lang.CharSequence input);
}
}
