// Stand-in for the base engine's Instruction: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class Instruction : net.sf.saxon.expr.Expression
	{
		public Instruction()
		{
		}

		public Instruction(global::System.Runtime.Serialization.SerializationInfo serializationInfo0, global::System.Runtime.Serialization.StreamingContext streamingContext1)
		{
		}

		public static net.sf.saxon.expr.instruct.ParameterSet assembleParams(net.sf.saxon.expr.XPathContext xPathContext0, net.sf.saxon.expr.instruct.WithParam[] withParams1)
		{
			throw new net.sf.saxon.trans.XPathException("Instruction.assembleParams is not available in the engine stand-in");
		}

		public static net.sf.saxon.expr.instruct.ParameterSet assembleTunnelParams(net.sf.saxon.expr.XPathContext xPathContext0, net.sf.saxon.expr.instruct.WithParam[] withParams1)
		{
			throw new net.sf.saxon.trans.XPathException("Instruction.assembleTunnelParams is not available in the engine stand-in");
		}

		public virtual bool createsNewNodes()
		{
			throw new net.sf.saxon.trans.XPathException("Instruction.createsNewNodes is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression doPromotion(object arg0, net.sf.saxon.expr.parser.PromotionOffer promotionOffer1)
		{
			throw new net.sf.saxon.trans.XPathException("Instruction.doPromotion is not available in the engine stand-in");
		}

		public static void __clinit()
		{
		}

		public override global::com.weldelia.ee.bytecode.ExpressionCompiler getExpressionCompiler()
		{
			return null;
		}

		public virtual int getInstructionNameCode()
		{
			throw new net.sf.saxon.trans.XPathException("Instruction.getInstructionNameCode is not available in the engine stand-in");
		}

		public virtual bool hasLoopingSubexpression(net.sf.saxon.expr.Expression child)
		{
			throw new net.sf.saxon.trans.XPathException("Instruction.hasLoopingSubexpression is not available in the engine stand-in");
		}

		public virtual bool isXSLT()
		{
			throw new net.sf.saxon.trans.XPathException("Instruction.isXSLT is not available in the engine stand-in");
		}

		public virtual bool mayCreateNewNodes()
		{
			throw new net.sf.saxon.trans.XPathException("Instruction.mayCreateNewNodes is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.instruct.TailCall processLeavingTail(net.sf.saxon.expr.XPathContext context)
		{
			throw new net.sf.saxon.trans.XPathException("Instruction.processLeavingTail is not available in the engine stand-in");
		}

		// An instruction runs through processLeavingTail, then through each tail call it leaves.
		public override void process(net.sf.saxon.expr.XPathContext context)
		{
			for (net.sf.saxon.expr.instruct.TailCall tail = processLeavingTail(context); tail != null; tail = tail.processLeavingTail())
			{
			}
		}

		protected internal virtual void promoteChildren(net.sf.saxon.expr.parser.PromotionOffer offer)
		{
		}

		protected internal virtual void promoteInst(net.sf.saxon.expr.parser.PromotionOffer offer)
		{
		}
	}
}
