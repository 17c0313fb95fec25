/*
 * A pass-through receiver stage that holds a shared ValidationContext and delegates the constraint
 * checker and start-tag buffer to it, so setValidationContext must come before those accessors.
 * reportValidationError adds location, error code, path and context path to a failure, gives it to
 * the invalidity handler, counts it, and may stop validation or add a comment to the output.
 * reportIfInvalid turns the recorded errors into one ValidationException, unless the pipeline
 * recovers from validation errors.
 */
namespace com.weldelia.ee.validate
{

public class ValidatingFilter : net.sf.saxon.@event.ProxyReceiver
{
private ValidationContext validationContext;
/// <summary>
/// Starts false; this class only initialises it.
/// </summary>
protected internal bool locallyInvalid;

public ValidatingFilter(net.sf.saxon.@event.Receiver next) : base(next)
{
locallyInvalid = false;
}

public virtual void setValidationContext(ValidationContext validationContext) {
this.validationContext = validationContext;
}

public virtual ValidationContext getValidationContext() {
return validationContext;
}

public virtual void setConstraintChecker(ConstraintChecker checker) {
validationContext.setConstraintChecker(checker);
}

protected internal virtual ConstraintChecker getConstraintChecker() {
return validationContext.getConstraintChecker();
}

public virtual void setStartTagBuffer(StartTagBufferEE startTag) {
validationContext.setStartTagBuffer(startTag);
}

public virtual StartTagBufferEE getStartTagBuffer() {
return validationContext.getStartTagBuffer();
}

public override bool usesTypeAnnotations() {
return false;
}

public override void append(net.sf.saxon.om.Item item, net.sf.saxon.expr.parser.Location locationId, int copyNamespaces) {
// Splits the item into separate events so that each one goes through this filter's event methods.
decompose(item, locationId, copyNamespaces);
}

protected internal virtual void reportValidationError(net.sf.saxon.type.ValidationFailure err, bool issueComment, net.sf.saxon.expr.parser.Location locationId) {
// A failure that was already reported is skipped, so it is never delivered or counted twice.
if (err.hasBeenReported()) {
return;
}

net.sf.saxon.@event.PipelineConfiguration pipe = getPipelineConfiguration();
// An unknown location falls back to the place where validation began.
if (net.sf.saxon.expr.parser.ExplicitLocation.isUnknown(locationId)) {
err.setSourceLocator(validationContext.getInitiatingLocation());
}
else
{
err.setSourceLocator(locationId);
}

// A failure with no code of its own takes the context's code, which may itself be null.
if (err.getErrorCodeQName() == null) {
err.setErrorCode(validationContext.getErrorCode());
}

// With a path maintainer in the pipeline, the error gets a structured absolute path, extended by
// the attribute name for attribute locations. Without one, attribute errors get a text prefix in
// the message instead, such as "At item/@id: ".
net.sf.saxon.@event.PathMaintainer pm = pipe.getComponent(ikvm.@internal.ClassLiteral<net.sf.saxon.@event.PathMaintainer>.Value.getName());
if (pm != null) {
net.sf.saxon.om.AbsolutePath path = pm.getAbsolutePath();
if (locationId is net.sf.saxon.tree.AttributeLocation) {
net.sf.saxon.om.FingerprintedQName qName = new net.sf.saxon.om.FingerprintedQName(((net.sf.saxon.tree.AttributeLocation)locationId).getAttributeName(), getNamePool());
path.appendAttributeName(qName);
}

err.setPath(path);
}
else
{
if (locationId is net.sf.saxon.tree.AttributeLocation) {
string attributePath = new java.lang.StringBuilder().append("@").append(((net.sf.saxon.tree.AttributeLocation)locationId).getAttributeName().getDisplayName()).toString();
net.sf.saxon.om.StructuredQName elementName = ((net.sf.saxon.tree.AttributeLocation)locationId).getElementName();
if (elementName != null) {
attributePath = new java.lang.StringBuilder().append(elementName.getDisplayName()).append("/").append(attributePath).toString();
}

string assertMessage = new java.lang.StringBuilder().append("At ").append(attributePath).append(": ").append(err.getMessage()).toString();
err.setMessage(assertMessage);
}
}

net.sf.saxon.expr.XPathContext c = pipe.getXPathContext();
// Walks up the caller chain to the nearest context whose context item is a node and records that
// node's path. Contexts holding non-node items are skipped.
while (c != null) {
net.sf.saxon.om.Item contextItem = c.getContextItem();
if (contextItem is net.sf.saxon.om.NodeInfo) {
err.setContextPath(net.sf.saxon.tree.util.Navigator.getAbsolutePath((net.sf.saxon.om.NodeInfo)contextItem));
break;
}
else
{
c = c.getCaller();
}
}

net.sf.saxon.lib.InvalidityHandler handler = validationContext.getInvalidityHandler();
if (handler == null) {
// With no handler set, failures go to the pipeline's error listener.
handler = new net.sf.saxon.lib.InvalidityHandlerWrappingErrorListener(pipe.getErrorListener());
}

handler.reportInvalidity(err);
err.setHasBeenReported(true);
AssertionTreeBuilder builder = validationContext.getAssertionTreeBuilder();
if (builder != null) {
builder.markAncestorNodesUntyped();
}

// Counting happens after delivery, so the failure that reaches the limit is still reported before
// validation stops. With a limit of 1, the first error ends validation.
if (validationContext.incrementErrorCount(err)) {
throw new net.sf.saxon.trans.XPathException("Validation terminated - too many errors");
}

// A comment is added only when the caller asks for it and the parse options enable it.
if (issueComment && pipe.getParseOptions().isAddCommentsAfterValidationErrors()) {
comment(new java.lang.StringBuilder().append("\nVALIDATION ERROR: ").append(err.getMessage()).append('\n').toString(), locationId, 0);
}
}

/// <summary>
/// Does nothing when no errors were counted or when the pipeline recovers from them. Otherwise it
/// throws one exception whose message gives the error count, spelled out in words when there is
/// more than one, followed by the first failure's message.
/// </summary>
protected internal virtual void reportIfInvalid() {
if (validationContext != null && validationContext.getErrorCount() > 0 && !getPipelineConfiguration().isRecoverFromValidationErrors()) {
string message;
if (validationContext.getErrorCount() == 1) {
message = "One validation error was reported: ";
}
else
{
message = new java.lang.StringBuilder().append(new net.sf.saxon.expr.number.Numberer_en().toWords((long)validationContext.getErrorCount())).append(" validation errors were reported. First error: ").toString();
}

message = new java.lang.StringBuilder().append(message).append(validationContext.getFirstFailure().getMessage()).toString();
net.sf.saxon.type.ValidationFailure err = new net.sf.saxon.type.ValidationFailure(message);
string errorCode = validationContext.getFirstFailure().getErrorCode();
// The first failure's code wins unless it is null or starts with "FO". Next comes the context's
// code, then a host-language default: 50 gives XTTE1510, 51 gives XQDY0027, and any other host
// leaves the code unset.
if (errorCode != null && !java.lang.String.instancehelper_startsWith(errorCode, "FO")) {
err.setErrorCode(errorCode);
}
else
{
if (validationContext.getErrorCode() != null) {
err.setErrorCode(validationContext.getErrorCode());
}
else
{
int host = getPipelineConfiguration().getHostLanguage();
if (host == 50) {
err.setErrorCode("XTTE1510");
}
else
{
if (host == 51) {
err.setErrorCode("XQDY0027");
}
}

}

}

net.sf.saxon.type.ValidationException de = err.makeException();
// Attaches whatever the invalidity handler returns when reporting ends.
de.setErrorObject(validationContext.getValidationErrorObject());
throw de;
}

}
}
}
