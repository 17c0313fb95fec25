// Stand-in for ICU's com.ibm.icu.lang.UScript: hands on to ICU4N's UScript.
namespace com.ibm.icu.lang
{
	public sealed class UScript : java.lang.Object
	{
		private UScript()
		{
		}

		public static int[] getCode(string nameOrAbbrOrLocale)
		{
			return global::ICU4N.Globalization.UScript.GetCode(nameOrAbbrOrLocale);
		}
	}
}
