/*
 * Declares an accumulator manager that takes all of its behaviour from AccumulatorManagerPE and
 * adds no members beyond a public parameterless constructor.
 */
namespace com.weldelia.ee.stream{
using Generated = global::com.weldelia.ee.stream;
using Packages = global::com.weldelia;
using global::System;
using global::System.Collections;
using global::System.Collections.Generic;
using global::java.lang;
using global::net.sf.saxon.expr;
using global::net.sf.saxon.expr.accum;
using global::net.sf.saxon.expr.parser;
using global::net.sf.saxon.trace;
using global::net.sf.saxon.value;
using global::com.weldelia.trans;


public class AccumulatorManagerEE : global::com.weldelia.trans.AccumulatorManagerPE
{
  
  /// <summary>
  /// Runs no code of its own; any setup is done by the base class's parameterless constructor.
  /// </summary>
  [global::System.Runtime.CompilerServices.MethodImplAttribute(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
  [global::IKVM.Attributes.LineNumberTableAttribute(new byte[] {159, 152, 136})]
  public AccumulatorManagerEE()
  {
  }
}

}
