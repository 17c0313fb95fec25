/*
 * Generates bytecode that makes a shallow copy of the current context item and pushes the result
 * as events to the compiler's current receiver. compileToPush stores the context item in a local.
 * It then uses the expression's static item type to pick one kind-specific helper at compile time.
 * When the static type does not settle the kind, it emits a runtime instance test and a table
 * switch on the node kind, whose cases call the same helpers through NodeKindCaseGenerator. The
 * element and document helpers may install a validating receiver around the copied content,
 * pushing receiver info before the content and popping it after the end event.
 */
using System.Runtime.CompilerServices;
using com.weldelia.ee.bytecode.util;
using ikvm.@internal;
using java.lang;
using java.util;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using org.objectweb.asm;
using org.objectweb.asm.commons;
using Object = java.lang.Object;
using Type = org.objectweb.asm.Type;

namespace com.weldelia.ee.bytecode
{
	/// <summary>
	/// Compiles a Copy expression in push mode. All working state comes from the CompilerService
	/// passed to each call, so the class itself keeps no fields.
	/// </summary>
	public class CopyCompiler : ToPushCompiler
	{
		/// <summary>
		/// The item copied is always read from XPathContext.getContextItem. Its local is released
		/// only after the end label, so every branch and switch case can reload it.
		/// </summary>
		public override void compileToPush(CompilerService compiler, Expression expression)
		{
			Configuration configuration = compiler.getConfiguration();
			TypeHierarchy typeHierarchy = configuration.getTypeHierarchy();
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			ExpressionCompiler.visitLineNumber(compiler, currentGenerator, expression);
			Copy copy = (Copy)expression;
			ItemType itemType = copy.getItemType();
			compiler.generateGetContext();
			currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getContextItem", new Class[0]);
			// The context item goes into its own local because the helpers read it several times;
			// the element helper, for example, reads it for the name, the base URI and the
			// namespaces.
			int selectedItemVar = currentMethod.allocateLocal(ClassLiteral<Item>.Value);
			currentGenerator.storeLocal(selectedItemVar);
			// endLabel is the common exit. The non-node branch and the switch default both jump
			// here.
			LabelInfo endLabel = currentMethod.newLabel("copyEnd");
			// Static dispatch checks kinds from document down to function types, and the first
			// subtype match wins. For a static type of element(), only the element helper is
			// compiled, with no runtime check.
			if (typeHierarchy.isSubType(itemType, NodeKindTest.DOCUMENT))
			{
				compileCopyDocument(compiler, copy, selectedItemVar);
			}
			else if (typeHierarchy.isSubType(itemType, NodeKindTest.ELEMENT))
			{
				compileCopyElement(compiler, copy, selectedItemVar);
			}
			else if (typeHierarchy.isSubType(itemType, NodeKindTest.ATTRIBUTE))
			{
				// The attribute helper takes a ValidatingInstruction rather than a Copy, so the
				// preserve-types flag is passed to it explicitly.
				compileCopyAttribute(compiler, copy, selectedItemVar, copy.isPreservingTypes());
			}
			else if (typeHierarchy.isSubType(itemType, NodeKindTest.TEXT))
			{
				compileCopyText(compiler, copy, selectedItemVar);
			}
			else if (typeHierarchy.isSubType(itemType, NodeKindTest.COMMENT))
			{
				compileCopyComment(compiler, copy, selectedItemVar);
			}
			else if (typeHierarchy.isSubType(itemType, NodeKindTest.PROCESSING_INSTRUCTION))
			{
				compileCopyProcessingInstruction(compiler, copy, selectedItemVar);
			}
			else if (typeHierarchy.isSubType(itemType, NodeKindTest.NAMESPACE))
			{
				compileCopyNamespace(compiler, copy, selectedItemVar);
			}
			else if (typeHierarchy.isSubType(itemType, BuiltInAtomicType.ANY_ATOMIC))
			{
				// Atomic values and function items both go through the non-node helper, which
				// appends the item to the receiver.
				compileCopyNonNode(compiler, copy, selectedItemVar);
			}
			else if (typeHierarchy.isSubType(itemType, AnyFunctionType.getInstance()))
			{
				compileCopyNonNode(compiler, copy, selectedItemVar);
			}
			else
			{
				// Reached when the static type is wider than any single kind. The runtime instance
				// test is emitted only if the type may overlap atomic or function items. When both
				// relationships are DISJOINT, the code goes straight to the node-kind switch.
				if (typeHierarchy.relationship(itemType, BuiltInAtomicType.ANY_ATOMIC) != Affinity.DISJOINT || typeHierarchy.relationship(itemType, AnyFunctionType.getInstance()) != Affinity.DISJOINT)
				{
					LabelInfo copyNode = currentMethod.newLabel("copyNode");
					currentGenerator.loadLocal(selectedItemVar);
					// Nodes jump to copyNode. Any other item is appended, and control leaves
					// through endLabel.
					currentGenerator.ifInstance(ClassLiteral<NodeInfo>.Value, copyNode);
					compileCopyNonNode(compiler, copy, selectedItemVar);
					currentGenerator.goTo(endLabel);
					currentMethod.placeLabel(copyNode);
				}
				currentGenerator.loadLocal(selectedItemVar);
				// The local is typed as Item, so a cast to NodeInfo is emitted before getNodeKind
				// is called on it.
				currentGenerator.checkClass(ClassLiteral<NodeInfo>.Value);
				currentGenerator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getNodeKind", new Class[0]);
				// Collects any CannotCompileException raised while the switch cases are generated.
				// The case generator adds each one here instead of letting it escape from inside
				// tableSwitch.
				ArrayList arrayList = new ArrayList();
				// Table switch over the seven node kinds returned by getNodeKind. Each case emits
				// the matching helper and a jump to its case end. Any other kind takes the
				// default, which jumps to endLabel and copies nothing.
				currentGenerator.tableSwitch(new int[]
				{
					net.sf.saxon.type.Type.ELEMENT,
					net.sf.saxon.type.Type.ATTRIBUTE,
					net.sf.saxon.type.Type.TEXT,
					net.sf.saxon.type.Type.PROCESSING_INSTRUCTION,
					net.sf.saxon.type.Type.COMMENT,
					net.sf.saxon.type.Type.DOCUMENT,
					net.sf.saxon.type.Type.NAMESPACE
				}, new NodeKindCaseGenerator(this, compiler, copy, selectedItemVar, currentGenerator, arrayList, endLabel), true);
				if (!((List)arrayList).isEmpty())
				{
					// Only the first collected error is rethrown, and only after the whole switch
					// has been emitted; any later ones are dropped.
					throw (CannotCompileException)((List)arrayList).get(0);
				}
			}
			currentMethod.placeLabel(endLabel);
			// Releasing the local after the label keeps it reserved for all the emitted copy code,
			// including the code inside the switch cases.
			currentMethod.releaseLocal(selectedItemVar);
		}

