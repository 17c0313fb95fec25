/*
 * Extracts parts of an expression tree into global variables. It makes two passes over the tree,
 * both driven by extractGlobals. The first pass walks the whole tree and records, in an identity
 * map, which nodes must stay where they are, using the markers "all" (keep the node and everything
 * under it) and "this" (keep the node but examine its operands). The second pass walks down from
 * the root, stops at "all", descends through "this", and replaces the first unmarked node on each
 * path with a reference to a global variable. When the variable manager already holds an
 * equivalent variable, that variable is reused. The map is the only state the two passes share.
 */
namespace com.weldelia.ee.optim
{
	using IKVM.Attributes;

	using System;
	using System.Runtime.CompilerServices;

	using Expression = net.sf.saxon.expr.Expression;
	using GlobalVariableReference = net.sf.saxon.expr.GlobalVariableReference;
	using LetExpression = net.sf.saxon.expr.LetExpression;
	using Operand = net.sf.saxon.expr.Operand;
	using TryCatch = net.sf.saxon.expr.TryCatch;
	using GlobalVariable = net.sf.saxon.expr.instruct.GlobalVariable;
	using SlotManager = net.sf.saxon.expr.instruct.SlotManager;
	using ExpressionTool = net.sf.saxon.expr.parser.ExpressionTool;
	using ExpressionVisitor = net.sf.saxon.expr.parser.ExpressionVisitor;
	using RetainedStaticContext = net.sf.saxon.expr.parser.RetainedStaticContext;
	using Logger = net.sf.saxon.lib.Logger;
	using Feature = net.sf.saxon.lib.Feature;
	using StructuredQName = net.sf.saxon.om.StructuredQName;
	using GlobalVariableManager = net.sf.saxon.trans.GlobalVariableManager;
	using XPathException = net.sf.saxon.trans.XPathException;
	using SequenceType = net.sf.saxon.value.SequenceType;
	using DoInstr = com.weldelia.xsltextn.instruct.DoInstr;
	using Streamability = com.weldelia.ee.stream.Streamability;
	using StreamInstr = com.weldelia.ee.stream.StreamInstr;

	public class GlobalExtractor : java.lang.Object
	{

		/// <summary>
		/// The tree handed to extractGlobals. If nothing marks the root itself, processTree
		/// replaces the whole tree with one variable reference.
		/// </summary>
		private Expression root;
		private GlobalVariableManager globalVariableManager;
		private ExpressionVisitor visitor;
		[Signature("Ljava/util/IdentityHashMap<Lnet/sf/saxon/expr/Expression;Ljava/lang/String;>;")]
		private java.util.IdentityHashMap ineligibles;
		/// <summary>
		/// Read once in the constructor. It decides whether promoteToGlobal writes its log lines.
		/// </summary>
		private bool tracing;
		/// <summary>
		/// Same value as the literal 3 in markIneligibleExpressions: a subtree whose highest cost
		/// falls below it stays in place.
		/// </summary>
		public const int COST_THRESHOLD = 3;

		/// <summary>
		/// First pass: marks the tree rooted at exp and returns the highest cost found in it. The
		/// result is the maximum over the node and its operands, not their sum. Parents compare
		/// that maximum with 3 to decide whether to keep their own subtree.
		/// </summary>
		[LineNumberTable(new byte[] { 
			159, 127, 98, 117, 103, 106, 104, 105, 113, 105, 
			110, 116, 104, 103, 234, 74, 104, 127, 1, 112, 
			101, 131, 98, 108, 135
		}), MethodImpl(MethodImplOptions.NoInlining)]
		private double markIneligibleExpressions(Expression exp, bool allowExtractionAcrossFunctionBoundary)
		{
			// A let needing lazy evaluation is kept whole, and its operands are never visited. The
			// return value of 100 is far above 3, so no ancestor is marked "all" merely for being
			// cheap.
			if (exp is LetExpression && ((LetExpression)exp).isNeedsLazyEvaluation())
			{
				markSubtreeIneligible(exp);
				return 100;
			}
			// A DoInstr is marked "all", but the walk still descends into its operands. Marks
			// those operands make later have no effect, because markAncestorsIneligible never
			// overwrites an existing entry and processTree stops at "all".
			if (exp is DoInstr)
			{
				markSubtreeIneligible(exp);
			}
			else if (!exp.isLiftable(allowExtractionAcrossFunctionBoundary) || exp is StreamInstr)
			{
				// A node that cannot be lifted, or a StreamInstr, pins itself and every ancestor
				// up to the root with "this". Sibling subtrees can still be extracted.
				markAncestorsIneligible(exp);
			}
			else if ((exp.getDependencies() & -1025) != 0)
			{
				ineligibles.put(exp, "this");
			}
			// A TryCatch overwrites whatever the branches above stored with "all" and returns 100
			// without visiting its operands. Nothing inside it is ever promoted.
			if (exp is TryCatch)
			{
				markSubtreeIneligible(exp);
				return 100;
			}
			// Worked example: a node of cost 1 whose operands return 2 and 1 ends with cost 2. It
			// is then marked "all" below. If one operand returned 5, the node would keep whatever
			// mark it already had.
			double cost = (double)exp.getCost();
			for (java.util.Iterator iterator = exp.operands().iterator(); iterator.hasNext();)
			{
				Operand operand = (Operand)iterator.next();
				double childCost = (double)markIneligibleExpressions(operand.getChildExpression(), allowExtractionAcrossFunctionBoundary);
				if (childCost > cost)
				{
					cost = childCost;
				}
			}
			// Cheap subtrees stay put. This overwrites a "this" mark as well, so a cheap pinned
			// node ends up as "all".
			if (cost < 3)
			{
				markSubtreeIneligible(exp);
			}
			return cost;
		}

