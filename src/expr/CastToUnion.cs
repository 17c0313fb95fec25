/*
 * Evaluates a cast of one atomic value to a user-defined union type. CastToUnion wraps the operand
 * expression, and the static cast method does the conversion. At compile time, simplify captures a
 * namespace resolver for namespace-sensitive unions, typeCheck requires an atomic operand and
 * folds literal operands into constants, and optimize clears allowEmpty when the operand can never
 * be empty. At run time, iterate evaluates the operand, settles the empty case from allowEmpty and
 * delegates to cast, which castable also reuses by catching its exception.
 */
using com.weldelia.bytecode;
using com.weldelia.schema;
using IKVM.Attributes;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using System;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace com.weldelia.expr
{
	[Serializable]
	public class CastToUnion : UnaryExpression
	{
		/// <summary>
		/// Union the operand is cast to; its plain member types drive the conversion in cast, and
		/// containing a list type widens the cardinality.
		/// </summary>
		private UserUnionType targetType;

		/// <summary>
		/// When true, an empty operand yields an empty sequence instead of XPTY0004; optimize
		/// clears it once the operand cannot be empty.
		/// </summary>
		private bool allowEmpty;

		/// <summary>
		/// Stays null unless simplify runs on a namespace-sensitive target; cast passes it only to
		/// getTypedValue when parsing strings.
		/// </summary>
		private NamespaceResolver nsResolver;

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

		[LineNumberTable(new byte[] {160, 79, 108, 114, 99, 104, 130, 107, 103, 103, 107, 231, 69, 116, 127, 2, 97, 103, 103, 107})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override SequenceIterator iterate(XPathContext context)
		{
			ConversionRules conversionRules = context.getConfiguration().getConversionRules();
			// The operand is evaluated as a single item, and null stands for the empty sequence.
			AtomicValue atomicValue = (AtomicValue)operand.evaluateItem(context);
			if (atomicValue == null)
			{
				if (allowEmpty)
				{
					return EmptySequence.getInstance().iterate();
				}
				XPathException xPathException = new XPathException("Cast does not allow an empty sequence");
				xPathException.setXPathContext(context);
				xPathException.setLocator(this);
				xPathException.setErrorCode("XPTY0004");
				throw xPathException;
			}
			// Any XPathException from cast is rethrown with code FORG0001 replacing the code it
			// carried, after context and location are attached.
			try
			{
				return cast(atomicValue, targetType, nsResolver, conversionRules).iterate();
			}
			catch (XPathException ex)
			{
				ex.maybeSetContext(context);
				ex.maybeSetLocation(this);
				ex.setErrorCode("FORG0001");
				throw;
			}
		}

		[LineNumberTable(new byte[] { 159, 135, 163, 233, 61, 199, 103, 103 })]
		public CastToUnion(Expression source, UserUnionType targetType, bool allowEmpty)
			: base(source)
		{
			// The resolver starts null and is filled in later by simplify, or set directly by
			// copy.
			nsResolver = null;
			this.targetType = targetType;
			this.allowEmpty = allowEmpty;
		}

		[LineNumberTable(new byte[]
	{
		160, 140, 99, 235, 69, 150, 127, 38, 98, 108,
		232, 70, 104, 104, 100, 107, 130, byte.MaxValue, 2, 70,
		127, 1, 105, 117, 100, 106, 105, 200, 130
	})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public static AtomicSequence cast(AtomicValue value, UserUnionType targetType, NamespaceResolver nsResolver, ConversionRules rules)
		{
			// A null value is rejected here because iterate already turns an empty operand into an
			// empty result or an error before calling.
			if (value == null)
			{
				throw new java.lang.NullPointerException();
			}
			// Strings other than xs:anyURI are treated as lexical forms and validated against the
			// union as a whole, and validation failures are relabelled FORG0001.
			if (value is StringValue && !(value is AnyURIValue))
			{
				try
				{
					return targetType.getTypedValue(value.getStringValueCS(), nsResolver, rules);
				}
				catch (ValidationException ex)
				{
					ex.setErrorCode("FORG0001");
					throw;
				}
			}
			// Otherwise the value's own type and each atomic base type above it are checked
			// against the plain members; a match means the value already belongs to the union and
			// is returned unchanged.
			ItemType itemType = value.getItemType();
			java.util.Set plainMemberTypes = targetType.getPlainMemberTypes();
			while (itemType != null)
			{
				if (plainMemberTypes.contains(itemType))
				{
					return value;
				}
				// The walk ends when the next base type is not atomic, for example once it reaches
				// a non-atomic root.
				itemType = ((!(((SchemaType)itemType).getBaseType() is AtomicType)) ? null : ((AtomicType)((SchemaType)itemType).getBaseType()));
			}
			// Failing that, atomic members are tried in set iteration order; the first converter
			// whose result is an AtomicValue wins, while a null converter or any other result
			// moves on to the next member.
			java.util.Iterator iterator = plainMemberTypes.iterator();
			while (iterator.hasNext())
			{
				PlainType plainType = (PlainType)iterator.next();
				if (!(plainType is AtomicType))
				{
					continue;
				}
				Converter converter = rules.getConverter(value.getItemType(), (AtomicType)plainType);
				if (converter != null)
				{
					ConversionResult conversionResult = converter.convert(value);
					if (conversionResult is AtomicValue)
					{
						return (AtomicValue)conversionResult;
					}
				}
			}
			// Reached only when no member matched the type hierarchy and no conversion succeeded.
			throw new XPathException("Cannot convert the supplied value to the required union type", "FORG0001");
		}

		[LineNumberTable(new byte[] {7, 109, 103, 140, 114})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override Expression simplify(ExpressionVisitor visitor)
		{
			// The resolver is taken from the static context only for namespace-sensitive unions,
			// since only those need prefixes resolved.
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
		21, 115, 145, 141, 149, 140, 112, 113, 104, 119,
		137, 104, 104, 135, 108, 108, 104, 104, 232, 69
	})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override Expression typeCheck(ExpressionVisitor visitor, ExpressionVisitor.ContextItemType contextItemType)
		{
			operand = visitor.typeCheck(operand, contextItemType);
			// The operand must be atomic, with its cardinality taken from this expression's own
			// computed cardinality.
			SequenceType requiredType = SequenceType.makeSequenceType(BuiltInAtomicType.ANY_ATOMIC, getCardinality());
			RoleLocator roleLocator = new RoleLocator(2, "cast as", 0);
			operand = TypeChecker.staticTypeCheck(operand, requiredType, false, roleLocator, visitor);
			visitor.getConfiguration().getTypeHierarchy();
			// A literal atomic operand is cast now through iterate with an early evaluation
			// context and replaced by the constant result, so a failing cast is reported at
			// compile time.
			if (operand is Literal)
			{
				GroundedValue value = ((Literal)operand).getValue();
				if (value is AtomicValue)
				{
					GroundedValue groundedValue = SequenceTool.toGroundedValue(iterate(visitor.getStaticContext().makeEarlyEvaluationContext()));
					return Literal.makeLiteral(groundedValue);
				}
				// An empty literal becomes the result itself when allowed, or a static type error
				// otherwise.
				if (value is EmptySequence)
				{
					if (allowEmpty)
					{
						return operand;
					}
					XPathException ex = new XPathException("Cast can never succeed: the operand must not be an empty sequence");
					ex.setErrorCode("XPTY0004");
					ex.setLocator(this);
					ex.setIsTypeError(true);
					throw ex;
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
			// If base optimization produced a different expression, that replacement is returned
			// as is.
			Expression expression = base.optimize(visitor, contextItemType);
			if (expression != this)
			{
				return expression;
			}
			// Clearing allowEmpty requires resetting the cached static properties so that
			// computeCardinality runs again without the empty bit.
			if (!Cardinality.allowsZero(operand.getCardinality()))
			{
				allowEmpty = false;
				resetLocalStaticProperties();
			}
			return this;
		}

		[LineNumberTable(new byte[]
	{
		89, 102, 122, 136, 109, 104, 136
	})]
		protected internal override int computeCardinality()
		{
			// Starts from 16384; adds 8192 when empty is allowed and possible; adds both 8192 and
			// 32768 when the union contains a list type. For example, allowEmpty with an optional
			// operand and no list member gives 24576.
			int num = 16384;
			if (allowEmpty && Cardinality.allowsZero(operand.getCardinality()))
			{
				num |= 8192;
			}
			if (targetType.containsListType())
			{
				num |= 8192;
				num |= 32768;
			}
			return num;
		}

		[LineNumberTable(new byte[] { 108, 109, 135 })]
		public override ItemType getItemType(TypeHierarchy th)
		{
			// Targets that are not plain types are reported as xs:anyAtomicType.
			ItemType result = targetType;
			if (!(result is PlainType))
			{
				return BuiltInAtomicType.ANY_ATOMIC;
			}
			return result;
		}

		[LineNumberTable(new byte[] { 121, 103 })]
		protected internal override int computeSpecialProperties()
		{
			int num = base.computeSpecialProperties();
			return num | 0x400000;
		}

		[LineNumberTable(new byte[] { 160, 69, 125, 108 })]
		public override Expression copy()
		{
			// The resolver is copied by hand because the constructor always sets it to null.
			CastToUnion result = new CastToUnion(getBaseExpression().copy(), targetType, allowEmpty);
			result.nsResolver = nsResolver;
			return result;
		}

		[LineNumberTable(new byte[] { 160, 118, 116, 112, 97 })]
		public static bool castable(AtomicValue value, UserUnionType targetType, NamespaceResolver nsResolver, XPathContext context)
		{
			// Convertibility is tested by running the full cast and discarding its result, so any
			// XPathException it throws means false.
			try
			{
				cast(value, targetType, nsResolver, context.getConfiguration().getConversionRules());
				return true;
			}
			catch (XPathException)
			{
				return false;
			}
		}

		[LineNumberTable(305)]
		public override ExpressionCompiler getExpressionCompiler()
		{
			return new CastToUnionCompiler();
		}

		[LineNumberTable(313)]
		public override bool equals(object other)
		{
			// Target type and resolver are compared by reference, not by content.
			return base.equals(other) && targetType == ((CastToUnion)other).targetType && allowEmpty == ((CastToUnion)other).allowEmpty && nsResolver == ((CastToUnion)other).nsResolver;
		}

		[LineNumberTable(325)]
		public override int hashCode()
		{
			// Only the target type is mixed in, which stays consistent with equals because equal
			// expressions share the same target.
			return base.hashCode() ^ java.lang.Object.instancehelper_hashCode(targetType);
		}

		[LineNumberTable(335)]
		public override string toString()
		{
			// Renders as the type's EQName applied like a function to the operand, for example
			// T(x).
			return new java.lang.StringBuilder().append(((UserSimpleType)targetType).getEQName()).append("(")
				.append(operand.toString())
				.append(")")
				.toString();
		}

		[LineNumberTable(new byte[] { 160, 230, 108, 118, 108, 103 })]
		public override void explain(ExpressionPresenter @out)
		{
			@out.startElement("castToUnion");
			// Unlike toString, the attribute uses the target type's own toString rather than its
			// EQName.
			@out.emitAttribute("as", targetType.toString());
			operand.explain(@out);
			@out.endElement();
		}

		[HideFromJava]
		protected CastToUnion(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
