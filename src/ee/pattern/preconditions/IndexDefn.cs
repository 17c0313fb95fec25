/*
 * Defines an index rule, built from attributes or from a property map, as a pattern plus two
 * expressions, index.expr and index.value. After the inherited init runs, both expressions are
 * parsed with ExpressionADJ.ci. unifyIndex unifies a given pattern against this definition's
 * pattern. For each binding that checkWhen accepts, it substitutes the bound variables into both
 * expressions, type-checks them and collects the pairs as Indexation objects. export writes the
 * parsed expressions to a presenter, while writeAttributes writes the raw attribute strings.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.lang;
using java.util;
using javax.xml.stream;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using org.xml.sax;
using com.weldelia.ee.expr;
using com.weldelia.ee.optim;
using com.weldelia.ee.pattern;

namespace com.weldelia.ee.pattern.preconditions
{
    
    public class IndexDefn : UnifyingDefn
    {
        /// <summary>
        /// Raw text of the index.expr attribute, kept for writeAttributes and parsed into
        /// indexExprADJ by init.
        /// </summary>
        protected internal string exprS;
        public ExpressionADJ indexExprADJ;
        /// <summary>
        /// Raw text of the index.value attribute, kept for writeAttributes and parsed into
        /// indexValueADJ by init.
        /// </summary>
        protected internal string valueS;
        public ExpressionADJ indexValueADJ;
        [LineNumberTable(new byte[] { 159, 174, 106, 107, 103, 104 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public IndexDefn(Configuration config, Attributes atts)
          : base(config, atts)
        {
            // Set before init so that its missing-attribute message can name the element.
            exportName = "index";
            setProperties(atts);
            init();
        }
        
        [LineNumberTable(new byte[] { 159, 180, 105, 107, 103, 104 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [Signature("(Lnet/sf/saxon/Configuration;Ljava/util/Map<Ljava/lang/String;Ljava/lang/String;>;)V")]
        public IndexDefn(Configuration config, Map props)
          : base(config)
        {
            exportName = "index";
            setProperties(props);
            init();
        }
        
        [LineNumberTable(new byte[] { 159, 187, 120, 159, 11, 103, 124, 124 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public virtual void init()
        {
        // All three strings are required. Because setProperty ignores empty values, an empty
        // index.expr or index.value attribute leaves its field null and also fails here.
        if (patternS == null || exprS == null || valueS == null)
        {
          throw new XPathException(new StringBuilder().append(exportName).append(" must have @pattern,@index.expr,@index.value attributes").toString());
        }
        // The inherited init(true) runs first, and the two index expressions are parsed after it.
        init(true);
        indexExprADJ = parse("index.expr", exprS, ExpressionADJ.ci);
        indexValueADJ = parse("index.value", valueS, ExpressionADJ.ci);
      }
        
        [LineNumberTable(new byte[] { 5, 136, 118, 135, 118, 217, 2, 97, 137 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void setProperty(string name, string value)
        {
          // The base class sees every property first. This override only additionally captures the
          // two index attributes.
          base.setProperty(name, value);
          try
          {
              if (java.lang.String.instancehelper_equals("index.expr", name) && java.lang.String.instancehelper_length(value) > 0) {
                  exprS = value;
              }
              if (java.lang.String.instancehelper_equals("index.value", name) && java.lang.String.instancehelper_length(value) > 0) {
                  valueS = value;
              }
          }
          catch (IllegalArgumentException ex)
          {
              // An IllegalArgumentException is reported through propertyError with the offending
              // name and value.
              propertyError(name, value, ex);
          }
        }
        
        [LineNumberTable(new byte[] { 86, 109, 104, 140, 108, 108, 103 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void export(ExpressionPresenter @out)
        {
            @out.startElement(this.exportName);
            // The pattern is exported only if it was parsed. Both index expressions are then
            // exported, expr before value.
            if (this.patternADJ != null)
            {
                this.patternADJ.export(@out);
            }
            this.indexExprADJ.export(@out);
            this.indexValueADJ.export(@out);
            @out.endElement();
        }
        
        [LineNumberTable(new byte[] { 97, 103, 113, 115 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "javax.xml.stream.XMLStreamException" })]
        public override void writeAttributes(XMLStreamWriter @out)
        {
            base.writeAttributes(@out);
            @out.writeAttribute("index.expr", this.exprS);
            @out.writeAttribute("index.value", this.valueS);
        }
        
        [LineNumberTable(new byte[] { 59, 102, 139, 147, 102, 126, 108, 110, 174, 116, 191, 9, 2, 98, 135, 144, 101, 130 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Signature("(Lcom/weldelia/ee/pattern/PatternADJ;)Ljava/util/Set<Lcom/weldelia/ee/pattern/preconditions/IndexDefn$Indexation;>;")]
        public virtual Set unifyIndex(PatternADJ p)
        {
        HashSet indexations = new HashSet();
        // Slots in the shared context are allocated before unification, which receives that same
        // context.
        context.allocateSlots();
        Set bindings = p.unifyingBindings(patternADJ, context);
        // Null from unification is passed on as null. That separates "pattern does not unify" from
        // "unified but no binding passed checkWhen", which returns an empty set.
        if (bindings != null)
        {
          for (Iterator iterator = bindings.iterator(); iterator.hasNext();)
          {
            
            RewriteContext binding = (RewriteContext)iterator.next();
            
            if (checkWhen(binding))
            {
              
              // Each accepted binding yields its own pair of interpolated expressions.
              Expression expr = indexExprADJ.interpolateVariables(binding);
              Expression val = indexValueADJ.interpolateVariables(binding);
              try
              {
                // If type checking throws, the stack trace is printed and the pair is still added
                // with the expressions last assigned.
                expr = expr.typeCheck(ev, ExpressionADJ.ci);
                val = val.typeCheck(ev, ExpressionADJ.ci);
              }
              catch (XPathException ex)
              {
                ex.printStackTrace();
              }
              // Indexation does not override equality, so each accepted binding adds one element
              // to the set.
              indexations.add(new Indexation(expr, val));
            }
          }
          return indexations;
        }
        return null;
      }
        
        /// <summary>
        /// Pairs an instantiated index expression with its instantiated value expression.
        /// </summary>
        public class Indexation : Object
        {
            public Expression expr;
            public Expression value;
            
            [LineNumberTable(new byte[] { 110, 104, 103, 103 })]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public Indexation(Expression expr, Expression value)
              : base()
            {
            this.expr = expr;
            this.value = value;
        }
        }
    }
}
