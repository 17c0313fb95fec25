/*
 * Implements saxon:validate(). It schema-validates a document, element or attribute node and
 * reports validation failures in a returned map rather than raising them. The second argument's
 * options choose the top-level type, strict or lax processing, attribute-default expansion and
 * whether a validated copy is built. The third argument supplies validation parameters. Elements
 * and documents are copied through a validator into a SequenceOutputter or a Sink, while
 * CurrentNodeTracker records the element being copied so that ErrorCollector can attach location,
 * path and node to each failure. Finally, each collected failure becomes one map.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.lang;
using java.util;
using javax.xml.transform;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.@event;
using net.sf.saxon.trans;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.ee.extfn
{
	/// <summary>
	/// All the work happens in call. The nested classes only share that call's reportedNodes and
	/// errors lists.
	/// </summary>
	public class ValidateFn : SystemFunction
	{
		[LineNumberTable(40)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ValidateFn()
		{
		}

		[LineNumberTable(new byte[]
		{
			11, 103, 98, 98, 135, 110, 99, 166, 99, 99,
			99, 131, 104, 207, 127, 6, 109, 105, 110, 133,
			240, 69, 127, 6, 100, 105, 116, 100, 191, 12,
			245, 69, 127, 6, 103, 108, 110, 191, 63, 130,
			99, 130, 144, 98, 245, 69, 127, 6, 100, 105,
			144, 240, 73, 103, 104, 111, 127, 9, 137, 105,
			107, 105, 154, 144, 118, 101, 98, 167, 103, 105,
			105, 105, 105, 168, 136, 109, 105, 168, 253, 69,
			240, 103, 104, 191, 5, 118, 115, 110, 109, 110,
			122, 165, 118, 114, 113, 110, 109, 110, 122, 165,
			103, 140, 105, 104, 53, 159, 2, 103, 112, 159,
			19, 118, 118, 108, 105, 109, 137, 178, 98, 50,
			255, 18, 71, 226, 60, 98, 105, 104, 105, 130,
			99, 133, 103, 104, 104, 109, 127, 0, 124, 100,
			98, 131, 162, 181, 103, 104, 100, 159, 2, 113,
			200, 113, 99, 159, 2, 114, 159, 3, 105, 103,
			105, 157, 159, 16, 106, 158, 105, 159, 16, 105,
			159, 16, 106, 158, 106, 158, 105, 159, 16, 105,
			159, 16, 105, 147, 105, 191, 21, 106, 101, 115
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/ZeroOrOne<Lnet/sf/saxon/ma/map/MapItem;>;")]
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			// ErrorCollector appends to this list during copying, and the attribute branch appends
			// to it directly.
			List errors = new ArrayList(5);
			// This becomes true only when the options map explicitly sets buildTree to true().
			// With the default buildTree, a valid result includes the node but an invalid one does
			// not.
			bool nodeRequestedOnError = false;
			Configuration configuration = context.getConfiguration();
			NodeInfo item = (NodeInfo)arguments[0].head();
			// An empty first argument gives an empty result rather than an error.
			if (item == null)
			{
				return ZeroOrOne.empty();
			}
			SchemaType schemaType = null;
			// The defaults are mode 1 (the value that strict keeps), no top-level type, defaults
			// expanded and a tree built.
			int validationMode = 1;
			bool expandDefaults = true;
			bool buildTree = true;
			if (arguments.Length >= 2)
			{
				MapItem mapItem = (MapItem)arguments[1].head();
				GroundedValue groundedValue = mapItem.get(new StringValue("buildTree"));
				// An empty sequence for buildTree keeps the default true and leaves
				// nodeRequestedOnError false.
				if (groundedValue != null && groundedValue.head() != null)
				{
					if (!(groundedValue is BooleanValue))
					{
						throw new XPathException("buildTree must be true() or false() or ()");
					}
					buildTree = ((BooleanValue)groundedValue).getBooleanValue();
					nodeRequestedOnError = buildTree;
				}
				groundedValue = mapItem.get(new StringValue("type"));
				if (groundedValue != null)
				{
					if (groundedValue is QNameValue)
					{
						// The QName must name a type known to the configuration. Otherwise
						// XPTY0004 is raised with the QName in the message.
						schemaType = configuration.getSchemaType(((QNameValue)groundedValue).getStructuredQName());
						if (schemaType == null)
						{
							throw new XPathException(new StringBuilder().append("Unknown type ").append(groundedValue).toString(), "XPTY0004");
						}
					}
					else
					{
						throw new XPathException("'type' option in second argument of saxon:validate() must be a QName", "XPTY0004");
					}
				}
				groundedValue = mapItem.get(new StringValue("processContents"));
				if (groundedValue != null)
				{
					if (groundedValue is StringValue)
					{
						string processContents = ((StringValue)groundedValue).getStringValue();
						// The value strict keeps mode 1, lax switches it to 2, and any other
						// string is rejected.
						switch (processContents)
						{
						case "strict":
							break;
						case "lax":
							validationMode = 2;
							break;
						default:
							throw new XPathException("processContents must be 'strict' or 'lax'");
						}
					}
					else
					{
						throw new XPathException("'processContents' option in second argument of saxon:validate() must be a string", "XPTY0004");
					}
				}
				groundedValue = mapItem.get(new StringValue("expandDefaults"));
				if (groundedValue != null)
				{
					if (groundedValue is BooleanValue)
					{
						expandDefaults = ((BooleanValue)groundedValue).getBooleanValue();
					}
					else
					{
						throw new XPathException("expandDefaults must be true() or false()");
					}
				}
			}
			ValidationParams validationParams = new ValidationParams();
			if (arguments.Length >= 3)
			{
				MapItem options = (MapItem)arguments[2].head();
				// Each entry becomes a validation parameter. A string key such as "limit" is
				// turned into a QName with an empty prefix and namespace and local name limit,
				// while QName keys are used as given.
				Iterator iterator = options.keyValuePairs().iterator();
				while (iterator.hasNext())
				{
					KeyValuePair keyValuePair = (KeyValuePair)iterator.next();
					AtomicValue key = keyValuePair.key;
					QNameValue keyName;
					if (key is QNameValue)
					{
						keyName = (QNameValue)key;
					}
					else
					{
						if (!(key is StringValue))
						{
							throw new XPathException("key value in third argument to saxon:validate must be a string or QName");
						}
						keyName = new QNameValue("", "", key.getStringValue());
					}
					validationParams.put(keyName.getStructuredQName(), keyValuePair.value);
				}
			}
			else
			{
				validationParams = new ValidationParams();
			}
			ParseOptions parseOptions = new ParseOptions();
			parseOptions.setValidationParams(validationParams);
			parseOptions.setSchemaValidationMode(validationMode);
			parseOptions.setTopLevelType(schemaType);
			parseOptions.setExpandAttributeDefaults(expandDefaults);
			// This lets validation continue past the first failure, so every invalidity reaches
			// ErrorCollector instead of only the first.
			parseOptions.setContinueAfterValidationErrors(true);
			// This list holds at most one node, because trackNode clears it before adding.
			List reportedNodes = new ArrayList(1);
			PipelineConfiguration pipelineConfiguration = context.getController().makePipelineConfiguration();
			pipelineConfiguration.setParseOptions(parseOptions);
			pipelineConfiguration.setXPathContext(context);
			// Registers the tracker as the pipeline's CopyInformee component. Its notifications
			// fill reportedNodes, which ErrorCollector then reads.
			pipelineConfiguration.setComponent(ikvm.@internal.ClassLiteral<CopyInformee>.Value.getName(), new CurrentNodeTracker(reportedNodes));
			parseOptions.setInvalidityHandler(new ErrorCollector(this, reportedNodes, errors));
			NodeInfo resultNode;
			switch (item.getNodeKind())
			{
			case net.sf.saxon.type.Type.ELEMENT:
			{
				SequenceReceiver sequenceReceiver;
				// When no tree is wanted, a Sink discards the validator's output, so only the
				// collected errors matter.
				if (buildTree)
				{
					sequenceReceiver = new SequenceOutputter(pipelineConfiguration);
				}
				else
				{
					sequenceReceiver = new Sink(pipelineConfiguration);
				}
				// The top-level element name is taken from the input node itself.
				parseOptions.setTopLevelElement(NameOfNode.makeName(item).getStructuredQName());
				Receiver elementValidator = configuration.getElementValidator(sequenceReceiver, parseOptions, ExplicitLocation.UNKNOWN_LOCATION);
				elementValidator.setPipelineConfiguration(sequenceReceiver.getPipelineConfiguration());
				elementValidator.setSystemId(item.getBaseURI());
				// Copying the node into the validator drives the validation. Failures reach the
				// invalidity handler installed above.
				item.copy(elementValidator, 2, ExplicitLocation.UNKNOWN_LOCATION);
				// The validated copy is the first item written to the SequenceOutputter. The
				// result is null when only a Sink was used.
				resultNode = buildTree ? (NodeInfo)((SequenceOutputter)sequenceReceiver).getFirstItem() : null;
				break;
			}
			case net.sf.saxon.type.Type.ATTRIBUTE:
			{
				// Attributes are validated directly rather than through a receiver pipeline.
				// Without a simple type in the options, the attribute is validated by its name and
				// the returned annotation is used. A complex type from the options also takes that
				// path.
				object typeAnnotation = BuiltInAtomicType.UNTYPED_ATOMIC;
				if (schemaType is SimpleType)
				{
					SimpleType simpleType = (SimpleType)schemaType;
					typeAnnotation = simpleType;
					// A non-null failure means the string value does not conform. It is recorded
					// with code XTTE1540, the type and the node's path, and the annotation stays
					// the simple type.
					ValidationFailure validationFailure = simpleType.validateContent(item.getStringValue(), DummyNamespaceResolver.getInstance(), context.getConfiguration().getConversionRules());
					if (validationFailure != null)
					{
						StringBuilder stringBuilder = new StringBuilder().append("Attribute value ");
						ValidationFailure attributeFailure = new ValidationFailure(stringBuilder.append(Err.wrap(item.getStringValue(), 4)).append(" does not match the required type ").append(schemaType.getDescription()).append(". ").append(validationFailure.getMessage()).toString());
						attributeFailure.setErrorCode("XTTE1540");
						attributeFailure.setSchemaType(schemaType);
						attributeFailure.setPath(AbsolutePath.pathToNode(item));
						errors.add(attributeFailure);
					}
				}
				else
				{
					try
					{
						typeAnnotation = configuration.validateAttribute(NameOfNode.makeName(item).getStructuredQName(), item.getStringValue(), validationMode);
					}
					catch (ValidationException ex)
					{
						ValidationFailure exceptionFailure = ex.getValidationFailure();
						exceptionFailure.setInvalidNode(item);
						errors.add(exceptionFailure);
					}
				}
				if (buildTree)
				{
					// A built result is a new parentless node carrying the original name, the
					// string value and the chosen annotation.
					Orphan orphan = new Orphan(configuration);
					orphan.setNodeKind(2);
					orphan.setNodeName(NameOfNode.makeName(item));
					orphan.setStringValue(item.getStringValue());
					orphan.setTypeAnnotation((SchemaType)typeAnnotation);
					resultNode = orphan;
				}
				else
				{
					resultNode = null;
				}
				break;
			}
			// This case uses a document validator opened with the node's base URI; otherwise it
			// mirrors the element case.
			case 9:
			{
				SequenceReceiver sequenceReceiver;
				if (buildTree)
				{
					sequenceReceiver = new SequenceOutputter(pipelineConfiguration);
				}
				else
				{
					sequenceReceiver = new Sink(pipelineConfiguration);
				}
				Receiver documentValidator = configuration.getDocumentValidator(sequenceReceiver, item.getBaseURI(), parseOptions, null);
				documentValidator.setPipelineConfiguration(sequenceReceiver.getPipelineConfiguration());
				documentValidator.setSystemId(item.getBaseURI());
				item.copy(documentValidator, 2, ExplicitLocation.UNKNOWN_LOCATION);
				resultNode = buildTree ? (NodeInfo)((SequenceOutputter)sequenceReceiver).getFirstItem() : null;
				break;
			}
			default:
				throw new XPathException("Input to saxon:validate must be a document, element, or attribute node", "XPTY0004");
			}
			DictionaryMap result = new DictionaryMap();
			// A valid result holds valid=true, plus node when buildTree is true.
			if (errors.isEmpty())
			{
				if (buildTree)
				{
					result.initialPut("node", resultNode);
				}
				result.initialPut("valid", BooleanValue.TRUE);
				return new ZeroOrOne(result);
			}
			result.initialPut("valid", BooleanValue.FALSE);
			// On failure the node is added only when buildTree was explicitly true().
			if (nodeRequestedOnError)
			{
				result.initialPut("node", resultNode);
			}
			List errorMaps = new ArrayList(errors.size());
			Iterator errorIterator = errors.iterator();
			while (errorIterator.hasNext())
			{
				ValidationFailure failure = (ValidationFailure)(Invalidity)errorIterator.next();
				DictionaryMap errorMap = new DictionaryMap();
				// Optional fields are included only when set, with -1 marking a missing spec part,
				// line or column and null marking the others. An error map may therefore hold
				// anything from just message up to every key.
				if (failure.getErrorCodeQName() != null)
				{
					errorMap.initialPut("code", new QNameValue(failure.getErrorCodeQName(), BuiltInAtomicType.QNAME));
				}
				errorMap.initialPut("message", new StringValue(failure.getMessage()));
				if (failure.getSchemaPart() != -1)
				{
					errorMap.initialPut("specPart", new Int64Value((long)failure.getSchemaPart()));
				}
				if (failure.getConstraintName() != null)
				{
					errorMap.initialPut("constraint", new StringValue(failure.getConstraintName()));
				}
				if (failure.getConstraintClauseNumber() != null)
				{
					errorMap.initialPut("clause", new StringValue(failure.getConstraintClauseNumber()));
				}
				if (failure.getLineNumber() != -1)
				{
					errorMap.initialPut("line", new Int64Value((long)failure.getLineNumber()));
				}
				if (failure.getColumnNumber() != -1)
				{
					errorMap.initialPut("column", new Int64Value((long)failure.getColumnNumber()));
				}
				if (failure.getSystemId() != null)
				{
					errorMap.initialPut("systemId", new StringValue(failure.getSystemId()));
				}
				if (failure.getPublicId() != null)
				{
					errorMap.initialPut("publicId", new StringValue(failure.getPublicId()));
				}
				if (failure.getInvalidNode() != null)
				{
					errorMap.initialPut("node", failure.getInvalidNode());
				}
				if (failure.getPath() != null)
				{
					errorMap.initialPut("path", new StringValue(failure.getPath().getPathUsingUris()));
				}
				errorMaps.add(errorMap);
			}
			// The errors sequence holds one map per failure, in the order the failures were
			// collected.
			result.initialPut("errors", SequenceExtent.makeSequenceExtent(errorMaps));
			return new ZeroOrOne(result);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			124, 102, 104
		})]
		[ModifiersAttribute(Modifiers.Private | Modifiers.Static | Modifiers.Synthetic)]
		private static object trackNode(List reportedNodes, NodeInfo n)
		{
			// Clearing first keeps only the latest element, so a failure is linked to whichever
			// element was notified most recently before it was reported.
			reportedNodes.clear();
			reportedNodes.add(n);
			return null;
		}

		/// <summary>
		/// Invalidity handler for a single call. Starting and ending reporting do nothing, and each
		/// reported invalidity is appended to the shared errors list.
		/// </summary>
		internal class ErrorCollector : java.lang.Object, InvalidityHandler
		{
			internal ValidateFn outer;

			internal List reportedNodes;

			internal List errors;

			[LineNumberTable(178)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal ErrorCollector(ValidateFn outer, List reportedNodes, List errors)
			{
				this.outer = outer;
				this.reportedNodes = reportedNodes;
				this.errors = errors;
			}

			public virtual void startReporting(string systemId)
			{
			}

			[LineNumberTable(new byte[]
			{
				160, 82, 109, 124, 127, 2, 156, 109
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual void reportInvalidity(Invalidity invalidity)
			{
				// When an element has been tracked, that node supplies the locator, absolute path
				// and invalid node of the failure. With none tracked, the invalidity is stored
				// exactly as received.
				if (!this.reportedNodes.isEmpty())
				{
					ValidationFailure failure = (ValidationFailure)invalidity;
					failure.setSourceLocator((SourceLocator)this.reportedNodes.get(0));
					failure.setPath(AbsolutePath.pathToNode((NodeInfo)this.reportedNodes.get(0)));
					failure.setInvalidNode((NodeInfo)this.reportedNodes.get(0));
				}
				this.errors.add(invalidity);
			}

			[Signature("()Lnet/sf/saxon/om/Sequence<*>;")]
			public virtual Sequence endReporting()
			{
				return null;
			}
		}

		/// <summary>
		/// Forwards each element-node notification to trackNode, so the shared list holds the most
		/// recently notified element.
		/// </summary>
		private sealed class CurrentNodeTracker : CopyInformee
		{
			private readonly List reportedNodes;

			internal CurrentNodeTracker(List reportedNodes)
			{
				this.reportedNodes = reportedNodes;
			}

			public object notifyElementNode(NodeInfo node)
			{
				return ValidateFn.trackNode(this.reportedNodes, node);
			}
		}
	}
}
