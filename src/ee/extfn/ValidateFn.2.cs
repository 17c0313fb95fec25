/*
 * Validates a document, element or attribute node against the loaded schema and returns an XDM map
 * holding "valid", and optionally "node" and "errors". The call method reads the optional
 * second-argument map into local settings and the third-argument map into ValidationParams. It
 * then builds ParseOptions and a pipeline. Documents and elements are copied as events through a
 * schema validator into either a SequenceOutputter, which keeps the result tree, or a Sink, which
 * discards it; attributes are checked directly. Two inner helpers share one error list: the
 * invalidity handler records each error, and the copy informee points recorded errors back at the
 * original nodes instead of their copies.
 */
using System;

namespace com.weldelia.ee.extfn
{
	using Configuration = net.sf.saxon.Configuration;
	using Invalidity = net.sf.saxon.lib.Invalidity;
	using ParseOptions = net.sf.saxon.lib.ParseOptions;
	using Validation = net.sf.saxon.lib.Validation;
	using CopyInformee = net.sf.saxon.@event.CopyInformee;
	using PipelineConfiguration = net.sf.saxon.@event.PipelineConfiguration;
	using Receiver = net.sf.saxon.@event.Receiver;
	using SequenceOutputter = net.sf.saxon.@event.SequenceOutputter;
	using SequenceReceiver = net.sf.saxon.@event.SequenceReceiver;
	using Sink = net.sf.saxon.@event.Sink;
	using SystemFunction = net.sf.saxon.functions.SystemFunction;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using DummyNamespaceResolver = net.sf.saxon.expr.instruct.DummyNamespaceResolver;
	using ExplicitLocation = net.sf.saxon.expr.parser.ExplicitLocation;
	using HashTrieMap = net.sf.saxon.ma.map.HashTrieMap;
	using KeyValuePair = net.sf.saxon.ma.map.KeyValuePair;
	using MapItem = net.sf.saxon.ma.map.MapItem;
	using AbsolutePath = net.sf.saxon.om.AbsolutePath;
	using NameOfNode = net.sf.saxon.om.NameOfNode;
	using NodeInfo = net.sf.saxon.om.NodeInfo;
	using NamespaceResolver = net.sf.saxon.om.NamespaceResolver;
	using Sequence = net.sf.saxon.om.Sequence;
	using StructuredQName = net.sf.saxon.om.StructuredQName;
	using XPathException = net.sf.saxon.trans.XPathException;
	using List = java.util.List;
	using Iterator = java.util.Iterator;
	using ConversionRules = net.sf.saxon.lib.ConversionRules;
	using ValidationException = net.sf.saxon.type.ValidationException;
	using BuiltInAtomicType = net.sf.saxon.type.BuiltInAtomicType;
	using SchemaType = net.sf.saxon.type.SchemaType;
	using ValidationFailure = net.sf.saxon.type.ValidationFailure;
	using ValidationParams = net.sf.saxon.type.ValidationParams;
	using Orphan = net.sf.saxon.tree.util.Orphan;
	using AtomicValue = net.sf.saxon.value.AtomicValue;
	using BooleanValue = net.sf.saxon.value.BooleanValue;
	using EmptySequence = net.sf.saxon.value.EmptySequence;
	using QNameValue = net.sf.saxon.value.QNameValue;
	using SequenceExtent = net.sf.saxon.value.SequenceExtent;
	using StringValue = net.sf.saxon.value.StringValue;
	using Int64Value = net.sf.saxon.value.Int64Value;

	/// <summary>
	/// Implements the saxon:validate extension function. The node supplied as the first argument is
	/// validated, and a map is returned that reports whether it is valid, optionally the validated node,
	/// and the details of any validation errors.
	/// </summary>
	public class ValidateFn : SystemFunction
	{
		/// <summary>
		/// Passed as the copy-options argument to every NodeInfo.copy call below.
		/// </summary>
		private const int CopyAllNamespaces = 2;

