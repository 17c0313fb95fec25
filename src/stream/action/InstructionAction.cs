using System;
using System.Collections;
using System.Collections.Generic;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.instruct;
using net.sf.saxon.om;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.value;
using Stack = java.util.Stack;
using String = System.String;
using Writer = System.IO.TextWriter;

namespace com.weldelia.stream.action {
    /// <summary>
    /// Action that evaluates a whole expression when the matching node is read.
    /// </summary>
    public class InstructionAction : java.lang.Object, StreamingAction {

        private Expression expr;

        /**
        * Create a continuation that is triggered when part of the content of an element
        * (or any other node) is read
        */

        public InstructionAction(Expression expr) {
            this.expr = expr;
        }

        /**
        * Process the action
        *
        * @param contextStack the stack of XPathContext objects. The one to use is at the top of the stack
        * @param state a stack to be used for variables defining the state of the iteration, preserved across
        * different calls
        */

        public virtual void process(Stack contextStack, Stack state) {
            // Uses the context at the top of the stack without popping it; the state stack is not
            // used.
            XPathContext c2 = (XPathContext)contextStack.peek();
            expr.process(c2);
        }

        /**
        * Diagnostic display of the continuation action
        *
        * @param presenter destination for the explanatory output
        */

        public virtual void explain(ExpressionPresenter presenter) {
            expr.explain(presenter);
        }
    }
}
