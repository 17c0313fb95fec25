/*
 * Holds one rewrite rule that is configured by string properties, parsed, and then applied to
 * candidate expressions. The raw pattern, when and mode values come in through setProperties or
 * setProperty. init then parses the pattern, either as an XSLT pattern or as an XPath expression,
 * and parses the optional when condition. unify and unifyingBindings match a candidate against the
 * parsed expression, binding variables in the shared RewriteContext. They check the when condition
 * against those bindings and build the replacement from toADJ. export writes the parsed parts,
 * while write and writeAttributes write the raw properties back as attributes.
 */
namespace com.weldelia.ee.pattern.preconditions{
using Generated = global::com.weldelia.ee.pattern.preconditions;
using Packages = global::com.weldelia;
using System.Linq;
using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
using global::java.lang;
using global::net.sf.saxon;
using global::net.sf.saxon.expr;
using global::net.sf.saxon.expr.parser;
using global::net.sf.saxon.om;
using global::net.sf.saxon.pattern;
using global::net.sf.saxon.trace;
using global::net.sf.saxon.trans;
using global::org.xml.sax;
using global::com.weldelia.ee.expr;
using global::com.weldelia.ee.optim;
using global::com.weldelia.expr;
using global::javax.xml.stream;
using Object = global::java.lang.Object;
using String = global::System.String;


public class UnifyingDefn : Object
{
  
  
  /// <summary>
  /// Element name used by export and write, and inserted into the messages built by propertyError.
  /// </summary>
  protected internal string exportName;
  
  internal Configuration config;
  
  internal PackageData pd;
  
  internal XPathParser xpe;
  
  protected internal ExpressionVisitor ev;
  
  /// <summary>
  /// Shared by parsing, type checking, slot allocation, unification and when-evaluation, so the
  /// variables bound by unify are the ones that checkWhen and the replacement read.
  /// </summary>
  public RewriteContext context;
  
  /// <summary>
  /// Raw property strings; the matching ADJ fields hold their parsed forms once init has run.
  /// </summary>
  protected internal string patternS;
  
  public PatternADJ patternADJ;
  
  public global::com.weldelia.ee.expr.ExpressionADJ expressionADJ;
  
  protected internal string whenS;
  
  public global::com.weldelia.ee.expr.ExpressionADJ whenADJ;
  
  protected internal string toS;
  
  public global::com.weldelia.ee.expr.ExpressionADJ toADJ;
  
  [global::IKVM.Attributes.SignatureAttribute(@"Ljava/util/List<Lnet/sf/saxon/om/StructuredQName;>;")]
  public global::java.util.List modes;
  
