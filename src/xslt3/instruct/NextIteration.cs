/*
 * Represents an instruction that ends one pass of an iterating construct by giving the loop
 * variables new values and asking the enclosing major context to run the construct again as a tail
 * call. Its only state is an array of WithParam entries, which the constructor leaves null and
 * setParameters fills. The static checks (simplify, typeCheck, promoteChildren, operands) and copy
 * all pass that array to WithParam's static helpers. At run time, processLeavingTail writes the
 * new values into the nearest major context and hands itself over through requestTailCall instead
 * of returning a TailCall.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;


namespace com.weldelia.xslt3.instruct
{
	/// <summary>
	/// Acts as both an Instruction in the expression tree and the TailCallInfo that
	/// processLeavingTail passes to requestTailCall.
	/// </summary>
	[Implements(new string[] { "net.sf.saxon.expr.TailCallLoop$TailCallInfo" })]
    public class NextIteration : net.sf.saxon.expr.instruct.Instruction, net.sf.saxon.expr.TailCallLoop.TailCallInfo
    {
        [HideFromJava]
		static NextIteration()
		{
			// Runs the base Instruction's static initialization before this type is used.
			net.sf.saxon.expr.instruct.Instruction.__clinit();
		}
        
        [LineNumberTable(new byte[] { 159, 168, 8, 167 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NextIteration() : base()
        {
            actualParams = null;
        }
        
        public virtual net.sf.saxon.expr.instruct.WithParam[] getParameters()
        {
            return actualParams;
        }
        
        public virtual void setParameters(net.sf.saxon.expr.instruct.WithParam[] actualParams)
        {
            this.actualParams = actualParams;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable(new byte[] { 159, 181, 107 })]
        public override net.sf.saxon.expr.Expression simplify()
        {
            net.sf.saxon.expr.instruct.WithParam.simplify(actualParams);
            return this;
        }
        
        [LineNumberTable(new byte[] { 159, 187, 109 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override net.sf.saxon.expr.Expression typeCheck(net.sf.saxon.expr.parser.ExpressionVisitor visitor, net.sf.saxon.expr.parser.ContextItemStaticInfo contextInfo)
        {
            net.sf.saxon.expr.instruct.WithParam.typeCheck(actualParams, visitor, contextInfo);
            return this;
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 1, 102, 103, 115 })]
        public override net.sf.saxon.expr.Expression copy(net.sf.saxon.expr.parser.RebindingMap rebindings)
        {
            // Builds a fresh instance and copies the location and parameters into it. The
            // parameters are copied with the new instance as their parent, and the rebindings map
            // lets variable references be rebound in the copy.
            NextIteration nextIteration = new NextIteration();
            net.sf.saxon.expr.parser.ExpressionTool.copyLocationInfo(this, nextIteration);
            nextIteration.actualParams = net.sf.saxon.expr.instruct.WithParam.copy(nextIteration, actualParams, rebindings);
            return nextIteration;
        }
        
        [LineNumberTable(new byte[] { 8, 110 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        protected internal override void promoteChildren(net.sf.saxon.expr.parser.PromotionOffer offer)
        {
            net.sf.saxon.expr.instruct.WithParam.promoteParams(actualParams, offer);
        }
        
        [LineNumberTable(new byte[] { 20, 102, 109 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Signature("()Ljava/lang/Iterable<Lnet/sf/saxon/expr/Operand;>;")]
        public override global::java.lang.Iterable operands()
        {
            // Builds a new list on each call, gathering one operand per parameter through
            // WithParam, with this instruction as the owner.
            global::java.util.ArrayList arrayList = new global::java.util.ArrayList();
            net.sf.saxon.expr.instruct.WithParam.gatherOperands(this, actualParams, arrayList);
            return arrayList;
        }
        
        [LineNumberTable(83)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal override com.weldelia.ee.stream.adjunct.StreamingAdjunct getStreamingAdjunct()
        {
            // Returns a new adjunct object on every call, with nothing cached.
            return new com.weldelia.ee.stream.adjunct.NextIterationAdjunct();
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 38, 98, 104, 137, 103, 106, 191, 7, 103, 104, 107, 125, 49, 168, 135, 104 })]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override net.sf.saxon.expr.instruct.TailCall processLeavingTail(net.sf.saxon.expr.XPathContext context)
        {
            // Searches up the caller chain from the given context and stops at the first
            // XPathContextMajor. The loop variables live in that context's slots.
            net.sf.saxon.expr.XPathContext xPathContext = context;
            
            while (true)
            {
                if (xPathContext is net.sf.saxon.expr.XPathContextMajor)
                {
                    break;
                }
                
                xPathContext = xPathContext.getCaller();
            }
            
            net.sf.saxon.expr.XPathContextMajor xPathContextMajor = (net.sf.saxon.expr.XPathContextMajor)(object)xPathContext;
            
            // With exactly one parameter, its value is evaluated and stored in its slot straight
            // away, so no array is copied.
            if (actualParams.Length == 1)
            {
                xPathContextMajor.setLocalVariable(actualParams[0].getSlotNumber(), actualParams[0].getSelectValue(context));
            }
            else
            {
                // All new values go into a copy of the slot array, so no slot changes until every
                // select expression has been evaluated. For example, if two parameters swap $a and
                // $b, both are computed from the old values. With zero parameters this branch
                // reinstalls the unchanged values.
                global::net.sf.saxon.om.Sequence[] oldValues = xPathContextMajor.getAllVariableValues();
                global::net.sf.saxon.om.Sequence[] newValues = new global::net.sf.saxon.om.Sequence[oldValues.Length];
                IKVM.Runtime.ByteCodeHelper.arraycopy(oldValues, 0, newValues, 0, oldValues.Length);
                net.sf.saxon.expr.instruct.WithParam[] parameters = actualParams;
                int count = parameters.Length;
                
                for (int i = 0; i < count; i++)
                {
                    net.sf.saxon.expr.instruct.WithParam withParam = parameters[i];
                    // Slots that no parameter names keep the values copied from oldValues.
                    newValues[withParam.getSlotNumber()] = withParam.getSelectValue(context);
                }
                
                xPathContextMajor.resetAllVariableValues(newValues);
            }
            
            // Registers this instruction as the pending tail call on the major context and returns
            // null. The loop is then driven through that context, not through a returned TailCall.
            xPathContextMajor.requestTailCall(this, null);
            return null;
        }
        
        [LineNumberTable(117)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override com.weldelia.ee.bytecode.ExpressionCompiler getExpressionCompiler()
        {
            // Returns a new compiler instance on every call.
            return new com.weldelia.ee.bytecode.NextIterationCompiler();
        }
        
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable(new byte[] { 72, 109, 114, 141, 103 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void export(net.sf.saxon.trace.ExpressionPresenter @out)
        {
            @out.startElement("nextIteration", this);
            // The nextIteration element gets parameter children only when the array is non-null
            // and non-empty. Otherwise it is written as an empty element.
            if (actualParams != null && actualParams.Length > 0)
            {
                net.sf.saxon.expr.instruct.WithParam.exportParameters(actualParams, @out, false);
            }
            @out.endElement();
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		[SpecialName]
		public static void __clinit()
		{
		}
		
		// Holds the new values for the loop variables, one WithParam per slot. Each entry's slot
		// number indexes the major context's variable array.
		private net.sf.saxon.expr.instruct.WithParam[] actualParams;
	}
}
