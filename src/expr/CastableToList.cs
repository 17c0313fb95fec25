using System;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.expr
{
    /**
     * Castable expression: produces a boolean result indicating whether
     * a given value is castable to a given list type 
     */
    [Serializable]
    public class CastableToList : UnaryExpression
    {
        /// <summary>
        /// As in the cast node, this is set only by simplify() for a namespace-sensitive target
        /// type.
        /// </summary>
        private ListType targetType;
        private bool allowEmpty;
        private NamespaceResolver nsResolver;
        
        /**
        * Constructor
        * @param source the source expression
        * @param targetType the item type that we are trying to cast to
        * @param allowEmpty if true, the operation succeeds if the operand sequence is empty
        */

        public CastableToList(Expression source, ListType targetType, bool allowEmpty) : base(source)
        {
            this.targetType = targetType;
            this.allowEmpty = allowEmpty;
        }
        
        /**
        * Get the target type (the type we are casting to)
        * @return the item type we are casting to
        */

        public virtual ListType getTargetType()
        {
            return targetType;
        }

        /**
         * Ask whether the empty sequence is allowed as input
         * @return true if the empty sequence is accepted
         */

        public virtual bool isAllowEmpty()
        {
            return allowEmpty;
        }

        /**
         * Get the namespace context for the cast expression. This is computed
         * during simplify() when the target type is namespace-sensitive.
         * @return the object that is used to resolve namespace prefixes appearing
         * as part of the value being cast
         */

        public virtual NamespaceResolver getNamespaceResolver()
        {
            return nsResolver;
        }

        /**
        * Evaluate as a boolean: true if every item of the list can be converted
        */

        public override bool effectiveBooleanValue(XPathContext context)
        {
            ConversionRules rules = context.getConfiguration().getConversionRules();
            AtomicValue av1 = (AtomicValue)operand.evaluateItem(context);
            // An empty operand is castable exactly when allowEmpty is set.
            if (av1 == null) {
                return allowEmpty;
            }

            java.lang.CharSequence cs = av1.getStringValueCS();
            // This call is outside the try block, so only errors raised while reading items become
            // false.
            SequenceIterator iter = targetType.getTypedValue(cs, nsResolver, rules);

            try {
                // The iterator is drained because any token may fail; for a list of integers, "1 2
                // x" fails only at the third item.
                while (iter.next() != null) {
                }
            } catch (XPathException err) {
                return false; // because value can't be converted
            }

            return true;
        }
        

        /**
        * Simplify an expression
        * @return the simplified Expression.
        */

        public override Expression simplify(ExpressionVisitor visitor)
        {
            if (targetType.isNamespaceSensitive()) {
    	        StaticContext env = visitor.getStaticContext();
                nsResolver = env.getNamespaceResolver();
            }
            operand = visitor.simplify(operand);
            return this;
        }

        /**
        * Type-check the expression.
        */

        public override Expression typeCheck(ExpressionVisitor visitor, ExpressionVisitor.ContextItemType contextItemType)
        {
	        operand = visitor.typeCheck(operand, contextItemType);
            // As for the cast node, but an empty operand always passes: the test then gives
            // allowEmpty instead of a type error.
            SequenceType atomicType = SequenceType.makeSequenceType(BuiltInAtomicType.STRING,
                     StaticProperty.ALLOWS_ZERO_OR_ONE);
            RoleLocator role = new RoleLocator(RoleLocator.TYPE_OP, "castable as", 0);
            operand = TypeChecker.staticTypeCheck(operand, atomicType, false, role, visitor);

            // check whether casting is possible at compile time

            TypeHierarchy th = visitor.getConfiguration().getTypeHierarchy();
            // Even a castable test is a static error when the operand type can never be string or
            // untypedAtomic.
            int originKind = th.relationship(operand.getItemType(th), BuiltInAtomicType.STRING);
            if (originKind == TypeHierarchy.DISJOINT &&
                     th.relationship(operand.getItemType(th), BuiltInAtomicType.UNTYPED_ATOMIC) == TypeHierarchy.DISJOINT) {
                XPathException err = new XPathException("Cast can never succeed: the operand type is not in-scope of schema types");
                    err.setErrorCode("XPTY0051");
                err.setLocator(this);                
                err.setIsTypeError(true);
                throw err;
            }

            if (operand is Literal) {
                // If the operand is a Literal, we can try casting it now. This is an optimization for
                // a common case.
                Value value = ((Literal)operand).getValue();
                if (value is AtomicValue) {
                    // The constant is tested once at compile time and replaced by a boolean
                    // literal.
                    return new Literal(BooleanValue.get(
                            effectiveBooleanValue(visitor.getStaticContext().makeEarlyEvaluationContext())));
                } else if (value is EmptySequence) {
                    // An empty literal folds straight to the allowEmpty flag.
                    return new Literal(BooleanValue.get(allowEmpty));
                }
                
            }
            return this;
        }


        public override Expression optimize(ExpressionVisitor visitor, ExpressionVisitor.ContextItemType contextItemType)
        {
            TypeHierarchy th = visitor.getConfiguration().getTypeHierarchy();
            Expression oe = base.optimize(visitor, contextItemType);
            if (oe != this) {
                return oe;
            }

            // Clearing the flag for a never-empty operand changes nothing in the result, but the
            // static properties are reset so they stay consistent with it.
            if (!Cardinality.allowsZero(operand.getCardinality()))
            {
                allowEmpty = false;
                resetLocalStaticProperties();
            }

            return this;
        }
        
        /**
         * Determine the static cardinality.
         */

        protected internal override int computeCardinality()
        {
            // The result is always one boolean, whatever the operand's cardinality.
            return StaticProperty.EXACTLY_ONE;
        }

        /**
        * Determine the data type of the expression, if this is known statically
        * @return Type.BOOLEAN (the item type of the castable expression)
        */

        public override ItemType getItemType(TypeHierarchy th)
        {
            return BuiltInAtomicType.BOOLEAN;
        }    

        /**
         * Compute special properties of this instruction
         * @return the static properties
         */

        protected internal override int computeSpecialProperties()
        {
            int props = base.computeSpecialProperties();
            props |= StaticProperty.NO_NODES_NEWLY_CREATED;                     // implementation detail
            return props;
        }
        
        /**
        * Copy an expression. This makes a deep copy.
        * @return the copy of the original expression
        */

        public override Expression copy()
        {
            // The resolver must travel with the copy because it is not a constructor argument.
            CastableToList c = new CastableToList(getBaseExpression().copy(), targetType, allowEmpty);
            c.nsResolver = nsResolver;
            return c;
        }

	/**
	* Evaluate the expression to determine the result as an Item.
	* @param context The evaluation context. This provides the focus information (the context
	* item, position, and size) to be used to create an SequenceIterator (or other value that
	* references the focus).
	* @throws XPathException if any dynamic error occurs evaluating the
	* expression
	*/

	public override Item evaluateItem(XPathContext context)
	{
		// This shares the same test as effectiveBooleanValue, so the two paths cannot disagree.
		return BooleanValue.get(effectiveBooleanValue(context));
	}        
        
        
        /**
        * Determine whether two expressions are equivalent
        */

        public override bool equals(Object other)
        {
            // Reference comparison of target type and resolver, as in the cast node.
            return base.equals(other) &&
                    targetType==((CastableToList)other).targetType &&
                    allowEmpty==((CastableToList)other).allowEmpty &&
                    nsResolver == ((CastableToList)other).nsResolver;
	}

        /**
         * get HashCode for comparing two expressions.
         */

        public override int hashCode()
        {
            return base.hashCode() ^ targetType.GetHashCode();
        }

        /**
         * Display the expression for diagnostics
         */

        public override String toString()
        {
            return targetType + " castable as " + operand.toString();
        }

        /**
         * Diagnostic print of expression structure
         */

        public override void explain(ExpressionPresenter presenter)
        {
            presenter.startElement("castableToList");
            presenter.emitAttribute("as", targetType.ToString());
            operand.explain(presenter);
            presenter.endElement();
        }

    } // end of class CastableToList

}