		/// <summary>
		/// Returns the empty sequence for an empty first argument. Otherwise it returns the result
		/// map or throws XPathException for bad options or an unsupported node kind.
		/// </summary>
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			// Every validation error found during this call is added here; an empty list at the
			// end is the only test of validity.
			List feedback = new java.util.ArrayList(5);
			// Becomes 1 only when buildTree is given explicitly as true, unlike buildTree, which
			// defaults to 1. With no options, a valid result carries "node" but an invalid result
			// does not.
			int buildTreeRequested = 0;
			int buildTree;
			Configuration config = context.getConfiguration();
			// head() of an empty sequence is null, so an empty first argument reaches the early
			// return below.
			NodeInfo arg = (NodeInfo)arguments[0].head();
			if (arg == null)
			{
				// implementation-defined behaviour
				return EmptySequence.getInstance();
			}
			SchemaType type = null;
			// Defaults used when no options map is supplied: strict validation, attribute defaults
			// expanded, tree built.
			int processContents = Validation.STRICT;
			int expandDefaults = 1;
			buildTree = 1;
			if (arguments.Length >= 2)
			{
				MapItem options = (MapItem)arguments[1].head();
				Sequence buildTreeVal = options.get(new StringValue("buildTree"));
				// An absent key or an empty value leaves buildTree at its default of true.
				if (buildTreeVal != null && buildTreeVal.head() != null)
				{
					// A single atomic value is its own Sequence, so the option value can be
					// type-tested directly.
					if (buildTreeVal is BooleanValue)
					{
						buildTree = ((BooleanValue)buildTreeVal).getBooleanValue() ? 1 : 0;
						buildTreeRequested = buildTree;
					}
					else
					{
						throw new XPathException("buildTree must be true() or false() or ()");
					}
				}
				Sequence _type = options.get(new StringValue("type"));
				// When absent, type stays null and no top-level type is imposed.
				if (_type != null)
				{
					if (_type is QNameValue)
					{
						// The type must already be known to the Configuration; a QName naming no
						// loaded type is rejected.
						type = config.getSchemaType(((QNameValue)_type).getStructuredQName());
						if (type == null)
						{
							throw new XPathException("Unknown type " + _type, "XPTY0004");
						}
					}
					else
					{
						throw new XPathException("'type' option in second argument of saxon:validate() must be a QName", "XPTY0004");
					}
				}
				Sequence pc = options.get(new StringValue("processContents"));
				if (pc != null)
				{
					if (pc is StringValue)
					{
						string pcs = ((StringValue)pc).getStringValue();
						// C# string == compares content; "strict" matches the default, so nothing
						// changes.
						if (pcs == ("strict"))
						{
						}
						else if (pcs == ("lax"))
						{
							processContents = Validation.LAX;
						}
						else
						{
							throw new XPathException("processContents must be 'strict' or 'lax'");
						}
					}
					else
					{
						throw new XPathException("'processContents' option in second argument of saxon:validate() must be a string", "XPTY0004");
					}
				}
				Sequence ed = options.get(new StringValue("expandDefaults"));
				if (ed != null)
				{
					if (ed is BooleanValue)
					{
						expandDefaults = ((BooleanValue)ed).getBooleanValue() ? 1 : 0;
					}
					else
					{
						throw new XPathException("processContents must be true() or false()");
					}
				}
			}
			ValidationParams options2 = new ValidationParams();
			if (arguments.Length >= 3)
			{
				// options2 supplies setValidationParameters
				MapItem map = (MapItem)arguments[2].head();
				// String keys become QNames in no namespace, so "p" and a no-namespace QName p
				// name the same parameter.
				Iterator it = map.iterator();
				while (it.hasNext())
				{
					KeyValuePair kvp = (KeyValuePair)it.next();
					AtomicValue key = kvp.key;
					QNameValue qn;
					if (key is QNameValue)
					{
						qn = (QNameValue)key;
					}
					else if (key is StringValue)
					{
						qn = new QNameValue("", "", key.getStringValue());
					}
					else
					{
						throw new XPathException("key value in third argument to saxon:validate must be a string or QName");
					}
					options2.put(qn.getStructuredQName(), kvp.value);
				}
			}
			else
			{
				options2 = new ValidationParams();
			}
			// The ParseOptions supplies setSchemaValidation and setTopLevelType
			ParseOptions parseOptions = new ParseOptions();
			parseOptions.setValidationParams(options2);
			parseOptions.setSchemaValidationMode(processContents);
			parseOptions.setTopLevelType(type);
			parseOptions.setExpandAttributeDefaults(expandDefaults == 1);
			// Lets validation run on after the first error, so every error reaches the invalidity
			// handler and "errors" can hold many entries.
			parseOptions.setContinueAfterValidationErrors(true);
			List errorList = new java.util.ArrayList(1);

