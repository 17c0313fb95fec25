/*
 * Validates a stream of element, attribute and text events against a schema by keeping a stack of
 * ContentValidator objects, one for each open element. The outermost element picks its validator
 * from the initial validator, an xsi:type, an existing validator in the underlying receiver, the
 * initial type, or a global element declaration. Nested elements take the validator that their
 * parent's getChildValidator returns. Events go to the validator on top of the stack, and the
 * filter's underlying receiver is switched to follow that top. When an element's type carries
 * assertions, a TinyBuilder is opened and handed to the pipeline's AssertionTreeBuilder, and the
 * assertions are tested on the completed subtree at the end tag. Optional statistics count uses of
 * declarations and types and are passed on at endDocument.
 */
namespace com.weldelia.validate
{
	using Navigator = net.sf.saxon.tree.util.Navigator;
	using Builder = net.sf.saxon.tree.tiny.TinyBuilder;
	using VirtualCopy = net.sf.saxon.tree.wrapper.VirtualCopy;
	using UserComplexType = com.weldelia.schema.UserComplexType;
	using Assertion = com.weldelia.schema.Assertion;
	using ElementDecl = com.weldelia.schema.ElementDecl;
	using TransformerException = javax.xml.transform.TransformerException;
	using SchemaType = net.sf.saxon.type.SchemaType;
	using SchemaComponent = net.sf.saxon.type.SchemaComponent;
	using AtomicSequence = net.sf.saxon.om.AtomicSequence;
	using Whitespace = net.sf.saxon.value.Whitespace;
	using SimpleType = net.sf.saxon.type.SimpleType;
	using XPathException = net.sf.saxon.trans.XPathException;
	using Err = net.sf.saxon.trans.Err;
	using NodeInfo = net.sf.saxon.om.NodeInfo;
	using NodeName = net.sf.saxon.om.NodeName;
	using NamePool = net.sf.saxon.om.NamePool;
	using NamespaceBinding = net.sf.saxon.om.NamespaceBinding;
	using InscopeNamespaceResolver = net.sf.saxon.om.InscopeNamespaceResolver;
	using Item = net.sf.saxon.om.Item;
	using Receiver = net.sf.saxon.@event.Receiver;
	using ReceiverOptions = net.sf.saxon.@event.ReceiverOptions;
	using PipelineConfiguration = net.sf.saxon.@event.PipelineConfiguration;
	using Controller = net.sf.saxon.Controller;
	using SchemaException = net.sf.saxon.type.SchemaException;
	using ValidationException = net.sf.saxon.type.ValidationException;
	using CharSequence = java.lang.CharSequence;

	public class ValidationStack : ValidatingFilter
	{


		/// <summary>
		/// Holds one ContentValidator for each open element, with the innermost element's validator
		/// on top; it is empty before the first start tag and after the outermost end tag.
		/// </summary>
		private java.util.Stack stack = new java.util.Stack();
		/// <summary>
		/// Reset to false on each nested start tag, so the first child, text or end tag sends
		/// startContent to the top validator before anything else.
		/// </summary>
		private bool contentStarted = false;
		/// <summary>
		/// The constructor's next receiver; new validators write to it, and it becomes the
		/// underlying receiver again once the stack empties.
		/// </summary>
		private Receiver outputReceiver;
		private ContentValidator initialValidator;
		/// <summary>
		/// Read without a null check in startElement, so it must be set before the first start tag;
		/// each error is reported on every element whose validator is not a SkipValidator.
		/// </summary>
		private java.util.List xsiValidationErrors;
		private int initialValidationMode;
		private SchemaType initialType;
		private bool isNilled = false;
		/// <summary>
		/// When not null, the outermost element must have exactly this name, or a non-fatal error
		/// is reported.
		/// </summary>
		private NodeName topLevelElement = null;
		private AssertionTreeBuilder assertionBuilder;
		/// <summary>
		/// Not null only while an element whose type has assertions, or one of its descendants, is
		/// open; builderDepth counts start tags since it opened, e.g. root A gives 1, child B gives
		/// 2, end of B gives 1, end of A gives 0 and closes it.
		/// </summary>
		private Builder builder;
		private int builderDepth;
		/// <summary>
		/// Null unless statistics are kept; maps each schema component to an Integer use count.
		/// </summary>
		private java.util.Map statistics;