		/// <summary>
		/// Emits a shallow element copy in this order: the name from the source node, an optional
		/// validator or type stripper as receiver, the base URI if the receiver has none,
		/// startElement, namespaces, the content, endElement, and finally the receiver info pop
		/// when the receiver was changed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void compileCopyElement(CompilerService cs, Copy c, int selectedItemVar)
		{
			Generator currentGenerator = cs.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = cs.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(cs, "Copy - Element");
			Expression contentExpression = c.getContentExpression();
			Location location = c.getLocation();
			// Options are built as flags: 128 when namespaces are not inherited by children, plus
			// 65536 when they are not inherited from the parent. With both settings off, options
			// is 128 | 65536 = 65664; with both on, it is 0.
			int options = (!c.isInheritNamespacesToChildren()) ? 128 : 0;
			if (!c.isInheritNamespacesFromParent())
			{
				options |= 65536;
			}
			// The name is computed once into a local. startElement needs it, and so does the
			// namespace call when namespaces are not copied.
			int nameVar = currentGenerator.newLocal(ClassLiteral<NodeName>.Value);
			currentGenerator.loadLocal(selectedItemVar);
			currentGenerator.checkClass(ClassLiteral<NodeInfo>.Value);
			currentGenerator.invokeStaticMethod(ClassLiteral<NameOfNode>.Value, "makeName", new Class[]
			{
				ClassLiteral<NodeInfo>.Value
			});
			currentGenerator.storeLocal(nameVar);
			// When types are preserved, the current receiver is used unchanged and no receiver
			// info is pushed. Otherwise, validation action 4 adds a type stripper, and any other
			// action builds a validating receiver.
			if (!c.isPreservingTypes())
			{
				if (c.getValidationAction() == 4)
				{
					ElementCreatorCompiler.addTypeStripper(cs);
				}
				else
				{
					// Builds the stack for getElementValidator: the configuration, the current
					// receiver, then a ParseOptions set up through dup-and-call pairs so the
					// options object stays on the stack after each setter.
					cs.generateGetContext();
					currentGenerator.invokeInstanceMethod(ClassLiteral<XPathContext>.Value, "getConfiguration", new Class[0]);
					cs.generateGetReceiver();
					currentGenerator.invokeDefaultConstructor(ClassLiteral<ParseOptions>.Value);
					currentGenerator.dup();
					currentGenerator.push(c.getValidationAction());
					currentGenerator.invokeInstanceMethod(ClassLiteral<ParseOptions>.Value, "setSchemaValidationMode", new Class[]
					{
						Integer.TYPE
					});
					if (c.getSchemaType() != null)
					{
						currentGenerator.dup();
						ExpressionCompiler.allocateStatic(cs, c.getSchemaType());
						currentGenerator.invokeInstanceMethod(ClassLiteral<ParseOptions>.Value, "setTopLevelType", new Class[]
						{
							ClassLiteral<SchemaType>.Value
						});
					}
					currentGenerator.dup();
					currentGenerator.loadLocal(selectedItemVar);
					currentGenerator.checkClass(ClassLiteral<NodeInfo>.Value);
					// The top-level element expected by validation is the source node's own name.
					currentGenerator.invokeStaticMethod(ClassLiteral<Navigator>.Value, "getNodeName", new Class[]
					{
						ClassLiteral<NodeInfo>.Value
					});
					currentGenerator.invokeInstanceMethod(ClassLiteral<ParseOptions>.Value, "setTopLevelElement", new Class[]
					{
						ClassLiteral<StructuredQName>.Value
					});
					ExpressionCompiler.allocateStatic(cs, c.getLocation());
					currentGenerator.invokeInstanceMethod(ClassLiteral<Configuration>.Value, "getElementValidator", new Class[]
					{
						ClassLiteral<Receiver>.Value,
						ClassLiteral<ParseOptions>.Value,
						ClassLiteral<Location>.Value
					});
					// The validator is kept in a temporary local so it can be compared with the
					// current receiver and then loaded again for wrapping.
					int validatorVar = currentMethod.allocateLocal(ClassLiteral<Receiver>.Value);
					currentGenerator.storeLocal(validatorVar);
					currentGenerator.loadLocal(validatorVar);
					cs.generateGetReceiver();
					LabelInfo sameReceiver = currentMethod.newLabel("sameReceiver");
					LabelInfo doneReceiver = currentMethod.newLabel("doneReceiver");
					// If getElementValidator returned the current receiver itself, that receiver
					// is reused. Otherwise the validator is wrapped in a TreeReceiver. Both paths
					// leave exactly one receiver on the stack, which is then given to
					// pushNewReceiverInfo.
					currentGenerator.ifSameObject(sameReceiver);
					currentGenerator.newInstance(Type.getType(ClassLiteral<TreeReceiver>.Value));
					currentGenerator.dup();
					currentGenerator.loadLocal(validatorVar);
					currentGenerator.invokeConstructor(ClassLiteral<TreeReceiver>.Value, new Class[]
					{
						ClassLiteral<Receiver>.Value
					});
					currentGenerator.goTo(doneReceiver);
					currentMethod.placeLabel(sameReceiver);
					cs.generateGetReceiver();
					currentMethod.placeLabel(doneReceiver);
					cs.pushNewReceiverInfo(currentGenerator);
					currentMethod.releaseLocal(validatorVar);
				}
			}
			// A non-null system ID on the receiver is kept as is. Only when it is null is it set
			// to the source node's base URI.
			LabelInfo nonNullSystemId = currentMethod.newLabel("nonNullSystemId");
			ExpressionCompiler.visitAnnotation(cs, "Copy - Element - Base URI");
			cs.generateGetReceiver();
			currentGenerator.invokeInstanceMethod(ClassLiteral<Receiver>.Value, "getSystemId", new Class[0]);
			currentGenerator.ifNonNull(nonNullSystemId.label());
			cs.generateGetReceiver();
			currentGenerator.loadLocal(selectedItemVar);
			currentGenerator.checkClass(ClassLiteral<NodeInfo>.Value);
			currentGenerator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getBaseURI", new Class[0]);
			currentGenerator.invokeInstanceMethod(ClassLiteral<Receiver>.Value, "setSystemId", new Class[]
			{
				ClassLiteral<string>.Value
			});
			currentMethod.placeLabel(nonNullSystemId);
			// The receiver loaded here is the target of startElement. The name, type annotation,
			// location and options are pushed on top of it.
			cs.generateGetReceiver();
			ExpressionCompiler.visitAnnotation(cs, "Copy - Element - NameOfNode");
			currentGenerator.loadLocal(nameVar);
			SchemaType untyped;
			// Validation action 3 annotates the new element with AnyType; every other action uses
			// Untyped.
			if (c.getValidationAction() == 3)
			{
				untyped = AnyType.getInstance();
			}
			else
			{
				untyped = Untyped.getInstance();
			}
			SchemaType t = untyped;
			ExpressionCompiler.allocateStatic(cs, t);
			ExpressionCompiler.allocateStatic(cs, location);
			currentGenerator.push(options);
			currentGenerator.invokeInstanceMethod(ClassLiteral<Receiver>.Value, "startElement", new Class[]
			{
				ClassLiteral<NodeName>.Value,
				ClassLiteral<SchemaType>.Value,
				ClassLiteral<Location>.Value,
				Integer.TYPE
			});
			// With copy-namespaces on, the source node's namespaces are sent through
			// NamespaceIterator.sendNamespaces. Otherwise only the binding from the element's own
			// name is declared, with properties 0.
			if (c.isCopyNamespaces())
			{
				currentGenerator.loadLocal(selectedItemVar);
				cs.generateGetReceiver();
				currentGenerator.invokeStaticMethod(ClassLiteral<NamespaceIterator>.Value, "sendNamespaces", new Class[]
				{
					ClassLiteral<NodeInfo>.Value,
					ClassLiteral<Receiver>.Value
				});
			}
			else
			{
				cs.generateGetReceiver();
				currentGenerator.loadLocal(nameVar);
				currentGenerator.invokeInstanceMethod(ClassLiteral<NodeName>.Value, "getNamespaceBinding", new Class[0]);
				currentGenerator.push(0);
				currentGenerator.invokeInstanceMethod(ClassLiteral<Receiver>.Value, "namespace", new Class[]
				{
					ClassLiteral<NamespaceBindingSet>.Value,
					Integer.TYPE
				});
			}
			// The content expression is compiled in push mode between startElement and endElement,
			// so its events become children of the copied element.
			cs.compileToPush(contentExpression);
			cs.generateGetReceiver();
			currentGenerator.invokeInstanceMethod(ClassLiteral<Receiver>.Value, "endElement", new Class[0]);
			// This pop is guarded by the same isPreservingTypes test that chose the validator or
			// type-stripper path above. The two tests must change together.
			if (!c.isPreservingTypes())
			{
				cs.popReceiverInfo();
			}
			currentMethod.releaseLocal(nameVar);
		}

