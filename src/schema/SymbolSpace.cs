namespace com.weldelia.schema
{
	/// <summary>Constants identifying the symbol spaces used for the various kinds of global schema declarations.</summary>
	public abstract class SymbolSpace 
	{
		/// <summary>The ELEMENT symbol space</summary>
		public const int ELEMENT = 801;
		/// <summary>The ATTRIBUTE symbol space</summary>
		public const int ATTRIBUTE = 802;
		/// <summary>The TYPE symbol space</summary>
		public const int TYPE = 803;
		/// <summary>The GROUP symbol space</summary>
		public const int GROUP = 804;
		/// <summary>The ATTRIBUTE_GROUP symbol space</summary>
		public const int ATTRIBUTE_GROUP = 805;
		/// <summary>The NOTATION symbol space</summary>
		public const int NOTATION = 806;
		/// <summary>The IDENTITY_CONSTRAINT symbol space</summary>
		public const int IDENTITY_CONSTRAINT = 807;

		/// <summary>
		/// Get the name of a symbol space (for use in diagnostics)
		/// </summary>
		/// <param name="space">the symbol space</param>
		/// <returns>The space name as an XML QName in lower case, as a String</returns>
		/// <exception cref="T:java.lang.IllegalArgumentException">IllegalArgumentException if the space is not known</exception>
		public static string getSymbolSpaceName(int space)
		{
			// A new symbol space needs its own case here, or naming it throws.
			switch (space)
			{
				case ELEMENT:
				{
					string result = "element";
					return result;
				}
				case ATTRIBUTE:
				{
					string result2 = "attribute";
					return result2;
				}
				case TYPE:
				{
					string result3 = "type";
					return result3;
				}
				case GROUP:
				{
					string result4 = "group";
					return result4;
				}
				case ATTRIBUTE_GROUP:
				{
					// Names of more than one word are camelCase, so only the first letter is
					// guaranteed lower case.
					string result5 = "attributeGroup";
					return result5;
				}
				case NOTATION:
				{
					string result6 = "notation";
					return result6;
				}
				case IDENTITY_CONSTRAINT:
				{
					string result7 = "identityConstraint";
					return result7;
				}
				default:
				{
					// Any code outside 801 to 807 reaches here, so callers must pass one of the
					// constants above. The exception carries no message.
					throw new java.lang.IllegalArgumentException();
				}
			}
		}

		/// <summary>
		/// With this private constructor the class cannot be instantiated or subclassed from
		/// outside.
		/// </summary>
		private SymbolSpace()
		{
		}
	}
}
