/*
 * Compiles a saxon:param annotation into a global parameter of the schema. prepareAttributes
 * checks that the element sits under xs:appinfo and reads name, as and select, parsing the name
 * with makeQName and the type with makeSequenceType. It then type-checks and evaluates the select
 * expression once, at compile time, and the value becomes a literal select expression on a
 * GlobalParam added to the owning XSD schema. Parse and evaluation errors are reported through
 * error.
 */
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.tree.linked;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.ee.schema.sdoc
{
	public class SaxonParam : global::com.weldelia.ee.schema.sdoc.AnnotationParent
	{
		public net.sf.saxon.om.StructuredQName makeQName(string lexicalQName)
		{
			// Unprefixed names stay in no namespace rather than taking a default namespace, and
			// EQName syntax is accepted.
			bool useDefaultNamespace = false;
			bool allowEQName = true;
			try
			{
				return StructuredQName.fromLexicalQName(java.lang.CharSequence.Cast(lexicalQName), useDefaultNamespace, allowEQName, this);
			}
			catch (XPathException ex)
			{
				// QName failures are turned into static errors: FONS0004 becomes XTSE0280,
				// FOCA0002 or a missing code becomes XTSE0020, and other codes pass through
				// unchanged.
				ex.setIsStaticError(true);
				string errorCode = ex.getErrorCodeLocalPart();
				if (errorCode == "FONS0004")
				{
					ex.setErrorCode("XTSE0280");
				}
				else if (errorCode == "FOCA0002")
				{
					ex.setErrorCode("XTSE0020");
				}
				else if (errorCode == null)
				{
					ex.setErrorCode("XTSE0020");
				}
				throw new SchemaException(ex);
			}
		}

		public override void prepareAttributes()
		{
			Configuration configuration = getConfiguration();
			global::net.sf.saxon.tree.linked.NodeImpl parent = getParent();
			if (parent == null || ((NodeInfo)parent).getFingerprint() != StandardNames.XS_APPINFO)
			{
				error("The saxon:param element is allowed only as a child of xs:appinfo");
			}
			AttributeCollection attributeList = getAttributeList();
			allowAttributes(attributeList, new string[3] { "as", "name", "select" });
			requireAttribute(attributeList, "name");
			string value = attributeList.getValue("", "name");
			StructuredQName structuredQName = makeQName(value);
			// $value is rejected only when the name has no namespace URI, so a namespaced name
			// with local part value is allowed.
			if (structuredQName.hasURI("") && structuredQName.getLocalPart() == "value")
			{
				error("The variable name $value is reserved for system use");
			}
			string asType = attributeList.getValue("", "as");
			// Without an as attribute the parameter accepts any sequence, and without select its
			// value is the empty sequence.
			if (asType == null)
			{
				asType = "item()*";
			}
			string select = attributeList.getValue("", "select");
			if (select == null)
			{
				select = "()";
			}
			SchemaElement.XPathStaticContext xPathStaticContext = new SchemaElement.XPathStaticContext(this, getConfiguration());
			xPathStaticContext.setNamespaceResolver(makeNamespaceContext());
			xPathStaticContext.setBaseURI(this.getBaseURI());
			xPathStaticContext.setXPathLanguageLevel(31);
			SequenceType sequenceType = makeSequenceType(asType, xPathStaticContext);
			object paramValue = EmptySequence.getInstance();
			try
			{
				Expression expression = ExpressionTool.make(select, xPathStaticContext, 0, 0, null);
				RoleDiagnostic roleDiagnostic = new RoleDiagnostic(8, value, 0);
				ExpressionVisitor expressionVisitor = ExpressionVisitor.make(xPathStaticContext);
				ItemType anyItemType = Type.getAnyItemType();
				// The expression is checked first against an arbitrary context item and then
				// against the declared type, so a select value that does not match the as type is
				// reported here.
				expression = expression.typeCheck(expressionVisitor, configuration.makeContextItemStaticInfo(anyItemType, true));
				expression = configuration.getTypeChecker(false).staticTypeCheck(expression, sequenceType, roleDiagnostic, expressionVisitor);
				SlotManager slotManager = configuration.makeSlotManager();
				// Slots are allocated before evaluation, and the stack frame opened on the clean
				// context is sized from the same slot manager.
				ExpressionTool.allocateSlots(expression, slotManager.getNumberOfVariables(), slotManager);
				Controller controller = new Controller(configuration);
				XPathContextMajor xPathContextMajor = controller.newXPathContext();
				xPathContextMajor = xPathContextMajor.newCleanContext();
				xPathContextMajor.openStackFrame(slotManager);
				// materialize reads the whole result into a grounded value, which the cast and
				// Literal.makeLiteral below depend on.
				paramValue = expression.iterate(xPathContextMajor).materialize();
			}
			catch (XPathException ex)
			{
				error(ex.getMessage());
			}
			global::net.sf.saxon.expr.PackageData packageData = new PackageData(getConfiguration());
			packageData.setHostLanguage(11);
			packageData.setSchemaAware(true);
			GlobalParam globalParam = new GlobalParam();
			globalParam.setPackageData(packageData);
			globalParam.setVariableQName(structuredQName);
			globalParam.setRequiredType(sequenceType);
			GroundedValue groundedValue = (GroundedValue)paramValue;
			globalParam.setSelectExpression(Literal.makeLiteral(groundedValue));
			getXSDSchema().addGlobalParam(globalParam);
		}

		public SaxonParam()
		{
		}

		public virtual SequenceType makeSequenceType(string sequenceType, StaticContext env)
		{
			XPathParser xPathParser = new XPathParser();
			try
			{
				xPathParser.setLanguage(0, 31);
				return xPathParser.parseSequenceType(sequenceType, env);
			}
			catch (XPathException ex)
			{
				error(ex.getMessage());
			}
			// This is reached only if error returns; the type then falls back to any sequence.
			return net.sf.saxon.value.SequenceType.ANY_SEQUENCE;
		}
	}
}
