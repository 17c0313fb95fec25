/*
 * Wraps a node-test pattern so it can be narrowed by name or type, simplified, and unified during
 * rewriting. Each operation defers to the adjunct of its node test.
 */
namespace com.weldelia.ee.pattern
{
	using global::net.sf.saxon.expr;
	using global::net.sf.saxon.om;
	using global::net.sf.saxon.pattern;
	using global::System;
	public class NodeTestPatternADJ:global::com.weldelia.ee.pattern.PatternADJ
	{
		internal global::net.sf.saxon.pattern.NodeTest nodeTest;
		internal global::com.weldelia.ee.pattern.NodeTestADJ nodeTestADJ;

		public NodeTestPatternADJ(global::net.sf.saxon.pattern.Pattern p) : base(p)
		{
			this.nodeTest = ((NodeTestPattern)p).getNodeTest();
			this.nodeTestADJ = global::com.weldelia.ee.pattern.Adjunct.getNodeTestAdjunct(this.nodeTest);
		}

		public override global::net.sf.saxon.pattern.Pattern optimizeForName(int fingerprint)
		{
			var optimized = this.nodeTestADJ.optimizeForName(fingerprint);
			if (optimized == null)
			{
				return null;
			}
			// The adjunct's result may be a replacement test, such as AnyNodeTest, so a new
			// pattern is built around it.
			return copyLocationInfo(new NodeTestPattern((NodeTest)optimized)
			);
		}

		public override global::net.sf.saxon.pattern.Pattern optimizeForType(int type)
		{
			// The type check only decides match or no match; the pattern itself is kept unchanged.
			return this.nodeTestADJ.optimizeForType(type) != null ? this.pattern : null;
		}

		public override global::net.sf.saxon.pattern.Pattern optimizePattern()
		{
            // These test kinds keep an explicit self-axis check. For any other node test the
            // pattern becomes universal, so the test no longer constrains matching.
            if ( this.nodeTest is LocalNameTest || this.nodeTest is CombinedNodeTest || this.nodeTest is ContentTypeTest) {
                return copyLocationInfo(new BooleanExpressionPattern(new AxisExpression(AxisInfo.SELF, this.nodeTest)));
         
            }
            return copyLocationInfo(new UniversalPattern());
		}
		
		/// <summary>
		/// Unification succeeds only against an equal adjunct, using equals below, and yields the
		/// original pattern.
		/// </summary>
		public override global::net.sf.saxon.pattern.Pattern unify(global::com.weldelia.ee.pattern.PatternADJ source, global::com.weldelia.ee.optim.RewriteContext rc)
		{
			return java.lang.Object.instancehelper_equals(source, this) ? this.pattern : null;
		}

		public override global::java.util.Set unifyingBindings(global::com.weldelia.ee.pattern.PatternADJ source, global::com.weldelia.ee.optim.RewriteContext rc)
		{
			// An equal source unifies with an empty binding set; null signals failure.
			return java.lang.Object.instancehelper_equals(source, this) ? new global::java.util.HashSet() : null;
		}

		public override bool equals(object o)
		{
			var result = false;
			if (!(o is NodeTestPatternADJ))
			{
				return result;
			}
			var other = (NodeTestPatternADJ)o;
			// Adjuncts are equal only when they hold the very same node test object, not an
			// equivalent one.
			return Object.ReferenceEquals(nodeTest, other.nodeTest);
		}
	}
}
