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
    /// Action that runs the start part of a divisible instruction when the matching node is read;
    /// RightAction runs the end part later.
    /// </summary>
    public class LeftAction : java.lang.Object, StreamingAction {

        internal DivisibleInstruction instruction;

        /**
        * Create a continuation that is triggered when part of the content of an element
        * (or any other node) is read
        */

        public LeftAction(DivisibleInstruction instruction) {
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
            // The state stack carries values from this start part to the matching end part, so
            // both must receive the same stack.
            instruction.processLeft(contextStack, state);
        }

        /**
        * Diagnostic display of the continuation action
        *
        * @param presenter destination for the explanatory output
        */

        public virtual void explain(ExpressionPresenter presenter) {
            presenter.startElement("start");
            ((Expression)instruction).explain(presenter);
            presenter.endElement();
        }
    }
}
