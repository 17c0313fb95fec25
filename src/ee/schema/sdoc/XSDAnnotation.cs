using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.linked;
using net.sf.saxon.type;

namespace com.weldelia.ee.schema.sdoc
{
	/// <summary>
	/// Handles an annotation element: only the id attribute is allowed.
	/// </summary>
	public class XSDAnnotation : SchemaElement
	{
		public XSDAnnotation()
		{
		}

		public override void prepareAttributes()
		{
			AttributeCollection atts = getAttributeList();
			string[] legal = new string[]
			{
				"id"
			};
			allowAttributes(atts, legal);
			processId();
		}

		public override void validate(SchemaCompiler compiler)
		{
			AxisIterator kids = iterateAxis((byte)3);
			while (true)
			{
				NodeImpl kid;
				var next = kids.next();
				if (next == null)
					break;
				kid = (NodeImpl)(object)next;

				int fingerprint = kid.getFingerprint();
				// Any child that is not an appinfo or documentation element is reported; text
				// children are not inspected here.
				if (fingerprint != StandardNames.XS_APPINFO && fingerprint != StandardNames.XS_DOCUMENTATION)
				{
					illegalElement(kid);
				}

			}
		}
	}
}
