/*
 * Defines five postures as a Java-style enum, each acting as its own PostureGetter.
 * combinedPosture reduces a set of postures to one posture that covers them all.
 */
using System;
using IKVM.Attributes;
using java.util;
using Enum = java.lang.Enum;

namespace com.weldelia.ee.stream {

[Serializable]
[Implements(new string[]{"com.weldelia.ee.stream.PostureGetter"})]
public sealed class Posture
    : Enum, PostureGetter {

    public static readonly Posture GROUNDED = new Posture("GROUNDED", 0);
    public static readonly Posture CLIMBING = new Posture("CLIMBING", 1);
    public static readonly Posture STRIDING = new Posture("STRIDING", 2);
    public static readonly Posture CRAWLING = new Posture("CRAWLING", 3);
    public static readonly Posture ROAMING = new Posture("ROAMING", 4);

    // values hands out a clone of this array, so callers cannot reorder or overwrite the shared
    // constants.
    private static readonly Posture[] allPostures = new Posture[]{GROUNDED, CLIMBING, STRIDING, CRAWLING, ROAMING};

    private Posture(string name, int ordinal) : base(name, ordinal) {
    }

    public static Posture[] values() {
        return (Posture[])allPostures.Clone();
    }

    public static Posture valueOf(string name) {
        return (Posture)Enum.valueOf(ikvm.@internal.ClassLiteral<Posture>.Value, name);
    }

	public Posture getPosture() {
		return this;
	}

	/// <returns>true if the next (or initial) item might be returned incrementally; false if no incremental return
    ///          is allowed.</returns>
    public bool isIncremental() {
        // Only STRIDING and CRAWLING permit an incremental return.
        return this == STRIDING || this == CRAWLING;
    }

    // Names print in lowercase, for example "climbing".
    public override string toString() {
        return java.lang.String.instancehelper_toLowerCase(base.toString());
    }

    // Any ROAMING gives ROAMING. An empty set, or GROUNDED alone, gives GROUNDED. CLIMBING or
    // STRIDING, each alone or paired only with GROUNDED, keeps its own posture. Otherwise CRAWLING
    // without CLIMBING wins, and everything else is ROAMING. For example, {STRIDING, CRAWLING}
    // misses the STRIDING test and yields CRAWLING, while {CLIMBING, STRIDING} yields ROAMING.
    public static Posture combinedPosture(Set postures) {
        if (postures.contains(ROAMING)) {
            return ROAMING;
        }
        if (postures.isEmpty()) {
            return GROUNDED;
        } else if (postures.contains(GROUNDED) && postures.size() == 1) {
            return GROUNDED;
        } else if (postures.contains(CLIMBING)) {
            if (postures.size() == 1) {
                return CLIMBING;
            } else if (postures.size() == 2 && postures.contains(GROUNDED)) {
                return CLIMBING;
            }
        }

        if (postures.contains(STRIDING)) {
            if (postures.size() == 1) {
                return STRIDING;
            } else if (postures.size() == 2 && postures.contains(GROUNDED)) {
                return STRIDING;
            }
        }
        if (postures.contains(CRAWLING) && !postures.contains(CLIMBING)) {
            return CRAWLING;
        }

        return ROAMING;
    }
}

}
