/*
 * Pairs a Posture with a Sweep as a value object with structural equality, and exposes three
 * shared combinations for common cases.
 */
using System;
using IKVM.Attributes;
using net.sf.saxon.expr.parser;

namespace com.weldelia.ee.stream {
public class PostureAndSweep : java.lang.Object {

    internal static void __clinit() {
    }

    internal static void invalidArg() {
    }

    // This is used by the processing model when no playing field is appropriate (e.g. for values arrived at
    //  by a non-streaming means)

	[HideFromJava]
	public static readonly PostureAndSweep ROAMING_AND_FREE_RANGING = new PostureAndSweep(Posture.ROAMING, Sweep.FREE_RANGING);

	[HideFromJava]
	public static readonly PostureAndSweep GROUNDED_AND_MOTIONLESS= new PostureAndSweep(Posture.GROUNDED, Sweep.MOTIONLESS);

	[HideFromJava]
	public static readonly PostureAndSweep CLIMBING_AND_MOTIONLESS = new PostureAndSweep(Posture.CLIMBING, Sweep.MOTIONLESS);

    /// <summary>
    /// Both fields are set only by the constructor and have no setters.
    /// </summary>
    private Posture posture;
    private Sweep sweep;

    public virtual Posture getPosture() {
        return this.posture;
    }

    public virtual Sweep getSweep() {
        return this.sweep;
    }

    public PostureAndSweep( Posture posture, Sweep sweep){

        this.posture= posture;
        this.sweep= sweep;
    }

    public override	int hashCode() {
        // The posture hash is shifted 16 bits left and then XORed with the sweep hash, so pairs
        // that are equal by equals also hash equally.
        return posture.hashCode() << 16 ^ sweep.hashCode();
    }

    /// <summary>
    /// A null or non-PostureAndSweep argument fails the type test and gives false. Otherwise both
    /// components must match.
    /// </summary>
    public override	bool equals( object obj) {
        return obj is PostureAndSweep && ((PostureAndSweep)obj).posture.equals(posture) &&
                ((PostureAndSweep)obj).sweep.equals(sweep);
    }

    public override	string toString() {
        // The posture part prints in lowercase, followed by " and " and the sweep's own text.
        return posture.toString() + " and " + sweep.toString();
    }
}

}
