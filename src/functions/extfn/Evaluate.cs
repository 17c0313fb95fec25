/*
 * Compiles an XPath expression string at run time and evaluates it. makeStaticContext builds the
 * static context, prepareExpression parses it, type-checks it and allocates slots into a
 * PreparedExpression. call then opens a stack frame from that slot map, binds extra arguments to
 * $p1, $p2 and so on, and iterates the expression lazily with the caller's focus. Subclasses reuse
 * prepareExpression with other sources for the text, namespaces and base URI.
 */
namespace com.weldelia.functions.extfn
{
	public class Evaluate : net.sf.saxon.functions.SystemFunction
	{
		/// <summary>
		/// Holds what prepareExpression produces: the compiled expression, its static context, the
		/// parameter variables, and the slot map that must be opened as a stack frame before
		/// evaluation; as a ContextOriginator it can be set as the dynamic context's origin.
		/// </summary>
		public class PreparedExpression : java.lang.Object, net.sf.saxon.expr.ContextOriginator
		{
			public net.sf.saxon.sxpath.IndependentContext expStaticContext;

			public net.sf.saxon.expr.Expression expression;

			/// <summary>
			/// Index k holds $p(k+1); call reads its local slot to store argument k+1.
			/// </summary>
			public net.sf.saxon.sxpath.XPathVariable[] variables;

			/// <summary>
			/// Read after type checking, so its count covers the $p variables as well as the
			/// expression's own local variables.
			/// </summary>
			public net.sf.saxon.expr.instruct.SlotManager stackFrameMap;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[IKVM.Attributes.LineNumberTable(160)]
			public PreparedExpression()
				: base()
			{
			}
		}

