/*
 * Extends Saxon's SimpleMode so that streamability preparation runs two steps in a fixed order,
 * but only for a mode declared streamable: it computes streamability first, then inverts the
 * streamable templates.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;

using com.weldelia.trans;


namespace com.weldelia.trans
{
	public class ModePE : net.sf.saxon.trans.SimpleMode
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public static void __clinit()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159, 156, 105
		})]
		public ModePE(net.sf.saxon.om.StructuredQName modeName) : base(modeName)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159, 166, 104, 102, 136
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override void prepareStreamability()
		{
			// A mode not declared streamable skips both steps.
			if (isDeclaredStreamable())
			{
				computeStreamability();
				invertStreamableTemplates();
			}
		}

		[HideFromJava]
		static ModePE()
		{
			// Runs the SimpleMode static initializer when this type is first initialized.
			net.sf.saxon.trans.SimpleMode.__clinit();
		}
	}
}