			// Override the Invalidity Handler to capture the invalid messages
			PipelineConfiguration pipe = context.getController().makePipelineConfiguration();
			pipe.setParseOptions(parseOptions);
			// Registered under the CopyInformee class name so that node copying during validation
			// notifies the helper that rewrites error nodes.
			pipe.setComponent(ikvm.@internal.ClassLiteral<CopyInformee>.Value.getName(), new CopyInformeAnonymousInnerClassHelper(this, errorList));
			// Both helpers share errorList; only the handler also writes to feedback.
			parseOptions.setInvalidityHandler(new InvalidityHandlerAnonymousInnerClassHelper(this, errorList, feedback));

			int nodeKind = arg.getNodeKind();
			SequenceReceiver validator;
			NodeInfo validatedNode;
			switch (nodeKind)
			{
				case net.sf.saxon.type.Type.DOCUMENT:
					if (buildTree == 1)
					{
						validator = new SequenceOutputter(pipe);
					}
					else
					{
						validator = new Sink(pipe);
					}
					// The document validator sits in front of the receiver and checks events as
					// they pass through it.
					Receiver val = config.getDocumentValidator(validator, arg.getBaseURI(), parseOptions, null);
					val.setPipelineConfiguration(validator.getPipelineConfiguration());
					val.setSystemId(arg.getBaseURI());
					// Copying the node as events is what drives validation; errors go to the
					// invalidity handler rather than being thrown.
					arg.copy(val, CopyAllNamespaces, ExplicitLocation.UNKNOWN_LOCATION);
					validatedNode = buildTree == 0 ? null : (NodeInfo)((SequenceOutputter)validator).getFirstItem();
					break;
				case net.sf.saxon.type.Type.ELEMENT:
					if (buildTree == 1)
					{
						validator = new SequenceOutputter(pipe);
					}
					else
					{
						validator = new Sink(pipe);
					}
					// The element's own name is set as the required top-level element before the
					// element validator is created from parseOptions.
					parseOptions.setTopLevelElement(NameOfNode.makeName(arg).getStructuredQName());
					SequenceReceiver elementValidator = config.getElementValidator(validator, parseOptions, ExplicitLocation.UNKNOWN_LOCATION);
					elementValidator.setPipelineConfiguration(validator.getPipelineConfiguration());
					elementValidator.setSystemId(arg.getBaseURI());
					arg.copy(elementValidator, CopyAllNamespaces, ExplicitLocation.UNKNOWN_LOCATION);
					validatedNode = buildTree == 0 ? null : (NodeInfo)((SequenceOutputter)validator).getFirstItem();
					break;
				case net.sf.saxon.type.Type.ATTRIBUTE:
					// Attributes bypass the pipeline. The result annotation starts as
					// xs:anyAtomicType and is replaced only when a type applies.
					SchemaType schemaType = BuiltInAtomicType.ANY_ATOMIC;
					// A simple type given in the options is checked against the attribute's string
					// value, and a null failure means valid. The annotation stays set to that type
					// even when validation fails.
					if (type != null && type is net.sf.saxon.type.SimpleType)
					{
						schemaType = (net.sf.saxon.type.SimpleType)type;
						net.sf.saxon.type.SimpleType st = (net.sf.saxon.type.SimpleType)schemaType;
						string actual = arg.getStringValue();
						DummyNamespaceResolver resolver = DummyNamespaceResolver.getInstance();
						ConversionRules rules = context.getConfiguration().getConversionRules();
						ValidationFailure failure = st.validateContent(actual, resolver, rules);
						if (failure != null)
						{
							// Wraps the failure with error code XTTE1540, the requested type and
							// the attribute's path, so its error map gets "code", "message" and
							// "path".
							ValidationFailure f2 = new ValidationFailure("Attribute value " + net.sf.saxon.trans.Err.wrap(arg.getStringValue(), net.sf.saxon.trans.Err.VALUE) + " does not match the required type " + type.getDescription() + ". " + failure.getMessage());
							f2.setErrorCode("XTTE1540");
							f2.setSchemaType(type);
							f2.setPath(AbsolutePath.pathToNode(arg));
							feedback.add(f2);
						}
					}
					else if (processContents == Validation.STRICT || processContents == Validation.LAX)
					{
						try
						{
							// On a ValidationException, schemaType keeps its xs:anyAtomicType
							// default and the failure is recorded against the input attribute.
							schemaType = config.validateAttribute(NameOfNode.makeName(arg).getStructuredQName(), arg.getStringValue(), processContents);
						}
						catch (ValidationException err)
						{
							ValidationFailure vf = err.getValidationFailure();
							vf.setInvalidNode(arg);
							feedback.add(vf);
						}
					}
					else
					{
						// Validation is skipped for attribute nodes unless invoked as strict or lax
						validatedNode = arg;
						break;
					}
					if (buildTree == 1)
					{
						// Builds a new parentless attribute that copies the input's name and value
						// and carries the type found above.
						Orphan attr = new Orphan(config);
						attr.setNodeKind(net.sf.saxon.type.Type.ATTRIBUTE);
						attr.setNodeName(NameOfNode.makeName(arg));
						attr.setStringValue(arg.getStringValue());
						attr.setTypeAnnotation(schemaType == null ? null : (SchemaType)schemaType);
						validatedNode = attr;
					}
					else
					{
						validatedNode = null;
					}
					break;
				default:
					throw new XPathException("Input to saxon:validate must be a document, element, or attribute node", "XPTY0004");
			}
			HashTrieMap resultMap = new HashTrieMap();
			// Valid result: "node" appears unless buildTree was set to false.
			if (feedback.isEmpty())
			{
				if (buildTree == 1)
				{
					resultMap.initialPut(new StringValue("node"), validatedNode);
				}
				resultMap.initialPut(new StringValue("valid"), BooleanValue.TRUE);
				return resultMap;
			}
			// Invalid result: "node" appears only when buildTree was explicitly true. Its value is
			// the tree built despite the errors, or for attributes the annotated copy.
			resultMap.initialPut(new StringValue("valid"), BooleanValue.FALSE);
			if (buildTreeRequested != 0)
			{
				resultMap.initialPut(new StringValue("node"), validatedNode);
			}
			// Add the error feedback to map structure
			List errors = new java.util.ArrayList(feedback.size());
			Iterator ff = feedback.iterator();
			while (ff.hasNext())
			{
				// Each feedback entry is cast to ValidationFailure to reach its detail accessors.
				Invalidity fb = (Invalidity)ff.next();
				ValidationFailure vf = (ValidationFailure)fb;
				HashTrieMap eMap = new HashTrieMap();
				// Only details that are present become keys; -1 is the marker for an absent spec
				// part, line or column.
				if (vf.getErrorCodeQName() != null)
				{
					eMap.initialPut(new StringValue("code"), new QNameValue(vf.getErrorCodeQName(), BuiltInAtomicType.QNAME));
				}
				eMap.initialPut(new StringValue("message"), new StringValue(vf.getMessage()));
				if (vf.getSchemaPart() != -1)
				{
					eMap.initialPut(new StringValue("specPart"), new Int64Value(vf.getSchemaPart()));
				}
				if (vf.getConstraintName() != null)
				{
					eMap.initialPut(new StringValue("constraint"), new StringValue(vf.getConstraintName()));
				}
				if (vf.getConstraintClauseNumber() != null)
				{
					eMap.initialPut(new StringValue("clause"), new StringValue(vf.getConstraintClauseNumber()));
				}
				if (vf.getLineNumber() != -1)
				{
					eMap.initialPut(new StringValue("line"), new Int64Value(vf.getLineNumber()));
				}
				if (vf.getColumnNumber() != -1)
				{
					eMap.initialPut(new StringValue("column"), new Int64Value(vf.getColumnNumber()));
				}
				if (vf.getSystemId() != null)
				{
					eMap.initialPut(new StringValue("systemId"), new StringValue(vf.getSystemId()));
				}
				if (vf.getPublicId() != null)
				{
					eMap.initialPut(new StringValue("publicId"), new StringValue(vf.getPublicId()));
				}
				if (vf.getInvalidNode() != null)
				{
					eMap.initialPut(new StringValue("node"), vf.getInvalidNode());
				}
				if (vf.getPath() != null)
				{
					// The path is rendered with namespace URIs rather than prefixes.
					eMap.initialPut(new StringValue("path"), new StringValue(vf.getPath().getPathUsingUris()));
				}
				errors.add(eMap);
			}
			// "errors" holds one map per error, in the order the errors were reported.
			resultMap.initialPut(new StringValue("errors"), SequenceExtent.makeSequenceExtent(errors));
			return resultMap;
		}