		/// <summary>
		/// Builds a fresh static context, so only base URI, executable, namespaces, function
		/// libraries and decimal formats carry over from the caller.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(new byte[]
		{
			159,
			179,
			103,
			103,
			231,
			72,
			103,
			113,
			136,
			99,
			137,
			103,
			204,
			113,
			103,
			127,
			5,
			159,
			2,
			143,
			138,
			98,
			104,
			241,
			69
		})]
		protected internal virtual net.sf.saxon.sxpath.IndependentContext makeStaticContext(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.NodeInfo namespaceOrigin, string baseUri)
		{
			net.sf.saxon.expr.parser.RetainedStaticContext retainedStaticContext = getRetainedStaticContext();
			net.sf.saxon.Configuration configuration = context.getConfiguration();
			net.sf.saxon.sxpath.IndependentContext independentContext = new net.sf.saxon.sxpath.IndependentContext(configuration);
			independentContext.setBaseURI(baseUri);
			independentContext.setExecutable(context.getController().getExecutable());
			independentContext.setXPathLanguageLevel(31);
			// A supplied node gives the namespace bindings; otherwise the prefixes and default
			// element namespace in force at the call site are used.
			if (namespaceOrigin != null)
			{
				independentContext.setNamespaces(namespaceOrigin);
			}
			else
			{
				independentContext.setNamespaceResolver(retainedStaticContext);
				independentContext.setDefaultElementNamespace(retainedStaticContext.getDefaultElementNamespace());
			}
			net.sf.saxon.functions.FunctionLibraryList functionLibraryList = context.getController().getExecutable().getFunctionLibrary();
			net.sf.saxon.functions.FunctionLibraryList hofLibraryList = new net.sf.saxon.functions.FunctionLibraryList();
			// Copies the executable's libraries in order into a new list, leaving the original
			// unchanged: the built-in set for the standard function namespace is replaced by
			// XPath31HOFunctionSet, and every other library is added as is.
			java.util.Iterator iterator = functionLibraryList.getLibraryList().iterator();
			while (true)
			{
				if (!iterator.hasNext())
				{
					break;
				}
				net.sf.saxon.functions.FunctionLibrary functionLibrary = (net.sf.saxon.functions.FunctionLibrary)iterator.next();
				if (functionLibrary is net.sf.saxon.functions.registry.BuiltInFunctionSet && java.lang.String.instancehelper_equals(((net.sf.saxon.functions.registry.BuiltInFunctionSet)functionLibrary).getNamespace(), "http://www.w3.org/2005/xpath-functions"))
				{
					hofLibraryList.addFunctionLibrary(com.weldelia.functions.registry.XPath31HOFunctionSet.getInstance());
				}
				else
				{
					hofLibraryList.addFunctionLibrary(functionLibrary);
				}
			}
			independentContext.setFunctionLibrary(hofLibraryList);
			independentContext.setDecimalFormatManager(getRetainedStaticContext().getDecimalFormatManager());
			return independentContext;
		}

		/// <summary>
		/// Compiles exprText into a PreparedExpression, reporting parse errors under functionName;
		/// callers must open a stack frame from stackFrameMap before iterating the result.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[IKVM.Attributes.LineNumberTable(new byte[]
		{
			32,
			104,
			107,
			109,
			103,
			104,
			140,
			103,
			102,
			103,
			109,
			105,
			63,
			18,
			232,
			70,
			255,
			1,
			71,
			226,
			58,
			98,
			127,
			3,
			123,
			110,
			105,
			136,
			103,
			104,
			105,
			148,
			108,
			121,
			136
		})]
		protected internal virtual com.weldelia.functions.extfn.Evaluate.PreparedExpression prepareExpression(string exprText, net.sf.saxon.om.NodeInfo namespaceOrigin, string baseUri, string functionName, net.sf.saxon.expr.XPathContext context)
		{
			net.sf.saxon.Configuration configuration = context.getConfiguration();
			// The language level and function library set by makeStaticContext are the ones the
			// expression is compiled with.
			net.sf.saxon.sxpath.IndependentContext independentContext = makeStaticContext(context, namespaceOrigin, baseUri);
			independentContext.setExecutable(context.getController().getExecutable());
			independentContext.setAllowUndeclaredVariables(true);
			com.weldelia.functions.extfn.Evaluate.PreparedExpression preparedExpression = new com.weldelia.functions.extfn.Evaluate.PreparedExpression();
			preparedExpression.expStaticContext = independentContext;
			preparedExpression.variables = new net.sf.saxon.sxpath.XPathVariable[10];
			// Declares p1 to p9 in no namespace at indices 0 to 8, so for example i = 3 stores
			// "p3" at index 2.
			int i = 1;
			while (i < 10)
			{
				preparedExpression.variables[checked(i - 1)] = independentContext.declareVariable("", new java.lang.StringBuilder().append("p").append(i).toString());
				i++;
			}
			net.sf.saxon.expr.Expression expression;
			try
			{
				expression = net.sf.saxon.expr.parser.ExpressionTool.make(exprText, independentContext, 0, 0, null);
			}
			catch (net.sf.saxon.trans.XPathException ex)
			{
				// Rewraps the parse error as, for example, "Static error in XPath expression
				// supplied to saxon:evaluate: ..." while keeping the original error code.
				net.sf.saxon.trans.XPathException staticError = new net.sf.saxon.trans.XPathException(new java.lang.StringBuilder().append("Static error in XPath expression supplied to ").append(functionName).append(": ").append(java.lang.String.instancehelper_trim(ex.getMessage())).toString());
				staticError.setErrorCodeQName(ex.getErrorCodeQName());
				staticError.setXPathContext(context);
				throw staticError;
			}
			net.sf.saxon.type.AnyItemType instance = net.sf.saxon.type.AnyItemType.getInstance();
			net.sf.saxon.expr.parser.ExpressionVisitor expressionVisitor = net.sf.saxon.expr.parser.ExpressionVisitor.make(independentContext);
			// The context item type is any item, since the focus is only known when the expression
			// is evaluated.
			expression = net.sf.saxon.expr.parser.ExpressionTool.resolveCallsToCurrentFunction(expression);
			expression = expression.typeCheck(expressionVisitor, configuration.makeContextItemStaticInfo(instance, true));
			preparedExpression.stackFrameMap = independentContext.getStackFrameMap();
			// Numbering starts after the variables already in the map, so the expression's locals
			// never overwrite the $p slots.
			net.sf.saxon.expr.parser.ExpressionTool.allocateSlots(expression, preparedExpression.stackFrameMap.getNumberOfVariables(), preparedExpression.stackFrameMap);
			preparedExpression.expression = expression;
			return preparedExpression;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(32)]
		public Evaluate()
			: base()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[IKVM.Attributes.Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/Sequence<*>;")]
		[IKVM.Attributes.LineNumberTable(new byte[]
		{
			89,
			103,
			110,
			100,
			43,
			134,
			103,
			108,
			103,
			113,
			16,
			198,
			108
		})]
		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			net.sf.saxon.expr.XPathContextMajor xPathContextMajor = context.newCleanContext();
			// The first item of the first argument is the expression text; no namespace node is
			// passed.
			string stringValue = arguments[0].head().getStringValue();
			com.weldelia.functions.extfn.Evaluate.PreparedExpression preparedExpression = prepareExpression(stringValue, null, getStaticBaseUriString(), "saxon:evaluate", xPathContextMajor);
			xPathContextMajor.setOrigin(preparedExpression);
			// The frame has to be open before setLocalVariable writes the parameters into it.
			xPathContextMajor.openStackFrame(preparedExpression.stackFrameMap);
			int i = 1;
			// Argument i fills the slot of $pi: saxon:evaluate("$p1 + $p2", 3, 4) stores 3 and 4
			// and yields 7.
			while (i < arguments.Length)
			{
				int localSlotNumber = preparedExpression.variables[checked(i - 1)].getLocalSlotNumber();
				xPathContextMajor.setLocalVariable(localSlotNumber, arguments[i].materialize());
				i++;
			}
			// Reusing the caller's iterator gives the expression the same context item as the call
			// site.
			xPathContextMajor.setCurrentIterator(context.getCurrentIterator());
			return net.sf.saxon.om.SequenceTool.toLazySequence(preparedExpression.expression.iterate(xPathContextMajor));
		}
	}
}