		public ValidationStack(Receiver next, int initialValidationMode, SchemaType initialType) : base(next)
		{
			outputReceiver = next;
			this.initialValidationMode = initialValidationMode;
			this.initialType = initialType;
			// The pipeline comes from the next receiver, and the AssertionTreeBuilder is fetched
			// from it as a named component keyed by the type's full name.
			PipelineConfiguration pipe = next.getPipelineConfiguration();
			setPipelineConfiguration(pipe);
			assertionBuilder = (AssertionTreeBuilder)pipe.getComponent(typeof(AssertionTreeBuilder).FullName);
		}

		/// <summary>
		/// Creates a schema-aware Controller when the pipeline has none, and turns statistics on
		/// whenever the parse options name a statistics recipient.
		/// </summary>
		public override void setPipelineConfiguration(PipelineConfiguration pipe)
		{
			base.setPipelineConfiguration(pipe);
			if (pipe.getController() == null)
			{
				Controller c = new Controller(pipe.getConfiguration());
				c.getExecutable().setSchemaAware(true);
				pipe.setController(c);
			}
			if (pipe.getParseOptions().getValidationStatisticsRecipient() != null)
			{
				setKeepStatistics(true);
			}
		}

		public virtual void setTopLevelElement(NodeName name)
		{
			this.topLevelElement = name;
		}

		public virtual void setInitialValidator(ContentValidator validator)
		{
			this.initialValidator = validator;
		}

		/// <summary>
		/// Passing true discards any existing counts and starts with an empty map.
		/// </summary>
		public virtual void setKeepStatistics(bool keep)
		{
			if (keep)
			{
				this.statistics = new java.util.HashMap();
			}
			else
			{
				this.statistics = null;
			}
		}

		/// <summary>
		/// Needs a non-empty stack, since it forwards to the validator on top.
		/// </summary>
		public sealed override void startContent()
		{
			contentStarted = true;
			ContentValidator top = (ContentValidator)stack.peek();
			top.startContent();
		}

		/// <summary>
		/// Counts one use of the component, e.g. the first call stores 1 and the second stores 2.
		/// </summary>
		private void incrementStatistics(SchemaComponent component)
		{
			java.lang.Integer i = (java.lang.Integer)statistics.get(component);
			if (i == null)
			{
				statistics.put(component, java.lang.Integer.valueOf(1));
			}
			else
			{
				statistics.put(component, java.lang.Integer.valueOf(i.intValue() + 1));
			}
		}

		/// <summary>
		/// Assertion.test returns null when the element satisfies the assertion; any non-null list
		/// is reported as a failure. For simple content, the typed value is built from the
		/// element's string value and passed to every assertion, with an in-scope namespace
		/// resolver only for namespace-sensitive types.
		/// </summary>
		public virtual void testAssertions(NodeInfo root, UserComplexType type)
		{
			java.util.Set assertions = type.getAssertions();
			AtomicSequence typedValue = null;
			if (type.isSimpleContent())
			{
				CharSequence val = root.getStringValueCS();
				SimpleType stype = type.getSimpleContentType();
				InscopeNamespaceResolver inscopeNamespaces = stype.isNamespaceSensitive() ? new InscopeNamespaceResolver(root) : null;
				typedValue = stype.getTypedValue(val, inscopeNamespaces, getConfiguration().getConversionRules());
			}
			java.util.Iterator assertionIter = assertions.iterator();
			while (assertionIter.hasNext())
			{
				Assertion a = (Assertion)assertionIter.next();
				java.util.List badItems = a.test(root, typedValue, getValidationContext());
				if (badItems != null)
				{
					// The assertion's own message is used when present; otherwise the condition
					// text is appended with its whitespace collapsed.
					string message = "Element " + root.getDisplayName() + " does not satisfy assertion";
					if (a.getMessage() != null)
					{
						message += ". " + a.getMessage();
					}
					else
					{
						message += " " + Whitespace.collapseWhitespace(a.getConditionText());
					}
					if (badItems.isEmpty())
					{
						// no explanation available
						ValidationException err = new ValidationException(message, root);
						reportValidationError(err, true, 0);
					}
					else
					{
						message += ". Offending items are: ";
						int numberOfBadNodes = badItems.size();
						// At most 50 offending items are listed, e.g. 120 items give "(1-50)"
						// followed by 50 lines, nodes shown by path and other items by string
						// value.
						if (numberOfBadNodes > 50)
						{
							numberOfBadNodes = 50;
							message += "(1-50)";
						}
						for (int j = 0; j < numberOfBadNodes; j++)
						{
							Item item = (Item)badItems.get(j);
							if (item is NodeInfo)
							{
								message += "\n    " + Navigator.getPath((NodeInfo)item);
							}
							else
							{
								message += "\n    " + item.getStringValue();
							}
						}
						ValidationException err = new ValidationException(message, root);
						reportValidationError(err, true, 0);
					}
				}
			}
		}

