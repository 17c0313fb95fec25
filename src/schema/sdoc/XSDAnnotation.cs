/*
 * Checks an annotation schema element. prepareAttributes permits only an id attribute and
 * processes it. validate walks the children, accepts just two child fingerprints and reports every
 * other child as illegal.
 */
namespace com.weldelia.schema.sdoc
{
	using ByteCodeHelper = IKVM.Runtime.ByteCodeHelper;
	using IKVM.Attributes;
	
	using AttributeCollection = net.sf.saxon.om.AttributeCollection;
	using NodeInfo = net.sf.saxon.om.NodeInfo;
	
	using iter = net.sf.saxon.tree.iter;
	
	using SchemaException = net.sf.saxon.type.SchemaException;
	
	public class XSDAnnotation : SchemaElement
	{
		public XSDAnnotation()
		{
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]{159, 174, 103, 111, 136, 134})]
		[Throws(new string[]{"net.sf.saxon.type.SchemaException"})]
		public override void  prepareAttributes()
		{
			AttributeCollection atts = getAttributeList();
			System.String[] allowed = new System.String[]{"id"};
			// Any attribute outside this one-entry list is passed to allowAttributes before the id
			// is processed.
			allowAttributes(atts, allowed);
			processId();
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]{159, 191, 136, 103, 99, 130, 103, 178, 135, 130})]
		[Throws(new string[]{"net.sf.saxon.type.SchemaException"})]
		public override void  validate(SchemaCompiler compiler)
		{
			iter.AxisIterator kids;
			kids = iterateAxis((byte) 3);
			while (true)
			{
				NodeInfo child = kids.next();
				if (child == null)
					break;
				int fingerprint = child.getFingerprint();
				// Children with fingerprint 581 or 590 fall through to the same break and are
				// accepted without further checks; any other child is passed to illegalElement.
				switch (fingerprint)
				{
					
					case 581: 
					
					
					case 590: 
						
						break;
					
					default: 
						illegalElement(child);
						break;
					
				}
			}
			
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		public static void  TriggerAnnotationInit()
		{
		}
	}
}