		/// <summary>
		/// Emits a shallow document copy: startDocument, the source's unparsed entities, the
		/// content, then endDocument. When types are not preserved, these events go to a document
		/// validator or its TreeReceiver wrapper, installed with pushNewReceiverInfo and removed
		/// afterward.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void compileCopyDocument(CompilerService cs, Copy c, int selectedItemVar)
		{
			Generator currentGenerator = cs.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = cs.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(cs, "Copy - Document");
			if (c.isPreservingTypes())
			{
				// When types are preserved, events go straight to the current receiver with
				// startDocument properties 0 and no validator.
				cs.generateGetReceiver();
				currentGenerator.push(0);
				currentGenerator.invokeInstanceMethod(ClassLiteral<Receiver>.Value, "startDocument", new Class[]
				{
					Integer.TYPE
				});
				compileCopyUnparsedEntities(cs, selectedItemVar);
				cs.compileToPush(c.getContentExpression());
				cs.generateGetReceiver();
				currentGenerator.invokeInstanceMethod(ClassLiteral<Receiver>.Value, "endDocument", new Class[0]);
			}
			else
			{
				// The current receiver's PipelineConfiguration is pushed first and stays at the
				// bottom of the stack for the wrapper branch. Above it go the configuration and
				// the getDocumentValidator arguments: receiver, base URI, ParseOptions and
				// location.
				cs.generateGetReceiver();
				currentGenerator.invokeInstanceMethod(ClassLiteral<Receiver>.Value, "getPipelineConfiguration", new Class[0]);
				ExpressionCompiler.allocateStatic(cs, cs.getConfiguration());
				cs.generateGetReceiver();
				currentGenerator.loadLocal(selectedItemVar);
				currentGenerator.checkClass(ClassLiteral<NodeInfo>.Value);
				currentGenerator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getBaseURI", new Class[0]);
				currentGenerator.invokeDefaultConstructor(ClassLiteral<ParseOptions>.Value);
				currentGenerator.dup();
				currentGenerator.push(c.getValidationAction());
				currentGenerator.invokeInstanceMethod(ClassLiteral<ParseOptions>.Value, "setSchemaValidationMode", new Class[]
				{
					Integer.TYPE
				});
				// Whitespace stripping on the options is set to 0, alongside the validation mode
				// and the optional top-level type.
				currentGenerator.dup();
				currentGenerator.push(0);
				currentGenerator.invokeInstanceMethod(ClassLiteral<ParseOptions>.Value, "setStripSpace", new Class[]
				{
					Integer.TYPE
				});
				if (c.getSchemaType() != null)
				{
					currentGenerator.dup();
					ExpressionCompiler.allocateStatic(cs, c.getSchemaType());
					currentGenerator.invokeInstanceMethod(ClassLiteral<ParseOptions>.Value, "setTopLevelType", new Class[]
					{
						ClassLiteral<SchemaType>.Value
					});
				}
				ExpressionCompiler.allocateStatic(cs, c.getLocation());
				currentGenerator.invokeInstanceMethod(ClassLiteral<Configuration>.Value, "getDocumentValidator", new Class[]
				{
					ClassLiteral<Receiver>.Value,
					ClassLiteral<string>.Value,
					ClassLiteral<ParseOptions>.Value,
					ClassLiteral<Location>.Value
				});
				// After the call the stack is [pipelineConfig, validator]. The validator is
				// duplicated and compared with the current receiver.
				currentGenerator.dup();
				cs.generateGetReceiver();
				LabelInfo differentReceiver = currentMethod.newLabel("differentReceiver");
				LabelInfo startDocument = currentMethod.newLabel("startDocument");
				currentGenerator.ifNotSameObject(differentReceiver);
				// Same object: swap and pop discard the pipeline configuration, leaving
				// [validator].
				currentGenerator.swap();
				currentGenerator.pop();
				currentGenerator.goTo(startDocument);
				currentMethod.placeLabel(differentReceiver);
				// Different object: new, dupX1 and swap give [pipelineConfig, wrapper, wrapper,
				// validator], and the constructor consumes the top two. Then swap, dup2 and
				// setPipelineConfiguration give the wrapper the old pipeline configuration, and
				// the final pop leaves [wrapper].
				currentGenerator.newInstance(ClassLiteral<TreeReceiver>.Value);
				currentGenerator.dupX1();
				currentGenerator.swap();
				currentGenerator.invokeConstructor(ClassLiteral<TreeReceiver>.Value, new Class[]
				{
					ClassLiteral<Receiver>.Value
				});
				currentGenerator.swap();
				currentGenerator.dup2();
				currentGenerator.invokeInstanceMethod(ClassLiteral<Receiver>.Value, "setPipelineConfiguration", new Class[]
				{
					ClassLiteral<PipelineConfiguration>.Value
				});
				currentGenerator.pop();
				currentMethod.placeLabel(startDocument);
				// Both paths arrive with one receiver on the stack, which is cast to
				// SequenceReceiver before pushNewReceiverInfo.
				currentGenerator.checkClass(ClassLiteral<SequenceReceiver>.Value);
				cs.pushNewReceiverInfo(currentGenerator);
				cs.generateGetReceiver();
				currentGenerator.push(0);
				currentGenerator.invokeInstanceMethod(ClassLiteral<Receiver>.Value, "startDocument", new Class[]
				{
					Integer.TYPE
				});
				// Unparsed entities are sent after startDocument and before any content, the same
				// order as in the preserving branch.
				compileCopyUnparsedEntities(cs, selectedItemVar);
				cs.compileToPush(c.getContentExpression());
				cs.generateGetReceiver();
				currentGenerator.invokeInstanceMethod(ClassLiteral<Receiver>.Value, "endDocument", new Class[0]);
				// Pops the receiver info pushed above. The preserving branch pushes none, so it
				// pops none.
				cs.popReceiverInfo();
			}
		}

