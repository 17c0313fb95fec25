using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.sxpath;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.trans
{
	/// <summary>
	/// The xsl:evaluate instruction: the target expression is compiled when the instruction runs,
	/// with the with-param values (declared and from the map) as its variables.
	/// </summary>
	public class EvaluateInstr : Instruction
	{
		private Expression xpath;

		private SequenceType requiredType;

		private Expression contextItem;

		private Expression baseUri;

		private Expression namespaceContext;

		private Expression schemaAware;

		private Expression dynamicParams;

		private Expression optionsExpression;

		/// <summary>
		/// Starts empty, so the loops in iterate and export run zero times when no with-params are
		/// set.
		/// </summary>
		private WithParam[] actualParams = new WithParam[0];

		private string defaultXPathNamespace;

		/// <summary>
		/// The empty string stands for no namespace. export writes it as "##".
		/// </summary>
		private Set importedSchemaNamespaces = new HashSet();

		public EvaluateInstr(Expression xpath, SequenceType requiredType, Expression contextItem, Expression baseUri, Expression namespaceContext, Expression schemaAware)
		{
			this.xpath = xpath;
			this.requiredType = requiredType;
			this.contextItem = contextItem;
			this.baseUri = baseUri;
			this.namespaceContext = namespaceContext;
			this.schemaAware = schemaAware;
		}

		public virtual void setActualParams(WithParam[] actualParams)
		{
			this.actualParams = actualParams;
		}

		public virtual void setActualParameters(WithParam[] actualParams)
		{
			setActualParams(actualParams);
		}

		public virtual void setDynamicParams(Expression dynamicParams)
		{
			this.dynamicParams = dynamicParams;
		}

		public virtual void setDefaultXPathNamespace(string defaultXPathNamespace)
		{
			this.defaultXPathNamespace = defaultXPathNamespace;
		}

		public virtual void setOptionsExpression(Expression optionsExpression)
		{
			this.optionsExpression = optionsExpression;
		}

		public virtual void importSchemaNamespace(string ns)
		{
			importedSchemaNamespaces.add(ns);
		}

		public override Expression copy(RebindingMap rebindings)
		{
			EvaluateInstr copy = new EvaluateInstr(copyOf(xpath, rebindings), requiredType, copyOf(contextItem, rebindings), copyOf(baseUri, rebindings), copyOf(namespaceContext, rebindings), copyOf(schemaAware, rebindings));
			// The with-param array is shared with the copy, not copied.
			copy.setActualParams(actualParams);
			copy.setDynamicParams(copyOf(dynamicParams, rebindings));
			copy.setDefaultXPathNamespace(defaultXPathNamespace);
			copy.setOptionsExpression(copyOf(optionsExpression, rebindings));
			copy.importedSchemaNamespaces.addAll(importedSchemaNamespaces);
			ExpressionTool.copyLocationInfo(this, copy);
			return copy;
		}

		private static Expression copyOf(Expression exp, RebindingMap rebindings)
		{
			return exp == null ? null : exp.copy(rebindings);
		}

		public override ItemType getItemType()
		{
			return requiredType.getPrimaryType();
		}

		protected internal override int computeCardinality()
		{
			return requiredType.getCardinality();
		}

		public override SequenceIterator iterate(XPathContext context)
		{
			// A fresh static context is built for each evaluation. Only the base URI, default
			// namespace and namespaces set below reach the compiled expression.
			IndependentContext env = new IndependentContext(context.getConfiguration());
			if (baseUri != null)
			{
				env.setBaseURI(baseUri.evaluateAsString(context).toString());
			}
			if (defaultXPathNamespace != null)
			{
				env.setDefaultElementNamespace(defaultXPathNamespace);
			}
			if (namespaceContext != null)
			{
				// namespaceContext must give a node, whose in-scope namespaces are used. Any other
				// item fails the cast.
				env.setNamespaces((NodeInfo)namespaceContext.evaluateItem(context));
			}
			ArrayList variables = new ArrayList();
			ArrayList values = new ArrayList();
			// variables and values are parallel lists: entry i of one belongs with entry i of the
			// other, as used in the loop that sets the variables.
			for (int i = 0; i < actualParams.Length; i++)
			{
				variables.add(env.declareVariable(actualParams[i].getVariableQName()));
				values.add(actualParams[i].getSelectValue(context));
			}
			if (dynamicParams != null)
			{
				// Names given in the map are declared after the with-param names, so a map entry
				// does not hide a with-param of the same name.
				Iterator pairs = ((MapItem)dynamicParams.evaluateItem(context)).keyValuePairs().iterator();
				while (pairs.hasNext())
				{
					KeyValuePair pair = (KeyValuePair)pairs.next();
					// Each map key must be a QName value; any other key fails the cast.
					variables.add(env.declareVariable(((QNameValue)pair.key).getStructuredQName()));
					values.add(pair.value);
				}
			}
			XPathEvaluator evaluator = new XPathEvaluator(context.getConfiguration());
			evaluator.setStaticContext(env);
			// Every variable must be declared in env before this call, since the expression is
			// compiled against env.
			XPathExpression exp = evaluator.createExpression(xpath.evaluateAsString(context).toString());
			// Without a context item expression, the compiled expression runs with no context
			// item.
			XPathDynamicContext dynamicContext = exp.createDynamicContext(contextItem == null ? null : contextItem.evaluateItem(context));
			for (int i = 0; i < variables.size(); i++)
			{
				dynamicContext.setVariable((XPathVariable)variables.get(i), (Sequence)values.get(i));
			}
			return exp.iterate(dynamicContext);
		}

		public override TailCall processLeavingTail(XPathContext context)
		{
			SequenceIterator iter = iterate(context);
			Item item;
			// Results are appended to the receiver one at a time. The null return means no tail
			// call is left.
			while ((item = iter.next()) != null)
			{
				context.getReceiver().append(item);
			}
			return null;
		}

		public override void export(ExpressionPresenter @out)
		{
			@out.startElement("evaluate", this);
			@out.emitAttribute("as", requiredType.toString());
			if (!importedSchemaNamespaces.isEmpty())
			{
				StringBuilder schNS = new StringBuilder();
				Iterator iter = importedSchemaNamespaces.iterator();
				while (iter.hasNext())
				{
					string ns = (string)iter.next();
					// The empty namespace is written as "##" so the space-separated list keeps one
					// token per namespace. For example, the empty namespace plus x gives "## x".
					// The order follows the set and is not fixed.
					schNS.append(ns.Length == 0 ? "##" : ns).append(" ");
				}
				@out.emitAttribute("schNS", schNS.toString().Trim());
			}
			// Each optional child is written under its role name. Absent children are left out.
			exportRole(@out, "xpath", xpath);
			exportRole(@out, "cxt", contextItem);
			exportRole(@out, "baseUri", baseUri);
			exportRole(@out, "nsCxt", namespaceContext);
			exportRole(@out, "sa", schemaAware);
			exportRole(@out, "wp", dynamicParams);
			exportRole(@out, "options", optionsExpression);
			for (int i = 0; i < actualParams.Length; i++)
			{
				@out.startElement("withParam");
				@out.emitAttribute("name", actualParams[i].getVariableQName().getEQName());
				@out.emitAttribute("as", actualParams[i].getRequiredType().toString());
				actualParams[i].getSelectExpression().export(@out);
				@out.endElement();
			}
			@out.endElement();
		}

		private static void exportRole(ExpressionPresenter @out, string role, Expression exp)
		{
			if (exp != null)
			{
				@out.setChildRole(role);
				exp.export(@out);
			}
		}
	}
}
