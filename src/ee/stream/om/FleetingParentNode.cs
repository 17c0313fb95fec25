namespace com.weldelia.ee.stream.om;

using IKVM.Attributes;
using System.Runtime.CompilerServices;

    /**
 * A node in the fleeting tree, which as its name implies, is potentially quite short-lived.
 */

public abstract class FleetingParentNode : FleetingNode {
    private bool hasChildren;
        
    [LineNumberTable(new byte[] {159, 148, 136})]
    [MethodImpl(MethodImplOptions.NoInlining)]
    public FleetingParentNode()
    {
        hasChildren = false;
    }

    public override bool hasChildNodes() {
            // This reports only what setHasChildren last recorded, not inspected children.
            return this.hasChildren;
        }

    public virtual void setHasChildren(bool has) {
            hasChildren = has;
        }
        
}