		/// <summary>
		/// Emits a static call to Copy.copyUnparsedEntities with the selected item and the current
		/// receiver, in that stack order.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void compileCopyUnparsedEntities(CompilerService cs, int selectedItemVar)
		{
			Generator currentGenerator = cs.getCurrentGenerator();
			currentGenerator.loadLocal(selectedItemVar);
			cs.generateGetReceiver();
			currentGenerator.invokeStaticMethod(ClassLiteral<Copy>.Value, "copyUnparsedEntities", new Class[]
			{
				ClassLiteral<NodeInfo>.Value,
				ClassLiteral<Receiver>.Value
			});
		}

		/// <summary>
		/// Appends the selected item to the current receiver with the source location and option
		/// flags 524288. Used for atomic values, function items, and the non-node side of the
		/// runtime instance test.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal static void compileCopyNonNode(CompilerService compiler, Expression expression, int selectedItemVar)
		{
			Generator currentGenerator = compiler.getCurrentGenerator();
			ExpressionCompiler.visitAnnotation(compiler, "Copy_NonNode");
			compiler.generateGetReceiver();
			currentGenerator.loadLocal(selectedItemVar);
			ExpressionCompiler.allocateStatic(compiler, expression.getLocation());
			currentGenerator.push(524288);
			currentGenerator.invokeInstanceMethod(ClassLiteral<Receiver>.Value, "append", new Class[]
			{
				ClassLiteral<Item>.Value,
				ClassLiteral<Location>.Value,
				Integer.TYPE
			});
		}

