// Stand-in for the base engine's ForExpression: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class ForExpression : net.sf.saxon.expr.Expression, net.sf.saxon.expr.Binding
	{
		public ForExpression()
		{
		}

		public ForExpression(global::System.Runtime.Serialization.SerializationInfo serializationInfo0, global::System.Runtime.Serialization.StreamingContext streamingContext1)
		{
		}

		public net.sf.saxon.expr.Expression action;

		public net.sf.saxon.expr.LocalBinding positionVariable;

		public virtual void setPositionVariable(net.sf.saxon.expr.PositionVariable variable)
		{
			positionVariable = variable;
		}

		public object requiredType;

		public net.sf.saxon.expr.Expression sequence;

		public string variableName;

		/// <summary>
		/// Empty in this stub; the engine makes the argument a child of this expression by setting
		/// its parent.
		/// </summary>
		public virtual void adoptChildExpression(object arg0)
		{
		}

		public static void __clinit()
		{
		}

		protected internal virtual void explainSpecializedAttributes(net.sf.saxon.trace.ExpressionPresenter @out)
		{
		}

		public virtual net.sf.saxon.expr.Expression getAction()
		{
			return action;
		}

		public override global::com.weldelia.ee.bytecode.ExpressionCompiler getExpressionCompiler()
		{
			return null;
		}

		public virtual int getLocalSlotNumber()
		{
			throw new net.sf.saxon.trans.XPathException("ForExpression.getLocalSlotNumber is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.PositionVariable getPositionVariable()
		{
			return (net.sf.saxon.expr.PositionVariable)positionVariable;
		}

		protected internal virtual int getRangeVariableCardinality()
		{
			throw new net.sf.saxon.trans.XPathException("ForExpression.getRangeVariableCardinality is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getSequence()
		{
			return sequence;
		}

		/// <summary>
		/// Throws in this stub; the engine returns the variable's name for display.
		/// </summary>
		public virtual string getVariableName()
		{
			throw new net.sf.saxon.trans.XPathException("ForExpression.getVariableName is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.StructuredQName getVariableQName()
		{
			return (net.sf.saxon.om.StructuredQName)variableQName;
		}

		public virtual void setAction(net.sf.saxon.expr.Expression expression0)
		{
			this.action = expression0;
		}

		public virtual void setRequiredType(object arg0)
		{
			this.requiredType = arg0;
		}

		public virtual void setSequence(net.sf.saxon.expr.Expression expression0)
		{
			this.sequence = expression0;
		}

		private int slotNumber;

		public virtual void setSlotNumber(int arg0)
		{
			this.slotNumber = arg0;
		}

		private object variableQName;

		public virtual void setVariableQName(object structuredQName0)
		{
			this.variableQName = structuredQName0;
		}

		public class EventMappingAction : net.sf.saxon.evpull.EventMappingAction
		{
			public EventMappingAction()
			{
			}

			public EventMappingAction(net.sf.saxon.expr.XPathContext xPathContext0, int arg1, object arg2, net.sf.saxon.expr.Expression expression3)
			{
			}
		}

		public class MappingAction : java.lang.Object
		{
			public MappingAction()
			{
			}

			public MappingAction(net.sf.saxon.expr.XPathContext xPathContext0, int arg1, int arg2, net.sf.saxon.expr.Expression expression3)
			{
			}
		}

		public virtual net.sf.saxon.om.Sequence evaluateVariable(net.sf.saxon.expr.XPathContext context)
		{
			throw new net.sf.saxon.trans.XPathException("ForExpression.evaluateVariable is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.value.SequenceType getRequiredType()
		{
			return (net.sf.saxon.value.SequenceType)requiredType;
		}
	}
}
