/*
 * Marker type for the token parameter of the nested definitions' internal constructors.
 */
using IKVM.Attributes;

namespace com.weldelia.ee.extfn
{
	public partial class IxslFunctionLibrary
	{
		[InnerClass(null, Modifiers.Static | Modifiers.Synthetic)]
		[EnclosingMethod("com.weldelia.ee.extfn.IxslFunctionLibrary", null, null)]
		[SourceFile("IxslFunctionLibrary.java")]
		[Modifiers(Modifiers.Synthetic | Modifiers.Super)]
		internal sealed class AccessToken : java.lang.Object
		{
			/// <summary>
			/// Throws whenever it is called; init passes null in its place instead.
			/// </summary>
			internal AccessToken()
			{
				throw null;
			}
		}
	}
}
