/*
 * Builds stylesheet element nodes and the accumulator manager for a prepared stylesheet, on top of
 * the PE factory. Each prepared stylesheet gets a new EE accumulator manager. When the XSLT
 * processor version is 3.0 or higher, element code 195 yields an XSLStream node. Every other code,
 * and every code under older versions, goes to the base factory.
 */
namespace com.weldelia.config.ee
{
	[System.Serializable]
	public class StyleNodeFactoryEE : com.weldelia.config.pe.StyleNodeFactoryPE
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(new byte[]
			{
				159, 169, 103
			})]
		public StyleNodeFactoryEE(net.sf.saxon.Configuration config)
			: base(config)
		{
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(new byte[]
			{
				159, 174, 107
			})]
		public override void makeAccumulatorManager(net.sf.saxon.PreparedStylesheet pss)
		{
			// A new manager is created on each call, so stylesheets never share one.
			pss.setAccumulatorManager(new com.weldelia.stream.AccumulatorManagerEE());
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(new byte[]
			{
				159, 179, 115, 143, 136, 171
			})]
		protected internal override net.sf.saxon.style.StyleElement makeXSLElement(int f, net.sf.saxon.om.NodeInfo parent)
		{
			// The version check runs before the switch, so below 3.0 code 195 falls through to the
			// base like any other code.
			if (getXsltProcessorVersion().compareTo(net.sf.saxon.value.DecimalValue.THREE) >= 0)
			{
				switch (f)
				{
				case 195: 
					return new com.weldelia.xslt3.style.XSLStream();
				}
				return base.makeXSLElement(f, parent);
			}
			else
			{
				return base.makeXSLElement(f, parent);
			}
		}
		
		/// <summary>
		/// Serialization constructor that hands the stored state straight to the base class.
		/// </summary>
		[IKVM.Attributes.HideFromJava]
		protected StyleNodeFactoryEE(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}
	}
}