		public virtual NodeName getTopLevelElement()
		{
			return topLevelElement;
		}

		public override void setUnparsedEntity(string name, string uri, string publicId)
		{
			// The constraint checker, when present, is told about the entity as well.
			base.setUnparsedEntity(name, uri, publicId);
			ConstraintChecker checker = getConstraintChecker();
			if (checker != null)
			{
				checker.setUnparsedEntity(name, uri, publicId);
			}
		}

		public virtual void setIsNilled(bool nilled)
		{
			this.isNilled = nilled;
		}

		public virtual void setXsiValidationErrors(java.util.List errors)
		{
			this.xsiValidationErrors = errors;
		}

		public override void startElement(NodeName elemName, SchemaType typeCode, int locationId, int properties)
		{
			// The xsi:type recorded for this element, or null, decides how the outermost validator
			// is chosen.
			SchemaType xsiType = getValidationContext().getXSIType();
			if (isNilled)
			{
				properties |= ReceiverOptions.NILLED_ELEMENT;
			}
			ContentValidator cv;
			try
			{
				int elementCode = elemName.allocateNameCode(getNamePool());

				// An empty stack means this is the outermost element, which needs its validator
				// chosen here rather than by a parent.
				if (stack.isEmpty())
				{
					if (initialValidator != null && xsiType == null)
					{
						cv = initialValidator;
					}
					else
					{
						if (topLevelElement != null && !topLevelElement.Equals(elemName))
						{
							string expected = Err.wrap(topLevelElement.getDisplayName(), Err.ELEMENT);
							string actual = Err.wrap(getNamePool().getDisplayName(elementCode), Err.ELEMENT);
							// Equal display names, such as the same local name in different
							// namespaces, are replaced with Clark names {uri}local so the message
							// shows the difference.
							if (expected.Equals(actual))
							{
								expected = topLevelElement.getStructuredQName().getClarkName();
								actual = elemName.getStructuredQName().getClarkName();
							}
							ValidationException err = new ValidationException("Top-level element name is " + actual +
								", required name is " + expected);
							reportValidationError(err, false, locationId);
						}

						Receiver r = getUnderlyingReceiver();
						if (xsiType != null)
						{
							// Empty, any-type and lax validators are replaced by a fresh validator
							// for the xsi:type.
							if ((r is EmptyContentValidator || r is AnyTypeValidator || r is LaxValidator))
							{
								cv = ContentValidator.makeValidatorForType(null, xsiType, getPipelineConfiguration(), outputReceiver);
							}
							else if (r is SimpleContentValidator)
							{
								SchemaType declaredType = ((SimpleContentValidator)r).getSchemaType();
								try
								{
									// For simple and complex validators, the xsi:type must derive
									// from the declared type; a SchemaException becomes an
									// XPathException, and otherwise the existing validator is
									// retargeted to the xsi:type.
									getConfiguration().checkTypeDerivationIsOK(xsiType, declaredType, 0);
								}
								catch (SchemaException e)
								{
									throw new XPathException(e);
								}
								((SimpleContentValidator)r).setSchemaType(xsiType);
								cv = (ContentValidator)getUnderlyingReceiver();
							}
							else if (r is ComplexContentValidator)
							{
								SchemaType declaredType = ((ComplexContentValidator)r).getSchemaType();
								try
								{
									getConfiguration().checkTypeDerivationIsOK(xsiType, declaredType, 0);
								}
								catch (SchemaException e)
								{
									throw new XPathException(e);
								}
								((ComplexContentValidator)r).setSchemaType((UserComplexType)xsiType);
								cv = (ContentValidator)getUnderlyingReceiver();
							}
							else
							{
								// Looks up the global declaration by the fingerprint part of the
								// name code; if building a validator fails, the error is reported
								// as non-fatal and a LaxValidator lets processing continue.
								ElementDecl edecl = (ElementDecl)getConfiguration().getElementDeclaration(elementCode & NamePool.FP_MASK);
								try
								{
									cv = ContentValidator.makeValidator(edecl, elementCode, locationId, getValidationContext(), xsiType, initialValidationMode, getPipelineConfiguration(), outputReceiver);
								}
								catch (ValidationException e)
								{
									reportValidationError(e, false, locationId);
									cv = new LaxValidator(outputReceiver);
								}
							}
						}
						else if (r is ContentValidator)
						{
							cv = (ContentValidator)getUnderlyingReceiver();
						}
						else if (initialType != null)
						{
							cv = ContentValidator.makeValidatorForType(null, initialType, getPipelineConfiguration(), outputReceiver);
						}
						else
						{
							ElementDecl edecl = (ElementDecl)getConfiguration().getElementDeclaration(elementCode & NamePool.FP_MASK);
							try
							{
								cv = ContentValidator.makeValidator(edecl, elementCode, locationId, getValidationContext(), xsiType, initialValidationMode, getPipelineConfiguration(), outputReceiver);
							}
							catch (ValidationException e)
							{
								reportValidationError(e, false, locationId);
								cv = new LaxValidator(outputReceiver);
							}
						}
						cv.setValidationContext(getValidationContext());
					}

					// The annotation is captured here and sent with the start tag to the checker
					// or the output receiver.
					SchemaType annotation = cv.getAnnotation();
					cv.setConstraintChecker(getConstraintChecker());
					if (isNilled)
					{
						properties |= ReceiverOptions.NILLED_ELEMENT;
					}
					if (!(cv is SkipValidator) && !xsiValidationErrors.isEmpty())
					{
						java.util.Iterator iter = xsiValidationErrors.iterator();
						while (iter.hasNext())
						{
							ValidationException e = (ValidationException)iter.next();
							reportValidationError(e, false, locationId);
						}
					}
					SchemaType schemaType = cv.getSchemaType();
					// Only a warning is issued, and an exception thrown by the error listener is
					// ignored.
					if (cv is SimpleContentValidator && schemaType.isIdType())
					{
						try
						{
							getPipelineConfiguration().getErrorListener().warning(new XPathException("During validation, using an ID element at the outermost level has no effect"));
						}
						catch (TransformerException)
						{
						}
					}
					// For a type with assertions, the start tag and every in-scope namespace from
					// the start tag buffer are written straight to a new tree, so assertion
					// expressions can resolve prefixes; the depth is reset before it is
					// incremented below.
					if (schemaType is UserComplexType && ((UserComplexType)schemaType).hasAssertions())
					{
						builder = new Builder(getPipelineConfiguration());
						builder.setLineNumbering(true);
						builder.open();
						builder.startElement(elemName, typeCode, locationId, properties);
						StartTagBufferEE buffer = getValidationContext().getStartTagBuffer();
						java.util.Iterator iter = buffer.iteratePrefixes();
						while (iter.hasNext())
						{
							string prefix = (string)iter.next();
							string uri = buffer.getURIForPrefix(prefix, true);
							builder.@namespace(new NamespaceBinding(prefix, uri), 0);
						}
						builderDepth = 0;
						assertionBuilder.activate(builder);
					}
					// With a constraint checker, the start tag goes through the checker, which
					// first gets the element declaration if there is one; otherwise it goes
					// straight to the output receiver.
					ConstraintChecker checker = getConstraintChecker();
					if (checker != null)
					{
						ElementDecl decl = cv.getElementDeclaration();
						if (decl != null)
						{
							checker.setElementDeclaration(decl);
						}
						checker.startElement(elemName, annotation, locationId, properties);
					}
					else
					{
						outputReceiver.startElement(elemName, annotation, locationId, properties);
					}
					stack.push(cv);
				}
				else
				{
					// The parent's content must have started before its first child is validated.
					if (!contentStarted)
					{
						startContent();
					}
					cv = (ContentValidator)stack.peek();
					cv.startElement(elemName, typeCode, locationId, properties);
					// The parent's validator picks the child's validator, which is then given the
					// validation context and the output receiver.
					ContentValidator childValidator = cv.getChildValidator();
					childValidator.setValidationContext(getValidationContext());
					childValidator.setUnderlyingReceiver(outputReceiver);
					if (statistics != null)
					{
						incrementStatistics(childValidator.getElementDeclaration());
						incrementStatistics(childValidator.getSchemaType());
					}
					// Switching the underlying receiver sends later events to the child's
					// validator.
					this.setUnderlyingReceiver(childValidator);
					stack.push(childValidator);
					contentStarted = false;
					if (!(childValidator is SkipValidator) && !xsiValidationErrors.isEmpty())
					{
						java.util.Iterator iter = xsiValidationErrors.iterator();
						while (iter.hasNext())
						{
							ValidationException e = (ValidationException)iter.next();
							reportValidationError(e, false, locationId);
						}
					}
					// Only one tree is built at a time; an element with assertions inside a
					// subtree already being built reuses that builder and is tested on a virtual
					// copy at its end tag.
					if (builder == null)
					{
						SchemaType st = childValidator.getSchemaType();
						if (st is UserComplexType && ((UserComplexType)st).hasAssertions())
						{
							builder = new net.sf.saxon.tree.tiny.TinyBuilder(getPipelineConfiguration());
							builder.open();
							builder.startElement(elemName, typeCode, locationId, properties);
							StartTagBufferEE buffer = getValidationContext().getStartTagBuffer();
							java.util.Iterator iter = buffer.iteratePrefixes();
							while (iter.hasNext())
							{
								string prefix = (string)iter.next();
								string uri = buffer.getURIForPrefix(prefix, true);
								builder.@namespace(new NamespaceBinding(prefix, uri), 0);
							}
							builderDepth = 0;
							assertionBuilder.activate(builder);
						}
					}
				}
				if (builder != null)
				{
					builderDepth++;
				}
			}
			catch (ValidationException e)
			{
				// A validation error is reported once and marked so it is not reported again; it
				// is rethrown unless the pipeline recovers from validation errors.
				if (!e.hasBeenReported())
				{
					reportValidationError(e, true, locationId);
					e.setHasBeenReported(true);
				}
				if (!getPipelineConfiguration().isRecoverFromValidationErrors())
				{
					throw;
				}
			}
		}

