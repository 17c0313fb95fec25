// Stand-in for ICU's DateFormat: formats a date.
namespace com.ibm.icu.text
{
	public abstract class DateFormat : java.lang.Object
	{
		public abstract string format(java.util.Date date);
	}
}
