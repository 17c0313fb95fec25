/*
 * Base for one queued change in a pending update list. Subclasses name the node they act on,
 * report a phase number through getApplyPhase and carry out the change in apply. The shared code
 * records which expression created the action and rebuilds node names.
 */
using System;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.ee.update{
	public abstract class PendingUpdateAction:java.lang.Object
	{
		
		/// <summary>
		/// The expression that created this action, set through setOriginator after construction.
		/// </summary>
		internal Expression originator;
		
		[LineNumberTable(new byte[]{29, 104, 104, 159, 1, 186})]
		protected internal virtual NodeName fixNodeName(NodeName name) {
			// A NameOfNode is rebuilt as a standalone FingerprintedQName from its prefix, URI and
			// local part. The fingerprint is kept only when one is present, and any other kind of
			// name is returned unchanged.
			if (name is NameOfNode) {
				if (name.hasFingerprint()) {
					return new FingerprintedQName(name.getPrefix(), name.getURI(), name.getLocalPart(), name.getFingerprint());
				}
				else {
					return new FingerprintedQName(name.getPrefix(), name.getURI(), name.getLocalPart());
				}
			}
			else {
				return name;
			}
		}
		
		[LineNumberTable(16)]
		public  PendingUpdateAction() {
		}
		
		[Throws(new System.String[] { "net.sf.saxon.trans.XPathException" })]
		public abstract void apply(XPathContext xpc, java.util.Set s);
		public abstract NodeInfo getTargetNode();
		
		public virtual void  setOriginator(Expression originator) {
			this.originator = originator;
		}
		
		public virtual Expression getOriginator() {
			return originator;
		}
		
		public abstract int getApplyPhase();
	}
}
