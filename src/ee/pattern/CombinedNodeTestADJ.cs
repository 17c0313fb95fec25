/*
 * Adjunct for a node test made of two component tests joined by an operator. It answers name and
 * type optimisation by combining the answers from each component's adjunct.
 */
#region Using directives

using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.type;

#endregion

namespace com.weldelia.ee.pattern
{
	public class CombinedNodeTestADJ : NodeTestADJ
	{
		private net.sf.saxon.pattern.NodeTest nodetest1;

		private net.sf.saxon.pattern.NodeTest nodetest2;

		internal NodeTestADJ nodetestADJ1;

		internal NodeTestADJ nodetestADJ2;

		private int @operator;

		#region Constructors

		public CombinedNodeTestADJ(net.sf.saxon.pattern.NodeTest n) : base(n)
		{
			CombinedNodeTest cnt = (CombinedNodeTest)n;
			// Only the first two component tests are used.
			net.sf.saxon.pattern.NodeTest[] sn = cnt.getComponentNodeTests();
			nodetest1 = sn[0];
			nodetest2 = sn[1];
			nodetestADJ1 = Adjunct.getNodeTestAdjunct(nodetest1);
			nodetestADJ2 = Adjunct.getNodeTestAdjunct(nodetest2);
			@operator = cnt.getOperator();
		}

		#endregion

		#region Methods

		/// <summary>
		/// Both components are always asked. Under operator 1 a null side yields the other side's
		/// answer, so null and T gives T, and two nulls give null. Under operator 23 any null gives
		/// null, and an AnyNodeTest side yields the other side. In the remaining cases, and for
		/// other operators, the combined test is kept.
		/// </summary>
		public override object optimizeForName(int fingerprint)
		{
			object analysis1 = nodetestADJ1.optimizeForName(fingerprint);
			object analysis2 = nodetestADJ2.optimizeForName(fingerprint);
			switch (@operator)
			{
			   case 1 :
			   {
				   if (analysis1 == null)
				   {
					   return analysis2;
				   }
				   if (analysis2 == null)
				   {
					   return analysis1;
				   }
				   return nodeTest;
			   }
			   case 23 :
			   {
				   if (analysis1 == null || analysis2 == null)
				   {
					   return null;
				   }
				   if (analysis1 is AnyNodeTest)
				   {
					   return analysis2;
				   }
				   if (analysis2 is AnyNodeTest)
				   {
					   return analysis1;
				   }
				   return nodeTest;
			   }
			}
			return nodeTest;
		}

		public override object optimizeForType(int type)
		{
			switch (@operator)
			{
			   case 23 :
			   {
				   // Operator 23 returns null when either side fails for the type; otherwise the
				   // whole test is kept.
				   if (nodetestADJ1.optimizeForType(type) == null || nodetestADJ2.optimizeForType(type) == null)
				   {
					   return null;
				   }
				   break;
			   }
			}
			return nodeTest;
		}

		#endregion
	}
}