		public ValidateFn()
		{
		}

		/// <summary>
		/// Receives a callback for each node copied in the pipeline and keeps error reports
		/// pointing at caller-supplied nodes rather than internal copies.
		/// </summary>
		private class CopyInformeAnonymousInnerClassHelper : CopyInformee
		{
			private readonly ValidateFn outerInstance;

			private java.util.List errorList;

			public CopyInformeAnonymousInnerClassHelper(ValidateFn outerInstance, java.util.List errorList)
			{
				this.outerInstance = outerInstance;
				this.errorList = errorList;
			}

			/// <summary>
			/// If a copied node is recorded in an error, the original node is recorded in its place.
			/// </summary>
			public virtual object notifyCopy(NodeInfo original, object copy)
			{
				// Only errors in errorList are scanned, which are those reported since the last
				// startReporting.
				Iterator ip = errorList.iterator();
				while (ip.hasNext())
				{
					Invalidity inv = (Invalidity)ip.next();
					if (inv is ValidationFailure)
					{
						// A match means the error names the copy; it is changed to name the
						// original, so the error's "node" entry refers to the input tree.
						if (copy.Equals(((ValidationFailure)inv).getInvalidNode()))
						{
							((ValidationFailure)inv).setInvalidNode(original);
						}
					}
				}
				// The copy itself is returned unchanged.
				return copy;
			}
		}

