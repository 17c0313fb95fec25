/*
 * Represents a switch over a single atomic subject. The subject's comparison key, built with the
 * stored collation, selects one case expression from a map, and the otherwise expression runs when
 * the subject is empty or no key matches. evaluateItem, iterate and process each repeat that
 * lookup and differ only in the method called on the chosen branch. Static analysis combines
 * results across the otherwise expression and every case, while the rewriting methods replace
 * children in place and return this. getExpressionCompiler hands bytecode generation to
 * SwitchExpressionCompiler, which reproduces the lookup in generated code.
 */
using System;
using IKVM.Attributes;
using System.Runtime.CompilerServices;
using com.weldelia.bytecode;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.expr
{
    [Serializable()]
    public class SwitchExpression : Expression
    {
        private Expression subject;
        /// <summary>
        /// Maps comparison keys to case expressions. A lookup uses the result of
        /// getXPathComparable, so a case is chosen only when its key equals that result for the
        /// subject value.
        /// </summary>
        [Signature("Ljava/util/Map<Ljava/lang/Object;Lnet/sf/saxon/expr/Expression;>;")]
        private Map map;
        /// <summary>
        /// Runs when the subject is empty or its key is absent from the map.
        /// </summary>
        private Expression defaultAction;
        /// <summary>
        /// Passed to getXPathComparable when deriving the lookup key; copy shares it instead of
        /// duplicating it.
        /// </summary>
        private StringCollator collation;

        [LineNumberTable(new byte[] {
	159, 184, 104, 103, 103, 103, 104
}), MethodImpl(MethodImplOptions.NoInlining)]
        [Signature("(Lnet/sf/saxon/expr/Expression;Ljava/util/Map<Ljava/lang/Object;Lnet/sf/saxon/expr/Expression;>;Lnet/sf/saxon/expr/Expression;Lnet/sf/saxon/lib/StringCollator;)V")]
        public SwitchExpression(Expression subject, Map map, Expression defaultAction, StringCollator collation)
        {
            this.subject = subject;
            // The map is kept by reference, so the in-place updates in typeCheck, promote,
            // unordered and replaceSubExpression also change the map the caller passed in.
            this.map = map;
            this.defaultAction = defaultAction;
            this.collation = collation;
        }

        public virtual Expression getSubjectExpression()
        {
             return subject; 
        }

        public virtual StringCollator getCollation()
        {
            return collation;
        }
        
        [Signature("()Ljava/util/Map<Ljava/lang/Object;Lnet/sf/saxon/expr/Expression;>;")]
        public virtual Map getCaseMap()
        {
            // Returns the live map rather than a copy; SwitchExpressionCompiler builds its
            // compiled map from it.
            return map;
        }

        public virtual Expression getOtherwiseExpression()
        {
            return defaultAction;
        }


        [LineNumberTable(new byte[] {
	42, 108, 113, 104, 108, 109, 104, 130, 98
}), MethodImpl(MethodImplOptions.NoInlining)]
        protected internal override int computeCardinality()
        {
            // Starts from the otherwise branch and widens by each case. For example, an
            // exactly-one otherwise branch and a zero-or-one case give zero-or-one.
            int result = defaultAction.getCardinality();
            for (Iterator i = map.values().iterator(); i.hasNext(); ) {
                Expression option = (Expression) i.next();
                result = Cardinality.union(result, option.getCardinality());
                // ALLOWS_ZERO_OR_MORE is the widest cardinality, so further unions cannot change
                // it and the loop stops early.
                if (result == StaticProperty.ALLOWS_ZERO_OR_MORE) {
                    return result;
                }
            }
            return result;
        }

        [LineNumberTable(new byte[] {
	56, 115, 115, 127, 6, 103, 108, 117, 98
}), MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
        public override Expression typeCheck(ExpressionVisitor visitor, ExpressionVisitor.ContextItemType contextItemType)
        {
            // Children are replaced by their type-checked forms: the subject first, then the
            // otherwise branch, then each case.
            this.subject = visitor.typeCheck(this.subject, contextItemType);
            this.defaultAction = visitor.typeCheck(this.defaultAction, contextItemType);
            Iterator i = map.entrySet().iterator();
            while (i.hasNext()){
                Map.Entry o = (Map.Entry)i.next();
                object key = o.getKey();
                Expression e = (Expression)o.getValue();
                // Writing back under an existing key replaces only the value, so the key set stays
                // as it was.
                map.put( key, visitor.typeCheck(e, contextItemType));
            }
            return this;
        }

        [LineNumberTable(new byte[] {
	74, 113, 127, 6, 103, 109, 111, 98
}), MethodImpl(MethodImplOptions.NoInlining)]
        public override Expression copy()
        {
            // The subject, the otherwise branch and each case are copied, while the keys and the
            // collation are shared with the original.
            HashMap newMap = new HashMap(map.size());
            for (Iterator i = map.entrySet().iterator(); i.hasNext(); ) {
                Map.Entry o = (Map.Entry) i.next();
				object key = o.getKey();
				Expression e = (Expression) o.getValue();
                newMap.put(key, e.copy());
            }
			return new SwitchExpression(subject.copy(), newMap, defaultAction.copy(), collation);
        }

        [LineNumberTable(new byte[] {
	91, 108, 107, 108, 102, 127, 6, 103, 108, 107, 113, 103, 102, 98, 107, 108,
	102, 103
}), MethodImpl(MethodImplOptions.NoInlining)]
        public override void  explain(ExpressionPresenter @out)
        {
            // Writes the subject, then one case element per entry in the map's iteration order
            // with the key's string form as its value attribute, then the default.
            @out.startElement("switch");
            @out.startSubsidiaryElement("value");
            this.subject.explain(@out);
            @out.endSubsidiaryElement();
            for (Iterator i = this.map.entrySet().iterator(); i.hasNext(); ) {
                Map.Entry o = (Map.Entry) i.next();
				object key = o.getKey();
				Expression e = (Expression) o.getValue();
                @out.startSubsidiaryElement("case");
				@out.emitAttribute("value", key.ToString());
                e.explain(@out);
                @out.endSubsidiaryElement();
            }
            @out.startSubsidiaryElement("default");
            defaultAction.explain(@out);
            @out.endSubsidiaryElement();
            @out.endElement();
        }

        [LineNumberTable(new byte[] {
	125, 109, 113, 104, 108, 111, 98
}), MethodImpl(MethodImplOptions.NoInlining)]
        public override ItemType getItemType(TypeHierarchy th)
        {
            // The result type is the common supertype of the otherwise branch and all cases, since
            // any of them may supply the result.
            ItemType resultType = defaultAction.getItemType(th);
            for (Iterator i = this.map.values().iterator(); i.hasNext(); ) {
                Expression e = (Expression) i.next();
                resultType = net.sf.saxon.type.Type.getCommonSuperType(resultType, e.getItemType(th), th);
            }
            return resultType;
        }


        [LineNumberTable(new byte[] {
	160, 90, 211, 191, 2, 127, 6, 103, 108, 106, 101, 143, 98, 147
}), MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
        public override Expression promote(PromotionOffer offer, Expression parent)
        {
			// The subject is always offered the promotion; the cases and the otherwise branch
			// receive it only for action codes 12, 13 and 14.
			this.subject = this.subject.promote(offer, parent);
			if (offer.action == 13 || offer.action == 12 || offer.action == 14)
            {
                for (Iterator i = this.map.entrySet().iterator(); i.hasNext(); ) {
                    Map.Entry o = (Map.Entry) i.next();
					object key = o.getKey();
					Expression e = (Expression) o.getValue();
                    Expression f = e.promote(offer, parent);
                    // A case is written back under its existing key only when promotion returned a
                    // different expression.
                    if (f != e)
                    {
						this.map.put(key, f);
                    }
                }
                this.defaultAction = this.defaultAction.promote(offer, parent);
            }
            return this;
        }

        [LineNumberTable(new byte[] {
	159, 84, 99, 127, 6, 114, 105, 136, 98
}), MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
        public override Expression unordered(bool retainAllNodes)
        {
            // Only the case expressions get the unordered rewrite, each with retainAllNodes
            // unchanged, and setValue replaces a changed case through its entry.
            bool retain = retainAllNodes;
            for (Iterator i = map.entrySet().iterator(); i.hasNext(); ) {
                Map.Entry o = (Map.Entry) i.next();
                Expression e = (Expression) o.getValue();
                Expression f = e.unordered(retain);
                if (f != e)
                {
                    o.setValue(f);
                }
            }
            return this;
        }

        [LineNumberTable(new byte[] {
	160, 145, 114, 99, 143, 111, 114, 99, 143
}), MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
        public override Item evaluateItem(XPathContext context)
        {
            // A null item means the subject evaluated to empty, which selects the otherwise
            // branch; any other result is cast to AtomicValue.
            AtomicValue value = (AtomicValue) subject.evaluateItem(context);
            if (value == null) {
                return defaultAction.evaluateItem(context);
            }
            // The key is derived exactly as in the generated code, with false, the stored
            // collation and the current context.
            Object key = value.getXPathComparable(false, collation, context);
            Expression branch = (Expression) map.get(key);
            if (branch == null) {
                return defaultAction.evaluateItem(context);
            }
            return branch.evaluateItem(context);
        }

        [LineNumberTable(new byte[] {
	160, 168, 223, 23
}), MethodImpl(MethodImplOptions.NoInlining)]
        [Signature("()Ljava/util/Iterator<Lnet/sf/saxon/expr/Expression;>;")]
        public override Iterator iterateSubExpressions()
        {
             // Yields the subject, then the otherwise branch, then the cases in the map's
             // iteration order.
             return new MultiIterator(new Iterator[]
							    {
									new MonoIterator(this.subject), 
									new MonoIterator(this.defaultAction), 
									this.map.values().iterator()
							    });
        }

        [LineNumberTable(new byte[] {
	160, 185, 98, 105, 103, 130, 105, 103, 130, 127, 6, 103, 109, 101, 110, 130,
	98
}), MethodImpl(MethodImplOptions.NoInlining)]
        public override bool replaceSubExpression(Expression original, Expression replacement)
        {
            bool found = false;
            // Matching is by reference. Every position holding the original is replaced, and the
            // result is true if at least one was.
            if (this.subject == original) {
                this.subject = replacement;
                found = true;
            }
            if (this.defaultAction == original) {
                this.defaultAction = replacement;
                found = true;
            }
            for (Iterator i = this.map.entrySet().iterator(); i.hasNext(); ) {
                Map.Entry o = (Map.Entry) i.next();
				object key = o.getKey();
				Expression e = (Expression) o.getValue();
                if (e == original)
                {
					this.map.put(key, replacement);
                    found = true;
                }
            }
            return found;
        }

        [LineNumberTable(new byte[] {
	160, 222, 114, 99, 143, 111, 114, 99, 143
}), MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
        public override SequenceIterator iterate(XPathContext context)
        {
            // Same selection as evaluateItem, but the chosen branch returns an iterator.
            AtomicValue value = (AtomicValue) subject.evaluateItem(context);
            if (value == null) {
                return defaultAction.iterate(context);
            }
            Object key = value.getXPathComparable(false, collation, context);
            Expression branch = (Expression) map.get(key);
            if (branch == null) {
                return defaultAction.iterate(context);
            }
            return branch.iterate(context);
        }

        [LineNumberTable(new byte[] {
	160, 243, 114, 99, 108, 131, 111, 114, 99, 142, 135
}), MethodImpl(MethodImplOptions.NoInlining)]
        [ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
        public override void  process(XPathContext context)
        {
            // Same selection again, but the chosen branch writes its output through process
            // instead of returning it.
            AtomicValue value = (AtomicValue) subject.evaluateItem(context);
            if (value == null) {
                defaultAction.process(context);
                return;
            }
            Object key = value.getXPathComparable(false, this.collation, context);
            Expression branch = (Expression) map.get(key);
            if (branch == null) {
                defaultAction.process(context);
            }
            else {
                branch.process(context);
            }
        }

        [LineNumberTable(378), MethodImpl(MethodImplOptions.NoInlining)]
        public override ExpressionCompiler getExpressionCompiler()
        {
            // Returns a new compiler on each call; the compiler class declares no fields of its
            // own.
            return new SwitchExpressionCompiler();
        }
    }
}