		public override void attribute(NodeName nameCode, SimpleType typeCode, CharSequence value, int locationId, int properties)
		{
			ContentValidator top = (ContentValidator)stack.peek();
			// The top validator gets the current start tag buffer before it checks the attribute.
			top.setStartTagBuffer(getStartTagBuffer());
			top.attribute(nameCode, typeCode, value, locationId, properties);
			// Statistics count the attribute type that the AttributeValidator last resolved, when
			// it has one.
			if (statistics != null && top is AttributeValidator)
			{
				SimpleType sta = ((AttributeValidator)top).getMostRecentAttributeType();
				if (sta != null)
				{
					incrementStatistics(sta);
				}
			}
		}

		public override void characters(CharSequence chars, int locationId, int properties)
		{
			if (!contentStarted)
			{
				startContent();
			}
			ContentValidator top = (ContentValidator)stack.peek();
			top.characters(chars, locationId, properties);
		}

		public override void endElement()
		{
			if (!contentStarted)
			{
				startContent();
			}
			// The popped validator sees the end tag before any assertion on the element is tested.
			ContentValidator top = (ContentValidator)stack.pop();
			top.endElement();
			if (builder != null)
			{
				builderDepth--;
				SchemaType type = top.getSchemaType();
				if (type is UserComplexType && ((UserComplexType)type).hasAssertions())
				{
					object lastNode = builder.getLastCompletedElement();
					// Inside the builder's root, the completed element is wrapped in a virtual
					// copy rooted at itself, so assertions see it as the root of its own tree.
					if (builderDepth != 0)
					{
						lastNode = VirtualCopy.makeVirtualCopy((NodeInfo)lastNode, (NodeInfo)lastNode);
					}
					else
					{
						// The root's start tag was written directly in startElement, so its end
						// tag is written here before the completed root is fetched.
						builder.endElement();
						lastNode = builder.getLastCompletedElement();
					}
					testAssertions((NodeInfo)lastNode, (UserComplexType)type);

				}
				// At depth 0 the tree is finished, so the builder is closed, the assertion builder
				// deactivated and the field cleared for the next element with assertions.
				if (builderDepth == 0)
				{
					builder.close();
					assertionBuilder.deactivate();
					builder = null;
				}
			}
			// The underlying receiver goes back to the new top validator, or to the output
			// receiver after the outermost element, when any invalidity is reported.
			if (!stack.isEmpty())
			{
				this.setUnderlyingReceiver((ContentValidator)stack.peek());
			}
			else
			{
				setUnderlyingReceiver(outputReceiver);
				reportIfInvalid();
			}
		}

		public override void endDocument()
		{
			// End of document is passed on first, then invalidity is reported, then any statistics
			// go to the recipient named in the parse options.
			nextReceiver.endDocument();
			reportIfInvalid();
			if (statistics != null)
			{
				getPipelineConfiguration().getParseOptions().getValidationStatisticsRecipient().notifyValidationStatistics(statistics);
			}
		}

		/// <summary>
		/// Returns null when statistics are not being kept.
		/// </summary>
		public virtual java.util.Map getCoverageStatistics()
		{
			return statistics;
		}
	}

}
