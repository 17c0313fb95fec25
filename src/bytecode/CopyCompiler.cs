/*
 * Generates JVM bytecode for a Saxon Copy instruction in push mode, writing the copied item to the
 * current Receiver. compileToPush evaluates the select expression into an Item local and, when the
 * select may be empty, skips everything if that item is null. It then picks a per-kind helper from
 * the static item type; when that type is too broad, it emits a runtime instanceof test and a
 * switch on the node kind instead. Element and document copies that do not preserve types send
 * their output through a validator: they register a new receiver entry before their content and
 * pop it afterwards. A copy with a select attribute likewise brackets its content between
 * pushNewContext and popContext, so the content sees the selected node as its context item.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using com.weldelia.bytecode.util;
using com.weldelia.functions;
using com.weldelia.schema;
using com.weldelia.updates;
using ikvm.@internal;
using ikvm.runtime;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.serialize;
using net.sf.saxon.style;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;
using org.objectweb.asm.commons;

#pragma warning disable 108,219,626

namespace com.weldelia.bytecode
{
	/// <summary>
	/// Push-mode compiler for Copy expressions; state passes between the helpers only through the
	/// CompilerService argument and the local slot holding the selected item, and this class
	/// declares no fields.
	/// </summary>
	public class CopyCompiler : ToPushCompiler
	{
		/// <summary>
		/// Static, non-inlined entry that forwards to the private compileCopyDocument, so code
		/// elsewhere in the assembly can reach it with an explicit CopyCompiler instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DispatchCopyDocument(global::com.weldelia.bytecode.CopyCompiler copyCompiler, com.weldelia.bytecode.util.CompilerService compiler, global::net.sf.saxon.expr.instruct.Copy expression, int sourceVar)
		{
            copyCompiler.compileCopyDocument(compiler, expression, sourceVar);
		}

		/// <summary>
		/// Static, non-inlined entry that forwards to the private compileCopyElement in the same
		/// way as DispatchCopyDocument.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void DispatchCopyElement(global::com.weldelia.bytecode.CopyCompiler copyCompiler, com.weldelia.bytecode.util.CompilerService compiler, global::net.sf.saxon.expr.instruct.Copy expression, int sourceVar)
		{
            copyCompiler.compileCopyElement(compiler, expression, sourceVar);
		}

		/// <summary>
		/// Emits code that writes one attribute through receiver.attribute(name, type, value,
		/// locationId, 0). The receiver and the NodeName built from the selected node are pushed
		/// first and stay underneath everything else until that call. With a declared schema type,
		/// the value is validated against it at run time; otherwise the type is the source node's
		/// own annotation when preserveTypes is true, or xs:untypedAtomic when it is false.
		/// </summary>
		protected internal static void compileCopyAttribute(global::com.weldelia.bytecode.util.CompilerService compiler, global::net.sf.saxon.expr.instruct.ValidatingInstruction expression, int selectedItemVar, bool preserveTypes)
		{
			int flags = preserveTypes ? 1 : 0;
			global::com.weldelia.bytecode.util.Generator gen = 
					compiler.getCurrentGenerator();
			global::com.weldelia.bytecode.util.GeneratedMethodInfo meth = compiler.getCurrentMethod();
			// The name is kept in a local as well as on the stack, because
			// generateAttributeValidationPushCode is handed this slot index rather than the stack
			// copy.
			int localNameVar = meth.allocateLocal(ClassLiteral<global::net.sf.saxon.om.NodeName>.Value);
			global::com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "Copy_Attribute");
			compiler.generateGetReceiver();
			gen.newInstance(ClassLiteral<global::net.sf.saxon.om.NameOfNode>.Value);
			gen.dup();
			gen.loadLocal(selectedItemVar);
			// The local is declared as Item, so the constructor needs a cast to NodeInfo; a
			// non-node item would fail this cast at run time.
			gen.checkClass(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value);
			gen.invokeConstructor(ClassLiteral<global::net.sf.saxon.om.NameOfNode>.Value, new java.lang.Class[1]{ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value});
			// Storing and then reloading leaves one copy of the name in localNameVar and one on
			// the stack for the final attribute call.
			gen.storeLocal(localNameVar);
			gen.loadLocal(localNameVar);
			global::net.sf.saxon.type.SchemaType type = expression.getSchemaType();
			if (type != null)
			{
				if (type.isSimpleType())
				{
					global::com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "Copy_Attribute_withType");
					// A copied attribute has no parent element to supply namespace bindings, so a
					// namespace-sensitive type is rejected with XTTE1545; the choice is made while
					// compiling, since the type is already known here.
					if (((global::net.sf.saxon.type.SimpleType)type).isNamespaceSensitive())
					{
						global::com.weldelia.bytecode.ExpressionCompiler.throwXPathException(compiler, "Cannot create a parentless attribute whose type is namespace-sensitive (such as xs:QName)", "XTTE1545", expression, true);
					}
					else
					{
						// The stack before validateContent is: receiver, name, type, string value,
						// DummyNamespaceResolver, conversion rules. The call consumes the last
						// four and leaves a ValidationFailure or null.
						global::com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, type);
						gen.loadLocal(selectedItemVar);
						gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.om.Item>.Value, "getStringValueCS", new java.lang.Class[0]);
						global::com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, global::net.sf.saxon.expr.instruct.DummyNamespaceResolver.getInstance());
						global::com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration().getConversionRules());
						gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.type.SimpleType>.Value, "validateContent", new java.lang.Class[3]{ClassLiteral<java.lang.CharSequence>.Value, ClassLiteral<global::net.sf.saxon.om.NamespaceResolver>.Value, ClassLiteral<global::net.sf.saxon.lib.ConversionRules>.Value});
						LabelInfo labelOK = meth.newLabel("validationOk");
						// The result is duplicated so that ifNull can test one copy; on success,
						// the remaining null is discarded at validationOk.
						gen.dup();
						gen.ifNull(labelOK.label());
						// getMessage, then push and swap, put the fixed prefix below the failure
						// message, so the concatenation yields the prefix followed by the message.
						gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.type.ValidationFailure>.Value, "getMessage", new java.lang.Class[0]);
						gen.push("Attribute being copied does not match the required type. ");
						gen.swap();
						gen.concatenateStrings(2);
						gen.newInstance(ClassLiteral<global::net.sf.saxon.type.ValidationException>.Value);
						// Trace: the stack [msg, exc] becomes [msg, exc, msg, exc] after dup2 and
						// [msg, exc, exc, msg] after swap. The constructor consumes the top two,
						// and the remaining exc is thrown.
						gen.dup2();
						gen.swap();
						gen.invokeConstructor(ClassLiteral<global::net.sf.saxon.type.ValidationException>.Value, new java.lang.Class[1]{ClassLiteral<string>.Value});
						gen.throwException();
						meth.placeLabel(labelOK);
						// Drops the null validation result, leaving the receiver and the name for
						// the attribute call.
						gen.pop();
						// The type and the string value are pushed again, because validateContent
						// consumed the first copies.
						global::com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, type);
						gen.loadLocal(selectedItemVar);
						gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.om.Item>.Value, "getStringValueCS", new java.lang.Class[0]);
						gen.push(expression.getLocationId());
						gen.push(0);
						gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.@event.Receiver>.Value, "attribute", new java.lang.Class[5]{ClassLiteral<global::net.sf.saxon.om.NodeName>.Value, ClassLiteral<global::net.sf.saxon.type.SimpleType>.Value, ClassLiteral<java.lang.CharSequence>.Value, java.lang.Integer.TYPE, java.lang.Integer.TYPE});
					}
				}
				else
				{
					// Any declared type that is not simple ends here with XTTE1535.
					global::com.weldelia.bytecode.ExpressionCompiler.throwXPathException(compiler, "Cannot validate an attribute against a complex type", "XTTE1535", expression, true);
				}
				// Both schema-type branches return here, so the preserveTypes handling below
				// applies only when no type was declared.
				return;
			}
			// With preserveTypes, the source attribute's own type annotation is kept, but only
			// after checking that it is not namespace-sensitive.
			if (flags != 0)
			{
				gen.loadLocal(selectedItemVar);
				gen.checkClass(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value);
				gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value, "getSchemaType", new java.lang.Class[0]);
				gen.dup();
				LabelInfo labelNotSensitive = meth.newLabel("notSensitive");
				// An annotation equal to UNTYPED_ATOMIC skips the sensitivity check. Each test
				// consumes a duplicate, so the original type stays on the stack for the attribute
				// call.
				gen.getStaticField(ClassLiteral<global::net.sf.saxon.type.BuiltInAtomicType>.Value, "UNTYPED_ATOMIC", ClassLiteral<global::net.sf.saxon.type.BuiltInAtomicType>.Value);
				gen.invokeInstanceMethod(ClassLiteral<object>.Value, "equals", new java.lang.Class[1]{ClassLiteral<object>.Value});
				gen.ifTrue(labelNotSensitive);
				gen.dup();
				gen.checkClass(ClassLiteral<global::net.sf.saxon.type.SimpleType>.Value);
				gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.type.SimpleType>.Value, "isNamespaceSensitive", new java.lang.Class[0]);
				gen.ifFalse(labelNotSensitive);
				// Host language code 50 selects XTTE0950; any other value selects XQTY0086.
				global::com.weldelia.bytecode.ExpressionCompiler.throwXPathException(compiler, "Cannot preserve type annotation when copying an attribute with namespace-sensitive content", expression.getHostLanguage() != 50 ? "XQTY0086" : "XTTE0950", expression, true);
				meth.placeLabel(labelNotSensitive);
				// The cast makes the remaining value match the SimpleType parameter of
				// Receiver.attribute.
				gen.checkClass(ClassLiteral<global::net.sf.saxon.type.SimpleType>.Value);
			}
			else
			{
				// Without preserveTypes, the attribute is always written as xs:untypedAtomic,
				// whatever the source node's annotation was.
				gen.getStaticField(ClassLiteral<global::net.sf.saxon.type.BuiltInAtomicType>.Value, "UNTYPED_ATOMIC", ClassLiteral<global::net.sf.saxon.type.BuiltInAtomicType>.Value);
			}
			gen.loadLocal(selectedItemVar);
			gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.om.Item>.Value, "getStringValueCS", new java.lang.Class[0]);
			// Whatever this emits runs after the value is on the stack and before the location
			// arguments; it receives -1 and the name local, not the stack copy of the name.
			global::com.weldelia.bytecode.FixedAttributeCompiler.generateAttributeValidationPushCode(compiler, expression, -1, localNameVar);
			gen.push(expression.getLocationId());
			gen.push(0);
			gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.@event.Receiver>.Value, "attribute", new java.lang.Class[5]{ClassLiteral<global::net.sf.saxon.om.NodeName>.Value, ClassLiteral<global::net.sf.saxon.type.SimpleType>.Value, ClassLiteral<java.lang.CharSequence>.Value, java.lang.Integer.TYPE, java.lang.Integer.TYPE});
		}

		/// <summary>
		/// Emits receiver.characters with the text node's string value, the location id and 0.
		/// </summary>
		protected internal static void compileCopyText(global::com.weldelia.bytecode.util.CompilerService compiler, global::net.sf.saxon.expr.Expression expression, int selectedItemVar)
		{
			global::com.weldelia.bytecode.util.Generator gen = 
					compiler.getCurrentGenerator();
			global::com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "Copy - Text");
			compiler.generateGetReceiver();
			gen.loadLocal(selectedItemVar);
			gen.checkClass(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value);
			gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value, "getStringValueCS", new java.lang.Class[0]);
			gen.push(expression.getLocationId());
			gen.push(0);
			gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.@event.Receiver>.Value, "characters", new java.lang.Class[3]{ClassLiteral<java.lang.CharSequence>.Value, java.lang.Integer.TYPE, java.lang.Integer.TYPE});
		}

		/// <summary>
		/// Same shape as compileCopyText, but ends with receiver.comment, so the comment's string
		/// value becomes the new comment's content.
		/// </summary>
		protected internal static void compileCopyComment(global::com.weldelia.bytecode.util.CompilerService compiler, global::net.sf.saxon.expr.Expression expression, int selectedItemVar)
		{
			global::com.weldelia.bytecode.util.Generator gen = 
					compiler.getCurrentGenerator();
			global::com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "Copy - Comment");
			compiler.generateGetReceiver();
			gen.loadLocal(selectedItemVar);
			gen.checkClass(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value);
			gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value, "getStringValueCS", new java.lang.Class[0]);
			gen.push(expression.getLocationId());
			gen.push(0);
			gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.@event.Receiver>.Value, "comment", new java.lang.Class[3]{ClassLiteral<java.lang.CharSequence>.Value, java.lang.Integer.TYPE, java.lang.Integer.TYPE});
		}

		/// <summary>
		/// Passes the node's display name as the target and its string value as the data, so the
		/// node local is loaded and cast twice.
		/// </summary>
		protected internal static void compileCopyProcessingInstruction(global::com.weldelia.bytecode.util.CompilerService compiler, global::net.sf.saxon.expr.Expression expression, int selectedItemVar)
		{
			global::com.weldelia.bytecode.util.Generator gen = 
					compiler.getCurrentGenerator();
			global::com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "Copy - PI");
			compiler.generateGetReceiver();
			gen.loadLocal(selectedItemVar);
			gen.checkClass(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value);
			gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value, "getDisplayName", new java.lang.Class[0]);
			gen.loadLocal(selectedItemVar);
			gen.checkClass(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value);
			gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value, "getStringValueCS", new java.lang.Class[0]);
			gen.push(expression.getLocationId());
			gen.push(0);
			gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.@event.Receiver>.Value, "processingInstruction", new java.lang.Class[4]{ClassLiteral<string>.Value, ClassLiteral<java.lang.CharSequence>.Value, java.lang.Integer.TYPE, java.lang.Integer.TYPE});
		}

		/// <summary>
		/// Here the node does the copying itself. The node is pushed before the receiver so that it
		/// is the call target, and copy receives 0 and then the location id, the reverse of the
		/// order the other helpers push their int arguments.
		/// </summary>
		protected internal static void compileCopyNamespace(global::com.weldelia.bytecode.util.CompilerService compiler, global::net.sf.saxon.expr.Expression expression, int selectedItemVar)
		{
			global::com.weldelia.bytecode.util.Generator gen = 
					compiler.getCurrentGenerator();
			global::com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "Copy - Namespace");
			gen.loadLocal(selectedItemVar);
			gen.checkClass(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value);
			compiler.generateGetReceiver();
			gen.push(0);
			gen.push(expression.getLocationId());
			gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value, "copy", new java.lang.Class[3]{ClassLiteral<global::net.sf.saxon.@event.Receiver>.Value, java.lang.Integer.TYPE, java.lang.Integer.TYPE});
		}

		/// <summary>
		/// Emits startElement, then the namespaces, the compiled content and endElement for a
		/// copied element. When types are not preserved, the output first goes through either a
		/// type stripper or a validator built for the requested validation action. The
		/// popReceiverInfo at the end runs for both of those routes, so it must stay paired with
		/// this setup.
		/// </summary>
		private void compileCopyElement(global::com.weldelia.bytecode.util.CompilerService compiler, global::net.sf.saxon.expr.instruct.Copy expression, int sourceVarNr)
		{
			global::com.weldelia.bytecode.util.Generator gen = 
					compiler.getCurrentGenerator();
			global::com.weldelia.bytecode.util.GeneratedMethodInfo meth = compiler.getCurrentMethod();
			global::com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "Copy - Element");
			global::net.sf.saxon.expr.Expression content = expression.getContentExpression();
			int locationId = expression.getLocationId();
			int process = expression.isInheritNamespaces() ? 0 : 128;
			int needOldNameVar = expression.isCopyNamespaces() && expression.isPreservingTypes() ? 0 : 1;
			int oldNameVar = needOldNameVar == 0 ? -1 : gen.newLocal(ClassLiteral<global::net.sf.saxon.om.NodeName>.Value);
			if (needOldNameVar != 0)
			{
				gen.newInstance(ClassLiteral<global::net.sf.saxon.om.NameOfNode>.Value);
				gen.dup();
				gen.loadLocal(sourceVarNr);
				gen.checkClass(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value);
				gen.invokeConstructor(ClassLiteral<global::net.sf.saxon.om.NameOfNode>.Value, new java.lang.Class[1]{ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value});
				gen.storeLocal(oldNameVar);
			}
			if (!expression.isPreservingTypes())
			{
				// Validation action 4 takes the type-stripper route; any other value builds an
				// element validator.
				if (expression.getValidationAction() == 4)
				{
					global::com.weldelia.bytecode.ElementCreatorCompiler.addTypeStripper(compiler);
				}
				else
				{
					// The stack built for Configuration.getElementValidator is: the configuration,
					// the receiver, ParseOptions carrying the validation mode, the optional
					// top-level type and the source's name, and then the location id.
					compiler.generateGetContext();
					gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.expr.XPathContext>.Value, "getConfiguration", new java.lang.Class[0]);
					compiler.generateGetReceiver();
					gen.invokeDefaultConstructor(ClassLiteral<global::net.sf.saxon.lib.ParseOptions>.Value);
					gen.dup();
					gen.push(expression.getValidationAction());
					gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.lib.ParseOptions>.Value, "setSchemaValidationMode", new java.lang.Class[1]{java.lang.Integer.TYPE});
					if (expression.getSchemaType() != null)
					{
						gen.dup();
						global::com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, expression.getSchemaType());
						gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.lib.ParseOptions>.Value, "setTopLevelType", new java.lang.Class[1]{ClassLiteral<global::net.sf.saxon.type.SchemaType>.Value});
					}
					// Each setter call consumes the ParseOptions reference, so it is duplicated
					// first to keep one for getElementValidator.
					gen.dup();
					gen.newInstance(ClassLiteral<global::net.sf.saxon.om.NameOfNode>.Value);
					gen.dup();
					gen.loadLocal(sourceVarNr);
					gen.checkClass(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value);
					gen.invokeConstructor(ClassLiteral<global::net.sf.saxon.om.NameOfNode>.Value, new java.lang.Class[1]{ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value});
					gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.lib.ParseOptions>.Value, "setTopLevelElement", new java.lang.Class[1]{ClassLiteral<global::net.sf.saxon.om.NodeName>.Value});
					gen.push(expression.getLocationId());
					gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.Configuration>.Value, "getElementValidator", new java.lang.Class[3]{ClassLiteral<global::net.sf.saxon.@event.SequenceReceiver>.Value, ClassLiteral<global::net.sf.saxon.lib.ParseOptions>.Value, java.lang.Integer.TYPE});
					// validatorVar exists only so the validator can be compared with the current
					// receiver; it is released once the new receiver entry is registered.
					int validatorVar = meth.allocateLocal(ClassLiteral<global::net.sf.saxon.@event.Receiver>.Value);
					gen.storeLocal(validatorVar);
					gen.loadLocal(validatorVar);
					compiler.generateGetReceiver();
					LabelInfo sameReceiver = meth.newLabel("sameReceiver");
					LabelInfo doneReceiver = meth.newLabel("doneReceiver");
					// If the validator is the current receiver itself, that receiver is reused;
					// otherwise the validator is wrapped in a TreeReceiver. Either value is left
					// on the stack for pushNewReceiverInfo.
					gen.ifSameObject(sameReceiver);
					gen.newInstance(org.objectweb.asm.Type.getType(ClassLiteral<global::net.sf.saxon.@event.TreeReceiver>.Value));
					gen.dup();
					gen.loadLocal(validatorVar);
					gen.invokeConstructor(ClassLiteral<global::net.sf.saxon.@event.TreeReceiver>.Value, new java.lang.Class[1]{ClassLiteral<global::net.sf.saxon.@event.Receiver>.Value});
					gen.goTo(doneReceiver);
					meth.placeLabel(sameReceiver);
					compiler.generateGetReceiver();
					meth.placeLabel(doneReceiver);
					// Registers the value on the stack as the receiver entry for the code that
					// follows; popReceiverInfo at the end of this method removes it.
					compiler.pushNewReceiverInfo(gen);
					meth.releaseLocal(validatorVar);
				}
			}
			// Only a receiver whose system id is null gets the source's base URI; an existing
			// system id is left unchanged.
			LabelInfo notNull = meth.newLabel("nonNullSystemId");
			compiler.generateGetReceiver();
			gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.@event.Receiver>.Value, "getSystemId", new java.lang.Class[0]);
			gen.ifNonNull(notNull.label());
			compiler.generateGetReceiver();
			gen.loadLocal(sourceVarNr);
			gen.checkClass(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value);
			gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value, "getBaseURI", new java.lang.Class[0]);
			gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.@event.Receiver>.Value, "setSystemId", new java.lang.Class[1]{ClassLiteral<string>.Value});
			meth.placeLabel(notNull);
			compiler.generateGetReceiver();
			gen.newInstance(ClassLiteral<global::net.sf.saxon.om.NameOfNode>.Value);
			gen.dup();
			gen.loadLocal(sourceVarNr);
			gen.checkClass(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value);
			gen.invokeConstructor(ClassLiteral<global::net.sf.saxon.om.NameOfNode>.Value, new java.lang.Class[1]{ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value});
			SchemaType annot;
			// Validation action 3 annotates the start tag with xs:anyType; every other action uses
			// xs:untyped.
			if (expression.getValidationAction() == 3)
			{
				annot = AnyType.getInstance();
			}
			else
			{
				annot = Untyped.getInstance();
			}
			global::com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, annot);
			gen.push(locationId);
			gen.push(process);
			gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.@event.Receiver>.Value, "startElement", new java.lang.Class[4]{ClassLiteral<global::net.sf.saxon.om.NodeName>.Value, ClassLiteral<global::net.sf.saxon.type.SchemaType>.Value, java.lang.Integer.TYPE, java.lang.Integer.TYPE});
			// With copy-namespaces, every namespace of the source is sent. Otherwise only the
			// binding for the element's own name is sent, looked up in the name pool from the
			// node's name code, so the copied name stays bound.
			if (expression.isCopyNamespaces())
			{
				gen.loadLocal(sourceVarNr);
				compiler.generateGetReceiver();
				gen.invokeStaticMethod(ClassLiteral<global::net.sf.saxon.tree.util.NamespaceIterator>.Value, "sendNamespaces", new java.lang.Class[2]{ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value, ClassLiteral<global::net.sf.saxon.@event.Receiver>.Value});
			}
			else
			{
				compiler.generateGetReceiver();
				compiler.generateGetContext();
				gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.expr.XPathContext>.Value, "getNamePool", new java.lang.Class[0]);
				gen.loadLocal(sourceVarNr);
				gen.checkClass(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value);
				gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value, "getNameCode", new java.lang.Class[0]);
				gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.om.NamePool>.Value, "getNamespaceBinding", new java.lang.Class[1]{java.lang.Integer.TYPE});
				gen.push(0);
				gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.@event.Receiver>.Value, "namespace", new java.lang.Class[2]{ClassLiteral<global::net.sf.saxon.om.NamespaceBinding>.Value, java.lang.Integer.TYPE});
			}
			// With a select attribute, the content runs with the selected node as the context
			// item, inside a minor context pushed just for it. popContext must follow
			// compileToPush so that later code is compiled against the outer context again.
			if (expression.isSelectSpecified())
			{
				pushNewContext(compiler, sourceVarNr);
				compiler.compileToPush(content);
				popContext(meth);
			}
			else
			{
				compiler.compileToPush(content);
			}
			// endElement is sent before popReceiverInfo, so it reaches the same receiver as
			// startElement.
			compiler.generateGetReceiver();
			gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.@event.Receiver>.Value, "endElement", new java.lang.Class[0]);
			if (!expression.isPreservingTypes())
			{
				compiler.popReceiverInfo();
			}
		}

		/// <summary>
		/// Emits startDocument, the content and endDocument. When types are preserved, these go
		/// straight to the current receiver. Otherwise a document validator is built from the
		/// receiver, the source's base URI and ParseOptions; it is registered as the current
		/// receiver and removed again after endDocument.
		/// </summary>
		private void compileCopyDocument(global::com.weldelia.bytecode.util.CompilerService compiler, global::net.sf.saxon.expr.instruct.Copy expression, int sourceVar)
		{
			global::com.weldelia.bytecode.util.Generator gen = 
					compiler.getCurrentGenerator();
			global::com.weldelia.bytecode.util.GeneratedMethodInfo method = compiler.getCurrentMethod();
			global::com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "Copy - Document");
			if (expression.isPreservingTypes())
			{
				compiler.generateGetReceiver();
				gen.push(0);
				gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.@event.Receiver>.Value, "startDocument", new java.lang.Class[1]{java.lang.Integer.TYPE});
				if (expression.isSelectSpecified())
				{
					pushNewContext(compiler, sourceVar);
					compiler.compileToPush(expression.getContentExpression());
					popContext(method);
				}
				else
				{
					compiler.compileToPush(expression.getContentExpression());
				}
				compiler.generateGetReceiver();
				gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.@event.Receiver>.Value, "endDocument", new java.lang.Class[0]);
			}
			else
			{
				// The receiver's pipeline configuration is pushed first and stays underneath for
				// later use. Above it come the configuration, the receiver, the base URI and
				// ParseOptions with the validation mode, strip-space 0 and the optional top-level
				// type.
				compiler.generateGetReceiver();
				gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.@event.Receiver>.Value, "getPipelineConfiguration", new java.lang.Class[0]);
				global::com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration());
				compiler.generateGetReceiver();
				gen.loadLocal(sourceVar);
				gen.checkClass(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value);
				gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value, "getBaseURI", new java.lang.Class[0]);
				gen.invokeDefaultConstructor(ClassLiteral<global::net.sf.saxon.lib.ParseOptions>.Value);
				gen.dup();
				gen.push(expression.getValidationAction());
				gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.lib.ParseOptions>.Value, "setSchemaValidationMode", new java.lang.Class[1]{java.lang.Integer.TYPE});
				gen.dup();
				gen.push(0);
				gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.lib.ParseOptions>.Value, "setStripSpace", new java.lang.Class[1]{java.lang.Integer.TYPE});
				if (expression.getSchemaType() != null)
				{
					gen.dup();
					global::com.weldelia.bytecode.ExpressionCompiler.allocateStatic(compiler, expression.getSchemaType());
					gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.lib.ParseOptions>.Value, "setTopLevelType", new java.lang.Class[1]{ClassLiteral<global::net.sf.saxon.type.SchemaType>.Value});
				}
				gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.Configuration>.Value, "getDocumentValidator", new java.lang.Class[3]{ClassLiteral<global::net.sf.saxon.@event.Receiver>.Value, ClassLiteral<string>.Value, ClassLiteral<global::net.sf.saxon.lib.ParseOptions>.Value});
				// With the stack [pipe, validator], the validator is compared with the current
				// receiver; on the same-object path, swap and pop drop pipe, leaving [validator].
				gen.dup();
				compiler.generateGetReceiver();
				LabelInfo differentReceiver = method.newLabel("differentReceiver");
				LabelInfo ready = method.newLabel("startDocument");
				gen.ifNotSameObject(differentReceiver);
				gen.swap();
				gen.pop();
				gen.goTo(ready);
				method.placeLabel(differentReceiver);
				// Trace: [pipe, validator] becomes [pipe, tr, validator, tr] after newInstance and
				// dupX1, then [pipe, tr, tr, validator] after swap. The constructor leaves [pipe,
				// tr]; swap and dup2 give [tr, pipe, tr, pipe]. setPipelineConfiguration consumes
				// two values, and pop leaves [tr].
				gen.newInstance(ClassLiteral<global::net.sf.saxon.@event.TreeReceiver>.Value);
				gen.dupX1();
				gen.swap();
				gen.invokeConstructor(ClassLiteral<global::net.sf.saxon.@event.TreeReceiver>.Value, new java.lang.Class[1]{ClassLiteral<global::net.sf.saxon.@event.Receiver>.Value});
				gen.swap();
				gen.dup2();
				gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.@event.Receiver>.Value, "setPipelineConfiguration", new java.lang.Class[1]{ClassLiteral<global::net.sf.saxon.@event.PipelineConfiguration>.Value});
				gen.pop();
				method.placeLabel(ready);
				// Both paths arrive here with exactly one receiver on the stack; it is cast to
				// SequenceReceiver and registered as the receiver for the document's content.
				gen.checkClass(ClassLiteral<global::net.sf.saxon.@event.SequenceReceiver>.Value);
				compiler.pushNewReceiverInfo(gen);
				compiler.generateGetReceiver();
				gen.push(0);
				gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.@event.Receiver>.Value, "startDocument", new java.lang.Class[1]{java.lang.Integer.TYPE});
				if (expression.isSelectSpecified())
				{
					pushNewContext(compiler, sourceVar);
					compiler.compileToPush(expression.getContentExpression());
					popContext(method);
				}
				else
				{
					compiler.compileToPush(expression.getContentExpression());
				}
				compiler.generateGetReceiver();
				gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.@event.Receiver>.Value, "endDocument", new java.lang.Class[0]);
				// The receiver entry is removed only after endDocument has gone through it,
				// matching the push made before startDocument.
				compiler.popReceiverInfo();
			}
		}

		/// <summary>
		/// Atomic values and function items are passed whole to SequenceReceiver.append, with the
		/// location id and the flag value 2.
		/// </summary>
		protected internal static void compileCopyNonNode(global::com.weldelia.bytecode.util.CompilerService compiler, global::net.sf.saxon.expr.Expression expression, int selectedItemVar)
		{
			global::com.weldelia.bytecode.util.Generator gen = 
					compiler.getCurrentGenerator();
			global::com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "Copy_NonNode");
			compiler.generateGetReceiver();
			gen.loadLocal(selectedItemVar);
			gen.push(expression.getLocationId());
			gen.push(2);
			gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.@event.SequenceReceiver>.Value, "append", new java.lang.Class[3]{ClassLiteral<global::net.sf.saxon.om.Item>.Value, java.lang.Integer.TYPE, java.lang.Integer.TYPE});
		}

		/// <summary>
		/// Creates a minor copy of the current XPath context whose current iterator is a singleton
		/// over the source item, keeps it in a new local, and records that local with
		/// pushContextVariableInfo; callers must match this with popContext after compiling the
		/// content.
		/// </summary>
		private void pushNewContext(global::com.weldelia.bytecode.util.CompilerService compiler, int sourceVar)
		{
			global::com.weldelia.bytecode.util.Generator gen = 
					compiler.getCurrentGenerator();
			global::com.weldelia.bytecode.util.GeneratedMethodInfo meth = compiler.getCurrentMethod();
			compiler.generateGetContext();
			gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.expr.XPathContext>.Value, "newMinorContext", new java.lang.Class[0]);
			int contextVar = meth.allocateLocal(ClassLiteral<global::net.sf.saxon.expr.XPathContext>.Value);
			global::com.weldelia.bytecode.ExpressionCompiler.visitAnnotation(compiler, "CopyCompiler - newMinorContext");
			// The context is duplicated so one copy is stored and the other stays on the stack as
			// the target of setCurrentIterator.
			gen.dup();
			gen.storeLocal(contextVar);
			gen.loadLocal(sourceVar);
			gen.invokeStaticMethod(ClassLiteral<global::net.sf.saxon.tree.iter.SingletonIterator>.Value, "makeIterator", new java.lang.Class[1]{ClassLiteral<global::net.sf.saxon.om.Item>.Value});
			// next() is called once and its result discarded, so the iterator is already
			// positioned on the source item when it becomes the current iterator.
			gen.dup();
			gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.om.SequenceIterator>.Value, "next", new java.lang.Class[0]);
			gen.pop();
			gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.expr.XPathContext>.Value, "setCurrentIterator", new java.lang.Class[1]{ClassLiteral<global::net.sf.saxon.om.SequenceIterator>.Value});
			meth.pushContextVariableInfo(contextVar, false);
		}

		/// <summary>
		/// Counterpart of pushNewContext: it must run once for each push, after the content has
		/// been compiled.
		/// </summary>
		private void popContext(global::com.weldelia.bytecode.util.GeneratedMethodInfo info)
		{
			info.popContextVariableInfo();
		}

		public override void compileToPush(global::com.weldelia.bytecode.util.CompilerService compiler, global::net.sf.saxon.expr.Expression expression)
		{
			global::net.sf.saxon.Configuration config = compiler.getConfiguration();
			global::net.sf.saxon.type.TypeHierarchy th = config.getTypeHierarchy();
			global::com.weldelia.bytecode.util.Generator gen = 
					compiler.getCurrentGenerator();
			global::com.weldelia.bytecode.util.GeneratedMethodInfo meth = compiler.getCurrentMethod();
			global::com.weldelia.bytecode.ExpressionCompiler.visitLineNumber(compiler, gen, expression);
			// The expression must be a Copy; any other Expression fails this cast while compiling.
			global::net.sf.saxon.expr.instruct.Copy inst = (global::net.sf.saxon.expr.instruct.Copy)expression;
			global::net.sf.saxon.type.ItemType operandType = inst.getItemType(th);
			global::net.sf.saxon.expr.Expression select = inst.getSelectExpression();
			// compileToItem leaves the selected item on the stack; it is stored so that every
			// helper can reload it by slot number.
			compiler.compileToItem(select);
			int selectedItemVar = meth.allocateLocal(ClassLiteral<global::net.sf.saxon.om.Item>.Value);
			gen.storeLocal(selectedItemVar);
			LabelInfo end = meth.newLabel("copyEnd");
			// When the select may be empty, a null item jumps to copyEnd and nothing is written;
			// if the cardinality excludes zero, no test is emitted.
			if (global::net.sf.saxon.value.Cardinality.allowsZero(inst.getSelectExpression().getCardinality()))
			{
				gen.loadLocal(selectedItemVar);
				gen.ifNull(end.label());
			}
			// The tests run in this order and the first subtype match wins; the choice is made
			// while compiling, so only that helper's code is emitted.
			if (th.isSubType(operandType, global::net.sf.saxon.pattern.NodeKindTest.DOCUMENT))
			{
				compileCopyDocument(compiler, inst, selectedItemVar);
			}
			else if (th.isSubType(operandType, global::net.sf.saxon.pattern.NodeKindTest.ELEMENT))
			{
				compileCopyElement(compiler, inst, selectedItemVar);
			}
			else if (th.isSubType(operandType, global::net.sf.saxon.pattern.NodeKindTest.ATTRIBUTE))
			{
				compileCopyAttribute(compiler, inst, selectedItemVar, inst.isPreservingTypes());
			}
			else if (th.isSubType(operandType, global::net.sf.saxon.pattern.NodeKindTest.TEXT))
			{
				compileCopyText(compiler, inst, selectedItemVar);
			}
			else if (th.isSubType(operandType, global::net.sf.saxon.pattern.NodeKindTest.COMMENT))
			{
				compileCopyComment(compiler, inst, selectedItemVar);
			}
			else if (th.isSubType(operandType, global::net.sf.saxon.pattern.NodeKindTest.PROCESSING_INSTRUCTION))
			{
				compileCopyProcessingInstruction(compiler, inst, selectedItemVar);
			}
			else if (th.isSubType(operandType, global::net.sf.saxon.pattern.NodeKindTest.NAMESPACE))
			{
				compileCopyNamespace(compiler, inst, selectedItemVar);
			}
			else if (th.isSubType(operandType, global::net.sf.saxon.type.BuiltInAtomicType.ANY_ATOMIC))
			{
				compileCopyNonNode(compiler, inst, selectedItemVar);
			}
			else if (th.isSubType(operandType, global::net.sf.saxon.type.AnyFunctionType.getInstance()))
			{
				compileCopyNonNode(compiler, inst, selectedItemVar);
			}
			else
			{
				// Reached when the static type fits none of the kinds above. If the type's
				// relationship to xs:anyAtomicType or to the function type is anything other than
				// 4, a runtime instanceof NodeInfo test is emitted, so non-nodes go to
				// compileCopyNonNode and jump to copyEnd. When both relationships are 4, the item
				// is treated as a node without that test.
				if (th.relationship(operandType, global::net.sf.saxon.type.BuiltInAtomicType.ANY_ATOMIC) != 4 ||
						th.relationship(operandType, global::net.sf.saxon.type.AnyFunctionType.getInstance()) != 4)
				{
					LabelInfo nodeLabel = meth.newLabel("copyNode");
					gen.loadLocal(selectedItemVar);
					gen.ifInstance(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value, nodeLabel);
					compileCopyNonNode(compiler, inst, selectedItemVar);
					gen.goTo(end);
					meth.placeLabel(nodeLabel);
				}
				// The node kind selects among seven cases generated by NodeKindSwitchGenerator,
				// which is given end as its exit label.
				gen.loadLocal(selectedItemVar);
				gen.checkClass(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value);
				gen.invokeInstanceMethod(ClassLiteral<global::net.sf.saxon.om.NodeInfo>.Value, "getNodeKind", new java.lang.Class[0]);
				// Compile errors raised while the switch cases are generated are collected in
				// exceptionWrapper; only the first one is rethrown, and only after the whole
				// switch has been emitted.
				java.util.ArrayList exceptionWrapper = new java.util.ArrayList();
				gen.tableSwitch(new int[7]{1, 2, 3, 7, 8, 9, 13}, new NodeKindSwitchGenerator(this, compiler, inst, selectedItemVar, gen, exceptionWrapper, end), true);
				if (!exceptionWrapper.isEmpty())
				{
					throw (global::com.weldelia.bytecode.util.CannotCompileException)exceptionWrapper.get(0);
				}
			}
			// All paths converge here, including the null skip and the non-node branch; the item
			// slot is freed only after this label, once every path has finished using it.
			meth.placeLabel(end);
			meth.releaseLocal(selectedItemVar);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CopyCompiler() {}
	}
}
