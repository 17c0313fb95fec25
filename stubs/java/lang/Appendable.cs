// Stand-in for the Java class library's java.lang.Appendable.
namespace java.lang
{
	public interface Appendable
	{
		Appendable append(CharSequence cs);

		Appendable append(char c);
	}
}
