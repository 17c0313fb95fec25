/*
 * Runs a compiled stylesheet, passed in as an external object, against a source node and returns
 * the root of the tree it builds. If either the stylesheet or the source is absent, it returns an
 * empty sequence. An optional third argument supplies global parameters: element and attribute
 * nodes, each element child of a document node, and string- or QName-keyed map entries. The
 * parameter set is filled before the new controller is initialized, and the output goes to a
 * builder taken from the calling context's controller.
 */
namespace com.weldelia.functions.extfn
{
	/// <summary>
	/// A run-time implementation of the saxon:transform() function
	/// </summary>

	public class TransformFn : net.sf.saxon.functions.SystemFunction
	{
		/// <summary>
		/// The parameter name is the node's own name and its value is the atomized content, so an
		/// element p with text 3 yields parameter p with the atomic value "3".
		/// </summary>
		private static void  setTransformerParameter(net.sf.saxon.om.Item param, net.sf.saxon.expr.instruct.GlobalParameterSet transformerParams, net.sf.saxon.om.NodeInfo node)
		{
			net.sf.saxon.om.NodeName qName = net.sf.saxon.om.NameOfNode.makeName((net.sf.saxon.om.NodeInfo) param);
			net.sf.saxon.om.AtomicSequence typedValue = param.atomize();
			transformerParams.put(qName.getStructuredQName(), typedValue);
		}
		
		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			try
			{
				net.sf.saxon.value.ExternalObject stylesheetItem = (net.sf.saxon.value.ExternalObject) arguments[0].head();
				if (stylesheetItem == null)
				{
					return net.sf.saxon.om.ZeroOrOne.empty();
				}
				net.sf.saxon.PreparedStylesheet sheet = (net.sf.saxon.PreparedStylesheet) stylesheetItem.getObject();
				net.sf.saxon.om.NodeInfo doc = (net.sf.saxon.om.NodeInfo) arguments[1].head();
				if (doc == null)
				{
					return net.sf.saxon.om.ZeroOrOne.empty();
				}

				net.sf.saxon.trans.XsltController transformer = sheet.newController();
				net.sf.saxon.expr.instruct.GlobalParameterSet transformerParams = new net.sf.saxon.expr.instruct.GlobalParameterSet();

				// Parameters are read only when exactly three arguments are supplied.
				if (arguments.Length == 3)
				{
					net.sf.saxon.om.SequenceIterator iter = arguments[2].iterate();
					net.sf.saxon.om.Item param;
					while ((param = iter.next()) != null)
					{
						if (param is net.sf.saxon.om.NodeInfo)
						{
							switch (((net.sf.saxon.om.NodeInfo) param).getNodeKind())
							{
								case net.sf.saxon.type.Type.ELEMENT:
								case net.sf.saxon.type.Type.ATTRIBUTE:
									setTransformerParameter(param, transformerParams, doc);
									break;
								case net.sf.saxon.type.Type.DOCUMENT:
									// Only element children are used; text, comment and
									// processing-instruction children of the document node are
									// skipped.
									net.sf.saxon.tree.iter.AxisIterator children = ((net.sf.saxon.om.NodeInfo) param).iterateAxis(net.sf.saxon.om.AxisInfo.CHILD, net.sf.saxon.pattern.NodeKindTest.ELEMENT);
									net.sf.saxon.om.NodeInfo child;
									while ((child = children.next()) != null)
									{
										setTransformerParameter(child, transformerParams, doc);
									}
									break;
								default:
									throw new net.sf.saxon.trans.XPathException("Parameters passed to saxon:transform() must be element, attribute, or document nodes");
							}
						}
						else if (param is net.sf.saxon.ma.map.MapItem)
						{
							java.util.Iterator entries = ((net.sf.saxon.ma.map.MapItem) param).keyValuePairs().iterator();
							while (entries.hasNext())
							{
								net.sf.saxon.ma.map.KeyValuePair entry = (net.sf.saxon.ma.map.KeyValuePair) entries.next();
								net.sf.saxon.value.AtomicValue key = entry.key;
								// The entry's value is materialized so the stored parameter is a
								// grounded sequence rather than a lazy one.
								net.sf.saxon.om.GroundedValue value = ((net.sf.saxon.om.Sequence) entry.value).materialize();
								if (key is net.sf.saxon.value.StringValue)
								{
									// A string key such as "x" becomes the no-namespace name x;
									// keys of any other type are skipped without error.
									transformerParams.put(new net.sf.saxon.om.StructuredQName("", "", key.getStringValue()), value);
								}
								else if (key is net.sf.saxon.value.QNameValue)
								{
									transformerParams.put(((net.sf.saxon.value.QNameValue) key).getStructuredQName(), value);
								}
							}
						}
						else
						{
							throw new net.sf.saxon.trans.XPathException("Parameters passed to saxon:transform() must be nodes");
						}
					}
				}

				// The result tree is built by a builder from the calling controller, not from the
				// new transformer.
				net.sf.saxon.Controller controller = context.getController();
				net.sf.saxon.@event.Builder treeb = controller.makeBuilder();
				if (treeb is net.sf.saxon.tree.tiny.TinyBuilder)
				{
					((net.sf.saxon.tree.tiny.TinyBuilder) treeb).setStatistics(context.getConfiguration().getTreeStatistics().TINY_TREE_STATISTICS);
				}

				// Supplied values are converted to the declared types of the stylesheet's
				// parameters as function arguments would be.
				transformer.setApplyFunctionConversionRulesToExternalVariables(true);
				// This must come after the parameter set is complete, since the set is handed over
				// here.
				transformer.initializeController(transformerParams);
				transformer.applyTemplates(doc, new net.sf.saxon.@event.TreeReceiver(treeb));
				// The root is read only after applyTemplates has finished writing to the builder.
				net.sf.saxon.om.NodeInfo result = treeb.getCurrentRoot();
				return new net.sf.saxon.om.ZeroOrOne(result);
			}
			catch (javax.xml.transform.TransformerException e)
			{
				// Transformation failures are rethrown as XPath errors to the calling expression.
				throw net.sf.saxon.trans.XPathException.makeXPathException(e);
			}
		}
	}
}