		/// <summary>
		/// Second pass. It returns the expression that should occupy exp's position, which is
		/// either exp itself (its operands possibly rewritten in place) or a global variable
		/// reference that replaces it.
		/// </summary>
		[LineNumberTable(new byte[] { 
			60, 114, 99, 106, 141, 98, 109, 127, 1, 114, 
			98, 130
		}), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), MethodImpl(MethodImplOptions.NoInlining)]
		private Expression processTree(Expression exp)
		{
			string s = (string)ineligibles.get(exp);
			if (s == null)
			{
				// An unmarked node is the highest eligible point on this path, so its whole
				// subtree moves into a single global.
				return promoteToGlobal(exp);
			}
			if (java.lang.String.instancehelper_equals(s, "all"))
			{
				return exp;
			}
			if (java.lang.String.instancehelper_equals(s, "this"))
			{
				java.util.Iterator iterator = exp.operands().iterator();
				while (iterator.hasNext())
				{
					Operand operand = (Operand)iterator.next();
					// Each operand's result is written back, so promoted children are swapped in
					// place inside the kept node.
					operand.setChildExpression(processTree(operand.getChildExpression()));
				}
				return exp;
			}
			// Only "all" and "this" are ever stored by the marking methods, so any other value is
			// treated as an impossible state.
			throw new java.lang.IllegalStateException();
		}

		/// <summary>
		/// Uses put, so this overwrites an earlier "this" mark.
		/// </summary>
		[LineNumberTable(new byte[] { 56, 114 }), MethodImpl(MethodImplOptions.NoInlining)]
		private void markSubtreeIneligible(Expression exp)
		{
			ineligibles.put(exp, "all");
		}

		/// <summary>
		/// Starts at exp itself and climbs through getParentExpression until it reaches null.
		/// Existing entries are left alone, so an "all" mark on an ancestor survives.
		/// </summary>
		[LineNumberTable(new byte[] { 46, 98, 99, 110, 146, 137 }), MethodImpl(MethodImplOptions.NoInlining)]
		private void markAncestorsIneligible(Expression exp)
		{
			for (Expression expression = exp; expression != null; expression = expression.getParentExpression())
			{
				if (ineligibles.get(expression) == null)
				{
					ineligibles.put(expression, "this");
				}
			}
		}

