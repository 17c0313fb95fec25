using System;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.expr
{

    /**
    * Cast expression: cast to a list type
    */
    [Serializable]
    public class CastToList : UnaryExpression
    {
        /// <summary>
        /// Set only by simplify(), and only for a namespace-sensitive target type; otherwise it
        /// stays null and is passed as null when the text is converted.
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

        public CastToList(Expression source, ListType targetType, bool allowEmpty) : base(source)
        {
            // The resolver is not a constructor argument, so simplify() must run before iterate()
            // when the target type is namespace-sensitive.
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
         * @return the NamespaceResolver that is used to expand the value in the cast.
         */

        public virtual NamespaceResolver getNamespaceResolver()
        {
            return nsResolver;
        }

        /**
        * Simplify an expression
        * @return the simplified Expression.
        */

        public override Expression simplify(ExpressionVisitor visitor)
        {
            // Captured from the static context here because the run-time context does not supply
            // the namespace bindings needed for prefixed values in the list.
            if (targetType.isNamespaceSensitive())
            {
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
           // The operand must be a single string, or an optional one when allowEmpty is set; the
           // list conversion works on its text.
           SequenceType atomicType = SequenceType.makeSequenceType(BuiltInAtomicType.STRING,
                   allowEmpty ? StaticProperty.ALLOWS_ZERO_OR_ONE : StaticProperty.EXACTLY_ONE);
            RoleLocator role = new RoleLocator(RoleLocator.TYPE_OP, "cast as", 0);
            operand = TypeChecker.staticTypeCheck(operand, atomicType, false, role, visitor);

            // check whether casting is possible at compile time

            TypeHierarchy th = visitor.getConfiguration().getTypeHierarchy();
            // Rejected only if the operand type is disjoint from both string and untypedAtomic;
            // any overlap defers the check to run time.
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
                    // Early evaluation is OK here, because failure is not allowed
                    try {
                        // The whole result is built now with an early-evaluation context, so a
                        // constant that cannot be converted fails compilation as FORG0001 rather
                        // than at run time.
                        SequenceIterator val = iterate(visitor.getStaticContext().makeEarlyEvaluationContext());
                        Literal lit = new Literal(
                                Value.asValue(SequenceExtent.makeSequenceExtent(val)));                            
                        return lit;
                    } catch (XPathException err) {
                        err.setErrorCode("FORG0001");
                        err.setLocator(this);                
                        err.setIsTypeError(true);
                        throw err;
                    }
                } else if (value is EmptySequence) {
                    // The empty literal is itself the result, so no cast node is kept.
                    if (allowEmpty) {
                        return operand;
                    } else {
                        XPathException err = new XPathException("Cast can never succeed: the operand must not be an empty sequence");
                        err.setErrorCode("XPTY0004");
                        err.setLocator(this);
                        err.setIsTypeError(true);                        
                        throw err;
                    }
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
            // An operand that can never be empty makes allowEmpty irrelevant; the cached static
            // properties are reset so they are recomputed from the new flag.
            if (!Cardinality.allowsZero(operand.getCardinality()))
            {
                allowEmpty = false;
                resetLocalStaticProperties();
            }
            return this;
        }
        
        protected internal override int computeCardinality()
        {
            // Splitting one string yields any number of items, zero included.
            return StaticProperty.ALLOWS_ZERO_OR_MORE;
        }

	/**
	* Determine the static item type
	*/

	public override ItemType getItemType(TypeHierarchy th)
	{
	    // When the list's member type is not an ItemType, the broadest atomic type is reported
	    // instead.
	    SimpleType it = targetType.getItemType();
	    if (it is ItemType) {
	        return (ItemType)it;
	    } else {
	        return BuiltInAtomicType.ANY_ATOMIC;
	    }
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
            // The resolver is copied by hand because it is not a constructor argument and the copy
            // may not be simplified again.
            CastToList c = new CastToList(getBaseExpression().copy(), targetType, allowEmpty);
            c.nsResolver = nsResolver;
            return c;
        }

	/**
	* Iterate over the value of the expression.
	* @param context The evaluation context. This provides the focus information (the context
	* item, position, and size) to be used to create an SequenceIterator (or other value that
	* references the focus).
	* @return an iterator over the result sequence. The "remove" function is not supported.
	*/
	public override SequenceIterator iterate(XPathContext context)
	{
        ConversionRules rules = context.getConfiguration().getConversionRules();
        // A null item means the operand evaluated to the empty sequence.
        AtomicValue av1 = (AtomicValue)operand.evaluateItem(context);

        if (av1 == null) {
            if (allowEmpty) {
                return EmptyIterator.emptyIterator();
            } else {
                XPathException err = new XPathException("Cast does not allow an empty sequence");
                err.setXPathContext(context);
                err.setLocator(this);
                err.setErrorCode("XPTY0004");
                throw err;
            }
        }        

        ListType t = targetType;
        // The string value is tokenized and converted by the list type; conversion errors reach
        // the caller through this method or through the returned iterator.
        java.lang.CharSequence vc = av1.getStringValueCS();
        return t.getTypedValue(vc, nsResolver, rules);
	}        
        
        /**
        * Determine whether two expressions are equivalent
        */

        public override bool equals(Object other)
        {
            // Target type and resolver are compared by reference, so two casts are equal only if
            // they share both objects.
            return base.equals(other) &&
                    targetType==((CastToList)other).targetType &&
                    allowEmpty==((CastToList)other).allowEmpty &&
                    nsResolver == ((CastToList)other).nsResolver;
	}

        /**
        * get HashCode for comparing two expressions.
        */

        public override int hashCode()
        {
            // Leaving out allowEmpty and the resolver still keeps equal expressions on equal
            // hashes, since those fields only narrow equality.
            return base.hashCode() ^ targetType.GetHashCode();
        }

        /**
         * Display the expression for diagnostics
         */

        public override String toString()
        {
            return targetType + "(" + operand.toString() + ")";
        }

        /**
         * Diagnostic print of expression structure
         */

        public override void explain(ExpressionPresenter presenter)
        {
            presenter.startElement("castToList");
            presenter.emitAttribute("as", targetType.ToString());
            operand.explain(presenter);
            presenter.endElement();
        }

    } // end of class CastToList

}
