using System;
using System.Collections;
using System.Collections.Generic;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.instruct;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using Stack = java.util.Stack;
using String = System.String;
using Writer = System.IO.TextWriter;
namespace com.weldelia.stream.action {
    /// <summary>
    /// Action that runs the end part of a divisible instruction; it pairs with the LeftAction that
    /// ran the start part.
    /// </summary>
    public class RightAction : java.lang.Object, StreamingAction {

        internal DivisibleInstruction instruction;

        /**
        * Create a continuation that is triggered when part of the content of an element
        * (or any other node) is read
        */

        public RightAction(DivisibleInstruction instruction) {
            this.instruction = instruction;
        }

        /**
        * Process the action
        *
        * @param contextStack the stack of XPathContext objects. The one to use is at the top of the stack
        * @param state a stack to be used for variables defining the state of the iteration, preserved across
        * different calls
        */

        public virtual void process(Stack contextStack, Stack state) {
            // Expects the state that the start part left on the stack for this instruction.
            instruction.processRight(contextStack, state);
        }

        /**
        * Diagnostic display of the continuation action
        *
        * @param presenter destination for the explanatory output
        */

        public virtual void explain(ExpressionPresenter presenter) {
            presenter.startElement("end");
            ((Expression)instruction).explain(presenter);
            presenter.endElement();
        }
    }
}