		/// <summary>
		/// Replaces exp with a reference to a global variable whose select expression is exp. The
		/// reference's static type is built from exp's item type and cardinality, so code that
		/// inspects the parent still sees the same type.
		/// </summary>
		[LineNumberTable(new byte[] { 
			78, 109, 99, 103, 114, 116, 118, 130, 103, 103, 
			109, 114, 114, 99, 43, 138, 104, 103, 123, 118, 
			105, 141, 105, 108, 119, 137, 141, 114, 107, 101, 
			169, 106, 107, 114, 127, 38, 159, 29
		}), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), MethodImpl(MethodImplOptions.NoInlining)]
		private Expression promoteToGlobal(Expression exp)
		{
			// Reuse path: the manager's equivalent variable is referenced directly, and no new
			// variable is created or registered.
			GlobalVariable globalVariable = globalVariableManager.getEquivalentVariable(exp);
			GlobalVariableReference globalVariableReference;
			SequenceType sequenceType;
			if (globalVariable != null)
			{
				globalVariableReference = new GlobalVariableReference(globalVariable);
				sequenceType = SequenceType.makeSequenceType(exp.getItemType(), exp.getCardinality());
				// Carries over exp's special properties with one extra property bit (8388608)
				// added.
				globalVariableReference.setStaticType(sequenceType, null, exp.getSpecialProperties() | 8388608);
				globalVariableReference.setRetainedStaticContext(visitor.getStaticContext().makeRetainedStaticContext());
				return globalVariableReference;
			}
			RetainedStaticContext retainedStaticContext = exp.getRetainedStaticContext();
			// New-variable path: package data, source location and required type are all taken
			// from exp itself.
			GlobalVariable newVariable = new GlobalVariable();
			newVariable.setPackageData(retainedStaticContext.getPackageData());
			newVariable.setSystemId(exp.getLocation().getSystemId());
			newVariable.setLineNumber(exp.getLocation().getLineNumber());
			newVariable.setRequiredType(SequenceType.makeSequenceType(exp.getItemType(), exp.getCardinality()));
			newVariable.setSelectExpression(exp);
			exp.setRetainedStaticContext(retainedStaticContext);
			// The local name is "gg" followed by the identity hash code of the new variable
			// object, placed in the generated-variable namespace with prefix "vv".
			StructuredQName structuredQName = new StructuredQName("vv", "http://saxon.sf.net/generated-variable", new java.lang.StringBuilder().append("gg").append((object)java.lang.Integer.valueOf(java.lang.Object.instancehelper_hashCode(newVariable))).toString());
			newVariable.setVariableQName(structuredQName);
			globalVariableManager.addGlobalVariable(newVariable);
			globalVariableReference = new GlobalVariableReference(newVariable);
			// The reference is given a grounded, motionless posture for streamability analysis
			// before it is registered with the variable.
			Streamability.setPostureAndSweep(globalVariableReference, com.weldelia.ee.stream.PostureAndSweep.GROUNDED_AND_MOTIONLESS);
			globalVariableReference.setRetainedStaticContext(visitor.getStaticContext().makeRetainedStaticContext());
			newVariable.registerReference(globalVariableReference);
			// Type checking runs after the reference is registered and before slots are allocated.
			newVariable.typeCheck(visitor);
			SlotManager slotManager = visitor.getConfiguration().makeSlotManager();
			// Local-variable slots inside exp are numbered from 0 for the variable's own frame.
			// The slot manager is kept only when at least one slot was needed.
			int slotCount = ExpressionTool.allocateSlots(exp, 0, slotManager);
			if (slotCount > 0)
			{
				newVariable.setContainsLocals(slotManager);
			}
			newVariable.init(exp, structuredQName);
			// With optimization logging on, two info lines are written: one with the source line
			// and system id, and one with the generated name and the extracted expression.
			if (tracing)
			{
				Logger logger = visitor.getConfiguration().getLogger();
				logger.info(new java.lang.StringBuilder().append("OPT : At line ").append((object)java.lang.Integer.valueOf(exp.getLocation().getLineNumber())).append(" of ").append(exp.getLocation().getSystemId()).toString());
				logger.info(new java.lang.StringBuilder().append("OPT : Extracted global variable ").append(structuredQName.getDisplayName()).append(" := ")
					.append(exp.toString())
					.toString());
			}
			return globalVariableReference;
		}

		/// <summary>
		/// Only stores its arguments. No work happens until extractGlobals is called.
		/// </summary>
		[LineNumberTable(new byte[] { 
			159, 180, 232, 59, 235, 70, 103, 103, 103, 118
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public GlobalExtractor(Expression root, GlobalVariableManager globalVariableManager, ExpressionVisitor visitor)
		{
			this.ineligibles = new java.util.IdentityHashMap();
			this.root = root;
			this.globalVariableManager = globalVariableManager;
			this.visitor = visitor;
			this.tracing = visitor.getConfiguration().getBooleanProperty(Feature.OPTIMIZATION_LOGGING);
		}

		/// <summary>
		/// Runs the marking pass and then the rewrite pass, in that order, because processTree
		/// reads the marks. The streaming-optimization setting is passed as the function-boundary
		/// flag. Callers must use the returned expression, which may be a different object from the
		/// root.
		/// </summary>
		[LineNumberTable(new byte[] { 159, 188, 120 }), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Expression extractGlobals()
		{
			markIneligibleExpressions(root, visitor.isOptimizeForStreaming());
			return processTree(root);
		}
	}
}
