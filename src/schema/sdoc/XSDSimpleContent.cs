/*
 * Checks a simple-content wrapper element: only an id attribute is allowed, and its children must
 * follow a three-state table. From state 0, either of two fingerprints leads straight to state 1,
 * or 578 leads to state 2 and one of those two then follows.
 */
using System;
using javax.xml.transform;
using AttributeCollection = net.sf.saxon.om.AttributeCollection;
using Axis = net.sf.saxon.om.Axis;
using NamePool = net.sf.saxon.om.NamePool;
using NamespaceConstant = net.sf.saxon.om.NamespaceConstant;
using NodeInfo = net.sf.saxon.om.NodeInfo;
using StandardNames = net.sf.saxon.om.StandardNames;
using AxisIterator = net.sf.saxon.tree.iter.AxisIterator;
using SchemaException = net.sf.saxon.type.SchemaException;
using SchemaType = net.sf.saxon.type.SchemaType;
using IntHashSet = net.sf.saxon.z.IntHashSet;
using IntSet = net.sf.saxon.z.IntSet;
using System.Runtime.CompilerServices;

namespace com.weldelia.schema.sdoc
{
	
	public class XSDSimpleContent:SchemaElement
	{
		public override void  prepareAttributes()
		{
			AttributeCollection atts = getAttributeList();
			allowAttributes(atts, new System.String[]{"id"});
			processId();
		}
		private static int[] state0terms;
		private static int[] state0targets;
		private static int[] state1terms;
		private static int[] state1targets;
		private static int[] state2terms;
		private static int[] state2targets;
		private static int[][] stateTerms;
		private static int[][] stateTargets;
		static XSDSimpleContent()
		{
			state0terms = new int[]{593, 616, 578};
			state0targets = new int[]{1, 1, 2};
			// State 1 has empty rows, so no further child may follow once it is reached.
			state1terms = new int[0];
			state1targets = new int[0];
			state2terms = new int[]{593, 616};
			state2targets = new int[]{1, 1};
			stateTerms = new int[][]{state0terms, state1terms, state2terms};
			stateTargets = new int[][]{state0targets, state1targets, state2targets};
		}
		
		public override void  validate(SchemaCompiler compiler)
		{
			checkContentModel(stateTerms, stateTargets, false);
		}
		
		protected internal override bool isFinalState(int state)
		{
			// Only state 1 is final: with no children, or with only the 578 child, the check stops
			// in state 0 or 2, which are not final.
			return state == 1;
		}
	}
}