		/// <summary>
		/// Emits a parentless attribute copy. The receiver and the attribute name go on the stack
		/// first and stay at the bottom. The rest depends on the instruction's schema type: a
		/// simple type is validated at run time, a complex type is an error, and with no type the
		/// annotation is either the node's own (when preserved) or untypedAtomic.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal static void compileCopyAttribute(CompilerService compiler, ValidatingInstruction expression, int selectedItemVar, bool preserveTypes)
		{
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			int nameVar = currentMethod.allocateLocal(ClassLiteral<NodeName>.Value);
			ExpressionCompiler.visitAnnotation(compiler, "Copy_Attribute");
			currentMethod.newLabel("nonEmptyFi");
			compiler.generateGetReceiver();
			currentGenerator.loadLocal(selectedItemVar);
			currentGenerator.checkClass(ClassLiteral<NodeInfo>.Value);
			currentGenerator.invokeStaticMethod(ClassLiteral<NameOfNode>.Value, "makeName", new Class[]
			{
				ClassLiteral<NodeInfo>.Value
			});
			// The name is stored and then reloaded, leaving [receiver, name] on the stack for the
			// final attribute call.
			currentGenerator.storeLocal(nameVar);
			currentGenerator.loadLocal(nameVar);
			SchemaType schemaType = expression.getSchemaType();
			if (schemaType != null)
			{
				if (schemaType.isSimpleType())
				{
					ExpressionCompiler.visitAnnotation(compiler, "Copy_Attribute_withType");
					SimpleType simpleType = (SimpleType)schemaType;
					if (simpleType.isNamespaceSensitive())
					{
						// A namespace-sensitive type is rejected for a parentless attribute, so a
						// dynamic error with code XTTE1545 is generated instead of the copy.
						compiler.generateDynamicError("Cannot create a parentless attribute whose type is namespace-sensitive (such as xs:QName)", "XTTE1545", expression.getLocation(), true);
					}
					else
					{
						ExpressionCompiler.allocateStatic(compiler, simpleType);
						currentGenerator.loadLocal(selectedItemVar);
						currentGenerator.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new Class[0]);
						ExpressionCompiler.allocateStatic(compiler, DummyNamespaceResolver.getInstance());
						ExpressionCompiler.allocateStatic(compiler, compiler.getConfiguration().getConversionRules());
						// validateContent checks the node's string value against the type, using a
						// DummyNamespaceResolver and the configuration's conversion rules. It
						// leaves either a ValidationFailure or null.
						currentGenerator.invokeInstanceMethod(ClassLiteral<SimpleType>.Value, "validateContent", new Class[]
						{
							ClassLiteral<CharSequence>.Value,
							ClassLiteral<NamespaceResolver>.Value,
							ClassLiteral<ConversionRules>.Value
						});
						LabelInfo validationOk = currentMethod.newLabel("validationOk");
						// Null means the value is valid: ifNull consumes the duplicate, and the
						// remaining null is popped at validationOk.
						currentGenerator.dup();
						currentGenerator.ifNull(validationOk.label());
						// Failure path: two dups give three references to the failure. getMessage,
						// the pushed prefix and a swap build the prefix followed by the original
						// message, and setMessage stores it. The last reference is turned into an
						// exception and thrown. For an original message X, the thrown message
						// reads "Attribute being copied does not match the required type. X".
						currentGenerator.dup();
						currentGenerator.dup();
						currentGenerator.invokeInstanceMethod(ClassLiteral<ValidationFailure>.Value, "getMessage", new Class[0]);
						currentGenerator.push("Attribute being copied does not match the required type. ");
						currentGenerator.swap();
						currentGenerator.concatenateStrings(2);
						currentGenerator.invokeInstanceMethod(ClassLiteral<ValidationFailure>.Value, "setMessage", new Class[]
						{
							ClassLiteral<string>.Value
						});
						currentGenerator.invokeInstanceMethod(ClassLiteral<ValidationFailure>.Value, "makeException", new Class[0]);
						currentGenerator.throwException();
						currentMethod.placeLabel(validationOk);
						currentGenerator.pop();
						// After validation, the type and the string value are pushed again for
						// attribute(name, type, value, location, 0), so the string value is read
						// from the node twice.
						ExpressionCompiler.allocateStatic(compiler, simpleType);
						currentGenerator.loadLocal(selectedItemVar);
						currentGenerator.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new Class[0]);
						ExpressionCompiler.allocateStatic(compiler, expression.getLocation());
						currentGenerator.push(0);
						currentGenerator.invokeInstanceMethod(ClassLiteral<Receiver>.Value, "attribute", new Class[]
						{
							ClassLiteral<NodeName>.Value,
							ClassLiteral<SimpleType>.Value,
							ClassLiteral<CharSequence>.Value,
							ClassLiteral<Location>.Value,
							Integer.TYPE
						});
					}
				}
				else
				{
					compiler.generateDynamicError("Cannot validate an attribute against a complex type", "XTTE1535", expression.getLocation(), true);
				}
				// Every schema-type branch is complete here, so the untyped and preserve-types
				// code below is skipped.
				return;
			}
			if (preserveTypes)
			{
				// When types are preserved, the node's schema type is read and kept on the stack.
				// An untypedAtomic annotation skips the namespace-sensitivity test; any other
				// annotation is cast to SimpleType and tested.
				currentGenerator.loadLocal(selectedItemVar);
				currentGenerator.checkClass(ClassLiteral<NodeInfo>.Value);
				currentGenerator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getSchemaType", new Class[0]);
				currentGenerator.dup();
				LabelInfo notSensitive = currentMethod.newLabel("notSensitive");
				currentGenerator.getStaticField(ClassLiteral<BuiltInAtomicType>.Value, "UNTYPED_ATOMIC", ClassLiteral<BuiltInAtomicType>.Value);
				currentGenerator.invokeInstanceMethod(ClassLiteral<Object>.Value, "equals", new Class[]
				{
					ClassLiteral<Object>.Value
				});
				currentGenerator.ifTrue(notSensitive);
				currentGenerator.dup();
				currentGenerator.checkClass(ClassLiteral<SimpleType>.Value);
				currentGenerator.invokeInstanceMethod(ClassLiteral<SimpleType>.Value, "isNamespaceSensitive", new Class[0]);
				currentGenerator.ifFalse(notSensitive);
				// Namespace-sensitive content raises XTTE0950 when the host language is XSLT and
				// XQTY0086 for any other host language.
				compiler.generateDynamicError("Cannot preserve type annotation when copying an attribute with namespace-sensitive content", (expression.getPackageData().getHostLanguage() != Configuration.XSLT) ? "XQTY0086" : "XTTE0950", expression.getLocation(), true);
				currentMethod.placeLabel(notSensitive);
				// Both paths reach here with the schema type on the stack, cast now to SimpleType
				// for the attribute call.
				currentGenerator.checkClass(ClassLiteral<SimpleType>.Value);
			}
			else
			{
				// Without preserved types, the attribute is annotated xs:untypedAtomic.
				currentGenerator.getStaticField(ClassLiteral<BuiltInAtomicType>.Value, "UNTYPED_ATOMIC", ClassLiteral<BuiltInAtomicType>.Value);
			}
			currentGenerator.loadLocal(selectedItemVar);
			currentGenerator.invokeInstanceMethod(ClassLiteral<Item>.Value, "getStringValueCS", new Class[0]);
			// At this point the stack is [receiver, name, type, value]. The shared attribute
			// validation code receives the instruction, a null, and the name local.
			FixedAttributeCompiler.generateAttributeValidationPushCode(compiler, expression, null, nameVar);
			// The location and properties 0 complete the five arguments of Receiver.attribute.
			ExpressionCompiler.allocateStatic(compiler, expression.getLocation());
			currentGenerator.push(0);
			currentGenerator.invokeInstanceMethod(ClassLiteral<Receiver>.Value, "attribute", new Class[]
			{
				ClassLiteral<NodeName>.Value,
				ClassLiteral<SimpleType>.Value,
				ClassLiteral<CharSequence>.Value,
				ClassLiteral<Location>.Value,
				Integer.TYPE
			});
		}

		/// <summary>
		/// Emits receiver.characters with the node's string value, the location and properties 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal static void compileCopyText(CompilerService compiler, Expression expression, int selectedItemVar)
		{
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "Copy - Text");
			compiler.generateGetReceiver();
			currentGenerator.loadLocal(selectedItemVar);
			currentGenerator.checkClass(ClassLiteral<NodeInfo>.Value);
			currentGenerator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getStringValueCS", new Class[0]);
			currentMethod.newLabel("nonEmptyFi");
			ExpressionCompiler.allocateStatic(compiler, expression.getLocation());
			currentGenerator.push(0);
			currentGenerator.invokeInstanceMethod(ClassLiteral<Receiver>.Value, "characters", new Class[]
			{
				ClassLiteral<CharSequence>.Value,
				ClassLiteral<Location>.Value,
				Integer.TYPE
			});
		}

		/// <summary>
		/// Emits receiver.comment with the node's string value, the location and properties 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal static void compileCopyComment(CompilerService compiler, Expression expression, int selectedItemVar)
		{
			Generator currentGenerator = compiler.getCurrentGenerator();
			compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "Copy - Comment");
			compiler.generateGetReceiver();
			currentGenerator.loadLocal(selectedItemVar);
			currentGenerator.checkClass(ClassLiteral<NodeInfo>.Value);
			currentGenerator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getStringValueCS", new Class[0]);
			ExpressionCompiler.allocateStatic(compiler, expression.getLocation());
			currentGenerator.push(0);
			currentGenerator.invokeInstanceMethod(ClassLiteral<Receiver>.Value, "comment", new Class[]
			{
				ClassLiteral<CharSequence>.Value,
				ClassLiteral<Location>.Value,
				Integer.TYPE
			});
		}

		/// <summary>
		/// Emits receiver.processingInstruction, using the node's display name as the target and
		/// its string value as the data, with the location and properties 0.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal static void compileCopyProcessingInstruction(CompilerService compiler, Expression expression, int selectedItemVar)
		{
			Generator currentGenerator = compiler.getCurrentGenerator();
			GeneratedMethodInfo currentMethod = compiler.getCurrentMethod();
			ExpressionCompiler.visitAnnotation(compiler, "Copy - PI");
			compiler.generateGetReceiver();
			currentGenerator.loadLocal(selectedItemVar);
			currentGenerator.checkClass(ClassLiteral<NodeInfo>.Value);
			currentGenerator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getDisplayName", new Class[0]);
			currentGenerator.loadLocal(selectedItemVar);
			currentGenerator.checkClass(ClassLiteral<NodeInfo>.Value);
			currentGenerator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "getStringValueCS", new Class[0]);
			currentMethod.newLabel("nonEmptyFi");
			ExpressionCompiler.allocateStatic(compiler, expression.getLocation());
			currentGenerator.push(0);
			currentGenerator.invokeInstanceMethod(ClassLiteral<Receiver>.Value, "processingInstruction", new Class[]
			{
				ClassLiteral<string>.Value,
				ClassLiteral<CharSequence>.Value,
				ClassLiteral<Location>.Value,
				Integer.TYPE
			});
		}

		/// <summary>
		/// Calls NodeInfo.copy on the namespace node itself, passing the current receiver, copy
		/// options 0 and the location. The stack order must match copy(Receiver, int, Location).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal static void compileCopyNamespace(CompilerService compiler, Expression expression, int selectedItemVar)
		{
			Generator currentGenerator = compiler.getCurrentGenerator();
			ExpressionCompiler.visitAnnotation(compiler, "Copy - Namespace");
			currentGenerator.loadLocal(selectedItemVar);
			currentGenerator.checkClass(ClassLiteral<NodeInfo>.Value);
			compiler.generateGetReceiver();
			currentGenerator.push(0);
			ExpressionCompiler.allocateStatic(compiler, expression.getLocation());
			currentGenerator.invokeInstanceMethod(ClassLiteral<NodeInfo>.Value, "copy", new Class[]
			{
				ClassLiteral<Receiver>.Value,
				Integer.TYPE,
				ClassLiteral<Location>.Value
			});
		}

		/// <summary>
		/// Table-switch callback for the runtime node-kind dispatch. tableSwitch calls back without
		/// any copy state, so this object carries everything the helpers need.
		/// </summary>
		internal class NodeKindCaseGenerator : Object, TableSwitchGenerator
		{
			/// <summary>
			/// Each key that matches a case emits its helper and then jumps to caseEnd, so cases
			/// never fall through at run time; a key with no matching case emits nothing. A
			/// CannotCompileException from a helper is added to errors instead of being thrown.
			/// </summary>
			public virtual void generateCase(int nodeKind, Label caseEnd)
			{
				try
				{
					switch (nodeKind)
					{
					case 9:
						this.copyCompiler.compileCopyDocument(this.compiler, this.copy, this.selectedItemVar);
						this.generator.goTo(caseEnd);
						break;
					case 1:
						this.copyCompiler.compileCopyElement(this.compiler, this.copy, this.selectedItemVar);
						this.generator.goTo(caseEnd);
						break;
					case 2:
						CopyCompiler.compileCopyAttribute(this.compiler, this.copy, this.selectedItemVar, this.copy.isPreservingTypes());
						this.generator.goTo(caseEnd);
						break;
					case 3:
						CopyCompiler.compileCopyText(this.compiler, this.copy, this.selectedItemVar);
						this.generator.goTo(caseEnd);
						break;
					case 8:
						CopyCompiler.compileCopyComment(this.compiler, this.copy, this.selectedItemVar);
						this.generator.goTo(caseEnd);
						break;
					case 7:
						CopyCompiler.compileCopyProcessingInstruction(this.compiler, this.copy, this.selectedItemVar);
						this.generator.goTo(caseEnd);
						break;
					case 13:
						CopyCompiler.compileCopyNamespace(this.compiler, this.copy, this.selectedItemVar);
						this.generator.goTo(caseEnd);
						break;
					}
				}
				catch (CannotCompileException ex)
				{
					this.errors.add(ex);
				}
			}

			public virtual void generateDefault()
			{
				// Kinds that are not in the table go to the shared endLabel, so nothing is copied
				// for them.
				this.generator.goTo(this.endLabel);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			internal NodeKindCaseGenerator(CopyCompiler copyCompiler, CompilerService cs, Copy c, int selectedItemVar, Generator currentGenerator, List arrayList, LabelInfo endLabel)
			{
				this.copyCompiler = copyCompiler;
				this.compiler = cs;
				this.copy = c;
				this.selectedItemVar = selectedItemVar;
				this.generator = currentGenerator;
				this.errors = arrayList;
				this.endLabel = endLabel;
			}

			internal CompilerService compiler;

			internal Copy copy;

			internal int selectedItemVar;

			internal Generator generator;

			/// <summary>
			/// Shared with compileToPush, which rethrows the first element.
			/// </summary>
			internal List errors;

			/// <summary>
			/// Exit label of the whole copy, and the target of the default case.
			/// </summary>
			internal LabelInfo endLabel;

			/// <summary>
			/// Needed because the document and element helpers are instance methods of
			/// CopyCompiler.
			/// </summary>
			internal CopyCompiler copyCompiler;
		}
	}
}
