using net.sf.saxon.functions.registry;


namespace com.weldelia.functions.registry
{
	/// <summary>
	/// The functions available in use-when expressions when higher-order functions are licensed.
	/// </summary>
	public class UseWhen30HOFunctionSet : BuiltInFunctionSet
	{
		private static UseWhen30HOFunctionSet THE_INSTANCE;

		public static UseWhen30HOFunctionSet getInstance()
		{
			return THE_INSTANCE;
		}

		private void init()
		{
			importFunctionSet(XPath31HOFunctionSet.getInstance());
			importFunctionSet(UseWhen30FunctionSet.getInstance());
		}

		private UseWhen30HOFunctionSet()
		{
			init();
		}

		static UseWhen30HOFunctionSet()
		{
			THE_INSTANCE = new UseWhen30HOFunctionSet();
		}
	}
}
