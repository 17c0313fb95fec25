/*
 * Extends the Saxon XQuery parser so that the query version given at construction turns on 3.0 or
 * 3.1 syntax, picks the reserved-namespace rule and sets the permitted-function mask. Higher-order
 * features (named function references, function item types, inline functions and partial
 * application) first run the language version and feature checks, then hand the parsing to static
 * helpers on XPathParserPE, passing this parser. The inline function stack is shared between two
 * methods: parseInlineFunction hands it to the helper, and findRangeVariable searches it for
 * variables of enclosing scopes once the normal lookup fails.
 */
using System;
using IKVM.Attributes;
namespace com.weldelia.expr{
public class XQueryParserPE : net.sf.saxon.query.XQueryParser{
/// <summary>
/// Each parser instance has its own stack of inline-function details. It is given to XPathParserPE
/// both when an inline function is parsed and when a variable is not found in the local scope.
/// </summary>
[Signature("Ljava/util/Stack<Lcom/weldelia/expr/XPathParserPE$InlineFunctionDetails;>;")]
private java.util.Stack inlineFunctionStack;
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[LineNumberTable(new byte[] {
 159, 173, 232, 61, 203, 103, 109, 135, 109, 
103, 135
})]
public XQueryParserPE (string queryVersion){
inlineFunctionStack = new java.util.Stack();
this.queryVersion = queryVersion;
// Only XQUERY30 and XQUERY31 turn on extra syntax here, and any other version string leaves both
// flags untouched.
if (java.lang.String.instancehelper_equals(queryVersion, XQUERY30))
allowXPath30Syntax = true;
// Version 3.1 includes 3.0 syntax, so both flags are set.
if (java.lang.String.instancehelper_equals(queryVersion, XQUERY31))
{
allowXPath30Syntax = true;
allowXPath31Syntax = true;
}
}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[LineNumberTable(47)]
public override net.sf.saxon.query.XQueryParser newParser(){
// Only the version is carried over, so the new parser starts with its own empty inline function
// stack.
return new XQueryParserPE(queryVersion);
}
public override int getPermittedFunctions(){
int i;
// The mask is built by OR-ing bits, so 3.0 gives 1 | 16 = 17 and 3.1 gives 1 | 16 | 128 = 145. Any
// other version gives 1.
i = 1;
if (allowXPath30Syntax)
i = i | 16;
if (allowXPath31Syntax)
i = i | 128;
return i;
}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[LineNumberTable(new byte[] {
 16, 114, 105, 114, 137
})]
protected internal override bool isReservedInQuery(string uri){
// The versions are tested newest first, and a version matching neither falls back to the base
// class rule.
if (java.lang.String.instancehelper_equals(queryVersion, XQUERY31))
return net.sf.saxon.lib.NamespaceConstant.isReservedInQuery31(uri);
if (java.lang.String.instancehelper_equals(queryVersion, XQUERY30))
return net.sf.saxon.lib.NamespaceConstant.isReservedInQuery30(uri);
return base.isReservedInQuery(uri);
}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[Throws(new string[] {
 "net.sf.saxon.trans.XPathException"
})]
[LineNumberTable(new byte[] {
 35, 102, 102
})]
protected internal override net.sf.saxon.expr.Expression parseNamedFunctionReference(){
// The version check runs before the feature check, and only after both does parsing move to
// XPathParserPE.
checkLanguageVersion30();
checkHofFeature();
return XPathParserPE.parseNamedFunctionReference(this);
}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[Throws(new string[] {
 "net.sf.saxon.trans.XPathException"
})]
[LineNumberTable(new byte[] {
 50, 102, 102
})]
protected internal override net.sf.saxon.type.ItemType parseFunctionItemType(){
checkLanguageVersion30();
checkHofFeature();
return XPathParserPE.parseFunctionItemType(this);
}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[Throws(new string[] {
 "net.sf.saxon.trans.XPathException"
})]
[LineNumberTable(new byte[] {
 62, 114, 102, 108, 108, 102, 162
})]
public override net.sf.saxon.expr.Expression parseFunctionArgument(){
// A QMARK token followed by COMMA or RPAR marks an argument placeholder; null stands for it, and the caller
// treats it as a place for partial application.
if (t.currentToken == net.sf.saxon.expr.parser.Token.QMARK)
{
// This check runs as soon as a ? starts an argument, even if the ? turns out not to be a
// placeholder.
checkLanguageVersion30();
// The next token is looked at without consuming it, so in the other case the base parser still
// sees the ? as the current token.
int following = t.peekAhead();
if (following == net.sf.saxon.expr.parser.Token.COMMA || following == net.sf.saxon.expr.parser.Token.RPAR)
{
// The ? is consumed so the caller's current token is the COMMA or RPAR that ends the argument.
nextToken();
return null;
}
}
return base.parseFunctionArgument();
}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[Signature("(Lnet/sf/saxon/expr/Expression;Ljava/util/ArrayList<Lnet/sf/saxon/expr/Expression;>;Lnet/sf/saxon/z/IntSet;)Lnet/sf/saxon/expr/Expression;")]
[LineNumberTable(new byte[] {
 75, 108, 104, 105, 114
})]
protected internal override net.sf.saxon.expr.Expression createDynamicCurriedFunction(net.sf.saxon.expr.Expression functionItem, java.util.ArrayList args, net.sf.saxon.z.IntSet placeMarkers){
net.sf.saxon.expr.Expression[] argumentArray;
net.sf.saxon.expr.Expression expression;
// The array is sized to the list, so toArray fills it in place. For example, a call f(1, ?) gives
// two entries with the placeholder as null.
argumentArray = new net.sf.saxon.expr.Expression[args.size()];
args.toArray(argumentArray);
expression = XPathParserPE.curryFunction(functionItem, argumentArray, placeMarkers);
// The location is taken from the token current when currying finishes, not from where the call
// began.
setLocation(expression, t.currentTokenStartOffset);
return expression;
}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[Throws(new string[] {
 "net.sf.saxon.trans.XPathException"
})]
[Signature("(Ljava/util/List<Lnet/sf/saxon/query/Annotation;>;)Lnet/sf/saxon/expr/Expression;")]
[LineNumberTable(new byte[] {
 94, 102, 102
})]
protected internal override net.sf.saxon.expr.Expression parseInlineFunction(java.util.List annotations){
checkLanguageVersion30();
checkHofFeature();
return XPathParserPE.parseInlineFunction(this, inlineFunctionStack, annotations);
}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[Throws(new string[] {
 "net.sf.saxon.trans.XPathException"
})]
[LineNumberTable(new byte[] {
 115, 102
})]
protected internal override net.sf.saxon.expr.Expression makeCurriedFunction(int offset, net.sf.saxon.om.StructuredQName name, net.sf.saxon.expr.Expression[] args, net.sf.saxon.z.IntSet placeMarkers){
// Unlike the other higher-order entry points, only the feature check runs here before delegating,
// and the static context env is passed along too.
checkHofFeature();
return XPathParserPE.makeCurriedFunction(this, env, offset, name, args, placeMarkers);
}
[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
[LineNumberTable(new byte[] {
 160, 65, 104, 99, 162
})]
protected internal override net.sf.saxon.expr.LocalBinding findRangeVariable(net.sf.saxon.om.StructuredQName qName){
net.sf.saxon.expr.LocalBinding localBinding;
// The ordinary scopes are searched first, so a variable bound inside the current function hides a
// same-named one in an enclosing inline function.
localBinding = base.findRangeVariable(qName);
if (localBinding != null)
return localBinding;
// The outer scopes recorded on the inline function stack are searched only after the local lookup
// returns null.
return XPathParserPE.findOuterRangeVariable(qName, inlineFunctionStack, env);
}
}
}