  /// <summary>
  /// True unless a mode property lists specific modes without #all; while true, checkMode accepts
  /// every mode.
  /// </summary>
  internal bool allModes;
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {4, 105})]
  internal UnifyingDefn(global::net.sf.saxon.Configuration cfg, global::org.xml.sax.Attributes atts) : this(cfg)
  {
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {159, 126, 162, 99, 153, 151, 104, 151})]
  public virtual void init(bool usePattern)
  {
    // Exactly one of patternADJ and expressionADJ is filled here, and the other stays null. unify
    // and unifyingBindings need expressionADJ, so they work only after init(false).
    if (usePattern)
    {
      this.patternADJ = this.parsePattern("pattern", this.patternS);
    }
    else
    {
      global::com.weldelia.ee.expr.ExpressionADJ expressionAdj = this.parse("pattern", this.patternS);
      this.expressionADJ = expressionAdj;
    }
    // A missing when property leaves whenADJ null, which checkWhen treats as always true.
    if (this.whenS == null)
      return;
    this.whenADJ = this.parse("when", this.whenS);
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {6, 232, 46, 167, 103, 167, 167, 167, 231, 70, 103, 108, 109, 108, 113, 107, 112})]
  internal UnifyingDefn(global::net.sf.saxon.Configuration cfg)
  {
    this.context = null;
    this.patternADJ = null;
    this.expressionADJ = null;
    this.whenADJ = null;
    this.toADJ = null;
    this.allModes = true;
    this.config = cfg;
    // Each instance builds its own package data, rewrite context, visitor and parser, so parsed
    // rules do not share variable state with one another.
    this.pd = new PackageData(cfg);
    this.pd.setXPathVersion(30);
    this.context = new RewriteContext(cfg);
    this.ev = ExpressionVisitor.make(this.context);
    this.xpe = new XPathParserPE();
    this.xpe.setLanguage(0, 31);
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {33, 115})]
  protected internal virtual PatternADJ parsePattern(string expr)
  {
    Pattern pattern = Pattern.make(expr, this.context, this.pd);
    return Adjunct.getPatternAdjunct(pattern);
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {28, 117})]
  protected internal virtual global::com.weldelia.ee.expr.ExpressionADJ parse(string expr)
  {
    global::net.sf.saxon.expr.Expression expression = this.xpe.parse(expr, 0, 0, this.context);
    return Adjunct.getExpressionAdjunct(expression);
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {54, 125, 97, 137})]
  protected internal virtual PatternADJ parsePattern(string propertyName, string expr)
  {
    PatternADJ result;
    // propertyError always throws here, so a parse failure surfaces as an XPathException naming
    // the property. The null return is reached only if an override of propertyError returns
    // normally.
    try
    {
      result = this.parsePattern(expr);
    }
    catch (global::net.sf.saxon.trans.XPathException ex)
    {
      this.propertyError(propertyName, expr, ex);
      return null;
    }
    return result;
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {45, 125, 97, 137})]
  protected internal virtual global::com.weldelia.ee.expr.ExpressionADJ parse(string propertyName, string expr)
  {
    global::com.weldelia.ee.expr.ExpressionADJ result;
    try
    {
      result = this.parse(expr);
    }
    catch (global::net.sf.saxon.trans.XPathException ex)
    {
      this.propertyError(propertyName, expr, ex);
      return null;
    }
    return result;
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {63, 126, 97, 137})]
  protected internal virtual global::com.weldelia.ee.expr.ExpressionADJ parse(string propertyName, string expr, ContextItemStaticInfo ci)
  {
    global::com.weldelia.ee.expr.ExpressionADJ result;
    try
    {
      result = this.parse(expr, ci);
    }
    catch (global::net.sf.saxon.trans.XPathException ex)
    {
      this.propertyError(propertyName, expr, ex);
      return null;
    }
    return result;
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {38, 117, 110})]
  protected internal virtual global::com.weldelia.ee.expr.ExpressionADJ parse(string expr, ContextItemStaticInfo ci)
  {
    global::net.sf.saxon.expr.Expression expression = this.xpe.parse(expr, 0, 0, this.context);
    // Checks the parsed expression against the supplied context item information, so type errors
    // surface here as XPathException.
    expression.typeCheck(this.ev, ci);
    return Adjunct.getExpressionAdjunct(expression);
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.SignatureAttribute(@"(Lcom/weldelia/ee/expr/ExpressionADJ;)Ljava/util/Set<Lcom/weldelia/ee/optim/RewriteContext;>;")]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {70, 107, 115})]
  public virtual global::java.util.Set unifyingBindings(global::com.weldelia.ee.expr.ExpressionADJ e)
  {
    // Slots are allocated on the shared context before matching, so the bindings made during
    // unification have places to live.
    this.context.allocateSlots();
    global::java.util.Set bindings = this.expressionADJ.unifyingBindings(e, this.context);
    return bindings;
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {76, 107, 115, 107, 146, 191, 5, 2, 97, 134, 130})]
  public virtual global::net.sf.saxon.expr.Expression unify(global::com.weldelia.ee.expr.ExpressionADJ e)
  {
    this.context.allocateSlots();
    // A null result means no match, and the method then returns null without evaluating when or
    // building anything.
    global::net.sf.saxon.expr.Expression expression1 = this.expressionADJ.unify(e, this.context);
    if (expression1 != null && this.checkWhen())
    {
      // The replacement is built from toADJ with the variables bound by the unify call above, so
      // this must follow that call on the same context.
      global::net.sf.saxon.expr.Expression replacement = this.toADJ.interpolateVariables(this.context);
      try
      {
        replacement.typeCheck(this.ev, global::com.weldelia.ee.expr.ExpressionADJ.ci);
      }
      catch (global::net.sf.saxon.trans.XPathException ex)
      {
        // A type-check failure is only printed, and the unchecked replacement is still returned.
        ex.printStackTrace();
      }
      return replacement;
    }
    return null;
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {91, 104, 130, 178, 223, 5, 226, 61, 97, 102, 130})]
  public virtual bool checkWhen()
  {
    // With no when condition, every match passes. An evaluation error is printed and counts as
    // false, so the rule does not fire.
    if (this.whenADJ != null)
    {
      global::net.sf.saxon.expr.Expression expression1 = this.whenADJ.interpolateVariables(this.context);
      try
      {
        return expression1.effectiveBooleanValue(this.context.makeEarlyEvaluationContext());
      }
      catch (global::net.sf.saxon.trans.XPathException ex)
      {
        ex.printStackTrace();
        return false;
      }
    }
    return true;
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {105, 104, 130, 173, 223, 0, 226, 61, 97, 102, 130})]
  public virtual bool checkWhen(RewriteContext rc)
  {
    if (this.whenADJ != null)
    {
      global::net.sf.saxon.expr.Expression expression1 = this.whenADJ.interpolateVariables(rc);
      try
      {
        return expression1.effectiveBooleanValue(rc.makeEarlyEvaluationContext());
      }
      catch (global::net.sf.saxon.trans.XPathException ex)
      {
        ex.printStackTrace();
        return false;
      }
    }
    return true;
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {127, 107, 104, 104, 118, 232, 60, 230, 71})]
  public virtual void setProperties(global::org.xml.sax.Attributes atts)
  {
    int index = 0;
    while (index < atts.getLength())
    {
      string localName = atts.getLocalName(index);
      string value = atts.getValue(index);
      string uri = atts.getURI(index);
      // Only attributes with no namespace and a non-empty value are applied; others are skipped.
      if (value.Length != 0 && "".Equals((object) uri))
        this.setProperty(localName, value);
      checked { ++index; }
    }
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.SignatureAttribute(@"(Ljava/util/Map<Ljava/lang/String;Ljava/lang/String;>;)V")]
  [global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {160, 78, 127, 1, 109, 104, 136, 98})]
  public virtual void setProperties(global::java.util.Map props)
  {
    global::java.util.Iterator iterator = props.keySet().iterator();
    while (iterator.hasNext())
    {
      string propertyName = (string) iterator.next();
      string value = (string) props.get(propertyName);
      // Empty values are skipped, so they cannot clear a property already set.
      if (value.Length != 0)
        this.setProperty(propertyName, value);
    }
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {160, 88, 118, 135, 118, 135, 124, 103, 107, 156, 109, 103, 130, 109, 137, 154, 238, 53, 251, 80, 2, 98, 138})]
  public virtual void setProperty(string name, string value)
  {
    try
    {
      // Names other than pattern, when and mode fall through every test and are ignored, as are
      // empty or null values.
      if ("pattern".Equals((object) name))
      {
        if ((value != null ? value.Length : 0) > 0)
          this.patternS = value;
      }
      if ("when".Equals((object) name))
      {
        if ((value != null ? value.Length : 0) > 0)
          this.whenS = value;
      }
      if (!"mode".Equals((object) name))
        return;
      if ((value != null ? value.Length : 0) <= 0)
        return;
      // The list is replaced, not extended, on each mode value. For example, "#default a" gives
      // [default mode, a] with allModes false, while "a #all b" stores only a and then sets
      // allModes true, so b is never read.
      this.allModes = false;
      this.modes = new global::java.util.ArrayList();
      string[] modeNames = global::java.lang.String.instancehelper_split(value, "\\s+");
      int length = modeNames.Length;
      for (int index = 0; index < length; ++index)
      {
        string modeName = modeNames[index];
        StructuredQName structuredQname;
        if ("#all".Equals((object) modeName))
        {
          this.allModes = true;
          break;
        }
        if ("#default".Equals((object) modeName))
        {
          structuredQname = global::net.sf.saxon.trans.Mode.DEFAULT_MODE_NAME;
        }
        else
        {
          // An IllegalArgumentException from a malformed name is caught below and rethrown by
          // propertyError as an XPathException; modes keeps the names stored before the bad one.
          structuredQname = StructuredQName.fromEQName(global::java.lang.CharSequence.Cast(modeName));
        }
        this.modes.add(structuredQname);
      }
    }
    catch (global::java.lang.IllegalArgumentException ex)
    {
      this.propertyError(name, value, ex);
    }
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {160, 117, 127, 38})]
  public virtual void propertyError(string propertyName, string value, global::java.lang.Exception e)
  {
    // Builds a message of the form "Invalid configuration property" followed by exportName, "/@"
    // and the property name, the supplied value and the cause's message. It then always throws.
    string message = "Invalid configuration property " + this.exportName + "/@" + propertyName + ". Supplied value '" + value + "'. " + e.getMessage();
    throw new global::net.sf.saxon.trans.XPathException(message);
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.ThrowsAttribute(new string[] {"net.sf.saxon.trans.XPathException"})]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {160, 130, 109, 116, 148, 108, 103})]
  public virtual void export(ExpressionPresenter expressionPresenter)
  {
    expressionPresenter.startElement(this.exportName);
    if (this.patternADJ != null)
      this.patternADJ.export(expressionPresenter);
    if (this.expressionADJ != null)
      this.expressionADJ.export(expressionPresenter);
    // toADJ is written without a null check, so it must be set before export is called.
    this.toADJ.export(expressionPresenter);
    expressionPresenter.endElement();
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.ThrowsAttribute(new string[] {"javax.xml.stream.XMLStreamException"})]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {160, 139, 108, 103, 104})]
  public virtual void write(XMLStreamWriter xmlStreamWriter)
  {
    xmlStreamWriter.writeStartElement(this.exportName);
    this.writeAttributes(xmlStreamWriter);
    xmlStreamWriter.writeEndElement();
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.ThrowsAttribute(new string[] {"javax.xml.stream.XMLStreamException"})]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {160, 145, 113, 104, 145, 104, 144, 107, 102, 159, 4, 104, 104, 114, 137, 135, 127, 2, 101, 148})]
  public virtual void writeAttributes(XMLStreamWriter xmlStreamWriter)
  {
    // The pattern attribute is always written, even when patternS is null; when is written only if
    // it was set.
    xmlStreamWriter.writeAttribute("pattern", this.patternS);
    if (this.whenS != null)
      xmlStreamWriter.writeAttribute("when", this.whenS);
    if (this.allModes)
      xmlStreamWriter.writeAttribute("mode", "#all");
    else if (this.modes != null)
    {
      string modeList = "";
      global::java.util.Iterator iterator = this.modes.iterator();
      while (iterator.hasNext())
      {
        StructuredQName structuredQname = (StructuredQName) iterator.next();
        string modeName;
        // Compared by reference, so only the DEFAULT_MODE_NAME instance itself, which setProperty
        // stores for #default, is written back as #default.
        if (structuredQname == global::net.sf.saxon.trans.Mode.DEFAULT_MODE_NAME)
        {
          modeName = "#default";
        }
        else
        {
          string uri = structuredQname.getURI();
          if ("".Equals((object) uri))
            modeName = structuredQname.getLocalPart();
          else
            modeName = structuredQname.getEQName();
        }
        modeList = modeList + " " + modeName;
      }
      // Each name is prefixed with a space, and Substring(1) drops the first one. For example,
      // [default mode, name in namespace u] gives "#default Q{u}m".
      xmlStreamWriter.writeAttribute("mode", modeList.Substring(1));
    }
  }
  
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {160, 122, 112, 130})]
  public virtual bool checkMode(global::net.sf.saxon.trans.SimpleMode mode)
  {
    // A null list or allModes accepts any mode; otherwise the mode's name must equal one stored by
    // setProperty.
    if (this.modes == null || this.allModes)
      return true;
    return this.modes.contains((Object) mode.getModeName());
  }
}

}
