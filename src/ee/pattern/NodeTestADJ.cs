/*
 * Base adjunct for node tests. Both default narrowings return null, which the pattern adjuncts
 * shown here treat as "cannot match".
 */
namespace com.weldelia.ee.pattern
{
	using global::net.sf.saxon.pattern;
	using global::System;
	public class NodeTestADJ:global::com.weldelia.ee.pattern.Adjunct
	{
		internal global::net.sf.saxon.pattern.NodeTest nodeTest;

		public NodeTestADJ(global::net.sf.saxon.pattern.NodeTest n)
		{
			this.nodeTest = n;
		}

		public virtual object optimizeForName(int fingerprint)
		{
			return null;
		}

		public virtual object optimizeForType(int type)
		{
			return null;
		}
	}
}
