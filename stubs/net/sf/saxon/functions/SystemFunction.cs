// Stand-in for the base engine's SystemFunction: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class SystemFunction : net.sf.saxon.functions.AbstractFunction
	{
		public int Arity;

		private net.sf.saxon.functions.registry.BuiltInFunctionSet.Entry details;

		private net.sf.saxon.expr.parser.RetainedStaticContext retainedStaticContext;

		public virtual void setDetails(net.sf.saxon.functions.registry.BuiltInFunctionSet.Entry details)
		{
			this.details = details;
		}

		public virtual void setArity(int arity)
		{
			Arity = arity;
		}

		public override int getArity()
		{
			return Arity;
		}

		public override string getDescription()
		{
			net.sf.saxon.om.StructuredQName name = getFunctionName();
			return name == null ? "system function" : name.getDisplayName() + "#" + Arity;
		}

		public override net.sf.saxon.type.FunctionItemType getFunctionItemType()
		{
			if (details == null)
			{
				return net.sf.saxon.type.AnyFunctionType.getInstance();
			}
			net.sf.saxon.value.SequenceType[] args = new net.sf.saxon.value.SequenceType[Arity];
			for (int i = 0; i < Arity; i++)
			{
				args[i] = net.sf.saxon.value.SequenceType.makeSequenceType(details.argumentTypes[i], details.argumentCardinalities[i]);
			}
			return new net.sf.saxon.type.SpecificFunctionType(args, net.sf.saxon.value.SequenceType.makeSequenceType(details.itemType, details.cardinality));
		}

		public static bool assertionsDisabled;

		public static net.sf.saxon.om.Sequence dynamicCall(net.sf.saxon.om.Function function, net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] args)
		{
			return function.call(context, args);
		}

		public virtual int getCardinality(net.sf.saxon.expr.Expression[] arguments)
		{
			return details == null ? net.sf.saxon.expr.StaticProperty.ALLOWS_ZERO_OR_MORE : details.cardinality;
		}

		public virtual net.sf.saxon.functions.registry.BuiltInFunctionSet.Entry getDetails()
		{
			return details;
		}

		public override net.sf.saxon.om.StructuredQName getFunctionName()
		{
			return details == null ? null : details.name;
		}

		// Null: the function sets no bounds on an integer result.
		public virtual net.sf.saxon.value.IntegerValue[] getIntegerBounds()
		{
			return null;
		}

		public virtual net.sf.saxon.type.ItemType getResultItemType(net.sf.saxon.expr.Expression[] args)
		{
			return details == null ? net.sf.saxon.type.AnyItemType.getInstance() : details.itemType;
		}

		public virtual net.sf.saxon.expr.parser.RetainedStaticContext getRetainedStaticContext()
		{
			return retainedStaticContext;
		}

		/// <summary>
		/// Always throws in this stub, where Saxon gives the static properties of a call to the
		/// function.
		/// </summary>
		public virtual int getSpecialProperties(net.sf.saxon.expr.Expression[] arguments)
		{
			throw new net.sf.saxon.trans.XPathException("SystemFunction.getSpecialProperties is not available in the engine stand-in");
		}

		public virtual string getStaticBaseUriString()
		{
			return retainedStaticContext == null ? null : retainedStaticContext.getStaticBaseUriString();
		}

		public static net.sf.saxon.expr.Expression makeCall(string arg0, net.sf.saxon.expr.parser.RetainedStaticContext retainedStaticContext1, net.sf.saxon.expr.Expression[] expressions2)
		{
			throw new net.sf.saxon.trans.XPathException("SystemFunction.makeCall is not available in the engine stand-in");
		}

		public static net.sf.saxon.expr.Expression makeCall(string arg0, object arg1, net.sf.saxon.expr.Expression expression2, net.sf.saxon.expr.StringLiteral stringLiteral3)
		{
			throw new net.sf.saxon.trans.XPathException("SystemFunction.makeCall is not available in the engine stand-in");
		}

		public static SystemFunction makeFunction(string arg0, net.sf.saxon.expr.parser.RetainedStaticContext retainedStaticContext1, int arg2)
		{
			throw new net.sf.saxon.trans.XPathException("SystemFunction.makeFunction is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression makeFunctionCall(params net.sf.saxon.expr.Expression[] arguments)
		{
			throw new net.sf.saxon.trans.XPathException("SystemFunction.makeFunctionCall is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression makeOptimizedFunctionCall(net.sf.saxon.expr.parser.ExpressionVisitor visitor, net.sf.saxon.expr.parser.ContextItemStaticInfo contextInfo, params net.sf.saxon.expr.Expression[] arguments)
		{
			throw new net.sf.saxon.trans.XPathException("SystemFunction.makeOptimizedFunctionCall is not available in the engine stand-in");
		}

		public static net.sf.saxon.expr.Expression makeSystemFunction(string arg0, net.sf.saxon.expr.Expression[] expressions1)
		{
			throw new net.sf.saxon.trans.XPathException("SystemFunction.makeSystemFunction is not available in the engine stand-in");
		}


		public virtual void setRetainedStaticContext(object arg0)
		{
			this.retainedStaticContext = (net.sf.saxon.expr.parser.RetainedStaticContext)arg0;
		}

		// Null: no bytecode compiler is named for this function.
		public virtual string getCompilerName()
		{
			return null;
		}

		public virtual object getStreamingAdjunct()
		{
			throw new net.sf.saxon.trans.XPathException("SystemFunction.getStreamingAdjunct is not available in the engine stand-in");
		}
	}
}
