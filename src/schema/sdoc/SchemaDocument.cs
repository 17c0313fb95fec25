/*
 * Wraps a parsed schema document and reaches its schema element, from which the target namespace
 * is read. The DocumentInfo is set once at construction and not changed afterwards; getXSDSchema
 * scans it again on each call, and getTargetNamespace goes through that scan.
 */
using System;
using com.weldelia.schema;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.tree.iter;
using IKVM.Attributes;
using IKVM.Runtime;
using javax.xml.transform;
using System.Runtime.CompilerServices;

namespace com.weldelia.schema.sdoc
{
	
	public class SchemaDocument : System.Object
	{
		private net.sf.saxon.om.DocumentInfo document;
		
		[LineNumberTableAttribute(53)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public System.String getTargetNamespace()
		{
			return getXSDSchema().getTargetNamespace();
		}
		
		[LineNumberTableAttribute(new byte[]{159, 185, 115})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		virtual public XSDSchema getXSDSchema()
		{
			// Takes the first element node the iterator yields and casts it to XSDSchema, so the
			// cast throws if that node was built as some other class.
			net.sf.saxon.tree.iter.AxisIterator iter = ((NodeInfo) document).iterateAxis(3, net.sf.saxon.pattern.NodeKindTest.makeNodeKindTest(net.sf.saxon.type.Type.ELEMENT));
			return (XSDSchema) iter.next();
		}

		[LineNumberTableAttribute(new byte[]{159, 166, 104, 103})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public SchemaDocument(net.sf.saxon.om.DocumentInfo doc)
		{
			this.document = doc;
		}

        public virtual net.sf.saxon.om.DocumentInfo getDocument()
        {
            return document;
        }
	}
}
