/*
 * Streams an apply-imports instruction over nodes, building on ApplyTemplatesWatch. The
 * constructor replaces the inherited selection with an AnchorPattern. The getRule override narrows
 * template lookup to rules imported beneath the template rule currently in the local context.
 */
using System;
using System.Runtime.CompilerServices;

using Exception = java.lang.Exception;
using AbstractMethodError = java.lang.AbstractMethodError;

using IKVM.Attributes;

using java.util;

using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;

using com.weldelia.stream.om;

namespace com.weldelia.stream.watch {

    public class ApplyImportsWatch : ApplyTemplatesWatch {

      
    [LineNumberTable(new byte[] {
        159, 166, 107, 166, 102, 104, 151, 103
    })]
    [ThrowsAttribute(new string[] {
        "net.sf.saxon.trans.XPathException"
    })]
    
            public ApplyImportsWatch(Expression expression, SequenceReceiver result, Stack contextStack)
      : base(expression, result, contextStack)
    {
      ArrayList list = new ArrayList();
      AnchorPattern anchorPattern = new AnchorPattern();
      if (!list.isEmpty()) {
        String message = (String) list.get(0);
        throw new XPathException(message);
      }
      // Replaces the selection with an AnchorPattern instead of one derived from the expression.
      this.setSelection((Pattern) anchorPattern);
    }
    
    [LineNumberTable(new byte[] {
        159, 177, 108, 103, 105
    })]
    [ThrowsAttribute(new string[] {
        "net.sf.saxon.trans.XPathException"
    })]
    protected internal override Rule getRule(FleetingNode node)
    {
      // Needs a current template rule in the local context, since its precedence bounds the
      // search.
      Rule currentTemplateRule = this.getLocalContext().getCurrentTemplateRule();
      int minImportPrecedence = currentTemplateRule.getMinImportPrecedence();
      // The upper bound is one below the current rule, so that rule is excluded. For example,
      // precedence 5 with minimum import precedence 2 searches precedences 2 through 4.
      int num = currentTemplateRule.getPrecedence() - 1;
      return this.getMode().getRule((Item) node, minImportPrecedence, num, this.getContext());
    }
      [MethodImpl(MethodImplOptions.NoInlining)]
      [SpecialName]
      public static void DoNothing() {
      }

      [HideFromJava]
      static ApplyImportsWatch() {
        // Runs ApplyTemplatesWatch.Reset once, when this class is first initialized.
        ApplyTemplatesWatch.Reset();
      }
  }
}
