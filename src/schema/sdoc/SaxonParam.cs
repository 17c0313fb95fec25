/*
 * Handles a saxon:param schema annotation by checking where it sits and which attributes it has,
 * parsing its declared sequence type, and evaluating its select expression once at schema-compile
 * time. The result is frozen as a literal in a GlobalParam added to the owning schema, so the
 * expression is not evaluated again later.
 */
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.linked;
using net.sf.saxon.type;
using net.sf.saxon.value;
namespace com.weldelia.schema.sdoc
{
	public class SaxonParam : AnnotationParent
	{
		/// <summary>
		/// Parse failures are always rethrown as static SchemaExceptions. FONS0004 becomes
		/// XTSE0280, FOCA0002 or a missing code becomes XTSE0020, and any other code is kept.
		/// </summary>
		public StructuredQName makeQName(string lexicalQName)
		{
			StructuredQName result;
			try
			{
				result = StructuredQName.fromLexicalQName(lexicalQName, false, true, this.getConfiguration().getNameChecker(), this);
			}
			catch (XPathException e)
			{
				e.setIsStaticError(true);
				string errorCodeLocalPart = e.getErrorCodeLocalPart();
				if (string.Equals("FONS0004", errorCodeLocalPart))
				{
					e.setErrorCode("XTSE0280");
				}
				else
				{
					if (string.Equals("FOCA0002", errorCodeLocalPart))
					{
						e.setErrorCode("XTSE0020");
					}
					else
					{
						if (errorCodeLocalPart == null)
						{
							e.setErrorCode("XTSE0020");
						}
					}
				}
				throw new SchemaException(e);
			}
			return result;
		}

		/// <summary>
		/// A type that fails to parse is reported and replaced by ANY_SEQUENCE, so the caller
		/// always gets a usable type.
		/// </summary>
		public virtual SequenceType makeSequenceType(string sequenceType, StaticContext env)
		{
			SequenceType req;
			try
			{
				ExpressionParser parser = new ExpressionParser();
				parser.setLanguage(0, DecimalValue.TWO);
				req = parser.parseSequenceType(sequenceType, env);
			}
			catch (XPathException err)
			{
				this.error(err.getMessage());
				req = SequenceType.ANY_SEQUENCE;
			}
			return req;
		}

		public override void prepareAttributes()
		{
			NodeImpl parent = this.getParent();
			// This check only reports; processing goes on with the same attributes.
			if (parent == null || parent.getFingerprint() != 581)
			{
				this.error("The saxon:param element is allowed only as a child of xs:appinfo");
			}
			AttributeCollection attList = this.getAttributeList();
			string[] atts = new string[]
			{
				"as",
				"name",
				"select"
			};
			this.allowAttributes(attList, atts);
			this.requireAttribute(attList, "name");
			string name = attList.getValue("", "name");
			StructuredQName qName = this.makeQName(name);
			// Only the no-namespace name value is rejected; a value name in some other namespace
			// passes.
			if (string.Equals(qName.getURI(), "") && string.Equals(qName.getLocalPart(), "value"))
			{
				this.error("The variable name $value is reserved for system use");
			}
			// Omitted attributes default to item()* and (), so a bare param holds the empty
			// sequence.
			string sequenceType = attList.getValue("", "as");
			if (sequenceType == null)
			{
				sequenceType = "item()*";
			}
			string selectAtt = attList.getValue("", "select");
			if (selectAtt == null)
			{
				selectAtt = "()";
			}
			SchemaElement.XPathStaticContext env = new SchemaElement.XPathStaticContext(this, this.getConfiguration());
			env.setNamespaceResolver(this.makeNamespaceContext());
			env.setBaseURI(base.getBaseURI());
			SequenceType req = this.makeSequenceType(sequenceType, env);
			// If evaluation below fails, the error is reported and the parameter is still
			// registered with this empty value.
			Sequence value = EmptySequence.getInstance();
			try
			{
				Expression select = ExpressionTool.make(selectAtt, env, env, 0, 0, base.getLineNumber(), null);
				select.setContainer(env);
				RoleLocator role = new RoleLocator(8, name, 0);
				ExpressionVisitor visitor = ExpressionVisitor.make(env, env.getExecutable());
				ItemType contextItemType = net.sf.saxon.type.Type.ITEM_TYPE;
				select = visitor.typeCheck(select, new ExpressionVisitor.ContextItemType(contextItemType, true));
				select = TypeChecker.staticTypeCheck(select, req, false, role, visitor);
				// Slots are allocated from this map before a frame of the same map is opened, so
				// any local variables in select have places to live.
				SlotManager stackFrameMap = this.getConfiguration().makeSlotManager();
				ExpressionTool.allocateSlots(select, stackFrameMap.getNumberOfVariables(), stackFrameMap);
				Controller controller = new Controller(this.getConfiguration());
				XPathContextMajor context = controller.newXPathContext();
				context = context.newCleanContext();
				context.openStackFrame(stackFrameMap);
				// makeSequenceExtent reads the iterator to the end, so the stored value no longer
				// depends on this temporary context.
				value = SequenceExtent.makeSequenceExtent(select.iterate(context));
			}
			catch (XPathException ex)
			{
				this.error(ex.getMessage());
			}
			GlobalParam par = new GlobalParam();
			par.setVariableQName(qName);
			par.setRequiredType(req);
			par.setSelectExpression(Literal.makeLiteral((GroundedValue)value));
			par.setExecutable(env.getExecutable());
			this.getXSDSchema().addGlobalParam(par);
		}
	}
}