		private class InvalidityHandlerAnonymousInnerClassHelper : net.sf.saxon.lib.InvalidityHandler
		{
			private readonly ValidateFn outerInstance;

			private java.util.List errorList;

			private java.util.List feedback;

			public InvalidityHandlerAnonymousInnerClassHelper(ValidateFn outerInstance, java.util.List errorList, java.util.List feedback)
			{
				this.outerInstance = outerInstance;
				this.errorList = errorList;
				this.feedback = feedback;
			}

			/// <summary>
			/// Reports an error detected during validation.
			/// </summary>
			/// <param name="message">An object containing information about the
			/// error that has been detected.</param>
			/// <exception cref="XPathException"></exception>
			public virtual void reportInvalidity(Invalidity message)
			{
				// feedback keeps every error for the whole call, while errorList is emptied on
				// each startReporting.
				feedback.add(message);
				errorList.add(message);
			}

			/// <summary>
			/// Start reporting errors
			/// </summary>
			public virtual void startReporting()
			{
				// Clears only errorList, so errors in feedback survive across reporting rounds.
				errorList.clear();
			}

			/// <summary>
			/// Ends reporting errors detected during validation.
			/// </summary>
			/// <returns>true if one or more errors were reported, false if none</returns>
			public virtual bool endReporting()
			{
				// Reports whether any error arrived since the last startReporting.
				if (errorList.isEmpty())
				{
					return false;
				}
				else
				{
					return true;
				}
			}
		}
	}
}
