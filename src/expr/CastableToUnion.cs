/*
 * Evaluates whether one atomic value could be cast to a user-defined union type, giving a boolean
 * instead of the converted value. It mirrors CastToUnion: simplify captures a namespace resolver
 * for namespace-sensitive unions, typeCheck limits the operand to zero or one atomic item and
 * folds literal operands into TRUE or FALSE, and optimize clears allowEmpty when the operand can
 * never be empty. At run time, effectiveBooleanValue answers an empty operand from allowEmpty and
 * otherwise delegates to CastToUnion.castable, so both classes share one conversion routine.
 */
using com.weldelia.bytecode;
using com.weldelia.schema;
using IKVM.Attributes;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace com.weldelia.expr
{
	[Serializable]
	public class CastableToUnion : UnaryExpression
	{
		private UserUnionType targetType;

		/// <summary>
		/// Decides the answer for an empty operand; optimize clears it when the operand cannot be
		/// empty.
		/// </summary>
		private bool allowEmpty;

		/// <summary>
		/// Null unless simplify runs on a namespace-sensitive target; it is forwarded to
		/// CastToUnion.castable.
		/// </summary>
		private NamespaceResolver nsResolver;

		[LineNumberTable(183)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public virtual BooleanValue evaluateItem(XPathContext context)
		{
			// Wraps the effectiveBooleanValue result as a BooleanValue item.
			return BooleanValue.get(effectiveBooleanValue(context));
		}

		[LineNumberTable(22)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Modifiers(Modifiers.Public | Modifiers.Bridge | Modifiers.Synthetic)]
		[NameSig("evaluateItem", "(Lnet.sf.saxon.expr.XPathContext;)Lnet.sf.saxon.om.Item;")]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public virtual Item __nd52bba3204dd7f54ef29e66b(XPathContext context)
		{
			// Forwards to the typed evaluateItem so callers that expect an Item still get the
			// BooleanValue.
			return evaluateItem(context);
		}

		public virtual bool isAllowEmpty()
		{
			return allowEmpty;
		}

		public virtual UserUnionType getTargetType()
		{
			return targetType;
		}

		public virtual NamespaceResolver getNamespaceResolver()
		{
			return nsResolver;
		}

		[LineNumberTable(new byte[] { 159, 135, 131, 233, 61, 199, 103, 103 })]
		public CastableToUnion(Expression source, UserUnionType targetType, bool allowEmpty)
			: base(source)
		{
			nsResolver = null;
			this.targetType = targetType;
			this.allowEmpty = allowEmpty;
		}

		[LineNumberTable(new byte[] { 160, 73, 114, 99, 135 })]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override bool effectiveBooleanValue(XPathContext context)
		{
			// Null from the operand means the empty sequence, whose answer is simply allowEmpty.
			AtomicValue atomicValue = (AtomicValue)operand.evaluateItem(context);
			if (atomicValue == null)
			{
				return allowEmpty;
			}
			// Cast errors never escape from here because castable catches XPathException and
			// returns false.
			return CastToUnion.castable(atomicValue, targetType, nsResolver, context);
		}

		[LineNumberTable(new byte[] { 6, 109, 103, 140, 114 })]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override Expression simplify(ExpressionVisitor visitor)
		{
			if (targetType.isNamespaceSensitive())
			{
				StaticContext staticContext = visitor.getStaticContext();
				nsResolver = staticContext.getNamespaceResolver();
			}
			operand = visitor.simplify(operand);
			return this;
		}

		[LineNumberTable(new byte[]
	{
		20, 115, 145, 141, 149, 108, 141, 112, 113, 104,
		115, 138, 104, 104, 135, 108, 108, 104, 104, 232,
		69
	})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override Expression typeCheck(ExpressionVisitor visitor, ExpressionVisitor.ContextItemType contextItemType)
		{
			operand = visitor.typeCheck(operand, contextItemType);
			// Unlike CastToUnion, the required cardinality is fixed at zero-or-one rather than
			// derived from this expression.
			SequenceType requiredType = SequenceType.makeSequenceType(BuiltInAtomicType.ANY_ATOMIC, StaticProperty.ALLOWS_ZERO_OR_ONE);
			RoleLocator roleLocator = new RoleLocator(2, "castable as", 0);
			operand = TypeChecker.staticTypeCheck(operand, requiredType, false, roleLocator, visitor);
			TypeHierarchy typeHierarchy = visitor.getConfiguration().getTypeHierarchy();
			operand.getItemType(typeHierarchy);
			// A literal atomic operand is evaluated now with an early evaluation context, so the
			// whole expression folds to a constant TRUE or FALSE.
			if (operand is Literal)
			{
				GroundedValue value = ((Literal)operand).getValue();
				if (value is AtomicValue)
				{
					BooleanValue booleanValue = evaluateItem(visitor.getStaticContext().makeEarlyEvaluationContext());
					return Literal.makeLiteral(booleanValue);
				}
				// An empty literal folds straight to the value of allowEmpty.
				if (value is EmptySequence)
				{
					if (allowEmpty)
					{
						return Literal.makeLiteral(BooleanValue.TRUE);
					}
					return Literal.makeLiteral(BooleanValue.FALSE);
				}
			}
			return this;
		}

		[LineNumberTable(new byte[]
	{
		71, 108, 105, 100, 162, 114, 103, 134
	})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override Expression optimize(ExpressionVisitor visitor, ExpressionVisitor.ContextItemType contextItemType)
		{
			visitor.getConfiguration().getTypeHierarchy();
			Expression expression = base.optimize(visitor, contextItemType);
			if (expression != this)
			{
				return expression;
			}
			// Resetting the cached static properties makes computeCardinality run again without
			// the empty bit.
			if (!Cardinality.allowsZero(operand.getCardinality()))
			{
				allowEmpty = false;
				resetLocalStaticProperties();
			}
			return this;
		}

		[LineNumberTable(139)]
		protected internal override int computeCardinality()
		{
			// 24576 is 16384 with 8192 also set, the same bits CastToUnion yields for a possibly
			// empty operand without list members.
			if (allowEmpty && Cardinality.allowsZero(operand.getCardinality()))
			{
				return 24576;
			}
			return 16384;
		}

		public override ItemType getItemType(TypeHierarchy th)
		{
			return BuiltInAtomicType.BOOLEAN;
		}

		[LineNumberTable(new byte[] { 111, 103 })]
		protected internal override int computeSpecialProperties()
		{
			int num = base.computeSpecialProperties();
			return num | 0x400000;
		}

		[LineNumberTable(new byte[] { 123, 125, 108 })]
		public override Expression copy()
		{
			// The resolver is copied by hand because the constructor always sets it to null.
			CastableToUnion result = new CastableToUnion(getBaseExpression().copy(), targetType, allowEmpty);
			result.nsResolver = nsResolver;
			return result;
		}

		[LineNumberTable(199)]
		public override bool equals(object other)
		{
			// Target type and resolver are compared by reference.
			return base.equals(other) && targetType == ((CastableToUnion)other).targetType && allowEmpty == ((CastableToUnion)other).allowEmpty && nsResolver == ((CastableToUnion)other).nsResolver;
		}

		[LineNumberTable(211)]
		public override int hashCode()
		{
			// Only the target type is mixed in, consistent with equals because equal expressions
			// share that target.
			return base.hashCode() ^ java.lang.Object.instancehelper_hashCode(targetType);
		}

		[LineNumberTable(221)]
		public override ExpressionCompiler getExpressionCompiler()
		{
			return new CastableToUnionCompiler();
		}

		[LineNumberTable(231)]
		public override string toString()
		{
			// Renders in the surface form "operand castable as EQName".
			return new java.lang.StringBuilder().append(operand.toString()).append(" castable as ").append(((UserSimpleType)targetType).getEQName())
				.toString();
		}

		[LineNumberTable(new byte[] { 160, 126, 108, 118, 108, 103 })]
		public override void explain(ExpressionPresenter @out)
		{
			@out.startElement("castableToUnion");
			@out.emitAttribute("as", ((UserSimpleType)targetType).getEQName());
			operand.explain(@out);
			@out.endElement();
		}

		[HideFromJava]
		protected CastableToUnion(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
