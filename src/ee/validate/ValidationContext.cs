/*
 * Holds the state shared by one validation run: conversion rules copied from the given rules, plus
 * parameters, controller, invalidity handler, constraint checker, start-tag buffer, xsi:type and
 * the error count. The handler gets startReporting when validation starts and endReporting when
 * the error object is requested, and it is dropped if starting fails. incrementErrorCount keeps
 * the first failure and signals when the limit is reached; the filter uses this to stop early and
 * to build its final summary.
 */
namespace com.weldelia.ee.validate
{

public class ValidationContext : net.sf.saxon.lib.ConversionRules
{
private net.sf.saxon.type.ValidationParams validationParams;
private net.sf.saxon.Controller controller;
private net.sf.saxon.lib.InvalidityHandler invalidityHandler;
private net.sf.saxon.type.SchemaType xsiType;
private StartTagBufferEE startTagBuffer;
private ConstraintChecker constraintChecker;
private string errorCode;
private int errorCount;
private int errorLimit;
private net.sf.saxon.expr.parser.Location initiatingLocation;
private net.sf.saxon.type.ValidationFailure firstFailure;
private AssertionTreeBuilder assertionTreeBuilder;

public ValidationContext(net.sf.saxon.lib.ConversionRules rules) : base()
{
errorCount = 0;
// Effectively unlimited by default, so the limit is only reached after int.MaxValue errors.
errorLimit = int.MaxValue;
firstFailure = null;
assertionTreeBuilder = null;
// Copies the given rules into this object, so the context also serves as the conversion rules for
// validation.
rules.copyTo(this);
}

public virtual void setInitiatingLocation(net.sf.saxon.expr.parser.Location initiatingLocation) {
this.initiatingLocation = initiatingLocation;
}

public virtual void setErrorLimit(int limit) {
errorLimit = limit;
}

public virtual void setController(net.sf.saxon.Controller controller) {
this.controller = controller;
}

public virtual void setValidationParams(net.sf.saxon.type.ValidationParams validationParams) {
this.validationParams = validationParams;
}

public virtual void setConstraintChecker(ConstraintChecker checker) {
constraintChecker = checker;
}

public virtual void setErrorCode(string errorCode) {
this.errorCode = errorCode;
}

public virtual void setStartTagBuffer(StartTagBufferEE startTag) {
startTagBuffer = startTag;
}

/// <summary>
/// A handler that fails to start is discarded, so later failures go to the pipeline's error
/// listener instead.
/// </summary>
public virtual void startValidation(string systemId) {
if (invalidityHandler != null) {
try {
invalidityHandler.startReporting(systemId);
}
catch (net.sf.saxon.trans.XPathException) {
invalidityHandler = null;
}
}
}

public virtual net.sf.saxon.Controller getController() {
return controller;
}

public virtual void setInvalidityHandler(net.sf.saxon.lib.InvalidityHandler invalidityHandler) {
this.invalidityHandler = invalidityHandler;
}

public virtual void setAssertionTreeBuilder(AssertionTreeBuilder assertionTreeBuilder) {
this.assertionTreeBuilder = assertionTreeBuilder;
}

public virtual net.sf.saxon.type.ValidationParams getValidationParams() {
return validationParams;
}

public virtual bool hasValidationParams() {
// True only when parameters are present and not empty.
return validationParams != null && !validationParams.isEmpty() ? true : false;
}

protected internal virtual ConstraintChecker getConstraintChecker() {
return constraintChecker;
}

public virtual StartTagBufferEE getStartTagBuffer() {
return startTagBuffer;
}

public virtual net.sf.saxon.expr.parser.Location getInitiatingLocation() {
return initiatingLocation;
}

protected internal virtual string getErrorCode() {
return errorCode;
}

public virtual net.sf.saxon.lib.InvalidityHandler getInvalidityHandler() {
return invalidityHandler;
}

public virtual AssertionTreeBuilder getAssertionTreeBuilder() {
return assertionTreeBuilder;
}

/// <summary>
/// Returns true once the count reaches the limit; with a limit of 3, the third call returns true.
/// Only the first failure is kept.
/// </summary>
public virtual bool incrementErrorCount(net.sf.saxon.type.ValidationFailure failure) {
if (firstFailure == null) {
firstFailure = failure;
}

errorCount = errorCount + 1;
return errorCount >= errorLimit;
}

public virtual int getErrorCount() {
return errorCount;
}

public virtual net.sf.saxon.type.ValidationFailure getFirstFailure() {
return firstFailure;
}

/// <summary>
/// Returns the handler's endReporting result, an empty sequence if that call throws, or null when
/// there is no handler.
/// </summary>
public virtual net.sf.saxon.om.Sequence getValidationErrorObject() {
if (invalidityHandler != null) {
try {
return invalidityHandler.endReporting();
}
catch (net.sf.saxon.trans.XPathException) {
}

return net.sf.saxon.value.EmptySequence.getInstance();
}

return null;
}

public virtual net.sf.saxon.type.SchemaType getXSIType() {
return xsiType;
}

public virtual void setXSIType(net.sf.saxon.type.SchemaType xsiType) {
this.xsiType = xsiType;
}
}
}
